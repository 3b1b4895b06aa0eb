/*
 * Stages the on-screen presentation of a beach game round: the title intro before the start, the
 * three-step ready countdown, the start or false-start cue, and the clear, lose, failed, flag-get
 * and rewarded-retry sequences. Most steps enable tk2d sprites and pick sprite ids by name, adding
 * a suffix such as "_en" when the system language is not Japanese. Steps are chained through timed
 * coroutines that call the next step. The flags mReadyTimeFlg, mFlyingFlg and mReadyAnimStart are
 * exposed read-only so other components can tell which phase is running, and finishTime is shared
 * by the lose and retry coroutines. BeginGameStartAnimation must run before the title intro,
 * because it loads the mission data that BeginTitleAnimation reads.
 */
using UnityEngine;
using System.Collections;

public class GameProductionManager : Singleton<GameProductionManager> {

    /// <summary>
    /// Set in Start when the run looks like the very first play; other code can also change it
    /// through TutorialFlg.
    /// </summary>
    private bool mTutorialFlg;

    [SerializeField]
    private tk2dSprite TitleBarAnimation; //スタート前Title演出(背景)

    [SerializeField]
    private tk2dSprite TitleBarAnimation_Sea; //スタート前Title演出(背景)

    [SerializeField]
    private GameObject[] TitleStrAnimation = new GameObject[4]; //スタート前Title演出(文字)

    [SerializeField]
    private tk2dSprite[] TitleStageNumAnimation = new tk2dSprite[2]; //スタート前Title演出用(数字)

    [SerializeField]
    private tk2dSprite ReadyAnimation; //スタート前演出
    [SerializeField]
    private tk2dSprite[] ReadySubAnimation; //スタート前演出

    [SerializeField]
    private ScaleBouncingAnimation StartAnimation; //スタート演出

    [SerializeField]
    private tk2dSprite FlyingStartSprite; //フライング演出

    [System.Serializable]
    public class StageClearAnim {
        [SerializeField]
        public FallBouncingAnimation StageClearSlide; //ステージクリア演出
        [SerializeField]
        public ScaleBouncingAnimation StageClearScale; //ステージクリア演出
        [SerializeField]
        public tk2dSprite StageClearAlpha; //ステージクリア演出
    }
    
    [SerializeField]
    private StageClearAnim StageClearAnimtion; //ステージクリア演出

    [SerializeField]
    private FallBouncingAnimation StageLoseSprite; //ステージロース演出

    [SerializeField]
    private FallBouncingAnimation StageFailedSprite; //ステージロース演出

    [System.Serializable]
    public class GetFlagAnim {
        [SerializeField]
        public FallBouncingAnimation GetFlagSlide; //フラッグ獲得演出
        [SerializeField]
        public tk2dSprite GetFlagAlpha; //フラッグ獲得演出
    }

    [SerializeField]
    private GetFlagAnim GetFlagAnimtion; //フラッグ獲得演出
    /// <summary>
    /// Sea variant, used instead of GetFlagAnimtion when StageNo is 4 or 10.
    /// </summary>
    [SerializeField]
    private GetFlagAnim GetFlagAnimtion_Sea; //フラッグ獲得演出

    [SerializeField, Header("リトライUI")]
    private GameObject m_RetryUI;
    [SerializeField,Header("リトライ用Titleスプライト")]
    private tk2dSprite m_RetrySprite;

    /// <summary>
    /// Set when any ready variant begins and cleared by BeginStartAnimation. The title coroutines
    /// check it, so title steps that are still pending are dropped once the countdown has begun.
    /// </summary>
    private bool mReadyTimeFlg = false;
    /// <summary>
    /// Set by FlyingStart. EndReadyWaitTime reads it and skips the normal start after a false
    /// start.
    /// </summary>
    private bool mFlyingFlg = false;
    /// <summary>
    /// Set when any ready variant begins. Only Awake and BeginStartAnimationFirst set it back to
    /// false.
    /// </summary>
    private bool mReadyAnimStart;

    /// <summary>
    /// Mission settings for the current stage. LoadMissionData fills it and BeginTitleAnimation
    /// reads it.
    /// </summary>
    private MissionExcelData mData;

    /// <summary>
    /// Seconds that RewardRetryWait and StageLoseAnimWait wait before acting. StartLoseAnim resets
    /// it to 2, and it drops to 0 once the retry window has been shown or cancelled, so the later
    /// lose steps run at once.
    /// </summary>
    private float finishTime = 2.0f;

	// Use this for initialization
	void Awake () {
        mReadyAnimStart = false;
	}

     /// <summary>
     /// Empty method whose name LoseCompleteFadeOut passes to Fade.FadeIn as the completion target.
     /// </summary>
     private void CompleteFadeIn(){

     }

    // Use this for initialization
    void Start() {

        // The tutorial applies only when all four conditions hold: it is the first dash, the stage
        // is 0, no false starts have been counted, and this is not a reward-ad restart.
        if (Singleton<Game>.Instance.IsFirstDash && Singleton<Game>.Instance.StageNo == 0 && 
            Singleton<Game>.Instance.FlyingNum == 0 && !Singleton<Game>.Instance.IsRewardRestart)
        {
            mTutorialFlg=true;
        }
    }

    public void BeginGameStartAnimation()
    {
        // Mission data is loaded here because the fade chain started below ends in
        // BeginTitleAnimation, which reads mData.
        TitleBarAnimation.gameObject.SetActive(true);
        LoadMissionData();
        // The title bar fades in over 1 second, then the coroutine starts BeginTitleAnimationWait
        // by name, which waits another second. The title text therefore appears about 2 seconds
        // after this call.
        StartCoroutine(AnimationFadeIn(TitleBarAnimation, 1.0f, "BeginTitleAnimationWait"));
    }

