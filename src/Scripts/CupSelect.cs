/*
 * Drives a course-selection panel. CupSelectOpen sets up the cup and the player's character, then
 * the arrow buttons, AddPage and UpdatePage move a level index that wraps within the open level
 * count. Each refresh loads that level's MissionExcelData and sets lock, entry, title, difficulty,
 * clear and opponent sprites on child objects found by name, writing the index back to
 * Game.StageNo. Update re-runs UpdatePage every frame with the stored index, so the panel keeps
 * matching mNowSelectLv. GameStart copies the loaded level data into the Game singleton and loads
 * the level's scene, but only when the level is unlocked.
 */
using UnityEngine;

public class CupSelect : MonoBehaviour
{
	/// <summary>
	/// Told to Change each time this object is enabled.
	/// </summary>
	[SerializeField] private OwnCompanyAdsCirculation m_OwnCompanyAdsCirculation;
	/// <summary>
	/// Given the zero-based level index so it can load that course's description text.
	/// </summary>
	[SerializeField] private AutoTextSetter AutoTextCourseDec;
	[SerializeField] private RotationGUI[] rotationGui;
	[SerializeField] private RotationSelector rotationSelector;
	/// <summary>
	/// Slot 0 shows the player's character; slots 1 to 3 show up to three opponents taken from the
	/// level data.
	/// </summary>
	[SerializeField] public GameObject[] CharaImage = new GameObject[4];

	/// <summary>
	/// Cup chosen when the panel opens, used for the unlock and clear lookups; mNewCupType instead
	/// comes from each level's data and decides which sprites and scene are used.
	/// </summary>
	private Mission.CupType	mCupType;
	private Mission.CupType	mNewCupType;
	/// <summary>
	/// Zero-based level index, kept within 0 to mOpenLvNum-1 by AddPage and UpdatePage.
	/// </summary>
	private int					mNowSelectLv;
	private int					mNowBannerType;
	/// <summary>
	/// Number of selectable levels; it starts at 1, so until CupSelectOpen raises it, every index
	/// wraps to 0.
	/// </summary>
	private int					mOpenLvNum = 1;
	/// <summary>
	/// Data of the most recently refreshed level; GameStart reads it, so a refresh must run before
	/// a start.
	/// </summary>
	private MissionExcelData	mData;

	/// <summary>
	/// In debug builds, shows every level as unlocked and lets GameStart skip the unlock check.
	/// </summary>
	private bool	mDebugOpenStage;

	void	Awake()
	{
		this.mDebugOpenStage = false;
	}

	void	OnDisable()
	{
	}

