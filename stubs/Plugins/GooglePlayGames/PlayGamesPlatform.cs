// Stands in for Google Play Games: the local player signs in; reported scores and achievement progress are kept in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.Android;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		PlayGamesLocalUser user = new PlayGamesLocalUser();
		Dictionary<string, long> bestScores = new Dictionary<string, long>();
		Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public bool IsAuthenticated() {
			return user.authenticated;
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			long best;
			bestScores[board] = bestScores.TryGetValue(board, out best) ? Math.Max(best, score) : score;
			callback(true);
		}

		public void LoadScores(string board, Action<int, long> callback) {
			long best;
			bool scored = bestScores.TryGetValue(board, out best);
			callback(scored ? 1 : 0, best);
		}

		public Achievement GetAchievement(string id) {
			if (!achievements.ContainsKey(id))
				achievements[id] = new Achievement { Id = id };
			return achievements[id];
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Achievement achievement = GetAchievement(achievementID);
			achievement.CurrentSteps = Math.Max(achievement.CurrentSteps, (int)progress);
			callback(true);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) {
			GetAchievement(achievementID).CurrentSteps += steps;
			callback(true);
		}

		/// <summary>
		/// Only logs the stored achievements here; the real plugin opens the Google Play Games
		/// achievements screen.
		/// </summary>
		public void ShowAchievementsUI() {
			Debug.Log("Google Play Games shows the achievements");
			foreach (Achievement achievement in achievements.Values)
				Debug.Log("achievement " + achievement.Id + " " + achievement.CurrentSteps);
		}

		public void ShowLeaderboardUI() {
			Debug.Log("Google Play Games shows the leaderboards");
			foreach (KeyValuePair<string, long> score in bestScores)
				Debug.Log("leaderboard " + score.Key + " " + score.Value + " rank 1");
		}
	}
}

namespace GooglePlayGames.Android {
	public class PlayGamesLocalUser : ILocalUser {
		public bool authenticated { get; private set; }
		public string userName { get { return authenticated ? "Player" : ""; } }
		public string id { get { return authenticated ? "1" : ""; } }

		/// <summary>
		/// Sign-in always succeeds at once here, with name Player and id 1; the real plugin signs
		/// in through Google Play services and can fail.
		/// </summary>
		public void Authenticate(Action<bool> callback) {
			authenticated = true;
			callback(true);
		}
	}
}

namespace GooglePlayGames.BasicApi {
	public class Achievement {
		public string Id;
		public int CurrentSteps;
		public bool IsUnlocked { get { return CurrentSteps >= 100; } }
	}
}

namespace GooglePlayGames.Native.PInvoke {
	public abstract class PlatformConfiguration {
	}
}