    public void LoadMissionData()
    {
        // StageNo is zero-padded to two digits, so stage 3 loads "Data/Mission/Standard03" from a
        // Resources folder. Resources.Load returns null when no such asset exists.
        mData = Resources.Load<MissionExcelData>("Data/Mission/Standard" + Singleton<Game>.Instance.StageNo.ToString("D2"));
        Debug.Log("Load Data/Mission/" + Singleton<Game>.Instance.SelectCupType.ToString() + Singleton<Game>.Instance.StageNo.ToString("D2"));
    }


    /////////////////////////////////////////////////////////////
    //カメラ移動演出
    /////////////////////////////////////////////////////////////

    /// <summary>
    /// カメラ移動演出開始
    /// </summary>
    public void BeginTitleAnimation()
    {
        
        Debug.Log("BeginTitleAnimation");

        // The switch configures each index, and the item is then activated, auto-scaled and
        // dropped in. A continue skips that activation, so an item that should be hidden stays
        // inactive.
        for (int i = 0; i < 4; i++)
        {
            switch (i)
            {
                //ラウンド距離
                case 0:
                    // Flag-hunt rounds show no course length; case 1 hides the world label with
                    // the same test.
                    if (Singleton<Game>.Instance.SelectCupType == Mission.CupType.FlagHunt) continue;

                    tk2dSprite titleLengthSprite = (tk2dSprite)TitleStrAnimation[i].GetComponent("tk2dSprite");
                    // The length sprite follows the course length: Short gives "title_20m", Middle
                    // "title_35m" and Long "title_50m". Any other value keeps the sprite that was
                    // already set.
                    if (mData.courseLength == Mission.CourseLength.Short)
                    {
                        titleLengthSprite.spriteId = titleLengthSprite.GetSpriteIdByName("title_20m");
                    }
                    else if (mData.courseLength == Mission.CourseLength.Middle)
                    {
                        titleLengthSprite.spriteId = titleLengthSprite.GetSpriteIdByName("title_35m");
                    }
                    else if (mData.courseLength == Mission.CourseLength.Long)
                    {
                        titleLengthSprite.spriteId = titleLengthSprite.GetSpriteIdByName("title_50m");
                    }
                    break;

                //ラウンド世界
                case 1:
                    //フラッグラウンドは出さない
                    if (Singleton<Game>.Instance.SelectCupType == Mission.CupType.FlagHunt) continue;

                    tk2dSprite titleSeaSprite = (tk2dSprite)TitleStrAnimation[i].GetComponent("tk2dSprite");
                    string seaTitle = "title_0m";
                    // Languages other than Japanese use the "_usa" variant of this label.
                    if(Application.systemLanguage != SystemLanguage.Japanese)
                    {
                        seaTitle += "_usa";
                    }
                    titleSeaSprite.spriteId = titleSeaSprite.GetSpriteIdByName(seaTitle);
                    break;

                //ポイント数
                case 2:
                    //消えているフラグ
                    if (Singleton<Game>.Instance.SelectCourseRule == Mission.CourseRule.TotalTime) continue;

                    // Only PointMatch changes the sprite; its name is "title_" followed by
                    // mData.pointRule converted to text.
                    if (Singleton<Game>.Instance.SelectCourseRule == Mission.CourseRule.PointMatch)
                    {
                        tk2dSprite titlePointSprite = (tk2dSprite)TitleStrAnimation[i].GetComponent("tk2dSprite");
                        titlePointSprite.spriteId = titlePointSprite.GetSpriteIdByName("title_" + mData.pointRule);
                    }

                    break;

                //ルール表記
                case 3:
                    tk2dSprite titleRuleSprite = (tk2dSprite)TitleStrAnimation[i].GetComponent("tk2dSprite");
                    string ruleStr = string.Empty;
                    // The rule label is "title_tm" for TotalTime and "title_3p" for PointMatch,
                    // with "_en" appended outside Japanese. Any other rule leaves only the suffix,
                    // or an empty name.
                    if (mData.courseRule == Mission.CourseRule.TotalTime)
                    {
                        ruleStr = "title_tm";
                    }
                    else if (mData.courseRule == Mission.CourseRule.PointMatch)
                    {
                        ruleStr = "title_3p";
                    }

                    if (Application.systemLanguage != SystemLanguage.Japanese)
                    {
                        ruleStr += "_en";
                    }
                    titleRuleSprite.spriteId = titleRuleSprite.GetSpriteIdByName(ruleStr);
                    break;

                default:
                    break;
            }

            TitleStrAnimation[i].SetActive(true);
            // Scaling must run before StartAnimation, because the drop animation receives the
            // scale that AutoScaleSprite computes.
            AutoScaleSprite autoScaling = TitleStrAnimation[i].GetComponent<AutoScaleSprite>();
            autoScaling.Scaling();
            TitleStrAnimation[i].GetComponent<FallBouncingAnimation>().StartAnimation(autoScaling.Scale);
        }
    }

