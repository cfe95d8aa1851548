// Stand-in for the engine's sign-in service (UnityEngine.Social, UnityEngine.SocialPlatforms): a
// local platform that signs in a local user named "Player", keeps the achievements and scores
// reported while signed in (reports before sign-in fail their callback), prints its screens as a
// log line, and signs out with a log line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string userName { get; }
		Texture2D image { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class LocalUser : ILocalUser
	{
		public bool authenticated { get; internal set; }
		public string userName { get; internal set; } = "Player";
		public Texture2D image { get; internal set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback?.Invoke(true);
		}
	}

	/// <summary>The platform in this process: it keeps what was reported to it.</summary>
	public class Local : ISocialPlatform
	{
		readonly LocalUser user = new LocalUser();
		public Dictionary<string, double> achievements { get; } = new Dictionary<string, double>();
		/// <summary>Each board's best score.</summary>
		public Dictionary<string, long> scores { get; } = new Dictionary<string, long>();

		public ILocalUser localUser { get { return user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!user.authenticated) { callback?.Invoke(false); return; }
			achievements.TryGetValue(achievementID, out double old);
			achievements[achievementID] = Math.Max(old, progress);
			callback?.Invoke(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!user.authenticated) { callback?.Invoke(false); return; }
			if (!scores.TryGetValue(board, out long old) || score > old) scores[board] = score;
			callback?.Invoke(true);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("[Achievements] " + (user.authenticated ? string.Join(", ", achievements.Select(a => a.Key + " " + a.Value + "%")) : "not signed in"));
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("[Leaderboards] " + (user.authenticated ? string.Join(", ", scores.Select(s => s.Key + " " + user.userName + " " + s.Value)) : "not signed in"));
		}

		public void SignOut() { user.authenticated = false; Debug.Log("[Sign-in] " + user.userName + " signed out"); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;
		public static ISocialPlatform Active
		{
			get { return active ?? (active = new Local()); }
			set { active = value; }
		}
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

		/// <summary>A new process: nobody signed in, nothing reported.</summary>
		internal static void Reset()
		{
			if (active is Local local)
			{
				local.SignOut();
				local.achievements.Clear();
				local.scores.Clear();
			}
			active = null;
		}
	}
}
