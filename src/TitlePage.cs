/*
 * Runs the title screen. Start disables the UI buttons and drops randomly placed bubbles, and
 * Update turns the buttons back on after a short delay. A delayed check greets first-run players
 * or rewards upgraders. While no dialog is on screen, it polls the gem roulette and beg alerts
 * every two seconds. Play and tutorial taps go to CBDManager, and a player with no progress is
 * sent into the tutorial once per session.
 */
#define UNITY_ANDROID

using UnityEngine;
using UnityEngine.Advertisements;

using System;
using System.Collections.Generic;

public class TitlePage : MonoBehaviour
{
	public GameObject titleBubbleHolder;
	public UISprite titleBubbleSpritePrefab;

	/// <summary>
	/// Prefabs for the bubbles; Start picks one at random for each bubble.
	/// </summary>
	public UISprite[] titlePieces;

	public int maxBubbles;
	public int minBubbleY;
	public int maxBubbleY;
	public int minBubbleX;
	public int maxBubbleX;
	/// <summary>
	/// Grid step for starting positions; the X and Y bounds are divided by it, so it must not be
	/// zero.
	/// </summary>
	public int initialBubbleSpacing;
	public float minInitialSpeed;
	public float maxInitialSpeed;

	public GameObject gpLeaderboardButton;
	public GameObject gpAchievementButton;
	public GameObject amazonLeaderboardButton;
	public GameObject iosLeaderboardButton;

	private const float scoreDisplayTime = 3f;
	private const string bestScoreString = "{0}\nGlobal Rank #{1}{2}{3}";

	private List<UISprite> fallingBubbles;
	private List<UIButton> allButtons;

	/// <summary>
	/// Static, so it lasts across title screen loads for the whole session and stops StartPlaying
	/// from sending the player into the tutorial again.
	/// </summary>
	public static bool DidStartTutorial = false;

	public PBAutoScroller bestScoreScroller;

	public GameObject earnFreeGemButton;
	public UILabel earnFreeGemLabel;

	[HideInInspector]
	public bool autoPlay = false;
	[HideInInspector]
	public bool autoTutorial = false;

	private int scoreIndex;
	private float scoreTimer;

	private void Start()
	{
		earnFreeGemButton.SetActive(false);

		autoPlay = false;
		autoTutorial = false;
		PBInfo.DestroyObjectsWithTag("Debug");
		fallingBubbles = new List<UISprite>();

        // Only the buttons that were enabled are remembered, so Update later turns back on just
        // those and leaves any that were already disabled.
        var uiButtons = FindObjectsOfType<UIButton>();
 		allButtons = new List<UIButton>();
       foreach (var button in uiButtons)
		{
			if (button != null && button.isEnabled)
			{
				allButtons.Add(button);
			}
			button.isEnabled = false;
        }

		// These static bounds are shared by every TitleBubble, so they are set before any bubble
		// is created.
		TitleBubble.maxXPos = maxBubbleX;
		TitleBubble.minXPos = minBubbleX;
		TitleBubble.topYPos = minBubbleY;
		TitleBubble.bottomYPos = maxBubbleY;

		for (int i = 0; i < maxBubbles; i++)
		{
			int randomColor = UnityEngine.Random.Range(0, titlePieces.Length);

			// Random.Range with ints excludes the upper bound, and the division truncates. With X
			// from -200 to 200 and spacing 50, Range(-4, 4) gives -4 to 3, so x is one of -200,
			// -150 and so on up to 150.
			int randomX = initialBubbleSpacing * UnityEngine.Random.Range(minBubbleX / initialBubbleSpacing, maxBubbleX / initialBubbleSpacing);
			int randomY = initialBubbleSpacing * UnityEngine.Random.Range(minBubbleY / initialBubbleSpacing, maxBubbleY / initialBubbleSpacing);

			GameObject g = NGUITools.AddChild(titleBubbleHolder, titlePieces[randomColor].gameObject);
			UISprite spr = g.GetComponent<UISprite>();

			g.transform.localPosition = new Vector3(randomX, randomY, 0);
			g.AddComponent<TitleBubble>();

			var piece = GamePiece.getGamePiece(g);
			piece.initialSpinSpeed = 120f;

			spr.SetDimensions(48, 48);
			// Only a vertical speed is given; no sideways motion is set here.
			g.rigidbody2D.velocity = new Vector2(0, UnityEngine.Random.Range(minInitialSpeed, maxInitialSpeed));
			fallingBubbles.Add(spr);
        }

        // Runs the welcome check a quarter second later instead of during Start.
        PBInfo.CallAfterDelay(0.25f, checkShowWelcome);

		scoreIndex = 0;
		if (bestScoreScroller != null)
		{
			bestScoreScroller.gameObject.SetActive(false);
		}

		// Only the Google Play buttons are shown; the Amazon and iOS buttons are hidden.
		gpAchievementButton.SetActive(true);
		gpLeaderboardButton.SetActive(true);
		amazonLeaderboardButton.SetActive(false);
		iosLeaderboardButton.SetActive(false);
	}

