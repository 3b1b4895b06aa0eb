/*
 * Drives every non-player character each frame while the game is in play. Each frame it
 * accelerates them, steers them toward their current targets, attempts jump catches, retargets
 * them and checks obstacle contact, in that order. All of this goes through the shared
 * CharacterModelManager and FlagManager singletons. NPCStart must run first to give each NPC a
 * staggered dash start and an initial flag target. Flag targets are FlagManager flag indices,
 * chosen by distance and by each NPC's target AI type. NPCSetTargetPoint instead picks among
 * FlagManager's candidate positions, using each character's passed-point flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//=====================================
//	NPCのAIシステム
//=====================================
public class NPCAIManager : Singleton<NPCAIManager> {
	//=====================================
	//	メンバ変数
	//=====================================
	private CharacterModelManager charaManager;				// キャラクターモデルマネージャー

	private FlagManager flagManager;						// フラグマネージャー

	private bool mGameTypeLook;

	/// <summary>
	/// Passed as the time argument to each NPC's LookToTarget call; it is serialized so it can be
	/// tuned in the inspector.
	/// </summary>
	[SerializeField]
	private float LookTargetTime = 0.3f;

	//=====================================
	//	メソッド
	//=====================================
	// 初期化
	private void Awake(){
		charaManager = Singleton<CharacterModelManager>.Instance;

		flagManager = Singleton<FlagManager>.Instance;
		mGameTypeLook = true;
	}

	// Use this for initialization
	private void Start(){
	}

	// Update is called once per frame
	private void Update(){
		// Nothing runs while the game is not in play.
		if(!Singleton<Game>.Instance.IsGame) return;

		// Both cup types run the same five steps. Any other cup type leaves NPCs untouched this
		// frame.
		switch(Singleton<Game>.Instance.SelectCupType){
		case Mission.CupType.Standard:
			// 全キャラの加速
			NPCAccele();
			// 全キャラのターゲットに合わせて向きを微調整
			NPCLookToTarget();
			// 全キャラのターゲット位置にいるならジャンプして位置調整
			NPCJumpCatchCheck();
			// 全キャラの次のターゲットを決定
			NPCNextTarget();
			// 全キャラの障害物とのあたり判定
			NPCCheckCollision();
			break;
		case Mission.CupType.FlagHunt:
			// 全キャラの加速
			NPCAccele();
			// 全キャラのターゲットに合わせて向きを微調整
			NPCLookToTarget();
			// 全キャラのターゲット位置にいるならジャンプして位置調整
			NPCJumpCatchCheck();
			// 全キャラの次のターゲットを決定
			NPCNextTarget();
			// 全キャラの障害物とのあたり判定
			NPCCheckCollision();
			break;
		}
	}

	// NPCの初期化
	public void NPCStart(){
		for(int n=0;n<charaManager.CharaNowNum;n++){
			if(n == Player2.PLAYER_INDEX) continue;

			// Starting the coroutine by name lets it receive n as its single argument. Each NPC
			// waits its own random delay before switching to StartDush.
			StartCoroutine("NPCStartWait",n);
			NPCSetTarget(n);
		}
		// Runs once after every target is set. It only turns characters whose state is already at
		// or past StartDush.
		NPCLookToTarget();
	}

	// 一定時間後にダッシュ開始
	private IEnumerator NPCStartWait(int index){
		// The float overload of Random.Range returns a value from StartWaitMin to StartWaitMax.
		// For example, 0.5 and 1.5 give a dash start between half a second and one and a half
		// seconds.
		yield return new WaitForSeconds(Random.Range(charaManager.GetCharaData(index).StartWaitMin,charaManager.GetCharaData(index).StartWaitMax));
		charaManager.ChangeState(index,Player2.PlayerState.StartDush);
	}

	//================
	// キャラの移動
	//================
	// 全キャラを加速させる
	public void NPCAccele(){
		for(int n=0;n<charaManager.CharaNowNum;n++){
			if(n == Player2.PLAYER_INDEX) continue;
			// Acceleration is applied to every NPC every frame, whatever its state.
			charaManager.GetCharaData(n).NPCAccele();
		}
	}

	//================
	// キャラの方向
	//================
	// 全キャラをターゲットに向ける
	public void NPCLookToTarget(){
		for(int n=0;n<charaManager.CharaNowNum;n++){
			if(n == Player2.PLAYER_INDEX) continue;
			// Steering only applies in states from StartDush up to, but not including, JumpCatch,
			// which relies on the order of the PlayerState enum.
			if(charaManager.GetNowState(n) < Player2.PlayerState.StartDush) continue;
			if(charaManager.GetNowState(n) >= Player2.PlayerState.JumpCatch) continue;
			if(charaManager.GetCharaData(n).FlagCatchSuccess) continue;
			// NPCs with neither a move point nor a target flag are skipped. When only a move point
			// exists, the flag index is -1 and GetCatchFlag(-1) returns false, so steering still
			// heads for NPCTargetPos.
			if(!charaManager.NPCGetTargetMovePoint(n) && charaManager.NPCGetTargetFlag(n) == -1) continue;
			if(flagManager.GetCatchFlag(charaManager.NPCGetTargetFlag(n))) continue;
			charaManager.GetCharaData(n).LookToTarget(charaManager.GetCharaData(n).NPCTargetPos,LookTargetTime);
		}
	}

	//================
	// キャラのジャンプ
	//================
	// キャラがターゲット位置に合わせる(フラコンのみ)
	public void NPCJumpCatchCheck(){
		for(int n=0;n<charaManager.CharaNowNum;n++){
			if(n == Player2.PLAYER_INDEX) continue;
			if(charaManager.NPCGetTargetFlag(n) == -1) continue;
			if(charaManager.GetNowState(n) < Player2.PlayerState.StartDush) continue;
			// Swimming NPCs never attempt a jump catch, although NPCLookToTarget still steers
			// them.
			if(charaManager.GetNowState(n) == Player2.PlayerState.Swim) continue;
			if(charaManager.GetNowState(n) >= Player2.PlayerState.JumpCatch) continue;
			if(flagManager.GetCatchFlag(charaManager.NPCGetTargetFlag(n))) continue;
			charaManager.GetCharaData(n).JumpCatchCheck();
		}
	}


	//================
	// キャラのターゲット処理
	//================
	// キャラの次のターゲット決め
	public void NPCSetTarget(int index){
		// Counting uncaught flags first lets the FlagHunt list be sized exactly. With no uncaught
		// flags left, the method returns and the NPC keeps its old target.
		int nextFlag = -1;
		float distanceStandard = 0.0f;

		int restFlagNum = 0;
		for(int i=0;i<flagManager.FlagNowNum;i++){
			if(flagManager.GetCatchFlag(i)) continue;
			restFlagNum++;
		}
		if(restFlagNum == 0) return;
		int[] restFlagIndex = new int[restFlagNum];

		int restFlag = 0;
		for(int i=0;i<flagManager.FlagNowNum;i++){
			if(flagManager.GetCatchFlag(i)) continue;
			// 距離と未取得フラグを計算
			Vector3 dis = charaManager.GetCharaData(index).transform.localPosition - flagManager.GetFlagPos(i);
			// Distance is measured on the horizontal plane only, ignoring y. It compares the
			// character's localPosition with the flag's world position.
			float distance = Mathf.Sqrt(dis.x*dis.x + dis.z*dis.z);
			switch(Singleton<Game>.Instance.SelectCupType){
				case Mission.CupType.Standard: // 近くのフラコンに行く
					// Standard keeps the nearest flag. Because of >=, a later flag at an equal
					// distance wins ties, and nextFlag == -1 accepts the first candidate.
					if(distanceStandard >= distance || nextFlag == -1){
						distanceStandard = distance;
						nextFlag = i;
					}
					break;
				case Mission.CupType.FlagHunt: // 近い順に並び替え
					// Insertion sort nearest-first. The new index is placed at the end, then moved
					// before the first listed flag that is farther away, shifting the rest right.
					// For example, distances 5, 2 and 8 for flags 0, 1 and 2 give the order [1, 0,
					// 2].
					restFlagIndex[restFlag] = i;
					for(int j=0;j<restFlag;j++){
						dis = charaManager.GetCharaData(index).transform.localPosition - flagManager.GetFlagPos(restFlagIndex[j]);
						float listedDistance = Mathf.Sqrt(dis.x*dis.x + dis.z*dis.z);
						if(distance < listedDistance){
							for(int k=restFlag;k>j;k--){
									restFlagIndex[k] = restFlagIndex[k-1];
							}
							restFlagIndex[j] = i;
							break;
						}
					}
					restFlag++;
					break;
			}
		}
		// target決め
		if(Singleton<Game>.Instance.SelectCupType == Mission.CupType.FlagHunt){
			// rand is an integer from 0 to 99. With three flags, Efficiency takes the nearest 61%
			// of the time, the second 30% and the farthest 9%; with two flags, the split is 76%
			// and 24%. With three flags, OpenPoint takes the nearest 21% of the time, the second
			// 30% and the farthest 49%; with two flags, the split is 26% and 74%.
			int rand = Random.Range(0,100);
			switch(charaManager.GetCharaData(index).NPCTargetAI){
				case Player2.NPCTargetAIType.Standard: // 遠近無視で選択
				default:
					// The integer overload excludes its upper bound, so every uncaught flag is
					// equally likely.
					nextFlag = restFlagIndex[Random.Range(0,restFlagNum)];
					break;
				case Player2.NPCTargetAIType.Efficiency: // 近い順に選択
					// Any count other than 1 to 3 matches no case, so nextFlag stays -1 and the
					// old target is kept.
					switch(restFlagNum){
						case 3:
							if(rand <= 60)nextFlag = restFlagIndex[0];
							else if(rand <= 90) nextFlag = restFlagIndex[1];
							else nextFlag = restFlagIndex[2];
							break;
						case 2:
							if(rand <= 75)nextFlag = restFlagIndex[0];
							else nextFlag = restFlagIndex[1];
							break;
						case 1: nextFlag = restFlagIndex[0];
							break;
					}
					break;
				case Player2.NPCTargetAIType.OpenPoint: // 遠い順に選択
					switch(restFlagNum){
						case 3:
							if(rand <= 20)nextFlag = restFlagIndex[0];
							else if(rand <= 50) nextFlag = restFlagIndex[1];
							else nextFlag = restFlagIndex[2];
							break;
						case 2:
							if(rand <= 25)nextFlag = restFlagIndex[0];
							else nextFlag = restFlagIndex[1];
							break;
						case 1: nextFlag = restFlagIndex[0];
							break;
					}
					break;
				case Player2.NPCTargetAIType.MarkPoint: // 選手にマーク
					switch(restFlagNum){
						case 3:
						case 2:
							// Picks the uncaught flag nearest the player character rather than
							// this NPC, after resetting the search state the sorting pass left
							// behind.
							distanceStandard = 0.0f;
							nextFlag = -1;
							for(int i=0;i<flagManager.FlagNowNum;i++){
								if(flagManager.GetCatchFlag(i)) continue;
								Vector3 dis = charaManager.GetCharaData(Player2.PLAYER_INDEX).transform.localPosition - flagManager.GetFlagPos(i);
								float distance = Mathf.Sqrt(dis.x*dis.x + dis.z*dis.z);
								if(distanceStandard >= distance || nextFlag == -1){
									distanceStandard = distance;
									nextFlag = i;
								}
							}
							break;
						case 1: nextFlag = restFlagIndex[0];
							break;
					}
					break;
			}
		}
		// A value of -1 means no flag qualified, so the NPC's current target is left unchanged.
		if(nextFlag == -1) return;
		charaManager.NPCSetTargetFlag(index,nextFlag);
		Debug.Log("NPCSetTargetFlag charIndex: " + index + ":" + nextFlag);
	}

	// キャラのポイントターゲット
	public void NPCSetTargetPoint(int index){
		int nextFlag = -1;
		float distanceStandard = 0.0f;
		switch(charaManager.GetCharaData(index).NPCTargetAI){
			case Player2.NPCTargetAIType.Standard: // 通ってないランダム
			default:
				// Unpassed candidate indices are packed at the front, while passed ones write -1
				// from the back, so the first restFlag entries are exactly the choices. For
				// example, five candidates with 1 and 3 passed give [0, 2, 4, -1, -1], and the
				// pick is uniform among 0, 2 and 4.
				int[] restFlagIndex = new int[flagManager.GetCandidatePosNum()];
				int restFlag = 0;
				int passedFlag = 0;
				for(int i=0;i<flagManager.GetCandidatePosNum();i++){
					if(charaManager.GetCharaData(index).GetCheckPointFlg(i)){
						restFlagIndex[flagManager.GetCandidatePosNum() - (1 + passedFlag)] = -1;
						passedFlag++;
						continue;
					}
					restFlagIndex[restFlag] = i;
					restFlag++;
				}
				if(restFlag > 0){
					nextFlag = restFlagIndex[Random.Range(0,restFlag)];
				}
				break;
			case Player2.NPCTargetAIType.Efficiency: // 近いポイント
				for(int i=0;i<flagManager.GetCandidatePosNum();i++){
					if(charaManager.GetCharaData(index).GetCheckPointFlg(i)) continue;
					// 距離と未取得フラグを計算
					Vector3 dis = charaManager.GetCharaData(index).transform.localPosition - flagManager.GetCandidatePos(i);
					float distance = Mathf.Sqrt(dis.x*dis.x + dis.z*dis.z);

					if(distanceStandard >= distance || nextFlag == -1){
						distanceStandard = distance;
						nextFlag = i;
					}
				}
				break;
			case Player2.NPCTargetAIType.OpenPoint: // 開いてないポイント + 開いてるポイントのランダム
				restFlagIndex = new int[flagManager.GetCandidatePosNum()];
				restFlag = 0;
				bool endFlg = false;
				// The loop body runs once and serves as a block that can be left early. It tries
				// four tiers in order: open selected flags, open candidates, unopened selected
				// flags, then unopened candidates. It stops at the first tier that has any
				// unpassed entry, and the pick is uniform within that tier.
				while(true){
					// 開いてるかつ通ってないフラグ
					for(int i=0;i<flagManager.GetSelectFlagNumLength();i++){
						if(!flagManager.GetFlagOpenFlg(flagManager.GetSelectFlagNum(i))) continue;
						if(charaManager.GetCharaData(index).GetCheckPointFlg(flagManager.GetSelectFlagNum(i))) continue;
						restFlagIndex[restFlag] = flagManager.GetSelectFlagNum(i);
						restFlag++;
						endFlg = true;
					}
					if(endFlg) break;
					// 開いてるかつ通ってないオプションフラグ
					for(int i=0;i<flagManager.GetCandidatePosNum();i++){
						if(!flagManager.GetFlagOpenFlg(i)) continue;
						if(charaManager.GetCharaData(index).GetCheckPointFlg(i)) continue;
						restFlagIndex[restFlag] = i;
						restFlag++;
						endFlg = true;
					}
					if(endFlg) break;
					// 開いてないかつ通ってないフラグ
					for(int i=0;i<flagManager.GetSelectFlagNumLength();i++){
						if(flagManager.GetFlagOpenFlg(flagManager.GetSelectFlagNum(i))) continue;
						if(charaManager.GetCharaData(index).GetCheckPointFlg(flagManager.GetSelectFlagNum(i))) continue;
						restFlagIndex[restFlag] = flagManager.GetSelectFlagNum(i);
						restFlag++;
						endFlg = true;
					}
					if(endFlg) break;
					// 開いてないかつ通ってないオプションフラグ
					for(int i=0;i<flagManager.GetCandidatePosNum();i++){
						if(flagManager.GetFlagOpenFlg(i)) continue;
						if(charaManager.GetCharaData(index).GetCheckPointFlg(i)) continue;
						restFlagIndex[restFlag] = i;
						restFlag++;
						endFlg = true;
					}
					if(endFlg) break;
					break;
				}
				if(restFlag > 0){
					nextFlag = restFlagIndex[Random.Range(0,restFlag)];
				}else{
					break;
				}
				break;
			case Player2.NPCTargetAIType.MarkPoint: // 選手にマーク
				// Chooses the unpassed candidate position nearest the player character, with ties
				// going to the later index.
				for(int i=0;i<flagManager.GetCandidatePosNum();i++){
					if(charaManager.GetCharaData(index).GetCheckPointFlg(i)) continue;
					// 距離と未取得フラグを計算
					Vector3 dis = charaManager.GetCharaData(Player2.PLAYER_INDEX).transform.localPosition - flagManager.GetCandidatePos(i);
					float distance = Mathf.Sqrt(dis.x*dis.x + dis.z*dis.z);
					if(distanceStandard >= distance || nextFlag == -1){
						distanceStandard = distance;
						nextFlag = i;
					}
				}
				break;
		}
		if(nextFlag == -1) return;
		charaManager.NPCSetTargetPoint(index,nextFlag);
	}

	// キャラの次のターゲット指示
	public void NPCNextTarget(){
		for(int n=0;n<charaManager.CharaNowNum;n++){
			if(n == Player2.PLAYER_INDEX) continue;
			// Except for MarkPoint NPCs in FlagHunt, an NPC is only retargeted once its current
			// flag has been caught. MarkPoint NPCs in FlagHunt skip this check and are retargeted
			// every frame, so they keep tracking the player.
			if(charaManager.GetCharaData(n).NPCTargetAI != Player2.NPCTargetAIType.MarkPoint || Singleton<Game>.Instance.SelectCupType != Mission.CupType.FlagHunt){ // 不定の相手マークタイプ以外
				if(!flagManager.GetCatchFlag(charaManager.GetCharaData(n).TargetFlagNum)) continue;
			}
			// NPCs without a target flag, with NPCGetCatchFlagSuccess true, or in JumpCatch or a
			// later state keep their target.
			if(charaManager.NPCGetTargetFlag(n) == -1) continue;
			if(charaManager.NPCGetCatchFlagSuccess(n)) continue;
			if(charaManager.GetNowState(n) >= Player2.PlayerState.JumpCatch) continue;
			NPCSetTarget(n);
		}
	}

	// キャラが障害物にあたったかどうか
	public void NPCCheckCollision(){
		for(int n=0;n<charaManager.CharaNowNum;n++){
			if(n == Player2.PLAYER_INDEX) continue;
			// Collision checks use the same state window as steering: from StartDush up to, but
			// not including, JumpCatch.
			if(charaManager.GetNowState(n) < Player2.PlayerState.StartDush) continue;
			if(charaManager.GetNowState(n) >= Player2.PlayerState.JumpCatch) continue;
			charaManager.GetCharaData(n).NPCCheckObjCollision();
		}
	}
}
