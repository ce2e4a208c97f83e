// Stand-in for the engine (UnityEngine): Social and UnityEngine.SocialPlatforms. The default platform signs the
// local user in and keeps the achievements and scores it is told about; another platform can be made Active.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform _active;

		// Setting null brings back a fresh default platform.
		public static ISocialPlatform Active
		{
			get => _active ?? (_active = new Local());
			set => _active = value;
		}

		public static ILocalUser localUser => Active.localUser;

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);

		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

		public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);

		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	public class Local : ISocialPlatform
	{
		private readonly LocalUser _user = new LocalUser();
		private readonly List<Achievement> _achievements = new List<Achievement>();
		private readonly Dictionary<string, long> _scores = new Dictionary<string, long>();

		public ILocalUser localUser => _user;

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Achievement achievement = _achievements.Find(a => a.id == achievementID);
			if (achievement == null)
			{
				achievement = new Achievement { id = achievementID };
				_achievements.Add(achievement);
			}
			achievement.percentCompleted = Math.Max(achievement.percentCompleted, progress);
			achievement.lastReportedDate = DateTime.Now;
			callback?.Invoke(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			_scores[board] = _scores.TryGetValue(board, out long best) ? Math.Max(best, score) : score;
			callback?.Invoke(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback?.Invoke(_achievements.ToArray());
		}

		public void ShowAchievementsUI()
		{
		}

		public void ShowLeaderboardUI()
		{
		}

		private class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback?.Invoke(true);
			}
		}

		private class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed => percentCompleted >= 100.0;
			public DateTime lastReportedDate { get; set; }
		}
	}
}
