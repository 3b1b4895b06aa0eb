/*
 * Runs the in-game HUD and player input for a beach race. Each frame it reads the analog pad,
 * device tilt, on-screen buttons and arrow keys, turns them into a 0–1 speed (acceleRight) and a
 * steering angle, and hands both to CharacterModelManager for the player index. The same speed
 * drives a meter needle: its top band triggers a stumble and its upper band fills a dash gauge
 * that starts a timed boost past 100. Other flows cover the sonar flag map, point-match results,
 * stage progression, menu return, unlock and grow-up windows, and a tutorial. Shared fields link
 * Update, button callbacks and coroutines that are started and stopped by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeachGameGUIManager : Singleton<BeachGameGUIManager>
{
    /// <summary>
    /// Filled from Input.acceleration each frame in GyroUpdate.
    /// </summary>
    private Vector3 acceleration;

    private Quaternion gyro;

    private GUIStyle labelStyle;

    /// <summary>
    /// Holds the previous frame's acceleration y, stored at the end of GyroUpdate outside the
    /// result state.
    /// </summary>
    private float oldAcceleration;

    private GameObject obj;

    [SerializeField]
    private float dushAngle = 5f;

    [SerializeField]
    private float acceleDefault = 0.15f;

    [SerializeField]
    private float speedDownDefault = 0.3f;

    [SerializeField]
    private float playerStartSpeed = 0.5f;

    [SerializeField]
    private float[] accelerationAngle = new float[2];

    [SerializeField]
    private float angleCoefficient = 1f;

    [SerializeField]
    private tk2dButton JumpButton;

    [SerializeField]
    private tk2dButton JumpButton_Analog;

    [SerializeField]
    private tk2dButton CatchButton_Analog;

    [SerializeField]
    private tk2dButton RunButton;

    [SerializeField]
    private tk2dSprite courseOutSprite;

    [SerializeField]
    private tk2dButton skipButton;

    [SerializeField]
    private GameDemoCamera demoCamera;

    [SerializeField]
    private GameObject mainGUI;

    [SerializeField]
    private GameObject pauseGUI;

    [SerializeField]
    private GameObject resultGUI;

    /// <summary>
    /// Supplies the analog pad readings: WidthPercentage for steering in AnalogAngleMath and
    /// HighPercentage for throttle in WalkUpdate.
    /// </summary>
    [SerializeField]
    public ControlManager controlManager;

    /// <summary>
    /// True selects analog-pad steering and the analog jump button sprite; false selects tilt
    /// steering outside the editor.
    /// </summary>
    [SerializeField]
    public bool analogFlag;

    [SerializeField]
    private GameObject[] tutorialGUI;

    [SerializeField]
    private GameObject tutorialGUI_00;

    [SerializeField]
    private GameObject tutorialGUI_00_01;

    [SerializeField]
    private GameObject tutorialGUI_01;

    [SerializeField]
    private GameObject tutorialGUI_02;

    [SerializeField]
    private GameObject tutorialGUI_03;

    [SerializeField]
    private GameObject tutorialGUI_04;

    [SerializeField]
    private GameObject tutorialGUI_05;

    [SerializeField]
    private GameObject tutorialGUI_06;

    private CharacterModelManager charaManager;

    /// <summary>
    /// Set by left-side button or key down and cleared on release. ButtonUpdate starts the
    /// two-button combo when this and touchRight are both set.
    /// </summary>
    private bool touchLeft;

    private bool touchRight;

    /// <summary>
    /// Raised only by the left arrow key and reset together with acceleRight; the character is
    /// driven by acceleRight alone.
    /// </summary>
    private float acceleLeft;

    /// <summary>
    /// Current run speed in the 0–1 range. Taps and the pad raise it, GyroUpdate decays it and
    /// passes it to Run each frame, and MeterNeedle reads it as the needle position.
    /// </summary>
    private float acceleRight;

    /// <summary>
    /// Consecutive presses on one side. A press on the other side resets it, and so does the
    /// matching SetNotDownTime coroutine when it finishes.
    /// </summary>
    private int countLeft;

    private int countRight;

    /// <summary>
    /// While true, a press counts as recent. On the right side this suspends speed decay in
    /// GyroUpdate until SetNotDownTimeRight clears it 0.05 s later.
    /// </summary>
    private bool notDownLeft;

    private bool notDownRight;

    /// <summary>
    /// Marks a running MultiButtonTouch coroutine so ButtonUpdate starts at most one per two-button
    /// press.
    /// </summary>
    private bool multiTouchCehek;

    /// <summary>
    /// True for one second after the course-out sprite is shown; calls to SetCourseOutSpriteActive
    /// during that time are ignored.
    /// </summary>
    private bool courseOutActiveFlg;

    /// <summary>
    /// Set by a run-button tap and cleared once speed drops to zero.
    /// </summary>
    private bool touchRun;

    /// <summary>
    /// Dash gauge value. It rises 0.6 per frame in the safe band, and once above 100 it falls 0.5
    /// per frame during the boost. The dash bar shows it divided by 100.
    /// </summary>
    private float DashCount;

    /// <summary>
    /// Extra allowance above the pad value that WalkUpdate accelerates toward. It grows 0.004 per
    /// pad frame while speed already exceeds 95% of the pad value, decays 0.01 per decay frame, and
    /// is zeroed when a boost ends.
    /// </summary>
    private float AcceleBure;

    private int AcceleBureTime;

    /// <summary>
    /// While true the red band cannot cause a stumble, the dash gauge drains instead of filling,
    /// and both meter gauges are moved off screen.
    /// </summary>
    private bool BoostTime;

    /// <summary>
    /// Frame counter during a boost; it only sets the blink phase of the dash indicator.
    /// </summary>
    private int BoostCount;

    /// <summary>
    /// Frames spent stumbling. It is zeroed when a stumble starts and when the danger sprite is
    /// hidden.
    /// </summary>
    private int StumbleCount;

    private const float waitSpeed = 0f;

    /// <summary>
    /// Width of the red band at the top of the speed meter, as a fraction of full speed. Speed
    /// above 1 − 0.05 = 0.95 stumbles.
    /// </summary>
    private float RedSize = 0.05f;

    /// <summary>
    /// Width of the safe band just below the red band. Speed above 1 − (0.05 + 0.3) = 0.65 fills
    /// the dash gauge.
    /// </summary>
    private float SafeSize = 0.3f;

    /// <summary>
    /// Seconds since the player left Standby, counted only in non-Standard cups. The sonar map
    /// appears once it reaches the stage's wait time.
    /// </summary>
    private float FlagMapDisplayWaitTimer;

    private const float startCoefficient = 0.2f;

    /// <summary>
    /// Mission data for the current stage. Its mapType chooses the sonar map scale and offsets, and
    /// its openChara chooses the unlock sprite.
    /// </summary>
    private MissionExcelData mData;

    /// <summary>
    /// Count of consecutive left presses; the right count is zeroed whenever this one rises.
    /// </summary>
    public int CountLeft
    {
        get
        {
            return this.countLeft;
        }
    }

    public int CountRight
    {
        get
        {
            return this.countRight;
        }
    }

    public bool boostTime
    {
        get
        {
            return this.BoostTime;
        }
    }

    public float dashCount
    {
        get
        {
            return this.DashCount;
        }
    }

    public GameDemoCamera DemoCamera
    {
        get
        {
            return this.demoCamera;
        }
    }

    /// <summary>
    /// Write-only access for outside code. The value set here is decayed and passed to Run on the
    /// next GyroUpdate.
    /// </summary>
    public float AcceleRight
    {
        set
        {
            this.acceleRight = value;
        }
    }

    private void CompleteFadeIn()
    {
    }

    /// <summary>
    /// Hides every tutorial panel, the main HUD and the result screen, and clears per-side input
    /// state before any Start runs. The panels must be hidden here so the tutorial methods can turn
    /// them on one at a time.
    /// </summary>
    private void Awake()
    {
        base.transform.Find("Main/Tutorial_StartSprite").gameObject.SetActive(false);
        this.tutorialGUI_00.SetActive(false);
        this.tutorialGUI_00_01.SetActive(false);
        this.tutorialGUI_01.SetActive(false);
        this.tutorialGUI_02.SetActive(false);
        this.tutorialGUI_03.SetActive(false);
        this.tutorialGUI_04.SetActive(false);
        this.tutorialGUI_05.SetActive(false);
        this.tutorialGUI_06.SetActive(false);
        this.touchLeft = (this.touchRight = false);
        this.acceleLeft = (this.acceleRight = 0f);
        this.countLeft = (this.countRight = 0);
        this.notDownLeft = (this.notDownRight = false);
        this.multiTouchCehek = false;
        this.mainGUI.SetActive(false);
        this.resultGUI.SetActive(false);
        // Needed so the run and jump buttons can be held at the same time for the two-button
        // combo.
        Input.multiTouchEnabled = true;
    }

    private void Start()
    {
        // Both jump buttons jump while dashing; the catch button tries a catch. Every button-up on
        // the left side, including the catch button, clears touchLeft.
        this.JumpButton.ButtonDownEvent += new tk2dButton.ButtonHandlerDelegate(this.DushButtonTouchBeginLeft);
        this.JumpButton_Analog.ButtonDownEvent += new tk2dButton.ButtonHandlerDelegate(this.DushButtonTouchBeginLeft);
        this.CatchButton_Analog.ButtonDownEvent += new tk2dButton.ButtonHandlerDelegate(this.CatchButtonTouchBeginLeft);
        // The run button is the tap-to-accelerate input; its up event clears touchRight.
        this.RunButton.ButtonDownEvent += new tk2dButton.ButtonHandlerDelegate(this.DushButtonTouchBeginRight);
        this.JumpButton.ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate(this.DushButtonTouchEndedLeft);
        this.JumpButton_Analog.ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate(this.DushButtonTouchEndedLeft);
        this.CatchButton_Analog.ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate(this.DushButtonTouchEndedLeft);
        this.RunButton.ButtonUpEvent += new tk2dButton.ButtonHandlerDelegate(this.DushButtonTouchEndedRight);
        this.charaManager = Singleton<CharacterModelManager>.Instance;
        this.labelStyle = new GUIStyle();
        // Label font height scales with screen height, for example 1080 / 22 = 49 pixels.
        this.labelStyle.fontSize = Screen.height / 22;
        this.labelStyle.normal.textColor = Color.white;
        this.mData = Resources.Load<MissionExcelData>(string.Concat(new object[]
        {
            "Data/Mission/",
            Singleton<Game>.Instance.SelectCupType,
            Singleton<Game>.Instance.StageNo.ToString("D2")
        }));
        // Loads the mission asset for the current stage from the Standard set; for stage 5 the
        // path is "Data/Mission/Standard05". The result sets the map type used by FlagMapUpdate.
        this.mData = Resources.Load<MissionExcelData>("Data/Mission/Standard" + Singleton<Game>.Instance.StageNo.ToString("D2"));
        this.FlagMapDisplayWaitTimer = 0f;
        // In Flag Hunt the map starts hidden and the countdown panel is shown. The map sprite is
        // switched to the sonar area before FlagMapUpdate reveals it.
        if (Singleton<Game>.Instance.SelectCupType == Mission.CupType.FlagHunt)
        {
            Singleton<BeachGameGUIManager>.Instance.SetMainGUISpriteActive("FlagMap", false);
            Singleton<BeachGameGUIManager>.Instance.SetMainGUISpriteActive("FlagMapBefore", true);
            GameObject flagMapObj = this.mainGUI.transform.Find("FlagMap").gameObject;
            tk2dSprite flagMapSprite = (tk2dSprite)flagMapObj.GetComponent("tk2dSprite");
            flagMapSprite.spriteId = flagMapSprite.GetSpriteIdByName("sonar_area");
        }
        // A stage demo run hides the whole tutorial tree and the panels Awake already hid.
        if (Singleton<Game>.Instance.StageDemoFlg)
        {
            base.transform.Find("Tutorial").gameObject.SetActive(false);
            base.transform.Find("Main/Tutorial_StartSprite").gameObject.SetActive(false);
            this.tutorialGUI_00.SetActive(false);
            this.tutorialGUI_00_01.SetActive(false);
            this.tutorialGUI_01.SetActive(false);
            this.tutorialGUI_02.SetActive(false);
            this.tutorialGUI_03.SetActive(false);
            this.tutorialGUI_04.SetActive(false);
            this.tutorialGUI_05.SetActive(false);
            this.tutorialGUI_06.SetActive(false);
        }
    }

    /// <summary>
    /// Order matters. GyroUpdate settles this frame's speed and calls Run first, the meters then
    /// read that speed, and MeterNeedle may set a stumble or boost that the next frame's input
    /// handling will see. Keyboard input is read last, so its changes to speed reach the character
    /// on the next frame.
    /// </summary>
    private void Update()
    {
        this.GyroUpdate();
        this.MeterNeedle();
        this.MeterGauge();
        this.MeterSafeGauge();
        this.MeterDashGauge();
        this.ButtonUpdate();
        this.FlagMapUpdate();
        // Arrow keys mirror the touch controls: a press during the ready window is a flying start,
        // the first press leaves Standby, and later presses steer and accelerate.
        if (Input.GetKeyDown("left"))
        {
            if (Singleton<GameProductionManager>.Instance.ReadyTimeFlg)
            {
                // Pressing during the ready window starts the flying sequence, hides the HUD and
                // waits in FlyingWait. Return stops any other input this frame.
                Singleton<GameProductionManager>.Instance.FlyingStart();
                this.SetMainGUIActive(false);
                base.StartCoroutine("FlyingWait");
                return;
            }
            if (Singleton<BeachGameBase>.Instance.NowGameState != BeachGameBase.GameState.GameMain)
            {
                return;
            }
            if (this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.Standby)
            {
                this.charaManager.ChangeState(Player2.PLAYER_INDEX, Player2.PlayerState.StartDush);
                // Leaving Standby seeds both speeds with playerStartSpeed, so the runner does not
                // start from zero.
                this.acceleLeft = (this.acceleRight = this.playerStartSpeed);
            }
            else if (this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.StartDush)
            {
                // During the start-dash animation, each press speeds the animator up by 0.1
                // instead of adding run speed.
                this.charaManager.AddAnimtorSpeed(Player2.PLAYER_INDEX, 0.1f);
            }
            else
            {
                if (this.notDownLeft)
                {
                    // Restarting the timer by name makes the one-second window run from the latest
                    // press, not the first one.
                    base.StopCoroutine("SetNotDownTimeLeft");
                }
                this.touchLeft = true;
                this.notDownLeft = true;
                base.StartCoroutine("SetNotDownTimeLeft");
                this.charaManager.AddAngle(Player2.PLAYER_INDEX, -this.dushAngle);
                // Example: with acceleDefault 0.15 and RunAcceleRate 1.2, each press adds 0.18,
                // and the value is capped at 1.
                this.acceleLeft += this.acceleDefault * this.charaManager.GetCharaData(Player2.PLAYER_INDEX).RunAcceleRate;
                if (this.acceleLeft >= 1f)
                {
                    this.acceleLeft = 1f;
                }
                this.countLeft++;
                // Pressing the opposite side breaks the other side's streak.
                this.countRight = 0;
            }
        }
        else if (Input.GetKeyUp("left"))
        {
            this.touchLeft = false;
        }
        if (Input.GetKeyDown("right"))
        {
            if (Singleton<GameProductionManager>.Instance.ReadyTimeFlg)
            {
                Singleton<GameProductionManager>.Instance.FlyingStart();
                this.SetMainGUIActive(false);
                base.StartCoroutine("FlyingWait");
                return;
            }
            if (Singleton<BeachGameBase>.Instance.NowGameState != BeachGameBase.GameState.GameMain)
            {
                return;
            }
            if (this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.Standby)
            {
                this.charaManager.ChangeState(Player2.PLAYER_INDEX, Player2.PlayerState.StartDush);
                this.acceleLeft = (this.acceleRight = this.playerStartSpeed);
            }
            else if (this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.StartDush)
            {
                this.charaManager.AddAnimtorSpeed(Player2.PLAYER_INDEX, 0.1f);
            }
            else
            {
                if (this.notDownRight)
                {
                    base.StopCoroutine("SetNotDownTimeRight");
                }
                this.touchRight = true;
                this.notDownRight = true;
                base.StartCoroutine("SetNotDownTimeRight");
                // The right key steers by a positive angle, the mirror of the left key.
                this.charaManager.AddAngle(Player2.PLAYER_INDEX, this.dushAngle);
                this.acceleRight += this.acceleDefault * this.charaManager.GetCharaData(Player2.PLAYER_INDEX).RunAcceleRate;
                if (this.acceleRight >= 1f)
                {
                    this.acceleRight = 1f;
                }
                this.countRight++;
                this.countLeft = 0;
            }
        }
        else if (Input.GetKeyUp("right"))
        {
            this.touchRight = false;
        }
        // Space tries a running catch on every frame it is held while dashing; holding down jumps
        // on every frame it is held.
        if (Input.GetKey(KeyCode.Space) && this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.Dush)
        {
            this.charaManager.RunningCatchCheck(Player2.PLAYER_INDEX);
        }
        if (Input.GetKey("down"))
        {
            this.charaManager.JumpStart(Player2.PLAYER_INDEX);
        }
    }

    /// <summary>
    /// Steers the player from tilt or the analog pad, applies speed decay, and hands the final
    /// speed to Run. It returns at once during a flying start, so neither the pad nor Run updates
    /// during that sequence.
    /// </summary>
    private void GyroUpdate()
    {
        if (Singleton<GameProductionManager>.Instance.FlyingFlg)
        {
            return;
        }
        // The pad throttle runs before decay, so a pad press that sets notDownRight this frame
        // also stops this frame's decay.
        this.WalkUpdate();
        Input.gyro.enabled = true;
        this.gyro = Input.gyro.attitude;
        this.acceleration = Input.acceleration;
        if (Singleton<BeachGameBase>.Instance.NowGameState != BeachGameBase.GameState.Result)
        {
            // Steering applies only from the Swim state onward in the enum order; earlier states
            // such as Standby and StartDush get no angle change.
            if (this.charaManager.GetCharaData(Player2.PLAYER_INDEX).NowState >= Player2.PlayerState.Swim)
            {
                if (!this.analogFlag)
                {
                    // Scales the gyro gravity x component by 180/π. Example: 0.2 gives about
                    // 11.46, which steers if it lies inside the accelerationAngle band.
                    float tiltAngle = Input.gyro.gravity.x * 180f / Mathf.PI;
                    if (!Application.isEditor)
                    {
                        // The value steers only when its magnitude is at least
                        // accelerationAngle[0] and below accelerationAngle[1]. Example with band
                        // {5, 40}: ±11.46 steers, while 3 and 45 pass 0.
                        if ((tiltAngle >= this.accelerationAngle[0] || tiltAngle <= -this.accelerationAngle[0]) && tiltAngle < this.accelerationAngle[1] && tiltAngle > -this.accelerationAngle[1])
                        {
                            // The angle is multiplied by deltaTime, so steering rate is per second
                            // and frame-rate independent.
                            this.charaManager.AddAngle(Player2.PLAYER_INDEX, tiltAngle * this.angleCoefficient * Time.deltaTime);
                        }
                        else
                        {
                            // Outside the band the call still runs, with zero added.
                            this.charaManager.AddAngle(Player2.PLAYER_INDEX, 0f);
                        }
                    }
                }
                else
                {
                    // Pad steering goes through AnalogAngleMath, which gives less maximum turn at
                    // higher speed.
                    this.charaManager.AddAngle(Player2.PLAYER_INDEX, this.AnalogAngleMath() * this.angleCoefficient * Time.deltaTime);
                }
            }
            this.oldAcceleration = this.acceleration.y;
        }
        // Decay runs only when no recent right press is holding speed up. Example at 60 fps with
        // speedDownDefault 0.3 and rate 1: 0.3 × (1/60) × 2 = 0.01 lost per frame.
        if (this.charaManager.GetCharaData(Player2.PLAYER_INDEX).NowState >= Player2.PlayerState.Swim && this.acceleRight > 0f && !this.notDownRight)
        {
            this.acceleRight -= this.speedDownDefault * this.charaManager.GetCharaData(Player2.PLAYER_INDEX).RunSpeedDownRate * Time.deltaTime * 2f;
            if (this.acceleRight <= 0f)
            {
                this.acceleRight = 0f;
            }
            // The pad allowance shrinks at the same time, so easing off the pad lowers the speed
            // target too.
            this.AcceleBure -= 0.01f;
            if (this.AcceleBure < 0f)
            {
                this.AcceleBure = 0f;
            }
        }
        if (Singleton<BeachGameBase>.Instance.NowGameState == BeachGameBase.GameState.Result)
        {
            // In the result state speed is squared each frame, which slows the runner to a stop
            // for values below 1. Example: 0.8 becomes 0.64, then 0.41, then 0.17.
            this.acceleRight = Mathf.Pow(this.acceleRight, 2f);
        }
        if (this.acceleRight <= 0f)
        {
            this.touchRun = false;
        }
        // Called every non-flying frame, so anything that changes acceleRight reaches the
        // character here.
        this.charaManager.Run(Player2.PLAYER_INDEX, this.acceleRight);
    }

    /// <summary>
    /// In GameMain, starts the two-button combo when both sides are held and shows the catch button
    /// while a jump catch is possible. It also sets the jump sprite to its on image in other
    /// states.
    /// </summary>
    private void ButtonUpdate()
    {
        if (Singleton<BeachGameBase>.Instance.NowGameState != BeachGameBase.GameState.GameMain)
        {
            return;
        }
        // If both sides are held, a single MultiButtonTouch coroutine is started. Releasing either
        // side before its 0.08 s wait ends stops it, so both must stay down.
        if (this.touchLeft && this.touchRight)
        {
            if (!this.multiTouchCehek)
            {
                base.StartCoroutine("MultiButtonTouch");
            }
        }
        else if (this.multiTouchCehek)
        {
            this.multiTouchCehek = false;
            base.StopCoroutine("MultiButtonTouch");
        }
        // While dashing or swimming, the catch button is visible only when the character reports a
        // jump catch is possible.
        if (this.charaManager.GetCharaData(Player2.PLAYER_INDEX).NowState == Player2.PlayerState.Dush || this.charaManager.GetCharaData(Player2.PLAYER_INDEX).NowState == Player2.PlayerState.Swim)
        {
            if (this.charaManager.GetCharaData(Player2.PLAYER_INDEX).GetJumpCatchFlg())
            {
                Singleton<BeachGameGUIManager>.Instance.SetMainGUISpriteActive("CatchButton_Analog", true);
            }
            else
            {
                Singleton<BeachGameGUIManager>.Instance.SetMainGUISpriteActive("CatchButton_Analog", false);
            }
        }
        else
        {
            tk2dSprite jumpSprite;
            // The jump button that matches the control mode gets the on sprite.
            if (this.analogFlag)
            {
                jumpSprite = (tk2dSprite)this.JumpButton_Analog.gameObject.GetComponent("tk2dSprite");
            }
            else
            {
                jumpSprite = (tk2dSprite)this.JumpButton.gameObject.GetComponent("tk2dSprite");
            }
            jumpSprite.spriteId = jumpSprite.GetSpriteIdByName("button_jump_on");
        }
    }

    /// <summary>
    /// Runs in non-Standard cups. It shows a countdown until the stage's wait time has passed, then
    /// draws the sonar map with the player's position and heading and each uncaught flag.
    /// </summary>
    private void FlagMapUpdate()
    {
        if (Singleton<Game>.Instance.SelectCupType == Mission.CupType.Standard)
        {
            return;
        }
        if (this.charaManager.GetNowState(Player2.PLAYER_INDEX) >= Player2.PlayerState.StartDush)
        {
            this.FlagMapDisplayWaitTimer += Time.deltaTime;
        }
        // Seconds before the map appears, chosen by stage number: 13 for stage 8, 15 for stage 11,
        // 20 for stage 14, and 10 for all others.
        int mapWaitTime = 10;
        if (Singleton<Game>.Instance.StageNo == 5)
        {
            mapWaitTime = 10;
        }
        if (Singleton<Game>.Instance.StageNo == 8)
        {
            mapWaitTime = 13;
        }
        if (Singleton<Game>.Instance.StageNo == 11)
        {
            mapWaitTime = 15;
        }
        if (Singleton<Game>.Instance.StageNo == 14)
        {
            mapWaitTime = 20;
        }
        // Whole seconds left, floored at zero. Example: wait 13 and timer 2.7 give 13 − 2 = 11.
        int remainTime = mapWaitTime - (int)this.FlagMapDisplayWaitTimer;
        if (remainTime < 0)
        {
            remainTime = 0;
        }
        tk2dSprite digitSprite = base.transform.Find("Main/FlagMapBefore/Num00").gameObject.GetComponent<tk2dSprite>();
        // The ones digit is always drawn. Example: 11 selects "sonar_num_1".
        digitSprite.spriteId = digitSprite.GetSpriteIdByName("sonar_num_" + (remainTime % 10).ToString("D1"));
        // Below 10 the tens digit is hidden; from 10 up it shows remainTime / 10, so 11 shows 1 in
        // the tens place.
        if (remainTime < 10)
        {
            Singleton<BeachGameGUIManager>.Instance.SetMainGUISpriteActive("FlagMapBefore/Num01", false);
        }
        else
        {
            digitSprite = base.transform.Find("Main/FlagMapBefore/Num01").gameObject.GetComponent<tk2dSprite>();
            digitSprite.spriteId = digitSprite.GetSpriteIdByName("sonar_num_" + (remainTime / 10).ToString("D1"));
        }
        // The map stays hidden until the timer reaches the wait time.
        if (this.FlagMapDisplayWaitTimer < mapWaitTime)
        {
            return;
        }
        Singleton<BeachGameGUIManager>.Instance.SetMainGUISpriteActive("FlagMap", true);
        Singleton<BeachGameGUIManager>.Instance.SetMainGUISpriteActive("FlagMapBefore", false);
        GameObject flagMapObj = this.mainGUI.transform.Find("FlagMap").gameObject;
        GameObject playerObj = flagMapObj.transform.Find("Player").gameObject;
        Vector3 playerPos = Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).transform.localPosition;
        Vector3 mapPos = new Vector3(0f, 0f, 0f);
        // Scale from world units to map units, chosen by map type. MapType01 uses 1.25 / 1.36 ≈
        // 0.92. MapType02 and MapType03 also shift the player's position before scaling.
        float mapScale = 1.25f;
        if (this.mData.mapType == Mission.MapTypeNum.MapType01)
        {
            mapScale /= 1.36f;
        }
        if (this.mData.mapType == Mission.MapTypeNum.MapType02)
        {
            playerPos.x -= 9f;
            playerPos.z -= 20f;
            mapScale = 1.5f;
        }
        if (this.mData.mapType == Mission.MapTypeNum.MapType03)
        {
            playerPos.x -= 3.45f;
            playerPos.z -= 35f;
            mapScale = 1.36f;
        }
        if (this.mData.mapType == Mission.MapTypeNum.MapType04)
        {
            mapScale = 1.25f;
        }
        GameObject GUICamObj = GameObject.Find("GUICamera");
        tk2dCamera viewCamera = GUICamObj.GetComponent<tk2dCamera>();
        // Ratio of target to native camera resolution, so map offsets grow with the render size.
        // Example: native 960 and target 1920 give 2.
        float widthRate = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
        float heightRate = viewCamera.TargetResolution.y / viewCamera.NativeResolution.y;
        // The map is rotated a quarter turn: world −z becomes map x and world x becomes map y.
        // Example: player at x 4, z −10 with scale 1.25 and rate 1 maps to (12.5, 5). The map z is
        // kept so draw order is unchanged.
        mapPos.x = -playerPos.z * mapScale * widthRate;
        mapPos.y = playerPos.x * mapScale * heightRate;
        mapPos.z = playerObj.transform.localPosition.z;
        playerObj.transform.localPosition = mapPos;
        // The marker turns against the player's angle, offset by 90° to match the rotated map
        // axes.
        playerObj.transform.rotation = Quaternion.Euler(0f, 0f, -Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).GetPlayerAngle() + 90f);
        // Each flag up to FlagNowNum needs a child named Flag00, Flag01 and so on. Caught flags
        // are hidden but still repositioned.
        for (int i = 0; i < Singleton<FlagManager>.Instance.FlagNowNum; i++)
        {
            GameObject flagObj = flagMapObj.transform.Find("Flag" + i.ToString("D2")).gameObject;
            if (!Singleton<FlagManager>.Instance.GetCatchFlag(i))
            {
                flagObj.SetActive(true);
            }
            else
            {
                flagObj.SetActive(false);
            }
            Vector3 flagPos = Singleton<FlagManager>.Instance.GetFlagPos(i);
            // Flag positions get their own map-type offsets before the same rotate-and-scale as
            // the player marker.
            if (this.mData.mapType == Mission.MapTypeNum.MapType02)
            {
                flagPos.x -= 10f;
                flagPos.z -= 20f;
            }
            if (this.mData.mapType == Mission.MapTypeNum.MapType03)
            {
                flagPos.z -= 35f;
            }
            mapPos = new Vector3(0f, 0f, 0f);
            mapPos.x = -flagPos.z * mapScale * widthRate;
            mapPos.y = flagPos.x * mapScale * heightRate;
            mapPos.z = flagObj.transform.localPosition.z;
            flagObj.transform.localPosition = mapPos;
        }
    }

    /// <summary>
    /// Debug builds draw a ReStart button. Its rectangle is laid out for 960×540 and scaled to the
    /// real screen, so on 1920×1080 it sits at x 1120 with width 256.
    /// </summary>
    private void OnGUI()
    {
        float widthRate = Screen.width / 960f;
        float heightRate = Screen.height / 540f;
        if (Debug.isDebugBuild && GUI.Button(new Rect(560f * widthRate, 8f * heightRate, 128f * widthRate, 64f * heightRate), "ReStart"))
        {
            this.Restart();
            Debug.Log("Restartが呼ばれました");
        }
    }

    public void SetMainGUIActive(bool active)
    {
        this.mainGUI.SetActive(active);
    }

    /// <summary>
    /// Finds the child by path under the main HUD, so names like "FlagMapBefore/Num01" reach nested
    /// objects. A missing path throws.
    /// </summary>
    public void SetMainGUISpriteActive(string sprite, bool active)
    {
        this.mainGUI.transform.Find(sprite).gameObject.SetActive(active);
    }

    public void StartSpriteAnimStart()
    {
    }

    /// <summary>
    /// Loops through three start-hint frames held for 0.7, 0.5 and 0.5 seconds. It checks after
    /// every wait and ends when the StartSprite object has been turned off.
    /// </summary>
    private IEnumerator StartSpriteAnim()
    {
        tk2dSprite sprite = (tk2dSprite)this.mainGUI.transform.Find("StartSprite").gameObject.GetComponent("tk2dSprite");
        sprite.spriteId = sprite.GetSpriteIdByName("sousa_okiagari_00");
        while (true)
        {
            yield return new WaitForSeconds(0.7f);
            if (!this.mainGUI.transform.Find("StartSprite").gameObject.activeSelf)
            {
                yield break;
            }
            sprite.spriteId = sprite.GetSpriteIdByName("sousa_okiagari_01");
            yield return new WaitForSeconds(0.5f);
            if (!this.mainGUI.transform.Find("StartSprite").gameObject.activeSelf)
            {
                yield break;
            }
            sprite.spriteId = sprite.GetSpriteIdByName("sousa_okiagari_02");
            yield return new WaitForSeconds(0.5f);
            if (!this.mainGUI.transform.Find("StartSprite").gameObject.activeSelf)
            {
                yield break;
            }
            sprite.spriteId = sprite.GetSpriteIdByName("sousa_okiagari_00");
        }
    }

    /// <summary>
    /// Leaves Standby only once the ready animation has begun and no flying sequence is running.
    /// Inside the ready window it starts the flying sequence; otherwise it swaps the start hint for
    /// the control hints and starts the dash from zero speed.
    /// </summary>
    private void StartDash()
    {
        if (this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.Standby && Singleton<GameProductionManager>.Instance.ReadyAnimStart && !Singleton<GameProductionManager>.Instance.FlyingFlg)
        {
            if (Singleton<GameProductionManager>.Instance.ReadyTimeFlg)
            {
                Singleton<GameProductionManager>.Instance.FlyingStart();
                this.SetMainGUIActive(false);
                base.StartCoroutine("FlyingWait");
                this.charaManager.ChangeState(Player2.PLAYER_INDEX, Player2.PlayerState.StartDush);
            }
            else
            {
                this.SetMainGUISpriteActive("StartSprite", false);
                this.controlManager.gameObject.SetActive(true);
                // The operation hint is shown only in tilt mode.
                if (this.analogFlag)
                {
                    this.SetMainGUISpriteActive("OperationSprite", false);
                }
                else
                {
                    this.SetMainGUISpriteActive("OperationSprite", true);
                }
                this.charaManager.ChangeState(Player2.PLAYER_INDEX, Player2.PlayerState.StartDush);
                this.acceleLeft = (this.acceleRight = 0f);
            }
        }
    }

    public void SetDushButtonState(int button, bool state)
    {
    }

    /// <summary>
    /// Turns the pad's horizontal percentage into a steering angle. The maximum of ±50 shrinks by
    /// up to 25 as speed rises above 0.2. Example: speed 0.7 gives speedRate 0.5 and a reduction of
    /// 12.5, so full right pad returns 37.5 and half-left returns −18.75.
    /// </summary>
    private float AnalogAngleMath()
    {
        float angleScale = 1f;
        float padSide = this.controlManager.WidthPercentage();
        float speedRate = Mathf.Clamp(this.acceleRight - 0.2f, 0f, 1f);
        float angleReduce = Mathf.Lerp(0f * angleScale, 25f * angleScale, speedRate);
        // Mathf.Lerp clamps its t to 0–1, so pad values beyond ±1 give the same angle as ±1.
        if (padSide < 0f)
        {
            padSide *= -1f;
            return Mathf.Lerp(0f * angleScale, -50f * angleScale + angleReduce, padSide);
        }
        return Mathf.Lerp(0f * angleScale, 50f * angleScale - angleReduce, padSide);
    }

    /// <summary>
    /// Analog throttle. It works only while the character's down state is Run and it is dashing,
    /// swimming or jumping. A pushed pad keeps decay off and moves speed toward the pad value plus
    /// AcceleBure at a rate that slows near top speed.
    /// </summary>
    private void WalkUpdate()
    {
        float padAccele = this.controlManager.HighPercentage();
        if (Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).DownState != Player2.downState.Run)
        {
            return;
        }
        if (Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).NowState != Player2.PlayerState.Dush && Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).NowState != Player2.PlayerState.Swim && Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).NowState != Player2.PlayerState.Jump)
        {
            return;
        }
        if (padAccele > 0f)
        {
            // Each pad frame restarts the 0.05 s hold, so decay stays off for as long as the pad
            // is pushed.
            if (this.notDownRight)
            {
                base.StopCoroutine("SetNotDownTimeRight");
            }
            this.touchRight = true;
            this.notDownRight = true;
            base.StartCoroutine("SetNotDownTimeRight");
            // Example: pad 0.6 against speed 0.65. Since 0.57 < 0.65, the allowance grows by 0.004
            // this frame, letting the target creep past the pad value.
            if (padAccele * 0.95f < this.acceleRight)
            {
                this.AcceleBure += 0.004f;
            }
            // In the air, a pushed pad bleeds 0.001 per frame; while stumbling, 0.015 per frame.
            // Speed does not go below zero in either case.
            if (Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).NowState == Player2.PlayerState.Jump)
            {
                this.acceleRight -= 0.001f;
                if (this.acceleRight < 0f)
                {
                    this.acceleRight = 0f;
                }
            }
            else if (this.charaManager.GetCharaData(Player2.PLAYER_INDEX).StumbleFlag)
            {
                this.acceleRight -= 0.015f;
                if (this.acceleRight < 0f)
                {
                    this.acceleRight = 0f;
                }
            }
            else if (padAccele + this.AcceleBure > this.acceleRight)
            {
                // Rate tiers are 0.5 below 0.7, 0.2 above 0.7, 0.1 above 0.8 and 0.05 above 0.9.
                // Swimming with SwimTreadWaterTimer under 60 also uses 0.05. Example: at speed
                // 0.75 with acceleDefault 0.15 and RunAcceleRate 1, the gain is 0.03.
                float acceleRate = 0.5f;
                if (Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).NowState == Player2.PlayerState.Swim && Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).SwimTreadWaterTimer < 60)
                {
                    acceleRate = 0.05f;
                }
                else if (this.acceleRight > 0.9f)
                {
                    acceleRate = 0.05f;
                }
                else if (this.acceleRight > 0.8f)
                {
                    acceleRate = 0.1f;
                }
                else if (this.acceleRight > 0.7f)
                {
                    acceleRate = 0.2f;
                }
                this.acceleRight += this.acceleDefault * this.charaManager.GetCharaData(Player2.PLAYER_INDEX).RunAcceleRate * acceleRate;
                if (this.acceleRight >= 1f)
                {
                    this.acceleRight = 1f;
                }
            }
            this.countRight++;
            this.countLeft = 0;
        }
    }

    /// <summary>
    /// Checks the stumble and boost rules against the speed, updates the dash and danger
    /// indicators, and places the needle along the meter.
    /// </summary>
    private void MeterNeedle()
    {
        float needleRate = this.acceleRight;
        if (needleRate < 0f)
        {
            needleRate = 0f;
        }
        needleRate /= 1f;
        // Above 0.95 the character is set to stumble on every such frame, except during a boost.
        if (needleRate > 1f - this.RedSize && !this.BoostTime)
        {
            this.charaManager.GetCharaData(Player2.PLAYER_INDEX).StumbleSet();
            this.StumbleCount = 0;
        }
        // Above 0.65 (the safe plus red bands) the gauge fills by 0.6 per frame, so it passes 100
        // after 167 frames. While stumbling it drains 1.5 per frame instead, down to zero.
        if (needleRate > 1f - (this.RedSize + this.SafeSize))
        {
            if (this.charaManager.GetCharaData(Player2.PLAYER_INDEX).StumbleFlag)
            {
                this.DashCount -= 1.5f;
                if (this.DashCount < 0f)
                {
                    this.DashCount = 0f;
                }
            }
            else if (!this.BoostTime)
            {
                this.DashCount += 0.6f;
                if (this.DashCount > 100f)
                {
                    this.BoostTime = true;
                }
            }
        }
        // During a boost the gauge drains 0.5 per frame, about 201 frames from 100.2. At zero,
        // speed is cut to 70% and the pad allowance is cleared.
        if (this.BoostTime)
        {
            GameObject dashObj = base.transform.Find("Main/SpeedMeter/SpeedMeter_Dash").gameObject;
            if (dashObj)
            {
                this.DashCount -= 0.5f;
                if (this.DashCount <= 0f)
                {
                    this.acceleRight *= 0.7f;
                    this.AcceleBure = 0f;
                    this.DashCount = 0f;
                    this.BoostTime = false;
                    dashObj.SetActive(false);
                }
                else
                {
                    this.BoostCount++;
                    // The dash indicator toggles every 8 frames: BoostCount 0–7 shows it, 8–15
                    // hides it, and so on.
                    if (this.BoostCount / 8 % 2 == 0)
                    {
                        dashObj.SetActive(true);
                    }
                    else
                    {
                        dashObj.SetActive(false);
                    }
                }
            }
        }
        GameObject dangerObj = base.transform.Find("Main/SpeedMeter/SpeedMeter_Danger").gameObject;
        if (dangerObj)
        {
            // The danger sprite stays on while stumbling. It is hidden once, on the first frame
            // after the stumble ends.
            if (this.charaManager.GetCharaData(Player2.PLAYER_INDEX).StumbleFlag)
            {
                this.StumbleCount++;
                dangerObj.SetActive(true);
            }
            else if (this.StumbleCount != 0)
            {
                dangerObj.SetActive(false);
                this.StumbleCount = 0;
            }
        }
        GameObject GUICamObj = GameObject.Find("GUICamera");
        tk2dCamera viewCamera = GUICamObj.GetComponent<tk2dCamera>();
        Vector2 resolutionRate;
        resolutionRate.x = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
        Transform needleMin = base.transform.Find("Main/SpeedMeter/MeterNeedle_Min");
        if (!needleMin)
        {
            return;
        }
        // Assumes the meter is centred on x 0, so its width is twice the distance to the left end.
        // Example: left end at −2 with rate 1 gives width 4, and speed 0.5 puts the needle at x 0.
        float meterWidth = needleMin.position.x * -2f * resolutionRate.x;
        GameObject needleObj = base.transform.Find("Main/SpeedMeter/MeterNeedle").gameObject;
        if (!needleObj)
        {
            return;
        }
        Vector3 position = needleObj.transform.position;
        needleObj.transform.position = new Vector3(needleMin.position.x * resolutionRate.x + needleRate * meterWidth, position.y, position.z);
    }

    /// <summary>
    /// Places the red band at the right end of the meter: centre at halfWidth × (1 − 0.05) with x
    /// scale 0.05. Example: halfWidth 2 gives x 1.9. During a boost it is moved to x −3000, off
    /// screen.
    /// </summary>
    private void MeterGauge()
    {
        float gaugeSize = this.RedSize;
        GameObject GUICamObj = GameObject.Find("GUICamera");
        tk2dCamera viewCamera = GUICamObj.GetComponent<tk2dCamera>();
        Vector2 resolutionRate;
        resolutionRate.x = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
        Transform needleMin = base.transform.Find("Main/SpeedMeter/MeterNeedle_Min");
        if (!needleMin)
        {
            return;
        }
        float meterHalfWidth = needleMin.position.x * -1f * resolutionRate.x;
        GameObject gaugeObj = base.transform.Find("Main/SpeedMeter/Meter_Gauge").gameObject;
        if (!gaugeObj)
        {
            return;
        }
        Vector3 position = gaugeObj.transform.position;
        if (this.BoostTime)
        {
            gaugeObj.transform.position = new Vector3(-3000f, position.y, position.z);
        }
        else
        {
            gaugeObj.transform.position = new Vector3(meterHalfWidth * (1f - gaugeSize), position.y, position.z);
        }
        Vector3 localScale = gaugeObj.transform.localScale;
        gaugeObj.transform.localScale = new Vector3(gaugeSize, localScale.y, localScale.z);
    }

    private void MeterSafeGauge()
    {
        float gaugeSize = this.SafeSize;
        GameObject GUICamObj = GameObject.Find("GUICamera");
        tk2dCamera viewCamera = GUICamObj.GetComponent<tk2dCamera>();
        Vector2 resolutionRate;
        resolutionRate.x = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
        Transform needleMin = base.transform.Find("Main/SpeedMeter/MeterNeedle_Min");
        if (!needleMin)
        {
            return;
        }
        float meterHalfWidth = needleMin.position.x * -1f * resolutionRate.x;
        GameObject gaugeObj = base.transform.Find("Main/SpeedMeter/Meter_Gauge_Safe").gameObject;
        if (!gaugeObj)
        {
            return;
        }
        gaugeObj.SetActive(true);
        Vector3 position = gaugeObj.transform.position;
        if (this.BoostTime)
        {
            gaugeObj.transform.position = new Vector3(-3000f, position.y, position.z);
        }
        else
        {
            // The safe band sits just left of the red band. Example: halfWidth 2 gives 2 × 0.7 − 2
            // × 0.1 = 1.2, with x scale 0.3.
            gaugeObj.transform.position = new Vector3(meterHalfWidth * (1f - gaugeSize) - meterHalfWidth * (this.RedSize * 2f), position.y, position.z);
        }
        Vector3 localScale = gaugeObj.transform.localScale;
        gaugeObj.transform.localScale = new Vector3(gaugeSize, localScale.y, localScale.z);
    }

    private void MeterDashGauge()
    {
        GameObject GUICamObj = GameObject.Find("GUICamera");
        tk2dCamera viewCamera = GUICamObj.GetComponent<tk2dCamera>();
        Vector2 resolutionRate;
        resolutionRate.x = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
        // The gauge fill is the dash count as a fraction of 100, capped at 1. Example: 50 gives
        // half width.
        float dashRate = this.DashCount / 100f;
        if (dashRate > 1f)
        {
            dashRate = 1f;
        }
        GameObject dashMinObj = base.transform.Find("Main/SpeedMeter/Meter_Dash_Min").gameObject;
        if (!dashMinObj)
        {
            return;
        }
        GameObject dashMaxObj = base.transform.Find("Main/SpeedMeter/Meter_Dash_Max").gameObject;
        if (!dashMaxObj)
        {
            return;
        }
        float dashEndsSum = dashMaxObj.transform.position.x * resolutionRate.x + dashMinObj.transform.position.x * resolutionRate.x;
        GameObject dashObj = base.transform.Find("Main/SpeedMeter/Meter_Dash").gameObject;
        if (!dashObj)
        {
            return;
        }
        dashObj.SetActive(true);
        Vector3 position = dashObj.transform.position;
        // The bar is placed at the Meter_Dash_Min marker and its x scale set to the fill fraction.
        dashObj.transform.position = new Vector3(dashMinObj.transform.position.x * resolutionRate.x, position.y, position.z);
        Vector3 localScale = dashObj.transform.localScale;
        dashObj.transform.localScale = new Vector3(dashRate, localScale.y, localScale.z);
    }

    /// <summary>
    /// Shows or hides the result screen and, when shown, picks its buttons from the course rule.
    /// Standard offers NextStage unless this was the last stage, a second flying start happened, or
    /// NotGet is set. Point match opens the scoreboard window unless the run is over.
    /// </summary>
    public void SetResultGUIActive(bool active)
    {
        this.resultGUI.SetActive(active);
        if (!active)
        {
            return;
        }
        if (Singleton<Game>.Instance.SelectCourseRule == Mission.CourseRule.Standard)
        {
            this.resultGUI.transform.Find("Window").gameObject.SetActive(false);
            // GameNowStageNum is zero-based, so being on stage StageNum − 1 means the final stage
            // has been played.
            if (Singleton<Game>.Instance.GameNowStageNum >= Singleton<BeachGameBase>.Instance.StageNum - 1 || Singleton<Game>.Instance.FlyingNum >= 2 || Singleton<Game>.Instance.NotGet)
            {
                this.resultGUI.transform.Find("NextStage").gameObject.SetActive(false);
                this.resultGUI.transform.Find("ExitResult").gameObject.SetActive(true);
            }
            else
            {
                this.resultGUI.transform.Find("NextStage").gameObject.SetActive(true);
                this.resultGUI.transform.Find("ExitResult").gameObject.SetActive(false);
            }
        }
        else if (Singleton<Game>.Instance.SelectCourseRule == Mission.CourseRule.PointMatch)
        {
            // Two flying starts or a set StageEndFlg end the point match, and only the exit is
            // offered. Otherwise NextStage appears later, from ResultNextWait.
            if (Singleton<Game>.Instance.FlyingNum >= 2 || Singleton<Game>.Instance.StageEndFlg)
            {
                this.resultGUI.transform.Find("NextStage").gameObject.SetActive(false);
                this.resultGUI.transform.Find("ExitResult").gameObject.SetActive(true);
                this.resultGUI.transform.Find("Window").gameObject.SetActive(false);
            }
            else
            {
                Singleton<GameProductionManager>.Instance.PointMatchWindowDraw();
                this.resultGUI.transform.Find("ExitResult").gameObject.SetActive(false);
                this.resultGUI.transform.Find("Window").gameObject.SetActive(true);
                this.PointMatchWindowOpen();
            }
        }
    }

    /// <summary>
    /// Fills the point-match scoreboard: title, target points, round number, and for each of the
    /// four characters a portrait, a name and one flag per point. A flag won this round is left out
    /// and revealed by ResultNextWait.
    /// </summary>
    public void PointMatchWindowOpen()
    {
        GameObject windowObj = this.resultGUI.transform.Find("Window").gameObject;
        tk2dSprite titleSprite = (tk2dSprite)windowObj.transform.Find("Title").gameObject.GetComponent("tk2dSprite");
        string titleSpriteName = "title_3p";
        // Outside a Japanese system language each localized sprite name gets an "_en" suffix; the
        // same rule is used in the other windows.
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            titleSpriteName += "_en";
        }
        titleSprite.spriteId = titleSprite.GetSpriteIdByName(titleSpriteName);
        titleSprite = (tk2dSprite)windowObj.transform.Find("TitleNum").gameObject.GetComponent("tk2dSprite");
        titleSprite.spriteId = titleSprite.GetSpriteIdByName("title_" + Singleton<Game>.Instance.RuleGetPoint.ToString());
        titleSprite = (tk2dSprite)windowObj.transform.Find("Stage").gameObject.GetComponent("tk2dSprite");
        string roundSpriteName = "title_round";
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            roundSpriteName += "_en";
        }
        titleSprite.spriteId = titleSprite.GetSpriteIdByName(roundSpriteName);
        GameObject GUICamObj = GameObject.Find("GUICamera");
        tk2dCamera viewCamera = GUICamObj.GetComponent<tk2dCamera>();
        float widthRate = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
        float heightRate = viewCamera.TargetResolution.y / viewCamera.NativeResolution.y;
        tk2dSprite stageNumSprite = (tk2dSprite)windowObj.transform.Find("StageNum").gameObject.GetComponent("tk2dSprite");
        // The round shown is one-based: GameNowStageNum 0 shows "title_r1".
        stageNumSprite.spriteId = stageNumSprite.GetSpriteIdByName("title_r" + (Singleton<Game>.Instance.GameNowStageNum + 1).ToString());
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            Vector3 position = windowObj.transform.Find("StageNum").gameObject.transform.position;
            position.x = 314f;
            windowObj.transform.Find("StageNum").gameObject.transform.position = position;
        }
        for (int i = 0; i < 4; i++)
        {
            string charaObjName = "Chara0" + i.ToString();
            GameObject charObj = windowObj.transform.Find(charaObjName).gameObject;
            tk2dSprite charaSprite = (tk2dSprite)charObj.GetComponent("tk2dSprite");
            tk2dSprite nameSprite = (tk2dSprite)charObj.transform.Find("Name").gameObject.GetComponent("tk2dSprite");
            charaSprite.spriteId = charaSprite.GetSpriteIdByName("cosel_pc_" + ((int)Singleton<CharacterModelManager>.Instance.GetCharaData(i).UseCharaType).ToString("D2"));
            string nameSpriteName = string.Empty;
            // The player's slot uses the playable-character name sprite; the other slots use the
            // NPC set.
            if (i == Player2.PLAYER_INDEX)
            {
                nameSpriteName = "cosel_name_pc_" + ((int)Singleton<CharacterModelManager>.Instance.GetCharaData(i).UseCharaType).ToString("D2");
            }
            else
            {
                nameSpriteName = "cosel_name_npc_" + ((int)Singleton<CharacterModelManager>.Instance.GetCharaData(i).UseCharaType).ToString("D2");
            }
            if (Application.systemLanguage != SystemLanguage.Japanese)
            {
                nameSpriteName += "_en";
            }
            nameSprite.spriteId = nameSprite.GetSpriteIdByName(nameSpriteName);
            charObj.transform.Find("GetFlag").gameObject.SetActive(false);
            // Example: 3 points with this round's catch successful draws flags for j = 0 and 1
            // only. Flag j = 0 is the template itself; each later flag is a copy offset 56 × j ×
            // widthRate to the right and parented to the character slot.
            for (int j = 0; j < Singleton<Game>.Instance.TournamentCharaPoint[i]; j++)
            {
                if (!Singleton<CharacterModelManager>.Instance.GetCharaData(i).FlagCatchSuccess || j != Singleton<Game>.Instance.TournamentCharaPoint[i] - 1)
                {
                    GameObject flagObj = charObj.transform.Find("Flag").gameObject;
                    if (j == 0)
                    {
                        flagObj.SetActive(true);
                    }
                    else
                    {
                        GameObject flagCopy = Object.Instantiate<GameObject>(flagObj, flagObj.transform.position + new Vector3(56f * j * widthRate, 0f, 0f), Quaternion.identity);
                        flagCopy.transform.parent = charObj.transform;
                    }
                }
            }
        }
        // Starts the delayed reveal of this round's flags.
        base.StartCoroutine("ResultNextWait");
    }

    /// <summary>
    /// After 1.5 s, plays the bonus sound and adds each successful catcher's new flag at index
    /// points − 1, using the same offset rule as PointMatchWindowOpen. After another second it
    /// shows NextStage and sets timeScale to 0, which NextStage restores to 1.
    /// </summary>
    private IEnumerator ResultNextWait()
    {
        yield return new WaitForSeconds(1.5f);
        GameObject GUICamObj = GameObject.Find("GUICamera");
        tk2dCamera viewCamera = GUICamObj.GetComponent<tk2dCamera>();
        float widthRate = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
        float heightRate = viewCamera.TargetResolution.y / viewCamera.NativeResolution.y;
        GameObject windowObj = this.resultGUI.transform.Find("Window").gameObject;
        Singleton<SoundManager>.Instance.PlaySE("SE_bonus");
        for (int i = 0; i < 4; i++)
        {
            string name = "Chara0" + i.ToString();
            GameObject charObj = windowObj.transform.Find(name).gameObject;
            if (Singleton<CharacterModelManager>.Instance.GetCharaData(i).FlagCatchSuccess)
            {
                charObj.transform.Find("GetFlag").gameObject.SetActive(true);
            }
            if (Singleton<CharacterModelManager>.Instance.GetCharaData(i).FlagCatchSuccess)
            {
                GameObject flagObj = charObj.transform.Find("Flag").gameObject;
                int flagIndex = Singleton<Game>.Instance.TournamentCharaPoint[i] - 1;
                if (flagIndex == 0)
                {
                    flagObj.SetActive(true);
                }
                else
                {
                    GameObject flagCopy = Object.Instantiate<GameObject>(flagObj, flagObj.transform.position + new Vector3(56f * flagIndex * widthRate, 0f, 0f), Quaternion.identity);
                    flagCopy.transform.parent = charObj.transform;
                }
            }
        }
        yield return new WaitForSeconds(1f);
        int clearCount = 0;
        for (int j = 0; j < 4; j++)
        {
            if (Singleton<Game>.Instance.TournamentCharaPoint[j] == Singleton<Game>.Instance.RuleGetPoint)
            {
                clearCount++;
            }
        }
        this.resultGUI.transform.Find("NextStage").gameObject.SetActive(true);
        Time.timeScale = 0f;
        yield break;
    }

    public void SetSkipButtonActive(bool active)
    {
        this.skipButton.gameObject.SetActive(active);
    }

    /// <summary>
    /// A left-side tap jumps only while dashing; the press is not counted as a left press.
    /// </summary>
    public void DushButtonTouchBeginLeft(tk2dButton source)
    {
        if (this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.Dush)
        {
            this.charaManager.JumpStart(Player2.PLAYER_INDEX);
        }
    }

    public void CatchButtonTouchBeginLeft(tk2dButton source)
    {
        if (this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.Swim)
        {
            this.charaManager.RunningCatchCheck(Player2.PLAYER_INDEX);
        }
        else if (this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.Dush)
        {
            // Random.Range with ints excludes the upper bound, so results 6–9 choose a jump catch
            // (40%) and 0–5 a running catch (60%).
            if (Random.Range(0, 10) > 5)
            {
                this.charaManager.JumpCatchCheck(Player2.PLAYER_INDEX);
            }
            else
            {
                this.charaManager.RunningCatchCheck(Player2.PLAYER_INDEX);
            }
        }
    }

    /// <summary>
    /// Clears the left press window and streak one second after the last left press. Callers stop
    /// and restart it by name so it measures from the latest press.
    /// </summary>
    private IEnumerator SetNotDownTimeLeft()
    {
        yield return new WaitForSeconds(1f);
        this.notDownLeft = false;
        this.countLeft = 0;
        yield break;
    }

    public void DushButtonTouchEndedLeft(tk2dButton source)
    {
        this.touchLeft = false;
    }

    /// <summary>
    /// The run button's tap. It starts the flying sequence during the ready window and speeds the
    /// start animation during StartDush. Otherwise, unless stumbling, it adds one acceleration
    /// step, keeps decay off for 0.05 s and extends the right streak.
    /// </summary>
    public void DushButtonTouchBeginRight(tk2dButton source)
    {
        if (Singleton<GameProductionManager>.Instance.FlyingFlg)
        {
            return;
        }
        if (Singleton<GameProductionManager>.Instance.ReadyTimeFlg)
        {
            Singleton<GameProductionManager>.Instance.FlyingStart();
            base.StartCoroutine("FlyingWait");
            return;
        }
        if (Singleton<BeachGameBase>.Instance.NowGameState != BeachGameBase.GameState.GameMain)
        {
            return;
        }
        // Taps in Standby are ignored here; leaving Standby is done elsewhere.
        if (this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.Standby)
        {
            return;
        }
        if (this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.StartDush)
        {
            this.charaManager.AddAnimtorSpeed(Player2.PLAYER_INDEX, 0.1f);
        }
        else if (!this.charaManager.GetCharaData(Player2.PLAYER_INDEX).StumbleFlag)
        {
            if (this.notDownRight)
            {
                base.StopCoroutine("SetNotDownTimeRight");
            }
            this.touchRight = true;
            this.notDownRight = true;
            this.touchRun = true;
            base.StartCoroutine("SetNotDownTimeRight");
            this.acceleRight += this.acceleDefault * this.charaManager.GetCharaData(Player2.PLAYER_INDEX).RunAcceleRate;
            if (this.acceleRight >= 1f)
            {
                this.acceleRight = 1f;
            }
            this.countRight++;
            this.countLeft = 0;
        }
    }

    /// <summary>
    /// The right window is 0.05 s, so decay resumes almost at once after tapping stops; the left
    /// window is one second.
    /// </summary>
    private IEnumerator SetNotDownTimeRight()
    {
        yield return new WaitForSeconds(0.05f);
        this.notDownRight = false;
        this.countRight = 0;
        yield break;
    }

    public void DushButtonTouchEndedRight(tk2dButton source)
    {
        this.touchRight = false;
    }

    /// <summary>
    /// Runs when both sides are held. After 0.08 s it tries a jump catch if dashing or swimming,
    /// then jumps if still dashing. ButtonUpdate stops it by name if either side is released first.
    /// </summary>
    private IEnumerator MultiButtonTouch()
    {
        this.multiTouchCehek = true;
        yield return new WaitForSeconds(0.08f);
        if (this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.Dush || this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.Swim)
        {
            this.charaManager.JumpCatchCheck(Player2.PLAYER_INDEX);
        }
        if (this.charaManager.GetNowState(Player2.PLAYER_INDEX) == Player2.PlayerState.Dush)
        {
            this.charaManager.JumpStart(Player2.PLAYER_INDEX);
        }
        yield break;
    }

    /// <summary>
    /// The pause screen replaces the HUD, and Game.IsPause records the state for other code to
    /// read.
    /// </summary>
    public void OpenPauseGUI()
    {
        this.pauseGUI.SetActive(true);
        this.mainGUI.SetActive(false);
        Singleton<Game>.Instance.IsPause = true;
    }

    public void ClosePauseGUI()
    {
        this.pauseGUI.SetActive(false);
        this.mainGUI.SetActive(true);
        Singleton<Game>.Instance.IsPause = false;
    }

    /// <summary>
    /// Resets the tournament to a fresh run: stage index 0, no flying starts, all four characters
    /// entered with zero points and NPC conditions −1. It then reloads the next scene.
    /// </summary>
    public void Retry()
    {
        Singleton<Game>.Instance.GameNowStageNum = 0;
        Singleton<Game>.Instance.FlyingNum = 0;
        Singleton<Game>.Instance.NotGet = false;
        Singleton<Game>.Instance.TournamentCharaFlg = new bool[]
        {
            true,
            true,
            true,
            true
        };
        Singleton<Game>.Instance.TournamentCharaPoint = new int[4];
        Singleton<Game>.Instance.StageDemoFlg = false;
        for (int i = 0; i < 4; i++)
        {
            Singleton<Game>.Instance.NPCOldCondition[i] = -1;
        }
        Singleton<Game>.Instance.LoadNextScene(Singleton<Game>.Instance.NextSceneName);
    }

    /// <summary>
    /// Reloads the next scene through the ad-aware loader without touching tournament state.
    /// </summary>
    public void Restart()
    {
        Singleton<Game>.Instance.LoadNextSceneFlagAds(Singleton<Game>.Instance.NextSceneName, true, true);
    }

    /// <summary>
    /// Resumes time, closes the result buttons and decides what follows. In point match it may end
    /// in a win, a loss, or a jump to the final round; otherwise it advances the stage index and
    /// loads the next scene.
    /// </summary>
    public void NextStage()
    {
        Singleton<SoundManager>.Instance.PlaySE("SE_Decide");
        Time.timeScale = 1f;
        Singleton<Game>.Instance.StageEndFlg = false;
        this.resultGUI.transform.Find("NextStage").gameObject.SetActive(false);
        if (Singleton<Game>.Instance.SelectCourseRule == Mission.CourseRule.PointMatch)
        {
            this.resultGUI.transform.Find("Window").gameObject.SetActive(false);
            // On the final round the player clears only with more points than RuleGetPoint;
            // anything else fades to the lose sequence.
            if (Singleton<Game>.Instance.GameNowStageNum == Singleton<BeachGameBase>.Instance.StageNum - 1)
            {
                if (Singleton<Game>.Instance.TournamentCharaPoint[Player2.PLAYER_INDEX] > Singleton<Game>.Instance.RuleGetPoint)
                {
                    Singleton<GameProductionManager>.Instance.StageClearStart();
                    Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).StartResult(true);
                }
                else
                {
                    Singleton<Fade>.Instance.FadeOut(0.5f, base.gameObject, "LoseCompleteFadeOut");
                }
                return;
            }
            // Counts characters whose points equal RuleGetPoint exactly and notes whether the
            // player is one of them.
            int clearCount = 0;
            bool playerClear = false;
            for (int i = 0; i < 4; i++)
            {
                if (Singleton<Game>.Instance.TournamentCharaPoint[i] == Singleton<Game>.Instance.RuleGetPoint)
                {
                    clearCount++;
                    if (i == Player2.PLAYER_INDEX)
                    {
                        playerClear = true;
                    }
                }
            }
            // If anyone reached the target without the player, the player loses. So in the cases
            // below, a reached target includes the player.
            if (clearCount > 0 && !playerClear)
            {
                Singleton<Fade>.Instance.FadeOut(0.5f, base.gameObject, "LoseCompleteFadeOut");
                return;
            }
            switch (clearCount)
            {
                // A lone qualifier must be the player, who wins at once.
                case 1:
                    {
                        Singleton<SoundManager>.Instance.PlaySE("JIN_Win");
                        Singleton<GameProductionManager>.Instance.StageClearStart();
                        Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).StartResult(true);
                        return;
                    }
                // With two qualifiers, everyone below the target is dropped from the tournament.
                // The stage index then jumps to the final round and the scene reloads. Zero, three
                // or four qualifiers fall through to a normal advance.
                case 2:
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            if (Singleton<Game>.Instance.TournamentCharaPoint[j] < Singleton<Game>.Instance.RuleGetPoint)
                            {
                                Singleton<Game>.Instance.TournamentCharaFlg[j] = false;
                            }
                        }
                        Singleton<Game>.Instance.GameNowStageNum = Singleton<BeachGameBase>.Instance.StageNum - 1;
                        Singleton<Game>.Instance.LoadNextScene(Singleton<Game>.Instance.NextSceneName);
                        return;
                    }
            }
        }
        // Non-upgraded games show an interstitial on the transition. The flying-start count resets
        // for the new stage.
        if (!Singleton<Game>.Instance.IsUpgrade)
        {
            Singleton<AdmobAllManager>.Instance.NextFadeDispAdmobInterstitia();
        }
        Singleton<Game>.Instance.FlyingNum = 0;
        Singleton<Game>.Instance.GameNowStageNum++;
        Singleton<Game>.Instance.LoadNextSceneFlagAds(Singleton<Game>.Instance.NextSceneName, true, true);
    }

    /// <summary>
    /// Shows the retire confirmation with its localized title and hides NextStage until
    /// CloseRetireWindow brings it back.
    /// </summary>
    public void OpenRetireWindow()
    {
        this.resultGUI.transform.Find("RetireWindow").gameObject.SetActive(true);
        tk2dSprite titleSprite = (tk2dSprite)this.resultGUI.transform.Find("RetireWindow/Window").transform.Find("Title").gameObject.GetComponent("tk2dSprite");
        string titleSpriteName = "retire_title";
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            titleSpriteName += "_en";
        }
        titleSprite.spriteId = titleSprite.GetSpriteIdByName(titleSpriteName);
        this.resultGUI.transform.Find("NextStage").gameObject.SetActive(false);
    }

    public void CloseRetireWindow()
    {
        this.resultGUI.transform.Find("RetireWindow").gameObject.SetActive(false);
        this.resultGUI.transform.Find("NextStage").gameObject.SetActive(true);
    }

    /// <summary>
    /// Sums the player character's speed, acceleration and reflection, each with its stored
    /// power-up. Below 300 it opens the grow-up window; at 300 or more it goes straight to
    /// ReturnMenu2. 300 equals three stats at the 100 cap that OpenGrowUpWindow enforces.
    /// </summary>
    public void ReturnMenu()
    {
        base.transform.Find("Production").gameObject.SetActive(false);
        this.resultGUI.transform.Find("NextCupOpenWindow").gameObject.SetActive(false);
        this.resultGUI.transform.Find("CharaOpenWindow").gameObject.SetActive(false);
        int parameterTotal = (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterSpeed + Singleton<Game>.Instance.IsPowerUpCharacter[0, Singleton<Game>.Instance.IsUseCharaType];
        parameterTotal += (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterAccele + Singleton<Game>.Instance.IsPowerUpCharacter[1, Singleton<Game>.Instance.IsUseCharaType];
        parameterTotal += (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterReflection + Singleton<Game>.Instance.IsPowerUpCharacter[2, Singleton<Game>.Instance.IsUseCharaType];
        if (parameterTotal < 300)
        {
            this.OpenGrowUpWindow();
        }
        else
        {
            this.ReturnMenu2();
        }
    }

    /// <summary>
    /// Leaves the result screen. If a stage was unlocked, the flag is cleared and the unlock window
    /// shown, and ReturnMenu3 then leaves from it. Otherwise it resets the cup to Standard, saves
    /// and loads the menu.
    /// </summary>
    public void ReturnMenu2()
    {
        Singleton<SoundManager>.Instance.PlaySE("SE_Decide");
        if (!Singleton<Game>.Instance.IsUpgrade)
        {
            Singleton<AdmobAllManager>.Instance.NextFadeDispAdmobInterstitia();
        }
        this.resultGUI.transform.Find("GrowUp").gameObject.SetActive(false);
        if (Singleton<Game>.Instance.OpenStageFlg)
        {
            Singleton<Game>.Instance.OpenStageFlg = false;
            this.OpenNextCupOpenWindow();
            return;
        }
        Singleton<Game>.Instance.SelectCupType = Mission.CupType.Standard;
        Singleton<Game>.Instance.IsGame = false;
        Singleton<Game>.Instance.Save();
        Singleton<Game>.Instance.LoadNextSceneFlagAds("BeachMenu", true, true);
    }

    public void ReturnMenu3()
    {
        Singleton<SoundManager>.Instance.PlaySE("SE_Decide");
        this.resultGUI.transform.Find("NextCupOpenWindow").gameObject.SetActive(false);
        Singleton<Game>.Instance.SelectCupType = Mission.CupType.Standard;
        Singleton<Game>.Instance.IsGame = false;
        Singleton<Game>.Instance.Save();
        Singleton<Game>.Instance.LoadNextSceneFlagAds("BeachMenu", true, true);
    }

    /// <summary>
    /// Shows pending unlocks one at a time, character first and then stage, clearing each flag
    /// before its window opens. Repeated calls therefore walk through the windows and reach the
    /// menu once neither flag is set.
    /// </summary>
    public void RetryReturnMenu()
    {
        if (!Singleton<Game>.Instance.IsUpgrade)
        {
            Singleton<AdmobAllManager>.Instance.NextFadeDispAdmobInterstitia();
        }
        this.resultGUI.transform.Find("NextCupOpenWindow").gameObject.SetActive(false);
        this.resultGUI.transform.Find("CharaOpenWindow").gameObject.SetActive(false);
        if (Singleton<Game>.Instance.OpenCharaFlg)
        {
            Singleton<Game>.Instance.OpenCharaFlg = false;
            this.OpenCharaOpenWindow();
            return;
        }
        if (Singleton<Game>.Instance.OpenStageFlg)
        {
            Singleton<Game>.Instance.OpenStageFlg = false;
            this.OpenNextCupOpenWindow();
            return;
        }
        Singleton<Game>.Instance.IsGame = false;
        Singleton<Game>.Instance.Save();
        Singleton<Game>.Instance.LoadNextSceneFlagAds("BeachMenu", true, true);
    }

    public void OpenNextCupOpenWindow()
    {
        this.resultGUI.transform.Find("ExitResult").gameObject.SetActive(false);
        GameObject windowObj = this.resultGUI.transform.Find("NextCupOpenWindow").gameObject;
        windowObj.SetActive(true);
        tk2dSprite nextLvSprite = (tk2dSprite)this.resultGUI.transform.Find("NextCupOpenWindow/NextLv/Stage_Num").gameObject.GetComponent("tk2dSprite");
        // Example: OpenStageNum 3 shows thumbnail "thum_lv_03" and level number "num_d_04".
        nextLvSprite.spriteId = nextLvSprite.GetSpriteIdByName("thum_lv_" + Singleton<Game>.Instance.OpenStageNum.ToString("D2"));
        nextLvSprite = (tk2dSprite)this.resultGUI.transform.Find("NextCupOpenWindow/NextLv/Lv_Num").gameObject.GetComponent("tk2dSprite");
        nextLvSprite.spriteId = nextLvSprite.GetSpriteIdByName("num_d_" + (Singleton<Game>.Instance.OpenStageNum + 1).ToString("D2"));
        tk2dSprite titleSprite = (tk2dSprite)windowObj.transform.Find("Title").gameObject.GetComponent("tk2dSprite");
        string titleSpriteName = "window_title_next_level";
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            titleSpriteName += "_en";
        }
        titleSprite.spriteId = titleSprite.GetSpriteIdByName(titleSpriteName);
        Singleton<SoundManager>.Instance.PlaySE("SE_bonus");
    }

    public void OpenCharaOpenWindow()
    {
        this.resultGUI.transform.Find("ExitResult").gameObject.SetActive(false);
        GameObject windowObj = this.resultGUI.transform.Find("CharaOpenWindow").gameObject;
        windowObj.SetActive(true);
        tk2dSprite titleSprite = (tk2dSprite)windowObj.transform.Find("Title").gameObject.GetComponent("tk2dSprite");
        string titleSpriteName = "window_title_get_a_new";
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            titleSpriteName += "_en";
        }
        titleSprite.spriteId = titleSprite.GetSpriteIdByName(titleSpriteName);
        tk2dSprite charaSprite = (tk2dSprite)windowObj.transform.Find("Chara").gameObject.GetComponent("tk2dSprite");
        tk2dSprite nameSprite = (tk2dSprite)windowObj.transform.Find("Chara").gameObject.transform.Find("Name").gameObject.GetComponent("tk2dSprite");
        // The unlocked character comes from the mission data. Example: openChara value 7 selects
        // "chara_07" and "cosel_name_pc_07".
        charaSprite.spriteId = charaSprite.GetSpriteIdByName("chara_" + ((int)this.mData.openChara).ToString("D2"));
        string nameSpriteName = "cosel_name_pc_" + ((int)this.mData.openChara).ToString("D2");
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            nameSpriteName += "_en";
        }
        nameSprite.spriteId = nameSprite.GetSpriteIdByName(nameSpriteName);
        Singleton<SoundManager>.Instance.PlaySE("SE_bonus");
    }

    /// <summary>
    /// Applies the pending stat growth to the current character's power-ups and shows the gains.
    /// Each gain is first trimmed so base plus power-up plus gain does not exceed 100.
    /// </summary>
    public void OpenGrowUpWindow()
    {
        this.resultGUI.transform.Find("ExitResult").gameObject.SetActive(false);
        GameObject windowObj = this.resultGUI.transform.Find("GrowUp").gameObject;
        windowObj.SetActive(true);
        int grownParameter = (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterSpeed + Singleton<Game>.Instance.IsPowerUpCharacter[0, Singleton<Game>.Instance.IsUseCharaType] + Singleton<Game>.Instance.growUpSpeed;
        // Example: base 80, power-up 15 and growth 10 total 105, so growth becomes 100 − 80 − 15 =
        // 5.
        if (grownParameter > 100)
        {
            Singleton<Game>.Instance.growUpSpeed = 100 - (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterSpeed - Singleton<Game>.Instance.IsPowerUpCharacter[0, Singleton<Game>.Instance.IsUseCharaType];
        }
        grownParameter = (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterAccele + Singleton<Game>.Instance.IsPowerUpCharacter[1, Singleton<Game>.Instance.IsUseCharaType] + Singleton<Game>.Instance.growUpAcceleration;
        if (grownParameter > 100)
        {
            Singleton<Game>.Instance.growUpAcceleration = 100 - (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterAccele - Singleton<Game>.Instance.IsPowerUpCharacter[1, Singleton<Game>.Instance.IsUseCharaType];
        }
        grownParameter = (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterReflection + Singleton<Game>.Instance.IsPowerUpCharacter[2, Singleton<Game>.Instance.IsUseCharaType] + Singleton<Game>.Instance.growUpReflection;
        if (grownParameter > 100)
        {
            Singleton<Game>.Instance.growUpReflection = 100 - (int)Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ParameterReflection - Singleton<Game>.Instance.IsPowerUpCharacter[2, Singleton<Game>.Instance.IsUseCharaType];
        }
        // The trimmed gains are added to the stored power-ups; the growUp values themselves are
        // kept.
        Singleton<Game>.Instance.IsPowerUpCharacter[0, Singleton<Game>.Instance.IsUseCharaType] += Singleton<Game>.Instance.growUpSpeed;
        Singleton<Game>.Instance.IsPowerUpCharacter[1, Singleton<Game>.Instance.IsUseCharaType] += Singleton<Game>.Instance.growUpAcceleration;
        Singleton<Game>.Instance.IsPowerUpCharacter[2, Singleton<Game>.Instance.IsUseCharaType] += Singleton<Game>.Instance.growUpReflection;
        tk2dSprite charaWindowSprite = (tk2dSprite)base.transform.Find("Result/GrowUp/CharaWindow/Charactor_00").gameObject.GetComponent("tk2dSprite");
        charaWindowSprite.spriteId = charaWindowSprite.GetSpriteIdByName("getnew_" + Singleton<Game>.Instance.IsUseCharaType.ToString("D2"));
        charaWindowSprite = (tk2dSprite)base.transform.Find("Result/GrowUp/CharaWindow/MaxSpeed/UpNum_00").gameObject.GetComponent("tk2dSprite");
        // "D1" only pads to one digit, so a gain of 5 selects "num_e_5".
        charaWindowSprite.spriteId = charaWindowSprite.GetSpriteIdByName("num_e_" + Singleton<Game>.Instance.growUpSpeed.ToString("D1"));
        charaWindowSprite = (tk2dSprite)base.transform.Find("Result/GrowUp/CharaWindow/Acceleration/UpNum_00").gameObject.GetComponent("tk2dSprite");
        charaWindowSprite.spriteId = charaWindowSprite.GetSpriteIdByName("num_e_" + Singleton<Game>.Instance.growUpAcceleration.ToString("D1"));
        charaWindowSprite = (tk2dSprite)base.transform.Find("Result/GrowUp/CharaWindow/Reflection/UpNum_00").gameObject.GetComponent("tk2dSprite");
        charaWindowSprite.spriteId = charaWindowSprite.GetSpriteIdByName("num_e_" + Singleton<Game>.Instance.growUpReflection.ToString("D1"));
        tk2dSprite titleSprite = (tk2dSprite)base.transform.Find("Result/GrowUp/Title").gameObject.GetComponent("tk2dSprite");
        string titleSpriteName = string.Empty;
        // This window's title has an explicit "_jp" variant instead of the bare-name rule, and the
        // stat labels add "_jp" for Japanese instead of "_en" for other languages.
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            titleSpriteName = "window_title_growup_en";
        }
        else
        {
            titleSpriteName = "window_title_growup_jp";
        }
        titleSprite.spriteId = titleSprite.GetSpriteIdByName(titleSpriteName);
        titleSprite = (tk2dSprite)base.transform.Find("Result/GrowUp/CharaWindow/MaxSpeed").gameObject.GetComponent("tk2dSprite");
        string speedSpriteName = string.Empty;
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            speedSpriteName = "chara_para_titile_maxspeed";
        }
        else
        {
            speedSpriteName = "chara_para_titile_maxspeed_jp";
        }
        titleSprite.spriteId = titleSprite.GetSpriteIdByName(speedSpriteName);
        titleSprite = (tk2dSprite)base.transform.Find("Result/GrowUp/CharaWindow/Acceleration").gameObject.GetComponent("tk2dSprite");
        string acceleSpriteName = string.Empty;
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            acceleSpriteName = "chara_para_titile_acceleration";
        }
        else
        {
            acceleSpriteName = "chara_para_titile_acceleration_jp";
        }
        titleSprite.spriteId = titleSprite.GetSpriteIdByName(acceleSpriteName);
        titleSprite = (tk2dSprite)base.transform.Find("Result/GrowUp/CharaWindow/Reflection").gameObject.GetComponent("tk2dSprite");
        string reflectionSpriteName = string.Empty;
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            reflectionSpriteName = "chara_para_titile_reflection";
        }
        else
        {
            reflectionSpriteName = "chara_para_titile_reflection_jp";
        }
        titleSprite.spriteId = titleSprite.GetSpriteIdByName(reflectionSpriteName);
        Singleton<SoundManager>.Instance.PlaySE("SE_bonus");
    }

    /// <summary>
    /// Resumes normal time, sets every character to the Wait motion and ends the current demo with
    /// the skip flag.
    /// </summary>
    public void DemoCameraSkip()
    {
        Singleton<SoundManager>.Instance.PlaySE("SE_Decide");
        Time.timeScale = 1f;
        Singleton<CharacterModelManager>.Instance.SetMotion("Wait");
        this.demoCamera.CameraDemoEnd((GameDemoCamera.DemoType)this.demoCamera.NowDemoType, true);
    }

    /// <summary>
    /// Two seconds after a flying start, the count goes up. A second flying start fades to the lose
    /// sequence; the first shows the FlyingDec notice, whose close restarts the stage.
    /// </summary>
    private IEnumerator FlyingWait()
    {
        yield return new WaitForSeconds(2f);
        Singleton<Game>.Instance.FlyingNum++;
        if (Singleton<Game>.Instance.FlyingNum >= 2)
        {
            Singleton<Fade>.Instance.FadeOutLose(0.5f, base.gameObject, "LoseCompleteFadeOut");
        }
        else
        {
            this.transform.Find("FlyingDec").gameObject.SetActive(true);
        }
        yield break;
    }

    public void CloseFlyingDecWindow()
    {
        base.transform.Find("FlyingDec").gameObject.SetActive(false);
        this.Restart();
    }

    /// <summary>
    /// Called by name when the Fade finishes. It starts the losing result and stage-lose
    /// production, then fades back in with the lose jingle and calls CompleteFadeIn, which does
    /// nothing.
    /// </summary>
    private void LoseCompleteFadeOut()
    {
        Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).StartResult(false);
        Singleton<GameProductionManager>.Instance.StageLoseStart();
        Singleton<Fade>.Instance.FadeIn(0.5f, base.gameObject, "CompleteFadeIn", "JIN_Lose");
    }

    /// <summary>
    /// Showing the sprite starts a one-second lock. StartCoroutine runs up to the first yield at
    /// once, so the lock is set before this call returns. Any call during the lock, including a
    /// hide, returns without effect, and after the lock a hide call works again.
    /// </summary>
    public void SetCourseOutSpriteActive(bool active)
    {
        if (active && !this.courseOutActiveFlg)
        {
            base.StartCoroutine("CourseOutActiveTime");
        }
        else if (this.courseOutActiveFlg)
        {
            return;
        }
        this.courseOutSprite.gameObject.SetActive(active);
    }

    private IEnumerator CourseOutActiveTime()
    {
        this.courseOutActiveFlg = true;
        yield return new WaitForSeconds(1f);
        this.courseOutActiveFlg = false;
        yield break;
    }

    /// <summary>
    /// Tutorial pages are changed by activating exactly one panel and deactivating the rest. This
    /// first page also hides the start hint and the production title.
    /// </summary>
    public void OpenTutorialWindow()
    {
        Singleton<SoundManager>.Instance.PlaySE("SE_Decide");
        base.transform.Find("Main/Tutorial_StartSprite").gameObject.SetActive(false);
        this.tutorialGUI_00.SetActive(true);
        this.tutorialGUI_00_01.SetActive(false);
        base.transform.Find("Main/StartSprite").gameObject.SetActive(false);
        this.tutorialGUI_01.SetActive(false);
        this.tutorialGUI_02.SetActive(false);
        this.tutorialGUI_03.SetActive(false);
        this.tutorialGUI_04.SetActive(false);
        this.tutorialGUI_05.SetActive(false);
        this.tutorialGUI_06.SetActive(false);
        base.transform.Find("Production/TitleStr").gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves from the first page to its follow-up page.
    /// </summary>
    public void CloseTutorialWindow0()
    {
        Singleton<SoundManager>.Instance.PlaySE("SE_Decide");
        base.transform.Find("Main/Tutorial_StartSprite").gameObject.SetActive(false);
        this.tutorialGUI_00.SetActive(false);
        this.tutorialGUI_00_01.SetActive(true);
        this.tutorialGUI_01.SetActive(false);
        this.tutorialGUI_02.SetActive(false);
        this.tutorialGUI_03.SetActive(false);
        this.tutorialGUI_04.SetActive(false);
        this.tutorialGUI_05.SetActive(false);
        this.tutorialGUI_06.SetActive(false);
    }

    /// <summary>
    /// Ends the first tutorial part. It starts the second ready animation, shows the tutorial start
    /// sprite and hides every page.
    /// </summary>
    public void CloseTutorialWindow1()
    {
        Singleton<SoundManager>.Instance.PlaySE("SE_Decide");
        Singleton<GameProductionManager>.Instance.BeginReadyAnimation2();
        base.transform.Find("Main/Tutorial_StartSprite").gameObject.SetActive(true);
        this.tutorialGUI_00.SetActive(false);
        this.tutorialGUI_00_01.SetActive(false);
        this.tutorialGUI_01.SetActive(false);
        this.tutorialGUI_02.SetActive(false);
        this.tutorialGUI_03.SetActive(false);
        this.tutorialGUI_04.SetActive(false);
        this.tutorialGUI_05.SetActive(false);
        this.tutorialGUI_06.SetActive(false);
    }

    public void OpenTutorial2()
    {
        base.transform.Find("Main/Tutorial_StartSprite").gameObject.SetActive(false);
        base.transform.Find("Main/StartSprite").gameObject.SetActive(false);
        this.tutorialGUI_00.SetActive(false);
        this.tutorialGUI_00_01.SetActive(false);
        this.tutorialGUI_01.SetActive(true);
        this.tutorialGUI_02.SetActive(false);
        this.tutorialGUI_03.SetActive(false);
        this.tutorialGUI_04.SetActive(false);
        this.tutorialGUI_05.SetActive(false);
        this.tutorialGUI_06.SetActive(false);
        base.transform.Find("Production/TitleStr").gameObject.SetActive(false);
    }

    /// <summary>
    /// This page also hides the analog pad, the start hint and the ready animation's start object
    /// so they don't overlap the text.
    /// </summary>
    public void OpenTutorialWindow1()
    {
        Singleton<SoundManager>.Instance.PlaySE("SE_Decide");
        this.tutorialGUI_00.SetActive(false);
        this.tutorialGUI_00_01.SetActive(false);
        this.tutorialGUI_01.SetActive(false);
        this.tutorialGUI_02.SetActive(true);
        this.tutorialGUI_03.SetActive(false);
        this.tutorialGUI_04.SetActive(false);
        this.tutorialGUI_05.SetActive(false);
        this.tutorialGUI_06.SetActive(false);
        base.transform.Find("Main/AnalogPad").gameObject.SetActive(false);
        base.transform.Find("Main/StartSprite").gameObject.SetActive(false);
        base.transform.Find("Production/ReadyAnim/Start").gameObject.SetActive(false);
    }

    /// <summary>
    /// The speed meter is hidden from this page and shown again on the last page by
    /// OpenTutorialWindow5.
    /// </summary>
    public void OpenTutorialWindow2()
    {
        Singleton<SoundManager>.Instance.PlaySE("SE_Decide");
        base.transform.Find("Main/Tutorial_StartSprite").gameObject.SetActive(false);
        this.tutorialGUI_00.SetActive(false);
        this.tutorialGUI_00_01.SetActive(false);
        this.tutorialGUI_01.SetActive(false);
        this.tutorialGUI_02.SetActive(false);
        this.tutorialGUI_03.SetActive(true);
        this.tutorialGUI_04.SetActive(false);
        this.tutorialGUI_05.SetActive(false);
        this.tutorialGUI_06.SetActive(false);
        base.transform.Find("Main/SpeedMeter").gameObject.SetActive(false);
    }

    public void OpenTutorialWindow3()
    {
        Singleton<SoundManager>.Instance.PlaySE("SE_Decide");
        base.transform.Find("Main/Tutorial_StartSprite").gameObject.SetActive(false);
        base.transform.Find("Main/SpeedMeter").gameObject.SetActive(false);
        this.tutorialGUI_00.SetActive(false);
        this.tutorialGUI_00_01.SetActive(false);
        this.tutorialGUI_01.SetActive(false);
        this.tutorialGUI_02.SetActive(false);
        this.tutorialGUI_03.SetActive(false);
        this.tutorialGUI_04.SetActive(true);
        this.tutorialGUI_05.SetActive(false);
        this.tutorialGUI_06.SetActive(false);
    }

    public void OpenTutorialWindow4()
    {
        Singleton<SoundManager>.Instance.PlaySE("SE_Decide");
        base.transform.Find("Main/Tutorial_StartSprite").gameObject.SetActive(false);
        this.tutorialGUI_00.SetActive(false);
        this.tutorialGUI_00_01.SetActive(false);
        this.tutorialGUI_01.SetActive(false);
        this.tutorialGUI_02.SetActive(false);
        this.tutorialGUI_03.SetActive(false);
        this.tutorialGUI_04.SetActive(false);
        this.tutorialGUI_05.SetActive(true);
        this.tutorialGUI_06.SetActive(false);
    }

    public void OpenTutorialWindow5()
    {
        Singleton<SoundManager>.Instance.PlaySE("SE_Decide");
        base.transform.Find("Main/Tutorial_StartSprite").gameObject.SetActive(false);
        base.transform.Find("Main/SpeedMeter").gameObject.SetActive(true);
        this.tutorialGUI_00.SetActive(false);
        this.tutorialGUI_00_01.SetActive(false);
        this.tutorialGUI_01.SetActive(false);
        this.tutorialGUI_02.SetActive(false);
        this.tutorialGUI_03.SetActive(false);
        this.tutorialGUI_04.SetActive(false);
        this.tutorialGUI_05.SetActive(false);
        this.tutorialGUI_06.SetActive(true);
    }

    /// <summary>
    /// Closes every page, brings back the start hint, starts the ready animation, and records and
    /// saves IsFirstDash so the completed tutorial is saved.
    /// </summary>
    public void CloseTutorialWindow()
    {
        Singleton<SoundManager>.Instance.PlaySE("SE_Decide");
        base.transform.Find("Main/Tutorial_StartSprite").gameObject.SetActive(false);
        this.tutorialGUI_00.SetActive(false);
        this.tutorialGUI_00_01.SetActive(false);
        this.tutorialGUI_01.SetActive(false);
        this.tutorialGUI_02.SetActive(false);
        this.tutorialGUI_03.SetActive(false);
        this.tutorialGUI_04.SetActive(false);
        this.tutorialGUI_05.SetActive(false);
        this.tutorialGUI_06.SetActive(false);
        base.transform.Find("Main/StartSprite").gameObject.SetActive(true);
        Singleton<GameProductionManager>.Instance.BeginReadyAnimation();
        Singleton<Game>.Instance.IsFirstDash = true;
        Singleton<Game>.Instance.Save();
    }
}
