/*
 * Pause menu: resumes play, or asks for confirmation before restarting or leaving the level. On
 * either of those, the gem is repaid before the scene changes. The remove-ads button tracks
 * GameGlobal.hasAds, set on enable and re-checked each frame.
 */
using UnityEngine;

public class PausePanel : MonoBehaviour {
	
	public UIToggle musicButton;
    public UIToggle sfxButton;
    public GameObject removeAdButton;
    private bool lastAdState;


    void Start()
    {
		lastAdState = GameGlobal.hasAds;
		removeAdButton.SetActive(GameGlobal.hasAds);
	}

    void Update () 
    {
		// Polls for changes so the button hides while the panel is open, for example right after
		// ads are removed.
		if(lastAdState != GameGlobal.hasAds)
		{
			lastAdState = GameGlobal.hasAds;
			removeAdButton.SetActive(GameGlobal.hasAds);
		}
	
	}
	
	public void ResumeGame()
	{
		gameObject.SetActive(false);
		CBDManager.GameMode = GAMEMODE.playing;
	}
	
	public void buyGemButtonTapped()
	{
		CBDManager.ShowBuyGemPanel(-250f);
	}
	
	public void showLevelSelectTapped()
	{
		AlertBoxDialog.ShowAlertBox("Select New Level?", "Are you sure you want to quit this level and select a new one?", "Quit", "Cancel", levelSelectConfirm);
	}
	
	public void levelSelectConfirm(int result)
	{
		// Only result 0 acts; any other result leaves the pause panel open.
		if(result == 0)
		{
			gameObject.SetActive(false);
			CBDManager.RepayGem();
			CBDManager.ShowLevelSelectPanel();
		}
	}
	
	public void retryLevelTapped()
	{
		AlertBoxDialog.ShowAlertBox("Restart Level?", "Are you sure you want to restart this level?", "Restart", "Cancel", levelRestartConfirm);
	}
	
	public void levelRestartConfirm(int result)
	{
		if(result == 0)
		{
			gameObject.SetActive(false);
			CBDManager.RepayGem();
			CBDManager.RestartLevel();
		}
	}
	
	/// <summary>
	/// Toggles show on when the matching audio is not muted.
	/// </summary>
	void OnEnable()
	{
		Debug.Log("Paused");
		
		musicButton.value = !MusicManager.MuteAudio;
		sfxButton.value = !AudioManager.MuteAudio;
		
		removeAdButton.SetActive(GameGlobal.hasAds);
	}
	
	void OnDisable()
	{
		Debug.Log("Not paused");
	}
}
