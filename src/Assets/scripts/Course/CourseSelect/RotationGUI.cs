/*
 * Runs the course select ring. Icons sit on a wrapping circle around the centre icon mCenter, one
 * iconInterval apart, and hide beyond 2.5 slots out. The buttons turn the ring through
 * RightButtonPressed and LeftButtonPressed, a drag moves it with the finger, and openFlag
 * recentres it on Game's StageNo. mCenter changes at once, while mMove holds the slots still to
 * animate and Update eases it to zero. Place draws each icon at its slot plus mMove and mSwipe.
 */
using UnityEngine;

//====================================
//	コース選択の回転GUI
//	コースのアイコンを輪に並べて5つ (添字0..4、中央は2) を見せる。
//	横のアイコンのタップ (RotationPressIcon) かスワイプで回す。
//====================================
public class RotationGUI : MonoBehaviour
{
	// アイコン1つ分の情報 (アイコンの並びと同じ順)
	public class RotationInfo
	{
		public int CurrentIndex;	// 今の位置 (0..4 が見える位置、中央は2)
		public bool locks;			// 鍵がかかっているか
	}

	private const int CenterIndex = 2;
	private const float ShowRange = 2.5f;		// 中央からアイコン何個分まで見せるか
	private const float MoveTime = 0.3f;		// アイコン1つ分回る時間
	private const int FlickLeft = 4;			// TouchManager.Direction() の左フリック
	private const int FlickRight = 6;			// TouchManager.Direction() の右フリック

	[SerializeField]
	private GameObject[] icons;					// コースのアイコン (コース番号順)
	[SerializeField]
	private float iconInterval = 280.0f;		// アイコンの間隔 (960x540 の画素)
	[SerializeField]
	private tk2dButton targetButton;			// 中央のコースに入るボタン (回っている間は押せない)

	[System.NonSerialized]
	public bool openFlag;			// 開いた直後 : 今のコースを中央にする

	// 入力を受け付けないか
	public bool IsLockInput { get; set; }

	private RotationInfo[] mRotationInfo;
	private int mCenter;			// 中央のアイコン
	private float mMove;			// 回転の残り (アイコン何個分。正は右回転の途中)
	private float mSwipe;			// 指でずらしている量 (アイコン何個分)
	private bool mIsPressed;		// 指が触れているか
	private bool mIsSwipeTouch;		// 今のタッチでスワイプできるか
	private bool mIsSwipeTurned;	// 今のタッチで回したか

	// スワイプ中か
	public bool IsSwiping
	{
		get { return mIsPressed && mIsSwipeTouch && (mSwipe != 0.0f || mIsSwipeTurned); }
	}

	// 右へ回転中か (右のアイコンが中央へ来る)
	public bool IsRightMoveUpdate
	{
		get { return mMove > 0.0f; }
	}

	// 左へ回転中か (左のアイコンが中央へ来る)
	public bool IsLeftMoveUpdate
	{
		get { return mMove < 0.0f; }
	}

	// 中央のミッション番号
	public int GetMissionNum()
	{
		return mCenter;
	}

	public RotationInfo[] getRotationInfo()
	{
		// 開く前 (Awake 前) にも鍵を書き込まれる
		if (mRotationInfo == null)
		{
			mRotationInfo = new RotationInfo[icons.Length];
			for (int i = 0; i < icons.Length; i++)
			{
				mRotationInfo[i] = new RotationInfo();
			}
			Place();
		}
		return mRotationInfo;
	}

	// 右へnum回転 (右のアイコンを中央へ)
	public void RightButtonPressed(int num)
	{
		if (IsLockInput) return;
		// mCenter jumps at once while mMove keeps the icons where they were. With num 1, the new
		// centre starts one slot right and slides in over 0.3 s.
		mCenter = Wrap(mCenter + num);
		mMove += num;
		Place();
	}

	// 左へnum回転 (左のアイコンを中央へ)
	public void LeftButtonPressed(int num)
	{
		if (IsLockInput) return;
		mCenter = Wrap(mCenter - num);
		mMove -= num;
		Place();
	}

	// 中央のコースに入るボタンをまた押せるようにする
	public void EnableTargetButton()
	{
		if (targetButton != null)
		{
			targetButton.enabled = true;
		}
	}

