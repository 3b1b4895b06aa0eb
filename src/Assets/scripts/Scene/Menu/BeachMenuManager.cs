/*
 * Runs the menu scene that shows the chosen character, its three stat gauges and the panels for
 * character, type, cup, help, purchase, reward and growth. Awake resets per-run flags on the Game
 * singleton and loads the character model before the first gauge pass. Start localizes sprites and
 * picks the opening panel from the tutorial and return flags. Every frame, Update refreshes the
 * gauges and name, shows the training button only when a reward ad is loaded and stats can still
 * grow, and opens the growth window once a training reward succeeds. The Open/Close methods toggle
 * panels, the menu camera and ads, and several of them write progress back through Game.Save.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Panels are switched only by SetActive on serialized objects and by transform.Find on fixed child
/// paths, so renaming a child in the scene breaks these lookups.
/// </summary>
public class BeachMenuManager : MonoBehaviour {
	[SerializeField] private tk2dButton	trainingButton;	// 1GBUlÌ{^
	[SerializeField] private tk2dButton	charachangeButton;	// 1GBUlÌ{^

	/// <summary>
	/// Set in Awake to "_jp" or "_en". OnEnable appends it to sprite base names, so Awake has to
	/// run first, which Unity does for an active object.
	/// </summary>
	private string language;
	/// <summary>
	/// Base sprite names, in order: the training button, then the character-change button.
	/// </summary>
	private string[] spriteName = {"button_training", "button_charachange"};
	/// <summary>
	/// Suffix for the pressed state: "button_training" + "_en" + "_on" gives
	/// "button_training_en_on".
	/// </summary>
	private string onName = "_on";
	
    // NX1`
    [SerializeField]
	protected GameObject	 canvasObject;	    //LoXÌ`ÞðÇÁ·ép

    [SerializeField]
    private GameObject       charManager;       // CharaManager

    [SerializeField]
    private GameObject       mainMenuGUI;       // CX^[gÌðJnÜÅÌ Menu GUI

    [SerializeField]
    private GameObject       typeSelectGUI;     // CX^[gÌðJnÜÅÌ Menu GUI

    [SerializeField]
    private GameObject       cupSelectGUI;      // J bvÌ GUI Oj[

	[SerializeField]
    private GameObject       charSelectGUI;     // gpLN^[ÌI è GUI Oj[

    [SerializeField]
    private GameObject       helpGUI;           // wv GUI Oj[

    [SerializeField]
    private GameObject       upgradeWindow;

    [SerializeField]
    private GameObject       restoreWindow;

    [SerializeField]
    private GameObject       rewardWindow;

    [SerializeField]
    private RotationSelector rotationSelector;

    [SerializeField]
    private CourseSelectSub  courseSelectSub;
    
    [SerializeField]
    private GameObject       MainTutorialGUI;

    /// <summary>
    /// Start hides the first three entries while the first-run tutorial is up, and
    /// CloseMainTutorial shows them again, so at least three are needed.
    /// </summary>
    [SerializeField]
    private GameObject[]     Button;


    /// <summary>
    /// Loop bound in OnPurchasedUpgrade that opens every character model index from 0 to 15.
    /// </summary>
    const int mOpenCharaMaxNum = 16;            // ÅåópLN^[

    /// <summary>
    /// Copied from Game in Awake.
    /// </summary>
    private int mOpenCharaNum = 1;

    // CX^[gÔÅÌLN^[éâ³
    private int[] mNumSelectToChara = { 2, 0, 13, 14, 7, 8, 3, 15, 4, 5, 10, 11, 6, 12, 1, 9 };
    
    private int mSelectCharaNum;

    // LN^[ÅÌCX^[gÔðé
    private int[] mNumCharaToSelect = { 1, 14, 0, 6, 8, 9, 12, 4, 5, 15, 10, 11, 13, 2, 3, 7 };

	const float MAX_SIZE	=	43f;//gü
	private int mCharaTexType;
	private	bool	mCharaReCreate;//Ä¶¬t^C~O

    protected GameObject mPlayer;

    
    void Awake()
	{
		// Any system language other than Japanese falls back to the English suffix.
		language = Application.systemLanguage == SystemLanguage.Japanese ? "_jp" : "_en";
        
        // QÆpLN^[¶¬Ò¿
        mSelectCharaNum = Singleton<Game>.Instance.IsUseCharaType;
        mCharaTexType = Singleton<Game>.Instance.IsUseTexType;

        mOpenCharaNum   = Singleton<Game>.Instance.GetCharaUseOpenNum();

        // Bug fix ÇÁ (0708) JpQÆð¥½Ý
        Singleton<Game>.Instance.IsRewardRestart    = false;
        Singleton<Game>.Instance.IsGame             = false;
        
        Singleton<Game>.Instance.GameNowStageNum    = 0;
        Singleton<Game>.Instance.FlyingNum          = 0;
        Singleton<Game>.Instance.NotGet             = false;	
        
        // Resets the model manager and switches it to the menu camera before the model below is
        // requested.
        Singleton<CharacterModelManager>.Instance.ResetData();
        Singleton<CharacterModelManager>.Instance.MenuCamera = true;
        Singleton<CharacterModelManager>.Instance.GameCamera = false;

        Vector3 pos = new Vector3(0, 0, 0);
        // IsUseCharaType is cast to both CharaType and ModelNum, so both enums are indexed by the
        // same integer here. The model is placed at the origin.
        Singleton<Game>.Instance.GameLoadCharaType = (Player2.CharaType)Singleton<Game>.Instance.IsUseCharaType;
        Singleton<CharacterModelManager>.Instance.GetCharaModel((Player2.ModelNum)(Singleton<Game>.Instance.IsUseCharaType), pos, 0);
        Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ChangeFace(Player2.FaceType.Happy);

        // vC[pXe[^XÊÌXV 
        PlayerStatusGage();
    }
    
    void OnEnable()
    {
        // Sets the visible sprite and both button states. With language "_jp", the up sprite is
        // "button_training_jp" and the down sprite is "button_training_jp_on".
        trainingButton.GetComponent<tk2dSprite>().SetSprite(spriteName[0] + language);
        trainingButton.buttonDownSprite = spriteName[0] + language + onName;
        trainingButton.buttonUpSprite = spriteName[0] + language;
        charachangeButton.GetComponent<tk2dSprite>().SetSprite(spriteName[1] + language);
        charachangeButton.buttonDownSprite = spriteName[1] + language + onName;
        charachangeButton.buttonUpSprite = spriteName[1] + language;
    }

    void Start()
	{
        // ÅèÌÅoâºÌK
        if(!Singleton<Game>.Instance.PlayerData.IsFirstStartUp)
        {
            this.MainTutorialGUI.SetActive(true);

            this.Button[0].SetActive(false);
            this.Button[1].SetActive(false);
            this.Button[2].SetActive(false);
        }

        tk2dSprite spr;


        // vC[f[^Ì[h
        ReadCharaData();

        // Xt[c\èÌùÆØèÖ¦(Aµ[Õû
        spr = (tk2dSprite)base.transform.Find("MainMenu/mainUI/CharaWindow00/MaxSpeed").gameObject.GetComponent("tk2dSprite");
        string maxSpeedTitle = string.Empty;
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            maxSpeedTitle = "chara_para_titile_maxspeed";
        }
        else
        {
            maxSpeedTitle = "chara_para_titile_maxspeed_jp";
        }
        spr.spriteId = spr.GetSpriteIdByName(maxSpeedTitle);

        // ¸¸x\èÌùÆØèÖ¦(Aµ[Õû
        spr = (tk2dSprite)base.transform.Find("MainMenu/mainUI/CharaWindow00/Acceleration").gameObject.GetComponent("tk2dSprite");
        string accelerationTitle = string.Empty;
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            accelerationTitle = "chara_para_titile_acceleration";
        }
        else
        {
            accelerationTitle = "chara_para_titile_acceleration_jp";
        }
        spr.spriteId = spr.GetSpriteIdByName(accelerationTitle);

        // ½Ë\èÌùÆØèÖ¦(Aµ[Õû
        spr = (tk2dSprite)base.transform.Find("MainMenu/mainUI/CharaWindow00/Reflection").gameObject.GetComponent("tk2dSprite");
        string reflectionTitle = string.Empty;
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            reflectionTitle = "chara_para_titile_reflection";
        }
        else
        {
            reflectionTitle = "chara_para_titile_reflection_jp";
        }
        spr.spriteId = spr.GetSpriteIdByName(reflectionTitle);

        // Q[¬·Ì»ÝÌp­[^ð\¦
        PlayerStatusGage();

		// Sets the same sprites as OnEnable's first step, but without the pressed and released
		// state names.
		if(Application.systemLanguage != SystemLanguage.Japanese)
        {
            this.transform.Find("MainMenu/mainUI/Training").gameObject.GetComponent<tk2dSprite>().SetSprite("button_training_en");
			this.transform.Find("MainMenu/mainUI/Charachange").gameObject.GetComponent<tk2dSprite>().SetSprite("button_charachange_en");
        }
        else
        {
			this.transform.Find("MainMenu/mainUI/Training").gameObject.GetComponent<tk2dSprite>().SetSprite("button_training_jp");
			this.transform.Find("MainMenu/mainUI/Charachange").gameObject.GetComponent<tk2dSprite>().SetSprite("button_charachange_jp");
		}

		// Type select is switched on here, even in the branches below that show only the main
		// menu.
		cupSelectGUI.SetActive(false);
		typeSelectGUI.SetActive(true);


		// Chooses the opening panel. If the tutorial has not been played, it goes to character
		// select. If the player is not returning from a game, it shows the main menu. A return
		// with IsTutorial set goes to type select, and any other return reopens cup select.
		if (!Singleton<Game>.Instance.IsTutorialPlayed) {
			OpenCharSelect ();
		}else if (!Singleton<Game>.Instance.IsGameRetun)
		{	
			mainMenuGUI.SetActive (true);
		}else
        {
			mainMenuGUI.SetActive(true);
            if(Singleton<Game>.Instance.IsTutorial)
            {
                OpenTypeSelect();	
            }else
            {
                OpenCupSelect();
            }
		}
		Singleton<SoundManager>.Instance.PlayBGM("BGM_Menu", SoundManager.BGMType.Primary);
		// "CompleteFadeIn" is passed by name as the callback on this object, so renaming that
		// empty method would break the reference.
		Singleton<Fade>.Instance.FadeIn(Singleton<Fade>.Instance.DefaultFadeTime,this.gameObject,"CompleteFadeIn");
    }

    void Update()
    {
        // Q[¬·Ì»ÝÌp­[^ðXV
        ReadCharaData();

        // Adds the base value and the bonus for each of the three stats. OpenGrowUpWindow caps
        // each stat's total at 100, so 300 means all three gauges are full.
        int powerUp = (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterSpeed + Singleton<Game>.Instance.IsPowerUpCharacter[0, Singleton<Game>.Instance.IsUseCharaType];
        powerUp += (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterAccele + Singleton<Game>.Instance.IsPowerUpCharacter[1, Singleton<Game>.Instance.IsUseCharaType];
        powerUp += (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterReflection + Singleton<Game>.Instance.IsPowerUpCharacter[2, Singleton<Game>.Instance.IsUseCharaType];

        // The training button appears only while a reward ad is loaded and at least one stat is
        // below its cap.
        if (AdmobRewardManager.Instance.IsLode && 
            powerUp < 300)
        {
            this.transform.Find("MainMenu/mainUI/Training").gameObject.SetActive(true);
        }
        else
        {
            this.transform.Find("MainMenu/mainUI/Training").gameObject.SetActive(false);
        }

        // Update polls the reward result. The ID is reset to No before the window opens, so one
        // successful reward grants one growth.
        if(Singleton<Game>.Instance.RewardSuccessID == Game.rewardShowID.Training)
        {
            // ð¤B62it˜0`9j
            Singleton<Game>.Instance.RewardSuccessID = Game.rewardShowID.No;
            OpenGrowUpWindow();
        }
    }

    /// <summary>
    /// Refreshes the gauges, the name sprite and the description text for the current character
    /// type.
    /// </summary>
    public void  ReadCharaData()
    {
        // vC[pXe[^XÊÌXV
        PlayerStatusGage();

        tk2dSprite spr;

        spr = (tk2dSprite)base.transform.Find("MainMenu/mainUI/CharaWindow00/CharaInfoFrame/CharaName").gameObject.GetComponent("tk2dSprite");
        // The type is padded to two digits: type 3 gives "name_chara_03". Non-Japanese systems add
        // "_en", giving "name_chara_03_en". Japanese systems use the name without a suffix.
        string charaName = "name_chara_" + Singleton<Game>.Instance.IsUseCharaType.ToString("D2");
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            charaName += "_en";
        }
        spr.spriteId = spr.GetSpriteIdByName(charaName);

		// The description text is loaded by character type index.
		canvasObject.transform.Find ("Chara_Text").GetComponent<AutoTextSetter>().LoadText (Singleton<Game>.Instance.IsUseCharaType);
    }

    /// <summary>
    /// Draws each stat as two bars on the same scale. Meter00 shows the base value and Meter01
    /// shows base plus bonus. The number label shows the total out of 100.
    /// </summary>
    public void PlayerStatusGage()
    {
        // Ôð¤üÖ­(»Ý_ÌÝÒâæ¤ÉµÄ¢é
        // ^ÌJðè²IÉÏX Æè ½èÂ±
        GameObject guiCamera = GameObject.Find("GUICamera");
        tk2dCamera GuiCam = guiCamera.GetComponent<tk2dCamera>();
        Vector2 scaleMultiplier = new Vector2();
        scaleMultiplier.x = GuiCam.TargetResolution.x / GuiCam.NativeResolution.x;

        float powerUp; // Ãå¤
        Transform t;
        GameObject obj;
        Vector3 scl;

        // MaxSpeed
        powerUp = Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterSpeed / 100f;
        t = base.transform.Find("MainMenu/mainUI/CharaWindow00/MaxSpeed/Gage/Meter00");
        obj = t.gameObject;
        if (!obj) return;
        scl = obj.transform.localScale;
        obj.transform.localScale = new Vector3(powerUp, scl.y, scl.z);
 
        // Example: base speed 60 and bonus 12 give Meter00 x = 0.6, Meter01 x = 0.72, and label
        // "72/100". Only the x scale changes, and y and z are kept.
        powerUp = powerUp + Singleton<Game>.Instance.IsPowerUpCharacter[0, Singleton<Game>.Instance.IsUseCharaType] / 100f;
        t = base.transform.Find("MainMenu/mainUI/CharaWindow00/MaxSpeed/Gage/Meter01");
        obj = t.gameObject;
        if (!obj) return;
        scl = obj.transform.localScale;
        obj.transform.localScale = new Vector3(powerUp, scl.y, scl.z);

        obj = base.transform.Find("MainMenu/mainUI/CharaWindow00/Chara/Canvas/MaxSpeed_Num").gameObject;
        powerUp *= 100;
        // Rounding back from the float avoids results like "71/100" when 0.72 times 100 lands just
        // under 72.
        int percent = Mathf.RoundToInt(powerUp);
        obj.GetComponent<Text>().text = percent.ToString() + "/100";

        // Acceleration
        powerUp = Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterAccele / 100f;
        t = base.transform.Find("MainMenu/mainUI/CharaWindow00/Acceleration/Gage/Meter00");
        obj = t.gameObject;
        if (!obj) return;
        scl = obj.transform.localScale;
        obj.transform.localScale = new Vector3(powerUp, scl.y, scl.z);
        powerUp = powerUp + Singleton<Game>.Instance.IsPowerUpCharacter[1, Singleton<Game>.Instance.IsUseCharaType] / 100f;
        t = base.transform.Find("MainMenu/mainUI/CharaWindow00/Acceleration/Gage/Meter01");
        obj = t.gameObject;
        if (!obj) return;
        scl = obj.transform.localScale;
        obj.transform.localScale = new Vector3(powerUp, scl.y, scl.z);
        
        obj = base.transform.Find("MainMenu/mainUI/CharaWindow00/Chara/Canvas/Acceleration_Num").gameObject;
        powerUp *= 100;
        percent = Mathf.RoundToInt(powerUp);
        obj.GetComponent<Text>().text = percent.ToString() + "/100";

        // Reflection
        powerUp = Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterReflection / 100f;
        t = base.transform.Find("MainMenu/mainUI/CharaWindow00/Reflection/Gage/Meter00");
        obj = t.gameObject;
        if (!obj) return;
        scl = obj.transform.localScale;
        obj.transform.localScale = new Vector3(powerUp, scl.y, scl.z);
        powerUp = powerUp + Singleton<Game>.Instance.IsPowerUpCharacter[2, Singleton<Game>.Instance.IsUseCharaType] / 100f;
        t = base.transform.Find("MainMenu/mainUI/CharaWindow00/Reflection/Gage/Meter01");
        obj = t.gameObject;
        if (!obj) return;
        scl = obj.transform.localScale;
        obj.transform.localScale = new Vector3(powerUp, scl.y, scl.z);

        obj = base.transform.Find("MainMenu/mainUI/CharaWindow00/Chara/Canvas/Reflection_Num").gameObject;
        powerUp *= 100;
        percent = Mathf.RoundToInt(powerUp);
        obj.GetComponent<Text>().text = percent.ToString() + "/100";
    }
	
	private	void CompleteFadeIn()
	{
	}

    
    // twt
    public void OpenTypeSelect()
    {
		mainMenuGUI.SetActive( true);
        typeSelectGUI.SetActive(true);
		GoogleAnalyticsV3.instance.LogEvent("MainMenu", "GameSelect", null, 0);
	}
    public void CloseTypeSelect()
    {
        typeSelectGUI.SetActive(false);
		mainMenuGUI.SetActive( true);
        // The main menu animation plays only when the upgrade has not been bought.
        if (!Singleton<Game>.Instance.IsUpgrade)
        {
            Singleton<MenuProductionManager>.Instance.BeginMainMenuAnimation();
        }
    }

    /// <summary>
    /// Calls Unity's Social API, which opens the leaderboard UI of the active platform.
    /// </summary>
    public void PushLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public void PushAchievement()
    {
        Social.ShowAchievementsUI();
    }

    // J bvI 
    public void PushStandard()
    {
        Singleton<Game>.Instance.SelectCupType = Mission.CupType.Standard;

        OpenCupSelect();
		GoogleAnalyticsV3.instance.LogEvent("GameSelect", "Standard", null, 0);
	}
    
    /// <summary>
    /// J bvÌðJ­
    /// </summary>
    public void OpenCupSelect()
    {
        // The banner stays visible while cup select is open. CloseCupSelect hides it.
        Singleton<AdmobAllManager>.Instance.AdMobBannerShow(true);

        // Refreshes the stage data before the selector opens.
        courseSelectSub.StageUpdate();
        
        // Turns off the player's menu camera while cup select is up.
        Singleton<CharacterModelManager>.Instance.SetCameraActive(Player2.PLAYER_INDEX, "PlayerMenuCamera", false);


        typeSelectGUI.SetActive(false);
        CupSelect script = cupSelectGUI.GetComponent<CupSelect>();
        // After the tutorial, the rotation selector opens at the saved cup's index. On the first
        // run, the CupSelect component opens instead.
        if (Singleton<Game>.Instance.IsTutorialPlayed)
        {
            rotationSelector.Open((int)(Singleton<Game>.Instance.SelectCupType));
        }
        else
        {
            // ÌÊð·
            script.CupSelectOpen();
        }
    }

    public void CloseCupMessenger()
    {
        // Resets the cup to Standard and reopens the rotation selector at index 0.
        Singleton<Game>.Instance.SelectCupType = Mission.CupType.Standard;
        rotationSelector.Open(0);
        cupSelectGUI.SetActive(false);
        Singleton<AdmobAllManager>.Instance.AdMobBannerShow(true);
    }
    
    /// <summary>
    /// J bvðé
    /// </summary>
    public void CloseCupSelect()
    {
        // Leaving cup select hides the banner and shows an interstitial. It then restores the
        // player model and menu camera that OpenCupSelect turned off, and goes back to type
        // select.
        Singleton<AdmobAllManager>.Instance.AdMobBannerShow(false);
        Singleton<AdmobAllManager>.Instance.AdmobInterstitialShow();

        // UI(\Ê­[hÖÌUKð¹p­æ¤Éìp
        Singleton<CharacterModelManager>.Instance.SetActive(Player2.PLAYER_INDEX, true);

        // Closes the selector with the same cup index that OpenCupSelect used to open it.
        rotationSelector.Close((int)(Singleton<Game>.Instance.SelectCupType));

        Singleton<CharacterModelManager>.Instance.SetCameraActive(Player2.PLAYER_INDEX, "PlayerMenuCamera", true);
		cupSelectGUI.SetActive(false);

        typeSelectGUI.SetActive(true);
    }

    public void OpenCharSelect()
    {
		mainMenuGUI.SetActive (false);
		charSelectGUI.SetActive (true);
        // The panel is activated before OpenCharaSelect is called on its component.
        charSelectGUI.transform.GetComponent<CharaSelect>().OpenCharaSelect();

		GoogleAnalyticsV3.instance.LogEvent("MainMenu", "CharaSelect", null, 0);
    }

    public void CloseCharSelect()
    {
        charSelectGUI.SetActive(false);
        
        Debug.Log("Use Chara:" + Singleton<Game>.Instance.IsUseCharaType);

        // Ìrø
        switch (Singleton<Game>.Instance.IsUseCharaType)
        {
            case 0: GoogleAnalyticsV3.instance.LogEvent("UseCharacter", "Lisa", null, 0); break;
            case 1: GoogleAnalyticsV3.instance.LogEvent("UseCharacter", "Judy", null, 0); break;
            case 2: GoogleAnalyticsV3.instance.LogEvent("UseCharacter", "Cathy", null, 0); break;
            case 3: GoogleAnalyticsV3.instance.LogEvent("UseCharacter", "Natasha", null, 0); break;
            case 4: GoogleAnalyticsV3.instance.LogEvent("UseCharacter", "Hong-fa", null, 0); break;
            case 5: GoogleAnalyticsV3.instance.LogEvent("UseCharacter", "Alice", null, 0); break;
            case 6: GoogleAnalyticsV3.instance.LogEvent("UseCharacter", "Olga", null, 0); break;
            case 7: GoogleAnalyticsV3.instance.LogEvent("UseCharacter", "Salina", null, 0); break;
        }

		// On the first run, this goes straight to cup select with Standard. Because
		// IsTutorialPlayed is still false, OpenCupSelect takes its CupSelect branch. The first-run
		// path is Start, then OpenCharSelect, then here.
		if(!Singleton<Game>.Instance.IsTutorialPlayed){
			Singleton<Game>.Instance.SelectCupType = Mission.CupType.Standard;
			OpenCupSelect ();
		}else{
			// For a returning player, this reopens the main menu and hides its restore button.
			mainMenuGUI.SetActive (true);
			GameObject gui = GameObject.Find( "GUICamera");
			tk2dCamera cam = gui.GetComponent<tk2dCamera>();
			float orgWidth	=	cam.TargetResolution.x/cam.NativeResolution.x;
			float orgHeight = cam.TargetResolution.y/cam.NativeResolution.y;
			mainMenuGUI.transform.Find("RestoreButton").gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Hides the menu camera and main menu while help is open. CloseHelp restores both in the same
    /// order.
    /// </summary>
    public void OpenHelp()
    {
        Singleton<CharacterModelManager>.Instance.SetCameraActive(Player2.PLAYER_INDEX, "PlayerMenuCamera", false);

        mainMenuGUI.SetActive(false);
		helpGUI.SetActive(true);
        helpGUI.transform.GetComponent<HelpMenu>().OpenHelpMenu();
    }

    public void CloseHelp()
    {
        Singleton<CharacterModelManager>.Instance.SetCameraActive(Player2.PLAYER_INDEX, "PlayerMenuCamera", true);
        helpGUI.SetActive(false);
		mainMenuGUI.SetActive(true);
    }


    // 最初の起動時のチュートリアルを閉じる
    public void CloseMainTutorial()
    {
        // Shows the three buttons that Start hid, marks the first startup as done on Game, and
        // saves it.
        this.MainTutorialGUI.SetActive(false);
        this.Button[0].SetActive(true);
        this.Button[1].SetActive(true);
        this.Button[2].SetActive(true);

        Singleton<Game>.Instance.IsFirstStartUp = true;
        Singleton<Game>.Instance.Save();
    }

    public void CloseRestoreWindow()
    {
        restoreWindow.SetActive(false);
    }

    /// <summary>
    /// Sets the upgrade flag, hides the purchase UI and notifies the ad manager.
    /// </summary>
    public void OnPurchasedUpgrade()
    {
        if (!Singleton<Game>.Instance.IsUpgrade)
        {
            Singleton<Game>.Instance.IsUpgrade = true;
        }
        upgradeWindow.SetActive(false);
		mainMenuGUI.transform.Find("UpgradeButton").gameObject.SetActive(false);
        mainMenuGUI.transform.Find("RestoreButton").gameObject.SetActive(false);
        Singleton<AdmobAllManager>.Instance.AdmobSetUpgrade();
        // Stage 0 is skipped and stages 1 to count−1 are unlocked for Standard and for FlagHunt.
        // Stages that are already unlocked are not written again.
        for (int cnt = 1; cnt < Singleton<Game>.Instance.GetStageNum(Mission.CupType.Standard); cnt++)
        {
            if (!Singleton<Game>.Instance.GetStageUnlockFlg(Mission.CupType.Standard, cnt))
            {
                Singleton<Game>.Instance.SetStageUnlockFlg(Mission.CupType.Standard, cnt);
            }
        }
        for (int cnt = 1; cnt < Singleton<Game>.Instance.GetStageNum(Mission.CupType.FlagHunt); cnt++)
        {
            if (!Singleton<Game>.Instance.GetStageUnlockFlg(Mission.CupType.FlagHunt, cnt))
            {
                Singleton<Game>.Instance.SetStageUnlockFlg(Mission.CupType.FlagHunt, cnt);
            }
        }
        // Opens every character model index up to mOpenCharaMaxNum, then saves once at the end.
        for (int cnt = 0; cnt < mOpenCharaMaxNum; cnt++)
        {
            if (!Singleton<Game>.Instance.GetCharaUseOpen((Player2.ModelNum)cnt))
            {
                Singleton<Game>.Instance.SetCharaUseOpen((Player2.ModelNum)cnt);
            }
        }
        Singleton<Game>.Instance.Save();
    }

    /// <summary>
    /// Updates only the UI. If the upgrade flag is not set, it returns at once and leaves the
    /// window and buttons as they are.
    /// </summary>
    public void NewOnPurchasedUpgrade()
    {
        if (!Singleton<Game>.Instance.IsUpgrade)
        {
            return;
        }
        upgradeWindow.SetActive(false);
		mainMenuGUI.transform.Find("UpgradeButton").gameObject.SetActive(false);
        mainMenuGUI.transform.Find("RestoreButton").gameObject.SetActive(false);
    }


    public void OpenRestore()
    {
        // Opening goes through the window's RestorePurchasesWindow component. Closing only
        // deactivates the object.
        restoreWindow.GetComponent<RestorePurchasesWindow>().Open();
    }

	/// <summary>
	/// eXgp
	/// </summary>
	public void TouchTestStage()
	{
		// Sets IsGame before loading the scene, the reverse of what Awake clears.
		Singleton<Game>.Instance.IsGame = true;
        Singleton<Game>.Instance.LoadNextScene("testStage2");
	}

    /// <summary>
    /// ñibhE¤üÖ­ð¤B62it˜0`9j
    /// </summary>
    public void OpenReward()
    {
        // The character manager object is hidden while the reward window is open.
        this.rewardWindow.SetActive(true);
        this.charManager.SetActive(false);
    }

    /// <summary>
    /// ñ¬÷©øts¬÷©ð¤B62it˜0`9j
    /// </summary>
    public void DecideReward()
    {
        this.charManager.SetActive(true);
        // Marks the ad as a training reward before showing it, then shows the character again and
        // closes the window. Update watches RewardSuccessID and calls OpenGrowUpWindow after a
        // success.
        Singleton<Game>.Instance.RewardShowID = Game.rewardShowID.Training;

		this.rewardWindow.SetActive(false);
        AdmobRewardManager.Instance.Show();
    }

    /// <summary>
    /// ñ¬÷©ø¤üÖ­ð¤B49it˜0`9j
    /// </summary>
    public void OpenGrowUpWindow()
    {
        this.charManager.SetActive(false);
        this.transform.Find("GrowUp").gameObject.SetActive(true);

        // UnityEngine.Random.Range with ints excludes the upper bound, so each stat rolls 5, 6 or
        // 7.
        Singleton<Game>.Instance.growUpSpeed = UnityEngine.Random.Range(5, 8);
        Singleton<Game>.Instance.growUpAcceleration = UnityEngine.Random.Range(5, 8);
        Singleton<Game>.Instance.growUpReflection = UnityEngine.Random.Range(5, 8);

        // Caps each total at 100. Example: base 90, bonus 6 and roll 7 give 103, so the growth
        // becomes 100 − 90 − 6 = 4. Acceleration and reflection are capped the same way below.
        int speedPower = (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterSpeed +
            Singleton<Game>.Instance.IsPowerUpCharacter[0, Singleton<Game>.Instance.IsUseCharaType] +
            Singleton<Game>.Instance.growUpSpeed;
        if (speedPower > 100)
        {
            Singleton<Game>.Instance.growUpSpeed = 100 -
                (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterSpeed -
                Singleton<Game>.Instance.IsPowerUpCharacter[0, Singleton<Game>.Instance.IsUseCharaType];
        }
        int accelePower = (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterAccele +
            Singleton<Game>.Instance.IsPowerUpCharacter[1, Singleton<Game>.Instance.IsUseCharaType] +
            Singleton<Game>.Instance.growUpAcceleration;
        if (accelePower > 100)
        {
            Singleton<Game>.Instance.growUpAcceleration = 100 -
                (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterAccele -
                Singleton<Game>.Instance.IsPowerUpCharacter[1, Singleton<Game>.Instance.IsUseCharaType];
        }
        int reflectionPower = (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterReflection +
            Singleton<Game>.Instance.IsPowerUpCharacter[2, Singleton<Game>.Instance.IsUseCharaType] +
            Singleton<Game>.Instance.growUpReflection;
        if (reflectionPower > 100)
        {
            Singleton<Game>.Instance.growUpReflection = 100 -
                (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterReflection -
                Singleton<Game>.Instance.IsPowerUpCharacter[2, Singleton<Game>.Instance.IsUseCharaType];
        }

        // The capped growth is added to the stored bonus by stat row 0, 1 or 2 and the current
        // type.
        Singleton<Game>.Instance.IsPowerUpCharacter[0, Singleton<Game>.Instance.IsUseCharaType] += Singleton<Game>.Instance.growUpSpeed;
        Singleton<Game>.Instance.IsPowerUpCharacter[1, Singleton<Game>.Instance.IsUseCharaType] += Singleton<Game>.Instance.growUpAcceleration;
        Singleton<Game>.Instance.IsPowerUpCharacter[2, Singleton<Game>.Instance.IsUseCharaType] += Singleton<Game>.Instance.growUpReflection;


        // oÉ»æÌCgÝæ¦ÖµÄ¡Üé­
		tk2dSprite spr = (tk2dSprite)base.transform.Find("GrowUp/CharaWindow/Charactor_00").gameObject.GetComponent("tk2dSprite");
        // The portrait sprite uses the two-digit type, for example "getnew_03".
        spr.spriteId = spr.GetSpriteIdByName("getnew_" + Singleton<Game>.Instance.IsUseCharaType.ToString("D2"));


        spr = (tk2dSprite)base.transform.Find("GrowUp/CharaWindow/MaxSpeed/UpNum_00").gameObject.GetComponent("tk2dSprite");
        // The digit sprite uses the growth value itself: a growth of 4 selects "num_e_4".
        spr.spriteId = spr.GetSpriteIdByName("num_e_" + Singleton<Game>.Instance.growUpSpeed.ToString("D1"));

		spr = (tk2dSprite)base.transform.Find("GrowUp/CharaWindow/Acceleration/UpNum_00").gameObject.GetComponent("tk2dSprite");
        spr.spriteId = spr.GetSpriteIdByName("num_e_" + Singleton<Game>.Instance.growUpAcceleration.ToString("D1"));

		spr = (tk2dSprite)base.transform.Find("GrowUp/CharaWindow/Reflection/UpNum_00").gameObject.GetComponent("tk2dSprite");
        spr.spriteId = spr.GetSpriteIdByName("num_e_" + Singleton<Game>.Instance.growUpReflection.ToString("D1"));


        // æÆ£½ç óµö¥é
        spr = (tk2dSprite)base.transform.Find("GrowUp/Title").gameObject.GetComponent("tk2dSprite");
        string growUpTitle = string.Empty;
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            growUpTitle = "window_title_growup_en";
        }
        else
        {
            growUpTitle = "window_title_growup_jp";
        }
        spr.spriteId = spr.GetSpriteIdByName(growUpTitle);

        spr = (tk2dSprite)base.transform.Find("GrowUp/CharaWindow/MaxSpeed").gameObject.GetComponent("tk2dSprite");
        string maxSpeedTitle = string.Empty;
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            maxSpeedTitle = "chara_para_titile_maxspeed";
        }
        else
        {
            maxSpeedTitle = "chara_para_titile_maxspeed_jp";
        }
        spr.spriteId = spr.GetSpriteIdByName(maxSpeedTitle);

        spr = (tk2dSprite)base.transform.Find("GrowUp/CharaWindow/Acceleration").gameObject.GetComponent("tk2dSprite");
        string accelerationTitle = string.Empty;
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            accelerationTitle = "chara_para_titile_acceleration";
        }
        else
        {
            accelerationTitle = "chara_para_titile_acceleration_jp";
        }
        spr.spriteId = spr.GetSpriteIdByName(accelerationTitle);

        spr = (tk2dSprite)base.transform.Find("GrowUp/CharaWindow/Reflection").gameObject.GetComponent("tk2dSprite");
        string reflectionTitle = string.Empty;
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            reflectionTitle = "chara_para_titile_reflection";
        }
        else
        {
            reflectionTitle = "chara_para_titile_reflection_jp";
        }
        spr.spriteId = spr.GetSpriteIdByName(reflectionTitle);

        // Saves after IsPowerUpCharacter is raised, so the growth is stored together with the new
        // bonus.
        Singleton<Game>.Instance.Save();
    }

    /// <summary>
    /// ñ¬÷©øÌ¤üÖ­ð¤B49it˜0`9j
    /// </summary>
    private void CloseGrowUpWindow()
    {
        // Mirrors OpenGrowUpWindow by hiding the window and showing the character manager again.
        this.transform.Find("GrowUp").gameObject.SetActive(false);

		charManager.SetActive (true);
    }

    /// <summary>
    /// ¬÷©øÌ¤üÖ­ð¤B62it˜0`9j
    /// </summary>
    public void CloseRewardWindow()
    {
        // Closes the reward window without showing an ad and restores the character manager hidden
        // by OpenReward.
        this.rewardWindow.SetActive(false);
        this.charManager.SetActive(true);
    }

}