    /// <summary>
    /// カメラ移動演出終了
    /// </summary>
    public void EndTitleAnimation()
    {
        // Hides every title element, including both round sprites. Both BeginReadyAnimation and
        // BeginReadyAnimationFirst call this before the ready phase.
        TitleBarAnimation.gameObject.SetActive(false);
        for (int i = 0;i < 4;i++) {
            TitleStrAnimation[i].SetActive(false);
        }
        for (int i=0;i<2;i++)
        {
            TitleStageNumAnimation[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// タイトル演出の開始待ち時間
    /// </summary>
    private IEnumerator BeginTitleAnimationWait()
    {
        yield return new WaitForSeconds(1.0f);
        // If the ready phase started during the 1 second wait, the title text is skipped.
        if (!mReadyTimeFlg) BeginTitleAnimation();
    }

    /// <summary>
    /// ラウンド数演出
    /// </summary>
    public void BeginTitleStageNumAnimation()
    {
        // Started by name string, so the same name can be used to stop it.
        StartCoroutine("BeginTitleStageNumAnimationWait");
    }

    /// <summary>
    /// ラウンド数演出の開始待ち時間
    /// </summary>
    private IEnumerator BeginTitleStageNumAnimationWait()
    {
        yield return new WaitForSeconds(1.0f);
        // Both round sprites fade in over 1 second in parallel. The loop stops as soon as the
        // ready phase is active, and any sprites not yet shown stay hidden.
        for (int i = 0; i < 2; i++)
        {
            if (mReadyTimeFlg)
            {
                break;
            }
            TitleStageNumAnimation[i].gameObject.SetActive(true);
            StartCoroutine(AnimationFadeIn(TitleStageNumAnimation[i], 1.0f, string.Empty));
        }

        string round = "title_round";
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            round += "_en";
        }
        // The label sprite ids are set after the fade-ins have been started, and within the same
        // call, so the chosen labels are what the fade reveals.
        TitleStageNumAnimation[0].spriteId = TitleStageNumAnimation[0].GetSpriteIdByName(round);

        GameObject GUICamObj = GameObject.Find("GUICamera");
        tk2dCamera viewCamera = GUICamObj.GetComponent<tk2dCamera>();
        float widthRate = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
        float heightRate = viewCamera.TargetResolution.y / viewCamera.NativeResolution.y;

        // The round number is "title_r" plus the 1-based round, so GameNowStageNum 0 gives
        // "title_r1".
        if (Singleton<Game>.Instance.SelectCourseRule == Mission.CourseRule.TotalTime)
        {
            TitleStageNumAnimation[1].spriteId = TitleStageNumAnimation[1].GetSpriteIdByName("title_r" + (Singleton<Game>.Instance.GameNowStageNum + 1));

            if (Application.systemLanguage != SystemLanguage.Japanese)
            {
                Vector3 pos = TitleStageNumAnimation[1].gameObject.transform.position;
                // For non-Japanese labels the number sprite is moved to world x 401.
                pos.x = 401.0f;
                TitleStageNumAnimation[1].gameObject.transform.position = pos;
            }
        }
        else
        {
            // Point matches show the number for every round but the last. With StageNum 3, rounds
            // 0 and 1 show "title_r1" and "title_r2". Round 2 swaps the label to the playoff
            // sprite and hides the number.
            if (Singleton<Game>.Instance.GameNowStageNum < Singleton<BeachGameBase>.Instance.StageNum - 1)
            {
                TitleStageNumAnimation[1].spriteId = TitleStageNumAnimation[1].GetSpriteIdByName("title_r" + (Singleton<Game>.Instance.GameNowStageNum + 1));

                if (Application.systemLanguage != SystemLanguage.Japanese)
                {
                    Vector3 pos = TitleStageNumAnimation[1].gameObject.transform.position;
                    pos.x = 401.0f;
                    TitleStageNumAnimation[1].gameObject.transform.position = pos;
                }
            }
            else
            {
                string playoff = "title_playoff";
                if (Application.systemLanguage != SystemLanguage.Japanese)
                {
                    playoff += "_en";
                }
                TitleStageNumAnimation[0].spriteId = TitleStageNumAnimation[0].GetSpriteIdByName(playoff);
                TitleStageNumAnimation[1].gameObject.SetActive(false);
            }
        }
    }

    /////////////////////////////////////////////////////////////
    //スタート前演出
    /////////////////////////////////////////////////////////////

    /// <summary>
    /// スタート前演出開始
    /// </summary>
    public void BeginReadyAnimation()
    {
        // Normal start: the title is hidden and the countdown is started by name, so FlyingStart
        // can stop it.
        EndTitleAnimation();
        ReadyAnimation.gameObject.SetActive(true);
        StartCoroutine("EndReadyWaitTime");
        mFlyingFlg = false;
        mReadyTimeFlg = true;

        mReadyAnimStart = true;

    }

    public void BeginReadyAnimationFirst()
    {
        EndTitleAnimation();
        // Tutorial variant: it opens the tutorial window, runs no countdown and keeps the ready
        // sprite hidden. BeginReadyAnimation2 later shows the sprite and starts the countdown.
        Singleton<BeachGameGUIManager>.Instance.OpenTutorialWindow();
        ReadyAnimation.gameObject.SetActive(false);
        mFlyingFlg = false;
        mReadyTimeFlg = true;

        mReadyAnimStart = true;
    }

    public void BeginReadyAnimation2()
    {
        ReadyAnimation.gameObject.SetActive(true);
        // Starts the tutorial countdown. FlyingStart stops only "EndReadyWaitTime" by name, so it
        // does not stop this one.
        StartCoroutine("EndReadyWaitTimeFirst");
        mFlyingFlg = false;
        mReadyTimeFlg = true;

        mReadyAnimStart = true;
    }

    private IEnumerator EndReadyWaitTimeFirst()
    {
        // Iterations 0 to 2 each wait 1 second and then show sub-sprite 0, 1 and 2. The fourth
        // iteration waits GameStartWait and leaves the loop. Total time is 3 + GameStartWait
        // seconds, for example 4 seconds when GameStartWait is 1.
        int count = 0;
        while (true)
        {
            if (count < 3)
            {
                yield return new WaitForSeconds(1.0f);
            }
            else {
                yield return new WaitForSeconds(Singleton<BeachGameBase>.Instance.GameStartWait);
            }

            if (count >= 3)
            {
                break;
            }
            ReadySubAnimation[count].gameObject.SetActive(true);

            count++;
        }
        // The tutorial continues with the second tutorial window and the tutorial start cue. That
        // cue keeps the ready flag set rather than entering GameMain.
        Singleton<BeachGameGUIManager>.Instance.OpenTutorial2();
        BeginStartAnimationFirst();
        ReadyAnimation.gameObject.SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            ReadySubAnimation[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// スタート前演出の待ち時間
    /// </summary>
    private IEnumerator EndReadyWaitTime()
    {
        // Same timing as EndReadyWaitTimeFirst: three sub-sprites one second apart, then
        // GameStartWait seconds before the start.
        int count = 0;
        while (true)
        {
            if (count < 3)
            {
                yield return new WaitForSeconds(1.0f);
            }
            else {
                yield return new WaitForSeconds(Singleton<BeachGameBase>.Instance.GameStartWait);
            }

            if (count >= 3)
            {
                break;
            }
            ReadySubAnimation[count].gameObject.SetActive(true);

            count++;
        }

        // If a false start was flagged, the start cue is skipped and the ready sprites stay as
        // FlyingStart left them.
        if (!mFlyingFlg)
        {
            BeginStartAnimation();
            ReadyAnimation.gameObject.SetActive(false);
            for (int i = 0; i < 3; i++)
            {
                ReadySubAnimation[i].gameObject.SetActive(false);
            }
        }
    }


    /////////////////////////////////////////////////////////////
    //スタート演出
    /////////////////////////////////////////////////////////////

    public void BeginStartAnimationFirst() {
        // Keeps the ready flag set and leaves the game state unchanged. The start sprite is found
        // by its path under the GUI manager's transform.
        mReadyTimeFlg = true;
        mReadyAnimStart = false;
        Singleton<BeachGameGUIManager>.Instance.transform.Find("Production/ReadyAnim/Start").gameObject.SetActive(true);
        Singleton<SoundManager>.Instance.PlaySE("SE_Start");

    }

    /// <summary>
    /// スタート演出開始
    /// </summary>
    public void BeginStartAnimation()
    {
        // Clearing the ready flag and switching to GameMain opens the round. Both dash buttons are
        // enabled and the NPCs start in the same call as the start cue.
        mReadyTimeFlg = false;
        Singleton<BeachGameBase>.Instance.NowGameState = BeachGameBase.GameState.GameMain;
        Singleton<BeachGameGUIManager>.Instance.SetMainGUISpriteActive("StartSprite", true);
        Singleton<BeachGameGUIManager>.Instance.StartSpriteAnimStart();
        Singleton<BeachGameGUIManager>.Instance.SetDushButtonState(0, true);
        Singleton<BeachGameGUIManager>.Instance.SetDushButtonState(1, true);

        Singleton<NPCAIManager>.Instance.NPCStart();
        StartAnimation.gameObject.SetActive(true);
        StartAnimation.StartAnimation();

        Singleton<SoundManager>.Instance.PlaySE("SE_Start");
    }

    /// <summary>
    /// スタート演出終了
    /// </summary>
    public void EndStartAnimation()
    {
        // The start graphic stays on screen 0.5 seconds longer before it is hidden.
        StartCoroutine("EndStartDrawWait");
    }

    /// <summary>
    /// スタート演出終了待ち時間
    /// </summary>
    private IEnumerator EndStartDrawWait()
    {
        yield return new WaitForSeconds(0.5f);
        StartAnimation.gameObject.SetActive(false);
    }


    /////////////////////////////////////////////////////////////
    //フライング演出
    /////////////////////////////////////////////////////////////

    /// <summary>
    /// フライング演出開始
    /// </summary>
    public void FlyingStart()
    {
        mFlyingFlg = true;

        //フライング3語テクスチャ変更
        string falseStartName = "falsestart";
        // The name is "falsestart_jp" in Japanese and "falsestart_en" in every other language.
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            falseStartName += "_en";
        }
        else
        {
            falseStartName += "_jp";
        }
        FlyingStartSprite.spriteId = FlyingStartSprite.GetSpriteIdByName(falseStartName);

        FlyingStartSprite.gameObject.SetActive(true);
        // The string form of StopCoroutine stops only coroutines started with the same name
        // string, which is how BeginReadyAnimation starts this one.
        StopCoroutine("EndReadyWaitTime");
        ReadyAnimation.gameObject.SetActive(false);
        // All three countdown sub-sprites are hidden, however many had appeared.
        for (int i = 0; i < 3; i++)
        {
            ReadySubAnimation[i].gameObject.SetActive(false);
        }

        Singleton<SoundManager>.Instance.PlaySE("SE_Frying");
    }


    /////////////////////////////////////////////////////////////
    //ステージクリア演出
    /////////////////////////////////////////////////////////////

    /// <summary>
    /// ステージクリア演出開始
    /// </summary>
    public void StageClearStart()
    {
        // The cup type is set to Standard before the clear is recorded.
        Singleton<Game>.Instance.SelectCupType = Mission.CupType.Standard;

        // The stage's best star count only rises: it is replaced only when the current
        // GetStarStandard result is greater.
        if (Singleton<Game>.Instance.GetStarStandard() > Singleton<Game>.Instance.StageInfoDataStandard[Singleton<Game>.Instance.StageNo].IsClearFlagNum)
        {
            Singleton<Game>.Instance.StageInfoDataStandard[Singleton<Game>.Instance.StageNo].IsClearFlagNum = Singleton<Game>.Instance.GetStarStandard();
        }
        Debug.Log("StageClearStart");
        Singleton<Game>.Instance.GameWinFlg = true;
        Singleton<Game>.Instance.StageEndFlg = true;
        // Read before SetStageClearFlg, so the unlock below runs only the first time this stage is
        // cleared.
        bool oldClearFlg = Singleton<Game>.Instance.GetStageClearFlg(Mission.CupType.Standard, Singleton<Game>.Instance.StageNo);
        Singleton<Game>.Instance.SetStageClearFlg(Mission.CupType.Standard, Singleton<Game>.Instance.StageNo);

        //アンロック
        Singleton<Game>.Instance.OpenCharaFlg = false;
        Singleton<Game>.Instance.OpenStageFlg = false;

        //ランダム成長
        Singleton<Game>.Instance.growUpSpeed = Random.Range(2, 5);
        Singleton<Game>.Instance.growUpAcceleration = Random.Range(2, 5);
        Singleton<Game>.Instance.growUpReflection = Random.Range(2, 5);

        Debug.Log("StageClearStart 1");


        // Indices 0 to 15 are scanned and the first locked one is unlocked. For example, if 0 to 5
        // are already unlocked, index 6 opens and OpenStageNum becomes 6. Save runs only in this
        // branch, and nothing opens if all 16 are unlocked.
        int maxCourse = 16;
        //クリアしていなかったら 次のステージで一番最初のステージをアンロック
        if (!oldClearFlg)
        {
            for (int i = 0; i < maxCourse; i++)
            {
                if (!Singleton<Game>.Instance.GetStageUnlockFlg(Mission.CupType.Standard, i))
                {
                    Singleton<Game>.Instance.SetStageUnlockFlg(Mission.CupType.Standard, i);
                    Singleton<Game>.Instance.Save();
                    Singleton<Game>.Instance.OpenStageFlg = true;
                    Singleton<Game>.Instance.OpenStageNum = i;

                    break;
                }
            }
        }

        Debug.Log("StageClearStart 3");

        Singleton<BeachGameGUIManager>.Instance.SetMainGUIActive(false);
        GetFlagAnimtion.GetFlagSlide.gameObject.SetActive(false);
        GetFlagAnimtion.GetFlagAlpha.gameObject.SetActive(false);

        GetFlagAnimtion_Sea.GetFlagSlide.gameObject.SetActive(false);
        GetFlagAnimtion_Sea.GetFlagAlpha.gameObject.SetActive(false);

        // Every character model except the player's is hidden.
        for (int i = 0; i < Singleton<CharacterModelManager>.Instance.CharaNowNum; i++)
        {
            if (i == Player2.PLAYER_INDEX) continue;
            Singleton<CharacterModelManager>.Instance.SetActive(i, false);
        }

        Debug.Log("StageClearStart 4");

        //文字画像表示
        TitleBarAnimation.gameObject.SetActive(true);
        // The sea title bar is hidden, so only the land bar frames the clear logo.
        TitleBarAnimation_Sea.gameObject.SetActive(false);
        StageClearAnimtion.StageClearSlide.gameObject.SetActive(true);
        AutoScaleSprite autoScaling = StageClearAnimtion.StageClearSlide.gameObject.GetComponent<AutoScaleSprite>();
        autoScaling.Scaling();
        // The slide-in logo is the first clear step. StageClearScaleStart replaces it with the
        // bouncing logo, and StageClearAlphaStart adds the fading one.
        StageClearAnimtion.StageClearSlide.StartAnimation(autoScaling.Scale);

        Singleton<Game>.Instance.UpdateAchievement();

        Singleton<SoundManager>.Instance.StopBGM(SoundManager.BGMType.Primary);

        Debug.Log("StageClearStart End");
    }

    /// <summary>
    /// ステージクリア演出(ロゴ揺れ)開始
    /// </summary>
    public void StageClearScaleStart()
    {
        StageClearAnimtion.StageClearSlide.gameObject.SetActive(false);
        StageClearAnimtion.StageClearScale.gameObject.SetActive(true);
        StageClearAnimtion.StageClearScale.StartAnimation();
    }

    /// <summary>
    /// ステージクリア演出(in/out)開始
    /// </summary>
    public void StageClearAlphaStart()
    {
        StartCoroutine("StageClearAlphaAnim");
    }

    /// <summary>
    /// ステージクリア演出(in/out)ループ終了
    /// </summary>
    private IEnumerator StageClearAlphaAnim()
    {
        StageClearAnimtion.StageClearAlpha.gameObject.SetActive(true);
        tk2dSprite sprite = StageClearAnimtion.StageClearAlpha;
        // Alpha rises by deltaTime/0.5 each frame, so it reaches 1 in about 0.5 seconds (about 30
        // frames at 60 fps). It then falls back to 0 over another 0.5 seconds. The clamp makes the
        // last frame of each half land exactly on 1 or 0.
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.0f);
        float alpha = 0.0f;
        while (true)
        {
            alpha += Time.deltaTime / 0.5f;
            if (alpha >= 1.0f)
            {
                alpha = 1.0f;
            }
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
            if (alpha >= 1.0f)
            {
                break;
            }
            yield return 0;
        }

        while (true)
        {
            alpha -= Time.deltaTime / 0.5f;
            if (alpha <= 0.0f)
            {
                alpha = 0.0f;
            }
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
            if (alpha <= 0.0f)
            {
                break;
            }
            yield return 0;
        }
        // The result wait starts only after the fade in and out have both finished.
        StartCoroutine("ResultDrawWait");
    }


    /////////////////////////////////////////////////////////////
    //ステージ失敗演出
    /////////////////////////////////////////////////////////////

    /// <summary>
    /// ステージ失敗演出開始
    /// </summary>
    public void StageLoseStart()
    {
        // A loss records the best stars like a clear does, but sets no clear flag and unlocks
        // nothing.
        Singleton<Game>.Instance.StageEndFlg = true;

        if (Singleton<Game>.Instance.GetStarStandard() > Singleton<Game>.Instance.StageInfoDataStandard[Singleton<Game>.Instance.StageNo].IsClearFlagNum)
        {
            Singleton<Game>.Instance.StageInfoDataStandard[Singleton<Game>.Instance.StageNo].IsClearFlagNum = Singleton<Game>.Instance.GetStarStandard();
        }
        Singleton<BeachGameGUIManager>.Instance.SetMainGUIActive(false);

        for (int i = 0; i < Singleton<CharacterModelManager>.Instance.CharaNowNum; i++)
        {
            if (i == Player2.PLAYER_INDEX) continue;
            Singleton<CharacterModelManager>.Instance.SetActive(i, false);
        }

        //ランダム成長
        Singleton<Game>.Instance.growUpSpeed = Random.Range(1, 3);
        Singleton<Game>.Instance.growUpAcceleration = Random.Range(1, 3);
        Singleton<Game>.Instance.growUpReflection = Random.Range(1, 3);

        TitleBarAnimation.gameObject.SetActive(true);
        StageLoseSprite.gameObject.SetActive(true);
        AutoScaleSprite autoScaling = StageLoseSprite.gameObject.GetComponent<AutoScaleSprite>();
        autoScaling.Scaling();
        StageLoseSprite.StartAnimation(autoScaling.Scale);
        // The false-start sprite is hidden in case this loss followed one.
        FlyingStartSprite.gameObject.SetActive(false);

        StartCoroutine("ResultDrawWait");

        Singleton<SoundManager>.Instance.StopBGM(SoundManager.BGMType.Primary);

    }

    /// <summary>
    /// ステージ失敗演出開始
    /// </summary>
    public void StageFailedStart()
    {
        // Shows the failed banner. Unlike StageLoseStart, it records no stars or growth.
        Singleton<BeachGameGUIManager>.Instance.SetMainGUIActive(false);

        TitleBarAnimation.gameObject.SetActive(true);
        StageFailedSprite.gameObject.SetActive(true);
        AutoScaleSprite autoScaling = StageFailedSprite.gameObject.GetComponent<AutoScaleSprite>();
        autoScaling.Scaling();
        StageFailedSprite.StartAnimation(autoScaling.Scale);
        FlyingStartSprite.gameObject.SetActive(false);

        Singleton<SoundManager>.Instance.StopBGM(SoundManager.BGMType.Primary);

        Singleton<SoundManager>.Instance.PlaySE("JIN_FlagMiss");

        GoogleAnalyticsV3.instance.LogEvent("PlayResult", "Failed", null, 0);
    }

    // <summary>
    /// リトライ演出開始
    /// </summary>
    public void StartLoseAnim()
    {


        // Reset to 2, so each failure waits 2 seconds before showing the retry window or running
        // the lose sequence.
        finishTime = 2.0f;

        // The ad retry is offered only when this run is not already a reward restart and the
        // reward manager reports IsLode. Otherwise points are added and the lose sequence starts.
        if(Singleton<Game>.Instance.IsRewardRestart == false && AdmobRewardManager.Instance.IsLode )
        {
            StartCoroutine("RewardRetryWait");
        }
        else
        {
            Singleton<BeachGameBase>.Instance.PointAdd();
            StartCoroutine("StageLoseAnimWait");
        }
    }
    


    public void RetryCancel()
    {
        // Declining the retry adds the points, restarts the time that RewardRetryWait froze, and
        // runs the lose sequence with no extra wait.
        Singleton<BeachGameBase>.Instance.PointAdd();

        finishTime = 0.0f;
        m_RetryUI.SetActive(false);
        // Required before StageLoseAnimWait starts: WaitForSeconds counts scaled time and would
        // not finish while timeScale is 0.
        Time.timeScale = 1.0f;
        StartCoroutine("StageLoseAnimWait");
    }

    public void StartRetry()
    {
        // Records that the pending reward is a retry before the ad is shown.
        Singleton<Game>.Instance.RewardShowID = Game.rewardShowID.Retry;
        AdmobRewardManager.Instance.Show();
        GoogleAnalyticsV3.instance.LogEvent("RewardStart", "GameRetry", null, 0);
    }

    public void RetrySuccess()
    {
        // Hides the retry window and the failed banner, then hands the restart to the GUI manager.
        m_RetryUI.SetActive(false);
        StageFailedSprite.gameObject.SetActive(false);

        Singleton<BeachGameGUIManager>.Instance.Restart();
        GoogleAnalyticsV3.instance.LogEvent("PlayResult", "Retry", null, 0);
    }

    private IEnumerator RewardRetryWait()
    {
        yield return new WaitForSeconds(finishTime);
        
        
        // Pauses scaled time while the retry window is open; RetryCancel sets it back to 1.
        Time.timeScale = 0.0f;

        string title = "retry_title";
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            title += "_en";
        }
        else
        {
            title += "_jp";
        }

        m_RetrySprite.spriteId = m_RetrySprite.GetSpriteIdByName(title);

        m_RetryUI.SetActive(true);
        // Set to 0 so that StageLoseAnimWait starts at once after a cancel.
        finishTime = 0.0f;
    }

    /// <summary>
    /// ステージロース演出の開始待機
    /// </summary>
    private IEnumerator StageLoseAnimWait()
    {
        yield return new WaitForSeconds(finishTime);
        // TotalTime goes straight to the lose fade. PointMatch shows the round result window,
        // except after the last round, which also fades out to the lose sequence. Other rules do
        // nothing here.
        if (Singleton<Game>.Instance.SelectCourseRule == Mission.CourseRule.TotalTime)
        {
            Singleton<Fade>.Instance.FadeOutLose(0.5f, gameObject, "LoseCompleteFadeOut");
        }
        else if (Singleton<Game>.Instance.SelectCourseRule == Mission.CourseRule.PointMatch)
        {
            if (Singleton<Game>.Instance.GameNowStageNum < Singleton<BeachGameBase>.Instance.StageNum - 1)
            {
                Singleton<BeachGameGUIManager>.Instance.SetResultGUIActive(true);
            }
            else
            {
                if (!Singleton<Game>.Instance.GetStageClearFlg(Singleton<Game>.Instance.SelectCupType, Singleton<Game>.Instance.StageNo) && Singleton<Game>.Instance.SelectCupType == Mission.CupType.Standard)
                {
                }
                Singleton<Fade>.Instance.FadeOut(0.5f, gameObject, "LoseCompleteFadeOut");
            }
        }
        
    }

        /// <summary>
        /// フェードアウトイベント
        /// </summary>
    private void LoseCompleteFadeOut()
    {
        // Runs when the fade-out completes. It fades back in with the "JIN_Lose" jingle, starts
        // the player's losing result, and replaces the failed banner with the lose banner through
        // StageLoseStart.
        Singleton<Fade>.Instance.FadeIn(0.5f, this.gameObject, "CompleteFadeIn", "JIN_Lose");
        Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).StartResult(false);
        StageFailedSprite.gameObject.SetActive(false);
        
        StageLoseStart();
    }

