/*
 * Game is the scene-spanning singleton that holds the save data and the current run's state. Awake
 * keeps only the first instance alive across scene loads, fills empty save data with defaults,
 * then loads stored data over them. Most properties read and write SaveData fields directly, so
 * changes persist only when Save runs, either explicitly or on quit. Scene changes go through
 * Fade, which later calls CompleteFadeOutLoad by name to load the stored scene. Reward ads are set
 * up by SetMissionInfo and RewardShowID, then ended by GetAdReward or CancelAdReward.
 */
using UnityEngine;

//====================================
//	ゲーム全体の状態 (シーンをまたいで保持)
//====================================
public class Game : Singleton<Game>
{
	public enum rewardShowID
	{
		No,
		Stage,
		Retry,
		Training,
	}

	/// <summary>
	/// Awake creates this many slots in each character and stage array of SaveData, so those arrays
	/// must hold at least 16 entries or the loop throws IndexOutOfRangeException.
	/// </summary>
	private const int StageDataNum = 16;

	private SaveData mSaveData;

	private string mNextLoadScene;

	private Mission.CupType mMissionCupType;
	private int mMissionStageNo;

	private bool mIsPause;

	//====================================
	//	今回の実行中の状態
	//====================================
	public int StageNo;
	public Mission.CupType SelectCupType;
	public Mission.CupType OldSelectCup;
	public Mission.CourseRule SelectCourseRule;
	public Mission.CourseLength SelectCourseLength;
	public int RuleGetPoint;
	public bool[] TournamentCharaFlg = new bool[4];
	public int[] TournamentCharaPoint = new int[4];
	public Player2.CharaType[] TournamentCharaType = new Player2.CharaType[4];
	public int[] NPCOldCondition = new int[4] { -1, -1, -1, -1 };
	public Player2.CharaType GameLoadCharaType;
	public int GameNowStageNum;
	public int GameProgression;
	public int FlyingNum;
	public bool IsGame;
	public bool IsGameRetun;
	public string NextSceneName;
	public bool NotGet;
	public bool StageEndFlg;
	public bool StageDemoFlg;
	public bool GameWinFlg;
	public bool OpenCharaFlg;
	public bool OpenStageFlg;
	public int OpenStageNum;
	public int growUpSpeed;
	public int growUpAcceleration;
	public int growUpReflection;
	public bool IsTutorial;
	public bool IsRestartSkip;
	public bool IsRewardRestart;
	public bool IsNotVibration;
	public bool RotationGuiLock;
	public rewardShowID RewardShowID;
	public rewardShowID RewardSuccessID;

	// 自社広告バナーの切り替え
	public int BannerMoreGames = 6;
	public float BannerChangeTime = 10.0f;
	public float BannerTimeCounter;

	void Awake()
	{
		// A second Game, for example one placed in a later scene, removes itself, so the first
		// instance and its loaded data stay in use.
		if (Instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);

		// The defaults are written before Load, so any value that Load does not replace keeps the
		// state set here.
		mSaveData = new SaveData();
		mSaveData.systemData = new SaveData.SystemData();
		mSaveData.playerData = new SaveData.PlayerData();
		mSaveData.starData = new SaveData.StarData();
		for (int i = 0; i < StageDataNum; i++)
		{
			mSaveData.charaData[i] = new SaveData.CharaData();
			mSaveData.standardStageData[i] = new SaveData.StageClearData();
			mSaveData.flagHuntStageData[i] = new SaveData.StageClearData();
			mSaveData.standardStageInfoData[i] = new SaveData.StageClearDataInfo();
			mSaveData.flagHuntStageInfoData[i] = new SaveData.StageClearDataInfo();
		}

		// 初回データ : 各カップの最初のステージと使用キャラは開放済み
		mSaveData.standardStageData[0].IsUnlock = true;
		mSaveData.flagHuntStageData[0].IsUnlock = true;
		// The current character is chosen by the default player data, which is still unloaded
		// here, and serves as the index into charaData.
		mSaveData.charaData[mSaveData.playerData.IsUseCharaType].IsUseOpen = true;

		mSaveData.Load();
	}

	void Start()
	{
		// Start runs after Awake has loaded the save, so the stored volumes reach SoundManager
		// before any scene sound plays.
		Singleton<SoundManager>.Instance.BGMVolume = BGMVolume;
		Singleton<SoundManager>.Instance.SEVolume = SEVolume;
		Singleton<SocialManager>.Instance.LogIn();
	}

	void Update()
	{
		BannerTimeCounter += Time.deltaTime;
		// The counter cycles through BannerMoreGames + 1 slots of BannerChangeTime seconds each;
		// with 6 and 10.0 it wraps to zero after 70 seconds. Readers can derive the current slot
		// from this counter.
		if (BannerTimeCounter >= BannerChangeTime * (BannerMoreGames + 1))
		{
			BannerTimeCounter = 0.0f;
		}
	}

	// 終了時 : プレイヤーが変えた音量などを残す
	void OnApplicationQuit()
	{
		Save();
	}

