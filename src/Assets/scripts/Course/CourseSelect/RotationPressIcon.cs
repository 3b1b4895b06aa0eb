/*
 * Handles a press on one icon of a rotating carousel. It reads that icon's current slot from the
 * info array that RotationGUI returns. If a swipe, a left or right move, or the global
 * RotationGuiLock is active, the press is ignored. Otherwise slot 3 steps the carousel right once
 * and slot 1 steps it left once. Slots 4 and 0 take two right or left steps, spaced by DelayTime.
 * Slot 2 opens the stage through RotationSelector.
 */
using UnityEngine;
using System.Collections;

public class RotationPressIcon : MonoBehaviour
{

	#region 定数(ゲームにおいて最大値などを設定)
	private const int RightMoveMax = 2;
	private const int LeftMoveMax = 2;
	private const float DelayTime = 0.45f;        //後方遅延さす値
	#endregion

	#region 変数
	private RotationGUI.RotationInfo[] mRotationInfo; // 他オブジェクトからデータ参照用の箱
	[SerializeField]
	private int m_RotationIconIndex;             // 回転を行うか行わないかアイコンなのかを外部で指定
	[SerializeField]
	private RotationGUI m_RotationGUI;
	#endregion

	#region Awake(参照を行う)
	void Awake()
	{
		// Fetched in Awake so the array is in hand before any press arrives; a RotationGUI that is
		// not assigned fails here.
		mRotationInfo = m_RotationGUI.getRotationInfo();
	}
	#endregion

	#region SliderIconPressed
	private void SliderIconPressed()
	{
		if (m_RotationGUI.IsSwiping) return;
		if (Singleton<Game>.Instance.RotationGuiLock) return;
		if (m_RotationGUI.IsRightMoveUpdate) return;
		if (m_RotationGUI.IsLeftMoveUpdate) return;

		if (this.mRotationInfo[m_RotationIconIndex].CurrentIndex == 3)
		{
			m_RotationGUI.RightButtonPressed(1);
			return;
		}
		if (this.mRotationInfo[m_RotationIconIndex].CurrentIndex == 4)
		{
			StartCoroutine("DelayRightTwiceMove");
			return;
		}
		if (this.mRotationInfo[m_RotationIconIndex].CurrentIndex == 0)
		{
			StartCoroutine("DelayLeftTwiceMove");
			return;
		}

		if (this.mRotationInfo[m_RotationIconIndex].CurrentIndex == 1)
		{
			m_RotationGUI.LeftButtonPressed(1);
			return;
		}

		if (this.mRotationInfo[m_RotationIconIndex].CurrentIndex == 2)
		{
			// Found by absolute scene path on every press; the hierarchy must contain this path or
			// Find returns null.
			GameObject rotationSelector = GameObject.Find("/CourseSelectSub/RotationGUIManager");
			RotationSelector selector = rotationSelector.GetComponent<RotationSelector>();
			selector.StageOpen();
		}

	}
	#endregion

	#region DelayRightTwice

	private IEnumerator DelayRightTwiceMove()
	{
		int i = 0;
		while (i < RightMoveMax)
		{
			m_RotationGUI.RightButtonPressed(1);
			// The pause lets the first step begin before the second is sent. The guard flags are
			// not checked again, so both steps always run once the coroutine starts.
			yield return new WaitForSeconds(DelayTime);
			i++;
		}
	}

	#endregion

	#region DelayLeftTwice

	private IEnumerator DelayLeftTwiceMove()
	{
		int i = 0;
		while (i < LeftMoveMax)
		{
			m_RotationGUI.LeftButtonPressed(1);
			yield return new WaitForSeconds(DelayTime);
			i++;
		}
	}

	#endregion
}
