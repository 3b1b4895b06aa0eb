/*
 * Vibrates an Android device by looking up the Java vibrator service from the current Unity
 * activity on each call; Game.VibrationActive calls it only when vibration is enabled.
 */
using UnityEngine;

//====================================
//	端末のバイブレーション
//====================================
public class HandheldUtil
{
	private static HandheldUtil mInstance = new HandheldUtil();

	public static HandheldUtil Instance
	{
		get { return mInstance; }
	}

	public void Vibrate(long milliseconds)
	{
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject vibrator = activity.Call<AndroidJavaObject>("getSystemService", "vibrator");
		vibrator.Call("vibrate", milliseconds);
	}
}
