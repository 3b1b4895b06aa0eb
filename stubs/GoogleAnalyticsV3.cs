// Stand-in for the Google Analytics (V3) Unity plugin: takes the game's events and sends them nowhere.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public static GoogleAnalyticsV3 instance;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// This stub sends nothing, unlike the plugin.
	/// </summary>
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
	}
}
