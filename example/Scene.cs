/*
 * Builds the whole game scene in code: manager objects, a UI root with cameras, every panel with
 * its buttons and labels, and a holder of templates, wiring each component's fields and callbacks.
 * Roots and panels are created inactive so that Awake and OnEnable run only after all fields are
 * filled. The final loop activates five roots in order, while panels stay hidden and the template
 * holder is never activated. Small helpers do the building: child places and layers a bare object,
 * sprite, label and tappable build on it, and column stacks buttons vertically.
 */
using UnityEngine;
using System;
using System.Linq;
using CBD;

public class Scene
{
	/// <summary>
	/// UI objects inherit layer 5 through child; the Board object and all templates use layer 8,
	/// and TouchManager receives the mask 1 &lt;&lt; 8 = 256.
	/// </summary>
	public const int UILayer = 5;
	public const int BoardLayer = 8;

	/// <summary>
	/// Inactive parent of every template made by prefab, floater and the sliced sprite; it is not
	/// in the final activation list, so the templates stay inactive where they sit.
	/// </summary>
	static GameObject prefabHolder;

	public static void Build()
	{
		GameObject globalObject = root("GameGlobal");
		GameGlobal global = globalObject.AddComponent<GameGlobal>();
		GameObject audioObject = root("AudioManager");
		// One clip per SFX enum name, each one sample long, mono at 44100 Hz.
		audioObject.AddComponent<AudioManager>().clips = clips(Enum.GetNames(typeof(SFX)));
		GameObject musicObject = root("MusicManager");
		musicObject.AddComponent<MusicManager>().tracks = clips("music0", "music1");
		prefabHolder = root("Prefabs");
		GameObject prefabObject = root("PrefabManager");
		PrefabManager prefabs = prefabObject.AddComponent<PrefabManager>();
		// Piece types 1 through 11 each get a physics template; the level display set mirrors them
		// by name, and six zone displays pair with the six zone colors below.
		prefabs.gamePieces = Enumerable.Range(1, 11).Select(i => piece((PieceType)i)).ToArray();
		prefabs.levelPieces = Enumerable.Range(1, 11).Select(i => display(((PieceType)i).ToString())).ToArray();
		prefabs.rootPieces = Enumerable.Range(1, 6).Select(i => display("zone" + i)).ToArray();
		prefabs.zoneColors = new Color[] { new Color(1f, 0.6f, 0.8f), new Color(0.6f, 0.9f, 0.5f), new Color(1f, 0.7f, 0.3f), new Color(0.5f, 1f, 0.8f), new Color(1f, 0.95f, 0.4f), new Color(1f, 0.8f, 0.5f) };

		GameObject ui = root("UI Root");
		ui.layer = UILayer;
		ui.AddComponent<UIRoot>();
		// Tagging this camera MainCamera is what lets Camera.main, used for Program's piece
		// positions, resolve to it.
		camera(ui, "Camera").tag = "MainCamera";
		Camera overlayCamera = camera(ui, "OverlayCamera");
		// The overlay camera starts disabled and is handed to the roulette panel later.
		overlayCamera.gameObject.SetActive(false);
		CBDManager cbd = child(ui, "CBDManager").AddComponent<CBDManager>();

		GameObject title = panel(ui, "TitlePanel");
		TitlePage titlePage = title.AddComponent<TitlePage>();
		label(title, "Title", PBProjectProperties.AppTitle, 0, 380);
		label(title, "Gems", "", 200, 440).gameObject.AddComponent<GemCountAnimated>();
		titlePage.titleBubbleHolder = child(title, "Bubbles");
		// The title bubbles reuse the sprites of the first five piece templates.
		titlePage.titlePieces = prefabs.gamePieces.Take(5).Select(p => p.GetComponent<UISprite>()).ToArray();
		titlePage.maxBubbles = 8;
		titlePage.minBubbleY = 520;
		titlePage.maxBubbleY = -520;
		titlePage.minBubbleX = -280;
		titlePage.maxBubbleX = 280;
		titlePage.initialBubbleSpacing = 40;
		titlePage.minInitialSpeed = -0.3f;
		titlePage.maxInitialSpeed = -0.1f;
		// The indexes used below follow this order: 2 How to Play, 5 Earn Free Gems, 6
		// Leaderboard, 7 Achievements, 8 Remove Ads, 9 Restore, 10 Share; reordering the list
		// breaks those assignments. Buttons sit 64 apart from y 250, so Share lands at 250 - 64 *
		// 10 = -390.
		UIButton[] titleButtons = column(title, 250,
			("Play", titlePage.StartPlaying),
			("Zones", titlePage.ShowZoneSelectPanel),
			("How to Play", titlePage.showTutorialTapped),
			("Settings", cbd.showSettingsPanel),
			("Gems", cbd.showBuyGemPanel),
			("Earn Free Gems", titlePage.earnGemTapped),
			("Leaderboard", global.GameCenterTapped),
			("Achievements", global.ShowAchievementsTapped),
			("Remove Ads", global.removeAdTapped),
			("Restore", global.restorePurchaseTapped),
			("Share", null));
		// Share is built with no callback so the ShareButton component can be added to its object
		// first and then hooked up.
		ShareButton share = titleButtons[10].gameObject.AddComponent<ShareButton>();
		titleButtons[10].onClick.Add(new EventDelegate(share.ShareScreenShot));
		titlePage.earnFreeGemButton = titleButtons[5].gameObject;
		// The caption label is found by the name "Label" that tappable gives it, and the same
		// label is shared by the title page and the manager.
		titlePage.earnFreeGemLabel = cbd.titleAwardGemLabel = titleButtons[5].transform.Find("Label").GetComponent<UILabel>();
		titlePage.gpLeaderboardButton = titleButtons[6].gameObject;
		titlePage.gpAchievementButton = titleButtons[7].gameObject;
		// These two objects carry no components; they only give the title page objects to
		// reference.
		titlePage.amazonLeaderboardButton = child(title, "Amazon Leaderboard");
		titlePage.iosLeaderboardButton = child(title, "Game Center");
		cbd.tutorialIconSprite = titleButtons[2].GetComponent<UISprite>();
		global.removeAdButton = titleButtons[8];
		global.restorePurchaseButton = titleButtons[9];

		GameObject settings = panel(ui, "SettingsPanel");
		SettingsPanel settingsPanel = settings.AddComponent<SettingsPanel>();
		// Settings passes false and keeps its close button shown; most other dialogs pass true.
		dialog(settings, settings.AddComponent<FringedDialog>(), false);
		label(settings, "Title", "Settings", 0, 250);
		UIToggle soundToggle = toggle(settings, "Sound", global.OnAudioChange, 150);
		UIToggle musicToggle = toggle(settings, "Music", global.OnMusicChange, 80);
		// The slider is a bare UISlider at y 10 with no sprites; its change event feeds the
		// settings panel.
		UISlider volume = add<UISlider>(settings, "Volume", 0, 10);
		volume.onChange.Add(new EventDelegate(settingsPanel.onSliderChanged));
		settingsPanel.volumeSlider = volume;
		UIButton[] settingsButtons = column(settings, -60,
			("Website", settingsPanel.showWebsiteTapped),
			("More Apps", settingsPanel.moreAppsTapped),
			("Facebook", global.showFacebookPage),
			("Share on Facebook", global.shareOnFacebookTapped),
			("Restore", global.restorePurchaseTapped));
		// Indexes 1 and 4 are More Apps and Restore in the column above.
		settingsPanel.otherButton = settingsButtons[1].gameObject;
		settingsPanel.restoreButton = settingsButtons[4].gameObject;

		GameObject play = panel(ui, "GamePlayPanel");
		GameObject pieces = child(play, "GamePiecePanel");
		// A separate UIPanel for the board area; Program lists it as its own panel.
		pieces.AddComponent<UIPanel>();
		SpawnGamePieces spawn = add<SpawnGamePieces>(pieces, "Board");
		spawn.gameObject.layer = BoardLayer;
		spawn.warningQuad = prefab("warning", 60);
		spawn.spawnRangeWidth = 300f;
		spawn.spawnRangeHeight = 48f;
		spawn.maxSpawnCount = 45;
		spawn.minSpinSpeed = 30f;
		// Walls are 60 thick and centred at x ±250, so their inner faces are at ±220, the same
		// values as the touch edge limits below; the floor top sits at -330 + 30 = -300 and the
		// ceiling bottom at 546 - 30 = 516.
		wall(pieces, "Floor", 0, -330, 600, 60);
		wall(pieces, "Left Wall", -250, 0, 60, 1400);
		wall(pieces, "Right Wall", 250, 0, 60, 1400);
		wall(pieces, "Ceiling", 0, 546, 600, 60);
		TouchManager touch = add<TouchManager>(play, "Touch");
		touch.touchLayer = 1 << BoardLayer;
		touch.lineMaterial = new Material(string.Empty) { name = "line" };
		touch.lineTextureAnimSpeed = 1f;
		touch.yellowStarPrefab = prefab("yellowStar", 24);
		touch.yellowStarPrefab.AddComponent<YWobble>();
		touch.overlapCircle = prefab("overlapCircle", 24);
		touch.leftEdgeLimit = -220;
		touch.rightEdgeLimit = 220;
		UILabel multiplier = label(play, "Multiplier", "", 0, 100);
		// The three tweens start disabled, so none of them runs on activation.
		multiplier.gameObject.AddComponent<TweenScale>().enabled = false;
		multiplier.gameObject.AddComponent<TweenAlpha>().enabled = false;
		multiplier.gameObject.AddComponent<TweenRotation>().enabled = false;
		multiplier.gameObject.AddComponent<BonusMultiplier>().multiplierPiece = child(multiplier.gameObject, "Piece");
		LightningBolts bolts = add<LightningBolts>(play, "Bolts");
		bolts.boltPrefab = prefab("bolt", 194);
		InfoPanel info = add<InfoPanel>(play, "InfoPanel", 0, -400);
		info.infoLabel = label(info.gameObject, "Info", "");
		info.infoBar = sprite(info.gameObject, "infoBar", 40);
		// The gravity inversion button starts hidden and is handed to the spawner, which also gets
		// the count label placed 30 below its centre.
		UIButton invert = button(play, "Invert", spawn.invertGravityTapped, 240, -400);
		invert.gameObject.SetActive(false);
		spawn.gravityInversionButton = invert;
		spawn.gravityInversionCountLabel = label(invert.gameObject, "Count", "", 0, -30);
		// This sprite is made on the play panel but is also assigned to the level start panel
		// further down.
		UISprite levelType = sprite(play, "levelType", 60, -240, 430);
		// Added to the inactive panel, so its Awake, which sets the static instance, runs only
		// when the panel is first shown.
		GamePlayPanel gamePlay = play.AddComponent<GamePlayPanel>();
		button(play, "Pause", gamePlay.pauseTapped, -240, -400);
		ScorePanel score = add<ScorePanel>(play, "ScorePanel", 0, 430);
		score.scoreLabel = label(score.gameObject, "Score", "");
		score.scoreBar = sprite(score.gameObject, "scoreBar", 40, 0, -30);
		// Three 20px hearts at x 60, 120 and 180 beside the score bar.
		score.heartSprites = Enumerable.Range(0, 3).Select(i => sprite(score.gameObject, "heart" + i, 20, 60 * i + 60, -30)).ToArray();

		GameObject tutorial = panel(ui, "TutorialPanel");
		TutorialPanel tutorialPanel = tutorial.AddComponent<TutorialPanel>();
		tutorialPanel.messageLabel = label(tutorial, "Message", "", 0, 200);
		tutorialPanel.nextButton = button(tutorial, "Next", tutorialPanel.nextTapped, 0, 120);
		// The manager gets the board panel and the floating text templates, which live under the
		// inactive holder.
		cbd.gamePiecePanel = pieces.GetComponent<UIPanel>();
		cbd.floatingScorePrefab = floater("floatingScore");
		cbd.floatingLabelPrefab = floater("floatingLabel");
		cbd.floatingHighScorePrefab = floater("floatingHighScore");
		cbd.floatingHighScorePrefab.GetComponent<UILabel>().text = "New High Score!";
		PBSlicedSprite words = add<PBSlicedSprite>(prefabHolder, "floatingSprite");
		// Bonus words are flattened into one slice list for a single sliced sprite template.
		words.slices = Constants.bonusWords.SelectMany(w => w).ToArray();
		cbd.floatingSpritePrefab = rise(words);

		GameObject pause = panel(ui, "PausePanel");
		PausePanel pausePanel = pause.AddComponent<PausePanel>();
		dialog(pause, pause.AddComponent<FringedDialog>(), true);
		label(pause, "Title", "Paused", 0, 250);
		pausePanel.sfxButton = toggle(pause, "Sound", global.OnAudioChange, 180);
		pausePanel.musicButton = toggle(pause, "Music", global.OnMusicChange, 120);
		// Only the fifth button, Remove Ads, is kept, as the pause panel's remove-ad object.
		pausePanel.removeAdButton = column(pause, 40,
			("Resume", pausePanel.ResumeGame),
			("Retry", pausePanel.retryLevelTapped),
			("Levels", pausePanel.showLevelSelectTapped),
			("Gems", pausePanel.buyGemButtonTapped),
			("Remove Ads", global.removeAdTapped))[4].gameObject;

		GameObject start = panel(ui, "LevelStartPanel");
		LevelStartPanel levelStart = start.AddComponent<LevelStartPanel>();
		dialog(start, start.AddComponent<FringedDialog>(), true);
		levelStart.levelLabel = label(start, "Level", "", 0, 250);
		levelStart.goalLabel = label(start, "Goal", "", 0, 200);
		levelStart.limitLabel = label(start, "Limit", "", 0, 150);
		// hearts returns the scaler and fills the panel's heart array through the out parameter.
		levelStart.heartScaler = hearts(start, out levelStart.heartSprites);
		levelStart.levelTypeSprite = levelType;
		column(start, -100,
			("Start", levelStart.startLevel),
			("Levels", levelStart.showLevelSelect));
		// Add Inverter calls straight into the spawner rather than the level start panel.
		levelStart.addInverterButton = button(start, "Add Inverter", spawn.addInvertGravityPiece, 0, -240);

		GameObject win = panel(ui, "LevelWinPanel");
		LevelWinPanel levelWin = win.AddComponent<LevelWinPanel>();
		dialog(win, win.AddComponent<FringedDialog>(), true);
		levelWin.titleLabel = label(win, "Level", "", 0, 250);
		levelWin.gameNameLabel = label(win, "Game", "", 0, 300);
		levelWin.scoreLabel = label(win, "Score", "", 0, 200);
		levelWin.newHighScoreLabel = label(win, "New High Score", "New High Score!", 0, 160);
		levelWin.heartScaler = hearts(win, out levelWin.heartSprites);
		levelWin.zonePieceHolder = child(win, "ZonePiece", 0, 40);
		levelWin.container = child(win, "Container").transform;
		levelWin.singleGem = prefab("gem", 30);
		levelWin.gemButton = button(win, "Gems", cbd.showBuyGemPanel, 220, 250).gameObject;
		levelWin.panelButtons = column(win, -100,
			("Next", levelWin.onNextLevelTapped),
			("Quit", levelWin.onQuitTapped));

		GameObject over = panel(ui, "GameOverPanel");
		GameOverPanel gameOver = over.AddComponent<GameOverPanel>();
		// GameOverPanel derives from FringedDialog, so it is passed as the dialog itself and gets
		// the edge sprites and close button directly.
		dialog(over, gameOver, true);
		label(over, "Title", "Game Over", 0, 300);
		gameOver.reasonLabel = label(over, "Reason", "", 0, 250);
		gameOver.continueTitleLabel = label(over, "Continue Title", "", 0, 150);
		gameOver.continueCaptionLabel = label(over, "Continue Caption", "", 0, 100);
		// Continue, Retry and Quit sit at y 0, -64 and -128.
		column(over, 0,
			("Continue", gameOver.continueTapped),
			("Retry", gameOver.retryTapped),
			("Quit", gameOver.quitTapped));

		GameObject zones = panel(ui, "ZoneSelectPanel");
		ZoneSelectPanel zoneSelect = zones.AddComponent<ZoneSelectPanel>();
		dialog(zones, zones.AddComponent<FringedDialog>(), true);
		label(zones, "Title", "Select a Zone", 0, 300);
		zoneSelect.totalHeartsLabel = label(zones, "Hearts", "", 200, 300);
		zoneSelect.zoneGrid = add<UIGrid>(zones, "Zones");
		for (int i = 0; i < CBDManager.ZoneCount; i++) {
			// Two columns at x -60 and 60, rows 120 apart from y 200; zone 4 (i = 3) lands at (60,
			// 80).
			GameObject cell = child(zoneSelect.zoneGrid.gameObject, "Zone" + (i + 1), 120 * (i % 2) - 60, 200 - 120 * (i / 2));
			ZoneSelectCell zoneCell = cell.AddComponent<ZoneSelectCell>();
			zoneCell.zoneSpriteShadow = sprite(cell, "shadow", 100);
			UIButton zoneButton = button(cell, "Zone " + (i + 1), zoneCell.zoneTapped);
			// The button's own sprite and BoxCollider double as the cell's zone sprite and
			// collider.
			zoneCell.zoneSprite = zoneButton.GetComponent<UISprite>();
			zoneCell.zoneCollider = zoneButton.GetComponent<Collider>();
			zoneCell.zoneNameLabel = zoneButton.transform.Find("Label").GetComponent<UILabel>();
			zoneCell.padlockSprite = sprite(zoneButton.gameObject, "padlock", 30);
			zoneCell.heartsSprite = sprite(zoneButton.gameObject, "heart", 30);
			zoneCell.heartCountLabel = label(zoneButton.gameObject, "Hearts", "", 0, -30);
		}
		zoneSelect.zoneUnlockedPanel = add<UIWidget>(zones, "ZoneUnlocked");
		GameObject unlocked = zoneSelect.zoneUnlockedPanel.gameObject;
		// The unlock overlay is a bare widget holding a single background sprite, a message, a
		// piece anchor and a Continue button.
		zoneSelect.zoneUnlockBackground = new UI2DSprite[] { add<UI2DSprite>(unlocked, "Background") };
		zoneSelect.zoneUnlockedLabel = label(unlocked, "Message", "", 0, 100);
		zoneSelect.zoneUnlockedPiece = child(unlocked, "Piece").transform;
		button(unlocked, "Continue", zoneSelect.finishUnlockZone, 0, -100);
		// The Back button is the single entry in the hidden-objects list.
		zoneSelect.hiddenPanelObjects = new GameObject[] { button(zones, "Back", zoneSelect.OnQuitTapped, 0, -350).gameObject };

		GameObject levels = panel(ui, "LevelSelectPanel");
		LevelSelectPanel levelSelect = levels.AddComponent<LevelSelectPanel>();
		dialog(levels, levels.AddComponent<FringedDialog>(), true);
		levelSelect.levelName = label(levels, "Zone", "", 0, 300);
		levelSelect.zoneScoreLabel = label(levels, "Zone Score", "", 0, 260);
		levelSelect.levelGrid = add<UIGrid>(levels, "Levels");
		for (int i = 0; i < CBDManager.LevelsPerZone; i++) {
			// Three columns at x -100, 0 and 100, rows 90 apart from y 200; cell 5 (i = 4) sits at
			// (0, 110). Cells start inactive.
			GameObject cell = child(levelSelect.levelGrid.gameObject, "Cell" + (i + 1), 100 * (i % 3) - 100, 200 - 90 * (i / 3));
			cell.SetActive(false);
			LevelSelectCell levelCell = cell.AddComponent<LevelSelectCell>();
			GameObject levelButton = button(cell, "Cell " + (i + 1), levelCell.levelTapped).gameObject;
			levelCell.levelSprite = levelButton.GetComponent<UISprite>();
			levelCell.zoneLabel = levelButton.transform.Find("Label").GetComponent<UILabel>();
			levelCell.padlockSprite = sprite(levelButton, "padlock", 30);
			// Three small hearts per cell at x -20, 0 and 20, 30 below the button centre.
			levelCell.heartSprites = Enumerable.Range(0, 3).Select(h => sprite(levelButton, "heart" + h, 20, 20 * h - 20, -30)).ToArray();
		}
		button(levels, "Back", levelSelect.OnQuitTapped, 0, -350);

		GameObject complete = panel(ui, "GameCompletePanel");
		// The title text is a format string filled with the app title.
		label(complete, "Title", string.Format(Constants.gameCompleteTitle, PBProjectProperties.AppTitle), 0, 200);
		label(complete, "Message", Constants.gameComplete, 0, 100);
		button(complete, "OK", cbd.showTitlePanel, 0, -200);

		GameObject gems = panel(ui, "BuyGemPanel");
		BuyGemDialog buyGem = gems.AddComponent<BuyGemDialog>();
		// Like GameOverPanel, BuyGemDialog is its own FringedDialog; passing false keeps its close
		// button visible.
		dialog(gems, buyGem, false);
		label(gems, "Title", "Gem Shop", 0, 250);
		label(gems, "Gems", "", 0, 200).gameObject.AddComponent<GemCount>();
		column(gems, 120,
			("10 Gems", buyGem.buy10Gems),
			("30 Gems", buyGem.buy30Gems),
			("50 Gems", buyGem.buy50Gems),
			("100 Gems", buyGem.buy100Gems));
		// This second Earn Free Gems button reuses the title page handler; only its label is kept.
		cbd.purchaseAwardGemLabel = button(gems, "Earn Free Gems", titlePage.earnGemTapped, 0, -180).transform.Find("Label").GetComponent<UILabel>();

		GameObject roulette = panel(ui, "RoulettePanel");
		GemLotteryPanel lottery = roulette.AddComponent<GemLotteryPanel>();
		lottery.overlayCamera = overlayCamera;
		lottery.delayBeforeAutoClose = 2f;
		label(roulette, "Title", "Daily Gem Bonus!", 0, 250);
		GemRouletteControl rouletteControl = child(roulette, "Roulette").AddComponent<GemRouletteControl>();
		// Prize labels read x1, x2, x3, x5 and x10, stacked 60 apart from y 120 down to -120.
		rouletteControl.prizeLabels = new int[] { 1, 2, 3, 5, 10 }.Select((n, i) => label(rouletteControl.gameObject, "Prize" + i, "x" + n, 0, 120 - 60 * i)).ToArray();
		rouletteControl.highlight = sprite(rouletteControl.gameObject, "highlight", 80, 0, 0).transform;
		lottery.rouletteController = rouletteControl;

		// All thirteen panels built above are handed to the manager through the UIPanel that panel
		// added.
		cbd.titlePanel = title.GetComponent<UIPanel>();
		cbd.settingsPanel = settings.GetComponent<UIPanel>();
		cbd.buyGemPanel = gems.GetComponent<UIPanel>();
		cbd.gemRoulettePanel = roulette.GetComponent<UIPanel>();
		cbd.gamePlayPanel = play.GetComponent<UIPanel>();
		cbd.pausePanel = pause.GetComponent<UIPanel>();
		cbd.levelStartPanel = start.GetComponent<UIPanel>();
		cbd.levelWinPanel = win.GetComponent<UIPanel>();
		cbd.gameOverPanel = over.GetComponent<UIPanel>();
		cbd.tutorialPanel = tutorial.GetComponent<UIPanel>();
		cbd.zoneSelectPanel = zones.GetComponent<UIPanel>();
		cbd.levelSelectPanel = levels.GetComponent<UIPanel>();
		cbd.gameCompletePanel = complete.GetComponent<UIPanel>();
		// The settings and pause toggles are listed together for each setting, and the settings
		// ones are also set as the single toggles.
		global.audioToggleButtons = new UIToggle[] { soundToggle, pausePanel.sfxButton };
		global.musicToggleButtons = new UIToggle[] { musicToggle, pausePanel.musicButton };
		global.audioToggleButton = soundToggle;
		global.musicToggleButton = musicToggle;
		global.removeAdToken = "remove ads";
		global.PBLeaderboardPrefix = "cbd";
		// Leaderboard and achievement ids are derived from enum names by ids.
		global.leaderboardIDs = ids(typeof(LEADERBOARDS));
		global.achievementIDs = ids(typeof(Achievements));
		global.ascLeaderboardIDs = string.Empty;
		global.gplayLeaderboards = new string[] { GPGSIds.leaderboard_sprinkled_button, GPGSIds.leaderboard_jelly_bean, GPGSIds.leaderboard_candied_orange, GPGSIds.leaderboard_minty_swirl, GPGSIds.leaderboard_banana_treat, GPGSIds.leaderboard_candy_corn, GPGSIds.leaderboard_highest_level };
		global.gplayAchievements = new string[] { GPGSIds.achievement_heart_master, GPGSIds.achievement_first_heart, GPGSIds.achievement_all_hearts, GPGSIds.achievement_sprinkled_button_complete, GPGSIds.achievement_jelly_bean_complete, GPGSIds.achievement_candied_orange_complete, GPGSIds.achievement_minty_swirl_complete, GPGSIds.achievement_banana_treat_complete, GPGSIds.achievement_candy_corn_complete, GPGSIds.achievement_4_in_one, GPGSIds.achievement_5_in_one, GPGSIds.achievement_6_in_one };

		// Order matters: GameGlobal wakes first, then audio, music, the prefab manager and finally
		// the UI root, whose active children such as the main camera and CBDManager wake with it;
		// panels stay inactive.
		foreach (GameObject go in new GameObject[] { globalObject, audioObject, musicObject, prefabObject, ui }) {
			go.SetActive(true);
		}
	}

