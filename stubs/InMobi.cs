// Stand-in for the InMobi Android ads plugin: init, log level and a banner, printing `ad inmobi ...`.
using System.Collections.Generic;
using UnityEngine;

public enum InMobiAdPosition
{
	Top
}

public enum InMobiLogLevel
{
	DEBUG
}

public static class InMobiAndroid
{
	public static void init(string accountId, Dictionary<string, string> extras)
	{
		Debug.Log("ad inmobi init");
	}

	public static void setLogLevel(InMobiLogLevel level)
	{
		Debug.Log("ad inmobi log level " + level);
	}

	public static void createBanner(long placementId, string name, InMobiAdPosition position, int width, int height, int refreshSeconds, string keywords, Dictionary<string, string> extras)
	{
		Debug.Log("ad inmobi banner");
	}
}
