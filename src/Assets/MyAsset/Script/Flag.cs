/*
 * A flag registers itself with FlagManager on Start, keeps the slot index it is given, and carries
 * a caught state that other code sets. On stages 4 and 10, the child flag_00 model is pushed 100
 * units below its parent at start. It is moved back to the parent's origin once the flag is
 * caught, so on those stages the flag model is visible only after capture.
 */
using UnityEngine;

//=====================================
//	フラグ
//=====================================
public class Flag : MonoBehaviour {
	//=====================================
	//	メンバ変数
	//=====================================
	private int flagIndex;

	private bool mCatchFlag;

	//=====================================
	//	プロパティ
	//=====================================
	public bool CatchFlag{
		get{return mCatchFlag;}
		set{mCatchFlag = value;}
	}

	//=====================================
	//	メソッド
	//=====================================
	void Awake() {
	}

	// Use this for initialization
	void Start () {
		mCatchFlag = false;
		flagIndex = Singleton<FlagManager>.Instance.SetFlagData(this);
		if(Singleton<Game>.Instance.StageNo == 4 || Singleton<Game>.Instance.StageNo == 10){
			GameObject flagObj = transform.Find("flag_00").gameObject;
			flagObj.transform.localPosition = new Vector3(0.0f,-100.0f,0.0f);
		}
	}

	// Update is called once per frame
	void Update () {
		if(Singleton<Game>.Instance.StageNo == 4 || Singleton<Game>.Instance.StageNo == 10){
			if(mCatchFlag){
				GameObject flagObj = transform.Find("flag_00").gameObject;
				flagObj.transform.localPosition = Vector3.zero;
			}
		}
	}
}
