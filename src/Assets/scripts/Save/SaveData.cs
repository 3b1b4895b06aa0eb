/*
 * Holds the game's saved state and writes it as seven binary files under Game.GetDocumentPath(),
 * one file per data group. Save and Load handle the groups in the same fixed order. Each file
 * starts with an 8-byte double header, followed by the group's fields: a nested class's Save
 * writes them and its Load reads them back in exactly the same sequence. The files carry no field
 * names, so any reordering, added field or size change in one Save must be matched in its Load. A
 * Load whose file does not exist yet writes the current in-memory values instead of reading, so
 * those values stay as they were.
 */
using UnityEngine;

[System.Serializable]
public class SaveData{

	/// <summary>
	/// Each name is joined straight onto Game.GetDocumentPath() by string concatenation, with no
	/// separator added.
	/// </summary>
	private const string SystemDataName = "system.dat";
	private const string PlayerDataName = "player.dat";
	private const string CharaDataName = "chara.dat";
	private const string StageDataName = "stage.dat";
	private const string StageInfoDataName = "stageInfo.dat";
	private const string StarDataName = "star.dat";
	private const string CommonSaveDataName = "common.dat";

	/// <summary>
	/// One count is shared by every per-entry array and by the loops in the file routines. The
	/// files store no count, so changing it changes every file's layout and files written before no
	/// longer line up.
	/// </summary>
	private const int StageDataNum = 16;
	
	public SystemData systemData;
	public PlayerData playerData;
	public SaveData.StarData starData;          // 星

	/// <summary>
	/// The slots are allocated here, but their elements start as null. Save and Load call methods
	/// on each of the 16 elements, so every slot must hold an object before either runs.
	/// </summary>
	public CharaData[] charaData = new CharaData[StageDataNum];
	/// <summary>
	/// Standard and flag-hunt entries with the same index are stored next to each other in
	/// stage.dat and stageInfo.dat, not as two separate blocks.
	/// </summary>
	public StageClearData[] standardStageData = new StageClearData[StageDataNum];
	public StageClearData[] flagHuntStageData = new StageClearData[StageDataNum];
	public StageClearDataInfo[] standardStageInfoData = new StageClearDataInfo[StageDataNum];
	public StageClearDataInfo[] flagHuntStageInfoData = new StageClearDataInfo[StageDataNum];

	public CommonSaveData commonSaveData = new CommonSaveData();

	/// <summary>
	/// Each group has its own file, so the order of these calls only sets the order in which the
	/// files are written.
	/// </summary>
	public void Save(){
		SaveSystemData();
		SavePlayerData();
		SaveCharaData();
		SaveStageData();
		SaveStageInfoData();
		SaveStarData();
		SaveCommonData();
	}

	/// <summary>
	/// Reads each group into the existing objects, so systemData, playerData and starData must
	/// already be assigned. After reading, the tutorial flag is forced to true whatever the file
	/// held, so the next Save writes true back.
	/// </summary>
	public void Load(){
		LoadSystemData();
		LoadPlayerData();
		LoadCharaData();
		LoadStageData();
		LoadStageInfoData();
		LoadStarData();
		LoadCommonData();
		playerData.IsTutorialPlayed = true;//チュートリアル起動無し
		
	}
	
