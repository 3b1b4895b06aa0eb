// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms and .Impl): a local platform whose sign-in succeeds and whose reports are printed `social ...` and answered true.
using System;
using System.Globalization;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	// The player on this device: signing in always succeeds.
	public class LocalUser : ILocalUser
	{
		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("social sign-in");
			if (callback != null) callback(true);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	using UnityEngine.SocialPlatforms.Impl;

	// The platform used while no other one is activated.
	public class Local : ISocialPlatform
	{
		private readonly LocalUser mLocalUser = new LocalUser();

		public ILocalUser localUser
		{
			get { return mLocalUser; }
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("social score " + board + " " + score.ToString(CultureInfo.InvariantCulture));
			if (callback != null) callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("social progress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
			if (callback != null) callback(true);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("social achievements");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("social leaderboard");
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		private static ISocialPlatform mActive;

		public static ISocialPlatform Active
		{
			get
			{
				// This always falls back to Local, whereas Unity chooses the platform default,
				// which is Game Center on iOS.
				if (mActive == null) mActive = new Local();
				return mActive;
			}
			set { mActive = value; }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}