	public void Save()
	{
		mSaveData.Save();
	}

	public static string GetDocumentPath()
	{
		return Common.GetDocumentPath();
	}

	public static Vector3 GetTouchPosition()
	{
		return Common.GetTouchPosition();
	}

	//====================================
	//	シーン遷移
	//====================================
	public void LoadNextScene(string sceneName)
	{
		// The name is kept in a field because Fade calls CompleteFadeOutLoad later by message
		// name, with no argument.
		mNextLoadScene = sceneName;
		if (Singleton<AdmobAllManager>.Instance.IsNextFadeInterstitial)
		{
			// The flag is cleared before fading, so a pending interstitial is shown on only one
			// transition.
			Singleton<AdmobAllManager>.Instance.IsNextFadeInterstitial = false;
			Singleton<Fade>.Instance.FadeOutInterstitial(Singleton<Fade>.Instance.DefaultFadeTime, this.gameObject, "CompleteFadeOutLoad");
			return;
		}
		Singleton<Fade>.Instance.FadeOut(Singleton<Fade>.Instance.DefaultFadeTime, this.gameObject, "CompleteFadeOutLoad");
	}

	public void LoadNextSceneFlagAds(string sceneName, bool adsFlag, bool loseFlag)
	{
		mNextLoadScene = sceneName;
		// A lose fade takes priority and leaves IsNextFadeInterstitial set, so the interstitial
		// moves to a later transition. adsFlag reaches Fade only in the plain fade at the end.
		if (loseFlag)
		{
			Singleton<Fade>.Instance.FadeOutLose(Singleton<Fade>.Instance.DefaultFadeTime, this.gameObject, "CompleteFadeOutLoad");
			return;
		}
		if (Singleton<AdmobAllManager>.Instance.IsNextFadeInterstitial)
		{
			Singleton<AdmobAllManager>.Instance.IsNextFadeInterstitial = false;
			Singleton<Fade>.Instance.FadeOutInterstitial(Singleton<Fade>.Instance.DefaultFadeTime, this.gameObject, "CompleteFadeOutLoad");
			return;
		}
		Singleton<Fade>.Instance.FadeOut(Singleton<Fade>.Instance.DefaultFadeTime, this.gameObject, "CompleteFadeOutLoad", adsFlag);
	}

	/// <summary>
	/// Fade invokes this method through the string "CompleteFadeOutLoad", so renaming it would
	/// break every scene change.
	/// </summary>
	private void CompleteFadeOutLoad()
	{
		Application.LoadLevel(mNextLoadScene);
	}

	public bool IsPause
	{
		get { return mIsPause; }
		set
		{
			mIsPause = value;
			// A time scale of zero makes Time.deltaTime zero, which also stops the banner counter
			// in Update.
			Time.timeScale = value ? 0.0f : 1.0f;
		}
	}

	//====================================
	//	リワード広告
	//====================================
	public void SetMissionInfo(Mission.CupType cupType, int stageNo)
	{
		// This must be called before a Stage reward succeeds, because GetAdReward unlocks the cup
		// and stage stored here.
		mMissionCupType = cupType;
		mMissionStageNo = stageNo;
	}

	public void GetAdReward()
	{
		// RewardSuccessID records which reward was granted after RewardShowID is reset to No. A
		// Stage reward is saved immediately, a Retry reward restarts the game, and a Training
		// reward is only recorded.
		RewardSuccessID = RewardShowID;
		if (RewardShowID == rewardShowID.Stage)
		{
			SetStageUnlockFlg(mMissionCupType, mMissionStageNo);
			Save();
		}
		else if (RewardShowID == rewardShowID.Retry)
		{
			// 一度だけ : リトライ後の負けではもう出さない (GameProductionManager.StartLoseAnim)
			IsRewardRestart = true;
			Singleton<GameProductionManager>.Instance.RetrySuccess();
		}
		RewardShowID = rewardShowID.No;
	}

	public void CancelAdReward()
	{
		// A cancelled or failed ad clears both IDs, so no reward is granted for it.
		RewardSuccessID = rewardShowID.No;
		RewardShowID = rewardShowID.No;
	}

	//====================================
	//	セーブデータ
	//====================================
	public SaveData.PlayerData PlayerData
	{
		get { return mSaveData.playerData; }
	}

	public bool IsUpgrade
	{
		get { return mSaveData.systemData.IsUpgrade; }
		set { mSaveData.systemData.IsUpgrade = value; }
	}

	public int NextDisplayOwnCompanyAdIndex
	{
		get { return mSaveData.systemData.NextDisplayOwnCompanyAdIndex; }
		set { mSaveData.systemData.NextDisplayOwnCompanyAdIndex = value; }
	}

	public float BGMVolume
	{
		// The volume is stored as an integer percentage. For example, setting 0.754 stores
		// RoundToInt(75.4) = 75, and the getter then returns 0.75. The setter also applies the
		// value to SoundManager immediately.
		get { return mSaveData.systemData.BGMVolume / 100.0f; }
		set
		{
			mSaveData.systemData.BGMVolume = Mathf.RoundToInt(value * 100.0f);
			Singleton<SoundManager>.Instance.BGMVolume = value;
		}
	}