	/// <summary>
	/// Replaces systemData with a fresh object: both volumes at 100, isUpgrade false, and the ad
	/// index set to 0 explicitly.
	/// </summary>
	private void MakeInitialSystemData(){
		systemData = new SystemData();
		systemData.NextDisplayOwnCompanyAdIndex = 0;
	}
	private void SaveSystemData(){
		
		string path = Game.GetDocumentPath() + SaveData.SystemDataName;
		// system.dat is 21 bytes: 8 for the header, 4 + 4 for the two volumes, 1 for the upgrade
		// bool and 4 for the ad index.
		using(System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate,System.IO.FileAccess.Write)){
			using( System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fs)){
				// Writes the double constant as 8 bytes, which the matching Load reads back with
				// ReadDouble before any field.
				writer.Write(SystemData.Version);
				systemData.Save(writer);
			}
		}
	}
	private void LoadSystemData(){
		
		string path = Game.GetDocumentPath() + SaveData.SystemDataName;
		// When the file is missing, the current in-memory values are written out as the first copy
		// of the file and nothing is read.
		if (!System.IO.File.Exists(path)){
			SaveSystemData();
			Debug.Log("new system data created.");
			return;
		}
		using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open,System.IO.FileAccess.Read)){
			using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fs)){
				double version = reader.ReadDouble();
				// A mismatch is only logged; the fields are still read with the current layout.
				if (version != SystemData.Version){ Debug.Log("system data version is different.");}
				systemData.Load(reader);
			}
		}
	}
	private void SavePlayerData(){
		
		string path = Game.GetDocumentPath() + SaveData.PlayerDataName;
		// player.dat holds 211 bytes: 8 for the header, 3 one-byte bools, 2 ints (8 bytes), then
		// 48 ints (192 bytes) for the power-up table.
		using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write)){
			using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fs)){
				writer.Write(PlayerData.Version);
				playerData.Save(writer);
			}
		}
	}
	private void LoadPlayerData(){
		
		string path = Game.GetDocumentPath() + SaveData.PlayerDataName;
		if (!System.IO.File.Exists(path)){
			SavePlayerData();
			Debug.Log("new player data created.");
			return;
		}
		using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read)){
			using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fs)){
				double version = reader.ReadDouble();
          			// The header value read here is passed on to PlayerData.Load together with the
          			// reader.
          			playerData.Load(version,reader);
			}
		}
	}
	private void SaveCharaData(){

		string path = Game.GetDocumentPath() + SaveData.CharaDataName;
		using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write)){
			using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fs)){

				// chara.dat is 8 + 16 × 8 = 136 bytes; each entry takes 1 byte for the open flag,
				// 3 for the costume flags and 4 for the level.
				writer.Write(CharaData.Version);

				for(int i=0;i<StageDataNum;i++)
				{
					charaData[i].Save(writer);
				}
			}
		}
	}
	private void LoadCharaData(){
		
		string path = Game.GetDocumentPath() + SaveData.CharaDataName;
		if (!System.IO.File.Exists(path)){
			SaveCharaData();
			Debug.Log("new chara data created.");
			return;
		}
		using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read)){
			using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fs)){
				// The header is read only to move past its 8 bytes; no comparison is made for this
				// file.
				double version = reader.ReadDouble();

				for(int i=0;i<StageDataNum;i++)
				{
					charaData[i].Load(reader);
				}
			}
		}
	}
	private void SaveStageData(){
		
		string path = Game.GetDocumentPath() + SaveData.StageDataName;
		using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write)){
			using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fs)){
				
				// Entries are written as standard[i] then flagHunt[i] for i = 0..15, each 2 bytes,
				// giving 8 + 64 = 72 bytes. For example, flagHunt[3] starts at byte 8 + (3 × 2 +
				// 1) × 2 = 22.
				writer.Write(StageClearData.Version);

				for(int i=0;i<StageDataNum;i++)
				{
					standardStageData[i].Save(writer);
					flagHuntStageData[i].Save(writer);
				}
			}
		}
	}
	private void LoadStageData(){
		
		string path = Game.GetDocumentPath() + SaveData.StageDataName;
		if (!System.IO.File.Exists(path)){
			SaveStageData();
			Debug.Log("new stage data created.");
			return;
		}
		using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read)){
			using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fs)){
				double version = reader.ReadDouble();
				if (version != StageClearData.Version){ Debug.Log("stage clear data version is different.");}

				for(int i=0;i<StageDataNum;i++)
				{
					// Must read in the same interleaved order that SaveStageData writes: standard
					// before flag-hunt for each index.
					standardStageData[i].Load(reader);
					flagHuntStageData[i].Load(reader);
				}
			}
		}
	}
	private void SaveStageInfoData(){
		
		string path = Game.GetDocumentPath() + SaveData.StageInfoDataName;
		using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write)){
			using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fs)){
				
				// Each StageClearDataInfo takes 48 bytes (four 4-byte values, seven weekly ints
				// and one more int), so the file is 8 + 32 × 48 = 1544 bytes.
				writer.Write(StageClearDataInfo.Version);

				for(int i=0;i<StageDataNum;i++)
				{
					standardStageInfoData[i].Save(writer);
					flagHuntStageInfoData[i].Save(writer);
				}
			}
		}
	}
	private void LoadStageInfoData(){
		
		string path = Game.GetDocumentPath() + SaveData.StageInfoDataName;
		if (!System.IO.File.Exists(path)){
			SaveStageInfoData();
			Debug.Log("new stage data created.");
			return;
		}
		using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read)){
			using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fs)){
				double version = reader.ReadDouble();
				if (version != StageClearDataInfo.Version){ Debug.Log("stage clear data version is different.");}

				for(int i=0;i<StageDataNum;i++)
				{
					standardStageInfoData[i].Load(reader);
					flagHuntStageInfoData[i].Load(reader);
				}
			}
		}
	}
	private void SaveStarData(){
		
		string path = Game.GetDocumentPath() + SaveData.StarDataName;
		using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write)){
			using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fs)){
				
				// star.dat is 16 bytes: the header, then the two star counts.
				writer.Write(StarData.Version);
				starData.Save(writer);
			}
		}
	}
	private void LoadStarData(){
		
		string path = Game.GetDocumentPath() + SaveData.StarDataName;
		if (!System.IO.File.Exists(path)){
			SaveStarData();
			Debug.Log("new star data created.");
			return;
		}
		using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read)){
			using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fs)){
				// The header is read only to skip it; no comparison is made.
				double version = reader.ReadDouble();
				starData.Load(reader);
			}
		}
	}
	private void SaveCommonData(){
		
		string path = Game.GetDocumentPath() + SaveData.CommonSaveDataName;
		using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write)){
			using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fs)){
				// The header here is a literal zero, not a class constant; CommonSaveData keeps
				// its own Version as a separate int inside the payload.
				writer.Write(0d);
				commonSaveData.Save(writer);
			}
		}
	}
	private void LoadCommonData(){
		
		string path = Game.GetDocumentPath() + SaveData.CommonSaveDataName;
		if (!System.IO.File.Exists(path)){
			SaveCommonData();
			Debug.Log("new Common data created.");
			return;
		}
		using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read)){
			using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fs)){
				double version = reader.ReadDouble();
				// Only skips the header; the stored m_Version is restored by CommonSaveData.Load,
				// whatever this header value is.
				commonSaveData.Load(reader);
			}
		}
	}
			
	
	/// <summary>
	/// Save and Load use the order volumes, upgrade flag, ad index, which differs from the order
	/// the fields are declared.
	/// </summary>
	[System.Serializable]
	public class SystemData{
		/// <summary>
		/// Written as the header of system.dat and compared on load; with 0 on both sides, a file
		/// written by this code always matches.
		/// </summary>
		public const double Version = 0;
		[SerializeField]
		private bool isUpgrade = false;
		[SerializeField]
		private int nextDisplayOwnCompanyAdIndex;
		[SerializeField]
		private int bgmVolume=100;
		[SerializeField]
		private int seVolume=100;
		public SystemData (){}

		public int NextDisplayOwnCompanyAdIndex
		{
			get{ return nextDisplayOwnCompanyAdIndex ;}
			set{ nextDisplayOwnCompanyAdIndex = value; } 
		}

		public int BGMVolume
		{
			get{ return bgmVolume ;}
			set{ bgmVolume = value; } 
		}

		public int SEVolume
		{
			get{ return seVolume ;}
			set{ seVolume = value; } 
		}

		public bool IsUpgrade
		{
			get{ return isUpgrade ;}
			set{ isUpgrade = value; } 
		}

		public void Save(System.IO.BinaryWriter writer){
			writer.Write(bgmVolume);
			writer.Write(seVolume);
			writer.Write(isUpgrade);
			writer.Write(nextDisplayOwnCompanyAdIndex);
		}
		public void Load(System.IO.BinaryReader reader){
			bgmVolume = reader.ReadInt32();
			seVolume = reader.ReadInt32();
			isUpgrade = reader.ReadBoolean();
			nextDisplayOwnCompanyAdIndex = reader.ReadInt32();
		}
	}

	/// <summary>
	/// Holds player flags, the selected type indices and a 3 × 16 power-up table.
	/// </summary>
	[System.Serializable]
	public class PlayerData{
		public const double Version = 0;
		[SerializeField]
		private bool isTutorialPlayed=false;
		[SerializeField]
		private bool isFirstDash=false;
		[SerializeField]
		private bool isFirstStartUp=false;

		[SerializeField]
		private int isUseCharaType=0;

		// [Tex版専用] 0:オレンジ　1:パープル　2:ブラック
		[SerializeField]
		private int isUseTexType=0;

		[SerializeField]
		private bool[] isPossibleCharacter = new bool[StageDataNum];

		/// <summary>
		/// First index 0..2, second 0..15. It is written with the first index as the outer loop, so
		/// element [z,i] is int number z × 16 + i after the five scalar values; for example, [1,3]
		/// is number 19, at byte 8 + 11 + 19 × 4 = 95 of player.dat.
		/// </summary>
		[SerializeField]
		private int[,] isPowerUpCharacter = new int[3,StageDataNum];

		public PlayerData(){}

		public bool IsTutorialPlayed
		{
			get{ return isTutorialPlayed ;}
			set{ isTutorialPlayed = value; } 
		}
		public bool IsFirstDash
		{
			get{ return isFirstDash ;}
			set{ isFirstDash = value; } 
		}
		public bool IsFirstStartUp
		{
			get{ return isFirstStartUp ;}
			set{ isFirstStartUp = value; } 
		}
		public int IsUseCharaType
		{
			get{ return isUseCharaType ;}
			set{ isUseCharaType = value; } 
		}
		// [Tex版専用] 0:オレンジ　1:パープル　2:ブラック
		public int IsUseTexType
		{
			get{ return isUseTexType ;}
			set{ isUseTexType = value; } 
		}
		public bool[] IsPossibleCharacter
		{
			get{ return isPossibleCharacter ;}
			set{ isPossibleCharacter = value; } 
		}
		public int[,] IsPowerUpCharacter
		{
			get{ return isPowerUpCharacter ;}
			set{ isPowerUpCharacter = value; } 
		}

		/// <summary>
		/// The order here is start-up, dash, tutorial, chara type, tex type, then the table; Load
		/// reads in the same order.
		/// </summary>
		public void Save(System.IO.BinaryWriter writer){
			writer.Write(isFirstStartUp);
			writer.Write(isFirstDash);
			writer.Write(isTutorialPlayed);
			writer.Write(isUseCharaType);
			
			writer.Write(isUseTexType);

			for(int z=0;z<3;z++)
			{
				for(int i=0;i<StageDataNum;i++)
				{
					writer.Write(isPowerUpCharacter[z,i]);
				}
			}
		}
		/// <summary>
		/// Reads into the existing table, so its 3 × 16 shape must match the one that was written.
		/// </summary>
		public void Load(double version, System.IO.BinaryReader reader){
			isFirstStartUp = reader.ReadBoolean();
			isFirstDash = reader.ReadBoolean();
			isTutorialPlayed = reader.ReadBoolean();
			IsUseCharaType = reader.ReadInt32();
			
			isUseTexType = reader.ReadInt32();

			for(int z=0;z<3;z++)
			{
				for(int i=0;i<StageDataNum;i++)
				{
					isPowerUpCharacter[z,i] = reader.ReadInt32();
				}
			}
		}
	}

	/// <summary>
	/// Holds one character slot's state; charaData has one instance per index.
	/// </summary>
	[System.Serializable]
	public class CharaData{
		public const double Version = 0;
		[SerializeField]
		private bool isUseOpen=false;
		[SerializeField]
		private bool[] charaCosplay = new bool[3];

		[SerializeField]
		private int charaLv=1;
	
		public CharaData(){}
		public bool IsUseOpen
		{
			get{ return isUseOpen ;}
			set{ isUseOpen = value; } 
		}
		/// <summary>
		/// The index must be 0..2, the size of the costume array; any other value throws
		/// IndexOutOfRangeException.
		/// </summary>
		public bool GetCharaCosplay(int i)
		{
			return charaCosplay[i];
		}
		public int CharaLv
		{
			get{ return charaLv ;}
			set{ charaLv = value; } 
		}

		public void Save(System.IO.BinaryWriter writer){
			writer.Write(isUseOpen);
			// The costume loop is fixed at 3, matching the array created by the field initializer.
			for(int i=0;i<3;i++)
				writer.Write(charaCosplay[i]);
			writer.Write(charaLv);
		}
		public void Load( System.IO.BinaryReader reader){
			isUseOpen = reader.ReadBoolean();
			for(int i=0;i<3;i++)
				charaCosplay[i] = reader.ReadBoolean();
			charaLv = reader.ReadInt32();
		}
	}

	/// <summary>
	/// Two flags per stage, taking 2 bytes on disk.
	/// </summary>
	[System.Serializable]
	public class StageClearData{
		public const double Version = 0;
		[SerializeField]
		private bool isUnlock=false;
		[SerializeField]
		private bool isClear=false;
		
		public StageClearData(){}
		
		public bool IsUnlock
		{
			get{ return isUnlock ;}
			set{ isUnlock = value; } 
		}
		public bool IsClear
		{
			get{ return isClear ;}
			set{ isClear = value; } 
		}
		
		public void Save(System.IO.BinaryWriter writer){
			writer.Write(isUnlock);
			writer.Write(isClear);
		}
		public void Load( System.IO.BinaryReader reader){
			isUnlock = reader.ReadBoolean();
			isClear = reader.ReadBoolean();
		}
	}

	/// <summary>
	/// Stores per-stage results; on a new object both times start at -1 and are saved as they are.
	/// </summary>
	[System.Serializable]
	public class StageClearDataInfo{
		public const double Version = 0;
		
		[SerializeField]
		private int  isClearFlagNum = 0;
		[SerializeField]
		private float isClearTime=-1;
		[SerializeField]
		private float isStandUpTime=-1;

		[SerializeField]
		private int  isRankingPoint = 0;	// ランキングポイント

		[SerializeField]
		private int[] isRankingWeeklyPoint = new int[7];	// ウィークリーポイント

		[SerializeField]
		private int  isExtraPoint = 0;	// ボーナス獲得ポイント

		public StageClearDataInfo(){}
		public int IsClearFlagNum
		{
			get{ return isClearFlagNum ;}
			set{ isClearFlagNum = value; }
		}
		public float IsClearTime
		{
			get{ return isClearTime ;}
			set{ isClearTime = value; } 
		}
		public float IsStandUpTime
		{
			get{ return isStandUpTime ;}
			set{ isStandUpTime = value; } 
		}
		public int IsRankingPoint
		{
			get{ return isRankingPoint ;}
			set{ isRankingPoint = value; } 
		}
		public int[] IsRankingWeeklyPoint
		{
			get{ return isRankingWeeklyPoint ;}
			set{ isRankingWeeklyPoint = value; } 
		}
		public int IsExtraPoint
		{
			get{ return isExtraPoint ;}
			set{ isExtraPoint = value; } 
		}

		public void Save(System.IO.BinaryWriter writer){
			writer.Write(isClearFlagNum);
			writer.Write(isClearTime);
			writer.Write(isStandUpTime);
			writer.Write(isRankingPoint);
			// The loop bound comes from the array's current length, 7 by default. Replacing the
			// array through the setter with one of another length changes how many ints are
			// written, and Load reads as many as the array it holds, so both lengths must agree.
			for (int i= 0; i< isRankingWeeklyPoint.Length; ++i )
			{
				writer.Write(isRankingWeeklyPoint[i]);
			}
			// Writes through the property, which gives the same value as the field because the
			// accessor is plain.
			writer.Write(IsExtraPoint);
		}
		public void Load( System.IO.BinaryReader reader){
			isClearFlagNum = reader.ReadInt32();
			isClearTime = reader.ReadSingle();
			isStandUpTime = reader.ReadSingle();
			isRankingPoint = reader.ReadInt32();
			for (int i= 0; i < isRankingWeeklyPoint.Length; ++i )
			{
				isRankingWeeklyPoint[i] = reader.ReadInt32();
			}
			IsExtraPoint = reader.ReadInt32();
		}
	}

	// 星データ
	[System.Serializable]
	public class StarData{
		/// <summary>
		/// The header of star.dat; it is read back but not compared.
		/// </summary>
		public const double Version = 0;
		[SerializeField]
		private int getStar = 0;			// 通常
		[SerializeField]
		private int getStarHunt = 0;		// フラックハント

		public StarData(){}

		public int GetStarStandard
		{
			get{ return getStar ;}
			set{ getStar = value; } 
		}

		public int GetStarHunt
		{
			get{ return getStarHunt ;}
			set{ getStarHunt = value; } 
		}

		public void Save(System.IO.BinaryWriter writer){
			writer.Write(getStar);
			writer.Write(getStarHunt);
		}
		public void Load( System.IO.BinaryReader reader){
			getStar = reader.ReadInt32();
			getStarHunt = reader.ReadInt32();
		}
	}


	// 共通データ
	[System.Serializable]
	public class CommonSaveData{
		[Header("バイブレーションするかどうか")]
		[SerializeField]
		private bool isVibration= true;

		[Header("アプリをロックする")]
		[SerializeField]
		private bool isLockApply = false;

		[Header("不正なDataかどうか")]
		[SerializeField]
		private bool isErrorXXX = false;

		[Header("その他1")]
		[SerializeField]
		private bool isExtra1 = false;

		[Header("その他2")]
		[SerializeField]
		private bool isExtra2 = false;

		[Header("バージョン情報")]
		[SerializeField]
		private int m_Version = 0;

		[Header("現在の場所を記録する(数値)")]
		[SerializeField]
			private int m_Location_Num = 0;

		[Header("現在の場所を記録する(文字)")]
		[SerializeField]
			private string m_Location = "";


		/// <summary>
		/// Sets vibration to true, the same value as its initializer; the other fields keep their
		/// initializers.
		/// </summary>
		public CommonSaveData()
		{
			isVibration = true;
		}
		
		public bool IsVibration
		{
			get{ return isVibration ;}
			set{ isVibration = value; } 
		}

		/// <summary>
		/// Exposes m_Version, an int stored inside common.dat's payload; the header written by
		/// SaveCommonData is 0 whatever this holds.
		/// </summary>
		public int Version
		{
			get{ return m_Version ;}
			set{ m_Version = value; } 
		}
		
		/// <summary>
		/// Layout: five 1-byte bools, two 4-byte ints, then the string with a length prefix. With
		/// m_Location empty, the payload is 5 + 8 + 1 = 14 bytes, or 22 with the header.
		/// </summary>
		public void Save(System.IO.BinaryWriter writer){
			writer.Write(isVibration);
			writer.Write(isLockApply);
			writer.Write(isErrorXXX);
			writer.Write(isExtra1);
			writer.Write(isExtra2);
			writer.Write(m_Version);
			writer.Write(m_Location_Num);
			writer.Write(m_Location);
		}
		public void Load( System.IO.BinaryReader reader){
			isVibration = reader.ReadBoolean();
			isLockApply = reader.ReadBoolean();
			isErrorXXX = reader.ReadBoolean();
			isExtra1 = reader.ReadBoolean();
			isExtra2 = reader.ReadBoolean();
			m_Version = reader.ReadInt32();
			m_Location_Num = reader.ReadInt32();
			// ReadString expects the length-prefixed form that BinaryWriter.Write(string)
			// produces, so the string must stay last, or be moved in both methods together.
			m_Location = reader.ReadString();
		}
	}
}
