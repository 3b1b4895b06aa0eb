/*
 * Sets up and runs one stage of a beach flag race, then decides the stage result. Awake resets the
 * shared Game flags and rolls a random start delay. It places the participating characters on
 * shuffled start points and gives each NPC a condition, then spawns flags in one of two ways by
 * cup type: shuffled fixed positions for Flag, or randomly chosen candidate points registered with
 * FlagManager for FlagHunt. Start fades in and plays a demo camera. Update starts the failure path
 * once no uncaught flags remain. SetResult leads to ResultWait, which settles leftover flags,
 * updates tournament flags or points, and either shows the result GUI or fades out to the clear
 * sequence on the last stage.
 */
using UnityEngine;
using System.Collections;

public class BeachGameBase : Singleton<BeachGameBase>
{

	void Awake()
	{
		Singleton<Game>.Instance.IsGame = true;
		Singleton<Game>.Instance.IsGameRetun = true;
		// The next scene is set to the scene that is loaded now.
		Singleton<Game>.Instance.NextSceneName = Application.loadedLevelName;

		//獲得不可を初期化
		Singleton<Game>.Instance.NotGet = false;

		//現在のゲームでフィールドにてストーリーが発生したのかの判定
		Singleton<Game>.Instance.StageEndFlg = false;

		//現在のゲーム進行度を初期化
		Singleton<Game>.Instance.GameProgression = 0;

		// mNowStage indexes mStagePosData and the mFlagPointData arrays throughout Awake, so it
		// must be below their lengths. Stage 0 also resets the star standard.
		mNowStage = Singleton<Game>.Instance.GameNowStageNum;
		if (mNowStage == 0)
		{
			Singleton<Game>.Instance.ReSetStarStandard();
		}

		Singleton<CharacterModelManager>.Instance.ResetData();

		Singleton<CharacterModelManager>.Instance.MenuCamera = false;
		Singleton<CharacterModelManager>.Instance.GameCamera = true;

		//プレイヤースタート遅延
		int startWaitRoll = Random.Range(0, 10);
		// Start delay roll: a roll of 0-1 (20%) gives 2.0 × 1.5 = 3.0 s, 2-3 (20%) gives 1.0 s,
		// and 4-9 keeps 2.0 s.
		mGameStartWait = 2.0f;

		if (startWaitRoll < 2)
		{
			mGameStartWait *= 1.5f;
		}
		else if (startWaitRoll < 4)
		{
			mGameStartWait *= 0.5f;
		}

		mNowGameState = GameState.Standby;

		// Counts the fixed flag positions of this stage, even in the FlagHunt cup, where the flags
		// come from mFlagPointData instead.
		mFlagNum = mStagePosData[mNowStage].mFlagPosData.Length;
		Singleton<BeachGameGUIManager>.Instance.SetResultGUIActive(false);
		// Overwrites the serialized default with the number of configured stages. ResultWait
		// compares GameNowStageNum against this value to detect the last stage.
		mStageNum = mStagePosData.Length;

		if (Singleton<Game>.Instance.SelectCupType == Mission.CupType.Flag)
		{
			//BGMスタート
			Singleton<SoundManager>.Instance.PlayBGM("BGM_ST", SoundManager.BGMType.Primary);
		}
		else
		{
			//BGMスタート
			Singleton<SoundManager>.Instance.PlayBGM("BGM_FH", SoundManager.BGMType.Primary);
		}

		int[] startOrder = new int[mStagePosData[mNowStage].mStartData.Length];

		for (int i = 0; i < mStagePosData[mNowStage].mStartData.Length; i++)
		{

			startOrder[i] = i;
		}

		// Fisher-Yates shuffle: n walks down from length-1 to 1, swapping slot n with a random
		// slot in 0..n, so every order is equally likely. With 3 start points, slot 2 swaps with
		// one of 0-2, then slot 1 with one of 0-1. The same rnd is reused for the Flag-cup
		// shuffle.
		System.Random rnd = new System.Random();
		int n = startOrder.Length;
		while (n > 1)
		{
			n--;
			int k = rnd.Next(n + 1);
			int swap = startOrder[k];
			startOrder[k] = startOrder[n];
			startOrder[n] = swap;
		}

		// charaIndex counts only the characters that are actually spawned, so it picks the start
		// slot and the CharacterModelManager data index. The tournament arrays use i instead.
		int charaIndex = 0;
		Player2.ModelNum GameLoadModelNum = Player2.ModelNum.Model00;
		MissionExcelData GameStandardCondition = Resources.Load<MissionExcelData>("Data/Mission/Standard" + Singleton<Game>.Instance.StageNo.ToString("D2"));

		int[] chosenCondition = new int[4];

		// Entries whose TournamentCharaFlg is false are skipped; ResultWait clears that flag for
		// eliminated characters. The player entry uses IsUseCharaType instead of its tournament
		// type.
		for (int i = 0; i < Singleton<Game>.Instance.TournamentCharaType.Length; i++)
		{
			if (!Singleton<Game>.Instance.TournamentCharaFlg[i])
			{
				continue;
			}

			// ロードの時にゲームタイプをロードする。
			if (i == Player2.PLAYER_INDEX)
			{
				// からだけ
				Singleton<Game>.Instance.GameLoadCharaType = (Player2.CharaType)Singleton<Game>.Instance.IsUseCharaType;
			}
			else
			{
				// それ以外
				Singleton<Game>.Instance.GameLoadCharaType = Singleton<Game>.Instance.TournamentCharaType[i];
			}

			// The character parameter asset is loaded by the type's enum name, and its ModelNum
			// selects the model to spawn.
			mData = Resources.Load<CharaParamExcelData>("Data/Chara/" + Singleton<Game>.Instance.GameLoadCharaType.ToString());
			GameLoadModelNum = mData.ModelNum;

			StartData start = mStagePosData[mNowStage].mStartData[startOrder[charaIndex]];

			// Spawns the model at the shuffled start point with its facing angle.
			Singleton<CharacterModelManager>.Instance.GetCharaModel(GameLoadModelNum, start.mStartPosData, start.angle);

			if (i != Player2.PLAYER_INDEX)
			{
				//NPCの属性をゲーム開始時に各ステージの5種の属性からランダムにセットする
				int NPCConditionNum = 0;

				// Draws a condition 0-4 until it differs from this NPC's previous stage value and
				// from every value stored for tournament indices 1..i-1. chosenCondition has four
				// slots, so i must stay below 4.
				while (true)
				{
					NPCConditionNum = Random.Range(0, 5);
					if (Singleton<Game>.Instance.NPCOldCondition[i] == NPCConditionNum)
					{
						continue;
					}

					bool sameCondition = false;

					for (int j = 1; j < i; j++)
					{
						if (chosenCondition[j] == NPCConditionNum)
						{
							sameCondition = true;
						}
					}

					if (sameCondition == true)
					{
						continue;
					}

					chosenCondition[i] = NPCConditionNum;
					Singleton<Game>.Instance.NPCOldCondition[i] = NPCConditionNum;
					break;
				}

				// The chosen index selects one of the stage's NPC conditions. These come from the
				// mission asset named by StageNo with two digits, for example StageNo 4 loads
				// "Standard04".
				Singleton<CharacterModelManager>.Instance.GetCharaData(charaIndex).SetNPCCondition(GameStandardCondition.NPCCondition[chosenCondition[i]]);
			}
			else
			{
				//NPCの属性をゲーム開始時に初期化していなかったのでここで初期化する
				Singleton<Game>.Instance.NPCOldCondition[Player2.PLAYER_INDEX] = -1;
			}


			charaIndex++;

			// Stops once every start point is used, so participants beyond the number of start
			// points get no model.
			if (charaIndex >= mStagePosData[mNowStage].mStartData.Length)
			{
				break;
			}
		}

		if (Singleton<Game>.Instance.SelectCupType == Mission.CupType.Flag)
		{
			// Flag positions get the same shuffle before each one is instantiated.
			int[] flagOrder = new int[mStagePosData[mNowStage].mFlagPosData.Length];

			for (int i = 0; i < mStagePosData[mNowStage].mFlagPosData.Length; i++)
			{
				flagOrder[i] = i;
			}

			n = flagOrder.Length;
			while (n > 1)
			{
				n--;
				int k = rnd.Next(n + 1);
				int swap = flagOrder[k];
				flagOrder[k] = flagOrder[n];
				flagOrder[n] = swap;
			}

			for (int i = 0; i < mStagePosData[mNowStage].mFlagPosData.Length; i++)
			{
				Instantiate(mFlagModel, mStagePosData[mNowStage].mFlagPosData[flagOrder[i]], Quaternion.identity);

				// チュートリアルのフラッグ設置場所
				if (Singleton<Game>.Instance.StageNo == 04 || Singleton<Game>.Instance.StageNo == 10)
				{
					// On stages 4 and 10, the first three shuffled flag positions also move the
					// root objects buoy0-buoy2, found by absolute path, so these objects must
					// exist in those scenes.
					if (i == 0)
					{
						GameObject buoy0 = transform.Find("/buoy0").gameObject;

						buoy0.transform.localPosition = mStagePosData[mNowStage].mFlagPosData[flagOrder[i]];
					}

					if (i == 1)
					{
						GameObject buoy1 = transform.Find("/buoy1").gameObject;
						buoy1.transform.localPosition = mStagePosData[mNowStage].mFlagPosData[flagOrder[i]];

					}

					if (i == 2)
					{
						GameObject buoy2 = transform.Find("/buoy2").gameObject;
						buoy2.transform.localPosition = mStagePosData[mNowStage].mFlagPosData[flagOrder[i]];
					}
				}
			}

			// チュートリアルのフラッグ設置場所(一つだけのとき)
			if (Singleton<Game>.Instance.StageNo == 04 || Singleton<Game>.Instance.StageNo == 10)
			{
				// Buoys without a matching flag are hidden. With 1 flag, buoy1 and buoy2 are
				// hidden; with 2 flags, only buoy2 is hidden.
				if (mStagePosData[mNowStage].mFlagPosData.Length <= 1)
				{
					GameObject buoy1 = transform.Find("/buoy1").gameObject;
					buoy1.SetActive(false);
				}

				if (mStagePosData[mNowStage].mFlagPosData.Length <= 2)
				{
					GameObject buoy2 = transform.Find("/buoy2").gameObject;
					buoy2.SetActive(false);
				}
			}
		}
		else if (Singleton<Game>.Instance.SelectCupType == Mission.CupType.FlagHunt)
		{

			//フラグの候補をセット
			{
				// Picks mSetCandidateNum[stage] distinct indices into the shared mFlagPointPos
				// pool. openFlagRegular records that an open point was picked and openFlagSpecial
				// that a non-open one was.
				int[] candidateList = new int[mFlagPointData.mSetCandidateNum[mNowStage]];
				int i = 0;
				int randomIndex = 0;
				bool openFlagRegular = false;
				bool openFlagSpecial = false;

				while (true)
				{
					if (i == mFlagPointData.mSetCandidateNum[mNowStage])
					{
						break;
					}

					randomIndex = Random.Range(0, mFlagPointData.mFlagPointPos.Length);

					bool checkOverLap = false;
					for (int j = 0; j < i; j++)
					{
						if (candidateList[j] == randomIndex)
						{
							checkOverLap = true;
							break;
						}
					}

					if (checkOverLap)
					{
						continue;
					}

					// 公開型が一つもない ＆ 最後のキャンディデートフラグ
					if (mFlagPointData.mSetCandidateNum[mNowStage] > 1 && !openFlagRegular && i == mFlagPointData.mSetCandidateNum[mNowStage] - 1 && !mFlagPointData.mFlagPointPos[randomIndex].openFlag)
					{
						// When more than one candidate is needed, the last draw is rejected unless
						// it adds the kind still missing, so the set holds both open and non-open
						// points. For example, with 3 candidates and two open picks so far, the
						// last pick must be non-open. The pool needs enough entries, with both
						// kinds present, for the loop to finish.
						continue;
					}

					if (mFlagPointData.mSetCandidateNum[mNowStage] > 1 && !openFlagSpecial && i == mFlagPointData.mSetCandidateNum[mNowStage] - 1 && mFlagPointData.mFlagPointPos[randomIndex].openFlag)
					{
						continue;
					}

					// 条件が追加される処理
					candidateList[i] = randomIndex;
					if (mFlagPointData.mFlagPointPos[randomIndex].openFlag)
					{
						openFlagRegular = true;
					}
					else
					{
						openFlagSpecial = true;
					}

					i++;
				}

				//選ばれた候補一覧をシャッフル
				int[] selectList = new int[mFlagPointData.mSetFlagPointNum[mNowStage]];
				// The second pass picks mSetFlagPointNum[stage] distinct candidate slots, not pool
				// indices, using the same both-kinds rule checked through candidateList. The count
				// must not exceed the candidate count.
				i = randomIndex = 0;
				openFlagRegular = openFlagSpecial = false;

				while (true)
				{
					if (i == mFlagPointData.mSetFlagPointNum[mNowStage])
					{
						break;
					}

					randomIndex = Random.Range(0, mFlagPointData.mSetCandidateNum[mNowStage]);

					bool checkOverLap = false;
					for (int j = 0; j < i; j++)
					{
						if (selectList[j] == randomIndex)
						{
							checkOverLap = true;
							break;
						}
					}

					if (checkOverLap)
					{
						continue;
					}

					if (mFlagPointData.mSetFlagPointNum[mNowStage] > 1)
					{
						// 公開型が一つもない ＆ 最後のキャンディデートフラグ
						if (!openFlagRegular && i == mFlagPointData.mSetFlagPointNum[mNowStage] - 1 && !mFlagPointData.mFlagPointPos[candidateList[randomIndex]].openFlag)
						{
							continue;
						}

						if (!openFlagSpecial && i == mFlagPointData.mSetFlagPointNum[mNowStage] - 1 && mFlagPointData.mFlagPointPos[candidateList[randomIndex]].openFlag)
						{
							continue;
						}
					}

					selectList[i] = randomIndex;
					if (mFlagPointData.mFlagPointPos[candidateList[randomIndex]].openFlag)
					{
						openFlagRegular = true;
					}
					else
					{
						openFlagSpecial = true;
					}
					i++;
				}


				//リソースの配置
				FlagManager.Instance.InitializeSelectFlagNum(mFlagPointData.mSetFlagPointNum[mNowStage]);
				// Each flag spawns at pool point candidateList[selectList[i]], and FlagManager
				// stores its candidate slot. With candidateList {7,2,9} and selectList {2,0},
				// flags appear at points 9 and 7, stored as slots 2 and 0.
				for (i = 0; i < mFlagPointData.mSetFlagPointNum[mNowStage]; i++)
				{
					Instantiate(mFlagModel, mFlagPointData.mFlagPointPos[candidateList[selectList[i]]].pos, Quaternion.identity);
					FlagManager.Instance.SetSelectFlagNum(i, selectList[i]);
				}

				//フラグターゲッティング管理クラスを用意
				FlagManager.Instance.InitializeCandidate(mFlagPointData.mSetCandidateNum[mNowStage]);
				FlagManager.Instance.InitializeFlagOpenFlg(mFlagPointData.mSetCandidateNum[mNowStage]);
				// Every candidate, spawned or not, is registered with its position and open state.
				for (i = 0; i < mFlagPointData.mSetCandidateNum[mNowStage]; i++)
				{

					FlagManager.Instance.SetCandidatePos(i, mFlagPointData.mFlagPointPos[candidateList[i]].pos);
					FlagManager.Instance.SetFlagOpenFlg(i, mFlagPointData.mFlagPointPos[candidateList[i]].openFlag);
				}
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		// フェードイン
		Singleton<Fade>.Instance.FadeIn(Singleton<Fade>.Instance.DefaultFadeTime, this.gameObject, "CompleteFadeIn");

		// メインUIを消す
		Singleton<BeachGameGUIManager>.Instance.SetMainGUIActive(false);

		// Both dash buttons start disabled.
		Singleton<BeachGameGUIManager>.Instance.SetDushButtonState(0, false); 
		Singleton<BeachGameGUIManager>.Instance.SetDushButtonState(1, false); 

		// コースデモが終わっていたらゲーム開始デモをする
		if (Singleton<Game>.Instance.StageDemoFlg)
		{
			// StageDemoFlg lives in the shared Game object. Only the first load that finds it
			// false plays the stage demo and sets it; later loads play the game-start demo. This
			// uses mGameDemoCamera, which RegisterGameDemoCamera must set first.
			mGameDemoCamera.CameraDemoStart(GameDemoCamera.DemoType.GameStart);
		}
		// コースの始まりのデモがまだ終わってなければコースデモカメラを開始する
		else
		{
			// コースデモを終わったことにするフラグ。
			Singleton<Game>.Instance.StageDemoFlg = true;

			// コースデモカメラ開始
			mGameDemoCamera.CameraDemoStart(GameDemoCamera.DemoType.StageDemo);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Each frame, counts the flags not yet caught.
		int restFlagNum = 0;

		for (int i = 0; i < FlagManager.Instance.FlagNowNum; i++)
		{
			if (FlagManager.Instance.GetFlagData(i).CatchFlag == false)
			{
				restFlagNum++;
			}
		}

		// Runs when every flag is caught and the player has not caught one. The NotGet guard,
		// which Awake resets, starts the failure coroutine only once per load.
		if (restFlagNum == 0 && CharacterModelManager.Instance.GetCharaData(Player2.PLAYER_INDEX).FlagCatchSuccess == false)
		{
			// すでに獲得不可になっている場合は何もしない
			if (Singleton<Game>.Instance.NotGet == false)
			{
				// 一回フラグがなくなった判定のみ通す
				Singleton<Game>.Instance.NotGet = true;

				//コルーチンの切り替え
				StartCoroutine("StartResultFailedWait");
			}

		}
	}

	// ゲームの終了確定
	private IEnumerator StartResultFailedWait()
	{
		// Waits 1 s, then starts the failure production, switches the player to the result camera
		// and enters the Result state.
		yield return new WaitForSeconds(1.0f);

		Singleton<GameProductionManager>.Instance.StageFailedStart();

		CharacterModelManager.Instance.GetCharaData(Player2.PLAYER_INDEX).SetPointMatchResultCamera();

		mNowGameState = GameState.Result;

		//アクセルを0にして画像を追従させない
		Singleton<BeachGameGUIManager>.Instance.AcceleRight = 0;
	}

	/// <summary>
	/// In PointMatch, gives one point to each character slot whose FlagCatchSuccess is set.
	/// ResultWait does the same increment on its own for non-final PointMatch stages.
	/// </summary>
	public void PointAdd()
	{
		if (Singleton<Game>.Instance.SelectCourseRule == Mission.CourseRule.PointMatch)
		{
			for (int i = 0; i < CharacterModelManager.Instance.CharaNowNum; i++)
			{
				if (CharacterModelManager.Instance.GetCharaData(i).FlagCatchSuccess)
				{
					//配列を含めたとき
					Singleton<Game>.Instance.TournamentCharaPoint[i]++;
				}
			}
		}
	}

	/// <summary>
	/// Start point: spawn position and facing angle passed to GetCharaModel.
	/// </summary>
	[System.Serializable]
	class StartData
	{
		[SerializeField]
		public Vector3 mStartPosData;
		[SerializeField]
		public float angle;
	}

	[SerializeField]
	Mission.CupType mCupType;

	[System.Serializable]
	class StagePosData
	{
		[SerializeField]
		public StartData[] mStartData;

		[SerializeField]
		public Vector3[] mFlagPosData;
	}

	/// <summary>
	/// A FlagHunt pool point and whether it counts as an open flag for the both-kinds rule.
	/// </summary>
	[System.Serializable]
	class FlagPoaData
	{
		[SerializeField]
		public Vector3 pos;
		[SerializeField]
		public bool openFlag;
	};

	/// <summary>
	/// The pool is shared by all stages. mSetCandidateNum and mSetFlagPointNum are indexed by
	/// stage.
	/// </summary>
	[System.Serializable]
	class FlagPointData
	{
		[SerializeField]
		public FlagPoaData[] mFlagPointPos;

		[SerializeField]
		public int[] mSetCandidateNum;
		[SerializeField]
		public int[] mSetFlagPointNum;
	}

	[SerializeField]
	StagePosData[] mStagePosData;

	[SerializeField]
	GameObject mFlagModel;

	[SerializeField]
	FlagPointData mFlagPointData;

	CharaParamExcelData mData;

	protected GameDemoCamera mGameDemoCamera;

	int mNowStage;

	int mFlagNum;

	[SerializeField]
	int mStageNum = 1;

	/// <summary>
	/// Set by Awake to 1, 2 or 3 seconds and exposed through GameStartWait.
	/// </summary>
	float mGameStartWait = 1.0f;

	public int StageNum
	{
		get { return mStageNum; }
	}

	public float GameStartWait
	{
		get { return mGameStartWait; }
	}

	/// <summary>
	/// Starts at NONE. Awake sets Standby, and the failure path and SetResult set Result. Other
	/// states come in through NowGameState.
	/// </summary>
	public enum GameState
	{
		NONE = -1,
		Standby, //ゲーム開始カウントダウン
		GameDemo, //コースデモ
		GameMain, //ゲームプレイ中
		Result, //リザルト
	}

	[SerializeField]
	GameState mNowGameState = GameState.NONE;

	public GameState NowGameState
	{
		set
		{
			mNowGameState = value;
		}
		get
		{
			return mNowGameState;
		}
	}


	/// <summary>
	/// Enters Result at once, then runs ResultWait after its 1.5 s delay.
	/// </summary>
	public void SetResult()
	{
		mNowGameState = GameState.Result;
		StartCoroutine("ResultWait");
	}

	/// <summary>
	/// The star count is updated after every stage. Only stage 0 resets the standard first.
	/// </summary>
	IEnumerator ResultWait()
	{
		yield return new WaitForSeconds(1.5f);

		// ステージ1での処理ならスター評価をリセットする
		if (Singleton<Game>.Instance.GameNowStageNum == 0)
		{
			Singleton<Game>.Instance.ReSetStarStandard();
		}

		//獲得量とステージ通過後の所持数に合わせるためここで毎回呼び出し
		Singleton<Game>.Instance.UpdateStar();

		// リザルト開始。ゲームタイプによって違う
		if (Singleton<Game>.Instance.SelectCourseRule == Mission.CourseRule.Tournament)
		{
			// Non-final stages take this branch. With StageNum 3, stages 0 and 1 show the result
			// GUI and stage 2 fades out to the clear sequence.
			if (Singleton<Game>.Instance.GameNowStageNum < Singleton<BeachGameBase>.Instance.StageNum - 1)
			{
				int restFlagNum = 0;

				for (int i = 0; i < FlagManager.Instance.FlagNowNum; i++)
				{
					if (FlagManager.Instance.GetFlagData(i).CatchFlag == false)
					{
						restFlagNum++;
					}
				}

				if (restFlagNum > 0)
				{
					//残りのフラグをターゲッティングしてたキャラに取らせる
					for (int j = 0; j < FlagManager.Instance.FlagNowNum; j++)
					{
						if (FlagManager.Instance.GetFlagData(j).CatchFlag) { continue; }

						bool allSameTarget = true;
						for (int i = 0; i < CharacterModelManager.Instance.CharaNowNum; i++)
						{
							if (i == Player2.PLAYER_INDEX) { continue; }
							if (CharacterModelManager.Instance.GetCharaData(i).FlagCatchSuccess) { continue; }

							if (CharacterModelManager.Instance.GetCharaData(i).TargetFlagNum == j) { allSameTarget = false; }
						}

						float Nearest = 10000;
						int NearestChara = 0;

						for (int i = 0; i < CharacterModelManager.Instance.CharaNowNum; i++)
						{
							if (i == Player2.PLAYER_INDEX) { continue; }
							if (CharacterModelManager.Instance.GetCharaData(i).FlagCatchSuccess) { continue; }
							if (!allSameTarget && CharacterModelManager.Instance.GetCharaData(i).TargetFlagNum != j) { continue; }

							Vector3 distanceVector = FlagManager.Instance.GetFlagPos(j) - CharacterModelManager.Instance.GetCharaPos(i);
							// Distance on the horizontal plane only: an offset of (3, 5, 4) gives
							// 5.
							float distance = Mathf.Sqrt(distanceVector.x * distanceVector.x + distanceVector.z * distanceVector.z);
							if (distance < Nearest)
							{
								Nearest = distance;
								NearestChara = i;
							}
						}

						CharacterModelManager.Instance.GetCharaData(NearestChara).FlagCatchSuccess = true;
					}
				}

				// NPCs still without a catch are eliminated. The first tournament entry of the
				// same chara type has its flag cleared, so the next stage's Awake skips it.
				for (int j = 0; j < CharacterModelManager.Instance.CharaNowNum; j++)
				{
					if (j == Player2.PLAYER_INDEX) { continue; }
					if (CharacterModelManager.Instance.GetCharaData(j).FlagCatchSuccess) { continue; }

					for (int i = 0; i < Singleton<Game>.Instance.TournamentCharaType.Length; i++)
					{
						if (Singleton<Game>.Instance.TournamentCharaType[i] != CharacterModelManager.Instance.GetCharaData(j).UseCharaType) { continue; }

						// 待機処理。
						Singleton<Game>.Instance.TournamentCharaFlg[i] = false;

						break;
					}
				}

				Singleton<BeachGameGUIManager>.Instance.SetResultGUIActive(true);
			}
			else
			{
				// On the last stage, the fade-out calls ResultCompleteFadeOut when it finishes.
				Singleton<Fade>.Instance.FadeOutLose(0.5f, this.gameObject, "ResultCompleteFadeOut");
			}
		}
		else if (Singleton<Game>.Instance.SelectCourseRule == Mission.CourseRule.PointMatch)
		{
			if (Singleton<Game>.Instance.GameNowStageNum < Singleton<BeachGameBase>.Instance.StageNum - 1)
			{
				int restFlagNum = 0;

				for (int i = 0; i < FlagManager.Instance.FlagNowNum; i++)
				{
					if (FlagManager.Instance.GetFlagData(i).CatchFlag == false)
					{
						restFlagNum++;
					}
				}

				if (restFlagNum > 0)
				{
					//残りのフラグをターゲッティングしてたキャラに取らせる
					for (int j = 0; j < FlagManager.Instance.FlagNowNum; j++)
					{
						if (FlagManager.Instance.GetFlagData(j).CatchFlag) { continue; }

						bool allSameTarget = true;
						for (int i = 0; i < CharacterModelManager.Instance.CharaNowNum; i++)
						{
							if (i == Player2.PLAYER_INDEX) { continue; }
							if (CharacterModelManager.Instance.GetCharaData(i).FlagCatchSuccess) { continue; }

							if (CharacterModelManager.Instance.GetCharaData(i).TargetFlagNum == j) { allSameTarget = false; }
						}

						float Nearest = 10000;
						int NearestChara = 0;

						for (int i = 0; i < CharacterModelManager.Instance.CharaNowNum; i++)
						{
							if (i == Player2.PLAYER_INDEX) { continue; }
							if (CharacterModelManager.Instance.GetCharaData(i).FlagCatchSuccess) { continue; }
							if (!allSameTarget && CharacterModelManager.Instance.GetCharaData(i).TargetFlagNum != j) { continue; }

							Vector3 distanceVector = FlagManager.Instance.GetFlagPos(j) - CharacterModelManager.Instance.GetCharaPos(i);
							float distance = Mathf.Sqrt(distanceVector.x * distanceVector.x + distanceVector.z * distanceVector.z);
							if (distance < Nearest)
							{
								Nearest = distance;
								NearestChara = i;
							}
						}

						CharacterModelManager.Instance.GetCharaData(NearestChara).FlagCatchSuccess = true;
					}
				}

				// 素材の加算処理　スタート
				for (int j = 0; j < CharacterModelManager.Instance.CharaNowNum; j++)
				{
					// フラグ獲得可能になってたら素材加算する
					if (CharacterModelManager.Instance.GetCharaData(j).FlagCatchSuccess)
					{
						// Every character slot with a catch, the player included, gains one point.
						Singleton<Game>.Instance.TournamentCharaPoint[j]++;
					}
				}

				Singleton<BeachGameGUIManager>.Instance.SetResultGUIActive(true);
			}
			else
			{
				Singleton<Fade>.Instance.FadeOutLose(0.5f, this.gameObject, "ResultCompleteFadeOut");
			}
		}
	}

	//仮のクリアボタン
	public void OnGUI()
	{
		// Debug builds only. The button is scaled from a 960×540 layout; at 1920×1080, w = h = 2,
		// giving a 256×128 button at (1120, 240).
		if (Debug.isDebugBuild)
		{
			float w = Screen.width / 960f;
			float h = Screen.height / 540f;

			if (GUI.Button(
				new Rect(
				560 * w,
				120 * h,
				128 * w,
				64 * h),
				"Clear"))
			{
				CharacterModelManager.Instance.GetCharaData(Player2.PLAYER_INDEX).DebugClear();

				Debug.Log("Clearが呼ばれました");
			}
		}
	}

	public int FlagNum
	{
		get
		{
			return mFlagNum;
		}
	}

	/// <summary>
	/// Empty callback whose name is passed to Fade.FadeIn.
	/// </summary>
	private void CompleteFadeIn()
	{
	}

	/// <summary>
	/// After the final fade-out, starts the player's result and the clear production, then fades
	/// back in with "JIN_Win".
	/// </summary>
	private void ResultCompleteFadeOut()
	{
		CharacterModelManager.Instance.GetCharaData(Player2.PLAYER_INDEX).StartResult(true);
		Singleton<GameProductionManager>.Instance.StageClearStart();

		// フェードイン
		Singleton<Fade>.Instance.FadeIn(0.3f, this.gameObject, "CompleteFadeIn", "JIN_Win");
	}

	/// <summary>
	/// Stores the demo camera and deactivates it until Start calls CameraDemoStart on it.
	/// </summary>
	public void RegisterGameDemoCamera(GameDemoCamera gameDemoCamera)
	{
		mGameDemoCamera = gameDemoCamera;
		mGameDemoCamera.SetActive(false);
	}
}
