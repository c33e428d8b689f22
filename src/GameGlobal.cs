/*
 * Keeps one persistent global object that holds the Inspector-set store and leaderboard settings,
 * and serves them through static properties that fall back to null, false or 1 when no instance
 * exists. CreateGlobalGameObject runs the setup once. It picks or creates the object and attaches
 * PBInfo, then builds the PBLeaderboardIDs keys and expands the ID placeholders. Next it decides
 * the ad state from PlayerPrefs and project properties, then starts the ad, purchase and game
 * center managers in that order. Ads are removed through a purchase, a restore or the Update flag,
 * and removeAds then hides the ad buttons, refits the cameras and saves the choice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class GameGlobal : MonoBehaviour {
	public const string LAST_PROMOTE_DATE				= "ggLastPromoteDate";

	public const string LAST_LOG_DATE					= "ggLastLogDate";

	public const string kMUSIC_DISABLED					= "kMusicDisable";
	public const string kFX_DISABLED					= "kFXDisable";
	public const string kHAS_ADS						= "kRVS_768"; // yes I know it means removeAds

	public const string gameCircleIconName				= "gp_controller_onWhite";
	
	public bool forceAppReview;
	
	/// <summary>
	/// Read through HighScoreScaler; GameCenterManager multiplies float scores by it when it is
	/// above 1 and otherwise rounds them to the nearest whole number.
	/// </summary>
	public int highscoreScaler						= 1;

	public UIButton				removeAdButton;
	public UIButton				restorePurchaseButton;
	public EventDelegate		onRestoreItem;
	
	public UIToggle 			audioToggleButton;
	public UIToggle 			musicToggleButton;
	
	public UIToggle[]			audioToggleButtons;
	public UIToggle[]			musicToggleButtons;
	
	public string 				removeAdToken;
	
	public string PBLeaderboardPrefix;
	[HideInInspector]
	public bool  groupGameCenter;
	public string[]  leaderboardIDs;
	public string[]  achievementIDs;
	public string[]  additionalPurchaseTokens;
	
	/// <summary>
	/// Comma-separated leaderboard indices, for example "0,2", whose boards GameCenterManager
	/// treats as lower-is-better when it compares against the saved score.
	/// </summary>
	public string ascLeaderboardIDs;
	
	public string[] gplayLeaderboards;
	public string[] gplayAchievements;
	
	
	
	
	public static string[] PBLeaderboardIDs;
	public static List<string> AscLeaderboardIDs;
	
	public static bool hasAds;
	public static bool    didPurchaseRemoveAds;

	public static string lastPromoteDate;

	public static bool firstRun;
	public static bool appReviewURLUpdated;
	
	public static bool  isPlaying;
	
	static GameObject         gameObjectGlobal;
	static GameGlobal         instance;
	
	public static Action OnRemoveAdsPurchased;


	// events
	public static EventDelegate   OnRestoreItem { get { return instance.onRestoreItem; } }


	/// <summary>
	/// Returns 1 when there is no instance, so scores are then rounded rather than scaled.
	/// </summary>
	public static int HighScoreScaler { get {
			if ( instance == null )
				return 1;
			return instance.highscoreScaler;
		}
	}
	
	public static string[] LeaderboardIDs { 
		get { 
			if ( instance != null )
				return instance.leaderboardIDs; 
			return null;
		}
	}
	
	public static string[] AchievementIDs { 
		get { 
			if ( instance != null )
				return instance.achievementIDs; 
			return null;
		}
	}
	
	
	public static string[] GPlayLeaderboards { 
		get { 
			if ( instance != null )
				return instance.gplayLeaderboards; 
			return null;
		}
	}
	
	public static string[] GPlayAchievements { 
		get { 
			if ( instance != null )
				return instance.gplayAchievements; 
			return null;
		}
	}


	public static string RemoveAdToken { 
		get { 
			if ( instance != null )
				return instance.removeAdToken; 
			return null;
		}
	}

	public static bool ForceAppReview {
		get { 
			if ( instance != null )
				return instance.forceAppReview; 
			return false;
		}
		set {
			if ( instance != null )
				instance.forceAppReview = value;
		}
	}



	


	public static void EnableRemoveAdButton(){
		// Uses instance without a null check, so it must run after setup. It only turns the button
		// on while ads are still shown and the button is inactive.
		if ( instance.removeAdButton != null && !instance.removeAdButton.gameObject.activeInHierarchy && hasAds ){
			instance.removeAdButton.gameObject.SetActive(true);
		}
	}

	public static GameGlobal Instance{
		get { return instance; }
	}

	public static void	CreateGlobalGameObject(GameObject useObject = null){

		// A second, different object asking to become global is turned away here and is not marked
		// DontDestroyOnLoad.
		if ( gameObjectGlobal != null && useObject != null && gameObjectGlobal != useObject ){
			Debug.Log ("Already have a global object!");
			return;
		}

		if (gameObjectGlobal == null){
			Input.multiTouchEnabled = false;
			
			if ( useObject != null ){
				gameObjectGlobal = useObject;
			} else {
				gameObjectGlobal = new GameObject("GameObjectGlobal");
			}
			
			// When Awake passes its own object, the existing component is reused, so instance is
			// the one that woke.
			if ( gameObjectGlobal.GetComponent<GameGlobal>() == null ){
				gameObjectGlobal.AddComponent<GameGlobal>();
			}
			instance = gameObjectGlobal.GetComponent<GameGlobal>();
			// PBInfo must be ready before the orientation subscription and before
			// CreateGameCenterManager, which builds its file path from PBInfo.appInfoPath.
			gameObjectGlobal.AddComponent<PBInfo>().Initialize();
		
			PBInfo.onOrientationChanged += onOrientationChanged;
			
			// This runs before the placeholder replacement below, so the keys come from the raw
			// IDs. For example, prefix "pb" and ID "[ID]HighScore" are lowercased to
			// "[id]highscore" and stripped to "highscore". The result is "pb.highscore.PBGlobal".
			// An ID such as "a.b.Top" keeps only its last segment, "top".
			if ( instance.PBLeaderboardPrefix != null && instance.PBLeaderboardPrefix.Length > 0 && instance.leaderboardIDs.Length > 0 )
			{
				PBLeaderboardIDs = new string[instance.leaderboardIDs.Length];
				for ( int i = 0; i < instance.leaderboardIDs.Length; i++ ){
					string lb = instance.leaderboardIDs[i];
					lb = lb.ToLower().Replace( "[id]", string.Empty);
					if ( lb.Contains(".")){
						int lastPeriod = lb.LastIndexOf('.');
						if ( lastPeriod != -1){
							lb = lb.Substring(lastPeriod+1);
						}
					}
					PBLeaderboardIDs[i] = instance.PBLeaderboardPrefix + "." + lb + ".PBGlobal";
				}
				// Split always gives at least one element, so an empty setting yields a list
				// holding one empty string, which matches no index.
				string[] ascIDs = instance.ascLeaderboardIDs.Split(',');
				if ( ascIDs.Length > 0 ){
					AscLeaderboardIDs = new List<string>();
					for ( int i = 0; i < ascIDs.Length; i++ ){
						AscLeaderboardIDs.Add(ascIDs[i]);
					}
				}
				
			} else {
				PBLeaderboardIDs = null;
				AscLeaderboardIDs = null;
			}
			
			// ---- execute our id replacement
			for ( int i = 0; i < instance.leaderboardIDs.Length; i++ ){
				string lb = instance.leaderboardIDs[i];
				lb = replaceID(lb);
				instance.leaderboardIDs[i] = lb;
			}
			
			for ( int i = 0; i < instance.achievementIDs.Length; i++ ){
				string ac = instance.achievementIDs[i];
				ac = replaceID(ac);
				instance.achievementIDs[i] = ac;
			}
			
			// A saved removal flag or a project without ads both turn ads off. The flag is written
			// again only when the project does have ads, because dontSave is !HasAds.
			if ( PlayerPrefs.GetInt(kHAS_ADS, 0) == 1 || PBProjectProperties.HasAds == false ){
				hasAds = false;
				removeAds(!PBProjectProperties.HasAds);
			} else {
				hasAds = PBProjectProperties.HasAds;
				
				if ( hasAds )
					AdManager.CreateAdManager();
			}


			if ( PurchaseManager.instance == null ){
				// The manager is only created when a remove-ad token or any purchase token exists.
				// A failure here is logged so that game center setup below still runs.
				if ( (RemoveAdToken != null && RemoveAdToken.Length > 0) || (PBProjectProperties.AllPurchaseTokens != null && PBProjectProperties.AllPurchaseTokens.Length > 0) ){
					
					try{
						PurchaseManager.CreatePurchaseManager(gameObjectGlobal);
					} catch (Exception e) {
						Debug.Log ("Exception: " + e.Message);
					}
				}
			}
			
			// are we using gamecenter?
			GameCenterManager.CreateGameCenterManager();
		}
		
		DontDestroyOnLoad(gameObjectGlobal);
	}
	
	//Called on object instantiation.
	void Awake (){
		
		
		// An object placed in a scene becomes the global one if none exists yet. The token is
		// expanded only after that setup.
		if ( gameObjectGlobal == null )
			CreateGlobalGameObject(this.gameObject);

		removeAdToken = replaceID (removeAdToken);

		// if we already have ads removed then don't bother
		if ( PlayerPrefs.GetInt(kHAS_ADS, 0) != 1 && PBProjectProperties.HasAds ){
			hasAds = true;
		}
		
	}
	
	/// <summary>
	/// Only one case form is replaced: "[id]" wins if present, else "[ID]". The bundle ID gets a
	/// trailing period, so "[id]best" with bundle "my.app" becomes "my.app.best". Null or empty
	/// input is returned unchanged.
	/// </summary>
	public static string replaceID(string source, string bundleID = null){
		string r = source;
		
		// preempt blanks
		if ( source == null || source.Length == 0 )
			return r;
		
		if ( source.Contains("[id]") ){
			r = source.Replace( "[id]", (bundleID == null ? PBProjectProperties.AppBundleID + "." : bundleID + ".") );
		} else if ( source.Contains("[ID]") ){
			r = source.Replace( "[ID]", (bundleID == null ? PBProjectProperties.AppBundleID + "." : bundleID + ".") );
		}
		
		return r;
		
	}
	
	
	public static void onOrientationChanged(){
		// lets ajust the camerae sizes if we have banner ads
		if ( hasAds && PBProjectProperties.BannersEnabled ){
			Camera[] cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
			foreach ( Camera camera in cameras ){
				PBInfo.adjustCameraForAdSpace(camera, true, LayerMask.NameToLayer("AdLayer"));
			}
		} else {
			Debug.Log("Reseting cameras!");
			
			Camera[] cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
			foreach ( Camera camera in cameras ){
				Rect newRect = camera.rect;
				newRect.y 		= 0;
				newRect.height  = 1;
				camera.rect = newRect;
			}
		}
		
	}
	
	
	void OnLevelWasLoaded(int level){
		// iOS doesn't always call the PBInfo orientation events
		if ( PBInfo.onOrientationChanged != null){
			PBInfo.onOrientationChanged();
		}
	}
	
	
	void OnDestroy(){
		//remove my listener
		PBInfo.onOrientationChanged -= onOrientationChanged;
	}
	
	
	/// <summary>
	/// The toggle value true means sound is on, and the stored 1 matches the default of 1 that
	/// Start reads on a first run.
	/// </summary>
	public void OnAudioChange (){
		bool newValue = UIToggle.current.value;
		PlayerPrefs.SetInt(kFX_DISABLED, (newValue ? 1 : 0));
			
		AudioManager.MuteAudio = !newValue;
		
		
		// The click is only played when one of this group's toggles is the pressed control.
		foreach( UIToggle toggle in audioToggleButtons ){
			if ( UICamera.IsPressed(toggle.gameObject)){
				AudioManager.PlaySFX(SFX.CLICK, 0.25f);
			}
		}
		
		
		setToggleStates(audioToggleButtons, newValue);
		
		PlayerPrefs.Save ();
	}
	
	public void OnMusicChange (){
		bool newValue = UIToggle.current.value;
		PlayerPrefs.SetInt(kMUSIC_DISABLED, (newValue ? 1 : 0));
		MusicManager.MuteAudio = !newValue;
		
		PlayerPrefs.Save ();
		
		setToggleStates(musicToggleButtons, newValue);
	}
	
	/// <summary>
	/// Keeps every toggle of a group showing the same value; null slots are skipped.
	/// </summary>
	void setToggleStates(UIToggle[] toggles, bool state){
		foreach ( UIToggle toggle in toggles ){
			if ( toggle != null )
				toggle.value = state;
		}
	}
	
	// Use this for initialization
	void Start () {
		// lets disable all Debug objects
		foreach ( GameObject gO in GameObject.FindGameObjectsWithTag("Debug")){
			if ( gO != null)
				gO.SetActive(false);
		}
		
		
		// A missing key reads as 1, so sound and music start enabled.
		bool setValue = PlayerPrefs.GetInt(kFX_DISABLED, 1) == 1;
		if ( audioToggleButtons != null ){
			setToggleStates(audioToggleButtons, setValue);
		}
		AudioManager.MuteAudio = !setValue;
		
		
		setValue = PlayerPrefs.GetInt(kMUSIC_DISABLED, 1) == 1;
		if ( musicToggleButtons != null){
			setToggleStates(musicToggleButtons, setValue);
		}
		MusicManager.MuteAudio = !setValue;
		
		if ( removeAdButton != null && ! PBProjectProperties.HasAds ){
			removeAdButton.gameObject.SetActive(false);
		}
		
		// has a different day rolled by since the last log request?
		// if so, save prefs to at least record events!
		string ggLastChecked = PlayerPrefs.GetString(LAST_LOG_DATE, string.Empty);
		// The stored and current dates are compared as zero-padded year-month-day strings in local
		// time.
		string today = GetTodaysDate();
		
		if ( today != ggLastChecked ){
			PlayerPrefs.Save();
		}
	}
	/// <summary>
	/// Only keyName reaches PBInfo; eventName is not passed on.
	/// </summary>
	public static void IncrementEvent(string eventName, string keyName){
		PBInfo.LogEvent(keyName);
	}
	
	/// <summary>
	/// The description is not forwarded.
	/// </summary>
	public static void LogEvent(string eventName, string description = ""){
		PBInfo.LogEvent(eventName);
	}
	
	// Update is called once per frame
	void Update () {
		// The flag is handled on the main loop: ads are removed and saved once, then the flag is
		// cleared so this does not repeat.
		if ( hasAds && didPurchaseRemoveAds ){
			removeAds(false);
			didPurchaseRemoveAds = false;
		}
	}
	public static void RemoveAdTapped(){
		instance.removeAdTapped ();
	}
	public void removeAdTapped(){
		// Buys one unit of the remove-ad token, and purchaseComplete receives the outcome.
		PurchaseManager.PurchaseItem(removeAdToken, 1, purchaseComplete, true);
	}
	
	public void restorePurchaseTapped(){
		PBInfo.LogEvent("Attempting Restore");
		PurchaseManager.RestorePurchases();
	}

	

	public void clearAdPurchaseTapped(){
	}
	
	void purchaseComplete(string token, int quantity, object receipt, bool success){
		
		// Without UniBill, a failed purchase whose receipt reads "Already Entitled" counts as
		// success, so the player still gets ads removed.
		if ( !success && !PurchaseManager.isUsingUniBill && receipt != null && receipt.ToString() == "Already Entitled" )
		{
			success = true;
			token = removeAdToken;
		}
		
		if ( success ){
			removeAds(false);
			PBInfo.LogEvent("PurchaseComplete");
			
			if ( OnRemoveAdsPurchased != null)
				OnRemoveAdsPurchased();
		} else {
			PBInfo.LogEvent("PurchaseFailed");
		}
	}

	public void showFacebookPage(){
		Application.OpenURL(PBProjectProperties.FacebookPageURL);
	}
	public void shareOnFacebookTapped(){
		SocialManager.ShareURL("Check out this fun game I've been playing.", PBProjectProperties.AppURL, true);
	}
	
	/// <summary>
	/// Only the remove-ad token triggers removal, which is then saved; any other token returns
	/// false.
	/// </summary>
	public static bool  RestoreRemoveAdToken(string restoreToken){
		if ( restoreToken == RemoveAdToken ){
			removeAds(false);
			return true;
		}
		
		return false;
	}
	
	
	
	/// <summary>
	/// Calls PBInfo.onOrientationChanged directly. That relies on the subscription made in
	/// CreateGlobalGameObject so the delegate is not null. With dontSave true, PlayerPrefs is left
	/// untouched.
	/// </summary>
	private static void removeAds(bool dontSave = false){
		hasAds = false; 
		if ( instance.removeAdButton != null )
			instance.removeAdButton.gameObject.SetActive(false);
		if ( instance.restorePurchaseButton != null )
			instance.restorePurchaseButton.gameObject.SetActive(false);

		PBInfo.onOrientationChanged();
		// save this so iap doesn't need to get called
		if ( !dontSave ){
			PlayerPrefs.SetInt(kHAS_ADS, 1);
			PlayerPrefs.Save ();
		}
	}

	public void ShowAllAppsTapped(){
		PBInfo.LogEvent("ShowAllAppsTapped");
		Debug.Log("Opening " + PBProjectProperties.AllAppsLink);
		Application.OpenURL(PBProjectProperties.AllAppsLink);
	}
	
	public void GameCenterTapped(){
		GameCenterManager.ShowLeaderboardUI();
	}
	
	public void ShowAchievementsTapped(){
		GameCenterManager.ShowAchievementUI();
	}
	
	public void getAchievementTapped(){
	}
	
	public static string GetTodaysDate(){
		return System.DateTime.Now.ToString("yyyy-MM-dd");
	}

	
	
#region Upgrade Flow
	/// <summary>
	/// Returns true at once when ads are already gone. Otherwise it shows the dialog and returns
	/// false, and the caller must wait for performUpgrade.
	/// </summary>
	public static bool CheckForUpgrade(){
		if ( hasAds == false ){
			return true;
		}
		
		AlertBoxDialog.ShowAlertBox("Upgrade App?", "This option is only available in the full version of this App.", "Maybe Later", "Upgrade Now", performUpgrade);
		
		return false;
	}
	
	public static void performUpgrade(int result){
		// A result of 1 starts the same remove-ads purchase as the shop button.
		if ( result == 1 ){
			PBInfo.LogEvent("ForceUpgrade");
			GameGlobal.RemoveAdTapped();
		}
	}
#endregion
	

}
