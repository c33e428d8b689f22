/*
 * Shows the level-complete results: the level title, score, new-high-score badge and one heart
 * sprite per heart. Hearts earned beyond the stored count are animated one by one, each sending a
 * gem to the gem button. OnEnable drives everything, then enableNextHeart runs over several
 * frames, and finalHeartDisplayed unlocks the next level after a delay. The awardedGems flag makes
 * any later re-enable skip gems, unlocking and leaderboard reports until a button tap clears it.
 */
#define UNITY_ANDROID
using UnityEngine;
using System.Collections;

public class LevelWinPanel : MonoBehaviour
{		
	public UILabel titleLabel;
	public UILabel newHighScoreLabel;
	public UILabel gameNameLabel;
	public UILabel scoreLabel;
	
	public GameObject gemButton;
	public GameObject zonePieceHolder;
	public TweenScale heartScaler;
	
	public UISprite[] heartSprites;
	
	public UIButton[] panelButtons;
	
	public GameObject singleGem;
	public Transform container;
	
	public GameObject heartParticles;
	
	bool awardedGems = false;
	int heartIndex;
	
	/// <summary>
	/// Reading buttonsEnabled clears enabledChanged, so Update pushes a new value to the buttons
	/// once per change instead of every frame.
	/// </summary>
	bool _buttonsEnabled;
	bool buttonsEnabled 
	{
		get { 
			enabledChanged = false;
			return _buttonsEnabled;
		}
		set { 
			enabledChanged = true;
			_buttonsEnabled = value;
		}
	}
	bool enabledChanged;
	
	void Start()
	{
		gameNameLabel.text = PBProjectProperties.AppTitle;
	}
	
	void Update()
	{
		if(enabledChanged)
		{
			foreach(UIButton button in panelButtons)
			{
				button.isEnabled = buttonsEnabled;
			}
		}
	}
	
	void OnDisable()
	{
		PBInfo.reviewAppOk = false;
	}
	
	void OnEnable()
	{
		PBInfo.reviewAppOk = true;
		
		PBInfo.DestroyAllChildren(zonePieceHolder.transform);
		NGUITools.AddChild(zonePieceHolder, PrefabManager.PrefabRootPieces[CBDManager.CurrentZone]);
		
		// The level offsets depend on awardedGems: false gives 1 here and 0 for hearts below; true
		// gives 0 and -1.
		titleLabel.text = "Level: " + CBDManager.GetCurrentLevel(1 - (awardedGems ? 1 : 0));
		
		buttonsEnabled = true;
		
		newHighScoreLabel.gameObject.SetActive(false);
		
		int heartCount = CBDManager.HeartsForLevel(CBDManager.GetCurrentLevel(awardedGems ? -1 : 0));
		// Every sprite is reset first, including scale tweens left from an earlier showing, so no
		// stale animation carries over.
		foreach(UISprite spr in heartSprites)
		{
			spr.alpha = 0;
			TweenScale ts = spr.GetComponent<TweenScale>();
			if(ts != null) Destroy(ts);
			spr.transform.localScale = Vector3.one;
		}
		
		if(heartCount > 0)
		{
			// Requires heartCount to be no larger than heartSprites.Length.
			for(int i = 0; i < heartCount; i++)
				heartSprites[i].alpha = 1;
		}
		else
		{
			heartCount = 0;
		}
		
		// Animation starts after the hearts already stored. For example, 1 stored and 3 earned
		// shows sprite 0 now and animates sprites 1 and 2.
		heartIndex = heartCount;
		
		if(ScorePanel.HeartsEarned > 0)
		{
			if(ScorePanel.HeartsEarned > heartCount)
			{
				CBDManager.SetHeartsForCurrentLevel(ScorePanel.HeartsEarned);
				// Buttons stay disabled until finalHeartDisplayedDelayed runs. With zero hearts
				// earned, neither branch runs, so nothing is unlocked and awardedGems stays false.
				buttonsEnabled = false;
				StartCoroutine(enableNextHeart());
			}
			else
			{
				finalHeartDisplayed();
			}
		}
		
		if(ScorePanel.GotNewHighScore == true)
		{
			// Skipped on a re-enable after the reward, so the same score is not reported twice.
			if(awardedGems == false)
			{
				int score = CBDManager.TotalScoreForCurrentZone;
				GameCenterManager.ReportHighscore(score, CBDManager.CurrentZone);
			}

			newHighScoreLabel.gameObject.SetActive(true);
			newHighScoreLabel.enabled = true;
		}
		
		scoreLabel.text = "Score: " + CBDManager.CurrentScore.ToString("N0");
		
		// D4 zero-pads the level: level 7 with 2 hearts logs "L0007-2".
		PBInfo.LogEvent("LevelSuccess", "L" + CBDManager.GetCurrentLevel(0).ToString("D4") + "-" + ScorePanel.HeartsEarned);
		
		CBDManager.SaveGameData();
	}
	
	
	/// <summary>
	/// Every 0.2 s, pops in the next earned heart (scale 0.1 to 1 over 0.3 s) and flies a gem from
	/// it to the gem button. Requires HeartsEarned to be at most heartSprites.Length.
	/// </summary>
	IEnumerator enableNextHeart()
	{
		float delay = 0.2f;
		
		while(heartIndex < ScorePanel.HeartsEarned)
		{
			UISprite spr = heartSprites[heartIndex];
			spr.alpha = 1;
			spr.transform.localScale = Vector3.one * 0.1f;
			TweenScale ts = spr.gameObject.AddComponent<TweenScale>();
			ts.from = spr.transform.localScale;
			ts.to = Vector3.one;
			ts.style = UITweener.Style.Once;
			ts.duration = 0.3f;
			ts.PlayForward();
	        
			
	        GameObject go = NGUITools.AddChild(container.gameObject, singleGem);
	        go.transform.position = spr.transform.position;

	        TweenPosition tp = go.AddComponent<TweenPosition>();
	        tp.from = go.transform.position;
	        tp.to = gemButton.transform.position;
	        tp.duration = 0.25f;
	        tp.style = UITweener.Style.Once;
	        tp.worldSpace = true;
	        tp.onFinished.Add(new EventDelegate(gemTransformFinished));

	        tp.PlayForward();
			
			if(heartParticles != null)
			{
				GameObject fx = NGUITools.AddChild(spr.gameObject, heartParticles);
				NGUITools.AddMissingComponent<UISort>(fx).widgetInFrontOfMe = spr;
			}
			
			AudioManager.PlaySFX(SFX.EARNEDHEART, 1, 0, 1);
			
			heartIndex++;
			// Only the last heart's scale tween triggers the finish, so the unlock waits for the
			// final animation.
			if(heartIndex >= ScorePanel.HeartsEarned)
				ts.onFinished.Add(new EventDelegate(finalHeartDisplayed));
			yield return new WaitForSeconds(delay);
		}
	}
	
	
	void finalHeartDisplayed()
	{
		PBInfo.CallAfterDelay(0.5f, finalHeartDisplayedDelayed);
	}
	
