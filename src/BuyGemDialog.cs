/*
 * Gem shop dialog: each buy button starts a one-unit purchase whose completion adds gems, and
 * rewarded videos pay out a shrinking award.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class BuyGemDialog : FringedDialog {
	void OnEnable() {
		onCloseTapped = close;
		closeButton.isEnabled = true;
		onScreen = true;
		activeDialog = gameObject;
	}

	void OnDisable() {
		onScreen = false;
		activeDialog = null;
	}

	public void buy10Gems() {
		buy(Constants.Purchase10GemsID);
	}
	public void buy30Gems() {
		buy(Constants.Purchase30GemsID);
	}
	public void buy50Gems() {
		buy(Constants.Purchase50GemsID);
	}
	public void buy100Gems() {
		buy(Constants.Purchase100GemsID);
	}

	void buy(string purchaseID) {
		PurchaseManager.PurchaseItem(purchaseID, 1, purchaseComplete);
	}

	void purchaseComplete(string purchaseID, int quantity, object transaction, bool success) {
		// The gem count is the purchase ID's first space-separated token; an ID starting "30 "
		// with quantity 1 adds 30.
		if (success) CBDManager.AddGemCount(int.Parse(purchaseID.Split(' ')[0]) * quantity);
	}

	public void close() {
		gameObject.SetActive(false);
		CBDManager.BuyGemPanelClosed();
	}

	public static void WatchVideoAd() {
		Advertisement.Show("rewardedVideoZone", new ShowOptions { resultCallback = videoAdFinished });
	}

	static void videoAdFinished(ShowResult result) {
		if (result != ShowResult.Finished) return;
		// Pays the current award and then lowers it by one, so from an award of 5 successive
		// videos pay 5, then 4, and so on.
		CBDManager.AddGemCount(CBDManager.AwardGemCount);
		CBDManager.AwardGemCount--;
	}
}
