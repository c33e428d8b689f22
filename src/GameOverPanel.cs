/*
 * Game-over dialog that shows the stored reason and continue texts chosen by level type, and
 * spends one gem to continue or offers the gem shop when none are left.
 */
using UnityEngine;

public class GameOverPanel : FringedDialog {
	public static string GameOverReason;
	/// <summary>
	/// These arrays are indexed by the level type's integer value, with an empty entry at 0.
	/// </summary>
	public static readonly string[] OverlayNames = { string.Empty, "overlayBubbles", "overlayChains", "overlayTimer" };
	static readonly string[] continueTitles = { string.Empty, Constants.BubblesLimitPurchaseTitle, Constants.MoveLimitPurchaseTitle, Constants.TimeLimitPurchaseTitle };
	static readonly string[] continueCaptions = { string.Empty, Constants.BubblesLimitPurchaseCaption, Constants.MoveLimitPurchaseCaption, Constants.TimeLimitPurchaseCaption };

	public UILabel reasonLabel;
	public UILabel continueTitleLabel;
	public UILabel continueCaptionLabel;

	void OnEnable() {
		// The close button is enabled only when a close handler has been set.
		closeButton.isEnabled = onCloseTapped != null;
		onScreen = true;
		activeDialog = gameObject;
		int type = (int)CBDManager.CurrentLevelInfo.levelType;
		reasonLabel.text = GameOverReason;
		continueTitleLabel.text = continueTitles[type];
		continueCaptionLabel.text = continueCaptions[type];
		AudioManager.PlaySFX(SFX.LOSTLEVEL);
	}

	public void continueTapped() {
		if (CBDManager.GetGemCount() > 0) {
			CBDManager.AddGemCount(-1);
			CBDManager.ContinueLevel(true);
		} else {
			// With no gems, an alert offers to buy; a result of 1 opens the gem shop.
			AlertBoxDialog.ShowAlertBox(Constants.noGemsTitle, Constants.noGemsForBonusPrompt, Constants.notNowCaption, Constants.buyNowCaption, buyGemsConfirm);
		}
	}

	void buyGemsConfirm(int result) {
		if (result == 1) {
			CBDManager.ShowBuyGemPanel();
		}
	}

	public void retryTapped() {
		CBDManager.RestartLevel();
	}

	public void quitTapped() {
		CBDManager.ShowTitlePanel();
	}
}
