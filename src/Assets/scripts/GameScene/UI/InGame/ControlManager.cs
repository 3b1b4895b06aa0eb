/*
 * Each frame turns the mouse or touch position into a stick offset, but only for a press that
 * began inside the pad circle. Dragging outside the circle keeps control with a clamped offset,
 * while releasing the press, or pressing outside the circle, gives zero.
 */
using UnityEngine;

//====================================
//	アナログパッド (BeachGameGUIManager の Main/AnalogPad)
//	パッドの上で押したタッチを離すまで、パッドの中心からのずれで
//	左右 (横のずれ) とアクセル (上へのずれ) を出す。
//====================================
public class ControlManager : MonoBehaviour
{
	[SerializeField]
	private float padRadius = 80.0f;		// パッドの半径 (960x540 の画素)

	private bool mIsHold;					// パッドで押したタッチが続いているか
	private Vector2 mStick;					// 中心からのずれ (半径で割った値、-1..1)

	void OnDisable()
	{
		mIsHold = false;
		mStick = Vector2.zero;
	}

	void Update()
	{
		GameObject GUICamObj = GameObject.Find("GUICamera");
		tk2dCamera viewCamera = GUICamObj.GetComponent<tk2dCamera>();
		// The radius is scaled by the smaller of the two target-to-native ratios; for example, a
		// target of 1920x1080 over a native size of 960x540 gives 80 × 2 = 160.
		float radius = padRadius * Mathf.Min(viewCamera.TargetResolution.x / viewCamera.NativeResolution.x,
		                                     viewCamera.TargetResolution.y / viewCamera.NativeResolution.y);

		// タッチ位置 : GUIの座標 (画面の中心から)
		Vector3 touch = Input.mousePosition - new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f);
		Vector3 offset = touch - transform.position;

		if (Input.GetMouseButtonDown(0))
		{
			// Whether the press counts is decided only on the press frame, by comparing squared
			// distances so that no square root is needed.
			mIsHold = offset.x * offset.x + offset.y * offset.y <= radius * radius;
		}
		else if (!Input.GetMouseButton(0))
		{
			mIsHold = false;
		}

		if (mIsHold)
		{
			mStick = new Vector2(Mathf.Clamp(offset.x / radius, -1.0f, 1.0f), Mathf.Clamp(offset.y / radius, -1.0f, 1.0f));
		}
		else
		{
			mStick = Vector2.zero;
		}
	}

	// 左右 (-1..1)
	public float WidthPercentage()
	{
		return mStick.x;
	}

	// アクセル (0..1)
	public float HighPercentage()
	{
		return Mathf.Clamp01(mStick.y);
	}
}
