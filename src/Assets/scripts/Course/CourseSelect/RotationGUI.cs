using UnityEngine;

// コース選択の回転GUI (アイコン5つ、中央は添字2)
// 骨組みのみ: 中身は後で書く。
public class RotationGUI : MonoBehaviour
{
	// アイコン1つ分の情報
	public class RotationInfo
	{
		public int CurrentIndex;	// 今の位置 (0..4、中央は2)
		public bool locks;			// 鍵がかかっているか
	}

	[System.NonSerialized]
	public bool openFlag;			// 開いた直後

	// 入力を受け付けないか
	public bool IsLockInput { get; set; }

	// スワイプ中か
	public bool IsSwiping
	{
		get { throw new System.NotImplementedException(); }
	}

	// 右へ回転中か
	public bool IsRightMoveUpdate
	{
		get { throw new System.NotImplementedException(); }
	}

	// 左へ回転中か
	public bool IsLeftMoveUpdate
	{
		get { throw new System.NotImplementedException(); }
	}

	// 中央のミッション番号
	public int GetMissionNum()
	{
		throw new System.NotImplementedException();
	}

	public RotationInfo[] getRotationInfo()
	{
		throw new System.NotImplementedException();
	}

	// 右へnum回転
	public void RightButtonPressed(int num)
	{
		throw new System.NotImplementedException();
	}

	// 左へnum回転
	public void LeftButtonPressed(int num)
	{
		throw new System.NotImplementedException();
	}

	public void EnableTargetButton()
	{
		throw new System.NotImplementedException();
	}
}
