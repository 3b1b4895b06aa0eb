/*
 * Breaks the castle at most once. The first CastleBreak call sets the flag, plays the castle sound
 * effect and starts the break animation; every later call returns false and does nothing.
 */
using UnityEngine;

public class Castle : MonoBehaviour {

	private Animator mAnimator;
	private bool mBreakFlag;

	void Awake() {
		mAnimator = GetComponentInChildren<Animator>();
		mBreakFlag = false;
	}

	void Start () {
	}

	void Update () {
	}

	public bool CastleBreak() {
		if(mBreakFlag) return false;

		mBreakFlag = true;
		Singleton<SoundManager>.Instance.PlaySE("SE_Castle");
		Debug.Log("CastleBreak");
		mAnimator.SetBool("IsCastleBreak", true);
		mAnimator.Play("Start");
		return true;
	}

	public bool BreakFlg{
		get {return mBreakFlag;}
	}
}