    ////////////////////////////////////////////////////////////
    //フラッグ獲得演出
    /////////////////////////////////////////////////////////////

    /// <summary>
    /// フラッグ獲得演出開始
    /// </summary>
    public void GetFlagStart()
    {
        // By default these point at the land flag sprites. The sea branch swaps in its own
        // children, so the rank sprites below are set on whichever set is shown.
        tk2dSprite Slidesprite = (tk2dSprite)transform.Find("GetFlagAnim/GetFlagSlide").gameObject.GetComponent("tk2dSprite");
        tk2dSprite Alphasprite = (tk2dSprite)transform.Find("GetFlagAnim/GetFlagAlpha").gameObject.GetComponent("tk2dSprite");
        // Stages 4 and 10 use the sea presentation; GetFlagAlphaStart uses the same test to pick
        // the matching fade.
        if (Singleton<Game>.Instance.StageNo == 4 || Singleton<Game>.Instance.StageNo == 10)
        {
            //海会場
            TitleBarAnimation_Sea.gameObject.SetActive(true);
            GetFlagAnimtion_Sea.GetFlagSlide.gameObject.SetActive(true);
            AutoScaleSprite autoScaling = GetFlagAnimtion_Sea.GetFlagSlide.gameObject.GetComponent<AutoScaleSprite>();
            autoScaling.Scaling();
            GetFlagAnimtion_Sea.GetFlagSlide.StartAnimation(autoScaling.Scale);
            Slidesprite = (tk2dSprite)transform.Find("GetFlagAnim_Sea/GetFlagAnim_Slide").gameObject.GetComponent("tk2dSprite");
            Alphasprite = (tk2dSprite)transform.Find("GetFlagAnim_Sea/GetFlagAnim_Alpha").gameObject.GetComponent("tk2dSprite");
        }
        else
        {
            //陸会場
            TitleBarAnimation.gameObject.SetActive(true);
            GetFlagAnimtion.GetFlagSlide.gameObject.SetActive(true);
            AutoScaleSprite autoScaling = GetFlagAnimtion.GetFlagSlide.gameObject.GetComponent<AutoScaleSprite>();
            autoScaling.Scaling();
            GetFlagAnimtion.GetFlagSlide.StartAnimation(autoScaling.Scale);
        }

        // FlagCatchRank 0 selects the "1st" pair, 1 the "2nd" pair, and any other value the "3rd"
        // pair.
        if (Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).FlagCatchRank == 0)
        {
            Slidesprite.spriteId = Slidesprite.GetSpriteIdByName("getflag_1st_00");
            Alphasprite.spriteId = Alphasprite.GetSpriteIdByName("getflag_1st_01");
        }
        else if (Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).FlagCatchRank == 1)
        {
            Slidesprite.spriteId = Slidesprite.GetSpriteIdByName("getflag_2nd_00");
            Alphasprite.spriteId = Alphasprite.GetSpriteIdByName("getflag_2nd_01");
        }
        else
        {
            Slidesprite.spriteId = Slidesprite.GetSpriteIdByName("getflag_3rd_00");
            Alphasprite.spriteId = Alphasprite.GetSpriteIdByName("getflag_3rd_01");
        }

        Singleton<SoundManager>.Instance.StopBGM(SoundManager.BGMType.Primary);
        Singleton<SoundManager>.Instance.PlaySE("JIN_FlagGet");
        GoogleAnalyticsV3.instance.LogEvent("PlayResult", "GetFlag", null, 0);
    }

    /// <summary>
    /// フラッグ獲得演出(in/out)開始
    /// </summary>
    public void GetFlagAlphaStart()
    {
        if (Singleton<Game>.Instance.StageNo == 4 || Singleton<Game>.Instance.StageNo == 10)
        {
            StartCoroutine("GetFlagAlphaAnim_Sea");
        }
        else {
            StartCoroutine("GetFlagAlphaAnim");
        }
    }

    /// <summary>
    /// フラッグ獲得演出終了
    /// </summary>
    public void GetFlagAnimEnd()
    {
        // Hands off to BeachGameBase.SetResult after the flag fade has finished.
        Singleton<BeachGameBase>.Instance.SetResult();
    }

    /// <summary>
    /// フラッグ獲得演出(in/out)ループ
    /// </summary>
    private IEnumerator GetFlagAlphaAnim()
    {
        // Same half-second fade in and half-second fade out as StageClearAlphaAnim, ending in
        // GetFlagAnimEnd.
        GetFlagAnimtion.GetFlagAlpha.gameObject.SetActive(true);
        tk2dSprite sprite = GetFlagAnimtion.GetFlagAlpha;
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.0f);
        float alpha = 0.0f;
        while (true)
        {
            alpha += Time.deltaTime / 0.5f;
            if (alpha >= 1.0f)
            {
                alpha = 1.0f;
            }
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
            if (alpha >= 1.0f)
            {
                break;
            }
            yield return 0;
        }

        while (true)
        {
            alpha -= Time.deltaTime / 0.5f;
            if (alpha <= 0.0f)
            {
                alpha = 0.0f;
            }
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
            if (alpha <= 0.0f)
            {
                break;
            }
            yield return 0;
        }
        GetFlagAnimEnd();
    }

    /// <summary>
    /// フラッグ獲得演出(in/out)ループ(海)
    /// </summary>
    private IEnumerator GetFlagAlphaAnim_Sea()
    {
        // Sea version of GetFlagAlphaAnim, run on the sea alpha sprite.
        GetFlagAnimtion_Sea.GetFlagAlpha.gameObject.SetActive(true);
        tk2dSprite sprite = GetFlagAnimtion_Sea.GetFlagAlpha;
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.0f);
        float alpha = 0.0f;
        while (true)
        {
            alpha += Time.deltaTime / 0.5f;
            if (alpha >= 1.0f)
            {
                alpha = 1.0f;
            }
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
            if (alpha >= 1.0f)
            {
                break;
            }
            yield return 0;
        }

        while (true)
        {
            alpha -= Time.deltaTime / 0.5f;
            if (alpha <= 0.0f)
            {
                alpha = 0.0f;
            }
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
            if (alpha <= 0.0f)
            {
                break;
            }
            yield return 0;
        }

        GetFlagAnimEnd();
    }

    /// <summary>
    /// 結果ウィンドウ描画待ち
    /// </summary>
    private IEnumerator ResultDrawWait()
    {
        // Waits 2 seconds; both the clear path and the lose path start it.
        yield return new WaitForSeconds(2.0f);
    }

    /// <summary>
    /// ポイント制リザルト表示
    /// </summary>
    public void PointMatchWindowDraw()
    {
        // Hides the title bar, the failed banner and both flag slides before the point-match
        // result window.
        TitleBarAnimation.gameObject.SetActive(false);
        StageFailedSprite.gameObject.SetActive(false);
        GetFlagAnimtion.GetFlagSlide.gameObject.SetActive(false);
        GetFlagAnimtion_Sea.GetFlagSlide.gameObject.SetActive(false);
    }

    /// <summary>
    /// 指定スプライトのアニメーションで透明度100%にする
    /// </summary>
    /// <param name="time">アニメーション完了時間</param>
    /// <param name="next">終了後起動コルーチン</param>
    private IEnumerator AnimationFadeIn(tk2dSprite sprite,float time,string next)
    {
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.0f);
        float alpha = 0.0f;
        while (true)
        {
            // The fade takes time seconds: alpha grows by deltaTime/time each frame. With time 1
            // at 60 fps, alpha gains about 0.0167 per frame.
            alpha += Time.deltaTime / time;
            if (alpha >= 1.0f)
            {
                alpha = 1.0f;
            }
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
            if (alpha >= 1.0f)
            {
                break;
            }
            yield return 0;
        }
        // next is started by name, so it must be the name of an IEnumerator method on this
        // component; an empty string ends the chain.
        if (next != string.Empty)
        {
            StartCoroutine(next);
        }
    }

    //スタート前演出フラグゲッター
    public bool ReadyTimeFlg
    {
        // True from any ready call until BeginStartAnimation runs.
        get { return mReadyTimeFlg; }
    }

    //フライングフラグゲッター
    public bool FlyingFlg
    {
        get { return mFlyingFlg; }
    }

    public bool ReadyAnimStart
    {
        // True while a ready variant has begun and BeginStartAnimationFirst has not yet reset it.
        get { return mReadyAnimStart; }
    }

    //チュートリアルフラグゲッター
    public bool TutorialFlg
    {
        get
        {
            return mTutorialFlg;
        }
        set
        {
            mTutorialFlg = value;
        }
    }
}