	public float SEVolume
	{
		get { return mSaveData.systemData.SEVolume / 100.0f; }
		set
		{
			mSaveData.systemData.SEVolume = Mathf.RoundToInt(value * 100.0f);
			Singleton<SoundManager>.Instance.SEVolume = value;
		}
	}

	public bool IsTutorialPlayed
	{
		get { return mSaveData.playerData.IsTutorialPlayed; }
		set { mSaveData.playerData.IsTutorialPlayed = value; }
	}

	public bool IsFirstDash
	{
		get { return mSaveData.playerData.IsFirstDash; }
		set { mSaveData.playerData.IsFirstDash = value; }
	}

	public bool IsFirstStartUp
	{
		get { return mSaveData.playerData.IsFirstStartUp; }
		set { mSaveData.playerData.IsFirstStartUp = value; }
	}

	public int IsUseCharaType
	{
		get { return mSaveData.playerData.IsUseCharaType; }
		set { mSaveData.playerData.IsUseCharaType = value; }
	}

	public int IsUseTexType
	{
		get { return mSaveData.playerData.IsUseTexType; }
		set { mSaveData.playerData.IsUseTexType = value; }
	}

	public int[,] IsPowerUpCharacter
	{
		// This returns the array itself, so callers change power-up entries in place and the
		// changes are saved with the rest of the player data.
		get { return mSaveData.playerData.IsPowerUpCharacter; }
	}

	public bool IsVibration
	{
		get { return mSaveData.commonSaveData.IsVibration; }
		set { mSaveData.commonSaveData.IsVibration = value; }
	}

	public SaveData.StageClearDataInfo[] StageInfoDataStandard
	{
		get { return mSaveData.standardStageInfoData; }
	}

	public int GetStageNum(Mission.CupType cupType)
	{
		// The count is the length of the saved array, which may differ from StageDataNum.
		return GetStageData(cupType).Length;
	}

	public bool GetStageUnlockFlg(Mission.CupType cupType, int stageNo)
	{
		// A stageNo outside the array throws IndexOutOfRangeException. The same applies to the
		// other stage accessors below.
		return GetStageData(cupType)[stageNo].IsUnlock;
	}

	public void SetStageUnlockFlg(Mission.CupType cupType, int stageNo)
	{
		GetStageData(cupType)[stageNo].IsUnlock = true;
	}

	public bool GetStageClearFlg(Mission.CupType cupType, int stageNo)
	{
		return GetStageData(cupType)[stageNo].IsClear;
	}

	public void SetStageClearFlg(Mission.CupType cupType, int stageNo)
	{
		GetStageData(cupType)[stageNo].IsClear = true;
	}

	private SaveData.StageClearData[] GetStageData(Mission.CupType cupType)
	{
		// Every cup other than FlagHunt, including any cup added later, uses the standard stage
		// data.
		return cupType == Mission.CupType.FlagHunt ? mSaveData.flagHuntStageData : mSaveData.standardStageData;
	}

	public bool GetCharaUseOpen(Player2.ModelNum model)
	{
		// The model's enum value is used directly as the index into charaData.
		return mSaveData.charaData[(int)model].IsUseOpen;
	}

	public void SetCharaUseOpen(Player2.ModelNum model)
	{
		mSaveData.charaData[(int)model].IsUseOpen = true;
	}

	public int GetCharaUseOpenNum()
	{
		int openNum = 0;
		// The count covers the whole charaData array, not just the first StageDataNum slots.
		foreach (SaveData.CharaData chara in mSaveData.charaData)
		{
			if (chara.IsUseOpen) openNum++;
		}
		return openNum;
	}

	//====================================
	//	星 (コースで取ったフラッグの数)
	//====================================
	public int GetStarStandard()
	{
		return mSaveData.starData.GetStarStandard;
	}

	public void ReSetStarStandard()
	{
		mSaveData.starData.GetStarStandard = 0;
	}

	public void UpdateStar()
	{
		// A star is added only when the player's character caught the flag, and the count stops at
		// 3. ReSetStarStandard sets it back to 0.
		if (Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).FlagCatchSuccess && mSaveData.starData.GetStarStandard < 3)
		{
			mSaveData.starData.GetStarStandard++;
		}
	}

	//====================================
	//	その他
	//====================================
	public void UpdateAchievement()
	{
		// The stage number is padded to two digits: 3 gives "Stage03" and 12 gives "Stage12".
		Singleton<SocialManager>.Instance.ReportAchievement("Stage" + StageNo.ToString("D2"));
	}

	public void VibrationActive(long milliseconds)
	{
		// Only the saved IsVibration setting is checked here; the IsNotVibration field is not
		// consulted.
		if (IsVibration)
		{
			HandheldUtil.Instance.Vibrate(milliseconds);
		}
	}
}
