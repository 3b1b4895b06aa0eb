using UnityEngine;

// コースデモ、スタートデモのカメラ
// 骨組みのみ: 中身は後で書く。
public class GameDemoCamera : MonoBehaviour
{
	public enum DemoType
	{
		StageDemo,		// コースデモ
		GameStart,		// スタートデモ
	}

	private int mNowDemoType = -1;

	// 今のデモ (DemoType、デモがない時は-1)
	public int NowDemoType
	{
		get { return mNowDemoType; }
	}

	public void CameraDemoStart(DemoType type)
	{
		throw new System.NotImplementedException();
	}

	public void CameraDemoEnd(DemoType type, bool skip)
	{
		throw new System.NotImplementedException();
	}

	public void SetActive(bool active)
	{
		throw new System.NotImplementedException();
	}
}