	/// <summary>
	/// Clearing firstRun and isNewVersion makes each message show only once. On upgrade, saved
	/// prefs are migrated from the previous version before the 3-gem reward is added.
	/// </summary>
	private void checkShowWelcome()
	{
		if (GameGlobal.firstRun)
		{
			PBInfo.LogEvent("GameStart", "FirstRun");
			GameGlobal.firstRun = false;
			AlertBoxDialog.ShowAlertBox(null, "Welcome", "Thanks for downloading and playing " + PBProjectProperties.AppTitle + " by " + PBProjectProperties.CompanyName + ".\n\nWe hope you enjoy it!", "OK", "How to Play", true, alertBoxComplete);
		}
		else if (PBInfo.isNewVersion)
		{
			PBInfo.LogEvent("GameStart", "Upgrade");
			CBDManager.MigratePrefs(PBInfo.PreviousVersion);
			AlertBoxDialog.ShowAlertBox("App Updated", "This App has been upgraded, and as a thanks for downloading, we've added 3 gems to your total.\n\nThanks for playing!");
			
			PBInfo.isNewVersion = false;
			
			CBDManager.AddGemCount(3);
		}
		else
		{
			PBInfo.LogEvent("GameStart", "Gems: " + CBDManager.GetGemCount().ToString("D4"));
		}
	}


	/// <summary>
	/// Result 1 starts the tutorial; any other result does nothing.
	/// </summary>
	private void alertBoxComplete(int result)
	{
		if (result == 1)
		{
			showTutorialTapped();
		}
	}


	public void ShowZoneSelectPanel()
	{
		CBDManager.ShowZoneSelectPanel(false);
	}

	/// <summary>
	/// With no level reached and no tutorial started this session, the tutorial runs; otherwise
	/// play resumes at the highest level.
	/// </summary>
	public void StartPlaying()
	{
		if (CBDManager.GetHighestLevel() == 0 && !DidStartTutorial)
		{
			TutorialPanel.LevelBeforeTutorial = 0;
			startTutorial();
		}
		else
		{
			CBDManager.StartLevel(CBDManager.GetHighestLevel());
		}
	}

	public void showTutorialTapped()
	{
		// When both the highest and the current level are 89 and that level has hearts, the
		// game-complete screen is shown in place of the tutorial.
		if (CBDManager.HighestLevel == 89 
			&& CBDManager.GetCurrentLevel(0) == 89
			&& CBDManager.HeartsForLevel(CBDManager.GetCurrentLevel(0)) > 0)
		{
			CBDManager.ShowGameComplete();
		}
		else
		{
			TutorialPanel.ForceTutorial = true;
			startTutorial();
		}
	}

	/// <summary>
	/// The tutorial index and game mode are set before StartLevel(0), so level 0 starts in tutorial
	/// mode. Play is then held while the tutorial panel opens.
	/// </summary>
	private void startTutorial()
	{
		TutorialPanel.TutorialIndex = TutorialSteps.welcome;
	    CBDManager.GameMode = GAMEMODE.tutorial;
		CBDManager.StartLevel(0);
		GamePlayPanel.HoldGame();
		CBDManager.ShowTutorialPanel();
		DidStartTutorial = true;
	}

	/// <summary>
	/// Seconds since OnEnable; Update resets it to zero each time the two-second checks run.
	/// </summary>
	private float elapsedTime = 0f;
	private void OnEnable()
	{
		elapsedTime = 0f;

		MusicManager.PlayMusic(0, 1f);

		// Half a second after enabling, the earn-gem button is shown only if ads are supported and
		// this is not the underground build.
		PBInfo.CallAfterDelay(0.5f, () =>
			{
				if (Advertisement.isSupported && !PBProjectProperties.UndergroundVersion)
				{
					PBInfo.LogEvent("UnityAdsEnabled");
					earnFreeGemButton.SetActive(true);
				}
				else
				{
					PBInfo.LogEvent("UnityAdsDisabled");
					earnFreeGemButton.SetActive(false);
				}
			});

	}

	private void OnDisable()
	{
	}

	public void earnGemTapped()
	{
		BuyGemDialog.WatchVideoAd();
	}

	private void Update()
	{
		elapsedTime += Time.deltaTime;

		// This runs once per enable, because the list is emptied right after the saved buttons are
		// turned back on.
		if (elapsedTime > 0.75 && allButtons.Count > 0)
		{
            foreach (var button in allButtons)
			{
				if (button != null && button.gameObject != null)
				{
					button.isEnabled = true;
				}
        	}
			allButtons.Clear();

			PBInfo.reviewAppOk = true;
		}

		// Fires about every two seconds, but only while no FringedDialog is on screen; otherwise
		// the timer keeps growing until one closes.
		if (elapsedTime > 2f && FringedDialog.onScreen == false)
		{
			CBDManager.CheckGemRoulette();
			CBDManager.CheckBegAlert();

			elapsedTime = 0f;
			if (!PBInfo.reviewAppOk && this.gameObject.activeInHierarchy && CBDManager.ReviewAlertOK())
			{
				PBInfo.reviewAppOk = true;
			}
		}
	}
}
