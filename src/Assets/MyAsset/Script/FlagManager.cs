/*
 * Keeps a fixed table of up to four Flag objects, filled as each Flag calls SetFlagData from its
 * own Start. It also holds three separately sized arrays for candidate positions, selected indices
 * and open states. Callers must size each array with its Initialize method before using the
 * matching getters and setters. Other code refers to flags by index, with -1 meaning no flag, and
 * the flag accessors return null, zero or false for -1.
 */
using UnityEngine;

//=====================================
//	フラグマネージャー
//=====================================
public class FlagManager : Singleton<FlagManager> {
	//=====================================
	//	メンバ変数
	//=====================================
	[SerializeField]
	private GameObject FlagModel;			// モデル

	private const int flagMaxNum = 4;		// フラグ登録数

	protected Flag[] flagData = new Flag[flagMaxNum];				// フラグ情報
	private int flagNowNum;					// 登録フラグ数


	private int[] mSelectFlagNum; //選抜フラグ
	private bool[] mFlagOpenFlag; //解放フラグ
	private Vector3[] mCandidatePos; //解放候補フラグ

	//====================================
	//	プロパティ
	//====================================
	public int FlagNowNum{
		get{return flagNowNum;}
	}

	//================================
	//	メソッド
	//================================
	// 初期化
	void Awake(){
	}

	// 初期化処理
	private void Start(){
	}

	// 更新処理
	private void Update(){
	}

	// フラグの作成
	public void CreateFlag(Vector3 pos){
		// The count only rises later, when the new Flag's Start registers it. As a result, several
		// CreateFlag calls in the same frame can all pass this check.
		if(flagNowNum >= flagMaxNum){
			return;
		}

		Instantiate(FlagModel, pos,Quaternion.identity);
	}

	// 情報の削除
	public void ResetData(){
		for(int i=0;i<flagNowNum;i++){
			Destroy(flagData[i].gameObject);
		}
		// Resetting the count lets the next SetFlagData calls overwrite the slots from 0 again.
		// Until then the old slots still reference the destroyed objects.
		flagNowNum = 0;
	}

	// フラグデータを保存
	public int SetFlagData(Flag flag){
		// Stores the flag in the next free slot, parents it under this manager and returns that
		// slot, so the first registered flag gets 0 and the second gets 1.
		flagData[flagNowNum] = flag;
		flagData[flagNowNum].transform.parent = this.transform;
		int oldFlagNum = flagNowNum;
		flagNowNum++;
		return oldFlagNum;
	}
	
	public void InitializeCandidate(int num){
		mCandidatePos = new Vector3[num];
	}

	public void SetCandidatePos(int index,Vector3 pos){
		mCandidatePos[index] = pos;
	}

	public Vector3 GetCandidatePos(int index){
		return mCandidatePos[index];
	}

	public int GetCandidatePosNum(){
		return mCandidatePos.Length;
	}

	public void InitializeSelectFlagNum(int num){
		mSelectFlagNum = new int[num];
	}

	public void SetSelectFlagNum(int index, int num){
		mSelectFlagNum[index] = num;
	}

	public int GetSelectFlagNum(int index){
		return mSelectFlagNum[index];
	}

	public int GetSelectFlagNumLength(){
		return mSelectFlagNum.Length;
	}

	public void InitializeFlagOpenFlg(int num){
		mFlagOpenFlag = new bool[num];
	}
	
	public void SetFlagOpenFlg(int index, bool open){
		mFlagOpenFlag[index] = open;
	}

	public bool GetFlagOpenFlg(int index){
		return mFlagOpenFlag[index];
	}

	public int GetFlagOpenFlgLength(){
		return mFlagOpenFlag.Length;
	}

	public Flag GetFlagData(int index){
		if(index == -1) return null;
		return flagData[index];
	}
	public void SetFlagData(int index,Flag flag){
		if(index == -1) return;
		flagData[index] = flag;
	}
	public Vector3 GetFlagPos(int index){
		if(index == -1) return new Vector3(0.0f,0.0f,0.0f);
		return flagData[index].transform.position;
	}

	public int SetCatchFlag(int index,bool flag){
		if(index == -1) return -1;

		// The count is taken before this flag's state changes, so the returned value excludes the
		// update. For example, with flags 0 and 2 already caught, setting flag 1 to true returns
		// 2.
		int nowClearFlag = 0;
		for(int i=0;i<flagNowNum;i++){
			if(flagData[i].CatchFlag){
				nowClearFlag ++;
			}
		}

		flagData[index].CatchFlag = flag;
		Debug.Log("SetCatchFlag: " + index + ":" + flag + ":" + nowClearFlag);
		return nowClearFlag;
	}
	public bool GetCatchFlag(int index){
		if(index == -1) return false;

		return flagData[index].CatchFlag;
	}
}
