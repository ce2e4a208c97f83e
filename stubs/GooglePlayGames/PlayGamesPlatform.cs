// Stand-in for the Google Play Games plugin (GooglePlayGames): the local user signs in; achievements and scores are accepted and kept.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (_instance == null)
					_instance = new PlayGamesPlatform();
				return _instance;
			}
		}

		private static PlayGamesPlatform _instance;

		public readonly Dictionary<string, PlayGamesAchievement> Achievements = new Dictionary<string, PlayGamesAchievement>();
		public readonly Dictionary<string, long> BestScores = new Dictionary<string, long>();
		public readonly List<string> ShownUIs = new List<string>();

		private readonly PlayGamesLocalUser _localUser;

		private PlayGamesPlatform()
		{
			_localUser = new PlayGamesLocalUser(this);
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			_instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public static void Reset()
		{
			_instance = null;
			DebugLogEnabled = false;
		}

		public ILocalUser localUser
		{
			get { return _localUser; }
		}

		private bool IsAuthenticated()
		{
			return _localUser.authenticated;
		}

		/// <summary>
		/// Sign-in here always succeeds at once and calls back true. The real plugin signs in
		/// through Google Play services and can fail or call back later.
		/// </summary>
		internal void Authenticate(Action<bool> callback)
		{
			_localUser.authenticated = true;
			Log("signed in");
			callback?.Invoke(true);
		}

		public void SignOut()
		{
			_localUser.authenticated = false;
			Log("signed out");
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!IsAuthenticated())
			{
				callback?.Invoke(false);
				return;
			}
			if (!Achievements.TryGetValue(achievementID, out PlayGamesAchievement achievement))
				Achievements[achievementID] = achievement = new PlayGamesAchievement { id = achievementID };
			achievement.percentCompleted = Math.Max(achievement.percentCompleted, Math.Min(progress, 100.0));
			achievement.lastReportedDate = DateTime.Now;
			callback?.Invoke(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback?.Invoke(IsAuthenticated() ? Achievements.Values.ToArray<IAchievement>() : new IAchievement[0]);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!IsAuthenticated())
			{
				callback?.Invoke(false);
				return;
			}
			if (!BestScores.TryGetValue(board, out long best) || score > best)
				BestScores[board] = score;
			callback?.Invoke(true);
		}

		public void ShowAchievementsUI()
		{
			ShowUI("achievements");
		}

		public void ShowLeaderboardUI()
		{
			ShowUI("leaderboards");
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			ShowUI("leaderboard " + leaderboardId);
		}

		/// <summary>
		/// This stub only records the screen name in ShownUIs, and nothing while signed out. The
		/// real plugin opens the Play Games screens.
		/// </summary>
		private void ShowUI(string name)
		{
			if (IsAuthenticated())
				ShownUIs.Add(name);
		}

		private void Log(string message)
		{
			if (DebugLogEnabled)
				Debug.Log("PlayGamesPlatform: " + message);
		}
	}

	internal class PlayGamesLocalUser : ILocalUser
	{
		private readonly PlayGamesPlatform _platform;

		internal PlayGamesLocalUser(PlayGamesPlatform platform)
		{
			_platform = platform;
		}

		public bool authenticated { get; internal set; }

		public void Authenticate(Action<bool> callback)
		{
			_platform.Authenticate(callback);
		}
	}

	public class PlayGamesAchievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100.0; } }
		public DateTime lastReportedDate { get; set; }
	}
}

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}
