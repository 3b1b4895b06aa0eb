// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): a platform that becomes Social.Active, signs in as the local player and prints `social ...`.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		private PlayGamesClientConfiguration()
		{
		}

		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform : Local
	{
		private static PlayGamesPlatform mInstance;

		public static bool DebugLogEnabled { get; set; }

		private PlayGamesPlatform()
		{
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (mInstance == null) mInstance = new PlayGamesPlatform();
		}

		public static void Activate()
		{
			if (mInstance == null) mInstance = new PlayGamesPlatform();
			Social.Active = mInstance;
		}

		/// <summary>
		/// This always passes true to the callback and only logs, unlike the real plugin, which
		/// reports the Google Play Games result.
		/// </summary>
		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			Debug.Log("social increment " + achievementID + " " + steps);
			if (callback != null) callback(true);
		}

		public void SignOut()
		{
			Debug.Log("social sign-out");
		}
	}
}
