/*
 * A singleton that reads mouse or single-touch input each frame. It turns each press into a flick
 * direction, a long touch, a short-lived click flag and a running horizontal drag offset.
 * Direction codes are 6 right, 4 left, 8 up, 2 down, and 5 for a long touch or no flick. A press
 * counts as a flick only if it is released within 0.25 seconds; after that the FlickOff invoke
 * clears it.
 */
using UnityEngine;

public class TouchManager : Singleton<TouchManager>
{
	/// <summary>
	/// Dead zone, in 960x540 reference pixels, that a flick must exceed on its main axis before it
	/// counts.
	/// </summary>
	private const float PlayMax = 25.0f;
	private const float PlayMin = -25.0f;

	private bool mIsFlick;
	private bool mIsClick;

	private bool mIsPressed;

	private Vector3 mTouchStartPos;
	private Vector3 mTouchEndPos;
	private int mDirection;

	private float mCurrentDiffX;

	float scaleResolutionRateWidth;
	float scaleResolutionRateHeight;

	float mSwipeTimer;

	void Update()
	{
		// On a 1920x1080 screen both factors are 2, so the dead zone becomes 50 pixels and the
		// drag cap becomes 560.
		scaleResolutionRateWidth = Screen.width / 960.0f;
		scaleResolutionRateHeight = Screen.height / 540.0f;		


		if (Input.GetMouseButtonDown(0))
		{
			mIsFlick = true;
			mIsPressed = true;
			mTouchStartPos = Input.mousePosition;

			// Cancelling first stops a timer left from an earlier press from ending this flick
			// early.
			CancelInvoke("FlickOff");
			Invoke("FlickOff", 0.25f);
		}

		if (Input.GetMouseButton(0))
		{
			mSwipeTimer += Time.deltaTime;

			mTouchEndPos = Input.mousePosition;
			mCurrentDiffX = mTouchEndPos.x - mTouchStartPos.x;

			// During the first 0.18 seconds of holding, the offset is capped at 280 reference
			// pixels either way; after that it is not capped.
			if (mCurrentDiffX <= -280.0f * scaleResolutionRateWidth && mSwipeTimer <= 0.18f)
			{
				mCurrentDiffX = -280.0f * scaleResolutionRateWidth;
			}
			else if (mCurrentDiffX >= 280.0f * scaleResolutionRateWidth && mSwipeTimer <= 0.18f)
			{
				mCurrentDiffX = 280.0f * scaleResolutionRateWidth;
			}

			// Any pointer movement clears a pending click.
			if (mTouchStartPos != mTouchEndPos)
			{
				ClickOff();
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			mSwipeTimer = 0.0f;
			mIsPressed = false;
			mTouchEndPos = Input.mousePosition;

			if (mIsFlick)
			{
				float diffX = mTouchEndPos.x - mTouchStartPos.x;
				float diffY = mTouchEndPos.y - mTouchStartPos.y;

				// The larger axis decides the direction. Equal magnitudes fall through to
				// FlickOff, giving 5. A move inside the dead zone on the larger axis leaves
				// mDirection unchanged.
				if (Mathf.Abs(diffY) < Mathf.Abs(diffX))
				{
					// Right
					if (PlayMax * scaleResolutionRateWidth < diffX)
					{
						Debug.Log("Flick : Right");
						mDirection = 6;
					}
					// Left
					else if (diffX < PlayMin * scaleResolutionRateWidth)
					{
						Debug.Log("Flick : Left");
						mDirection = 4;
					}
				}
				else if (Mathf.Abs(diffX) < Mathf.Abs(diffY))
				{
					// Up
					if (PlayMax * scaleResolutionRateHeight < diffY)
					{
						Debug.Log("Flick : Up");
						mDirection = 8;
					}
					// Down
					else if (diffY < PlayMin * scaleResolutionRateHeight)
					{
						Debug.Log("Flick : Down");
						mDirection = 2;
					}
				}
				else
				{
					FlickOff();
				}
			}
			else
			{
				Debug.Log("Long Touch");
				mDirection = 5;
			}


		}
	}
	/// <summary>
	/// Reading does not reset the value; it keeps the last result until the next release or
	/// FlickOff.
	/// </summary>
	public int Direction()
	{
		return mDirection;
	}

	public void FlickOff()
	{
		mDirection = 5;
		mIsFlick = false;
	}

	public bool IsFlick()
	{
		return mIsFlick;

	}

	public void ClickOn()
	{
		mIsClick = true;
		// The click flag lasts 0.2 seconds unless pointer movement clears it sooner.
		Invoke("ClickOff", 0.2f);
	}

	public bool IsClick()
	{
		return mIsClick;
	}

	public void ClickOff()
	{
		mIsClick = false;
	}

	public float CurrentDiffX
	{
		get { return mCurrentDiffX; }
		// Setting the offset also rebases the drag start to the current pointer, so later offsets
		// are measured from here.
		set
		{
			mTouchStartPos = Input.mousePosition;
			mCurrentDiffX = value;
		}
	}

	public bool IsPressed()
	{
		return mIsPressed;
	}
}