	// Use this for initialization
	void Start ()
	{
		//////// バナー関連を初期化 自社広告関係取得 ///////////
		mNowBannerType = (int)(Singleton<Game>.Instance.BannerTimeCounter / Singleton<Game>.Instance.BannerChangeTime);

		// mNowBannerType is the elapsed banner time divided by the change interval, truncated: a
		// counter of 25 with an interval of 10 gives slot 2. The branch runs only when that slot
		// is not the more-games slot.
		if (mNowBannerType != Singleton<Game>.Instance.BannerMoreGames)		// 他社広告じゃないなら
		{
			int[] adsNumChange = { 14, 11, 10, 9, 8, 7, 1, 3, 0, 6, 5, 12, 4 };

			string	countryStr;

			// A Japanese system language selects the _jp suffix; every other language falls back
			// to _en.
			switch( Application.systemLanguage )
			{				
				case SystemLanguage.Japanese:
				countryStr = @"_jp";
				break;
				
				default:
				countryStr = @"_en";
				break;
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Re-applies the whole page every frame from the stored index, so a sprite set elsewhere
		// is replaced by UpdatePage's result on the next frame.
		UpdatePage( this.mNowSelectLv );
	}

	void	OnEnable()
	{
		// Runs on every enable, not only the first.
		m_OwnCompanyAdsCirculation.Change();
	}

	void OnGUI()
	{
		// Scale factors against a 960x540 layout: on a 1920x1080 screen both are 2, so the debug
		// button becomes 256x128 at y=160.
		float	width = Screen.width / 960.0f;
		float	height = Screen.height / 540.0f;

		if( Debug.isDebugBuild == true )
		{
			// A single button slot toggles debug unlocking; AddPage(0) then refreshes the lock and
			// entry state without moving the index.
			if( this.mDebugOpenStage == false )
			{
				if (GUI.Button(new Rect(0.0f * width, 80.0f * height,
										128.0f * width, 64.0f * height), "OpenStage") == true)
				{
					this.mDebugOpenStage = true;
					this.AddPage( 0 );
					Debug.Log("MapOpenが呼ばれました");
				}
			}

			if( this.mDebugOpenStage == true )
			{
				if (GUI.Button(new Rect(0.0f * width, 80.0f * height,
										128.0f * width, 64.0f * height), "CloseStage") == true)
				{
					this.mDebugOpenStage = false;
					this.AddPage( 0 );
					Debug.Log("MapCloseが呼ばれました");
				}
			}
		}
	}

	public void	CupSelectOpen()
	{
		// Starts from the level stored in Game, so reopening the panel returns to the last viewed
		// level.
		this.mNowSelectLv = Singleton<Game>.Instance.StageNo;

		this.mCupType = Mission.CupType.Standard;	

		Singleton<Game>.Instance.OldSelectCup = this.mCupType;

		string	cupName = string.Empty;

		// With the Standard value set just above, 16 levels open and the cup sprite is
		// cosel_lv_st; FlagHunt would open 8.
		if( this.mCupType == Mission.CupType.Standard )
		{
			cupName = "st";
			this.mOpenLvNum = 16;
		}
		else if( this.mCupType == Mission.CupType.FlagHunt )
		{
			cupName = "flaghunt";
			this.mOpenLvNum = 8;
		}

		// カップ名を表示
		tk2dSprite	cupSprite = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "CupType" ).gameObject.GetComponent( "tk2dSprite" );
		cupSprite.spriteId = cupSprite.GetSpriteIdByName( "cosel_lv_" + cupName );

		// キャラ画像、キャラ名を選択したキャラになるように変更
		tk2dSprite	mycharasprite = ( tk2dSprite )this.CharaImage[0].gameObject.GetComponent( typeof (tk2dSprite) );
		// The character type is padded to two digits: type 3 gives cosel_pc_03.
		mycharasprite.spriteId = mycharasprite.GetSpriteIdByName( "cosel_pc_" + Singleton<Game>.Instance.IsUseCharaType.ToString("D2") );

		tk2dSprite	mycharanamesprite = ( tk2dSprite )this.CharaImage[0].gameObject.transform.Find( "Name" ).gameObject.GetComponent( "tk2dSprite" );
		string spName = "cosel_name_pc_" + Singleton<Game>.Instance.IsUseCharaType.ToString("D2");
		// Languages other than Japanese use the _en name variant.
		if( Application.systemLanguage != SystemLanguage.Japanese )
		{
			spName += "_en";
		}
		mycharanamesprite.spriteId = mycharanamesprite.GetSpriteIdByName( spName );

		// A zero step clamps the index to the new level count, refreshes the page and writes the
		// index back to StageNo.
		this.AddPage( 0 );

		// チュートリアルをまだ見ていない
		if( Singleton<Game>.Instance.IsTutorialPlayed == false )
		{
			// Runs after AddPage(0), which may have just enabled the entry button; the tutorial
			// window hides it until CloseTutorialWindow restores it.
			this.transform.Find( "Tutorial" ).gameObject.SetActive( true );
			this.transform.Find( "Window" ).transform.Find( "EntryButton" ).gameObject.SetActive( false );
		}

		// チュートリアルを見終わってる
		if( Singleton<Game>.Instance.IsTutorialPlayed == true )
		{
			// Once the tutorial is done, the rotation selector opens at 0; otherwise the panel
			// itself is activated so the tutorial can show.
			this.rotationSelector.Open( 0 );
		}
		else
		{
			this.gameObject.SetActive( true );
		}
	}

	public void	ArrowButtonLeft()
	{
		this.AddPage(-1);
	}

	public void	ArrowButtonRight()
	{
		this.AddPage(1);
	}

	public void	OpenNewPage( int selectLv )
	{
		// While the rotation GUI is locked, page requests are ignored.
		if( Singleton<Game>.Instance.RotationGuiLock == true )
		{
			return;
		}

		// 1回画面閉じて、開きなおし、選んだ時間ぶん回す
		CupSelectOpen();
		// CupSelectOpen has just reset the index to StageNo; this call then jumps to selectLv,
		// wrapping it into range.
		UpdatePage( selectLv );
	}

	public void	AddPage(int add)
	{
		// Wraps in both directions: with 16 levels, 15 + 1 becomes 0 and 0 - 1 becomes 15.
		mNowSelectLv += add;

		if (mNowSelectLv < 0)
		{
			mNowSelectLv = (mOpenLvNum - 1);
		}
		else if (mNowSelectLv >= mOpenLvNum)
		{
			mNowSelectLv = 0;
		}
			
		// The arrows hide at the first and last level, but AddPage itself still wraps if it is
		// called there.
		this.transform.Find("LeftButton").gameObject.SetActive(mNowSelectLv != 0);
		this.transform.Find("RightButton").gameObject.SetActive(mNowSelectLv != mOpenLvNum - 1);

		// GUIカメラを取得
		GameObject			guiCameraGameObject = GameObject.Find("GUICamera");
		tk2dCamera			guiCamera = guiCameraGameObject.GetComponent<tk2dCamera>();
		float				scaleX = guiCamera.TargetResolution.x / guiCamera.NativeResolution.x;
		float				scaleY = guiCamera.TargetResolution.y / guiCamera.NativeResolution.y;
		
		Debug.Log("Screen width " + Screen.width + " height " + Screen.height);
		
		// Until the tutorial has been played, there is no way back from this panel.
		if (Singleton<Game>.Instance.IsTutorialPlayed == false)
		{
			this.transform.Find("BackButton").gameObject.SetActive(false);
		}
		
		// The lock overlay and the entry button are mutually exclusive, based on the opened cup's
		// unlock flag for this index.
		if (Singleton<Game>.Instance.GetStageUnlockFlg(mCupType ,mNowSelectLv))
		{
			this.transform.Find("Window").transform.Find("Lock").gameObject.SetActive(false);
			this.transform.Find("Window").transform.Find("EntryButton").gameObject.SetActive(true);
		}
		else
		{
			this.transform.Find("Window").transform.Find("Lock").gameObject.SetActive(true);
			this.transform.Find("Window").transform.Find("EntryButton").gameObject.SetActive(false);
		}
		
		// The debug override runs after the real unlock check so that it wins.
		if (Debug.isDebugBuild)
		{
			if (this.mDebugOpenStage == true)
			{
				this.transform.Find("Window").transform.Find("Lock").gameObject.SetActive(false);
				this.transform.Find("Window").transform.Find("EntryButton").gameObject.SetActive(true);
			}
		}

		// 現在のコースレベルを保存
		Singleton<Game>.Instance.StageNo = mNowSelectLv;

		// データ取得
		this.mData = Resources.Load<MissionExcelData>( "Data/Mission/Standard" + this.mNowSelectLv.ToString("D2") );	
		this.mNewCupType = this.mData.courseCup;	

		// カップ名のスプライト
		tk2dSprite	cupSprite = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "CupType" ).gameObject.GetComponent( typeof( tk2dSprite ) );
		if( this.mData.courseCup == Mission.CupType.Standard )
		{
			cupSprite.spriteId = cupSprite.GetSpriteIdByName( "cosel_lv_st" );
		}
		else
		{
			cupSprite.spriteId = cupSprite.GetSpriteIdByName( "cosel_lv_flaghunt" );
		}

		// レベル名
		tk2dSprite	cuplvsprite = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "CupLvNum" ).gameObject.GetComponent( typeof( tk2dSprite ) );
		// The displayed level number is 1-based: index 0 shows num_d_01.
		cuplvsprite.spriteId = cuplvsprite.GetSpriteIdByName( "num_d_" + ( ( this.mNowSelectLv + 1 ).ToString("D2") ) );