	void Update()
	{
		if (openFlag)
		{
			openFlag = false;
			// Wrap keeps StageNo in range: with 7 icons, StageNo 9 centres icon 2.
			mCenter = Wrap(Singleton<Game>.Instance.StageNo);
			mMove = 0.0f;
			mSwipe = 0.0f;
			mIsSwipeTouch = false;
		}

		UpdateSwipe();
		mMove = Mathf.MoveTowards(mMove, 0.0f, Time.deltaTime / MoveTime);
		Place();

		if (targetButton != null)
		{
			// The enter button stays off while the ring turns or a swipe is in progress.
			targetButton.enabled = mMove == 0.0f && !IsSwiping;
		}

		// 鍵のかかった中央のコースは、広告で開けるもの (Ad) のほかアイコンから開かない
		for (int i = 0; i < icons.Length; i++)
		{
			Transform ad = icons[i].transform.Find("Ad");
			// Every other icon stays tappable to turn the ring. The centre one works only if it is
			// unlocked or shows an active Ad child.
			icons[i].GetComponent<tk2dButton>().enabled = i != mCenter || !mRotationInfo[i].locks || (ad != null && ad.gameObject.activeSelf);
		}
	}

	// アイコンが指についてくる。アイコン1つ分動かすと1つ回り、離したときは近い方へ止まる (フリックなら1つ回る)
	private void UpdateSwipe()
	{
		TouchManager touch = Singleton<TouchManager>.Instance;
		// iconInterval is in 960-wide pixels, so on a 1920-wide screen one slot is 560 screen
		// pixels.
		float width = iconInterval * ((float)Screen.width / 960.0f);

		if (touch.IsPressed())
		{
			if (!mIsPressed)
			{
				mIsPressed = true;
				// A swipe may start only when input is free and the ring is at rest; otherwise
				// this touch is ignored until release.
				mIsSwipeTouch = !IsLockInput && mMove == 0.0f;
				mIsSwipeTurned = false;
			}
			if (IsLockInput)
			{
				mIsSwipeTouch = false;
				mSwipe = 0.0f;
			}
			if (!mIsSwipeTouch) return;

			float diff = touch.CurrentDiffX;
			if (diff <= -width || diff >= width)
			{
				// 指がアイコン1つ分動いた : そこから数えなおす
				mCenter = Wrap(mCenter + (diff < 0.0f ? 1 : -1));
				touch.CurrentDiffX = 0.0f;
				mIsSwipeTurned = true;
				diff = 0.0f;
			}
			// mSwipe is in slots and negative when the finger moves left: -140 px with a 280 px
			// width gives -0.5.
			mSwipe = diff / width;
			return;
		}

		if (!mIsPressed) return;
		mIsPressed = false;
		if (!mIsSwipeTouch) return;
		mIsSwipeTouch = false;

		// On release the ring rounds to the nearest slot, so mSwipe -0.6 gives step 1. A flick
		// with no turn during this touch forces one step even for a short drag.
		int step = Mathf.RoundToInt(-mSwipe);
		if (!mIsSwipeTurned && touch.Direction() == FlickLeft)
		{
			step = 1;
		}
		else if (!mIsSwipeTurned && touch.Direction() == FlickRight)
		{
			step = -1;
		}
		mCenter = Wrap(mCenter + step);
		// mMove starts where the icons are drawn, so the release does not jump. With mSwipe -0.6
		// and step 1, mMove 0.4 is left to ease out.
		mMove = mSwipe + step;
		mSwipe = 0.0f;
	}

	// アイコンを並べる : 中央からの位置を CurrentIndex に、見える範囲のものだけ出す
	private void Place()
	{
		RotationInfo[] info = getRotationInfo();
		int num = icons.Length;
		for (int i = 0; i < num; i++)
		{
			int offset = Wrap(i - mCenter);
			// Offsets past half the ring count the other way, so with 7 icons they run -3 to 3 and
			// offset 6 becomes -1.
			if (offset > num / 2)
			{
				offset -= num;
			}
			info[i].CurrentIndex = CenterIndex + offset;

			float pos = offset + mMove + mSwipe;
			Vector3 p = icons[i].transform.localPosition;
			icons[i].transform.localPosition = new Vector3(pos * iconInterval, p.y, p.z);
			// Only icons within 2.5 slots show, which at rest are the five at offsets -2 to 2.
			icons[i].SetActive(Mathf.Abs(pos) <= ShowRange);
		}
	}

	private int Wrap(int index)
	{
		int num = icons.Length;
		// The double modulo keeps negative indexes in range: with 7 icons, -1 becomes 6.
		return ((index % num) + num) % num;
	}
}