	/// <summary>
	/// Runs 0.5 s after the last heart. Setting awardedGems afterwards keeps a re-enabled panel
	/// from unlocking or paying out again.
	/// </summary>
	void finalHeartDisplayedDelayed()
	{
		if(awardedGems == false)
		{
			CBDManager.UnlockNextLevel();
			
			int highestLevel = CBDManager.GetHighestLevel();
			// Highest level 89 with hearts is reported as MAXLEVELS.
			if(highestLevel == 89 && CBDManager.HeartsForLevel(highestLevel) > 0)
				highestLevel = CBDManager.MAXLEVELS;
			
			GameCenterManager.ReportHighscore(highestLevel, (int)LEADERBOARDS.HighestLevel);
		}
		buttonsEnabled = true;
		awardedGems = true;
	}
	
	/// <summary>
	/// Each gem adds one on arrival. UITweener.current is the finishing tween, so its own gem
	/// object is destroyed.
	/// </summary>
	void gemTransformFinished()
	{
		if(awardedGems == false)
		{
			CBDManager.AddGemCount(1);
		}
		
		Destroy(UITweener.current.gameObject);
	}
	
	/// <summary>
	/// Also shows the completion screen as a side effect when it returns true.
	/// </summary>
	bool didCompleteGame()
	{
		if(CBDManager.HighestLevel == 89 &&
		CBDManager.GetCurrentLevel(0) == 89 &&
		CBDManager.HeartsForLevel(CBDManager.GetCurrentLevel(0)) > 0)
		{
			CBDManager.ShowGameComplete(); return true;
		}
		return false;
	}
	
	public void onNextLevelTapped()
	{
		if(!didCompleteGame())
		{
			CBDManager.ShowLevelSelectPanel();
			// awardedGems is cleared only when the completion screen was not shown. onQuitTapped
			// clears it in both cases.
			awardedGems = false;
		}
	}
	
	public void onQuitTapped()
	{
		if(!didCompleteGame())
			CBDManager.ShowTitlePanel();
		awardedGems = false;
	}
}
