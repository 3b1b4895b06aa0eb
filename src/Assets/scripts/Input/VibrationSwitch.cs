/*
 * Toggle button for the vibration setting. It hides itself when the device or game disallows
 * vibration, shows the on or off sprite for IsVibration, and calls Vibrate(500) when switched on.
 */
using UnityEngine;

public class VibrationSwitch : MonoBehaviour
{
	tk2dSprite mButton;
	readonly string[] ButtonName = { "button_vibration_on", "button_vibration_off" };

	void OnEnable()
	{
		//バイブ非対応端末ならスイッチ非表示
		if (!SystemInfo.supportsVibration||Singleton<Game>.Instance.IsNotVibration)
		{
			gameObject.SetActive(false);
			return;
		}

		// mButton is assigned only here, so SwitchVibration depends on OnEnable having run.
		mButton = GetComponent<tk2dSprite>();
		if (mButton)
		{
			mButton.SetSprite(ButtonName[Singleton<Game>.Instance.IsVibration ? 0 : 1]);
		}
			
	}

	void SwitchVibration()
	{
		Singleton<Game>.Instance.IsVibration = !Singleton<Game>.Instance.IsVibration;
		mButton.SetSprite(ButtonName[Singleton<Game>.Instance.IsVibration ? 0 : 1]);
		if (Singleton<Game>.Instance.IsVibration)
		{
			HandheldUtil.Instance.Vibrate(500);
		}
	}

	void Update()
	{
		if (Singleton<BeachGameGUIManager>.Instance.DemoCamera.NowDemoType == -1)
		{
			gameObject.SetActive(false);
		}
	}

}
