/*
 * Handles a tap on a zone. If the zone's first level is unlocked, it opens level select. Only the
 * zone right after HighestZone can be unlocked: free once total hearts reach its threshold,
 * otherwise for gems. The gem path chains alerts, and gemsNeeded carries the price from the first
 * alert to its handler, which falls through to the buy-gems panel when the player is short.
 */
using UnityEngine;

public class ZoneSelectCell : MonoBehaviour {
	public int zoneID;
	public UISprite zoneSprite;
	public UISprite zoneSpriteShadow;
	public UILabel zoneNameLabel;
	public UISprite padlockSprite;
	public UISprite heartsSprite;
	public UILabel heartCountLabel;
	public Collider zoneCollider;

	private int gemsNeeded;

	public int heartsEarnedInZone {
		get { return CBDManager.CalcHeartsEarnedInZone(zoneID); }
	}

	public void zoneTapped() {
		if (CBDManager.HeartsForLevel(zoneID * CBDManager.LevelsPerZone) >= 0) {
			CBDManager.CurrentZone = zoneID;
			CBDManager.ShowLevelSelectPanel();
			return;
		}
		if (zoneID != CBDManager.HighestZone + 1) return;
		int heartsLeft = Constants.heartsNeededPerZone[zoneID] - CBDManager.GetTotalHearts();
		if (heartsLeft <= 0) {
			CBDManager.UnlockNextZone(zoneID);
			return;
		}
		// The price is per missing heart, so 3 hearts short at 5 gems each costs 15.
		gemsNeeded = Constants.gemsNeededPerHeartPerZone[zoneID] * heartsLeft;
		AlertBoxDialog.ShowAlertBox("Not Enough Hearts", string.Format(Constants.notEnoughHearts, heartsLeft, heartsLeft > 1 ? "s" : string.Empty, gemsNeeded), "Spend Gems", Constants.notNowCaption, spendGemsConfirm);
	}

	void spendGemsConfirm(int result) {
		// Only a result of 0 proceeds; any other answer cancels without spending.
		if (result != 0) return;
		int missing = gemsNeeded - CBDManager.GetGemCount();
		if (missing > 0) {
			AlertBoxDialog.ShowAlertBox("Not Enough Gems", string.Format(Constants.needMoreGems, missing, missing > 1 ? "s" : string.Empty), "Get Gems", Constants.notNowCaption, buyGemsConfirm);
			return;
		}
		CBDManager.AddGemCount(-gemsNeeded);
		CBDManager.UnlockNextZone(zoneID);
	}

	void buyGemsConfirm(int result) {
		if (result == 0) CBDManager.ShowBuyGemPanel();
	}
}
