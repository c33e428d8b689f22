/*
 * Singleton MonoBehaviour that holds the player's saved progress and switches the UI panels that
 * make up the game's screens. The saved progress is gems, per-level high scores and hearts, the
 * highest unlocked level and the inverter count. Static wrappers forward to the one instance set
 * in Awake, so almost every static member needs Awake to have run first. Progress is loaded from
 * obscured and plain player prefs in Awake and kept as arrays of MAXLEVELS ints, where -1 means
 * locked and 0 or more means playable. It is written back by saveGameData on gem changes, a
 * 30-second autosave, pause and quit. Level flow runs through CanStartCurrentLevel, StartLevel,
 * RestartLevel and UnlockNextLevel, which unlocks zones by total hearts or a gem payment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Advertisements;
 
public class CBDManager : MonoBehaviour 
{
	/// <summary>
	/// Screens that hideAllPanels turns off and the show methods turn on; gamePiecePanel is left
	/// out of hideAllPanels because it parents the floating labels and scores.
	/// </summary>
	public UIPanel titlePanel;
	public UIPanel settingsPanel;
	public UIPanel buyGemPanel;
	public UIPanel gemRoulettePanel;
	public UIPanel gamePlayPanel;
	public UIPanel pausePanel;
	public UIPanel levelSelectPanel;
	public UIPanel zoneSelectPanel;
	
	public UIPanel levelStartPanel;
	public UIPanel levelWinPanel;
	public UIPanel gameOverPanel;
	public UIPanel gamePiecePanel;
	public UIPanel tutorialPanel;
	public UIPanel gameCompletePanel;
	
	/// <summary>
	/// Spawned under gamePiecePanel; floatingHighScorePrefab is used only when addFloatingLabel
	/// receives exactly "New HighScore!".
	/// </summary>
	public GameObject floatingScorePrefab;
	public GameObject floatingLabelPrefab;
	public GameObject floatingSpritePrefab;
	public GameObject floatingHighScorePrefab;
	/// <summary>
	/// Gets a ZAxisSpin from spinTutorialButton once the game is complete.
	/// </summary>
	public UISprite tutorialIconSprite;
	
	/// <summary>
	/// Both labels always show the same text, written by the AwardGemCount setter.
	/// </summary>
	public UILabel titleAwardGemLabel;
	public UILabel purchaseAwardGemLabel;
	
	/// <summary>
	/// Keeps track of game mode to help NGUI know when to trap input or not.
	/// </summary>
	public static GAMEMODE GameMode;
	/// <summary>
	/// Set once in Awake; a second CBDManager throws there.
	/// </summary>
	private static CBDManager instance;
	
	//indicate to other classes whether or not we're playing, etc
	public static float LevelTime;
	/// <summary>
	/// Copied from CurrentLevelInfo.minTargetScore each time RestartLevel loads level data.
	/// </summary>
	public static int MinGoal;
	/// <summary>
	/// RestartLevel sets LevelStopped true and LevelOver false; ContinueLevel clears both.
	/// </summary>
	public static bool LevelStopped;
	public static bool LevelOver;
	/// <summary>
	/// addScore multiplies every point award by this value; Awake starts it at -1.
	/// </summary>
	public static int BonusMultiplierValue;
	public static bool DontTrackExplosion;

	public UILabel debugLabel;
	/// <summary>
	/// Static copy of debugLabel, assigned in Awake.
	/// </summary>
	public static UILabel DebugLabel;
	
	/// <summary>
	/// Anti-cheat obscured int; reads and writes convert implicitly to int.
	/// </summary>
	private ObscuredInt totalGems;
	/// <summary>
	/// Zero-based index into levelHighScores and levelHearts; its zone is currentLevel /
	/// LevelsPerZone.
	/// </summary>
	private ObscuredInt currentLevel;
	
	/// <summary>
	/// Short date string of the last daily roulette; checkGemRoulette compares it to today's by
	/// plain string equality.
	/// </summary>
	private string lastAwardDate;
	
	
	/// <summary>
	/// Format strings taking one {0} limit value; the first entry is empty.
	/// </summary>
	public static string[] LimitInfo = new string[]{string.Empty, "Limit: {0} Bubbles", "Limit: {0} Chains", "Limit: {0} Seconds"};

	/// <summary>
	/// The string fields hold the comma-joined text saved to prefs, and the int arrays hold the
	/// per-level values, where -1 marks a locked level.
	/// </summary>
	private ObscuredString strLevelHighScores;
	private int[] levelHighScores;
	private ObscuredString strLevelHearts;
	private int[] levelHearts;
	
	/// <summary>
	/// Semicolon-terminated list of migrated version strings, read by didMigrateVersion.
	/// </summary>
	private ObscuredString migratedVersion;

	/// <summary>
	/// Sum of positive entries in levelHearts; updated incrementally by setHeartsForLevel and
	/// rebuilt in loadGameData and migratePrefs.
	/// </summary>
	private ObscuredInt totalHearts;
	/// <summary>
	/// Index of the highest unlocked level, not a count.
	/// </summary>
	private ObscuredInt highestLevel;
	private ObscuredInt inversionCount;
	private static ObscuredBool gotBonusInverters;
	
	/// <summary>
	/// True only when loadGameData found no stored gem total.
	/// </summary>
	private static ObscuredBool firstRun;
	
	/// <summary>
	/// Persisted flag that limits the Remove Ads bonus to one award and turns off the beg alert
	/// once set.
	/// </summary>
	private static ObscuredBool purchaseAdBonusAwarded;
	
	/// <summary>
	/// Unscaled seconds of play summed across sessions and persisted; the beg alert timing is
	/// measured against it.
	/// </summary>
	private static float TotalRunTime;
	/// <summary>
	/// Value of TotalRunTime at or after which checkBegAlert may show the offer again.
	/// </summary>
	private float begDelay;
	
	#region get/set
	/// <summary>
	/// Reads and writes through instance, so it needs Awake to have run.
	/// </summary>
	public static int InversionCount {
		get {return instance.inversionCount;}
		set {instance.inversionCount = value;}
	}
	
	public static bool GotBonusInverters {
		get {return gotBonusInverters;}
		set {gotBonusInverters = value;}
	}
	
	#endregion
	
	/// <summary>
	/// Keys from the older save format, read only by migratePrefs.
	/// </summary>
	private const string oldHEARTS_PER_LEVEL = "ggHeartsPerLevel";
	private const string oldGEM_TOTAL = "ggPlayCounter";
	private const string oldHIGHSCORE_PER_LEVEL = "ggHighScorePerLevel";
	public const string oldPUSH_COUNT = "ggPushCount";
	public const string oldBONUS_PUSH = "ggPushActive";
	public const int BONUSPUSHLEVEL = 10;
	public const int LevelsPerZone = 15;
	public const int ZoneCount = 6;
	/// <summary>
	/// 15 * 6 = 90 levels, indexed 0 to 89.
	/// </summary>
	public const int MAXLEVELS = LevelsPerZone * ZoneCount;

	/// <summary>
	/// Keys of the current save format.
	/// </summary>
	private const string kTotalGems = "kTG66";
	private const string kLastAwardDate = "kLAD66";

	private const string kLevelHighScores = "kLHS66";
	private const string kLevelHearts = "kLH66"; //pref tag, number gets incremnted to prevent ppl from cheating, didn't want to deal with a version check
	
	private const string kMigratedVersion = "kMV55";
	
	public const int INVERSION_LEVEL = 9;
	public const int INVERSION_MAX = 6;
	private const string kInversionCount = "kIC55";
	private const string kGotBonusInverters = "kGBI65";
	/// <summary>
	/// -1 means not yet read from PlayerPrefs.
	/// </summary>
	private static int _awardGemCount = -1;
	private const string kAwardGemCount = "kAGC65";
	
	private const string kBonusAwarded = "kBA66";
	
	private const string kTotalRunTime = "kTRT66";
	private const string kBegDelay = "kBD66"; //pref for when we ask them again to buy RemoveAds
	/// <summary>
	/// Loaded from a comma-separated pref that defaults to four zeros.
	/// </summary>
	private static int[] _sawTypeDialogCount;
	private const string kSawTypeDialogCount = "kSWT66";
	
	#region __ CurrentLevelInfo __
	/// <summary>
	/// Replaced by RestartLevel whenever the level data string for the level is non-empty.
	/// </summary>
	public static GameLevelInfo CurrentLevelInfo = new GameLevelInfo();
	#endregion
	
	#region AwardGemCount
	public static int AwardGemCount {
		get {
			// Lazy first read, defaulting to 3.
			if (_awardGemCount == -1) {
				_awardGemCount = PlayerPrefs.GetInt(kAwardGemCount, 3);
			}
			// The clamp applies only on read, so a stored 0 or 5 is returned as 1 or 3.
			_awardGemCount = Mathf.Clamp(_awardGemCount, 1, 3);
			return _awardGemCount;
		}
		set {
			// The raw value is stored unclamped; setting 0 empties both labels, though the next
			// read returns 1.
			_awardGemCount = value;
			PlayerPrefs.SetInt(kAwardGemCount, _awardGemCount);
			if (_awardGemCount > 0) {
				// For example, 1 gives "Earn 1 Free Gem" and 3 gives "Earn 3 Free Gems"; both
				// labels must be assigned.
				instance.titleAwardGemLabel.text = string.Format("Earn {0} Free Gem{1}", _awardGemCount, (_awardGemCount>1 ? "s" : string.Empty));
			} else {
				instance.titleAwardGemLabel.text = string.Empty;
			}
			instance.purchaseAwardGemLabel.text = instance.titleAwardGemLabel.text;
		}
	}
	#endregion
	
	#region SawTypeDialogCount
	public static int[] SawTypeDialogCount {
		get {return _sawTypeDialogCount;}
		set {_sawTypeDialogCount = value;}
	}
	#endregion

	#region get/set
	/// <summary>
	/// True if either flag is set; the setter assigns both to the same value.
	/// </summary>
	public static bool LevelCompleted {
		get {return LevelOver || LevelStopped;}
		set {LevelOver = value; LevelStopped = value;}
	}
	#endregion
	
	
	//gem wallet
	public static int GetGemCount() {
		return instance.totalGems;
	}
	/// <summary>
	/// A negative count spends gems; callers check the balance first, and every call saves
	/// immediately.
	/// </summary>
	public static void AddGemCount(int count) {
		instance.totalGems += count;
		SaveGameData();
	}
	
	public static int GetTotalHearts() {
		// These getters return 0 when no instance exists yet.
		if (instance != null) return instance.totalHearts;
		return 0;
	}
	public static int GetHighestLevel() {
		if (instance != null) return instance.highestLevel;
		return 0;
	}
	public static int HighestLevel {
		get {
			if (instance != null) return instance.highestLevel;
			return 0;
		} set {
			if (instance != null) instance.highestLevel = value;
		}
	}
	public static int GetCurrentLevel(int adjust = 0) {
		// adjust is added to the index, so GetCurrentLevel(1) is the next level's index.
		if (instance != null) return instance.currentLevel + adjust;
		return 0;
	}

	#region High Scores
	//level high scores
	public static int HighScoreForCurrentLevel {
		get {
			// Returns -1 past the end of the array; inside the array a locked level also reads -1.
			if (instance.currentLevel < instance.levelHighScores.Length) {
				return instance.levelHighScores[instance.currentLevel];				
			}
			return -1;
		}
		set {
			if (instance.currentLevel < instance.levelHighScores.Length) {
				instance.levelHighScores[instance.currentLevel] = value;
			}
		}
	}
	public static int HighScoreForLevel(int level) {
		if (instance == null) return 0;
		// Unlike HighScoreForCurrentLevel, an index past the end gives 0 here.
		if (level < instance.levelHighScores.Length) {
			return instance.levelHighScores[level];
		}
		return 0;
	}
	private static ObscuredInt _currentScore;
	public static int CurrentScore {
		get { return _currentScore; }
		set { _currentScore = value;  }
	}
	
	public static int TotalScoreForCurrentZone {
		get { return TotalScoreForZone(CurrentZone); }
	}
	/// <summary>
	/// Sums high scores from the zone's first level and stops at the first locked entry. For
	/// example, zone 2 covers indices 30 to 44, and if 30 to 32 hold 100, 200 and 50 and 33 is -1,
	/// the total is 350. An out-of-range zone gives 0.
	/// </summary>
	public static int TotalScoreForZone(int zone) {
		int total = 0;
		int firstInZone = zone * LevelsPerZone;
		if (zone >= 0 && zone < ZoneCount) {
			for (int i = 0; i < LevelsPerZone; i++) {
				if (instance.levelHighScores[firstInZone + i] < 0) {
					break;
				}
				total += instance.levelHighScores[firstInZone + i];
			}
		}
		return total;
	}
	//zone
	public static int CurrentZone {
		get {
			if (instance != null) {
				// Integer division, so level 47 is in zone 3.
				return instance.currentLevel / LevelsPerZone;
			}
			return 0;
		}
		set {
			if (instance != null && value >= 0 && value < ZoneCount) {
				// Moves to the zone's first level, so zone 2 gives level 30; out-of-range zones
				// are ignored.
				instance.currentLevel = value * LevelsPerZone;
			}
		}
	}
	/// <summary>
	/// Indexed by zone 0 to ZoneCount-1; GetZoneName does no range check.
	/// </summary>
	static readonly string[] names = new string[]{"Sprinkled Buttons", "Jelly Bean", "Candied Orange", "Minty Swirl", "Banana Treat", "Candy Corn"};
	public static string GetZoneName(int zone) {
		return names[zone];
	}
	/// <summary>
	/// Returns -1 when the zone's first level is locked, so a locked zone can be told apart from an
	/// unlocked zone with no hearts. Otherwise it sums hearts over the zone's leading unlocked
	/// levels; for example [2, 0, -1, ...] gives 2.
	/// </summary>
	public static int CalcHeartsEarnedInZone(int zoneID) {
		if (instance == null) return -1;
		int firstZoneLevel = LevelsPerZone * zoneID;
		
		int[] heartsPerLvl = instance.levelHearts;
		int zoneTotal = -1;
		for (int k = firstZoneLevel; k < firstZoneLevel + LevelsPerZone; k++) {
			if (heartsPerLvl[k] < 0) {
				break;
			}
			if (zoneTotal == -1) {
				zoneTotal = 0;
			}
			zoneTotal += heartsPerLvl[k];
		}
		return zoneTotal;
	}
	public static int HeartsForLevel(int level) {
		if (instance == null || level >= MAXLEVELS) return -1;
		return instance.levelHearts[level];
	}
	public static void SetHighScoreForLevel(int level, int score) {
		if (instance == null) return;
		instance.setHighScoreForLevel(level, score);
	}
	private void setHighScoreForLevel(int level, int score) {
		// Writes straight into the array; the value reaches prefs on the next saveGameData.
		levelHighScores[level] = score;
	}
	public static void SetHeartsForLevel(int level, int hearts) {
		if (instance == null) return;
		instance.setHeartsForLevel(level, hearts);
	}
	public static void SetHeartsForCurrentLevel(int hearts) {
		CBDManager.SetHeartsForLevel(CBDManager.GetCurrentLevel(), hearts);
	}
	/// <summary>
	/// Replaces a level's hearts rather than adding to them, and keeps totalHearts in step. For
	/// example, a total of 10 with the level at 2, set to 3, goes 10 → 8 → 11. It also reports
	/// achievement progress and checks whether the level's zone is now complete.
	/// </summary>
	private void setHeartsForLevel(int level, int hearts) {
		
		int oldTotal = totalHearts;
		// Only positive old values are subtracted, so a -1 lock marker never changes the total.
		if (levelHearts[level] > 0) {
			totalHearts -= levelHearts[level];
		}
		
		levelHearts[level] = hearts;
		totalHearts += hearts;
		
		if (hearts > 0) { //updates hearts/stars within zone
			if (totalHearts > 0) {
				GameCenterManager.ReportAchievementsProgress((int)Achievements.oneSkull, 100f);
			}
			// These reports run only when the player already had hearts before this call.
			if (oldTotal > 0) {
				if (totalHearts >= 25) {
					GameCenterManager.ReportAchievementsProgress((int)Achievements.skulls25, 100f);
				}
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					// Progress as a percent of 270 hearts; for example, 135 hearts reports 50.
					int rating = (int)(100*totalHearts/(270f));
					GameCenterManager.ReportAchievementsProgress((int)Achievements.allSkulls, rating);
				} else if (totalHearts == 270) {
					GameCenterManager.ReportAchievementsProgress((int)Achievements.allSkulls, 100);
				}
			}
			int index = level / LevelsPerZone;
			int firstZoneLevel = index * LevelsPerZone;
			
			//are all levels in zone done?
			bool zoneComplete = true;
			// The zone counts as complete only when all 15 of its levels have at least one heart;
			// the achievement id is zone1 offset by the zone index.
			for (int k=0; k<LevelsPerZone; k++) {
				if (levelHearts[firstZoneLevel+k] <= 0) {
					zoneComplete = false;
					break;
				}
			}
			if (zoneComplete) {
				GameCenterManager.ReportAchievementsProgress((int)Achievements.zone1 + index, 100);
			}
		}
	}

	public static int HighestZone {
		get {
			if (instance != null) {
				return instance.highestLevel / LevelsPerZone;
			}
			// Returns ZoneCount, not 0, when there is no instance.
			return CBDManager.ZoneCount;
		}
	}
	// iterate heartsPerLevel to find highest level with hearts
	public static void UpdateHighestLevel() {
		instance.updateHighestLevel();
	}
	/// <summary>
	/// Takes the last index before the first locked entry, so [3, 2, 0, -1, ...] gives 2, and an
	/// array whose first entry is -1 gives 0; the result is saved at once.
	/// </summary>
	private void updateHighestLevel() {
		int h = 0;
		for (int i=0; i<levelHearts.Length; i++) {
			if (levelHearts[i] < 0) {
				break;
			}
			h = i;
		}
		highestLevel = h;
		saveGameData();
	}
#endregion
	/// <summary>
	/// Order matters: the singleton is set first, then globals and panels, and loadGameData runs
	/// before Start reads the arrays and labels.
	/// </summary>
	void Awake() {
		if (instance == null) {
			instance = this;
		} else {
			throw new Exception("Can only occur once");
		}
		Application.runInBackground = false;
		AdManager.InterstitialDelayAdjust = 0f;
		DebugLabel = debugLabel;
		Time.timeScale = 1f;
		// Scales downward gravity by Constants.GravityScale.
		Physics2D.gravity = Vector3.down * 9.81f * Constants.GravityScale; // falls at a reasonable rate.
		hideAllPanels();
		
		loadGameData();

		//customize of AlertBoxDialog
		AlertBoxDialog.customResourceFile = "Accessories/CBDAlertDialog2D";
		AlertBoxDialog.preferredZDepth = -250;
		// AlertBoxDialog calls this to play its tap sound.
		AlertBoxDialog.PlayTapSound = playTapSound;
		PBInfo.reviewAppOk = false;
		// The first autosave happens 30 unscaled seconds after Awake.
		autosaveTimer = 30;
		BonusMultiplierValue = -1;
		
		var testMode = false; //set to true for testing...
		// Ads are initialized only where the platform supports them and the build is not the
		// UndergroundVersion one.
		if (Advertisement.isSupported && !PBProjectProperties.UndergroundVersion) {
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", testMode);
		}
	}

	// Use this for initialization
	void Start () {
		
		hideAllPanels();
		PBInfo.reviewAppOk = false;
		
		// Both handlers are removed again in OnDestroy.
		GameGlobal.OnRemoveAdsPurchased += onRemoveAdsPurchased;
		PBInfo.onMainCameraResize += onMainCameraResize;
		
		PBInfo.EnableRotationOnTablets(false);
		// The self-assignment runs the setter so the labels show the saved count.
		AwardGemCount = AwardGemCount; // controls labels
		showTitlePanel();
		
}
	void OnDestroy() {
		// Removing a handler that onRemoveAdsPurchased already removed does nothing.
		GameGlobal.OnRemoveAdsPurchased -= onRemoveAdsPurchased;
		PBInfo.onMainCameraResize -= onMainCameraResize;
	}
	void onMainCameraResize() {
	}
	void onRemoveAdsPurchased() {
		// Handles only the first purchase event per subscription; the persisted flag stops a
		// second award across sessions.
		GameGlobal.OnRemoveAdsPurchased -= onRemoveAdsPurchased;
		if (!purchaseAdBonusAwarded) {
			purchaseAdBonusAwarded = true;
			AddGemCount(20);
		}
	}
	void playTapSound() {
		AudioManager.PlaySFX(SFX.TAP, 0.5f);
	}
	
	private float autosaveTimer;
	// Update is called once per frame
	void Update () {
		// Unscaled time keeps counting when Time.timeScale is changed.
		TotalRunTime += Time.unscaledDeltaTime;

		autosaveTimer -= Time.unscaledDeltaTime;
		// Saves every 30 real seconds while Update runs.
		if (autosaveTimer <= 0) {
			saveGameData(true);
			autosaveTimer = 30;
		}
	}
	void OnApplicationQuit () {
		// Quitting goes through the pause path so data is saved.
		OnApplicationPause(true);
	}
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			saveGameData();
		}
	}
	/// <summary>
	/// Set by canStartCurrentLevel when a gem is charged, and read and cleared by RepayGem.
	/// </summary>
	bool didSpendGem = false;
	/// <summary>
	/// Realtime stamp that limits checkGemRoulette to one full check per second.
	/// </summary>
	private float lastCheckTime;
	public static void CheckGemRoulette() {
		instance.checkGemRoulette();
	}
	/// <summary>
	/// Shows the roulette at most once per calendar day, and only outside play and the tutorial
	/// while no alert or roulette is open. It then records the date, resets AwardGemCount to 3 and
	/// saves.
	/// </summary>
	void checkGemRoulette() {
		if (gemRoulettePanel.gameObject.activeInHierarchy) {
			return;
		}
		
		if (Time.realtimeSinceStartup - lastCheckTime > 1f) {
			if (AlertBoxDialog.AlertOnScreen) return;
			lastCheckTime = Time.realtimeSinceStartup;
			if (GameMode != GAMEMODE.playing && GameMode != GAMEMODE.tutorial) {
				// Any change in the date string triggers, including a clock set backwards.
				if (lastAwardDate != DateTime.Now.Date.ToShortDateString()) {
					PBInfo.reviewAppOk = false; //don't want to bug them now...
					showRoulettePanel();
					lastAwardDate = DateTime.Now.Date.ToShortDateString();
					AwardGemCount = 3;
					saveGameData();
				}
			}
		}
	}
	public static bool ReviewAlertOK() {
		return instance.reviewAlertOK();
	}
	/// <summary>
	/// The review prompt is allowed only when no roulette, alert or gem shop is showing and the
	/// player is not in play.
	/// </summary>
	bool reviewAlertOK() {
		if (gemRoulettePanel.gameObject.activeInHierarchy ||
            AlertBoxDialog.AlertOnScreen ||
            buyGemPanel.gameObject.activeInHierarchy ||
			(GameMode == GAMEMODE.playing)) {
			return false;
		}
		return true;
	}

	public static void CheckBegAlert() {
		// The offer is shown only while ads are active, the bonus has not been awarded, and the
		// player is outside play and the tutorial.
		if (GameGlobal.hasAds && !purchaseAdBonusAwarded && GameMode != GAMEMODE.playing && GameMode != GAMEMODE.tutorial) {
			instance.checkBegAlert();
		}
	}
	/// <summary>
	/// If the threshold has already passed, it is first moved to the current run time, so the
	/// offset counts from now. For example, with TotalRunTime 500, begDelay 300 and offset 600, the
	/// result is 1100.
	/// </summary>
	public static void AdjustBegDelay(int offset) {
		if (instance.begDelay < TotalRunTime) {
			instance.begDelay = TotalRunTime;
		}
		instance.begDelay += offset;
	}
	private void checkBegAlert() {
		if (gemRoulettePanel.gameObject.activeInHierarchy) {
			return;
		}
		if (AlertBoxDialog.AlertOnScreen) return;
		// Still waiting for enough play time.
		if (begDelay > TotalRunTime) return;
		AlertBoxDialog.ShowAlertBox("Special Offer!", "Claim 20 bonus gems by purchasing the 'Remove Ads' upgrade. Get more screen space for your game play! Get rid of the distraction, and get 20 extra gems!", "Buy Now", "Maybe Later", confirmBegAlert);
	}
	void confirmBegAlert(int result) {
		// 0 is the first button, "Buy Now"; either answer pushes the next offer back by
		// Constants.begDelay.
		if (result == 0) {
			GameGlobal.RemoveAdTapped();
		}
		AdjustBegDelay(Constants.begDelay);
	}

	void hideAllPanels() {
		titlePanel.gameObject.SetActive(false);
		settingsPanel.gameObject.SetActive(false);
		buyGemPanel.gameObject.SetActive(false);
		gemRoulettePanel.gameObject.SetActive(false);
		gamePlayPanel.gameObject.SetActive(false);
		pausePanel.gameObject.SetActive(false);
		levelSelectPanel.gameObject.SetActive(false);
		zoneSelectPanel.gameObject.SetActive(false);
		levelStartPanel.gameObject.SetActive(false);
		levelWinPanel.gameObject.SetActive(false);
		gameOverPanel.gameObject.SetActive(false);
		tutorialPanel.gameObject.SetActive(false);
		gameCompletePanel.gameObject.SetActive(false);
	}

	public static void ShowGameComplete() {
		instance.showGameComplete();
	}
	
	public void showGameComplete() {
		hideAllPanels();
		gameCompletePanel.gameObject.SetActive(true);
		spinTutorialButton();
	}
	void spinTutorialButton() {
		// AddMissingComponent reuses an existing ZAxisSpin, and the speed is set only when it is
		// zero, so repeated calls keep any speed already set.
		ZAxisSpin z = tutorialIconSprite.gameObject.AddMissingComponent<ZAxisSpin>();
		if (z.spinSpeed == 0f) {
			z.spinSpeed = 180;
		}
	}
	////////transitions
	public static void ShowTitlePanel() {
		instance.showTitlePanel();
	}
	public void showTitlePanel() {
		hideAllPanels();
		titlePanel.gameObject.SetActive(true);
		GameMode = GAMEMODE.title;
	}
	
	/// <summary>
	/// Settings opens only when no FringedDialog is on screen.
	/// </summary>
	public void showSettingsPanel() {
		if (!FringedDialog.onScreen) {
			settingsPanel.gameObject.SetActive(true);
		}
	}
	public void showRoulettePanel() {
		if (!gemRoulettePanel.gameObject.activeInHierarchy) {
			// Remembers the open dialog so restoreFringedDialog can bring it back after the
			// roulette.
			previousDialog = FringedDialog.activeDialog;
			gemRoulettePanel.gameObject.SetActive(true);
		}
	}


	static Vector3 gemPanelDepth;
	GameObject previousDialog;
	/// <summary>
	/// Stores the panel's original local position before an optional negative z bump, and
	/// BuyGemPanelClosed restores it. A bumpZ of zero or more leaves z unchanged; the position is
	/// applied after showBuyGemPanel runs.
	/// </summary>
	public static void ShowBuyGemPanel(float bumpZ = 0) {
		Vector3 v = instance.buyGemPanel.transform.localPosition;
		gemPanelDepth = v; //in case dialog overrides depth, so we can restore it
		if (bumpZ < 0) {
			v.z = bumpZ;
		}
		instance.showBuyGemPanel();
		instance.buyGemPanel.transform.localPosition = v;
	}
	public static void BuyGemPanelClosed() {
		// Restores the saved depth and reopens whatever dialog showBuyGemPanel hid.
		instance.buyGemPanel.transform.localPosition = gemPanelDepth;
		if (instance.previousDialog != null) {
			instance.previousDialog.SetActive(true);
			instance.previousDialog = null;
		}
	}
	public static void RestoreFringedDialog() {
		instance.restoreFringedDialog();
	}
	/// <summary>
	/// Also makes the remembered dialog FringedDialog's active one again and marks it on screen.
	/// </summary>
	void restoreFringedDialog() {
		if (previousDialog != null) {
			FringedDialog.activeDialog = previousDialog;
			if (!previousDialog.gameObject.activeInHierarchy) {
				previousDialog.gameObject.SetActive(true);
			}
			FringedDialog.onScreen = true;
			previousDialog = null;
		}
	}
	public void showBuyGemPanel() {
		// Hides the current fringed dialog and remembers it so it can be reopened when the gem
		// shop closes.
		if (FringedDialog.onScreen && FringedDialog.activeDialog != null) {
			previousDialog = FringedDialog.activeDialog;
			FringedDialog.activeDialog.SetActive(false); //the only dialog opened from another is BuyGems.
		} else {
			previousDialog = null;
		}
		buyGemPanel.gameObject.SetActive(true);
	}
	
	public void showGamePlayPanel() {
		hideAllPanels();
		gamePlayPanel.gameObject.SetActive(true);
		// Tutorial mode is kept so RestartLevel still takes its tutorial branch.
		if (GameMode != GAMEMODE.tutorial) {
			GameMode = GAMEMODE.playing;
		}
	}
	
	public static void ShowPausePanel() {
		instance.showPausePanel();
	}
	
	public void showPausePanel() {
		if (!pausePanel.gameObject.activeInHierarchy) {
			
			pausePanel.gameObject.SetActive(true);
		}
		// The mode becomes paused even if the panel was already showing.
		GameMode = GAMEMODE.paused;
	}
	public static void ShowLevelSelectPanel() {
		instance.showLevelSelectPanel();
	}
	public void showLevelSelectPanel() {
		// Assumes activeDialog is set whenever onScreen is true.
		if (FringedDialog.onScreen) {
			FringedDialog.activeDialog.gameObject.SetActive(false);
		}
		levelSelectPanel.gameObject.SetActive(true);
	}
	public static void ShowZoneSelectPanel (bool unlockNextZone = false) {
		instance.showZoneSelectPanel(unlockNextZone);
		
	}
	public void showZoneSelectPanel(bool unlockNextZone = false) {
		if (FringedDialog.onScreen) {
			FringedDialog.activeDialog.gameObject.SetActive(false);
		}
		ZoneSelectPanel.unlockNextZone = unlockNextZone;
		zoneSelectPanel.gameObject.SetActive(true);
		// From the title screen, the gameplay panel is shown behind the zone picker with the
		// playingInactive mode.
		if (titlePanel.gameObject.activeInHierarchy) {
			titlePanel.gameObject.SetActive(false);
			gamePlayPanel.gameObject.SetActive(true);
			GameMode = GAMEMODE.playingInactive;
		}
	}
	public static void ShowLevelWinPanel() {
		// Opens after a 0.75-second delay.
		PBInfo.CallAfterDelay(0.75f, instance.showLevelWinPanel);
	}

	void showLevelWinPanel() {
		levelWinPanel.gameObject.SetActive(true);
	}
	public static void ShowGameOverPanel() {
		instance.gameOverPanel.gameObject.SetActive(true);
	}

	public static void ShowLevelStartPanel() {
		instance.levelStartPanel.gameObject.SetActive(true);
	}
	public static void ShowTutorialPanel() {
		instance.showTutorialPanel();
	}
	/// <summary>
	/// Tutorial mode is set before StartLevel(0), so startCurrentLevel skips unlocking and
	/// RestartLevel takes its tutorial branch; the previous level is kept for TutorialPanel.
	/// </summary>
	void showTutorialPanel() {
		TutorialPanel.LevelBeforeTutorial = currentLevel;
		GameMode = GAMEMODE.tutorial;
		TutorialPanel.TutorialIndex = TutorialSteps.welcome;
		TitlePage.DidStartTutorial = true;
		StartLevel(0);
		tutorialPanel.gameObject.SetActive(true);
	}
	
	public static bool CanStartCurrentLevel() {
		return instance.canStartCurrentLevel();
	}
	/// <summary>
	/// Allows the start only for an unlocked level at or below highestLevel. Levels 0 to 2 are
	/// free, and so is any level with hearts or below the highest. Otherwise one gem is charged, or
	/// the shop and a "No Gems" alert open and it returns false. For example, at the highest level
	/// 5 with 0 hearts and 2 gems, one gem is spent and it returns true.
	/// </summary>
	bool canStartCurrentLevel() {
		didSpendGem = false;
		if (currentLevel <= highestLevel && levelHighScores[currentLevel] >= 0) {
			//can play previous levels without using gems
			if (currentLevel < 3) {
				return true;
			} else if (levelHearts[currentLevel] > 0 || currentLevel < highestLevel) {
				return true;
			} else if (totalGems > 0) {
				AddGemCount(-1);
				didSpendGem = true;
				// Cleared so RepayGem can refund the gem if the level is left before any points
				// are scored.
				GamePlayPanel.LevelStarted = false;
				return true;
			} else {
				// Clamps a negative balance to zero before opening the shop.
				totalGems = 0;
				ShowBuyGemPanel();
				AlertBoxDialog.ShowAlertBox("No Gems", "You need at least one gem to play the next level. You can purchase gems, or go back and play an earlier level and try and earn more gems", "OK", string.Empty, null);
			}
		}
		return false;
	}
	public static void RepayGem() { //for in-game tutorial case
		// Refunds only when a gem was charged and addScore has not yet marked the level started.
		if (instance.didSpendGem && !GamePlayPanel.LevelStarted) {
			AddGemCount(1);
		}
		instance.didSpendGem = false;
	}
	
	public static void StartLevel (int levelID) {
		// There is no range check here; startCurrentLevel checks against MAXLEVELS only before
		// touching the arrays.
		instance.currentLevel = levelID;
		instance.startCurrentLevel();
	}
	public void startCurrentLevel() {
		if (currentLevel < MAXLEVELS && GameMode != GAMEMODE.tutorial) {
			// Outside the tutorial, starting a level turns its -1 lock markers into 0 so it counts
			// as unlocked.
			if (levelHearts[currentLevel] < 0) {
				levelHearts[currentLevel] = 0;
			}
			if (levelHighScores[currentLevel] < 0) {
				levelHighScores[currentLevel] = 0;
			}
		}
		showGamePlayPanel();
		RestartLevel();
	}

	public static bool UnlockNextLevel() {
		return instance.unlockNextLevel();
	}
	/// <summary>
	/// Advances highestLevel when the player beats the highest level. A zone boundary needs enough
	/// total hearts for the next zone; if they are short, an alert offers to buy the zone. For
	/// example, needing 30 hearts with 26 at 5 gems per heart, heartsLeft is 4 and the price is 20
	/// gems. It returns true only when currentLevel moved to the new level.
	/// </summary>
	bool unlockNextLevel() {
		int nextLevel = currentLevel + 1;
		if (nextLevel >= CBDManager.MAXLEVELS) return false;
		
		int nextZone = HighestZone + 1;
		int heartsLeft = Constants.heartsNeededPerZone[nextZone] - GetTotalHearts();
		
		bool moveToNextZone = false;
		// The highest level is the last of its zone, is unlocked, and the heart requirement is
		// met.
		if (highestLevel % LevelsPerZone == LevelsPerZone - 1 && levelHearts[highestLevel] >= 0 && heartsLeft <= 0) {
			moveToNextZone = true;
		}
		
		if (nextLevel % LevelsPerZone == 0 && levelHearts[nextLevel] < 0) {
			
			if (heartsLeft <= 0) {
				moveToNextZone = true;
			} else {
				int gemsNeeded = Constants.gemsNeededPerHeartPerZone[CurrentZone+1] * heartsLeft;
				string h = string.Format("You need {0} more heart{1} to unlock the next zone. You can replay levels you've already completed to try and earn more hearts, or use {2} gems to unlock the zone now.", heartsLeft, heartsLeft > 1 ? "s" : string.Empty, gemsNeeded);
				showZoneSelectPanel(false);
				// The callback runs later. It checks the balance again and, if short, opens the
				// shop instead of charging.
				AlertBoxDialog.ShowAlertBox("Not Enough Hearts", h, "Spend Gems", "Maybe Later", result => {
					if (result != 0) return;
					if (GetGemCount() < gemsNeeded) {
						ShowBuyGemPanel();
						return;
					}
					AddGemCount(-gemsNeeded);
					unlockNextZone(nextZone);
				});
				return false;
			}
		}
		if (moveToNextZone) {
			// Makes the first level of the next zone playable.
			levelHearts[nextZone * LevelsPerZone] = 0; //try to set up the next zone, 1st level to playable
			levelHighScores[nextZone * LevelsPerZone] = 0;
			showZoneSelectPanel(true);
			if (currentLevel == highestLevel) {
				highestLevel = nextLevel;
				currentLevel = highestLevel;
				return true;
			} else {
				// When a lower level was replayed, highestLevel jumps to the next zone's first
				// level and currentLevel stays where it is.
				highestLevel = nextZone * LevelsPerZone;
			}
		} else if (currentLevel == highestLevel) {
			highestLevel = nextLevel;
			currentLevel = highestLevel;
			levelHearts[nextLevel] = levelHighScores[nextLevel] = 0;
			return true;
		}
		return false;
	}
	public static void UnlockNextZone(int zone = -1) {
		instance.unlockNextZone(zone);
	}
	/// <summary>
	/// Ignored once HighestZone reaches 5 or when zone is not exactly the next one. It turns every
	/// -1 from level 0 through the next zone's first level into 0; for example, with HighestZone 1
	/// that is levels 0 to 30. highestLevel itself is not changed here.
	/// </summary>
	void unlockNextZone(int zone) {
		if (CBDManager.HighestZone >= 5) {
			return;
		}
		if (zone != HighestZone + 1) {
			return;
		}
		var firstLevelInNextZone = (HighestZone+1) * LevelsPerZone;
		for (int i=0, h = firstLevelInNextZone; i<=h; i++) {
			if (levelHearts[i] < 0) levelHearts[i] = 0;
			if (levelHighScores[i] < 0) levelHighScores[i] = 0;
		}
		
		// Deactivated first so the following call activates it again with unlockNextZone set.
		zoneSelectPanel.gameObject.SetActive(false);
		showZoneSelectPanel(true);
		
		saveGameData();
	}
	/// <summary>
	/// With addBonus, the current limit gets 15 for timer levels, 5 for move-limit levels and 12
	/// for bubble-limit levels, and nothing for other types. Play then resumes and the active
	/// dialog is hidden.
	/// </summary>
	public static void ContinueLevel(bool addBonus = false) {
		float time = 0f;
		if (addBonus) {
			switch (CurrentLevelInfo.levelType) {
				case GameLevelType.Timer:
					time = 15;
					break;
				case GameLevelType.MoveLimit:
					time = 5;
					break;
				case GameLevelType.BubbleLimit:
					time = 12;
					break;
				default:
					time = 0;
					break;
				
			}
			if (time > 0) {
				InfoPanel.AdjustCurrentLimit(time);
			}
		}
		GameMode = GAMEMODE.playing;
		FringedDialog.activeDialog.gameObject.SetActive(false);
		LevelOver = false;
		LevelStopped = false;
	}
	public static void RestartLevel() {
		
		// The tutorial always loads level 0's data, clears the movement freezes and skips the
		// start panel.
		if (GameMode == GAMEMODE.tutorial) {
			LevelOver = false;
			LevelStopped = true;
			MoveToPosition.FreezeMovement = MoveGameObject.FreezeMovement = false;
			var str = LevelDetailManager.InfoForLevel(0);
			if (str != null && str.Length > 0) {
				CurrentLevelInfo = new GameLevelInfo(str);
				MinGoal = CurrentLevelInfo.minTargetScore;
			}
		} else {
			GameMode = GAMEMODE.playing;
			// Level data is reloaded for level 0 or when a different level was loaded last.
			if (instance.currentLevel == 0 || instance.currentLevel != LevelDetailManager.LastLevelLoaded) {
				var str = LevelDetailManager.InfoForLevel(instance.currentLevel);
				if (str != null && str.Length > 0) {
					CurrentLevelInfo = new GameLevelInfo(str);
					MinGoal = CurrentLevelInfo.minTargetScore;
				}
			}
			if (FringedDialog.onScreen) {
				FringedDialog.activeDialog.gameObject.SetActive(false);
			}
			LevelOver = false;
			// Left stopped, with the start panel shown over the level.
			LevelStopped = true;
			ShowLevelStartPanel();
			BonusMultiplier.ResetMultiplier(true);
		}
		GamePlayPanel.Initialize();
	}
	
	private void loadGameData() {
		firstRun = false;
		// -1 means no save exists; a fresh install then gets 30 gems in the paid version or 5
		// otherwise.
		totalGems = ObscuredPrefs.GetInt(kTotalGems, -1);
		if (totalGems == -1) {
			totalGems = PBProjectProperties.PaidVersion ? 30 : 5;
			firstRun = true;
		}
		
		
		inversionCount = ObscuredPrefs.GetInt(kInversionCount, 3);
		gotBonusInverters = ObscuredPrefs.GetBool(kGotBonusInverters, false);
		
		// Defaulting to today means a fresh install sees no roulette on its first day.
		lastAwardDate = PlayerPrefs.GetString(kLastAwardDate, DateTime.Now.Date.ToShortDateString());
		
		purchaseAdBonusAwarded = ObscuredPrefs.GetBool(kBonusAwarded, false);
		TotalRunTime = PlayerPrefs.GetFloat(kTotalRunTime, 0);
		
		// With no saved value, the first offer waits Constants.begDelay seconds of play from now.
		begDelay = PlayerPrefs.GetFloat(kBegDelay, TotalRunTime + Constants.begDelay);

		// The default "0" means a fresh save has only level 0 at value 0.
		strLevelHighScores = ObscuredPrefs.GetString(kLevelHighScores, "0");
		levelHighScores = getLevelDataArray(strLevelHighScores);
		
		strLevelHearts = ObscuredPrefs.GetString(kLevelHearts, "0");
		levelHearts = getLevelDataArray(strLevelHearts);
		
		string sawTypeDialogInfo = PlayerPrefs.GetString(kSawTypeDialogCount, "0,0,0,0");
		_sawTypeDialogCount = PBInfo.ArrayFromString<int>(sawTypeDialogInfo, ',');
		

		HighScoreForCurrentLevel = levelHighScores[currentLevel];

		// totalHearts and highestLevel are rebuilt from the leading unlocked entries, and play
		// resumes at the highest level.
		totalHearts = 0;
		for (int i=0; i<CBDManager.MAXLEVELS; i++) {
			if (levelHearts[i] < 0) break;
			totalHearts += levelHearts[i];
			highestLevel = i;
		}
		currentLevel = highestLevel;
		// Reports each reached zone's score total, then highestLevel under slot ZoneCount, to
		// GameCenterManager.SetBestLocal.
		for (int i=0, h = HighestZone; i<=h; i++) {
			long s = TotalScoreForZone(i);
			if (s > 0) GameCenterManager.SetBestLocal(s, i);
		}
		GameCenterManager.SetBestLocal(highestLevel, CBDManager.ZoneCount);
		// If the final level is reached and has hearts, the tutorial icon spins to mark
		// completion.
		if (HighestLevel == CBDManager.MAXLEVELS-1 && CBDManager.GetCurrentLevel() == CBDManager.MAXLEVELS-1 && CBDManager.HeartsForLevel(CBDManager.GetCurrentLevel()) > 0) {
			spinTutorialButton();
		}
		MusicManager.AdjustVolume();
	}
	
	/// <summary>
	/// Rejoins the tokens with the separator and starts a new line before a token that would push a
	/// non-empty line past maxLength. For example, "aa,bbb,c" with maxLength 5 becomes
	/// "aa,\nbbb,c", and the trailing separator is removed.
	/// </summary>
	string splitLine (string line, int maxLength, char seperator) {
		string[] temp = line.Split(seperator);
		string splitLine = "";

		int charCount = 0;
		foreach (string s in temp) {
			if (charCount > 0 && charCount+s.Length > maxLength) {
				splitLine += "\n";
				charCount = 0;
			}
			splitLine = splitLine + s + seperator;
			charCount += s.Length + 1;
		}
		splitLine = splitLine.Substring(0, splitLine.Length-1);
		return splitLine;
	}
	/// <summary>
	/// The separator defaults to a comma; migratePrefs passes '|' for the old format.
	/// </summary>
	private int[] getLevelDataArray(string data, char sep = ',') {
		return PBInfo.ArrayFromString<int>(data, sep, MAXLEVELS, -1);
	}

	public static void SaveGameData() {
		instance.saveGameData();
	}
	/// <summary>
	/// Gems, progress arrays and bonus flags go to obscured prefs, and run time, award date, beg
	/// delay and dialog counts go to plain prefs. Each store is saved explicitly.
	/// </summary>
	private void saveGameData (bool isAutoSave = false) {
		ObscuredPrefs.SetInt(kTotalGems, totalGems);
		strLevelHighScores = PBInfo.StringFromArray<int>(levelHighScores, ',', -1);
		ObscuredPrefs.SetString(kLevelHighScores, strLevelHighScores);
		
		strLevelHearts = PBInfo.StringFromArray<int>(levelHearts, ',', -1);
		ObscuredPrefs.SetString(kLevelHearts, strLevelHearts);
		
		ObscuredPrefs.SetBool(kBonusAwarded, purchaseAdBonusAwarded);
		
		
		
		ObscuredPrefs.SetInt(kInversionCount, inversionCount);
		ObscuredPrefs.SetBool(kGotBonusInverters, gotBonusInverters);
		ObscuredPrefs.Save();
		
		PlayerPrefs.SetFloat(kTotalRunTime, TotalRunTime);
		PlayerPrefs.SetString(kLastAwardDate, lastAwardDate);
		PlayerPrefs.SetFloat(kBegDelay, begDelay);
		
		string sawTypeDialogInfo = PBInfo.StringFromArray<int>(_sawTypeDialogCount, ',');
		PlayerPrefs.SetString(kSawTypeDialogCount, sawTypeDialogInfo);
		
		PlayerPrefs.Save();
	}
	public static void AddFloatyText (List<GameObject> touchedObjects) {
		instance.addFloatyText(touchedObjects);
	}
	public void addFloatyText (List<GameObject> touchedObjects) {
		// Needs a chain of at least 5 objects; shorter chains show nothing.
		if (object.Equals(touchedObjects, null) || touchedObjects.Count < 5) {
			return;
		}
		Vector3 pos = Vector3.zero;
		foreach (GameObject go in touchedObjects) {
			pos += go.transform.localPosition;
		}
		pos /= touchedObjects.Count;
		// The tier is the count minus 5, capped at the last bonusWords index. Each tier has three
		// sprite slices, and one is picked at random: a 7-object chain is tier 2 and picks slice
		// 6, 7 or 8.
		int level = touchedObjects.Count-5;
		if (level >= Constants.bonusWords.Length) {
			level = Constants.bonusWords.Length-1;
		}
		addFloatingLabel(UnityEngine.Random.Range(0, 3) + (level*3), pos);
	}
	public static void AddFloatingLabel(string word, Vector3 pos) {
		instance.addFloatingLabel(word, pos);
	}
	private void addFloatingLabel(string word, Vector3 pos) {
		GameObject floater;
		// Exact string match selects the high-score prefab, whose text is not set here.
		if (word == "New HighScore!") {
			floater = NGUITools.AddChild(gamePiecePanel.gameObject, floatingHighScorePrefab);
		} else {
			floater = NGUITools.AddChild(gamePiecePanel.gameObject, floatingLabelPrefab);
			UILabel l = floater.GetComponent<UILabel>();
			l.text = word;
		}
		floater.transform.localPosition = pos;
	}
	private void addFloatingLabel(int wordIndex, Vector3 pos) {
		GameObject floater = NGUITools.AddChild(gamePiecePanel.gameObject, floatingSpritePrefab);
		PBSlicedSprite pbSprite = floater.GetComponent<PBSlicedSprite>();
		int halfWidth = pbSprite.width/2;
		int halfScreenWidth = (int)PBInfo.NGUIScreenSize.x/2;
		//pos.x should be clamped according to screen width.
		if (pos.x - halfWidth + halfScreenWidth < 0) {
			pos.x = -halfScreenWidth + halfWidth;
		} else if (pos.x + halfWidth > halfScreenWidth) {
			pos.x = halfScreenWidth - halfWidth;
		}
		pbSprite.sliceIndex = wordIndex;
		
		floater.transform.localPosition = pos;
	}
	public static void AddScore (int points, Transform parent) { 
		instance.addScore(points, parent);
	}
	private void addScore (int points, Transform parent) {
		// Points are multiplied before being added, and the label shows the multiplied value.
		points *= BonusMultiplierValue;
		AddScore(points);
		var floater = NGUITools.AddChild(gamePiecePanel.gameObject, floatingScorePrefab);
		var mgo = floater.GetComponent<MoveGameObject>();
		if (mgo != null) {
			Vector3 v = mgo.velocity;
			// Random.Range with ints excludes its maximum, so the horizontal velocity is -20 to 20
			// in steps of 5.
			v.x = UnityEngine.Random.Range(-4, 5) * 5;
			mgo.velocity = v;
		}
		floater.transform.position = parent.position;
		UILabel label = floater.GetComponent<UILabel>();
		label.text = points.ToString("N0");
		// The floater destroys itself when its alpha tween finishes, through
		// removeCurrentGameObject.
		floater.GetComponent<TweenAlpha>().onFinished.Add(new EventDelegate(removeCurrentGameObject));
	}
	public static bool StarsAlive() {
		return instance.starsAlive();
	}
	private bool starsAlive() {
		// True while any object tagged "LittleStar" exists.
		if (GameObject.FindGameObjectWithTag("LittleStar") != null) {
			return true;
		}
		return false;
	}
	public void removeCurrentGameObject() {
		// UITweener.current is the tweener whose onFinished is firing.
		Destroy(UITweener.current.gameObject);
	}
	public static void AddScore(int points) { 
		instance.addScore(points);
	}
	private void addScore (int points) {

		CurrentScore += points;
		// The first positive points mark the level as started, which blocks RepayGem's refund.
		if (points > 0 && !GamePlayPanel.LevelStarted) {
			GamePlayPanel.LevelStarted = true;
		}
	}
	
	private bool didMigrateVersion(string version) {
		migratedVersion = ObscuredPrefs.GetString(kMigratedVersion, string.Empty);
		// Checks whether the version text appears anywhere in the stored list.
		return migratedVersion.ToString().Contains(version);
	}
	private void MarkAsMigrated(string version) {
		string s = ObscuredPrefs.GetString(kMigratedVersion, string.Empty);
		// Adds the version and a ';' to the list without calling ObscuredPrefs.Save.
		s += version+";";
		ObscuredPrefs.SetString(kMigratedVersion, s);
	}
	
	public static void MigratePrefs (string oldversion) {
		instance.migratePrefs(oldversion);
	}
	/// <summary>
	/// Runs only for old version "1.2.31", ignoring case, and only once. It copies the old gem
	/// total, '|'-separated hearts and scores, and the push count into the current fields, then
	/// marks the version migrated. Nothing is saved here; the values reach prefs on the next
	/// saveGameData.
	/// </summary>
	private void migratePrefs (string oldversion) {
		
		int oldVersionCompare = string.Compare("1.2.31", oldversion, System.StringComparison.OrdinalIgnoreCase);
		if (oldVersionCompare != 0) {
			return;
		}
		if (didMigrateVersion(oldversion)) {
			return;
		}
		
		int gemTotal = PlayerPrefs.GetInt(oldGEM_TOTAL, -1);
		if (gemTotal != -1) {
			totalGems = gemTotal;
		}
		
		string hpl = PlayerPrefs.GetString(oldHEARTS_PER_LEVEL, "0");
		int[] hplData = null;
		if (hpl != null && hpl.Length > 0) {
			hplData = getLevelDataArray(hpl, '|');
		}
		string hspl = PlayerPrefs.GetString(oldHIGHSCORE_PER_LEVEL, "0");
		int[] hsplData = null;
		if (hspl != null && hspl.Length > 0) {
			hsplData = getLevelDataArray(hspl, '|');
		}
		// The old arrays are used only when both parsed to the same length as levelHearts.
		if (hsplData != null && hplData != null && hplData.Length == hsplData.Length && hplData.Length == levelHearts.Length) {
			//find highestLevel
			int h = -1;
			totalHearts = 0;
			for (int i=0; i<levelHearts.Length; i++) {
				if (h < 0) {
					// h becomes the index just before the first locked entry in either array; if
					// index 0 is locked, h stays -1 and HighestLevel keeps its value.
					if (hplData[i] < 0 || hsplData[i] < 0) {
						h = i - 1;
					}
				}
				levelHearts[i] = hplData[i];
				if (levelHearts[i] > 0) {
					totalHearts += levelHearts[i];
				}
				levelHighScores[i] = hsplData[i];
			}
			if (h >= 0) {
				HighestLevel = h;
			}
		}
		
		//preserve
		int pushCount = PlayerPrefs.GetInt(oldPUSH_COUNT, -1);
		// The old inverter count is kept only if the old bonus flag is non-zero.
		if (pushCount > -1 && PlayerPrefs.GetInt(oldBONUS_PUSH, 0) != 0) {
			inversionCount = pushCount;
			gotBonusInverters = true;
		}
		MarkAsMigrated(oldversion);
		
	}
	public void spendGemTapped() {
		// Spends a gem only when the balance is positive.
		if (totalGems > 0) {
			AddGemCount(-1);
		}
	}

	public void resetGameData () {
	}

}