	static string[] ids(Type type)
	{
		// Drops the name "count" and lowercases the rest behind an "[id]" prefix, so a name Foo
		// would give "[id]foo".
		return Enum.GetNames(type).Where(n => n != "count").Select(n => "[id]" + n.ToLower()).ToArray();
	}

	static AudioClip[] clips(params string[] names)
	{
		return names.Select(name => AudioClip.Create(name, 1, 1, 44100, false, false)).ToArray();
	}

	static GameObject root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Setting parent keeps the world position, so local position, rotation and scale are reset
	/// afterwards to place the object relative to its parent; the layer is copied so UI and board
	/// layers carry down the tree.
	/// </summary>
	static GameObject child(GameObject parent, string name, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		go.layer = parent.layer;
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	static Camera camera(GameObject parent, string name)
	{
		Camera c = add<Camera>(parent, name);
		c.orthographic = true;
		// Orthographic with size 1 for both cameras made here.
		c.orthographicSize = 1f;
		return c;
	}

	static T add<T>(GameObject parent, string name, float x = 0f, float y = 0f) where T : Component
	{
		return child(parent, name, x, y).AddComponent<T>();
	}

	static UILabel label(GameObject parent, string name, string text, float x = 0f, float y = 0f)
	{
		UILabel l = add<UILabel>(parent, name, x, y);
		l.text = text;
		return l;
	}

	static UISprite sprite(GameObject parent, string name, int size, float x = 0f, float y = 0f)
	{
		UISprite s = add<UISprite>(parent, name, x, y);
		// The sprite name is the object name, which tappable then overrides.
		s.spriteName = name;
		s.SetDimensions(size, size);
		return s;
	}

	static T tappable<T>(GameObject parent, string caption, float x, float y) where T : Component
	{
		// Every button and toggle is a 60px square whose sprite is renamed to "button", with a
		// BoxCollider for hits and a child named "Label" holding the caption; other code finds
		// that label with transform.Find("Label").
		GameObject go = sprite(parent, caption, 60, x, y).gameObject;
		go.GetComponent<UISprite>().spriteName = "button";
		go.AddComponent<BoxCollider>();
		label(go, "Label", caption);
		return go.AddComponent<T>();
	}

	static UIButton button(GameObject parent, string caption, EventDelegate.Callback onClick, float x = 0f, float y = 0f)
	{
		UIButton b = tappable<UIButton>(parent, caption, x, y);
		// A null callback leaves onClick empty, which the Share button relies on.
		if (onClick != null) b.onClick.Add(new EventDelegate(onClick));
		return b;
	}

	static UIButton[] column(GameObject parent, float y, params (string caption, EventDelegate.Callback onClick)[] buttons)
	{
		// Each button goes 64 below the previous one: from y -100, Start and Levels land at -100
		// and -164.
		return buttons.Select((b, i) => button(parent, b.caption, b.onClick, 0, y - 64 * i)).ToArray();
	}

	static UIToggle toggle(GameObject parent, string caption, EventDelegate.Callback onChange, float y)
	{
		UIToggle t = tappable<UIToggle>(parent, caption, 0, y);
		t.onChange.Add(new EventDelegate(onChange));
		return t;
	}

	static GameObject panel(GameObject parent, string name)
	{
		GameObject go = child(parent, name);
		// Deactivated before UIPanel is added, so the panel's Awake and OnEnable wait until the
		// panel is first shown.
		go.SetActive(false);
		go.AddComponent<UIPanel>();
		return go;
	}

	static void dialog(GameObject go, FringedDialog fringe, bool hideClose)
	{
		fringe.top = add<UI2DSprite>(go, "Top");
		fringe.middle = add<UI2DSprite>(go, "Middle");
		fringe.bottom = add<UI2DSprite>(go, "Bottom");
		fringe.dialogColor = Color.white;
		// All dialogs share white color, height 640 and a close button at (220, 300) calling the
		// dialog's closeTapped.
		fringe.dialogHeight = 640;
		fringe.hideCloseButton = hideClose;
		fringe.closeButton = button(go, "Close", fringe.closeTapped, 220, 300);
	}

	static void wall(GameObject parent, string name, float x, float y, float width, float height)
	{
		add<BoxCollider2D>(parent, name, x, y).size = new Vector2(width, height);
	}

	static TweenScale hearts(GameObject parent, out UISprite[] sprites)
	{
		TweenScale scaler = add<TweenScale>(parent, "Hearts", 0, 80);
		// The heart row tweens from 0.95 scale over 0.5 seconds; its three 40px hearts sit at x
		// -50, 0 and 50.
		scaler.from = Vector3.one * 0.95f;
		scaler.duration = 0.5f;
		sprites = Enumerable.Range(0, 3).Select(i => sprite(scaler.gameObject, "heart" + i, 40, 50 * i - 50)).ToArray();
		return scaler;
	}

	static GameObject floater(string name)
	{
		UILabel l = label(prefabHolder, name, "");
		// Floating labels fade to zero alpha and are then given upward motion by rise.
		l.gameObject.AddComponent<TweenAlpha>().to = 0f;
		return rise(l);
	}

	static GameObject rise(UIWidget widget)
	{
		GameObject go = widget.gameObject;
		MoveGameObject move = go.AddComponent<MoveGameObject>();
		// An upward velocity of 120 in local space, with x limited to between -400 and 400.
		move.velocity = new Vector3(0f, 120f, 0f);
		move.useLocalPosition = true;
		move.useEdgeLimits = true;
		move.leftEdgeLimit = -400;
		move.rightEdgeLimit = 400;
		return go;
	}

	static GameObject prefab(string name, int size)
	{
		GameObject go = sprite(prefabHolder, name, size).gameObject;
		// Templates are moved to the board layer, because child would otherwise copy the holder's
		// default layer.
		go.layer = BoardLayer;
		return go;
	}

	static GameObject piece(PieceType type)
	{
		GameObject go = prefab(type.ToString(), 60);
		go.AddComponent<GamePiece>().pieceType = type;
		// The collider radius of 30 is half the 60px sprite size.
		go.AddComponent<CircleCollider2D>().radius = 30f;
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<SpriteSizeFromLocalScale>();
		GameObject model = child(go, "Model");
		// The spin and bounce components sit on a separate Model child rather than on the physics
		// root.
		model.AddComponent<YAxisSpinWithZWobble>().randomizeStartAngle = true;
		JellyBounce jelly = model.AddComponent<JellyBounce>();
		// Bounce scale factors run 1.2, 0.9, 1.05 then 1, with initial duration 0.1 and decay 0.9.
		jelly.scaleFactor = new float[] { 1.2f, 0.9f, 1.05f, 1f };
		jelly.initialDuration = 0.1f;
		jelly.durationDecay = 0.9f;
		return go;
	}

	static GameObject display(string name)
	{
		GameObject go = prefab(name, 60);
		// Display templates spin but have no collider or rigidbody, unlike piece templates.
		go.AddComponent<YAxisSpinWithZWobble>();
		return go;
	}
}
