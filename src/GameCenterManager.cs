using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameCenterManager : MonoBehaviour{
	private class GPQueuedAchievement {
		public int achievementID;
		public int incrememntValue;
		public int frameCounter;
		public GPQueuedAchievement(int id, int step){
			achievementID = id;
			incrememntValue = step;
			frameCounter = 0;
		}
	}
	public const string ScoreKey = ".Score";
	public const string GlobalKey = ".PBGlobal";

	public const string kLBRanks = "kkLBR";

	private const string LeaderBoardRanksFile = "lbrx.inf";
	
	List<GPQueuedAchievement> achievementsToReport;
	
	#if UNITY_ANDROID
	private List<Achievement> loadedAchievements;
	private static byte[] LBKEY = new byte[]{ 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	#endif
	
	private static GameCenterManager instance;
	
	
	public static bool isSignedIn;

	public static Dictionary<string, long> LeaderboardRanks;
	public static bool LeaderboardRanksUpdated;
	public static Action OnLeaderboardRanksUpdated;

	private static string LeaderBoardRanksPath;

	private static GameObject gameCenterManagerGlobal;


	
	
	public static void CreateGameCenterManager(){
		
		if ( gameCenterManagerGlobal == null && instance == null) {
			Debug.Log ("Creating GameCenter object!");

			//Init Game Center Manager
			gameCenterManagerGlobal = new GameObject("_GameObjectGameCenter");
			instance = gameCenterManagerGlobal.AddComponent<GameCenterManager> ();

			LeaderboardRanks = new Dictionary<string, long>();
			LeaderBoardRanksPath = PBInfo.appInfoPath + "/"+ LeaderBoardRanksFile;
			LoadSavedLeaderboardRanks();
			GetAllLeaderboardRankings(1.5f);

			#if UNITY_ANDROID
			PlayGamesPlatform.DebugLogEnabled = false;
			PlayGamesPlatform.Activate();
			instance.achievementsToReport = new List<GPQueuedAchievement>();
		
			InitializeAchievements();
			
			#endif
		}
		
		DontDestroyOnLoad(gameCenterManagerGlobal);
	}
	
	private static void notifyLeaderboardRankUpdated(){
		if ( OnLeaderboardRanksUpdated != null ){
			OnLeaderboardRanksUpdated();
		}
	}
	
	static void LoadSavedLeaderboardRanks(){
		LeaderboardRanks.Clear();
		
		string[] stringList = PBInfo.ReadAllLines(LeaderBoardRanksPath, LBKEY);
		if ( stringList == null || stringList.Length == 0 )
			return;
		
		for ( int i = 0; i < stringList.Length; i++ ){
			string[] keyValue = stringList[i].Split('|');
			if ( keyValue.Length %2 != 0 )
				continue;

			LeaderboardRanks[keyValue[0]] = Convert.ToInt64(keyValue[1]);
		}
	}
	

	void Start(){
		instance.StartCoroutine(delayAuthenticate(2.5f));
	}
	
	IEnumerator delayAuthenticate(float delay){
		if ( delay > 0 )
			yield return new WaitForSeconds(delay);
		AuthenticateUser();
	}
	
#if UNITY_ANDROID

	private static void InitializeAchievements(){
		instance.loadedAchievements = new List<Achievement>();
		AuthenticateUser();
	}

	private static bool isGameCenterAvailable(){
		#if UNITY_ANDROID
		if ( Application.platform == RuntimePlatform.Android )
			return PlayGamesPlatform.Instance.IsAuthenticated();
		#endif
		
		return false;
	}
	
	public static void ShowAchievementUI(){
		#if UNITY_ANDROID
		if ( Application.platform == RuntimePlatform.Android && IsUserAuthenticated() ){
			Social.ShowAchievementsUI();
		}
		#endif
		
	}
	
	public static void ShowLeaderboardUI(){
		#if UNITY_ANDROID
		if ( Application.platform == RuntimePlatform.Android && IsUserAuthenticated()){
			Social.ShowLeaderboardUI();
		}
		#endif
	}
	
	public static bool IsUserAuthenticated(){

		if ( Social.localUser != null && Social.localUser.authenticated )
			isSignedIn = true;
		else {
			isSignedIn = false;
			Dictionary<string, long> localRanks = new Dictionary<string, long>(LeaderboardRanks);
			LoadSavedLeaderboardRanks();
			foreach ( KeyValuePair<string, long> localRank in localRanks ){
				if ( !LeaderboardRanks.ContainsKey(localRank.Key) )
					LeaderboardRanks[localRank.Key] = localRank.Value;
			}
			LeaderboardRanksUpdated = true;
			AuthenticateUser ();
			notifyLeaderboardRankUpdated();
		}
		
		return isSignedIn;
	}

	public static void AuthenticateUser(){
		
		isSignedIn = false;

		// Sign in user
		if ( Application.platform == RuntimePlatform.Android ) {
			Social.localUser.Authenticate( result => {
				if ( result ){
					isSignedIn = true;
					GameCenterButton.userName = Social.localUser.userName;
					
					// populate our loaded achievements
					foreach ( string achievementID in GameGlobal.GPlayAchievements ){
						Achievement achievement = PlayGamesPlatform.Instance.GetAchievement(achievementID);
						if ( achievement != null ){
							if ( instance.loadedAchievements != null )
								instance.loadedAchievements.Add(achievement);
						}
						
					}
					GetAllLeaderboardRankings();
					
				}
				else
					GameCenterButton.userName = "Google Play";
				
			});
		}
	}

#endif
	
	static void GetAllLeaderboardRankings( float delay = 0 ){
		
		if ( GameGlobal.LeaderboardIDs == null || GameGlobal.LeaderboardIDs.Length == 0 || GameGlobal.PBLeaderboardIDs == null || GameGlobal.PBLeaderboardIDs.Length== 0)
			return;
	
		instance.StartCoroutine(instance.getAllLeaderboardRankings(delay));
	}
	
	IEnumerator getAllLeaderboardRankings(float delay){
		if ( delay > 0 )
			yield return new WaitForSeconds(delay);
		GetAllLeaderBoardRankingsStartingWith(0);
	}
	
	static void GetAllLeaderBoardRankingsStartingWith( int leaderboardID){
		for ( int i = leaderboardID; i < GameGlobal.GPlayLeaderboards.Length; i++ )
			getGPLeaderBoardRanking(GameGlobal.GPlayLeaderboards[i], instance.gotRanking);
	}
	
	static void parseGlobalResult(string result, int leaderboardID){
		string[] r = result.Split(',');
		
		if ( r.Length > 2 && r[0] != "0" ){
			
			long rank;
			PBInfo.ConvertStringToLong(r[0], out rank);
			if ( rank == 0 )
				return;
			
			long score;
			if ( !PBInfo.ConvertStringToLong(r[1], out score) )
				return;

			long gold;
			if ( !PBInfo.ConvertStringToLong(r[2], out gold) )
				return;

			instance.gotRanking(GameGlobal.PBLeaderboardIDs[leaderboardID], (int)rank, score);
		}
	}
	
	void gotRanking(string key, int rank, long score){
		
		if ( key != null && key.Length > 0 && rank != 0 ){
			LeaderboardRanks[key] = rank;

			LeaderboardRanks[key + ScoreKey] = score;
			
			LeaderboardRanksUpdated = true;
			
			saveLeaderboardRanks();
			notifyLeaderboardRankUpdated();
		}
		
	}
	
	void saveLeaderboardRanks(){
		string[] strArray = new string[LeaderboardRanks.Keys.Count];
		
		if ( strArray.Length == 0 )
			return;
		
		int i = 0;
		foreach( string key in LeaderboardRanks.Keys ){
			if ( key.Contains(".Local")){
				//skip it
			} else {
				strArray[i] = key + "|" + LeaderboardRanks[key];
				i++;
			}
		}
		
		PBInfo.WriteAllLines(LeaderBoardRanksPath, strArray, LBKEY);
	}
	
	
	
	
	public static void SetBestLocal( long highScore, int leaderboardIndex ){
		if ( !LeaderboardRanks.ContainsKey(GameGlobal.PBLeaderboardIDs[leaderboardIndex]) ) {
			LeaderboardRanks[GameGlobal.PBLeaderboardIDs[leaderboardIndex]] = -1;
			LeaderboardRanks[GameGlobal.PBLeaderboardIDs[leaderboardIndex] + ScoreKey] = highScore;
		}
	}


	public static bool IsAchievementComplete(int achievement){
		
		if (achievement >= GameGlobal.AchievementIDs.Length)
			return false;

		#if UNITY_ANDROID
		if ( Application.platform == RuntimePlatform.Android ){
			// does the achievement exist in our achievements array?
			if ( IsUserAuthenticated() && instance.loadedAchievements.Count > 0){
				foreach( Achievement loadedAchievement in instance.loadedAchievements ){
					if ( loadedAchievement.Id == GameGlobal.GPlayAchievements[achievement] && loadedAchievement.IsUnlocked ){
						return true;
					}
				}
			}
			
			return false;
		}
		#endif

		return false;
	}

	public static void ReportHighscore( float highscore, int leaderboard){
		long hi;
		if ( GameGlobal.HighScoreScaler > 1 ){
			hi = (long)(highscore * GameGlobal.HighScoreScaler);
		} else {
			hi = (long)(highscore + 0.5f);
		}
		ReportHighscore(hi, leaderboard);
	}

	public static void ReportHighscore ( long highscore, int leaderboard ){
		
		if ( highscore <= 0 )
			return;
		
		if ( leaderboard < 0 || leaderboard >= GameGlobal.LeaderboardIDs.Length )
			return;
		
		if ( PBInfo.PBID.Length > 1 && GameGlobal.PBLeaderboardIDs != null && leaderboard < GameGlobal.PBLeaderboardIDs.Length && LeaderboardRanks.ContainsKey(GameGlobal.PBLeaderboardIDs[leaderboard])){
			// this is our previous global highscore
			long pHi = LeaderboardRanks[GameGlobal.PBLeaderboardIDs[leaderboard] + ScoreKey];
			
			if ( GameGlobal.AscLeaderboardIDs.Contains(leaderboard.ToString()) ){
				if ( highscore > pHi )
					return;
			} else if ( highscore < pHi ){
				return;
			}
			
		}
		
		#if UNITY_ANDROID
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		if ( Social.localUser.authenticated ){
			Social.ReportScore( highscore, GameGlobal.GPlayLeaderboards[leaderboard], (bool success) => {
				if ( success ){
					getGPLeaderBoardRanking(GameGlobal.GPlayLeaderboards[leaderboard], instance.gotRanking);
				}
			});
		}

		#endif
	}
	
	#if UNITY_ANDROID
	static void getGPLeaderBoardRanking(string leaderboardID, System.Action<string, int, long> resultCallBack){
		if ( Application.platform != RuntimePlatform.Android || !isSignedIn )
			return;		
		PlayGamesPlatform.Instance.LoadScores(leaderboardID, (rank, score) => resultCallBack(GameGlobal.PBLeaderboardIDs[Array.IndexOf(GameGlobal.GPlayLeaderboards, leaderboardID)], rank, score));
	}
	#endif
	
	
	
	
	
	public static bool  ReportAchievementsProgress( int achievement, float progress, bool asSteps = false){
		
		if (achievement >= GameGlobal.AchievementIDs.Length)
			return false;
		
		if ( !Social.localUser.authenticated )
			return false;
		
		if ( !asSteps ){
			progress = Mathf.Max(Mathf.Min(progress, 100), 0);
		}
		
		// avoid sending achievement completion packets
		if ( !asSteps && IsAchievementComplete(achievement) )
			return true;
		
		if ( asSteps ){
			instance.achievementsToReport.Add(new GPQueuedAchievement(achievement, (int)progress));
		} else {
			Social.ReportProgress(GameGlobal.GPlayAchievements[achievement], progress, (bool result) => {
			});
		}
		
		return false;
	

	}
	
	
	
	
	void OnApplicationPause(bool paused){
	}
	
	
	void Update (){
		if ( isSignedIn && achievementsToReport != null && achievementsToReport.Count > 0){
			#if UNITY_ANDROID
			GPQueuedAchievement qAchievement = achievementsToReport[0];
			
			
			
			// can we send achievement packets at this time?
			if ( qAchievement.frameCounter == 0 ){
				qAchievement.frameCounter = -1;
				((PlayGamesPlatform)Social.Active).IncrementAchievement(GameGlobal.GPlayAchievements[qAchievement.achievementID], qAchievement.incrememntValue, (bool result) => {
					if ( result ){
						achievementsToReport.Remove(qAchievement);
					} else {
						qAchievement.frameCounter = 1;
					}
				});
			} else if ( qAchievement.frameCounter > 0 ){
				qAchievement.frameCounter++;
				if ( qAchievement.frameCounter > 60 )
					qAchievement.frameCounter = 0;
			}
			#endif
		}
	}

}
