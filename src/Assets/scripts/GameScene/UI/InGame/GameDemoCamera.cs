using UnityEngine;
using System.Collections;

//====================================
//	コースデモ、スタートデモのカメラ
//	デモの間カメラを動かし、タイトル演出を見せる。
//	終わるか飛ばされたら、スタート前演出とメインUIを始める。
//====================================
public class GameDemoCamera : MonoBehaviour
{
	public enum DemoType
	{
		StageDemo,		// コースデモ
		GameStart,		// スタートデモ
	}

	[SerializeField]
	private Player2.MoveCamera[] mDemoMove = new Player2.MoveCamera[2];	// DemoType ごと

	/// <summary>
	/// -1 means no demo is running. CameraDemoEnd ignores any type that does not match this value.
	/// </summary>
	private int mNowDemoType = -1;

	// 今のデモ (DemoType、デモがない時は-1)
	public int NowDemoType
	{
		get { return mNowDemoType; }
	}

	void Awake()
	{
		Singleton<BeachGameBase>.Instance.RegisterGameDemoCamera(this);
	}

	public void CameraDemoStart(DemoType type)
	{
		mNowDemoType = (int)type;
		SetActive(true);

		Singleton<BeachGameBase>.Instance.NowGameState = BeachGameBase.GameState.GameDemo;
		Singleton<BeachGameGUIManager>.Instance.SetSkipButtonActive(true);

		// タイトル演出 (コース、ルール、ラウンド)
		Singleton<GameProductionManager>.Instance.BeginGameStartAnimation();
		Singleton<GameProductionManager>.Instance.BeginTitleStageNumAnimation();

		// The coroutine is started by name so that StopCoroutine("CameraMove") can stop it.
		// mDemoMove needs one entry for each DemoType value.
		StartCoroutine("CameraMove", mDemoMove[mNowDemoType]);
	}

	private IEnumerator CameraMove(Player2.MoveCamera move)
	{
		// If MoveTime is 0 or less, the loop never runs and the demo ends at once. The last frame
		// shows a rate below 1, so EndPos itself is never set.
		for (float time = 0.0f; time < move.MoveTime; time += Time.deltaTime)
		{
			float rate = time / move.MoveTime;
			transform.position = Vector3.Lerp(move.StartPos, move.EndPos, rate);
			transform.rotation = Quaternion.Slerp(Quaternion.Euler(move.StartAngle), Quaternion.Euler(move.EndAngle), rate);
			yield return null;
		}

		CameraDemoEnd((DemoType)mNowDemoType, false);
	}

	// skip : スキップボタンで飛ばされた
	public void CameraDemoEnd(DemoType type, bool skip)
	{
		// This guard makes the end run only once. A skip that comes after the natural end does
		// nothing.
		if (mNowDemoType != (int)type)
		{
			return;
		}

		StopCoroutine("CameraMove");
		mNowDemoType = -1;
		SetActive(false);

		Singleton<BeachGameGUIManager>.Instance.SetSkipButtonActive(false);
		Singleton<BeachGameBase>.Instance.NowGameState = BeachGameBase.GameState.Standby;

		// スタート前演出
		if (Singleton<GameProductionManager>.Instance.TutorialFlg)
		{
			Singleton<GameProductionManager>.Instance.BeginReadyAnimationFirst();
		}
		else
		{
			Singleton<GameProductionManager>.Instance.BeginReadyAnimation();
		}
		Singleton<BeachGameGUIManager>.Instance.SetMainGUIActive(true);
	}

	// デモのカメラを使うか
	public void SetActive(bool active)
	{
		GetComponent<Camera>().enabled = active;
	}
}