		// コースのマンガ名
		// メーター
		if( this.mData.courseCup == Mission.CupType.Standard )
		{
			this.transform.Find( "Window" ).transform.Find( "Title_meter").gameObject.SetActive(true);
			tk2dSprite	sp = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "Title_meter" ).gameObject.GetComponent( "tk2dSprite" );
			string	meterName = string.Empty;
			// Short, Middle and Long map to the 20m, 35m and 50m titles; languages other than
			// Japanese append _usa.
			if( this.mData.courseLength == Mission.CourseLength.Short )
			{
				meterName = "cosel_title_20m";
			}
			else if( this.mData.courseLength == Mission.CourseLength.Middle )
			{
				meterName = "cosel_title_35m";
			}
			else if( this.mData.courseLength == Mission.CourseLength.Long )
			{
				meterName = "cosel_title_50m";
			}
			if( Application.systemLanguage != SystemLanguage.Japanese )
			{
				meterName += "_usa";
			}
			sp.spriteId = sp.GetSpriteIdByName( meterName );
		}
		else if( this.mNewCupType == Mission.CupType.FlagHunt )
		{
			this.transform.Find( "Window" ).transform.Find( "Title_meter").gameObject.SetActive(false);
		}

		// タイプ
		if( this.mNewCupType == Mission.CupType.Standard )
		{
			this.transform.Find( "Window" ).transform.Find( "Title_type" ).gameObject.SetActive(false);
		}
		else
		{
			this.transform.Find( "Window" ).transform.Find( "Title_type" ).gameObject.SetActive(false);
		}

		// 回数
		tk2dSprite	spCupNumSprite = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "Title_num" ).gameObject.GetComponent( "tk2dSprite" );
		// A tournament shows a language-specific title; a point match picks its title by the
		// points needed, and any value other than 4 or 5 uses the 3-point title.
		if( this.mData.courseRule == Mission.CourseRule.Tournament )
		{
			string	spCupNumSpriteStr = string.Empty;
			if (Application.systemLanguage != SystemLanguage.Japanese)
			{
				spCupNumSpriteStr = "cosel_title_tournament_en";
			}
			else
			{
				spCupNumSpriteStr = "cosel_title_tournament_jp";
			}
			spCupNumSprite.spriteId = spCupNumSprite.GetSpriteIdByName( spCupNumSpriteStr );
		}
		else if( this.mData.courseRule == Mission.CourseRule.PointMatch )
		{
			string	spCupNumSpriteStr = string.Empty;
			switch( this.mData.pointRule )
			{
				case 3: spCupNumSpriteStr = "cosel_title_3point"; break;
				case 4: spCupNumSpriteStr = "cosel_title_4point"; break;
				case 5: spCupNumSpriteStr = "cosel_title_5point"; break;
				default: spCupNumSpriteStr = "cosel_title_3point"; break;
			}

			if( Application.systemLanguage != SystemLanguage.Japanese )
			{
				spCupNumSpriteStr += "_en";
			}
			else
			{
				spCupNumSpriteStr += "_jp";
			}
			spCupNumSprite.spriteId = spCupNumSprite.GetSpriteIdByName( spCupNumSpriteStr );
		}

		// テキストをセット
		if( this.mNewCupType == Mission.CupType.Standard )
		{
			this.AutoTextCourseDec.LoadText( this.mNowSelectLv );
		}
		else if (this.mNewCupType == Mission.CupType.FlagHunt )
		{
			this.AutoTextCourseDec.LoadText( this.mNowSelectLv );
		}

		// クリアしてるステージであれば、クリアマークを表示する
		this.transform.Find("Window").transform.Find("Clear").gameObject.SetActive(Singleton<Game>.Instance.GetStageClearFlg(this.mCupType, mNowSelectLv));
	
		// キャラ
		int	charaNum = 0;

		// Walks the four NPC entries, skips any that equal the player's character and fills
		// opponent slots 1 to 3 in order. For example, player 2 with npcType {0,2,5,7} gives 0, 5
		// and 7. The loop stops after three.
		for( int i = 0 ; i < 4 ; ++i )
		{
			if( this.mData.npcType[i] == ( Player2.CharaType )Singleton<Game>.Instance.IsUseCharaType )
			{
				continue;
			}

			tk2dSprite	charasprite = ( tk2dSprite )this.CharaImage[1 + charaNum].gameObject.GetComponent( typeof (tk2dSprite) );
			tk2dSprite	charanamesprite = ( tk2dSprite )this.CharaImage[1 + charaNum].gameObject.transform.Find("Name").gameObject.GetComponent("tk2dSprite");

			charasprite.spriteId = charasprite.GetSpriteIdByName( "cosel_pc_" + ( ( int )this.mData.npcType[i] ).ToString("D2") );			
			
			string	spCharaName = "cosel_name_npc_" + ( ( int )this.mData.npcType[i] ).ToString("D2");
			if (Application.systemLanguage != SystemLanguage.Japanese)
			{
				spCharaName = spCharaName + "_en";
			}
			charanamesprite.spriteId = charanamesprite.GetSpriteIdByName(spCharaName);
			charaNum++;

			if (charaNum == 3)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Same refresh as AddPage, but the index is set absolutely, and it also updates SelectCupType,
	/// the thumbnail, the difficulty icons and the back button. Out-of-range values wrap to the
	/// opposite end instead of clamping: -1 becomes mOpenLvNum-1, and 20 becomes 0.
	/// </summary>
	public void UpdatePage( int selectLv )
	{
		mNowSelectLv = selectLv;

		if (mNowSelectLv < 0)
		{
			mNowSelectLv = (mOpenLvNum - 1);
		}
		else if (mNowSelectLv >= mOpenLvNum)
		{
			mNowSelectLv = 0;
		}

		this.transform.Find("LeftButton").gameObject.SetActive(mNowSelectLv != 0);
		this.transform.Find("RightButton").gameObject.SetActive(mNowSelectLv != mOpenLvNum-1);

		// GUIカメラを取得
		GameObject			guiCameraGameObject = GameObject.Find("GUICamera");
		tk2dCamera			guiCamera = guiCameraGameObject.GetComponent<tk2dCamera>();
		float				scaleX = guiCamera.TargetResolution.x / guiCamera.NativeResolution.x;
		float				scaleY = guiCamera.TargetResolution.y / guiCamera.NativeResolution.y;
		
		Debug.Log("Screen width " + Screen.width + " height " + Screen.height);

		if( Singleton<Game>.Instance.IsTutorialPlayed == false )
		{
			this.transform.Find( "BackButton" ).gameObject.SetActive( false );
		}
		
		if( Singleton<Game>.Instance.GetStageUnlockFlg( this.mCupType, this.mNowSelectLv ) )
		{
			this.transform.Find( "Window" ).transform.Find( "Lock" ).gameObject.SetActive( false );
			this.transform.Find( "Window" ).transform.Find( "EntryButton" ).gameObject.SetActive( true );
		}
		else
		{
			this.transform.Find( "Window" ).transform.Find( "Lock" ).gameObject.SetActive( true );
			this.transform.Find( "Window" ).transform.Find( "EntryButton" ).gameObject.SetActive( false );
		}

		if( Debug.isDebugBuild == true )
		{
			if( this.mDebugOpenStage == true )
			{
				this.transform.Find( "Window" ).transform.Find( "Lock" ).gameObject.SetActive( false );
				this.transform.Find( "Window" ).transform.Find( "EntryButton" ).gameObject.SetActive( true );
			}
		}

		// 現在のコースレベルを保存
		Singleton<Game>.Instance.StageNo = mNowSelectLv;

		// データ取得
		this.mData = Resources.Load<MissionExcelData>( "Data/Mission/Standard" + this.mNowSelectLv.ToString("D2") );	
		this.mNewCupType = this.mData.courseCup;	
		// SelectCupType follows the displayed level's data, so Game always holds the cup of the
		// course on screen.
		Singleton<Game>.Instance.SelectCupType = this.mData.courseCup;

		// カップ名のスプライト
		tk2dSprite	spCupLvSprite = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "CupType" ).gameObject.GetComponent( typeof( tk2dSprite ) );
		// Standard courses hide the cup label; FlagHunt shows a language-specific one.
		if( this.mData.courseCup == Mission.CupType.Standard )
		{
			// 非表示にする
			spCupLvSprite.gameObject.SetActive(false);
		}
		else if( this.mData.courseCup == Mission.CupType.FlagHunt)
		{
			// 表示する
			spCupLvSprite.gameObject.SetActive(true);

			string	spCupLvSpriteStr = string.Empty;
			if (Application.systemLanguage != SystemLanguage.Japanese)
			{
				spCupLvSpriteStr = "cosel_lv_flaghunt_en";
			}
			else
			{
				spCupLvSpriteStr = "cosel_lv_flaghunt_jp";
			}
			spCupLvSprite.spriteId = spCupLvSprite.GetSpriteIdByName( spCupLvSpriteStr );
		}

		// レベル名
		tk2dSprite	spCupLvNumSprite = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "CupLvNum" ).gameObject.GetComponent( typeof( tk2dSprite ) );
		spCupLvNumSprite.spriteId = spCupLvNumSprite.GetSpriteIdByName( "num_d_" + ( ( this.mNowSelectLv + 1 ).ToString("D2") ) );

		// コース情報を表すスプライト
		tk2dSprite	spThum = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "CourseThum" ).gameObject.GetComponent( typeof( tk2dSprite ) );
		// Thumbnail names use the zero-based index, unlike the level number: index 0 gives
		// thum_lv_00.
		spThum.spriteId = spThum.GetSpriteIdByName( "thum_lv_" + ( this.mNowSelectLv ).ToString("D2") );

		// コースのマンガ名
		// メーター
		if( this.mData.courseCup == Mission.CupType.Standard )
		{
			this.transform.Find( "Window" ).transform.Find( "Title_meter").gameObject.SetActive(true);
			tk2dSprite	spTitleMeterSprite = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "Title_meter" ).gameObject.GetComponent( "tk2dSprite" );
			string	spTitleMeterSpriteStr = string.Empty;
			if( this.mData.courseLength == Mission.CourseLength.Short )
			{
				spTitleMeterSpriteStr = "cosel_title_20m";
			}
			else if( this.mData.courseLength == Mission.CourseLength.Middle )
			{
				spTitleMeterSpriteStr = "cosel_title_35m";
			}
			else if( this.mData.courseLength == Mission.CourseLength.Long )
			{
				spTitleMeterSpriteStr = "cosel_title_50m";
			}
			if( Application.systemLanguage != SystemLanguage.Japanese )
			{
				spTitleMeterSpriteStr += "_usa";
			}
			spTitleMeterSprite.spriteId = spTitleMeterSprite.GetSpriteIdByName( spTitleMeterSpriteStr );
		}
		else if( this.mData.courseCup == Mission.CupType.FlagHunt )
		{
			this.transform.Find( "Window" ).transform.Find( "Title_meter").gameObject.SetActive(false);
		}
		// 難易度
		string	doff = "m_rank_star00";
		string	don = "m_rank_star01";
		string	dex = "m_rank_star02";

		// 簡易難易度ステータス
		int[]	diffSts = { 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 9, 10 };

		// Five icons encode the value. A value n up to 5 lights the first n icons with star01;
		// above 5, all five are lit and the first n-5 use star02. For example, 3 gives three
		// star01 and two star00, and 7 gives two star02 and three star01.
		tk2dSprite	difficultySprite = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "Difficulty/Icon00" ).gameObject.GetComponent( typeof( tk2dSprite ) );
		if( diffSts[Singleton<Game>.Instance.StageNo] == 0 )
		{
			// ドフは、0だけ
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( doff );
		}
		else if( diffSts[Singleton<Game>.Instance.StageNo] < 6 )
		{
			// ドンは、1～5
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( don );
		}
		else
		{
			// エックスは、6～
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( dex );
		}

		difficultySprite = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "Difficulty/Icon01" ).gameObject.GetComponent( typeof( tk2dSprite ) );
		if( diffSts[Singleton<Game>.Instance.StageNo] <= 1 )
		{
			// ドフは、0・1
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( doff );
		}
		else if( diffSts[Singleton<Game>.Instance.StageNo] < 7 )
		{
			// ドンは、2～6
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( don );
		}
		else
		{
			// エックスは、7～
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( dex );
		}

		difficultySprite = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "Difficulty/Icon02" ).gameObject.GetComponent( typeof( tk2dSprite ) );
		if( diffSts[Singleton<Game>.Instance.StageNo] <= 2 )
		{
			// ドフは、0・1・２
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( doff );
		}
		else if (diffSts[Singleton<Game>.Instance.StageNo] < 8)
		{
			// ドンは、3～7
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( don );
		}
		else
		{
			// エックスは、8～
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( dex );
		}

		difficultySprite = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "Difficulty/Icon03" ).gameObject.GetComponent( typeof( tk2dSprite ) );
		if( diffSts[Singleton<Game>.Instance.StageNo] <= 3 )
		{
			// ドフは、0・1・２・3
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( doff );
		}
		else if( diffSts[Singleton<Game>.Instance.StageNo] < 9 )
		{
			// ドンは、4～8
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( don );
		}
		else
		{
			// エックスは、9～
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( dex );
		}

		difficultySprite = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "Difficulty/Icon04" ).gameObject.GetComponent( typeof( tk2dSprite ) );
		if( diffSts[Singleton<Game>.Instance.StageNo] <= 4 )
		{
			// ドフは、0・1・２・3・4
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( doff );
		}
		else if( diffSts[Singleton<Game>.Instance.StageNo] < 10 )
		{
			// ドンは、5～9
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( don );
		}
		else
		{
			// エックスは、10～
			difficultySprite.spriteId = difficultySprite.GetSpriteIdByName( dex );
		}

		// タイプ
		if( this.mNewCupType == Mission.CupType.Standard )
		{
			this.transform.Find( "Window" ).transform.Find( "Title_type" ).gameObject.SetActive(false);
		}
		else
		{
			this.transform.Find( "Window" ).transform.Find( "Title_type" ).gameObject.SetActive(false);
		}

		// Set active on every refresh, after the tutorial check above has run.
		this.transform.Find("BackButton").gameObject.SetActive(true);

		// 回数
		tk2dSprite	spCupNumSprite = ( tk2dSprite )this.transform.Find( "Window" ).transform.Find( "Title_num" ).gameObject.GetComponent( "tk2dSprite" );
		// Same title choice as in AddPage.
		if( this.mData.courseRule == Mission.CourseRule.Tournament )
		{
			string	spCupNumSpriteStr = string.Empty;
			if (Application.systemLanguage != SystemLanguage.Japanese)
			{
				spCupNumSpriteStr = "cosel_title_tournament_en";
			}
			else
			{
				spCupNumSpriteStr = "cosel_title_tournament_jp";
			}
			spCupNumSprite.spriteId = spCupNumSprite.GetSpriteIdByName( spCupNumSpriteStr );
		}
		else if( this.mData.courseRule == Mission.CourseRule.PointMatch )
		{
			string	spCupNumSpriteStr = string.Empty;
			switch( this.mData.pointRule )
			{
				case 3: spCupNumSpriteStr = "cosel_title_3point"; break;
				case 4: spCupNumSpriteStr = "cosel_title_4point"; break;
				case 5: spCupNumSpriteStr = "cosel_title_5point"; break;
				default: spCupNumSpriteStr = "cosel_title_3point"; break;
			}

			if( Application.systemLanguage != SystemLanguage.Japanese )
			{
				spCupNumSpriteStr += "_en";
			}
			else
			{
				spCupNumSpriteStr += "_jp";
			}
			spCupNumSprite.spriteId = spCupNumSprite.GetSpriteIdByName( spCupNumSpriteStr );
		}
		
		if( this.mNewCupType == Mission.CupType.Standard )
		{
			Vector3 antibugV = this.transform.Find("Window").transform.Find("Title_num").gameObject.transform.position;

			this.transform.Find("Window").transform.Find("Title_num").gameObject.transform.position = antibugV;
		}
		
		// テキストをセット
		if( this.mNewCupType == Mission.CupType.Standard )
		{
			this.AutoTextCourseDec.LoadText( this.mNowSelectLv );
		}
		else if( this.mNewCupType == Mission.CupType.FlagHunt )
		{
			this.AutoTextCourseDec.LoadText( this.mNowSelectLv );
		}

		// クリアしてるステージであれば、クリアマークを表示する
		this.transform.Find( "Window" ).transform.Find( "Clear" ).gameObject.SetActive( Singleton<Game>.Instance.GetStageClearFlg( this.mCupType, this.mNowSelectLv ) );

		// キャラ
		int	charaNum = 0;

		// The same opponent selection that GameStart uses, so the slots shown match
		// TournamentCharaType entries 1 to 3.
		for( int i = 0 ; i < 4 ; ++i )
		{
			if( this.mData.npcType[i] == ( Player2.CharaType )Singleton<Game>.Instance.IsUseCharaType )
			{
				continue;
			}

			tk2dSprite	charasprite = ( tk2dSprite )this.CharaImage[1 + charaNum].gameObject.GetComponent( typeof (tk2dSprite) );
			tk2dSprite	charanamesprite = ( tk2dSprite )this.CharaImage[1 + charaNum].gameObject.transform.Find("Name").gameObject.GetComponent("tk2dSprite");

			charasprite.spriteId = charasprite.GetSpriteIdByName( "cosel_pc_" + ( ( int )this.mData.npcType[i] ).ToString("D2") );			
			
			string	spCharaName = "cosel_name_npc_" + ( ( int )this.mData.npcType[i] ).ToString("D2");
			if( Application.systemLanguage != SystemLanguage.Japanese )
			{
				spCharaName = spCharaName + "_en";
			}
			charanamesprite.spriteId = charanamesprite.GetSpriteIdByName(spCharaName);
			charaNum++;

			if( charaNum == 3 )
			{
				break;
			}
		}
	}

	public void	GameStart()
	{
		// Recorded before the unlock check, so it is set even when the start is refused.
		Singleton<Game>.Instance.SelectCupType = this.mData.courseCup;

		// In a debug build with stages opened, a locked level starts anyway; otherwise a locked
		// level returns here with nothing else changed.
		if( Debug.isDebugBuild == true )
		{
			if( this.mDebugOpenStage == true )
			{
			}
			else if (Singleton<Game>.Instance.GetStageUnlockFlg(this.mCupType, this.mNowSelectLv) == false)
			{
				return;
			}
		}
		else if (Singleton<Game>.Instance.GetStageUnlockFlg(this.mCupType, this.mNowSelectLv) == false)
		{
			return;
		}

		Singleton<Game>.Instance.IsTutorial = false;
		// A start made before the tutorial has been played is marked as the tutorial run.
		if (Singleton<Game>.Instance.IsTutorialPlayed == false)
		{
			Singleton<Game>.Instance.IsTutorial = true;
		}

		Singleton<Game>.Instance.SelectCourseRule = this.mData.courseRule;	
		Singleton<Game>.Instance.SelectCourseLength = mData.courseLength;
		Singleton<Game>.Instance.RuleGetPoint = mData.pointRule;	

		// Fresh tournament state for four racers: all still in, all with zero points.
		Singleton<Game>.Instance.TournamentCharaFlg = new bool[4]{true, true, true, true};
		Singleton<Game>.Instance.TournamentCharaPoint = new int[4];

		int	charaNum = 0;

		// Entry 0 is always the player; entries 1 to 3 are filled from the level's NPCs by the
		// loop below.
		Singleton<Game>.Instance.TournamentCharaType[0] = ( Player2.CharaType )Singleton<Game>.Instance.IsUseCharaType;
		
		for( int i = 0 ; i < 4 ; ++i )
		{
			if( this.mData.npcType[i] == ( Player2.CharaType )Singleton<Game>.Instance.IsUseCharaType )
			{
				continue;
			}

			Singleton<Game>.Instance.TournamentCharaType[1 + charaNum] = this.mData.npcType[i];
			charaNum++;

			if( charaNum == 3 )
			{
				break;
			}
		}

		Singleton<Game>.Instance.GameWinFlg = false;
		Singleton<Game>.Instance.IsGame =  true;
		Singleton<Game>.Instance.StageNo = this.mNowSelectLv;			
		Singleton<Game>.Instance.StageDemoFlg = false;

		for (int k = 0; k < 4; k++)
		{
			// Resets the stored condition of all four NPC entries to -1 before the scene loads.
			Singleton<Game>.Instance.NPCOldCondition[k] = -1;
		}

		if( this.mNewCupType == Mission.CupType.Standard )
		{
			// The scene name is the cup enum's name plus the two-digit index, so Standard with
			// index 4 gives Standard04.
			Singleton<Game>.Instance.LoadNextScene( this.mNewCupType.ToString() + this.mNowSelectLv.ToString("D2") );
		}
		else if( this.mNewCupType == Mission.CupType.FlagHunt )
		{
			Singleton<Game>.Instance.LoadNextScene( this.mNewCupType.ToString() + this.mNowSelectLv.ToString("D2") );
		}
		else
		{
			Singleton<Game>.Instance.LoadNextScene( "testStage2" );
		}

		// Any cup other than Standard is logged as FlagHunt; the label is 1-based, so index 4 logs
		// Level5.
		GoogleAnalyticsV3.instance.LogEvent( this.mNewCupType == Mission.CupType.Standard ? "Standard" : "FlagHunt",
														"Level" + ( this.mNowSelectLv + 1 ).ToString(),
														null,
														0 );
	}

	public void	CloseTutorialWindow()
	{
		// Reverses the tutorial setup done in CupSelectOpen.
		this.transform.Find("Tutorial").gameObject.SetActive(false);
		this.transform.Find("Window").transform.Find("EntryButton").gameObject.SetActive(true);
	}
}
