/*
 * Drives one racer in a beach-flag race, either the user-controlled one (the character whose
 * registered index equals PLAYER_INDEX) or a computer-driven one. Awake loads the character's
 * parameter asset, skins the model, registers with CharacterModelManager to get charIndex, and
 * turns percentage-style stats into speed scales. Each frame Update does the following in order:
 * for NPCs only, a running-catch attempt; then UpdateAngle, VibrationUpdate, UpdateRun and
 * UpdateCollision, which together turn the heading, move the character along it by MaxSpeed *
 * runSpeed, and snap it to the ground, water, jump arc or fall; CameraUpdate runs last. Outside
 * callers feed speed through Accele or NPCAccele, steer through SetNewAngle or LookToTarget, and
 * trigger JumpStart and the catch checks. Most state changes happen inside coroutines that poll
 * animator float curves or elapsed time, and many tests compare PlayerState and swimState values
 * by their order, so the enum order is part of the logic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * プレイヤー2
 */
public class Player2 : MonoBehaviour
{
	/**
	 * キャラクタータイプ
	 */
	public enum CharaType
	{
		/// <summary>
		/// Each value is used as an integer index into per-character tables and to build texture
		/// folder names, so Chara03 becomes "pc03". CharaNum counts the sixteen real entries.
		/// </summary>
		Chara00,
		Chara01,
		Chara02,
		Chara03,
		Chara04,
		Chara05,
		Chara06,
		Chara07,
		Chara08,
		Chara09,
		Chara10,
		Chara11,
		Chara12,
		Chara13,
		Chara14,
		Chara15,
       
		CharaNum,			// 最大数
		
		NULL = -1,			// NULL
	}
	
	/**
	 * モデルタイプ
	 */
	public enum ModelNum
	{
		Model00,			// サーファー01
		Model01,			// サーファー02
		Model02,			// サーファー03
		Model03,			// サーファー04
		Model04,			// サーファー05
		Model05,			// サーファー06
		Model06,			// サーファー07
		Model07,			// サーファー08
		Model08,			// サーファー09
		Model09,			// サーファー10
		Model10,			// サーファー11
		Model11,			// サーファー12
		Model12,			// サーファー13
		Model13,			// サーファー14
		Model14,			// サーファー15
		Model15,			// サーファー16
		ModelNum,			// 最大数
		
		NULL = -1,			// NULL
	}
	
	/**
	 * テクスチャ番号
	 */
	public enum TexNum
	{
		Tex00,			// テクスチャ番号00
		Tex01,			// テクスチャ番号01
		Tex02,			// テクスチャ番号02
	}

    /**
	 * プレイヤーステート
	 */
    public enum PlayerState
    {
        /// <summary>
        /// Many checks compare states by their order, such as "&lt; Dush", "&gt;= JumpCatch", "&gt;
        /// RunningCatch", "&gt;= JumpCatchEnd" and "&gt;= Result". Reordering or inserting values
        /// changes which states those ranges cover. NONE, Wait and Standby all sort below Dush and
        /// count as "not racing yet".
        /// </summary>
        NONE = -1,
        Wait,
        Standby,                // スタート前の移動制御
        StartDush,              // スタートダッシュ
        Dush,                   // 走っている状態
        Swim,                   // 泳いでる状態
        Jump,                   // ジャンプ中
        JumpCatch,				// ジャンプキャッチ
        RunningCatch,			// 走りキャッチ
        SwimmingCatch,			// 泳ぎキャッチ
        JumpCatchEnd,			// ジャンプキャッチ終了
        RunningCatchEnd,		// 走りキャッチ終了
        SwimmingCatchEnd,		// 泳ぎキャッチ終了
        Result,					// 結果
		
    }

    /**
     *  泳ぎの状態
     */   
	public enum swimState
	{
	    /// <summary>
	    /// The order matters in UpdateCollision: "&gt;= Swim" covers Swim and ToRun, both held at
	    /// the water surface. ToStandingSwim is reached by a later "&gt;=" test only because ToSwim
	    /// is handled first. Run is the only land state.
	    /// </summary>
	    Run,
	    ToSwim,
	    ToStandingSwim,
	    Swim,
	    ToRun,
	}

    /// <summary>
    /// Down is entered when the character is more than one unit above the ground while running, and
    /// it is left again when it lands; ToRun is never assigned in this class.
    /// </summary>
    public enum downState
    {
        Run,
        Down,
        ToRun,
    }

	/// <summary>
	/// A character whose charIndex equals this value takes the user-input, camera, GUI, sound and
	/// vibration paths; every other index takes the NPC paths.
	/// </summary>
	public const int PLAYER_INDEX = 0;
	
	/// <summary>
	/// Slot number handed back by CharacterModelManager.SetCharaData in Awake; compared with
	/// PLAYER_INDEX everywhere to split player and NPC behaviour.
	/// </summary>
	[SerializeField]
	private int charIndex;
	
	/// <summary>
	/// Name of the child object that holds the model parts looked up by name: hair, body, hand_00,
	/// hand_01 and the "koshi1" bone used as the camera and ground-probe anchor.
	/// </summary>
	[SerializeField] string mStringPCNum = string.Empty;
	/// <summary>
	/// Applied to modelObj in Awake and also used to scale the catch-demo camera offset so the
	/// camera keeps the same framing on larger or smaller characters.
	/// </summary>
	[SerializeField] Vector3 charaScale = new Vector3( 1.0f, 1.0f, 1.0f );
	
	/// <summary>
	/// Overwritten in Awake from Game.Instance.GameLoadCharaType, so the inspector value only
	/// matters if Awake is skipped.
	/// </summary>
	[SerializeField]
	private CharaType useCharaType;

    [SerializeField]
    private TexNum texNum;

    [SerializeField]
	private GameObject modelObj;

	/// <summary>
	/// Its materials hold the face texture in slot mFaceMaterialIndex and the body texture in the
	/// other of the first two slots.
	/// </summary>
	[SerializeField]
	private Renderer faceRenderer;
	
    /// <summary>
    /// Splash effect played while stroking through water; stopped whenever the character treads
    /// water or is back on land.
    /// </summary>
    [SerializeField]
    [Header("泳ぎ中")]
	private ParticleSystem m_particle0;
	
	/// <summary>
	/// Effect played while treading water, struggling after a hit, or during a swimming catch.
	/// </summary>
	[SerializeField]
	[Header("立ち泳ぎ中")]
	private ParticleSystem m_particle1;
   
    /// <summary>
    /// Caught flags are reparented under this bone by FlagToHand.
    /// </summary>
    [SerializeField]
    private Transform leftHand;
    
	[SerializeField]
	private GameObject mGameCamera;
	
	/// <summary>
	/// y is the camera height and z its distance behind the waist bone; see CameraUpdate.
	/// </summary>
	[SerializeField]
	private Vector3 mGameCameraLength = new Vector3( 0.0f, 1.8f, 2.0f );
	
	
	
	/// <summary>
	/// Indexed by mFlagCatchType: 0 is set by the jump catch and 1 by the running catch, so the
	/// array needs an entry per catch type that uses the demo camera.
	/// </summary>
	[SerializeField]
	public DemoAnimCamera[] mDemoCamera = new DemoAnimCamera[2];
	
	/// <summary>
	/// Offset and extra rotation for the catch-demo camera, added to the waist position and to the
	/// character's own euler angles.
	/// </summary>
	[System.Serializable]
	public class DemoAnimCamera
	{
	    [SerializeField]
	    public Vector3 mDemoCameraPos;
	    
	    [SerializeField]
	    public Vector3 mDemoCameraAngle;
	}

	/**
	 *  リザルトカメラ振り
	 */
	[System.Serializable]
	public class MoveCamera
	{
	    /// <summary>
	    /// One linear camera move: position and euler angles travel from the Start to the End
	    /// values in MoveTime seconds at a constant rate per second.
	    /// </summary>
	    [SerializeField]
	    public Vector3 StartPos;
	    
	    [SerializeField]
	    public Vector3 StartAngle;
	    
	    [SerializeField]
	    public Vector3 EndPos;
	    
	    [SerializeField]
	    public Vector3 EndAngle;
	    
	    [SerializeField]
	    public float MoveTime;
	}
	
	/// <summary>
	/// A sequence of camera moves played one after another on the result screen.
	/// </summary>
	[System.Serializable]
	public class ResultCameraMove
	{
	    public MoveCamera[] move;
	}
	/// <summary>
	/// Entry 0 is played after a win and entry 1 after a loss, chosen in StartResult.
	/// </summary>
	[SerializeField] public ResultCameraMove[] mResultCameraMove = new ResultCameraMove[2];
    [SerializeField] public GameObject mResultCameraObj;
    /// <summary>
    /// Sequence currently playing. mResultCameraFlg enables it, mResultCameraNowNum indexes its
    /// moves and mResultCameraTime counts down the current move.
    /// </summary>
    private ResultCameraMove mResultCamera;
    private bool mResultCameraFlg;
    private int mResultCameraNowNum;
    private float mResultCameraTime;
	private CharacterController mController;

	private Animator mAnimator;
    
    private FlagManager flagManager;

    /// <summary>
    /// When true, Awake replaces the inspector speed, acceleration, AI and timing values with the
    /// loaded character data.
    /// </summary>
    [SerializeField]
	private bool mUseExcelData;

    [SerializeField]
	private NPCAIType mNPCAIType;

	[SerializeField]
	private NPCTargetAIType mNPCTargetAIType;
	
	/// <summary>
	/// Loaded from Resources in Awake for every character, even when mUseExcelData is false.
	/// </summary>
	private CharaParamExcelData mData;
	
    /// <summary>
    /// Normalised speed, where 1.0 means full speed; world speed is MaxSpeed * runSpeed units per
    /// second. Accele caps the player at 1.15 and NPCAccele caps NPCs at their condition limit;
    /// both keep it at zero or above.
    /// </summary>
    [SerializeField]
    private float runSpeed;

    /// <summary>
    /// Percentage-style stat: Awake turns speed into runMaxSpeed = stat / 100 + 0.5, so a stat of
    /// 60 gives 1.1.
    /// </summary>
    [SerializeField]
	private int mParameterSpeed;
    
    [SerializeField]
	private int mParameterAccele;
    
    [SerializeField]
	private int mParameterReflection;
	
    /// <summary>
    /// Reaction stat after power-ups or the stage bonus are added. Higher values shorten the start
    /// delay and the stumble time, and a value of 100 removes the variable part of both.
    /// </summary>
    [SerializeField]
	private float mParameterReflectionAll;
	
	public enum ConditionType
	{
	    VeryGood,
	    Good,
	    Def,
	    Bad,
	    VeryBad,
	    ConditionNum,
	}

    /// <summary>
    /// Scale on MaxSpeedRange; with the default 3.0, MaxSpeed would be 18, but Awake usually
    /// recomputes both.
    /// </summary>
    [SerializeField]
    private float runMaxSpeed = 3.0f;

    /// <summary>
    /// Used only by the player's Accele once input is at full: it scales the random extra growth of
    /// runSpeed past 1.0.
    /// </summary>
    [SerializeField]
    private float runAcceleRate = 1.0f;

    /// <summary>
    /// NPC acceleration factor; NPCAccele multiplies it by NPCRunAcceleBase, the condition rate and
    /// 24 to get the gain in runSpeed per second.
    /// </summary>
    [SerializeField]
	private float NPCRunAccele = 0.1f;

    [SerializeField]
    private float runSpeedDownRate = 1.0f;
    
    [SerializeField]
	private float NPCRunSpeedDown = 0.2f;

    /// <summary>
    /// Loaded from data together with the run rates.
    /// </summary>
    [SerializeField]
    private float jumpSpeedDownRate = 0.8f;
    
    /// <summary>
    /// Movement multiplier used while not in swimState.Run, so with the default 0.2 a swimmer
    /// covers a fifth of the running distance.
    /// </summary>
    [SerializeField]
	private float swimSpeedDownRate = 0.2f;

    /// <summary>
    /// Multiplies NPCStaminaBase in Awake when the starting stamina is rolled.
    /// </summary>
    [SerializeField]
	private float NPCStaminaRate = 1.0f;

    [SerializeField]
	private float NPCStaminaRecovery = 1.0f;

	/// <summary>
	/// runSpeed given to an NPC at the moment its start dash turns into Dush.
	/// </summary>
	[SerializeField]
	private float NPCStartDushSpeed = 0.5f;

	/// <summary>
	/// Catch reach factors. Each one is multiplied by MaxSpeed * runSpeed, so faster characters
	/// catch from farther away: with MaxSpeed 6 and runSpeed 1 the reaches are 2.7, 4.2 and 6
	/// units.
	/// </summary>
	[SerializeField]
	private FlagCatchRang mFlagCatchRang;

	/// <summary>
	/// Exposed through StartWaitMin and StartWaitMax for outside start-timing code.
	/// </summary>
	[SerializeField] 
	private float mStartWaitMin = 0.3f;
	
	[SerializeField]
	private float mStartWaitMax = 1.5f;

	/// <summary>
	/// Heading correction in degrees built up by StartCurveWait and fed into mNewAngle by
	/// UpdateAngle over about one second.
	/// </summary>
	private float mCorrectionAngle;

    /// <summary>
    /// Upper runSpeed bounds for the walk, dush_low and dush run bands; anything above the third
    /// bound uses band 3. See UpdateRun.
    /// </summary>
    [SerializeField]
    private float[] mDushMotionRate = new float[4];

    /// <summary>
    /// Heading change in degrees applied at the start turn: entry 0 when the device tilt chose the
    /// direction, entry 1 when the direction was picked at random.
    /// </summary>
    [SerializeField]
    private float[] mStartDushRotate = new float[2];

	[SerializeField]
	[Header("回転速度")]
	public float m_RotationSpeed = 0.01f;
	
	/// <summary>
	/// Reach values: inside mNotCatchRang an NPC snaps its facing straight at the target,
	/// mRunnimgCatchRang limits the NPC running catch and mJumpCatchRang limits jump catches and
	/// flag spotting.
	/// </summary>
	[System.Serializable]

	public class FlagCatchRang
	{
	    [SerializeField]
	    public float mNotCatchRang = 0.45f;
	    
	    [SerializeField]
	    public float mRunnimgCatchRang = 0.7f;

	    [SerializeField]
	    public float mJumpCatchRang = 1.0f;
	}
	
    /// <summary>
    /// MaxSpeed is this times runMaxSpeed.
    /// </summary>
    private const float MaxSpeedRange = 6.0f;
    
    private const float MaxSpeedUnder = 0.5f;
    
    private const float AcceleUnder = 0.5f;
    
    /// <summary>
    /// World units per second at runSpeed 1.0; set in Awake from runMaxSpeed, for example 6 * 1.1 =
    /// 6.6.
    /// </summary>
    private float MaxSpeed = 6.0f;
    
    /// <summary>
    /// Mirror of the animator speed kept by SetAnimatorSpeed and AddAnimtorSpeed so that relative
    /// changes clamp to the range 0 to 1.
    /// </summary>
    private float mAnimatorSpeed = 1.0f;
    
    /// <summary>
    /// Position before this frame's movement, captured at the start of Update; JumpStart takes its
    /// take-off height from here.
    /// </summary>
    private Vector3 mLocalPosOld = new Vector3( 0.0f, 0.0f, 0.0f );

	/// <summary>
	/// Ground rays start this far above the probe point so that slopes slightly higher than the
	/// character are still found.
	/// </summary>
	private float mGroundCheckStartHeight = 1.5f;

    /// <summary>
    /// Which material slot of faceRenderer holds the face, read from a per-character table in
    /// Awake.
    /// </summary>
    private int mFaceMaterialIndex;
	
	
    /// <summary>
    /// Peak height of the jump arc added as mJumpHeight * sin(pi * t) over one second.
    /// </summary>
    private float mJumpHeight = 0.6f;
	
    /// <summary>
    /// Height of the highest ground hit under the character from the last probe. Values below
    /// mSwimDepth mean deep water and values below -0.2 count as shallow water that halves the
    /// speed.
    /// </summary>
    private float mHitYpos = 0.4f;
	
	private const float ReflectionWaitTime = 2.0f; //  スタートタイミングとリフレクションで必ず走り直す待ち時間


	/// <summary>
	/// The face texture the material had before Awake reskinned it; ChangeFace(Default) puts this
	/// texture back.
	/// </summary>
	private Texture mDefaultFaceTexture;


	/// <summary>
	/// Position where the current catch began; UpdateAngle faces along mTargetFlagPos -
	/// mCatchStartPos during a catch.
	/// </summary>
	private Vector3 mCatchStartPos = new Vector3( 0.0f, 0.0f, 0.0f );
	/// <summary>
	/// Point the current catch aims at: the flag itself for a jump catch, or a point 0.5 units
	/// beside it for a running catch.
	/// </summary>
	private Vector3 mTargetFlagPos = new Vector3( 0.0f, 0.0f, 0.0f );
	
    /// <summary>
    /// Time spent so far applying mCorrectionAngle; once it passes one second the correction ends.
    /// </summary>
    private float mWaitTime;

    private bool IsCorrection;

    /// <summary>
    /// Yaw at Start; before Dush the camera counter-rotates by the difference so that it keeps
    /// looking along this starting direction.
    /// </summary>
    private float mStartAngle;

    /// <summary>
    /// Target yaw in degrees that UpdateAngle slerps toward each frame; changed by steering calls,
    /// the start turn, corrections and NPC obstacle avoidance.
    /// </summary>
    private float mNewAngle;

	/// <summary>
	/// Last input value passed to Accele, used to tell whether input is rising or falling.
	/// </summary>
	private float mTouchSpeed;
	
	private float mJumpTimer;
    
    /// <summary>
    /// Counts down for one second after landing; while positive the ground probe is moved 0.5 units
    /// ahead.
    /// </summary>
    private float mJumpEndTimer;
	
    /// <summary>
    /// Jump progress from 0 to 1 over one second; drives the sin arc and the end of the jump.
    /// </summary>
    private float mJumpAnimTime;
	
    /// <summary>
    /// Height the jump arc is measured from when the character took off above the ground it is now
    /// over.
    /// </summary>
    private float mJumpYpos;
    
	/// <summary>
	/// True from JumpStart until JumpEndWait lands the character. While it is set, stumbles are
	/// ignored and the vertical position follows the arc.
	/// </summary>
	private bool mJumpStart;

	/// <summary>
	/// Per-obstacle NPC jump decision: 0 means undecided, 1 means jump and 2 means skip. It goes
	/// back to 0 only when the obstacle probe finds nothing.
	/// </summary>
	private int mJumpCancel;

	/// <summary>
	/// runSpeed at the start of a jump catch; during JumpCatch runSpeed drops by a third of it each
	/// second, so it reaches zero in about three seconds.
	/// </summary>
	private float mJumpCatchSpeed;

	private float mJumpCatchLength;

    /// <summary>
    /// Local position of the flag before it was moved into the hand, restored by FlagToStart.
    /// </summary>
    private Vector3 mSubFlagPos = new Vector3( 0.0f, 0.0f, 0.0f );

	/// <summary>
	/// Results of the three edge probes of the last UpdateCollision: true means that point has
	/// ground with no Object below it. They are read at the start of the next call before being
	/// recomputed.
	/// </summary>
	private bool mHitCheckFront;
	
	private bool mHitCheckRight;
	
    private bool mHitCheckLeft;

    /// <summary>
    /// Set while the course-out warning is pending or showing; CourseOutDrawWait only shows the
    /// warning if this is still true after its delay.
    /// </summary>
    private bool mCourseOutDrawWaitFlg;
	
	/// <summary>
	/// Last ground hit found, reused when a probe misses all ground so that the character keeps its
	/// height.
	/// </summary>
	private Vector3 mCollisionOldPos = new Vector3( 0.0f, 0.0f, 0.0f );

	/// <summary>
	/// True once this racer holds a flag. It blocks further catch checks and makes NPCAccele brake.
	/// </summary>
	private bool mFlagCatchSuccess;
	
	/// <summary>
	/// Set for one second after a failed catch; blocks RunningCatchCheck during that time.
	/// </summary>
	private bool mRunningCatchFailedWait;

	/// <summary>
	/// Set for two seconds after a failed catch; halves the NPC turn rate in LookToTarget.
	/// </summary>
	private bool mRunningCatchFailedPenalty;

	
	/// <summary>
	/// -1 until a catch starts, then 0 for a jump catch, 1 for a running catch and 2 for a swimming
	/// catch. Any value other than -1 makes CameraUpdate place the demo camera.
	/// </summary>
	private int mFlagCatchType;
	/// <summary>
	/// Order value returned by FlagManager.SetCatchFlag when this racer took its flag.
	/// </summary>
	private int mFlagCatchRank;

	private swimState mSwimState;
	
	private bool mSwimTreadWater;
	
	/// <summary>
	/// Counts frames, not seconds, spent in swimState.Swim; reset whenever stroking resumes or the
	/// swimmer leaves the water.
	/// </summary>
	private int mSwimTreadWaterTimer;
	
	/// <summary>
	/// Ground heights below this count as deep water: entering it starts swimming and landing in it
	/// starts treading water.
	/// </summary>
	private float mSwimDepth = -0.70f;
	
	/// <summary>
	/// Swim blend from 0 to 1, equal to mSwimTime / 1.25, so a full blend takes 1.25 seconds.
	/// </summary>
	private float mSwimVal;
	
	private float mSwimTime;
	/// <summary>
	/// Seconds since a swimming catch or swimming demo began; both coroutines are timed on it
	/// instead of animator curves.
	/// </summary>
	private float mSwimFlagGetTime;
	
	/// <summary>
	/// Set by the swim probe in UpdateCollision when a jellyfish lies ahead; SwimStart consumes it
	/// after 0.5 seconds and calls JellyFishAttack.
	/// </summary>
	private bool mSwimJellyAtackFlag;

	/// <summary>
	/// Time since the last obstacle detection in the water; it sets both the 0.5 second hit delay
	/// and the 5 second gap between detections.
	/// </summary>
	private float mSwimJellyAttackTime;
	
	private float mSwimJellyAttackCount;
	
    private bool mSwimWoodAtackFlag;

    /// <summary>
    /// True when a swim probe found the ShutOut layer; it forces treading water and blocks stroking
    /// and leaving the water.
    /// </summary>
    private bool mSwimShutOut;

	private downState mDownState;
	
	/// <summary>
	/// Height above the ground under the character; above 1 while running starts a fall, and below
	/// 0 while falling ends it.
	/// </summary>
	private float mDownHeight;
	
	/// <summary>
	/// Velocity during a fall, built up from Physics.gravity each frame.
	/// </summary>
	private Vector3 mDownVelocity;

	/// <summary>
	/// True while staggering or struggling. It blocks jumping, acceleration and catches, and is
	/// cleared by the coroutine that set it.
	/// </summary>
	private bool mStumbleFlag;
	
	/// <summary>
	/// Seconds the stumble lasts, computed as (1 - reflection / 100) * 1 + 0.5; a reflection of 75
	/// gives 0.75 seconds.
	/// </summary>
	private float mStumbleTime = 2.0f;
	
	private const float StumbleTimeRange = 1.0f;
	private const float StumbleTimeBase = 0.5f;
	
	/// <summary>
	/// World speed at the moment of the stumble, recorded by every stumble path.
	/// </summary>
	private float mStumbleSpeed = 1.0f;
	
	/// <summary>
	/// Records whether the start turn was chosen by the device tilt.
	/// </summary>
	private bool mStartCurveWait;

	/// <summary>
	/// Waist bone world position at the end of the last UpdateCollision; the running-catch end
	/// compares against it to measure how far the waist moved.
	/// </summary>
	public Vector3 mOldDemoPos = new Vector3( 0.0f, 0.0f, 0.0f );
	/// <summary>
	/// Local position at Start. It is the point NPCs head back to, and the spot stage 4 and stage
	/// 10 results reset to.
	/// </summary>
	public Vector3 mDemoStartPos = new Vector3( 0.0f, 0.0f, 0.0f );


	/// <summary>
	/// Also the lower bound of the random factor in the player's Accele.
	/// </summary>
	private const float NPCRunAcceleBase = 0.01f;

	/// <summary>
	/// Also the runSpeed above which a treading swimmer starts stroking again, against 0.1 for
	/// stopping; the gap keeps the swimmer from switching back and forth.
	/// </summary>
	private const float NPCRunSpeedDownBase = 0.2f;
	
	/// <summary>
	/// With rate 1, a random roll of 1.0 and a long course, Awake gives (int)(60 * 1 * 1.0) * 2 =
	/// 120 stamina.
	/// </summary>
	private const int NPCStaminaBase = 60;

	private float NPCStamina;

	private float NPCStaminaMax;

	private float NPCCoolTime;

	/// <summary>
	/// While true, NPCAccele decelerates instead of accelerating.
	/// </summary>
	private bool NPCCoolTimeFlg;

	private int NPCCoolTimeSpeed;
	
	/// <summary>
	/// Scales the NPC top speed; SetNPCCondition stores its argument times 0.8 here.
	/// </summary>
	[SerializeField]
	private float NPCConditionRate = 1.0f;
	
    [SerializeField]
	public float mSoundVolume = 1.0f;
	/// <summary>
	/// Edge latch for footstep sounds, so that each peak of the animator curve plays only one
	/// sound.
	/// </summary>
	public bool mSoundStepPlayFlg;

	public bool mSoundJumpPlayFlg;
	
	public enum NPCAIType
    {
        Default,
        FsatDush,
        FinalDush,
        MarkDush,
        AINum,
    };
    
	public enum NPCTargetAIType
    {
	    Standard,
	    Efficiency,
	    OpenPoint,
	    MarkPoint,
	    AINum,
    };

    /// <summary>
    /// NPC lock on its target flag; when it is false the NPC catch checks do nothing.
    /// </summary>
    private bool mLookFlag;

	/// <summary>
	/// Index into FlagManager of the flag being chased or held. It starts at -1 and is set by the
	/// catch checks and FindCheckPoint.
	/// </summary>
	private int mTargetFlagNum = -1;

    /// <summary>
    /// World target an NPC is steering toward; progress and catch distances are measured against
    /// it.
    /// </summary>
    private Vector3 mNPCTargetPos;

    private Vector3 mDushStartPos;
    
    /// <summary>
    /// Distance to mNPCTargetPos when the dash began, used as the denominator of the progress
    /// ratios. While it is still 0 the ratio is infinite and the rank stays 0.
    /// </summary>
    private float mTargetLength;
    
	/// <summary>
	/// Set 0.95 seconds after the start turn; LookToTarget does nothing until then.
	/// </summary>
	private bool mStartCurveFlg;
   
    private bool mFindCastle;

    private bool mFindDriftWoodSand;

    private bool mFindBridge_Jump;

    private bool mFindDriftWood;

    private bool mFindJellyfish;
    
    /// <summary>
    /// True while an Object-layer obstacle is within its check length. It speeds up turning in
    /// UpdateAngle and pauses LookToTarget.
    /// </summary>
    private bool mFindObject;
    
    private float mContactCheckLength;

	/// <summary>
	/// NPC check point number, starting at -1; FindCheckPoint uses it to index mCheckPointFlg, so
	/// it must be in range there.
	/// </summary>
	private int mTargetPointNum = -1;

	private bool[] mCheckPointFlg;
	
	/// <summary>
	/// Position of the obstacle currently being handled. Vector3.zero means none, so an obstacle
	/// placed exactly at the origin would not be remembered.
	/// </summary>
	private Vector3 mContactObjPos = new Vector3( 0.0f, 0.0f, 0.0f );

	/// <summary>
	/// Current NPC detour point, with the two points visited before it kept in the Old fields so
	/// they are not chosen again right away.
	/// </summary>
	private Vector3 mMovePointPos = new Vector3( 0.0f, 0.0f, 0.0f );
	private Vector3 mMovePointPosOld = new Vector3( 0.0f, 0.0f, 0.0f );
	private Vector3 mMovePointPosOld2 = new Vector3( 0.0f, 0.0f, 0.0f );

	/// <summary>
	/// Starts at NONE, becomes Wait in Awake and Standby when a game is running; it is the main
	/// state tested across this class.
	/// </summary>
	[SerializeField]
	private PlayerState mNowState = PlayerState.NONE;

	private bool mFindMovePoint;
	
	/// <summary>
	/// FlagHunt timer: an NPC may turn back toward its start only while this is below
	/// mFindPointTime, which is rolled per stage in Awake and stays 0 on other stages, turning the
	/// behaviour off there.
	/// </summary>
	private float mFindPointTimer;
	
	private float mFindPointTime;
	
	/// <summary>
	/// Random distance to the target at which a FlagHunt NPC turns back. 0 means not rolled yet.
	/// </summary>
	private float mFindPointDist;
	
	
	/// <summary>
	/// Accumulates time between controller pulses; -1 marks that the jump-catch pulse has already
	/// been scheduled.
	/// </summary>
	private float mVibrationWaitTimer;
	private float mVibrationWaitTime;

	[SerializeField]
	private float StaminaDown = 10.0f;

	[SerializeField]
	private float RecoveryTime = 5.0f;



	void Awake()
	{
		// The asset name is the character enum's name, so Chara03 loads "Data/Chara/Chara03".
		mData = Resources.Load("Data/Chara/" + Game.Instance.GameLoadCharaType.ToString()) as CharaParamExcelData;

		Debug.Log("mData Data/Chara/" + Game.Instance.GameLoadCharaType.ToString() );

		useCharaType = Game.Instance.GameLoadCharaType;
		
		mController = GetComponent<CharacterController>();
		
		// Takes the first Animator in the children; every animator parameter below belongs to that
		// controller.
		mAnimator = GetComponentInChildren<Animator>();
		
		modelObj.gameObject.transform.localScale = charaScale;
		
		mNewAngle = transform.localEulerAngles.y;
		
        // Indexed by the character number; the entry picks which material slot of faceRenderer is
        // the face.
        int[] faceMaterialIndex = { 1,1,1,1,1,1,0,0,1,1,1,1,1,1,0,0 };
        
        mFaceMaterialIndex = faceMaterialIndex[ (int) useCharaType ];
        
        // Captured before any texture is swapped, so ChangeFace(Default) later restores this
        // original texture and not face00.
        mDefaultFaceTexture = faceRenderer.materials[ mFaceMaterialIndex ].mainTexture;
        
        ChangeFace( FaceType.Default );
        
		ChangeHandType( HandType.Hand00 );


        mNowState = PlayerState.Wait;

		// Registration fixes charIndex, which decides player or NPC behaviour for the rest of this
		// method and every later frame.
		charIndex = CharacterModelManager.Instance.SetCharaData( this );

		// Starting above zero means the first run pulse comes sooner than a full interval.
		mVibrationWaitTimer = DefineTable.Instance.GameParame.Vibration_MoveStart + 0.1f;

		Debug.Log( "useCharaType " + useCharaType );

        // "D2" pads to two digits, so character 3 uses folder and prefix "pc03".
        string pcName = "pc" + ((int)useCharaType).ToString("D2");

        Renderer rend;

	    Material mate;

        rend = transform.Find(mStringPCNum).transform.Find("hair").GetComponent<Renderer>();

        mate = rend.materials[0];

        mate.mainTexture = Resources.Load("Texture/Character/" + pcName + "/" + pcName + "_hair00", typeof(Texture)) as Texture;
	    
        rend = transform.Find(mStringPCNum).transform.Find("body").GetComponent<Renderer>();

        // Only the first two face-renderer slots are set: the face slot gets face00 and the other
        // gets body00.
        for (int i = 0; i < 2; i++)
	    {
        
            mate = faceRenderer.materials[i];
	        
	        if ( i == mFaceMaterialIndex )
	        {
	            mate.mainTexture = Resources.Load("Texture/Character/" + pcName + "/" + pcName + "_face00", typeof(Texture)) as Texture;
	        }
            else
	        {
	            mate.mainTexture = Resources.Load("Texture/Character/" + pcName + "/" + pcName + "_body00", typeof(Texture)) as Texture;
	        }
	    }

        rend = transform.Find(mStringPCNum).transform.Find("hand_00").GetComponent<Renderer>();

        mate = rend.materials[0];

        mate.mainTexture = Resources.Load("Texture/Character/" + pcName + "/" + pcName + "_body00", typeof(Texture)) as Texture;

        rend = transform.Find(mStringPCNum).transform.Find("hand_01").GetComponent<Renderer>();

        mate = rend.materials[0];

        mate.mainTexture = Resources.Load("Texture/Character/" + pcName + "/" + pcName + "_body00", typeof(Texture)) as Texture;


        // The menu camera's sideways offset is scaled relative to 16:9; on a 4:3 screen the factor
        // is 1.333 / 1.778 = 0.75, pulling the camera in.
        float aspect        = (float)Screen.width / Screen.height;

        float fitAspect     = 16.0f / 9.0f;

        float camaerFitAspcet = aspect / fitAspect;

        Vector3 pos = transform.Find("PlayerMenuCamera").gameObject.transform.localPosition;

        pos.x *= camaerFitAspcet;

        transform.Find("PlayerMenuCamera").gameObject.transform.localPosition = pos;

		if ( mUseExcelData == true )
		{
            mParameterSpeed = mData.ParameterSpeed;
            mParameterAccele = mData.ParameterAccele;
            mParameterReflection = mData.ParameterReflection;
            
            float PlayerSpeed = mParameterSpeed;
            float PlayerAccele = mParameterAccele;
			
			// The player adds power-up bonuses from rows 0, 1 and 2 of IsPowerUpCharacter. NPCs
			// instead get StageNo * 5 added to speed and reflection, and their acceleration is set
			// to StageNo * 5 alone, so on stage 3 acceleration becomes 15.
			if(charIndex==PLAYER_INDEX)
			{
				PlayerSpeed   += Game.Instance.IsPowerUpCharacter[ 0, (int)useCharaType ];
                PlayerAccele  += Game.Instance.IsPowerUpCharacter[ 1, (int)useCharaType ];
                
                mParameterReflectionAll = mParameterReflection + Game.Instance.IsPowerUpCharacter[ 2, (int)useCharaType ];
			}
			else
			{
                PlayerSpeed   += Game.Instance.StageNo * 5;
                PlayerAccele   = Game.Instance.StageNo * 5;
                mParameterReflectionAll = mParameterReflection + Game.Instance.StageNo * 5.0f;
			}
            
            mNPCAIType = mData.NPCAIType;
			mNPCTargetAIType = mData.NPCTargetAIType;                
		    // Stats become scales around 1: a speed of 60 gives 0.6 + 0.5 = 1.1 and an
		    // acceleration of 15 gives 0.65.
		    runMaxSpeed = PlayerSpeed / 100.0f + 0.5f;
            runAcceleRate = PlayerAccele / 100.0f + 0.5f;
			NPCRunAccele = mData.NPCRunAccele;
			runSpeedDownRate = mData.RunSpeedDown;
			NPCRunSpeedDown = mData.NPCRunSpeedDown;
			jumpSpeedDownRate = mData.JumpSpeedDownRate;
			NPCStaminaRate = mData.NPCStaminaRate;
			NPCStaminaRecovery = mData.NPCStaminaRecovery;
			mStartWaitMin = mData.StartWaitMin;
			mStartWaitMax = mData.StartWaitMax;
			
			
			// Only these stages roll a FlagHunt turn-back window; on any other stage
			// mFindPointTime stays 0 and the turn-back never triggers.
			if(Game.Instance.StageNo==2)
            {
		        mFindPointTime = Random.Range( 10.0f, 15.0f );
			}
			if(Game.Instance.StageNo==5)
            {
		        mFindPointTime = Random.Range( 10.0f, 15.0f );
			}
			if(Game.Instance.StageNo==8)
            {
		        mFindPointTime = Random.Range( 8.0f, 13.0f );
			}
			if(Game.Instance.StageNo==11)
            {
		        mFindPointTime = Random.Range( 6.0f, 12.0f );
			}
			if(Game.Instance.StageNo==14)
            {
		        mFindPointTime = Random.Range( 5.0f, 10.0f );
			}
			mFindPointTimer = 0.0f;                
		}
		
		// Outside a game the character stays in Wait with only its looks set up; Start and Update
		// also return early in this case.
		if ( Game.Instance.IsGame == false )
		{
            return;
		}

		MaxSpeed = MaxSpeedRange * runMaxSpeed;
		
		
		float mushRate = 1.0f;
		
		if ( Game.Instance.SelectCourseLength == Mission.CourseLength.Long )
		{
		    mushRate = 2.0f;
		}

        // The cast to int happens before the course multiplier, so the random stamina is whole
        // before it is doubled on long courses.
        NPCStamina = NPCStaminaMax = (int)( NPCStaminaBase * NPCStaminaRate * Random.Range( 0.5f, 1.5f ) ) * mushRate;
		
		NPCCoolTimeFlg = false;
		
		mJumpCatchSpeed = 0.0f;
		mJumpCatchLength = 0.0f;
		
		
		mFlagCatchType = -1;
		
		flagManager = FlagManager.Instance;
		
		mNowState = PlayerState.Standby;
		
		// Keeps the hand meshes in step with the animator during the pre-race standby.
		StartCoroutine( "StandbyWait" );
		
		mFlagCatchSuccess = false;
		
		mStumbleFlag = false;
		
		mSwimState = swimState.Run;
		
		mDownState = downState.Run;
		
		mStumbleTime = 2.0f;
	}
	
	IEnumerator StandbyWait() 
	{
	    // Polls each frame and swaps hand meshes only when the animator value changes to exactly 0
	    // or 1; values in between are ignored. It ends once the state leaves Standby.
	    float fDemoFlagHandType = mAnimator.GetFloat( "animDemoHandType" );

		ChangeHandType( HandType.Hand00 );

	    while (true)
	    {
	        if ( fDemoFlagHandType != mAnimator.GetFloat( "animDemoHandType" ) )
	        {
	            fDemoFlagHandType = mAnimator.GetFloat( "animDemoHandType" );
	            
	            if ( fDemoFlagHandType == 0.0f )
	            {
	                ChangeHandType( HandType.Hand00 );
	            }
	            else if ( fDemoFlagHandType == 1.0f )
	            {
	                ChangeHandType( HandType.Hand01 );
	            }
	        }
	        
	        if ( mNowState != PlayerState.Standby ) 
	        {
	            break;
	        }
	        
	        yield return 0;
	    }
	}

	// Use this for initialization
	void Start()
	{
	    m_particle0.Stop();
	    m_particle1.Stop();
        // Recorded before the IsGame check, so demos and menus also have a start point.
        mDemoStartPos = transform.localPosition;
		
		if ( Game.Instance.IsGame == false )
		{
		    return;
		}

        mStartAngle = transform.localEulerAngles.y;

        mNewAngle = transform.localEulerAngles.y;
	}
	
	
	// Update is called once per frame.
	void Update()
	{
        if ( gameObject.activeSelf == false )
        {
            return;
        }
        
        if ( Game.Instance.IsGame == false )
        {
            return;
        }
        
        // NPCs try a running catch every frame while running or swimming; the player's attempts
        // come from outside this method.
        if (charIndex != PLAYER_INDEX)
        {
            if ( mNowState == PlayerState.Dush || mNowState == PlayerState.Swim )
            {
                RunningCatchCheck();
            }
        }
        
		// Must be saved before any movement this frame so that JumpStart takes off from the height
		// before movement.
		mLocalPosOld = transform.localPosition;
		
		
		// The order matters: heading first, then movement along it, then ground snapping of the
		// moved position, then the camera following the final pose.
		UpdateAngle();
		
		VibrationUpdate();

		UpdateRun();
		
		UpdateCollision();
		
		CameraUpdate();
	}
	
	private void CameraUpdate() 
	{
        // While the result sequence plays, the camera moves at a constant rate per second, and the
        // follow camera below is skipped.
        if ( mResultCameraFlg == true )
        {
            
            Vector3 vec;
            
            vec = mResultCameraObj.transform.localPosition;
            
            // Constant rate: a move from x 0 to x 3 over 1.5 seconds adds 2 * deltaTime each
            // frame.
            vec.x += (mResultCamera.move[mResultCameraNowNum].EndPos.x - mResultCamera.move[mResultCameraNowNum].StartPos.x) / mResultCamera.move[mResultCameraNowNum].MoveTime * Time.deltaTime;
            vec.y += (mResultCamera.move[mResultCameraNowNum].EndPos.y - mResultCamera.move[mResultCameraNowNum].StartPos.y) / mResultCamera.move[mResultCameraNowNum].MoveTime * Time.deltaTime;
            vec.z += (mResultCamera.move[mResultCameraNowNum].EndPos.z - mResultCamera.move[mResultCameraNowNum].StartPos.z) / mResultCamera.move[mResultCameraNowNum].MoveTime * Time.deltaTime;
            
            mResultCameraObj.transform.localPosition = vec;

            Vector3 ang = Vector3.zero;
            
            // Angles are built from the current euler angles plus a constant rate; Unity reports
            // these in 0 to 360, so a wrap in the reported value can show as a jump in this sum.
            ang.x = mResultCameraObj.transform.localEulerAngles.x + ( mResultCamera.move[mResultCameraNowNum].EndAngle.x - mResultCamera.move[mResultCameraNowNum].StartAngle.x ) / mResultCamera.move[mResultCameraNowNum].MoveTime * Time.deltaTime;
            ang.y = mResultCameraObj.transform.localEulerAngles.y + ( mResultCamera.move[mResultCameraNowNum].EndAngle.y - mResultCamera.move[mResultCameraNowNum].StartAngle.y ) / mResultCamera.move[mResultCameraNowNum].MoveTime * Time.deltaTime;
            ang.z = mResultCameraObj.transform.localEulerAngles.z + ( mResultCamera.move[mResultCameraNowNum].EndAngle.z - mResultCamera.move[mResultCameraNowNum].StartAngle.z ) / mResultCamera.move[mResultCameraNowNum].MoveTime * Time.deltaTime;
            
            mResultCameraObj.transform.localRotation = Quaternion.Euler( ang );
            
            // When the timer runs out, the next move starts from its own Start values instead of
            // continuing from where the camera is.
            if ( mResultCameraTime > 0.0f )
            {
                mResultCameraTime -= Time.deltaTime;
            }
	        else if( mResultCameraTime <= 0.0f )
	        {
	            mResultCameraNowNum++;

	            // After the last move the sequence stops and the result GUI is shown.
	            if ( mResultCameraNowNum >= mResultCamera.move.Length )
	            {
		            mResultCameraFlg = false;
		            
		            BeachGameGUIManager.Instance.SetResultGUIActive(true);
		        }
		        else
		        {
                    mResultCameraTime = mResultCamera.move[mResultCameraNowNum].MoveTime;

                    mResultCameraObj.transform.localPosition = mResultCamera.move[mResultCameraNowNum].StartPos;
                    mResultCameraObj.transform.localRotation = Quaternion.Euler( mResultCamera.move[mResultCameraNowNum].StartAngle );
                }
            }
		
		    return;
		}
		
    	// The follow camera is placed relative to the waist bone's local position.
    	Vector3 pos = transform.Find(mStringPCNum).transform.Find("koshi1").gameObject.transform.localPosition;
    	
    	float camAngle = 0.0f;
	    
        // Before Dush the camera counter-rotates by (start yaw - current yaw), so it keeps facing
        // the start direction while the character turns; a yaw of 30 from a start of 0 gives -30.
        if ( mNowState < PlayerState.Dush )
        {
            camAngle = ( mStartAngle - transform.localEulerAngles.y );
            mGameCamera.transform.localRotation = Quaternion.Euler( 15.0f, camAngle, 0.0f );
        }
        else
        {
            // Once racing, the camera eases back behind the character using deltaTime as the slerp
            // factor.
            mGameCamera.transform.localRotation = Quaternion.Slerp( mGameCamera.transform.localRotation, Quaternion.Euler( 15.0f, 0.0f, 0.0f ), Time.deltaTime );
            
            camAngle = mGameCamera.transform.localEulerAngles.y;
        }
        
        camAngle *= Mathf.Deg2Rad;

    	// Backs the camera off by z along the view direction: at -30 degrees with distance 2, x
    	// gains 1.0 and z loses 1.73.
    	pos.x -= Mathf.Sin( camAngle ) * mGameCameraLength.z;

        pos.y = mGameCameraLength.y;

        pos.z -= Mathf.Cos( camAngle ) * mGameCameraLength.z;
        
		mGameCamera.transform.localPosition = pos;
		
		// During a catch demo the demo camera follows the waist with the per-type offset. A slerp
		// factor of 1 sets the target rotation directly.
		if( mFlagCatchType != -1 )
		{
		    pos = transform.Find(mStringPCNum).transform.Find("koshi1").gameObject.transform.localPosition;
		    
            pos.x = pos.x * charaScale.x + mDemoCamera[ mFlagCatchType ].mDemoCameraPos.x;
            pos.y = mDemoCamera[ mFlagCatchType ].mDemoCameraPos.y * charaScale.y;
            pos.z = pos.z * charaScale.z + mDemoCamera[ mFlagCatchType ].mDemoCameraPos.z;
		    
		    GameObject DemoCameraObj = transform.Find("PlayerDemoAnimCamera").gameObject;
		    
		    DemoCameraObj.transform.localPosition = pos;
		    
		    Vector3 RotateVec = transform.localEulerAngles + mDemoCamera[ mFlagCatchType ].mDemoCameraAngle;
		    
		    DemoCameraObj.transform.rotation = Quaternion.Slerp( DemoCameraObj.transform.rotation, Quaternion.Euler( RotateVec ), 1 );
		}
	}
	
	private void VibrationUpdate() 
	{
		// Pulses only during active racing states, not before the start and not on the result
		// screen.
		if ( mNowState <= PlayerState.Standby )
		{
		    return;
		}
		
		if ( mNowState >= PlayerState.Result )
		{
		    return;
		}
		
		// The pulse interval depends on runSpeed through the game parameter table, and it is
		// refreshed every frame.
		mVibrationWaitTime = DefineTable.Instance.GameParame.GetMoveTimerRate( runSpeed );
		
		if ( charIndex == PLAYER_INDEX && runSpeed != 0.0f )
		{
		    if (  ( mNowState == PlayerState.Standby ) ||
		          ( mNowState == PlayerState.StartDush )||
		          ( mNowState == PlayerState.Dush )||
		          ( mNowState == PlayerState.RunningCatch )||
		          ( mNowState == PlayerState.RunningCatchEnd )||
		          ( mNowState == PlayerState.SwimmingCatchEnd ) )
	        {

	            // Each time the accumulated time passes the interval, one run pulse fires and the
	            // timer restarts from 0.
	            mVibrationWaitTimer += Time.deltaTime;
                
                if ( mVibrationWaitTimer > mVibrationWaitTime )
                {
		            Game.Instance.VibrationActive( DefineTable.Instance.GameParame.Vibration_Run );
		      
                    mVibrationWaitTimer = 0.0f;
                }
	        }
		    else if ( mNowState == PlayerState.JumpCatch )
	        {
		        // Schedules one delayed sliding pulse per jump catch; the -1 marker stops
		        // re-scheduling, and later runs start counting from -1, adding one extra second
		        // before the next run pulse.
		        if ( mVibrationWaitTimer != -1 )
		        {
                    Invoke ("WaitVibe", DefineTable.Instance.GameParame.Vibration_SlidingWaitTime );

		            mVibrationWaitTimer = -1;
		        }
	        }
		}
	}
	
	private void UpdateRun()
	{
		// Movement runs only from Dush up to the catch-end states; the start and result states are
		// excluded.
		if ( mNowState < PlayerState.Dush )
		{
		    return;
		}
		
		if ( mNowState >= PlayerState.Result )
		{
		    return;
		}
		
		
		// Each catch-end state returns to Dush or Swim once its animator curve reaches 1 or, for
		// swimming, once 4.5 seconds have passed, with success and failure handled separately.
		if ( mNowState == PlayerState.JumpCatchEnd &&
		     mAnimator.GetFloat( "animJumpCatchToStand" ) >= 1.0f )
		{
		    mAnimator.SetInteger( "animDushState", 0 );
		    
		    mAnimator.SetBool( "animJumpCatch", false );
		    
		    mNowState = PlayerState.Dush;
		}
		else if ( mNowState == PlayerState.RunningCatchEnd &&
		         mAnimator.GetFloat( "animRunningCatchFailed" ) >= 1.0f &&
		         !mFlagCatchSuccess )
		{
            Debug.Log( "animRunningCatchFailed charIndex: " + charIndex );
            
		    mAnimator.SetInteger( "animDushState", 1 );

		    mAnimator.SetBool( "animRunningCatch", false );
		    
		    mNowState = PlayerState.Dush;
		}
		else if ( mNowState == PlayerState.SwimmingCatchEnd &&
		         mSwimFlagGetTime >= 4.5f &&
		         !mFlagCatchSuccess )
		{
		
            Debug.Log( "mNowState = PlayerState.SwimmingCatchEnd charIndex " + charIndex );
            
		    mAnimator.SetBool( "animSwimCatch", false );
		    
		    mNowState = PlayerState.Swim;
		}
		else if ( mNowState == PlayerState.RunningCatchEnd &&
		         mAnimator.GetFloat( "animRunningCatchEnd" ) >= 1.0f &&
		         mFlagCatchSuccess )
		{
		    mAnimator.SetInteger( "animDushState", 1 );

		    mAnimator.SetBool( "animRunningCatch", false );
		    
		    mNowState = PlayerState.Dush;
		}

        if ( charIndex == PLAYER_INDEX && BeachGameBase.Instance.NowGameState == BeachGameBase.GameState.Result )
        {
            // While the game shows its result, squaring makes a below-1 speed fade each frame, for
            // example 0.8, then 0.64, then 0.41.
            runSpeed = Mathf.Pow( runSpeed, 2.0f );
        }

		Vector3 pos = transform.localPosition;
		float ang = transform.localEulerAngles.y;
		// Maps yaw into the range -180 to 180, so 270 becomes -90; the sin and cos below give the
		// same direction either way.
		ang %= 360.0f;
		if ( ang > 180.0f )
		{
		    ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
		}
		else if ( ang < -180.0f )
		{
		    ang = 180.0f + ( ang + 180.0f );
		}
		ang *= Mathf.Deg2Rad;
		
		// Later rules win: shallow water halves speed, any swim state uses swimSpeedDownRate and a
		// swimming catch stops movement.
		float speedRate = 1.0f;
		
		if ( mHitYpos < -0.2f && mNowState != PlayerState.Jump )
		{
		    speedRate = 0.5f;
		}
		if ( mSwimState != swimState.Run )
		{
		    speedRate = swimSpeedDownRate;
		}
		if ( mNowState == PlayerState.SwimmingCatch || mNowState == PlayerState.SwimmingCatchEnd )
		{
		    speedRate = 0.0f;
		}
		if ( charIndex == PLAYER_INDEX && BeachGameGUIManager.Instance.boostTime == true )
		{
		    // Boost adds up to 0.25 to runSpeed, ramping in over dashCount 0 to 20 and out over 80
		    // to 100, so dashCount 10 or 90 adds 0.125 and dashCount 50 adds the full 0.25.
		    float mushRate = runSpeed + 0.25f;
		    
		    if ( BeachGameGUIManager.Instance.dashCount < 20.0f )
		    {
		        mushRate = runSpeed + 0.25f * ( BeachGameGUIManager.Instance.dashCount / 20.0f );
		    }
		    else if ( BeachGameGUIManager.Instance.dashCount > 80.0f )
		    {
		        mushRate = runSpeed + 0.25f * ( ( 100.0f - BeachGameGUIManager.Instance.dashCount ) / 20.0f );
		    }
		    
		    // A stopped character does not move even with boost on.
		    if ( runSpeed == 0.0f )
		    {
		        mushRate = 0.0f;
		    }
		    
		    // Yaw 0 points along +Z, so x uses sin and z uses cos.
		    pos.x += Mathf.Sin( ang ) * MaxSpeed * mushRate * speedRate * Time.deltaTime;
		    pos.z += Mathf.Cos( ang ) * MaxSpeed * mushRate * speedRate * Time.deltaTime;
		    
		    if(mNowState==PlayerState.Swim)
		    {
		        mAnimator.speed = 1.5f;
				ChangeHandType( HandType.Hand00 );
            }
		}
		else 
	    {
		    if ( charIndex == PLAYER_INDEX )
		    {
                mAnimator.speed = 1.0f;
			}
		    pos.x += Mathf.Sin( ang ) * MaxSpeed * runSpeed * speedRate * Time.deltaTime;
		    pos.z += Mathf.Cos( ang ) * MaxSpeed * runSpeed * speedRate * Time.deltaTime;
	    }
	    
	    transform.localPosition = pos;
	    
		// Once a catch has ended the character stops; during a jump catch the speed slides down at
		// a third of the take-off speed per second.
		if ( mNowState >= PlayerState.JumpCatchEnd )
		{
            runSpeed = 0.0f;
		}
		else if ( mNowState == PlayerState.JumpCatch )
	    {
            runSpeed -= ( mJumpCatchSpeed / 3.0f ) * Time.deltaTime;
        }
        
		SwimStart();
        
		// The run clip is only chosen on land: not falling, not swimming and above the swim depth.
		if ( mDownState != downState.Down && mSwimState == swimState.Run && transform.position.y > mSwimDepth )
		{
		    mAnimator.SetBool( "animFall", false );
		    mAnimator.SetBool( "animFallToTreadWater", false );
		    mAnimator.SetBool( "animDushToTreadWater", false );
		    
		    m_particle0.Stop();
		    m_particle1.Stop();
		    
		    int animType = mAnimator.GetInteger( "animDushState" );
		    
		    // Picks the first band whose bound is at least runSpeed, capped at 3; with bounds 0.2,
		    // 0.5 and 0.8 a speed of 0.6 gives band 2.
		    int dushState = 0;
		    while( true )
		    {
		        if ( runSpeed <= mDushMotionRate[ dushState ] )
		        {
		            break;
		        }
		        
		        dushState++;
		        
		        if ( dushState == 3 )
		        {
		            break;
		        }
		    }
		    
		    if ( animType != dushState &&
		         mNowState < PlayerState.Jump &&
		         !mAnimator.GetBool( "animStaggersFlg" )
		        )
		    {
    		    // The new clip starts at the same normalised time as the old one, so the stride
    		    // stays in step through the 0.45 second cross-fade.
    		    float time = mAnimator.GetFloat( "animDushMotionTime" );

                mAnimator.SetInteger( "animDushState", dushState );
			    
			    string motionName = string.Empty;
			    
			    // The animator parameter keeps the real band, but on shallow ground the clip is
			    // capped at dush_low.
			    if ( mHitYpos < -0.2f && dushState >= 2 )
			    {
			        dushState = 1;
			    }
			    
                switch( dushState )
                {
                    case 0:
                        motionName = "walk";
                        break;
                    case 1:
                        motionName = "dush_low";
                        break;
                    case 2:
                        motionName = "dush";
                        break;
                    case 3:
                        motionName = "dush_hight";
                        break;
                    default:
                        motionName = "dush";
                        break;
                }
                
                if ( charIndex == PLAYER_INDEX )
                {
                    Debug.Log( "anim:animDushState:" + motionName );
                }
                
                mAnimator.CrossFade( motionName, 0.45f, -1, time );

		    }

		}

		// can catch check
		
		int nowFlag = -1;
		
        float NowLength = 0.0f;

        // Nearest uncaught flag by horizontal distance; the "nowFlag == -1" test makes the first
        // uncaught flag the starting candidate.
        for( int i = 0; i < flagManager.FlagNowNum; i++ )
        {
            if ( flagManager.GetCatchFlag( i ) == true )
            {
                continue;
            }
            
            Vector3 vec = transform.localPosition - flagManager.GetFlagPos( i );
            float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
            
            if ( NowLength >= len || nowFlag == -1 )
            {
                NowLength = len;
                
                nowFlag = i;
            }
        }

        if ( nowFlag != -1 )
        {
            // The ratio of distance left to dash distance gives the rank: 0 at 0.7 or more, 1 at
            // 0.4 or more, otherwise 2. With 15 left of 30 the ratio is 0.5, giving rank 1.
            float[] RankLength = { 0.7f, 0.4f, 0.0f };

            int rank = 0;
            
            Vector3 cvec = transform.localPosition - flagManager.GetFlagPos( nowFlag );
            float   clen = Mathf.Sqrt( cvec.x * cvec.x + cvec.z * cvec.z );
            
            while( true )
            {
                if ( clen / mTargetLength >= RankLength[ rank ] )
                {
                    break;
                }
                rank++;
                if ( rank >= 2 )
                {
                    break;
                }
            }
            
            // Game progression only ever rises, to the furthest rank any racer has reached.
            if ( Game.Instance.GameProgression < rank )
            {
                Game.Instance.GameProgression = rank;
            }
        }

	    // Footsteps and the stop or idle handling are skipped while swimming or falling.
	    if ( mNowState == PlayerState.Swim || mDownState == downState.Down )
	    {
	    }
	    else
	    {

            if ( charIndex == PLAYER_INDEX )
            {
                // A sound plays when the animator curve passes 0.85 in either direction; the latch
                // blocks repeats until the curve drops back inside the band.
                if ( mAnimator.GetFloat("animStepSE") >= 0.85f )
                {
                    if( mSoundStepPlayFlg == false )
                    {
    	                Singleton<SoundManager>.Instance.PlaySE("SE_Run_1", mSoundVolume );
    	            }
	                mSoundStepPlayFlg = true;
                }
                else if ( mAnimator.GetFloat("animStepSE") <= -0.85f )
                {
                    if( mSoundStepPlayFlg == false )
                    {
    	                Singleton<SoundManager>.Instance.PlaySE("SE_Run_2", mSoundVolume );
    	            }
	                mSoundStepPlayFlg = true;
                }
                else
                {
                    mSoundStepPlayFlg = false;
                }

                if ( mAnimator.GetFloat("animJumpSE") >= 0.85f )
                {
                    if( mSoundJumpPlayFlg == false )
                    {
    	                Singleton<SoundManager>.Instance.PlaySE("SE_Jump_1", mSoundVolume );
    	            }
	                mSoundJumpPlayFlg = true;
                }
                else if ( mAnimator.GetFloat("animJumpSE") <= -0.85f )
                {
                    if( mSoundJumpPlayFlg == false )
                    {
    	                Singleton<SoundManager>.Instance.PlaySE("SE_Jump_2", mSoundVolume );
    	            }
	                mSoundJumpPlayFlg = true;
                }
                else
                {
                    mSoundJumpPlayFlg = false;
                }
            }
    	    
    	    // Stopping triggers the stop clip once and schedules the idle clip three seconds
    	    // later; moving again clears both and switches to hand_01.
    	    if ( runSpeed <= 0 )
			{
			    runSpeed = 0;
				
				if ( !mAnimator.GetBool( "animWalkToStop" ) )
				{
				    mAnimator.SetBool( "animWalkToStop", true );
					
					StartCoroutine("WaitStopToWait");
				}
			}
			else
			{
				if ( mAnimator.GetBool( "animWalkToStop" ) )
				{
				    mAnimator.SetBool( "animWalkToStop", false );
				}
				
				if ( mAnimator.GetBool( "animStopToWait" ) )
				{
				    mAnimator.SetBool( "animStopToWait", false );

					ChangeHandType( HandType.Hand01 );
				}
			}
		}
	}
	
	
	/// <summary>
	/// Runs through Invoke after the sliding delay set in VibrationUpdate.
	/// </summary>
	private void WaitVibe()
	{
        Game.Instance.VibrationActive( DefineTable.Instance.GameParame.Vibration_Sliding );
    }
	
	public float RunMaxSpeed
	{
		get { return runMaxSpeed; }
	}

	public float RunAcceleRate
	{
		get { return runAcceleRate; }
	}

	public float RunSpeedDownRate
	{
		get { return runSpeedDownRate; }
	}


	public float ParameterSpeed
	{
		get { return mParameterSpeed; }
	}

	public float ParameterAccele
	{
		get { return mParameterAccele; }
	}

	public float ParameterReflection
	{
		get { return mParameterReflection; }
	}

	/// <summary>
	/// Turns an input value into runSpeed. Rising input eases out, falling input or a stumble eases
	/// in, and at full input the speed creeps past 1 at random up to 1.15.
	/// </summary>
	public void Accele( float speed )
	{
		// Ignored from JumpCatch on, where the catch code controls runSpeed.
		if ( mNowState >= PlayerState.JumpCatch )
		{
			return;
		}

	    float befSpeed = runSpeed;
	    
		if ( mTouchSpeed <= speed && !mStumbleFlag )
		{
		    // Rising input 0.5 gives 1 - 0.25 = 0.75, while falling input 0.5 gives 0.25, so
		    // speeding up responds faster than slowing down.
		    runSpeed = 1.0f - Mathf.Pow( 1.0f - speed, 2.0f );
		}
		else
		{
		    runSpeed = Mathf.Pow( speed, 2.0f );
		}
		mTouchSpeed = speed;

	    if ( runSpeed >= 1.0f )
	    {
	        // At full input the speed grows from the previous frame's value rather than jumping to
	        // 1: with acceleration 1, a random factor of 0.15 and 60 frames per second it gains
	        // 0.0025 per frame.
	        runSpeed = befSpeed + ( runAcceleRate * Random.Range( NPCRunAcceleBase, 0.3f ) ) * Time.deltaTime;

	        if ( runSpeed >= 1.0f + 0.15f )
	        {
	            runSpeed = 1.0f + 0.15f;
	        }
	    }

		if ( runSpeed <= 0.0f )
		{
		    runSpeed = 0.0f;
        }
	}

	public float RunSpeed
	{
		get { return runSpeed; }
	}
	
	/// <summary>
	/// Records where an NPC's dash toward mNPCTargetPos began and how far it was, so it must be
	/// called after the target is set. If every flag is caught, the old values are kept.
	/// </summary>
	public void NPCSetDushStartPos()
	{
		int flagNowNum = 0;
	
        for( int i = 0; i < Singleton<FlagManager>.Instance.FlagNowNum; i++ )
		{
		    if ( Singleton<FlagManager>.Instance.GetFlagData( i ).CatchFlag == false )
		    {			
		        flagNowNum ++;
			}
        }

        if ( flagNowNum == 0 )
        {
            return;
        }
		
	    mDushStartPos = transform.localPosition;
	    
	    Vector3 vec = transform.localPosition - mNPCTargetPos;
	    mTargetLength = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	}
	
    
	/// <summary>
	/// Per-frame NPC speed control: it brakes after a catch, updates the race progress, then
	/// accelerates toward a cap chosen by AI type and progress or decelerates when blocked.
	/// </summary>
	public void NPCAccele()
	{
        if ( mNowState == PlayerState.Jump )
        {
            return;
        }

		// Besides the running states, only the running and swimming catch states pass this check,
		// so a jump catch keeps its own slowdown.
		if ( mNowState >= PlayerState.JumpCatch && mNowState != PlayerState.RunningCatch && mNowState != PlayerState.RunningCatchEnd && mNowState != PlayerState.SwimmingCatchEnd )
		{
			return;
		}

        if ( mFlagCatchSuccess == true )
        {
            // After a catch this brake is added to the one further down: with NPCRunSpeedDown 1
            // the two together take 2.4 + 0.6 = 3.0 runSpeed per second.
            runSpeed -= ( NPCRunSpeedDownBase * NPCRunSpeedDown * 3.0f * Time.deltaTime ) * 4.0f;
            
            if ( runSpeed < 0.0f )
            {
                runSpeed = 0.0f;
            }
        }
        
        // No target flag means no speed change beyond the brake above.
        if ( Singleton<CharacterModelManager>.Instance.NPCGetTargetFlag( charIndex ) == -1 )
        {
            return ;
        }

        if ( gameObject.activeSelf == false )
        {
            return;
        }
        
        
        float befSpeed = runSpeed;

		
	    // Same progress ranking as in UpdateRun, measured against mNPCTargetPos.
	    float[] RankLength = { 0.7f, 0.4f, 0.0f };

	    int rank = 0;
	    
	    Vector3 vec = transform.localPosition - mNPCTargetPos;
	    float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	    
	    while( true )
	    {
	        if ( len / mTargetLength >= RankLength[ rank ] )
	        {
	            break;
	        }
	        rank++;
	        if ( rank >= 2 )
	        {
	            break;
	        }
	    }

        if ( Game.Instance.GameProgression < rank )
        {
            Game.Instance.GameProgression = rank;
        }
        
		if ( mNowState == PlayerState.Dush ||
	         mNowState == PlayerState.Swim )
		{
	        bool stop = false;
	        
	        if( Game.Instance.SelectCupType == Mission.CupType.Standard )
	        {
                switch ( mNPCAIType )
                {
			        case NPCAIType.Default:
                    {
                        break;
                    }
                    case NPCAIType.FsatDush:
                    {
                        // 1 midle 2 final leg
                        if( Game.Instance.GameProgression == 0 )
                        {
                            stop = true;
                        }
                        break;
                    }
                    case NPCAIType.FinalDush:
                    {
                        // 1 midle 2 final leg
                        if( Game.Instance.GameProgression == 2 )
                        {
                            stop = true;
                        }
                        break;
                    }
                    case NPCAIType.MarkDush:
                    {
                        // 1 midle 2 final leg
                        if( Game.Instance.GameProgression == 1 )
                        {
                            stop = true;
                        }
                        break;
                    }
                    default:
                    {
                            break;
                    }
			    }
			}
	    }

	    // Indexed by GameProgression, which the ranking above keeps between 0 and 2: Rate scales
	    // acceleration and Limit caps speed for the early, middle and final parts of the race.
	    float[] ConditionRate = { 1.0f, 1.0f, 1.0f };
	    
	    float[] ConditionLimit = { 1.0f, 1.0f, 1.0f };
	    
            
        if( Game.Instance.SelectCupType == Mission.CupType.Standard )
        {
            switch ( mNPCAIType )
            {
			    case NPCAIType.Default:
			    {
				    ConditionRate[0] = 1.0f;
				    ConditionRate[1] = 1.0f;
				    ConditionRate[2] = 1.0f;
				    
				    ConditionLimit[0] = 1.0f;
				    ConditionLimit[1] = 1.0f;
				    ConditionLimit[2] = 1.0f;
				    
				    break;
			    }
			    case NPCAIType.FsatDush:
			    {
				    ConditionRate[0] = 1.3f;
				    ConditionRate[1] = 0.95f;
				    ConditionRate[2] = 0.75f;

				    ConditionLimit[0] = 1.30f;
				    ConditionLimit[1] = 1.0f;
				    ConditionLimit[2] = 0.90f;

				    break;
			    }
			    case NPCAIType.FinalDush:
			    {
				    ConditionRate[0] = 1.1f;
				    ConditionRate[1] = 1.0f;
				    ConditionRate[2] = 0.9f;
				    
				    ConditionLimit[0] = 0.85f;
				    ConditionLimit[1] = 0.95f;
				    ConditionLimit[2] = 1.15f;
				
				    break;
			    }
			    case NPCAIType.MarkDush:
			    {
				    ConditionRate[0] = 1.1f;
				    ConditionRate[1] = 1.0f;
				    ConditionRate[2] = 0.9f;

				    ConditionLimit[0] = 1.0f;
				    ConditionLimit[1] = 1.05f;
				    ConditionLimit[2] = 0.95f;
				
				    break;
			    }
			    default:
			    {
                    break;
                }
		    }
		}
        
        if ( mFlagCatchSuccess == true )
        {
	        runSpeed -= NPCRunSpeedDownBase * NPCRunSpeedDown * 3.0f * Time.deltaTime;
	    }
	    else if ( !mStumbleFlag &&
                 !NPCCoolTimeFlg &&
                 !flagManager.GetCatchFlag( mTargetFlagNum ) )
        {
            // With NPCRunAccele 0.1 and rate 1 the gain is 0.01 * 0.1 * 24 = 0.024 runSpeed per
            // second.
            runSpeed += NPCRunAcceleBase * NPCRunAccele * ConditionRate[Game.Instance.GameProgression] * 24.0f * Time.deltaTime;
        }
	    else
	    {
            // Stumbling, cooling down, or chasing a flag someone else already took makes the NPC
            // slow down.
            runSpeed -= NPCRunSpeedDownBase * NPCRunSpeedDown * Time.deltaTime;
		}

        // The cap is the limit times NPCConditionRate; a FsatDush NPC in the early race with
        // condition 0.8 tops out at 1.3 * 0.8 = 1.04.
        if ( runSpeed >= ConditionLimit[Game.Instance.GameProgression] * NPCConditionRate )
        {
            runSpeed = ConditionLimit[Game.Instance.GameProgression] * NPCConditionRate;
        }
        else if ( runSpeed <= 0.0f )
        {
            runSpeed = 0.0f;
        }
        
        // Before Dush the NPC is held at a fixed 30 percent of its early limit.
        if ( mNowState < PlayerState.Dush )
        {
            runSpeed = ConditionLimit[0] * 0.3f;
        }
	    
	    // A stumbling NPC can lose speed but not gain it.
	    if ( mStumbleFlag && runSpeed >= befSpeed )
	    {
            runSpeed = befSpeed;
        }
    }
    
    public void SetNPCCondition( float rate )
    {
        // A condition of 1.25 is stored as 1.0.
        NPCConditionRate = rate * 0.8f;
    }
    
	/// <summary>
	/// Runs the start: it waits a delay based on reflection, then plays the start-dash animation at
	/// half speed, chooses a turn direction, turns, and switches to Dush once the dash clip reaches
	/// full weight.
	/// </summary>
	IEnumerator StartDushWait()
	{
	    bool fAnimStartTurnChange = false;
	    
	    bool fAnimStandupTurnStart = false;

	    bool rotateSucces = false;

        // A reflection of 75 waits (1 - 0.75) * 2 = 0.5 seconds; 100 starts at once.
        float waittime = ( 1.0f - mParameterReflectionAll / 100.0f ) * ReflectionWaitTime;
        
	    yield return new WaitForSeconds( waittime );
	    
        mAnimator.speed = 0.5f;
        mAnimatorSpeed = 0.5f;

	    mAnimator.SetBool( "animStartDush", true );

        if ( charIndex != PLAYER_INDEX )
        {
            mAnimator.SetInteger( "animStartAngleState", 1 );
        }


	    while( true )
	    {
	        if ( mAnimator.GetFloat( "animStartTurnChange" ) < 1.0f && !fAnimStartTurnChange )
	        {
	        	// Converts device gravity to a tilt angle in degrees with upright as 0, since
	        	// gravity (0, -1) gives -90 + 90. This runs for every character, NPCs included.
	        	float tiltAngle = Mathf.Atan2( Input.gyro.gravity.y, Input.gyro.gravity.x ) * 180.0f / Mathf.PI + 90.0f;

				if ( tiltAngle >= 5.0f ) 
				{
		            mAnimator.SetInteger( "animStartAngleState", 1 );
	        		rotateSucces = true;
				}
				else if ( tiltAngle <= -5.0f ) 
				{
		            mAnimator.SetInteger( "animStartAngleState", 2 );
	        		rotateSucces = true;
				}
				else
				{
	                // Without a clear tilt a direction is rolled again each frame (1 or 2, the
	                // upper bound being exclusive) until the animator commits.
	                mAnimator.SetInteger( "animStartAngleState", Random.Range( 1, 3 ) );
	        	}
	        }
	        else
	        {
	            if ( !fAnimStartTurnChange )
	            {
		            // Starts the 0.95 second delay that unlocks LookToTarget.
		            StartCoroutine( "StartLookWait" );
		        }

	            fAnimStartTurnChange = true;
	        }
	        
	        
	        // The turn is applied once, when the stand-up curve first goes positive: direction 1
	        // adds to the heading and direction 2 subtracts, by the larger or smaller amount
	        // depending on whether the tilt chose it.
	        if ( mAnimator.GetFloat( "animStandupTurnStart" ) > 0.0f && !fAnimStandupTurnStart )
	        {
	            fAnimStandupTurnStart = true;
	            
	            if ( mAnimator.GetInteger( "animStartAngleState" ) == 1 )
	            {
	                if( rotateSucces )
	                {
 	                    mNewAngle += mStartDushRotate[0];
 	                }
	                else
	                {
	                    mNewAngle += mStartDushRotate[1];
	                }
                }
	            else if ( mAnimator.GetInteger( "animStartAngleState" ) == 2 )
	            {
	                if( rotateSucces )
	                {
	                    mNewAngle -= mStartDushRotate[0];
	                }
	                else
	                {
	                    mNewAngle -= mStartDushRotate[1];
	                }
                }
                mStartCurveWait = rotateSucces;
            }

	        

            // The start finishes once the dash curve reaches 1: animator back to full speed,
            // running hands, the Dush state and the heading correction are all set up.
            if ( mAnimator.GetFloat( "animDushMotion" ) >= 1.0f)
            {
                mAnimator.speed = 1.0f;
                mAnimatorSpeed = 1.0f;
                
			    ChangeHandType( HandType.Hand01 );
			    
			    StartCoroutine( "StartCurveWait" );
			    
                mNowState = PlayerState.Dush;
                
                if ( charIndex != PLAYER_INDEX )
                {
                    runSpeed = NPCStartDushSpeed;
                }
                if ( charIndex == PLAYER_INDEX )
                {
                    if (BeachGameGUIManager.Instance.analogFlag == true)
                    {
                    	BeachGameGUIManager.Instance.SetMainGUISpriteActive("JumpButton_Analog", true);
                    	BeachGameGUIManager.Instance.SetMainGUISpriteActive("CatchButton_Analog", false);
                    }
                    else
                    {
                    	BeachGameGUIManager.Instance.SetMainGUISpriteActive("JumpButton", true);
                    }
                }
            
                yield break;
            }
            
            yield return 0;
	    }
	}
	
	/// <summary>
	/// Half a second into the dash, nudges the player's heading toward the nearest uncaught flag in
	/// the Standard cup through mCorrectionAngle.
	/// </summary>
	IEnumerator StartCurveWait()
	{
	    yield return new WaitForSeconds( 0.5f );

        if ( charIndex == PLAYER_INDEX && Game.Instance.SelectCupType == Mission.CupType.Standard )
        {
            // 現在対象のフラッグ
            int nowFlag = -1;
		
            float NowLength = 0.0f;

            for( int i = 0; i < flagManager.FlagNowNum; i++ )
            {
                if ( flagManager.GetCatchFlag( i ) == true )
                {
                    continue;
                }
                
                Vector3 vec = transform.localPosition - flagManager.GetFlagPos( i );
                float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
                
                if ( NowLength >= len || nowFlag == -1 )
                {
                    NowLength = len;
                    
                    nowFlag = i;
                }
            }
            
            // 角度の修正
            
            float ang = mNewAngle;
            ang %= 360.0f;

            if ( ang > 180.0f )
            {
                ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
            }
            else if ( ang < -180.0f )
            {
                ang = 180.0f + ( ang + 180.0f );
            }

            ang *= Mathf.Deg2Rad;

            Vector3 fvec = flagManager.GetFlagPos( nowFlag ) - transform.position;
            // 移動角度方向ベクトル
            float sinP = Mathf.Sin( ang );
            float cosP = Mathf.Cos( ang );
            // フラッグへ向かうベクトルの角度

            float tCos = ( fvec.x * sinP + fvec.z * cosP ) /
                          ( Mathf.Sqrt( fvec.x * fvec.x + fvec.z * fvec.z ) * Mathf.Sqrt( sinP * sinP + cosP * cosP ) );

            // The acos gives the unsigned angle between the heading and the flag direction, from 0
            // to 180 degrees.
            float rad = ( Mathf.Acos( tCos ) * 180.0f ) / Mathf.PI;
            // Only the sign matters: x * cos - z * sin is the 2D cross product, positive when the
            // flag lies clockwise (to the right) of the heading, so the correction adds degrees.
            float rot = ( fvec.x * cosP - fvec.z * sinP ) * 180.0f / Mathf.PI % 360.0f;
            
                Debug.Log("StartCurveWait radIp " + rad + " radOp " +  rot );

            // フラグの左右判定

            if ( rot < 0.0f )
            {
                mCorrectionAngle -= rad;
            }
            else
            {
                mCorrectionAngle += rad;
            }


            // UpdateAngle then adds mCorrectionAngle * deltaTime for about one second, so a 20
            // degree correction turns the target heading by about 20 degrees in total.
            IsCorrection = true;
        }
	}

	IEnumerator StartLookWait()
	{
	    yield return new WaitForSeconds( 0.95f );
	    
	    mStartCurveFlg = true;
	}

	/// <summary>
	/// Switches a stopped character to the idle clip and hand_00 after three seconds, unless a
	/// catch has started by then.
	/// </summary>
	IEnumerator WaitStopToWait()
	{
	    yield return new WaitForSeconds( 3.0f);
	    
	    if ( mNowState < PlayerState.JumpCatch )
	    {
	        if ( !mAnimator.GetBool( "animStopToWait" ) )
		    {
		        mAnimator.SetBool( "animStopToWait", true );
		    }

		    ChangeHandType( HandType.Hand00 );
		}
	}

	/**
	 * 角度更新
	 */
	private void UpdateAngle()
	{
		// Catch-end, result and swimming-catch states keep whatever facing they have.
		if ( mNowState > PlayerState.RunningCatch )
		{
		    return;
		}
		
		float oldAngle = transform.localEulerAngles.y;

		// Spreads the start correction over one second; the counter resets on the first frame
		// after it passes 1.
		if ( IsCorrection && mWaitTime < 1.0f)
		{
            mNewAngle += mCorrectionAngle * Time.deltaTime;
            mWaitTime += Time.deltaTime;
		}
		else if ( mWaitTime > 1.0f )
		{
		    mWaitTime = 0.0f;
		    IsCorrection = false;
		}


		// Each factor is a fixed share per frame, so the turn speed depends on frame rate. At 0.3
		// a 90 degree gap closes to 63 degrees after one frame and to about 15 degrees after five.
		if ( mNowState == PlayerState.JumpCatch )
		{
		    transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.LookRotation( mTargetFlagPos - mCatchStartPos ), 0.05f );
		}
		else if ( mNowState == PlayerState.RunningCatch )
		{
		    transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.LookRotation( mTargetFlagPos - mCatchStartPos ), 0.1f );
		}
		else if ( mFindObject == true )
		{
		    transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.Euler( 0, mNewAngle, 0 ), 0.5f );
		}
		else
		{
		    transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.Euler( 0, mNewAngle, 0 ), 0.3f );
		}


		
		// A turn of 0.1 degrees or more while standing plays the turn-in-place animation and
		// cancels the pending idle switch.
		float angleDelta = oldAngle - transform.localEulerAngles.y; 
        if ( ( angleDelta >= 0.1f || angleDelta <= -0.1f ) && runSpeed <= 0.0f )
        {
			mAnimator.SetBool( "animTurnFlg", true );
			
			StopCoroutine("WaitStopToWait");
        }
        else
        {
			mAnimator.SetBool( "animTurnFlg", false );
			
			if ( runSpeed <= 0.0f )
			{
				StartCoroutine("WaitStopToWait");
			}
		}
	}
	
	/// <summary>
	/// A slerp factor of 1 snaps to the angle, and mNewAngle is set too so UpdateAngle does not
	/// turn it back.
	/// </summary>
	public void SetAngle( float angle )
	{
	    mNewAngle = angle;
		
		transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.Euler( 0, angle, 0), 1.0f );
	}
	
	/// <summary>
	/// Adds a steering offset to the target heading unless the start dash is still running;
	/// UpdateAngle then turns toward it over the next frames.
	/// </summary>
	public void SetNewAngle( float angle )
	{
	    if ( mNowState == PlayerState.StartDush )
        {
            return;
        }

	    float length = 1.5f - runSpeed;

	    if ( charIndex == PLAYER_INDEX )
	    {
		    int countLeft = BeachGameGUIManager.Instance.CountLeft;
		    int countRight = BeachGameGUIManager.Instance.CountRight;
		    
		    if ( System.Math.Abs( countLeft - countRight ) >= 2 )
		    {
		        length = 1.5f;
		    }
		}
		
		if ( mNowState < PlayerState.Dush )
        {
            length = 1.0f;
        }
	    
	    mNewAngle += angle;
	}
    
	/// <summary>
	/// Changes state in the same way as SetNewAngle.
	/// </summary>
	public void SetNewAnglePlayer( float angle )
	{
	    if ( mNowState == PlayerState.StartDush )
        {
            return;
        }

	    float length = 1.5f - runSpeed;

	    if ( charIndex == PLAYER_INDEX )
	    {
		    int countLeft = BeachGameGUIManager.Instance.CountLeft;
		    int countRight = BeachGameGUIManager.Instance.CountRight;
		    
		    if ( System.Math.Abs( countLeft - countRight ) >= 2 )
		    {
		        length = 1.5f;
		    }
		}
		
		if ( mNowState < PlayerState.Dush )
        {
            length = 1.0f;
        }
	    
	    mNewAngle += angle;
	}

	/// <summary>
	/// Turns an NPC toward pos and copies the result into mNewAngle so UpdateAngle keeps it.
	/// </summary>
	public void LookToTarget( Vector3 pos, float time )
	{
        if ( !mStartCurveFlg )
        {
            return;
        }
        
	    if ( mFindObject == true )
	    {
		    return;
		}
        
        float turnRate = 1.0f;
        
        if ( mRunningCatchFailedPenalty == true )
        {
            turnRate = 0.5f;
        }
        
        Vector3 vec = transform.localPosition - mNPCTargetPos;
        float len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );

	    // Close to the target, within NotCatch reach (MaxSpeed 6 and runSpeed 0.8 give 2.16
	    // units), the NPC faces it at once; farther away it turns by time * turnRate, halved
	    // during the failed-catch penalty.
	    if ( len < MaxSpeed * runSpeed * mFlagCatchRang.mNotCatchRang )
	    {
		    transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.LookRotation( pos - transform.position ), 1.0f );
	        mNewAngle = transform.localEulerAngles.y;
	    }
	    else
	    {
		    transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.LookRotation( pos - transform.position ), time * turnRate );
            mNewAngle = transform.localEulerAngles.y;
        }
	}

	/// <summary>
	/// Second stage of the failure chain: the wait coroutine clears the block after one second and
	/// starts this one, which lifts the turning penalty one second later.
	/// </summary>
	IEnumerator RunningCatchFailedPenalty()
	{
	    yield return new WaitForSeconds( 1.0f );
	    
	    mRunningCatchFailedPenalty = false;
	}

	/// <summary>
	/// Returns yaw in the range -180 to 180; 270 is returned as -90.
	/// </summary>
	public float GetPlayerAngle()
	{
	    float ang = transform.localEulerAngles.y;
	    ang %= 360.0f;

	    if ( ang > 180.0f )
	    {
	        ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
	    }
	    else if ( ang < -180.0f )
	    {
	        ang = 180.0f + ( ang + 180.0f );
	    }
	    
	    return ang;
	}

	/**
	 * 目標ポイント検索
	 */
	public void FindCheckPoint()
	{
	    Vector3 vec = transform.localPosition - mNPCTargetPos;
	    float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
		
	    if ( len <= MaxSpeed * runSpeed * mFlagCatchRang.mJumpCatchRang )
	    {
		    for( int i = 0; i < flagManager.GetSelectFlagNumLength(); i++ )
		    {
		        if ( flagManager.GetSelectFlagNum(i) == mTargetPointNum && !flagManager.GetCatchFlag( i ) )
		        {
                    mLookFlag = true;
                    mTargetFlagNum = i;
                }
            }
		    
		    // Each check point is handled once; mCheckPointFlg must exist and mTargetPointNum must
		    // be a valid index here.
		    if ( mCheckPointFlg[ mTargetPointNum ] == false )
	        {
	            mCheckPointFlg[ mTargetPointNum ] = true;

		        if ( mLookFlag == false )
		        {
                    Singleton<NPCAIManager>.Instance.NPCSetTargetPoint( charIndex );
    		    }
    		}

            return;
	    }

		for( int i = 0; i < flagManager.FlagNowNum; i++ )
		{
		    if ( flagManager.GetCatchFlag( i ) == true )
		    {
		        continue;
		    }
		    
		    vec = transform.localPosition - flagManager.GetFlagPos( i );
		    
		    len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );

		    // フラッグを見つけたら変更
		    if ( len <= MaxSpeed * runSpeed * mFlagCatchRang.mJumpCatchRang )
		    {
		        Vector3 targvec = flagManager.GetFlagPos( i ) - transform.localPosition;
	            float ang = transform.localEulerAngles.y;
	            ang %= 360.0f;

	            if ( ang > 180.0f )
	            {
	                ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
	            }
	            else if ( ang < -180.0f )
	            {
	                ang = 180.0f + ( ang + 180.0f );
	            }

	            ang *= Mathf.Deg2Rad;
	            
                // 移動角度方向ベクトル
                float sinP = Mathf.Sin( ang );
                float cosP = Mathf.Cos( ang );
	            // フラッグへ向かうベクトルの角度
                float tCos = ( targvec.x * sinP + targvec.z * cosP ) /
                    		( Mathf.Sqrt( targvec.x * targvec.x + targvec.z * targvec.z ) * Mathf.Sqrt( sinP * sinP + cosP * cosP ) );
                
		        float rad = ( Mathf.Acos( tCos ) * 180.0f ) / Mathf.PI;
		        
            	// The acos result is never negative, so only the 45 degree upper bound limits the
            	// cone.
            	if ( rad < 45.0f && rad > -45.0f )
            	{
                	Debug.Log( "NPCSetTargetPoint change flagManager.GetSelectFlagNum(i) " + flagManager.GetSelectFlagNum(i) );
                    
                    Singleton<CharacterModelManager>.Instance.NPCSetTargetPoint( charIndex, flagManager.GetSelectFlagNum(i) );
		            break;
	            }
		    }
		}
	}
	
	public bool GetCheckPointFlg( int point )
	{
		return mCheckPointFlg[ point ];
	}
	
	
	public int TargetFlagNum
	{
		set{ mTargetFlagNum = value; }
		get{ return mTargetFlagNum; }
	}

	public int TargetPointNum
	{
		set{ mTargetPointNum = value; }
		get{ return mTargetPointNum; }
	}
	
	public bool LookFlag
	{
		set{ mLookFlag = value; }
		get{ return mLookFlag; }
	}

	public Vector3 NPCTargetPos
	{
		set{ mNPCTargetPos = value; }
		get{ return mNPCTargetPos; }
	}
	
	public CharaType UseCharaType
	{
	    get{ return useCharaType; }
    }

	public Vector3 DushStartPos
	{
	    set{ mDushStartPos = value; }
	    get{ return mDushStartPos; }
    }
	
	public bool FlagCatchSuccess
	{
	    set{ mFlagCatchSuccess = value; }
	    get{ return mFlagCatchSuccess; }
    }
	
	public bool FindMovePoint
	{
	    set{ mFindMovePoint = value; }
	    get{ return mFindMovePoint; }
    }
	
	public bool StumbleFlag
	{
	    get{ return mStumbleFlag; }
    }

	public bool RunningCatchFailedWait
	{
	    get{ return mRunningCatchFailedWait; }
    }

    public downState DownState
    {
        get { return mDownState; }
    }

	public int SwimTreadWaterTimer
	{
	    get{ return mSwimTreadWaterTimer; }
    }

	public int FlagCatchRank
	{
	    get{ return mFlagCatchRank; }
    }
    
    // state change
    
	public void StumbleSet()
	{
	    // Ignored in the air and while falling. In water it triggers the struggle animation and
	    // the tread-water effect; on land it triggers the stagger, which also cancels a queued
	    // jump.
	    if ( mJumpStart == false && mDownState == downState.Run )
	    {
		    mStumbleFlag = true;

	        // A reflection of 75 gives 0.25 + 0.5 = 0.75 seconds.
	        mStumbleTime = ( 1 - mParameterReflectionAll / 100.0f ) * StumbleTimeRange + StumbleTimeBase;

            if ( mSwimState != swimState.Run )
            {
                mStumbleSpeed = MaxSpeed * runSpeed;
                
                mAnimator.SetBool( "animMogaku", true );
                mAnimator.SetBool( "animMogakuToTreadWater", false );
		        mSwimTreadWater = true;
                
                m_particle0.Stop();
                m_particle1.Play();
		        
		        StartCoroutine( "StumbleAnimSwim" );
            }
		    else
		    {
                mStumbleSpeed = MaxSpeed * runSpeed;

                ChangeHandType( HandType.Hand00 );
            
                mAnimator.SetBool("animStaggersFlg", true);
            
                if (mAnimator.GetBool("animJumpStart"))
                {
                    mAnimator.SetBool("animJumpStart", false);
                }
            
                StartCoroutine( "StumbleAnim" );
            }
	    }
    }
    
	/// <summary>
	/// Bounce off driftwood while swimming; it ends after mStumbleTime through BoundAnim. SwimStart
	/// calls it after the swim probe flags wood ahead.
	/// </summary>
	public void WoodAttack()
	{
	    mStumbleFlag = true;

        mStumbleTime = ( 1 - mParameterReflectionAll / 100.0f ) * StumbleTimeRange + StumbleTimeBase;

        mStumbleSpeed = MaxSpeed * runSpeed;
        
        mAnimator.SetBool("animSwimToBound", true);
        
        if ( charIndex == PLAYER_INDEX )
        {
            Debug.Log( "anim:animMogakuToTreadWater" );
        }
        
        StartCoroutine( "BoundAnim" );
    }

	/// <summary>
	/// Struggle after a jellyfish sting while swimming; StumbleAnimSwim ends it.
	/// </summary>
	public void JellyFishAttack()
	{
	    mStumbleFlag = true;

        mStumbleTime = ( 1 - mParameterReflectionAll / 100.0f ) * StumbleTimeRange + StumbleTimeBase;

        mStumbleSpeed = MaxSpeed * runSpeed;

	    mAnimator.SetBool( "animMogaku", true );
        
        mAnimator.SetBool( "animMogakuToTreadWater", false );
        
        if ( charIndex == PLAYER_INDEX )
        {
            Debug.Log( "anim:animMogakuToTreadWater" );
        }
        
        StartCoroutine( "StumbleAnimSwim" );
	}
	
    /// <summary>
    /// Forces a running catch of flag 0 without any range or state checks.
    /// </summary>
    public void DebugClear()
    {
        mAnimator.SetBool( "animRunningCatch", true );
        
        RunningCatchStart();
        
        mTargetFlagNum = 0;
        
        StartCoroutine( "RunningCatchEndWait" );
    }
    
    /// <summary>
    /// Marks the flag caught the first time only, since a second call would register a second
    /// catch, then moves it into the left hand and keeps its old position for FlagToStart.
    /// </summary>
    public void FlagToHand()
    {
        if ( mFlagCatchSuccess == false )
        {
            mFlagCatchRank = flagManager.SetCatchFlag( mTargetFlagNum, true );
        }

        mFlagCatchSuccess = true;

        mSubFlagPos = flagManager.GetFlagData( mTargetFlagNum ).transform.localPosition;
        flagManager.GetFlagData( mTargetFlagNum ).transform.parent = leftHand;
        flagManager.GetFlagData( mTargetFlagNum ).transform.localPosition = Vector3.zero;
        flagManager.GetFlagData( mTargetFlagNum ).transform.localRotation = Quaternion.identity;
    }
    
    /// <summary>
    /// Takes the flag back out of the hand and restores its original pose, so the demo can replay
    /// the pickup from where the flag stood.
    /// </summary>
    public void FlagToStart()
    {
        GameObject flagObj = leftHand.transform.Find("BeachFlag(Clone)").gameObject;
        if ( flagObj )
        {
            flagObj.gameObject.transform.parent = flagManager.transform;
        }
        flagManager.GetFlagData( mTargetFlagNum ).transform.localPosition = mSubFlagPos;
        flagManager.GetFlagData( mTargetFlagNum ).transform.localRotation = Quaternion.identity;
    }
    
    /// <summary>
    /// Follows a jump catch through animator curves, with each step latched to run once. It takes
    /// the flag only if still free, moves to the end state, plays the dive sound, and for a
    /// successful player starts the close-up demo.
    /// </summary>
    IEnumerator JumpCatchEndWait()
    {
	    bool fCatchFlag = false;
	    bool fJumpCatchEnd = false;
	    bool fFlagCatchDemoStart = false;
	    bool fDivingSE = false;
	    
        mFlagCatchType = 0;
        
	    while (true)
	    {
            if ( mAnimator.GetFloat( "animCatchFlag" ) >= 1.0f && !fCatchFlag)
            {
	            // Another racer may have taken the flag during the dive; then the catch is not
	            // registered.
	            if ( flagManager.GetCatchFlag( mTargetFlagNum ) == false )
	            {
	                FlagToHand();
                    
                    mAnimator.SetBool("animFlagCatchSucces", true);
                }
                
                fCatchFlag = true;
                
                mLookFlag = false;
            } 
            
            if ( mAnimator.GetFloat( "animJumpCatchEnd" ) >= 1.0f && !fJumpCatchEnd)
            {
                mNowState = PlayerState.JumpCatchEnd;

                fJumpCatchEnd = true;
            }

            if ( mAnimator.GetFloat( "animDivingSE" ) >= 1.0f && charIndex == PLAYER_INDEX && !fDivingSE)
            {
	            Singleton<SoundManager>.Instance.PlaySE("SE_DivingCatch", mSoundVolume );

	            fDivingSE = true;
            }

            if ( mAnimator.GetFloat( "animFlagCatchDemoStart" ) >= 1.0f &&
                 charIndex == PLAYER_INDEX &&
                 !fFlagCatchDemoStart &&
                 mFlagCatchSuccess == true )
            {
                FlagToStart();

				BeachGameGUIManager.Instance.SetMainGUIActive( false );
				
				Vector3 pos;
				
				pos = flagManager.GetFlagPos( mTargetFlagNum );
				
                float ang = transform.localEulerAngles.y;
                ang %= 360.0f;

                if ( ang > 180.0f )
                {
                    ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
                }
                else if ( ang < -180.0f )
                {
                    ang = 180.0f + ( ang + 180.0f );
                }

                ang *= Mathf.Deg2Rad;
				
				// The demo starts 4.1 units behind the flag along the current heading; at yaw 0
				// that is flag z minus 4.1.
				pos.x -= Mathf.Sin( ang ) * 4.1f;
				pos.z -= Mathf.Cos( ang ) * 4.1f;
				
				transform.localPosition = pos;
				
				mAnimator.Play( "FlagJumpCatchDemo" );
			
				CharacterModelManager.Instance.AddLightAngle( transform.localEulerAngles.y );
				
				// Every other character is hidden while the demo plays.
				for( int i = 0; i < CharacterModelManager.Instance.CharaNowNum; i++ )
				{
				    if ( i == PLAYER_INDEX )
				    {
    				    continue;
    				}
				    
				    CharacterModelManager.Instance.SetActive( i, false );
				}
				
				if ( charIndex == PLAYER_INDEX )
				{
				    mGameCamera.SetActive( false );
				    
				    transform.Find( "PlayerDemoAnimCamera" ).gameObject.SetActive( true );

				}
				
				StartCoroutine( "DemoFlagAnimaWait" );

	            fFlagCatchDemoStart = true;
            }
            

	        // Ends only after both the end state and the demo have happened.
	        if ( fJumpCatchEnd && fFlagCatchDemoStart )
	        {
	            yield break;
	        }

	        yield return 0;
	    }
	}
	
    /// <summary>
    /// Follows a running catch through animator curves: it registers the grab, enters the end state
    /// on success or failure, starts the failure timers, and for a successful player places and
    /// starts the demo.
    /// </summary>
    IEnumerator RunningCatchEndWait()
    {
	    bool fCatchFlag = false;
	    bool fRunningCatchEnd = false;
	    bool fFlagCatchDemoStart = false;

        mFlagCatchType = 1;
        
	    while (true)
	    {

            if ( mAnimator.GetFloat( "animCatchFlag" ) >= 1.0f && !fCatchFlag)
            {
	            mAnimator.SetBool( "animFlagCatchSucces", false );
	            if ( flagManager.GetCatchFlag( mTargetFlagNum ) == false )
	            {
		            FlagToHand();
                    
                    mAnimator.SetBool("animFlagCatchSucces", true);
                }
                
                fCatchFlag = true;
                
                mLookFlag = false;
                
                Debug.Log( "animFlagCatchSucces charIndex " + charIndex );
            }
            
            if ( mAnimator.GetFloat( "animRunningCatchEnd" ) >= 1.0f && !fRunningCatchEnd)
            {
                mNowState = PlayerState.RunningCatchEnd;
                
                fRunningCatchEnd = true;
                
	            Debug.Log( "animRunningCatchEnd charIndex " + charIndex );
	            
            }
            
            // A failed grab blocks retries for one second and halves turning for two, through the
            // chained wait and penalty coroutines.
            if ( mAnimator.GetFloat( "animRunningCatchFailed" ) >= 1.0f && !mFlagCatchSuccess )
            {
                mNowState = PlayerState.RunningCatchEnd;
                
                fRunningCatchEnd = true;
                
                mRunningCatchFailedWait = true;

                mRunningCatchFailedPenalty = true;
                
                StartCoroutine( "RunnningCatchFailedWait" );

	            Debug.Log( "RunnningCatchFailedWait charIndex " + charIndex );
            }

            if ( mAnimator.GetFloat( "animFlagCatchDemoStart" ) >= 1.0f &&
                 charIndex == PLAYER_INDEX &&
                 !fFlagCatchDemoStart &&
                 mFlagCatchSuccess == true )
            {
                mNowState = PlayerState.RunningCatchEnd;
                
                FlagToStart();

				BeachGameGUIManager.Instance.SetMainGUIActive( false );
				
				Vector3 pos;
				
				pos = flagManager.GetFlagPos( mTargetFlagNum );
				
                float ang = transform.localEulerAngles.y;
                ang %= 360.0f;

                if ( ang > 180.0f )
                {
                    ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
                }
                else if ( ang < -180.0f )
                {
                    ang = 180.0f + ( ang + 180.0f );
                }

                ang *= Mathf.Deg2Rad;
				
                // The running demo starts 3.3 units behind the flag and faces the catch point.
                pos.x -= Mathf.Sin( ang ) * 3.3f;
                pos.z -= Mathf.Cos( ang ) * 3.3f;
                
				transform.localPosition = pos;

				transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.LookRotation( mTargetFlagPos - pos ), 1.0f );

				mAnimator.Play( "FlagRunningCatchDemo" );

				CharacterModelManager.Instance.AddLightAngle( transform.localEulerAngles.y );

				for( int i = 0; i < CharacterModelManager.Instance.CharaNowNum; i++ )
				{
				    if ( i == PLAYER_INDEX )
				    {
    				    continue;
    				}
				    
				    CharacterModelManager.Instance.SetActive( i, false );
				}
				
				if ( charIndex == PLAYER_INDEX )
				{
				    mGameCamera.SetActive( false );
				      
				    transform.Find( "PlayerDemoAnimCamera" ).gameObject.SetActive( true );
				}
				
				StartCoroutine( "DemoFlagAnimaWait" );

	            fFlagCatchDemoStart = true;
	            
				yield break;
            }

	        // Ends on the first frame the end state is reached, success or failure.
	        if ( fRunningCatchEnd )
	        {
	            Debug.Log( "fRunningCatchEnd true yield break charIndex " + charIndex );

	            yield break;
	        }

	        yield return 0;
	    }
	}
	
    /// <summary>
    /// Follows a swimming catch on a timer instead of animator curves: grab at 1 second, NPC
    /// success end or player demo at 4, failure at 4.5.
    /// </summary>
    IEnumerator SwimmingCatchEndWait()
    {
	    bool fCatchFlag = false;
	    bool fRunningCatchEnd = false;
	    bool fFlagCatchDemoStart = false;

        mFlagCatchType = 2;
        
        mSwimFlagGetTime = 0.0f;
        
	    while (true)
	    {
	        mSwimFlagGetTime += Time.deltaTime;
	        
            if ( mSwimFlagGetTime >= 1.0f && !fCatchFlag)
            {
	            if ( flagManager.GetCatchFlag( mTargetFlagNum ) == false )
	            {
		            FlagToHand();
                    // Also hides the flag model on the matching buoy for flags 0 to 2.
                    if(mTargetFlagNum == 0) 
                    	{transform.Find("/buoy0/buoy_null/flag_00").gameObject.SetActive(false);}
                    if(mTargetFlagNum == 1) 
                    	{transform.Find("/buoy1/buoy_null/flag_00").gameObject.SetActive(false);}
                    if(mTargetFlagNum == 2) 
                    	{transform.Find("/buoy2/buoy_null/flag_00").gameObject.SetActive(false);}
                }
                
                fCatchFlag = true;
                
                mLookFlag = false;
            }
            
            if ( mSwimFlagGetTime >= 4.0f && charIndex != PLAYER_INDEX && !fRunningCatchEnd &&
                 mFlagCatchSuccess == true )
            {
                Debug.Log( "RunningCatchEndWait mFlagCatchSuccess charIndex " + charIndex );
            
                mNowState = PlayerState.SwimmingCatchEnd;
                
                fRunningCatchEnd = true;
            }
            
            if ( mSwimFlagGetTime >= 4.0f && charIndex == PLAYER_INDEX &&
                 !fFlagCatchDemoStart &&
                 mFlagCatchSuccess == true )
            {
                mNowState = PlayerState.SwimmingCatchEnd;
                
                FlagToStart();

				BeachGameGUIManager.Instance.SetMainGUIActive( false );
				
				Vector3 pos;
				
				pos = flagManager.GetFlagPos( mTargetFlagNum );
				// The swimming demo is placed at water level, y = 0.
				pos.y = 0.0f;
				
                float ang = transform.localEulerAngles.y;
                ang %= 360.0f;

                if ( ang > 180.0f )
                {
                    ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
                }
                else if ( ang < -180.0f )
                {
                    ang = 180.0f + ( ang + 180.0f );
                }

                ang *= Mathf.Deg2Rad;
				
                pos.x -= Mathf.Sin( ang ) * 3.3f;
                pos.z -= Mathf.Cos( ang ) * 3.3f;
                
				transform.localPosition = pos;

				transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.LookRotation( mTargetFlagPos - pos ), 1.0f );

				mAnimator.Play( "FlagSwimmingCatchDemo" );

				CharacterModelManager.Instance.AddLightAngle( transform.localEulerAngles.y );

				for( int i = 0; i < CharacterModelManager.Instance.CharaNowNum; i++ )
				{
				    if ( i == PLAYER_INDEX )
				    {
    				    continue;
    				}
				    
				    CharacterModelManager.Instance.SetActive( i, false );
				}
				
				if ( charIndex == PLAYER_INDEX )
				{
				    mGameCamera.SetActive( false );
				      
				    transform.Find( "PlayerDemoAnimCamera" ).gameObject.SetActive( true );
				}
				
				StartCoroutine( "DemoSwimmingFlagAnimaWait" );

	            fFlagCatchDemoStart = true;
	            
	            Debug.Log( "RunningCatchEndWait mFlagCatchSuccess charIndex " + charIndex );

				yield break;
            }

	        // Fails only if no catch registered within 4.5 seconds; UpdateRun returns the swimmer
	        // to Swim on the same condition.
	        if ( mSwimFlagGetTime >= 4.5f &&
	             !mFlagCatchSuccess )
	        {
                Debug.Log( "RunningCatchEndWait  animSwimmingCatchFailed charIndex " + charIndex );
                
                mNowState = PlayerState.SwimmingCatchEnd;
                
                fRunningCatchEnd = true;
                
                mRunningCatchFailedWait = true;

                mRunningCatchFailedPenalty = true;
                mAnimator.SetBool("SwimFailed", true);
                mAnimator.SetBool( "animSwimCatch", false );
                StartCoroutine( "SwimmingCatchFailedWait" );
	        }

	        if ( fRunningCatchEnd )
	        {
	            yield break;
	        }

	        yield return 0;
	    }
	}
	

    /// <summary>
    /// First stage of the failure chain: retries unblock after one second, then the penalty
    /// coroutine runs for one more second.
    /// </summary>
    IEnumerator RunnningCatchFailedWait()
    {
        yield return new WaitForSeconds( 1.0f );
        
        mRunningCatchFailedWait = false;
        
        StartCoroutine( "RunningCatchFailedPenalty" );
    }

    IEnumerator SwimmingCatchFailedWait()
    {
        yield return new WaitForSeconds( 1.0f );
        
        mRunningCatchFailedWait = false;
        
        StartCoroutine( "RunningCatchFailedPenalty" );
    }

	/// <summary>
	/// Drives the catch close-up from animator curves. It hides every uncaught flag, puts the flag
	/// in the hand, switches to the happy face, mirrors the hand type, plays the dive sound and
	/// finally starts the result through GameProductionManager.
	/// </summary>
	IEnumerator DemoFlagAnimaWait()
    {
	    bool fDemoFlagToHand = false;
	    bool fDemoFlagToFace = false;
	    bool fDivingSE = false;
	    bool fResultStart = false;
	    
	    float fDemoFlagHandType = mAnimator.GetFloat( "animDemoHandType" );

		ChangeHandType( HandType.Hand01 );

	    // Stops movement for the demo.
	    runSpeed = 0.0f;

	    for( int i = 0; i < flagManager.FlagNowNum; i++ )
	    {
	        if ( flagManager.GetCatchFlag( i ) )
	        {
	            continue;
	        }
	        
	        flagManager.GetFlagData( i ).transform.gameObject.SetActive( false );
	    }
	    
	    while (true)
	    {
            if ( mAnimator.GetFloat( "animDemoFlagToHand" ) >= 1.0f && !fDemoFlagToHand)
            {
                // The flag is already registered, so FlagToHand only reattaches it to the hand
                // here.
                FlagToHand();
                fDemoFlagToHand = true;
            } 
            if ( mAnimator.GetFloat( "animDemoFlagFaceType" ) >= 1.0f && !fDemoFlagToFace)
            {
                ChangeFace( FaceType.Happy );
                
                fDemoFlagToFace = true;
            } 
	        if ( fDemoFlagHandType != mAnimator.GetFloat( "animDemoHandType" ) )
	        {
	            fDemoFlagHandType = mAnimator.GetFloat( "animDemoHandType" );
	            
	            if ( fDemoFlagHandType == 0.0f )
	            {
	                ChangeHandType( HandType.Hand00 );
	            }
	            else if ( fDemoFlagHandType == 1.0f )
	            {
	                ChangeHandType( HandType.Hand01 );
	            }
	        }
	        
            if ( mAnimator.GetFloat( "animDivingSE" ) >= 1.0f && charIndex == PLAYER_INDEX && !fDivingSE)
            {
	            Singleton<SoundManager>.Instance.PlaySE("SE_DivingCatch", mSoundVolume );

	            fDivingSE = true;
            }

	        if ( mAnimator.GetFloat( "animResultStart" ) >= 1.0f && !fResultStart )
	        {
	            GameProductionManager.Instance.GetFlagStart();
	            
	            fResultStart = true;
	        }

	        if ( fDemoFlagToHand && fDemoFlagToFace && fResultStart )
	        {
	            yield break;
	        }

	        yield return 0;
	    }
	}

	/// <summary>
	/// Swimming version of the demo, timed by seconds: hand and face at 1, sound at 3 and the
	/// result start at 5.
	/// </summary>
	IEnumerator DemoSwimmingFlagAnimaWait()
    {
	    bool fDemoFlagToHand = false;
	    bool fDemoFlagToFace = false;
	    bool fDivingSE = false;
	    bool fResultStart = false;
	    
	    float fDemoFlagHandType = mAnimator.GetFloat( "animDemoHandType" );

		ChangeHandType( HandType.Hand01 );

	    runSpeed = 0.0f;

	    for( int i = 0; i < flagManager.FlagNowNum; i++ )
	    {
	        if ( flagManager.GetCatchFlag( i ) )
	        {
	            continue;
	        }
	        
	        flagManager.GetFlagData( i ).transform.gameObject.SetActive( false );
	    }

		mSwimFlagGetTime = 0.0f;

	    while (true)
	    {
	        mSwimFlagGetTime += Time.deltaTime;
	        
            if ( mSwimFlagGetTime >= 1.0f && !fDemoFlagToHand)
            {
                FlagToHand();

                fDemoFlagToHand = true;
			}
            if ( mSwimFlagGetTime >= 1.0f && !fDemoFlagToFace)
            {
                ChangeFace( FaceType.Happy );
                
                fDemoFlagToFace = true;
            } 
	        if ( fDemoFlagHandType != mAnimator.GetFloat( "animDemoHandType" ) )
	        {
	            fDemoFlagHandType = mAnimator.GetFloat( "animDemoHandType" );
	            
	            if ( fDemoFlagHandType == 0.0f )
	            {
	                ChangeHandType( HandType.Hand00 );
	            }
	            else if ( fDemoFlagHandType == 1.0f )
	            {
	                ChangeHandType( HandType.Hand01 );
	            }
	        }
	        
            if ( mSwimFlagGetTime >= 3.0f && charIndex == PLAYER_INDEX && !fDivingSE)
            {
	            Singleton<SoundManager>.Instance.PlaySE("SE_DivingCatch", mSoundVolume );

	            fDivingSE = true;
            }

	        if ( mSwimFlagGetTime >= 5.0f && !fResultStart )
	        {
	            GameProductionManager.Instance.GetFlagStart();
	            
	            fResultStart = true;
            }
            

	        if ( fDemoFlagToHand && fDemoFlagToFace && fResultStart )
	        {
	            yield break;
	        }

	        yield return 0;
	    }
	}

	/// <summary>
	/// Enters the result: it picks the win or lose clip, face and camera sequence, turns the
	/// character to face along +Z, switches to the result camera and starts its first move.
	/// </summary>
	public void StartResult( bool win )
	{
	    mNowState = PlayerState.Result;
	    
        // Only stages 4 and 10 move the character back to the start position first.
        if ( Game.Instance.StageNo == 4 || Game.Instance.StageNo == 10)
        {
            transform.localPosition = mDemoStartPos;
        }

	    mResultCamera = null;

	    if ( win == true )
	    {
		    mAnimator.Play( "Win" );

		    ChangeFace( FaceType.Happier );
		    
		    mResultCamera = mResultCameraMove[0];
		}
		else
	    {
		    mAnimator.Play( "Lose" );

		    ChangeFace( FaceType.Bad );
		    
		    mResultCamera = mResultCameraMove[1];
		}
		
		// Yaw 0 so the result camera sequence, set in local space, frames the character the same
		// way each time.
		SetAngle( 0.0f );
		
		CharacterModelManager.Instance.ResetLightAngle();
		
		mGameCamera.SetActive( false );
		  
		transform.Find( "PlayerDemoAnimCamera" ).gameObject.SetActive( false );

        mResultCameraObj.SetActive( true );
        
	    mResultCameraNowNum = 0;
        mResultCameraFlg = true;
        // Starts the sequence that CameraUpdate advances.
        mResultCameraTime = mResultCamera.move[0].MoveTime;

        mResultCameraObj.transform.localPosition = mResultCamera.move[0].StartPos;
        mResultCameraObj.transform.localRotation = Quaternion.Euler( mResultCamera.move[0].StartAngle );
	}
	
	public void SetPointMatchResultCamera()
	{
	    transform.Find( "PlayerGameCamera" ).gameObject.SetActive( false );

        mResultCameraObj.SetActive( true );
        
        CharacterModelManager.Instance.AddLightAngle( transform.localEulerAngles.y );
    }
    
	public PlayerState NowState
	{
		get { return mNowState; }
	}

    public void SetMotion( string play )
    {
        mAnimator.Play( play );
    }
    
    /// <summary>
    /// Face01 to face03 are loaded per character by name, so Happier on character 3 loads
    /// "pc03_face02"; Default restores the texture captured in Awake.
    /// </summary>
    public void ChangeFace( FaceType face )
    {
        Material mate = faceRenderer.materials[ mFaceMaterialIndex ];
	    
        string pcName = "pc" + ((int)useCharaType).ToString("D2");

        switch( face )
        {
        case FaceType.Default:
        	
	        mate.mainTexture = mDefaultFaceTexture;
            break;

        case FaceType.Happy:
        	
	        mate.mainTexture = Resources.Load("Texture/Character/" + pcName + "/" + pcName + "_face01", typeof(Texture)) as Texture;
            break;

        case FaceType.Happier:
        	
	        mate.mainTexture = Resources.Load("Texture/Character/" + pcName + "/" + pcName + "_face02", typeof(Texture)) as Texture;
            break;

        case FaceType.Bad:
        	
	        mate.mainTexture = Resources.Load("Texture/Character/" + pcName + "/" + pcName + "_face03", typeof(Texture)) as Texture;
            break;

        default:
        	
	        mate.mainTexture = mDefaultFaceTexture;
            break;
        }
    }
    
    /// <summary>
    /// Exactly one hand mesh stays active. The name is built from the enum value, so Hand01 shows
    /// "hand_01", and only single-digit values form valid names.
    /// </summary>
    public void ChangeHandType( HandType type )
    {
        modelObj.transform.Find( "hand_00" ).gameObject.SetActive( false );
        modelObj.transform.Find( "hand_01" ).gameObject.SetActive( false );
        
        string handName = "hand_0" + (int)type;
        
        modelObj.transform.Find( handName ).gameObject.SetActive( true );
    }
    
	public enum FaceType
	{
	    Default,
	    Happy,
	    Happier,
	    Bad,
    }
    
	public enum HandType
	{
	    Hand00,
	    Hand01,
    }

    public NPCTargetAIType NPCTargetAI
    {
        get { return mNPCTargetAIType; }
    }

    public float StartWaitMin
    {
        get { return mStartWaitMin; }
    }
    
    public float StartWaitMax
    {
        get { return mStartWaitMax; }
    }
	/// <summary>
	/// Runs the swim state machine once per frame from UpdateRun. It enters water from Dush over
	/// deep ground, blends into the stroke, switches between stroking and treading by speed,
	/// applies obstacle hits, and climbs back out when the ground rises.
	/// </summary>
	public void SwimStart()
	{
		switch ( mSwimState )
		{
		    case swimState.Run:
		    {
		        // Deep water means ground between -5 and the swim depth; anything lower counts as
		        // no ground.
		        if ( mHitYpos > -5.0f && mHitYpos < mSwimDepth )
		        {
		            if ( transform.localPosition.y < 0.0f && mDownState == downState.Run && mNowState == PlayerState.Dush && !mAnimator.GetBool( "animDushToSwim" ) )
		            {
    		            mAnimator.SetBool( "animDushToSwim", true );
    		            mAnimator.SetBool( "animSwimToDush", false );
    		            
    		            if ( charIndex == PLAYER_INDEX )
    		            {
    		                Debug.Log( "anim:animDushToSwim" );
    		            }
    		            
    		            mNowState = PlayerState.Swim;
		                mSwimState = swimState.ToSwim;
		                
		                mSwimVal = 0.0f;
		                mSwimTime = 0.0f;
    		        }
                }
		        
		        break;
		    }
		    case swimState.ToSwim:
		    {
	            mSwimTime += Time.deltaTime;
	            
	            // The stroke takes over at 70 percent (about 0.875 seconds) if the entry clip is
	            // already playing, or at the loop clip or full blend (1.25 seconds).
	            mSwimVal = mSwimTime / 1.25f;
	            
	            if ( mAnimator.GetCurrentAnimatorStateInfo(0).IsName( "Dush_Oyogi" ) )
	            {
	                if ( mSwimVal >= 0.7f )
	                {
                        mSwimState = swimState.Swim;
                        
                        m_particle0.Play();
                        m_particle1.Stop();
                    }
                }
	            
	            if ( mAnimator.GetCurrentAnimatorStateInfo(0).IsName( "OyogiLoop" )  || mSwimVal >= 1.0f )
	            {
                    mSwimState = swimState.Swim;
                    
                    m_particle0.Play();
                    m_particle1.Stop();
                }
		        
		        break;
		    }
		    case swimState.ToStandingSwim:
		    {
	            mSwimTime += Time.deltaTime;
	            
	            mSwimVal = mSwimTime / 1.25f;
	            
	            if ( mSwimVal >= 1.0f )
	            {
                    mSwimState = swimState.Swim;
                }
		        
		        break;
		    }
		    case swimState.Swim:
		    {
	            mSwimTime += Time.deltaTime;
	            
	            mSwimJellyAttackTime += Time.deltaTime;

		        // Counts frames, so its value depends on frame rate.
		        mSwimTreadWaterTimer += 1;

	            if ( mStumbleFlag == false )
	            {
                    // Different thresholds for stopping (below 0.1) and restarting (above 0.2)
                    // keep the swimmer from flickering between treading and stroking.
                    if ( ( runSpeed < 0.1f && !mSwimTreadWater ) || ( mSwimShutOut && !mSwimTreadWater ) )
                    {
                        mAnimator.SetBool( "animTreadWaterToOyogi", false );
                        
                        mAnimator.SetBool( "animSwimToTreadWater", true );
                        
                        mSwimTreadWater = true;
                        
			            if ( charIndex == PLAYER_INDEX )
			            {
			                Debug.Log( "anim:animSwimToTreadWater" );
			            }
			            
                        m_particle0.Stop();
                        m_particle1.Play();
                    }
                    else if ( runSpeed > NPCRunSpeedDownBase && mSwimTreadWater && !mSwimShutOut )
                    {
                        mAnimator.SetBool( "animTreadWaterToOyogi", true );
                        mAnimator.SetBool( "animSwimToTreadWater", false );
                        
                        mSwimTreadWater = false;
                        
		                mSwimTreadWaterTimer = 0;

			            if ( charIndex == PLAYER_INDEX )
			            {
			                Debug.Log( "anim:animTreadWaterToOyogi" );
			            }
			            
                        m_particle0.Play();
                        m_particle1.Stop();
                    }
                    else if ( mHitYpos > mSwimDepth && !mSwimShutOut )
                    {
                        mAnimator.SetBool( "animDushToSwim", false );
                        mAnimator.SetBool( "animSwimToDush", true );

                        mSwimTreadWater = false;
                        
		                mSwimTreadWaterTimer = 0;

			            if ( charIndex == PLAYER_INDEX )
			            {
			                Debug.Log( "anim:animSwimToDush" + mHitYpos );
			            }
			            
                        mSwimState = swimState.ToRun;
                        
                        mSwimTime = 0.0f;
                        
                        m_particle0.Stop();
                        m_particle1.Stop();
                    }
                    else if( mSwimJellyAtackFlag && mSwimJellyAttackTime > 0.5f ) 
                    {
                        mAnimator.SetBool( "animTreadWaterToOyogi", false );
                        
                        mAnimator.SetBool( "animSwimToTreadWater", false );
                        
                        mSwimTreadWater = true;
                        JellyFishAttack();
                        
                        mSwimJellyAtackFlag = false;
                    }
                    else if( mSwimWoodAtackFlag && mSwimJellyAttackTime > 0.5f ) 
                    {
                        mAnimator.SetBool( "animTreadWaterToOyogi", false );
                        
                        mAnimator.SetBool( "animSwimToTreadWater", false );
                        
                        mSwimTreadWater = true;
                        WoodAttack();
                        
                        mSwimWoodAtackFlag = false;
                    }
                }

		        
		        break;
		    }
		    case swimState.ToRun:
		    {
	            mSwimTime += Time.deltaTime;
	            
                // Running resumes once a run clip is playing or after 1.5 seconds, whichever comes
                // first.
                if ( mAnimator.GetCurrentAnimatorStateInfo(0).IsName( "dush_low") ||
                     mAnimator.GetCurrentAnimatorStateInfo(0).IsName( "dush_hight") ||
                     mAnimator.GetCurrentAnimatorStateInfo(0).IsName( "dush") ||
                     mAnimator.GetCurrentAnimatorStateInfo(0).IsName( "walk") ||
                     mSwimTime > 1.5f )
                {
                    mNowState = PlayerState.Dush;

                    mSwimState = swimState.Run;
                    
                    mAnimator.speed = 1.0f;
                    
                }
		        
		        break;
		    }
		}
	}
	
	/// <summary>
	/// Starts a jump only on land, upright, not falling and not stumbling, and not while one is
	/// already queued; the Jump state itself is set later when the animator's jump curve reaches 1.
	/// </summary>
	public void JumpStart()
	{
	    if ( mAnimator.GetBool( "animJumpStart" ) )
	    {
	        return;
	    }
	    
	    if ( mAnimator.GetBool( "animStaggersFlg" ) )
	    {
	        return;
	    }
	    
	    if ( mDownState != downState.Run )
	    {
	        return;
	    }
	    
	    if ( mSwimState != swimState.Run )
	    {
	        return;
	    }
	
	    if ( mStumbleFlag == true )
	    {
	        return;
	    }
	    
	    // Take-off height is from before this frame's movement so that running off a ledge arcs
	    // from the ledge.
	    mJumpYpos = mLocalPosOld.y;
	    
	    mJumpStart = true;
	    
	    mJumpTimer = 0.0f;
	    
	    mJumpAnimTime = 0.0f;

        mAnimator.SetBool( "animJumpStart", true );
        mAnimator.SetBool( "animSwimToDush", false );

	    StartCoroutine("JumpStartWait");
	    
		if ( charIndex == PLAYER_INDEX )
		{
		    Debug.Log( "anim:animJumpStart" );
		}
	}
	
	IEnumerator JumpStartWait()
    {
	    while (true)
	    {
			if ( mAnimator.GetFloat( "animJumpState" ) >= 1.0f )
			{
				mNowState = PlayerState.Jump;

				StartCoroutine( "JumpEndWait" );
				
				yield break;
			}
	        
	        yield return 0;
	    }

	}

    /// <summary>
    /// Lands when the one second arc ends or when the character is within 0.1 of the ground below
    /// 1.5 height. Landing in deep water goes straight into treading water.
    /// </summary>
    IEnumerator JumpEndWait()
    {
	    while (true)
	    {
			if ( mJumpAnimTime >= 1.0f || ( transform.position.y - mHitYpos <= 0.1f && transform.position.y < 1.5f ) )
			{
				mNowState = PlayerState.Dush;

				mAnimator.SetBool( "animJumpStart", false );
				
				mSwimState = swimState.Run;
				
				mJumpStart = false;
				
				mJumpEndTimer = 1.0f;
				
				if ( mHitYpos < mSwimDepth )
				{
				    mAnimator.SetBool( "animDushToTreadWater", true );
				    mAnimator.SetBool( "animDushToSwim", true );
				    mAnimator.SetBool( "animSwimToDush", false );
                    mNowState = PlayerState.Swim;
                    mSwimState = swimState.ToStandingSwim;
		            mSwimTreadWater = true;
		            
		            mSwimVal = 0.0f;
		            mSwimTime = 0.0f;
		            
		            if ( charIndex == PLAYER_INDEX )
		            {
		                Debug.Log( "anim:animDushToTreadWater" );
		            }
		            
				}
				
				yield break;
			}
	        
	        yield return 0;
	    }

	}
	
	/// <summary>
	/// Starts a jump catch if one is allowed. The player takes the nearest uncaught flag at similar
	/// height; an NPC needs a locked target within jump reach but outside NotCatch reach, within 45
	/// degrees ahead, and passes a 1-in-90 roll per call.
	/// </summary>
	public void JumpCatchCheck()
	{
        if ( mFlagCatchSuccess == true )
        {
            return;
        }

	    if ( charIndex == PLAYER_INDEX )
	    {
	        int nowFlag = -1;

            float NowLength = 0.0f;
	
	        for( int i = 0; i < flagManager.FlagNowNum; i++ )
		    {
		        if ( flagManager.GetCatchFlag( i ) == true )
		        {
		            continue;
		        }
		        
		        Vector3 vec = transform.localPosition - flagManager.GetFlagPos( i );
		        float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
		        
		        if ( NowLength >= len || nowFlag == -1 )
		        {
		            if ( Mathf.Abs( vec.y ) < 1.0f )
		            {
			            NowLength = len;
	                    nowFlag = i;
	                }
		        }
		    }
		    
		    if ( nowFlag == -1 )
		    {
		        return;
		    }
            
            Vector3 targvec = flagManager.GetFlagPos( nowFlag ) - transform.localPosition;
            float ang = transform.localEulerAngles.y;
            ang %= 360.0f;

            if ( ang > 180.0f )
            {
                ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
            }
            else if ( ang < -180.0f )
            {
                ang = 180.0f + ( ang + 180.0f );
            }

            ang *= Mathf.Deg2Rad;
            
            
            // 移動角度方向ベクトル
            float sinP = Mathf.Sin( ang );
            float cosP = Mathf.Cos( ang );
            // フラッグへ向かうベクトルの角度
            float tCos = ( targvec.x * sinP + targvec.z * cosP ) / 
                        ( Mathf.Sqrt( targvec.x * targvec.x + targvec.z * targvec.z ) * Mathf.Sqrt( sinP * sinP + cosP * cosP ) );
            
            float rad = ( Mathf.Acos( tCos ) * 180.0f ) / Mathf.PI;
	        
            mTargetFlagNum = nowFlag;

	        mTargetFlagPos = flagManager.GetFlagPos( nowFlag );
	    }
	    else
	    {
    	    if ( mLookFlag == false )
    	    {
        	    return;
        	}
	        
	        // Random.Range with integers excludes 90, so 0 comes up once in 90 calls; at 60 calls
	        // per second that is about two attempts every three seconds.
	        if ( Random.Range( 0, 90 ) != 0 )
    	    {
        	    return;
        	}

    	    Vector3 vec = transform.localPosition - mNPCTargetPos;
	        float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
    	    
	        if ( len > MaxSpeed * runSpeed * mFlagCatchRang.mJumpCatchRang )
	        {
        	    return;
        	}
        	else if ( len < MaxSpeed * runSpeed * mFlagCatchRang.mNotCatchRang )
            {
                return;
            }

            // A target more than one unit higher or lower cannot be caught; the NPC heads back to
            // its start point instead.
            if ( Mathf.Abs( vec.y ) > 1.0f )
    	    {
                mFindMovePoint = true;
	            mMovePointPos = mDemoStartPos;
                mMovePointPosOld2 = Vector3.zero;
                mMovePointPosOld = Vector3.zero;
                Singleton<CharacterModelManager>.Instance.NPCSetTargetMovePoint( charIndex, mDemoStartPos );

                return;
    	    }

    	    Vector3 targvec = mNPCTargetPos - transform.localPosition;
            float ang = transform.localEulerAngles.y;
            ang %= 360.0f;

            if ( ang > 180.0f )
            {
                ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
            }
            else if ( ang < -180.0f )
            {
                ang = 180.0f + ( ang + 180.0f );
            }

            ang *= Mathf.Deg2Rad;
            
            
            // 移動角度方向ベクトル
            float sinP = Mathf.Sin( ang );
            float cosP = Mathf.Cos( ang );
            // フラッグへ向かうベクトルの角度
            float tCos = ( targvec.x * sinP + targvec.z * cosP ) / 
                        ( Mathf.Sqrt( targvec.x * targvec.x + targvec.z * targvec.z ) * Mathf.Sqrt( sinP * sinP + cosP * cosP ) );
            
            float rad = ( Mathf.Acos( tCos ) * 180.0f ) / Mathf.PI;
            
            if ( rad >= 45.0f || rad <= -45.0f )
            {
                return;
            }

            mTargetFlagPos = mNPCTargetPos;
	    }
	    
	    ChangeState( PlayerState.JumpCatch );
	}

	/// <summary>
	/// Tells whether a jump catch can reach the nearest uncaught flag at similar height.
	/// </summary>
	public bool GetJumpCatchFlg()
	{
        if ( mNowState >= PlayerState.JumpCatch )
	    {
	        return false;
	    }
    
	    // can catch check
		
		int nowFlag = -1;

        float NowLength = 0.0f;
	
	    for( int i = 0; i < flagManager.FlagNowNum; i++ )
		{
		    if ( flagManager.GetCatchFlag( i ) == true )
		    {
		        continue;
		    }
		    
		    Vector3 vec = transform.localPosition - flagManager.GetFlagPos( i );
		    float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
		    
		    if ( NowLength >= len || nowFlag == -1 )
		    {
		        if ( Mathf.Abs( vec.y ) < 1.0f )
		        {
			        NowLength = len;
	                nowFlag = i;
	            }
		    }
		}
		
		if ( nowFlag == -1 )
		{
		    return false;
		}

        float playerSpeed = runSpeed;

        if ( mNowState == PlayerState.Swim )
        {
	        // Swimming uses a fixed speed of 0.5 and half the reach: with MaxSpeed 6 and reach 1
	        // that is 1.5 units. On land the speed is at least 0.5, so the reach is never below 3
	        // units.
	        playerSpeed = 0.5f;
		    
		    if ( NowLength > MaxSpeed * playerSpeed * mFlagCatchRang.mJumpCatchRang * 0.5f)
		    {
		        return false;
		    }
		}
		else
		{
		    if ( playerSpeed < 0.5f )
		    {
                playerSpeed = 0.5f;
            }
	        if ( NowLength > MaxSpeed * playerSpeed * mFlagCatchRang.mJumpCatchRang )
	        {
                return false;
            }
        }
        
        return true;
	}
	
	/// <summary>
	/// Records the take-off speed for the catch slowdown, the distance to the nearest uncaught
	/// flag, and the start point that sets the catch facing.
	/// </summary>
	public void JumpCatchStart()
	{
	   	mJumpCatchSpeed = runSpeed;
	    
	    int nowFlag = -1;
	    
        float NowLength = 0.0f;
        
        for( int i = 0; i < flagManager.FlagNowNum; i++ )
	    {
	        if ( flagManager.GetCatchFlag( i ) == true )
	        {
	            continue;
	        }
	        
	        Vector3 vec = transform.localPosition - flagManager.GetFlagPos( i );
		    float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	        
	        if ( NowLength >= len || nowFlag == -1 )
	        {
	            NowLength = len;
                nowFlag = i;
            }
	    }
		
	    mJumpCatchLength = NowLength;
    
    	mCatchStartPos = transform.localPosition;
    }
	
	
	/// <summary>
	/// Starts a running or swimming catch. The player takes the nearest uncaught flag at similar
	/// height with no distance limit; an NPC needs a locked target within running reach and within
	/// 45 degrees ahead.
	/// </summary>
	public void RunningCatchCheck()
	{
        if ( mRunningCatchFailedWait == true )
        {
            return;
        }

        if ( mStumbleFlag == true )
        {
            return;
        }

        if ( mFlagCatchSuccess == true )
	    {
	        return;
	    }

	    if ( mNowState == PlayerState.Jump )
	    {
	        return;
	    }
        
        if ( charIndex == PLAYER_INDEX )
        {
	        // can catch check

	        int nowFlag = -1;
		
            float NowLength = 0.0f;
		
	        for( int i = 0; i < flagManager.FlagNowNum; i++ )
		    {
		        if ( flagManager.GetCatchFlag( i ) == true )
		        {
		            continue;
                }
               
		        Vector3 vec = transform.localPosition - flagManager.GetFlagPos( i );
		        float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
		        
		        if ( NowLength >= len || nowFlag == -1 )
		        {
		            if ( Mathf.Abs( vec.y ) < 1.0f )
		            {
			            NowLength = len;
	                    nowFlag = i;
	                }
		        }
		    }
	        
	        if ( nowFlag == -1 )
		    {
		        return;
		    }
        	
            Vector3 targvec = flagManager.GetFlagPos( nowFlag ) - transform.localPosition;
            float ang = transform.localEulerAngles.y;
            ang %= 360.0f;

            if ( ang > 180.0f )
            {
                ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
            }
            else if ( ang < -180.0f )
            {
                ang = 180.0f + ( ang + 180.0f );
            }

            ang *= Mathf.Deg2Rad;
            
            
            // 移動角度方向ベクトル
            float sinP = Mathf.Sin( ang );
            float cosP = Mathf.Cos( ang );
            // フラッグへ向かうベクトルの角度
            float tCos = ( targvec.x * sinP + targvec.z * cosP ) / 
                        ( Mathf.Sqrt( targvec.x * targvec.x + targvec.z * targvec.z ) * Mathf.Sqrt( sinP * sinP + cosP * cosP ) );
            
            float rad = ( Mathf.Acos( tCos ) * 180.0f ) / Mathf.PI;

	        mTargetFlagNum = nowFlag;

	        mTargetFlagPos = flagManager.GetFlagPos( nowFlag );
	        
	        // Aims 0.5 units beside the flag. With the reference angle 0, acos uses only the
	        // north-south part of the offset: standing south of the flag gives 270 degrees and an
	        // offset of -0.5 on x, standing north gives +0.5 on x, and standing east or west gives
	        // -0.5 on z.
	        targvec = transform.localPosition - mTargetFlagPos;
            ang = 0;
            
            // 移動角度方向ベクトル
            sinP = Mathf.Sin( ang );
            cosP = Mathf.Cos( ang );
            // フラッグへ向かうベクトルの角度
            tCos = ( targvec.x * sinP + targvec.z * cosP ) / 
                        ( Mathf.Sqrt( targvec.x * targvec.x + targvec.z * targvec.z ) * Mathf.Sqrt( sinP * sinP + cosP * cosP ) );
            
            rad = ( Mathf.Acos( tCos ) * 180.0f ) / Mathf.PI;
            
            rad += 90.0f;
            
            rad *= Mathf.Deg2Rad;
            
            mTargetFlagPos.x += Mathf.Sin( rad ) * 0.5f;
            mTargetFlagPos.z += Mathf.Cos( rad ) * 0.5f;

	    }
	    else
	    {
	        if ( mLookFlag == false )
    	    {
        	    return;
        	}

            int targetFlagNowNum = 0;
	    
            for( int i = 0; i < Singleton<FlagManager>.Instance.FlagNowNum; i++ )
		    {
		        if ( Singleton<FlagManager>.Instance.GetFlagData( i ).CatchFlag == false )
		        {			
		            targetFlagNowNum ++;
			    }
            }

            if ( targetFlagNowNum == 0 )
            {
                return;
            }
            
    	    Vector3 vec = transform.localPosition - mNPCTargetPos;
	        float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	        
	        if ( len > MaxSpeed * runSpeed * mFlagCatchRang.mRunnimgCatchRang )
	        {
        	    return;
        	}

            // As in the jump catch, a target more than one unit higher or lower sends the NPC back
            // toward its start point.
            if ( Mathf.Abs( vec.y ) > 1.0f )
    	    {
                mFindMovePoint = true;
	            mMovePointPos = mDemoStartPos;
                mMovePointPosOld2 = Vector3.zero;
                mMovePointPosOld = Vector3.zero;
                Singleton<CharacterModelManager>.Instance.NPCSetTargetMovePoint( charIndex, mDemoStartPos );

                return;
    	    }

    	    Vector3 targvec = mNPCTargetPos - transform.localPosition;
            float ang = transform.localEulerAngles.y;

            ang %= 360.0f;

            if ( ang > 180.0f )
            {
                ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
            }
            else if ( ang < -180.0f )
            {
                ang = 180.0f + ( ang + 180.0f );
            }

            ang *= Mathf.Deg2Rad;
            
            
            // 移動角度方向ベクトル
            float sinP = Mathf.Sin( ang );
            float cosP = Mathf.Cos( ang );
            // フラッグへ向かうベクトルの角度
            float tCos = ( targvec.x * sinP + targvec.z * cosP ) / 
                        ( Mathf.Sqrt( targvec.x * targvec.x + targvec.z * targvec.z ) * Mathf.Sqrt( sinP * sinP + cosP * cosP ) );
            
            float rad = ( Mathf.Acos( tCos ) * 180.0f ) / Mathf.PI;
            
            if ( rad >= 45.0f || rad <= -45.0f )
            {
                return;
            }

            mTargetFlagPos = mNPCTargetPos;
            targvec = transform.localPosition - mTargetFlagPos;
            ang = 0;

            // 移動角度方向ベクトル
            sinP = Mathf.Sin( ang );
            cosP = Mathf.Cos( ang );
            // フラッグへ向かうベクトルの角度
            tCos = ( targvec.x * sinP + targvec.z * cosP ) / 
                        ( Mathf.Sqrt( targvec.x * targvec.x + targvec.z * targvec.z ) * Mathf.Sqrt( sinP * sinP + cosP * cosP ) );
            
            rad = ( Mathf.Acos( tCos ) * 180.0f ) / Mathf.PI;
            
            rad += 90.0f;
            
            rad *= Mathf.Deg2Rad;
            
            mTargetFlagPos.x += Mathf.Sin( rad ) * 0.5f;
            mTargetFlagPos.z += Mathf.Cos( rad ) * 0.5f;

	    }
	    
	    // The catch type depends on whether the character is swimming at the time of the call.
	    if ( mNowState == PlayerState.Swim )
	    {
	        ChangeState( PlayerState.SwimmingCatch );
            m_particle0.Stop();
            m_particle1.Play();
        }
	    else
	    {
	        ChangeState( PlayerState.RunningCatch );
        }
	}

	
	public void RunningCatchStart()
	{
    	mCatchStartPos = transform.localPosition;
    }

	/// <summary>
	/// Applies a state change once: it ignores repeats and inactive objects and starts the
	/// coroutine for the state. Those coroutines run up to their first yield before mNowState is
	/// assigned at the end, so a state they set on that first pass is overwritten.
	/// </summary>
	public void ChangeState( PlayerState state )
	{
	    if ( mNowState == state )
	    {
	        return;
	    }
	    
        if ( gameObject.activeSelf == false )
        {
            return;
        }

	    switch( state )
	    {
	        case PlayerState.StartDush:
	        {
		        StartCoroutine("StartDushWait");
	            
	            break;
	        }
	        case PlayerState.JumpCatch:
	        {
			    mAnimator.SetBool( "animJumpCatch", true );
			    
			    JumpCatchStart();
			    
			    StartCoroutine( "JumpCatchEndWait" );
			    
	            Debug.Log( "ChangeState JumpCatch: charIndex " + charIndex + ":" + mTargetFlagNum );
	            break;
	        }
	        case PlayerState.RunningCatch:
	        {
			    mAnimator.SetBool( "animRunningCatch", true );
			    
			    RunningCatchStart();
			    
			    StartCoroutine( "RunningCatchEndWait" );
			    
	            Debug.Log( "ChangeState RunningCatch: charIndex " + charIndex + ":" + mTargetFlagNum );
	            break;
	        }
	        case PlayerState.SwimmingCatch:
	        {
			    mAnimator.SetBool( "animSwimCatch", true );
				mAnimator.SetBool( "SwimFailed", false);
				mAnimator.SetBool( "animSwimToDush", false );
			    
			    RunningCatchStart();
			    
			    StartCoroutine( "SwimmingCatchEndWait" );
			    
	            Debug.Log( "ChangeState SwimmingCatch: charIndex " + charIndex + ":" + mTargetFlagNum );
	            break;
	        }
	        default:
	        {
	            break;
	        }
	    }
	    
        mNowState = state;
	}
	
	/// <summary>
	/// Clamps to the range 0 to 1 and keeps the mirror value so AddAnimtorSpeed adds from the
	/// clamped value.
	/// </summary>
	public void SetAnimatorSpeed( float speed )
	{
        mAnimatorSpeed = speed;
	    
        if ( mAnimatorSpeed >= 1.0f )
        {
            mAnimatorSpeed = 1.0f;
        }
        else if ( mAnimatorSpeed <= 0.0f )
        {
            mAnimatorSpeed = 0.0f;
        }
	    
        mAnimator.speed = mAnimatorSpeed;
	}
	
	/// <summary>
	/// From 0.8, adding 0.5 gives 1.0 and adding -1.0 gives 0.
	/// </summary>
	public void AddAnimtorSpeed( float add )
	{
        mAnimatorSpeed += add;
	    
        if ( mAnimatorSpeed >= 1.0f )
        {
            mAnimatorSpeed = 1.0f;
        }
        if ( mAnimatorSpeed <= 0.0f )
        {
            mAnimatorSpeed = 0.0f;
        }
	    
        mAnimator.speed = mAnimatorSpeed;
	}

    private void OnTriggerEnter( Collider other )
    {
        if (other.gameObject.tag == "Castle")
        {
            Debug.Log("OnTriggerEnter Castle");
            
            // A castle trips the racer only if not jumping and only if CastleBreak reports the
            // castle broke.
            if ( mJumpStart == false && other.transform.parent.parent.GetComponent<Castle>().CastleBreak() == true )
            {
		        mStumbleFlag = true;

		        mStumbleTime = ( 1 - mParameterReflectionAll / 100.0f ) * StumbleTimeRange + StumbleTimeBase;
                mStumbleSpeed = MaxSpeed * runSpeed;

                ChangeHandType( HandType.Hand00 );
            
                mAnimator.SetBool("animStaggersFlg", true);
            
                if (mAnimator.GetBool("animJumpStart"))
                {
                    mAnimator.SetBool("animJumpStart", false);
                }
            
                StartCoroutine( "StumbleAnim" );
            }
        }

        if (other.gameObject.tag == "DriftWoodSand")
        {
	    		Debug.Log("OnTriggerEnter DriftWoodSand");
            if ( mJumpStart == false )
            {
		        mStumbleFlag = true;

		        mStumbleTime = ( 1 - mParameterReflectionAll / 100.0f ) * StumbleTimeRange + StumbleTimeBase;
                mStumbleSpeed = MaxSpeed * runSpeed;

                ChangeHandType( HandType.Hand00 );
            
                mAnimator.SetBool("animStaggersFlg", true);
            
                if (mAnimator.GetBool("animJumpStart"))
                {
                    mAnimator.SetBool("animJumpStart", false);
                }
            
                StartCoroutine( "StumbleAnim" );
            }
        }
        else if (other.gameObject.tag == "Player")
        {
            // Racer-to-racer push: it is skipped once a catch has ended and for the character's
            // own collider. The other root is the collider's parent.
            if ( mNowState >= PlayerState.JumpCatchEnd )
            {
                return;
            }
            
            if ( transform == other.transform.parent )
            {
                return;
            }
            
            Vector3 vec = other.transform.parent.transform.localPosition - transform.localPosition;
            
            float ang = transform.localEulerAngles.y;
            ang %= 360.0f;

            if ( ang > 180.0f )
            {
                ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
            }
            else if ( ang < -180.0f )
            {
                ang = 180.0f + ( ang + 180.0f );
            }

            ang *= Mathf.Deg2Rad;
            
            // 移動角度方向ベクトル
            float sinP = Mathf.Sin( ang );
            float cosP = Mathf.Cos( ang );
            // フラッグへ向かうベクトルの角度
            float tCos = ( vec.x * sinP + vec.z * cosP ) / 
                        ( Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z ) * Mathf.Sqrt( sinP * sinP + cosP * cosP ) );
            
            // Signed bearing to the other racer: acos gives the size and the cross product gives
            // the side, so yaw + bearing points at it and subtracting moves away.
            float rad = ( Mathf.Acos( tCos ) * 180.0f ) / Mathf.PI;
            float cross = vec.x * cosP - vec.z * sinP;

            if ( cross < 0.0f )
            {
                rad *= -1;
            }
            
            Vector3 pos = transform.localPosition;

            ang = ( transform.localEulerAngles.y + rad ) % 360.0f;

            if ( ang > 180.0f )
            {
                ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
            }
            else if ( ang < -180.0f )
            {
                ang = 180.0f + ( ang + 180.0f );
            }

            ang *= Mathf.Deg2Rad;
                
            // The push speed grows with distance: 0.4 units apart moves 1.4 units per second,
            // applied for this single frame on contact.
            float pushSpeed = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z ) * 3.5f;
            
            pos.x -= Mathf.Sin( ang ) * pushSpeed * Time.deltaTime;
            pos.z -= Mathf.Cos( ang ) * pushSpeed * Time.deltaTime;
            
            transform.localPosition = pos;
        }
    }
    
    /// <summary>
    /// Same push as on contact but without the 3.5 factor, so overlapping racers keep drifting
    /// apart at their distance in units per second.
    /// </summary>
    private void OnTriggerStay( Collider other )
    {
        if (other.gameObject.tag == "Player")
        {
            if ( mNowState >= PlayerState.JumpCatchEnd )
            {
                return;
            }
            
            if ( transform == other.transform.parent )
            {
                return;
            }
            
            Vector3 vec = other.transform.parent.transform.localPosition - transform.localPosition;
            
            float ang = transform.localEulerAngles.y;
            ang %= 360.0f;

            if ( ang > 180.0f )
            {
                ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
            }
            else if ( ang < -180.0f )
            {
                ang = 180.0f + ( ang + 180.0f );
            }

            ang *= Mathf.Deg2Rad;
            
            
            // 移動角度方向ベクトル
            float sinP = Mathf.Sin( ang );
            float cosP = Mathf.Cos( ang );
            // フラッグへ向かうベクトルの角度
            float tCos = ( vec.x * sinP + vec.z * cosP ) / 
                        ( Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z ) * Mathf.Sqrt( sinP * sinP + cosP * cosP ) );
            
            float rad = ( Mathf.Acos( tCos ) * 180.0f ) / Mathf.PI;
            float cross = vec.x * cosP - vec.z * sinP;

            if ( cross < 0.0f )
            {
                rad *= -1;
            }
            

            Vector3 pos = transform.localPosition;

            ang = ( transform.localEulerAngles.y + rad ) % 360.0f;

            if ( ang > 180.0f )
            {
                ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
            }
            else if ( ang < -180.0f )
            {
                ang = 180.0f + ( ang + 180.0f );
            }

            ang *= Mathf.Deg2Rad;
            
            float pushSpeed = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );

            pos.x -= Mathf.Sin( ang ) * pushSpeed * Time.deltaTime;
            pos.z -= Mathf.Cos( ang ) * pushSpeed * Time.deltaTime;
            
            transform.localPosition = pos;
        }
    }
    /// <summary>
    /// Ends a land stagger after mStumbleTime and switches back to running hands.
    /// </summary>
    IEnumerator StumbleAnim()
    {
        yield return new WaitForSeconds( mStumbleTime );

        ChangeHandType( HandType.Hand01 );
        
        mAnimator.SetBool("animStaggersFlg", false);

        mStumbleFlag = false;
    }
    
    IEnumerator StumbleAnimSwim()
    {
        yield return new WaitForSeconds( mStumbleTime );

        mAnimator.SetBool( "animMogaku", false );
        mAnimator.SetBool( "animMogakuToTreadWater", true );
        
        mStumbleFlag = false;
    }
    
    IEnumerator BoundAnim()
    {
        yield return new WaitForSeconds( mStumbleTime );

        mAnimator.SetBool("animSwimToBound", false);
        
        mStumbleFlag = false;
    }
    
    /// <summary>
    /// Shows the course-out warning one second after leaving the course, unless the player came
    /// back in the meantime.
    /// </summary>
    IEnumerator CourseOutDrawWait()
    {
        yield return new WaitForSeconds( 1.0f );
        
        if ( mCourseOutDrawWaitFlg )
        {
            BeachGameGUIManager.Instance.SetCourseOutSpriteActive( true );
        }
    }

	/// <summary>
	/// Ground and edge handling. It probes the ground below, sets height for land, water, jump and
	/// fall, keeps the character from leaving the course using the last frame's edge probes, then
	/// probes three points ahead for the next frame and checks for swim obstacles.
	/// </summary>
	private void UpdateCollision() 
	{
	    if ( !mController.isGrounded )
	    {
	        Vector3 vec;
	        Vector3 pos;
	        float ang;
	        
	        RaycastHit hit;
		        
		    pos = transform.Find(mStringPCNum).transform.Find("koshi1").gameObject.transform.position;

	        ang = transform.localEulerAngles.y;
	        ang %= 360.0f;
	        if ( ang > 180.0f )
	        {
	            ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
	        }
	        else if ( ang < -180.0f )
	        {
	            ang = 180.0f + ( ang + 180.0f );
	        }

			// While jumping and for a second after landing, the probe looks 0.5 units ahead so the
			// landing height is found before the feet reach it.
			if ( mJumpEndTimer > 0.0f || mJumpStart == true )
			{
		        mJumpEndTimer -= Time.deltaTime;
		        
		        if ( mJumpEndTimer < 0.0f )
		        {
  		            mJumpEndTimer = 0.0f;
		        }
		    
			   ang *= Mathf.Deg2Rad;
			
			   pos.x += Mathf.Sin( ang ) * 0.5f;
			   pos.z += Mathf.Cos( ang ) * 0.5f;
			}
	        
            pos.y += mGroundCheckStartHeight;

	        RaycastHit[] hits = Physics.RaycastAll( pos, -Vector3.up, float.PositiveInfinity, 1 << LayerMask.NameToLayer( "Ground" ) );
	        
            Vector3 nowPos = new Vector3( 0.0f, -10.0f, 0.0f );
            Vector3 oldPos = new Vector3( 0.0f, -10.0f, 0.0f );
	        // Keeps the highest hit; with no hit nowPos stays at -10 and the last ground found is
	        // reused.
	        foreach ( RaycastHit rh in hits  )
	        {
	            if ( System.Array.IndexOf( hits, rh ) == 0 )
	            {
	                nowPos = rh.point;
	            }
	            else if ( nowPos.y < rh.point.y  )
	            {
	                oldPos = nowPos;
	                nowPos = rh.point;
                }
            }
            
            Vector3 groundPos = mCollisionOldPos;
            
            if ( nowPos.y > -10.0f )
            {
                mCollisionOldPos = nowPos;
                groundPos = nowPos;
            }

            mDownHeight = transform.position.y - groundPos.y;
            
            Vector3 AddPos = transform.position;
            
            AddPos.y = groundPos.y;
            
            mHitYpos = groundPos.y;
            
            if ( mSwimState == swimState.ToSwim )
            {
                // This reduces to a constant -0.6 whatever the ground height, so the entry blends
                // from -0.6 to the water surface height -0.15; halfway it is -0.375.
                AddPos.y = AddPos.y - ( AddPos.y + 0.6f );
                
                AddPos.y = AddPos.y * ( 1.0f - mSwimVal );
                
                AddPos.y += ( -0.15f ) * ( mSwimVal );
            }
            else if ( mSwimState >= swimState.Swim )
            {
                AddPos.y = -0.15f;
            }
            else if ( mSwimState >= swimState.ToStandingSwim )
            {
                AddPos.y = -0.15f;
            }
            
            
			if ( mJumpStart == true )
			{
		        if ( charIndex == PLAYER_INDEX )
		        {
				    Debug.Log( "UpdateRun: " + Mathf.Sin( mJumpAnimTime * Mathf.PI ) + " : " + mJumpAnimTime + " : " + AddPos.y );
		        }
		        
		        
		        mJumpTimer += Time.deltaTime;
			
		        mJumpAnimTime = mJumpTimer / 1.0f;
		        
		        if ( mJumpAnimTime > 1.0f )
		        {
		            mJumpAnimTime = 1.0f;
		        }

			    // Off a ledge the arc is measured from the take-off height; otherwise from the
			    // ground below. At half a second the arc is at its 0.6 peak.
			    if ( mJumpYpos > AddPos.y )
			    {
                    AddPos.y = mJumpYpos + mJumpHeight * Mathf.Sin( mJumpAnimTime * Mathf.PI );
			    }
			    else
			    {
                    AddPos.y += mJumpHeight * Mathf.Sin( mJumpAnimTime * Mathf.PI );
                }
	        }
	        else if ( mDownState == downState.Run && !mJumpStart )
	        {
	            // More than one unit above ground while higher than 1 starts a fall; any stumble
	            // is cancelled because the fall animation takes over.
	            if ( mDownHeight > 1.0f )
	            {
	                if ( transform.position.y > 1.0f )
	                {
		                if ( mStumbleFlag == true )
		                {
		                    StopCoroutine( "StumbleAnim" );
                            
                            ChangeHandType( HandType.Hand01 );
                        
                            mAnimator.SetBool("animStaggersFlg", false);
                            
                            mStumbleFlag = false;
                        }
                        
		                mDownState = downState.Down;
		                
		                mDownVelocity = Vector3.zero;

				        mStumbleTime = 0.0f;
				        
                        mAnimator.SetBool( "animFall", true );
                        mAnimator.SetBool( "animFallEnd", false );
                        mAnimator.SetBool( "animFallToTreadWater", false );
                        mAnimator.SetBool( "animSwimToDush", false );

			            if ( charIndex == PLAYER_INDEX )
			            {
			                Debug.Log( "anim:animFall" );
			            }
                    }
                }
                else if ( mDownHeight < -1.0f )
                {
                    if ( mHitYpos > 0.5f )
                    {
                        AddPos = transform.position;
                    }
                }
            }
	        
	        
	        
	        if ( mDownState == downState.Down )
	        {
	            // Simple gravity integration; with -9.81 gravity the fall speed after half a
	            // second is about -4.9 units per second.
	            mDownVelocity += Physics.gravity * Time.deltaTime;
	            
	            AddPos.y = transform.position.y + mDownVelocity.y * Time.deltaTime;
	            
	            mDownHeight = AddPos.y - groundPos.y;
	            
	            // The fall ends once below the ground and under 0.1 height: into treading water
	            // over deep ground, otherwise into the fall-end clip.
	            if ( mDownHeight < 0.0f )
	            {
	                if ( transform.position.y < 0.1f )
	                {
		                mDownState = downState.Run;
		                AddPos.y = groundPos.y;
                        if ( AddPos.y < mSwimDepth )
                        {
                            if ( !mAnimator.GetBool( "animFallToTreadWater" ) )
                            {
                                mAnimator.SetBool( "animFallToTreadWater", true );
                                mAnimator.SetBool( "animDushToTreadWater", true );
                                mNowState = PlayerState.Swim;
                                mSwimState = swimState.ToStandingSwim;
                                mSwimTreadWater = true;
                                
                                mSwimVal = 0.0f;
                                mSwimTime = 0.0f;
                                
                                mAnimator.SetBool( "animFall", false );
                                
                                if ( charIndex == PLAYER_INDEX )
                                {
                                    Debug.Log( "anim:animFallToTreadWater" );
                                }
                            }
                        }
                        else
                        {
                            mAnimator.SetBool( "animFallEnd", true );
                            mAnimator.SetBool( "animFall", false );
				            if ( charIndex == PLAYER_INDEX )
				            {
				                Debug.Log( "anim:animFallEnd" );
				            }
                        }
	                }
	            }
	        }
	        
		    transform.position = AddPos;
		
		    // With no ground on either side the character is off course: the warning is queued and
		    // this frame's forward move is undone by stepping back the same distance.
		    if ( !mHitCheckRight && !mHitCheckLeft )
		    {
	            if ( charIndex == PLAYER_INDEX )
	            {
		            if ( mNowState == PlayerState.Dush || mNowState == PlayerState.Swim )
		            {
		                if ( mCourseOutDrawWaitFlg == false )
		                {
		                    StartCoroutine( "CourseOutDrawWait" );
		                }

		                mCourseOutDrawWaitFlg = true;
		            }
                }

	            vec = transform.localPosition;
	            
	            ang = transform.localEulerAngles.y;
	            ang %= 360.0f;

	            if ( ang > 180.0f )
	            {
	                ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
	            }
	            else if ( ang < -180.0f )
	            {
	                ang = 180.0f + ( ang + 180.0f );
	            }

	            ang *= Mathf.Deg2Rad;
	            
	            float speedRate = 1.0f;
	            
	            if ( mNowState == PlayerState.Swim )
	            {
	                speedRate = swimSpeedDownRate;
	            }

			    if ( mNowState >= PlayerState.Dush && charIndex == PLAYER_INDEX && BeachGameGUIManager.Instance.boostTime == true )
			    {
			        speedRate += 0.25f;
			    }

			    // During the running-catch end the step back equals the horizontal distance the
			    // waist bone moved since last frame.
			    if (  mNowState == PlayerState.RunningCatchEnd &&
			         mAnimator.GetFloat( "animRunnigCatchEndWait" ) < 1.0f )
			    {
	                Vector3 waistPos = transform.Find(mStringPCNum).transform.Find("koshi1").gameObject.transform.position;
			
	                Vector3 waistMove = mOldDemoPos - waistPos;

	                float waistMoveLength = Mathf.Sqrt( waistMove.x * waistMove.x + waistMove.z * waistMove.z );
	                
	                vec.x -= Mathf.Sin( ang ) * waistMoveLength;
	                vec.z -= Mathf.Cos( ang ) * waistMoveLength;
	            }
	            else if ( mNowState == PlayerState.SwimmingCatchEnd )
	            {
	                vec.x -= Mathf.Sin( ang ) * MaxSpeed * runSpeed * speedRate * Time.deltaTime;
	                vec.z -= Mathf.Cos( ang ) * MaxSpeed * runSpeed * speedRate * Time.deltaTime;
	            }
	            else
	            {
	                vec.x -= Mathf.Sin( ang ) * MaxSpeed * runSpeed * speedRate * Time.deltaTime;
	                vec.z -= Mathf.Cos( ang ) * MaxSpeed * runSpeed * speedRate * Time.deltaTime;
	            }
	            
	            transform.localPosition = vec;

	        }
	        else
	        {
	            // With no ground ahead and ground on only one side, a runner slides 90 degrees
	            // toward the side that still has ground; a swimmer keeps moving forward.
	            if ( !mHitCheckFront && ( !mHitCheckLeft || !mHitCheckRight ) )
	            {
		            if ( charIndex == PLAYER_INDEX )
		            {
			            if ( mNowState == PlayerState.Dush || mNowState == PlayerState.Swim )
			            {
		                    if ( mCourseOutDrawWaitFlg == false )
		                    {
		                        StartCoroutine( "CourseOutDrawWait" );
		                    }

		                    mCourseOutDrawWaitFlg = true;
		                }
	                }

	                vec = transform.localPosition;
	                ang = transform.localEulerAngles.y;
	                
	                if ( mNowState == PlayerState.Dush )
	                {
	                    if ( mHitCheckRight )
	                    {
	                        ang += 90.0f;
	                    }
	                    else if ( mHitCheckLeft )
	                    {
	                        ang -= 90.0f;
	                    }
	                }
	                ang %= 360.0f;

	                if ( ang > 180.0f )
	                {
	                    ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
	                }
	                else if ( ang < -180.0f )
	                {
	                    ang = 180.0f + ( ang + 180.0f );
	                }

	                ang *= Mathf.Deg2Rad;
	                
	                float speedRate = 1.0f;
	                
	                if ( mNowState == PlayerState.Swim )
	                {
	                    speedRate = swimSpeedDownRate;
	                }

			        if ( mNowState >= PlayerState.Dush && charIndex == PLAYER_INDEX && BeachGameGUIManager.Instance.boostTime == true )
			        {
			            speedRate += 0.25f;
			        }

			        if (  mNowState == PlayerState.RunningCatchEnd &&
			             mAnimator.GetFloat( "animRunnigCatchEndWait" ) < 1.0f )
			        {
	                    Vector3 waistPos = transform.Find(mStringPCNum).transform.Find("koshi1").gameObject.transform.position;
			
	                    Vector3 waistMove = mOldDemoPos - waistPos;

	                    float waistMoveLength = Mathf.Sqrt( waistMove.x * waistMove.x + waistMove.z * waistMove.z );
	                    
	                    vec.x -= Mathf.Sin( ang ) * waistMoveLength;
	                    vec.z -= Mathf.Cos( ang ) * waistMoveLength;
	                }
	                else if ( mNowState == PlayerState.SwimmingCatchEnd )
	                {
	                    vec.x += Mathf.Sin( ang ) * MaxSpeed * runSpeed * Time.deltaTime;
	                    vec.z += Mathf.Cos( ang ) * MaxSpeed * runSpeed * Time.deltaTime;
	                }
	                else
	                {
	                    vec.x += Mathf.Sin( ang ) * MaxSpeed * runSpeed * speedRate * Time.deltaTime;
	                    vec.z += Mathf.Cos( ang ) * MaxSpeed * runSpeed * speedRate * Time.deltaTime;
	                }
	                
	                transform.localPosition = vec;
	            }
	            else if ( charIndex == PLAYER_INDEX )
	            {
		            if ( mNowState == PlayerState.Dush || mNowState == PlayerState.Swim )
		            {
		                StopCoroutine( "CourseOutDrawWait" );
		            
		                mCourseOutDrawWaitFlg = false;

			            BeachGameGUIManager.Instance.SetCourseOutSpriteActive( false );
		            }
		        }
	        }
	        
	        mOldDemoPos = transform.Find(mStringPCNum).transform.Find("koshi1").gameObject.transform.position;
	        
	        // Probes right 45 degrees, left 45 degrees and straight ahead, each 0.5 units out from
	        // the waist. Ground counts only if no Object-layer collider lies below the same point.
	        float[] checkAngle = { 45.0f, -45.0f, 0.0f };
	        
	        mHitCheckRight = false;
	        mHitCheckLeft = false;
	        mHitCheckFront = false;
	        mSwimShutOut = false;
	        
	        for( int i = 0; i < checkAngle.Length; i++ )
	        {
	            pos = transform.Find(mStringPCNum).transform.Find("koshi1").gameObject.transform.position;
	            
	            pos.y += mGroundCheckStartHeight;
	            
	            ang = transform.localEulerAngles.y + checkAngle[ i ];
	            ang %= 360.0f;

	            if ( ang > 180.0f )
	            {
	                ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
	            }
	            else if ( ang < -180.0f )
	            {
	                ang = 180.0f + ( ang + 180.0f );
	            }

	            ang *= Mathf.Deg2Rad;
	            
	            pos.x += Mathf.Sin( ang ) * 0.5f;
	            pos.z += Mathf.Cos( ang ) * 0.5f;
	            
	            if ( Physics.Raycast( pos, -Vector3.up, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer( "Ground" ) ) &&
	                 !Physics.Raycast( pos, -Vector3.up, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer( "Object" ) ) )
	            {
	                if ( i == 0 )
	                {
	                    mHitCheckRight = true;
	                }
	                else if ( i == 1 )
	                {
	                    mHitCheckLeft = true;
	                }
	                else
	                {
	                    mHitCheckFront = true;
	                }
	            }
	            
	            // For the player in water, a ShutOut hit marks that probe as having no ground and
	            // forces treading water.
	            if ( Physics.Raycast( pos, -Vector3.up, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer( "ShutOut" ) ) &&
	                 mSwimState != swimState.Run &&
	                 charIndex == PLAYER_INDEX )
	            {
	                mSwimShutOut = true;
	                
	                if ( i == 0 )
	                {
	                    mHitCheckRight = false;
	                }
	                else if ( i == 1 )
	                {
	                    mHitCheckLeft = false;
	                }
	                else
	                {
	                    mHitCheckFront = false;
	                }
	            }
	        }
	        
	        // Looks runSpeed units ahead for swim obstacles. After the first hit, new detections
	        // are allowed only five seconds after the last one.
	        if ( mSwimState == swimState.Swim )
	        {
	            pos = transform.position;
	            
	            pos.y += 1.0f;
	            
	            ang = transform.localEulerAngles.y;
	            ang %= 360.0f;

	            if ( ang > 180.0f )
	            {
	                ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
	            }
	            else if ( ang < -180.0f )
	            {
	                ang = 180.0f + ( ang + 180.0f );
	            }

	            ang *= Mathf.Deg2Rad;
	            
	            pos.x += Mathf.Sin( ang ) * runSpeed;
	            pos.z += Mathf.Cos( ang ) * runSpeed;
	            
	            if ( Physics.Raycast( pos, -Vector3.up, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer( "Obstacle" ) ) )
	            {
	                if ( hit.collider.gameObject.tag == "Jellyfish" && !mStumbleFlag && !mSwimJellyAtackFlag )
	                {
	                    if ( mSwimJellyAttackCount == 0.0f || mSwimJellyAttackTime > 5.0f )
	                    {
	                        mSwimJellyAtackFlag = true;
	                        mSwimJellyAttackTime = 0.0f;
	                        mSwimJellyAttackCount++;
	                    }
	                }
	                
	                if ( hit.collider.gameObject.tag == "DriftWood" && !mStumbleFlag && !mSwimWoodAtackFlag )
	                {
	                    if ( mSwimJellyAttackCount == 0.0f || mSwimJellyAttackTime > 5.0f )
	                    {
	                        mSwimWoodAtackFlag = true;
	                        mSwimJellyAttackTime = 0.0f;
	                        mSwimJellyAttackCount++;
	                    }
	                }
	            }
	        }
	    }
	    else
	    {
	        Debug.Log( "UpdateCollision mController.isGrounded true" );
        }
	}
	
	/// <summary>
	/// Unsigned angle in degrees, from 0 to 180, between the heading ang (radians) and targvec on
	/// the ground plane. A targvec with no horizontal length gives NaN, and every comparison with
	/// NaN is false.
	/// </summary>
	private float GetAngleToTarget( Vector3 targvec, float ang )
	{
	    // 移動角度方向ベクトル
	    float sinP = Mathf.Sin( ang );
	    float cosP = Mathf.Cos( ang );
	    // 対象へ向かうベクトルの角度
	    float tCos = ( targvec.x * sinP + targvec.z * cosP ) /
	                ( Mathf.Sqrt( targvec.x * targvec.x + targvec.z * targvec.z ) * Mathf.Sqrt( sinP * sinP + cosP * cosP ) );
	    
	    return ( Mathf.Acos( tCos ) * 180.0f ) / Mathf.PI;
	}
	
	/// <summary>
	/// NPC obstacle handling each call. It probes runSpeed units ahead and decides whether to jump
	/// castles and bridges, always jumps driftwood sand, wakes driftwood, steers around Object
	/// obstacles, and otherwise follows detour points or, in FlagHunt, turns back toward the start.
	/// </summary>
	public void NPCCheckObjCollision()
	{
	    RaycastHit hit;
	    
	    Vector3 pos = transform.position;
	    pos.y += mGroundCheckStartHeight;
	    
	    float ang = transform.localEulerAngles.y;
	    ang %= 360.0f;

	    if ( ang > 180.0f )
	    {
	        ang = ( 180.0f - ( ang - 180.0f ) ) * -1.0f;
	    }
	    else if ( ang < -180.0f )
	    {
	        ang = 180.0f + ( ang + 180.0f );
	    }

	    ang *= Mathf.Deg2Rad;
	    
	    pos.x += Mathf.Sin( ang ) * runSpeed;
	    pos.z += Mathf.Cos( ang ) * runSpeed;
	    
	    if ( Physics.Raycast( pos, -Vector3.up, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer( "Obstacle2" ) ) )
	    {
	        if ( hit.collider.gameObject.tag == "Castle" )
	        {
	            // The first contact position is kept until the probe misses, so the distance is
	            // measured to the same obstacle all the way in.
	            if ( mContactObjPos == Vector3.zero )
	            {
	                mContactObjPos = hit.collider.gameObject.transform.position;
	            }
	            
	            Vector3 vec = mContactObjPos - transform.position;
	            float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	            
	            if ( len <= 3.0f )
	            {
	                mFindCastle = true;
	            }
	            else
	            {
	                mFindCastle = false;
	            }
	            
	            float rad = GetAngleToTarget( vec, ang );
	            
	            // Obstacles at 90 degrees or more from the heading are behind and ignored.
	            if ( rad >= 90.0f || rad <= -90.0f )
	            {
	                return;
	            }
	            
	            if ( len <= 2.0f * runSpeed )
	            {
	                // The decision is made once per approach: values 51 to 89 out of 0 to 89 skip
	                // the jump, about 43 percent of the time.
	                if ( mJumpCancel == 0 )
	                {
	                    mJumpCancel = 1;
	                    
	                    if ( Random.Range( 0, 90 ) > 50 )
	                    {
	                        mJumpCancel = 2;
	                    }
	                }
	                
	                if ( mJumpCancel == 1 )
	                {
	                    JumpStart();
	                }
	            }
	            
	            return;
	        }
	        
	        if ( hit.collider.gameObject.tag == "Bridge_Jump" )
	        {
	            if ( mContactObjPos == Vector3.zero )
	            {
	                mContactObjPos = hit.collider.gameObject.transform.position;
	            }
	            
	            Vector3 vec = mContactObjPos - transform.position;
	            float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	            
	            if ( len <= 3.0f )
	            {
	                mFindBridge_Jump = true;
	            }
	            else
	            {
	                mFindBridge_Jump = false;
	            }
	            
	            float rad = GetAngleToTarget( vec, ang );
	            
	            if ( rad >= 90.0f || rad <= -90.0f )
	            {
	                return;
	            }
	            
	            // Unlike the castle, the jump is only attempted on the frame the decision is made.
	            if ( len <= 2.0f * runSpeed && mJumpCancel == 0 )
	            {
	                mJumpCancel = 1;
	                
	                if ( Random.Range( 0, 90 ) > 50 )
	                {
	                    mJumpCancel = 2;
	                }
	                
	                if ( mJumpCancel == 1 )
	                {
	                    JumpStart();
	                }
	            }
	            
	            return;
	        }
	    }
	    else
	    {
	        // Clearing here lets the next obstacle get a fresh jump decision.
	        mJumpCancel = 0;
	    }
	    
	    if ( Physics.Raycast( pos, -Vector3.up, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer( "Ground" ) ) )
	    {
	        if ( hit.collider.gameObject.tag == "DriftWoodSand" )
	        {
	            if ( mContactObjPos == Vector3.zero )
	            {
	                mContactObjPos = hit.collider.gameObject.transform.position;
	            }
	            
	            Vector3 vec = mContactObjPos - transform.position;
	            float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	            
	            if ( len <= 3.0f )
	            {
	                mFindDriftWoodSand = true;
	            }
	            else
	            {
	                mFindDriftWoodSand = false;
	            }
	            
	            float rad = GetAngleToTarget( vec, ang );
	            
	            if ( rad >= 90.0f || rad <= -90.0f )
	            {
	                return;
	            }
	            
	            if ( len <= 2.0f * runSpeed )
	            {
	                JumpStart();
	            }
	            
	            return;
	        }
	        
	        if ( hit.collider.gameObject.tag == "DriftWood" )
	        {
	            if ( mContactObjPos == Vector3.zero )
	            {
	                mContactObjPos = hit.collider.gameObject.transform.position;
	            }
	            
	            Vector3 vec = mContactObjPos - transform.position;
	            float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	            
	            if ( len <= 3.0f )
	            {
	                mFindDriftWood = true;
	            }
	            else
	            {
	                mFindDriftWood = false;
	            }
	            
	            float rad = GetAngleToTarget( vec, ang );
	            
	            if ( rad >= 90.0f || rad <= -90.0f )
	            {
	                return;
	            }
	            
	            if ( len <= 2.0f * runSpeed )
	            {
	                hit.collider.GetComponent<Driftwood>().enabled = true;
	            }
	            
	            return;
	        }
	    }
	    
	    bool hitObject = Physics.Raycast( pos, -Vector3.up, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer( "Object" ) );
	    
	    // Once near an Object obstacle the avoidance continues on later calls even after the probe
	    // stops hitting it.
	    if ( hitObject || mFindObject )
	    {
	        if ( mContactObjPos == Vector3.zero ||
	             ( hitObject && mContactObjPos != hit.collider.gameObject.transform.position ) )
	        {
	            mContactObjPos = hit.collider.gameObject.transform.position;
	            mContactCheckLength = hit.collider.gameObject.GetComponent<StageObjectCollision>().CheckLength;
	        }
	        
	        Vector3 vec = mContactObjPos - transform.position;
	        float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	        
	        if ( len <= mContactCheckLength )
	        {
	            mFindObject = true;
	        }
	        else
	        {
	            mFindObject = false;
	        }
	        
	        float rad = GetAngleToTarget( vec, ang );
	        float cross = ( vec.x * Mathf.Cos( ang ) - vec.z * Mathf.Sin( ang ) ) * 180.0f / Mathf.PI;
	        
	        if ( rad > 90.0f || rad < -90.0f )
	        {
	            return;
	        }
	        
	        // Steers away by the angle the obstacle is short of 90 degrees: an obstacle 30 degrees
	        // to the right turns the heading 60 degrees left, and this repeats on every call while
	        // it stays ahead.
	        if ( cross >= 0.0f )
	        {
	            mNewAngle -= 90.0f - rad;
	        }
	        else
	        {
	            mNewAngle += 90.0f - rad;
	        }
	        
	        return;
	    }
	    
	    mContactObjPos = Vector3.zero;
	    mContactCheckLength = 0.0f;
	    
	    // While swimming, swim detour points are preferred; on land, or with none found, normal
	    // detour points are used.
	    RaycastHit[] hits = Physics.RaycastAll( pos, -Vector3.up, float.PositiveInfinity, 1 << LayerMask.NameToLayer( "MovePointSwim" ) );
	    
	    if ( mSwimState == swimState.Run || hits.Length == 0 )
	    {
	        hits = Physics.RaycastAll( pos, -Vector3.up, float.PositiveInfinity, 1 << LayerMask.NameToLayer( "MovePoint" ) );
	    }
	    
	    if ( hits.Length > 0 )
	    {
	        for( int i = 0; i < hits.Length; i++ )
	        {
	            Vector3 pointPos = hits[ i ].transform.localPosition;
	            
	            // The last three points are skipped, and so are points more than 1.5 units below.
	            if ( mMovePointPosOld2 == pointPos || mMovePointPosOld == pointPos || mMovePointPos == pointPos )
	            {
	                continue;
	            }
	            
	            if ( pointPos.y <= transform.position.y - 1.5f )
	            {
	                continue;
	            }
	            
	            bool change = false;
	            
	            if ( !mFindMovePoint )
	            {
	                change = true;
	            }
	            else
	            {
	                Vector3 vec = mMovePointPos - transform.position;
	                float nowLen = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	                
	                vec = pointPos - transform.position;
	                float newLen = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	                
	                // A new point is taken if it is more than twice as far as the current one (7
	                // away against 3), otherwise on a coin flip; a rejected point goes into the
	                // history.
	                if ( newLen / 2.0f > nowLen )
	                {
	                    change = true;
	                }
	                else if ( Random.Range( 0, 100 ) < 50 )
	                {
	                    change = true;
	                }
	                else
	                {
	                    mMovePointPosOld2 = mMovePointPosOld;
	                    mMovePointPosOld = pointPos;
	                }
	            }
	            
	            if ( change )
	            {
	                mMovePointPosOld2 = mMovePointPosOld;
	                mMovePointPosOld = mMovePointPos;
	                mMovePointPos = pointPos;
	                mFindMovePoint = true;
	            }
	        }
	    }
	    else if ( mFindMovePoint && mDemoStartPos != mMovePointPos )
	    {
	        mFindMovePoint = false;
	        
	        Singleton<NPCAIManager>.Instance.NPCSetTarget( charIndex );
	    }
	    
	    if ( mFindMovePoint )
	    {
	        Singleton<CharacterModelManager>.Instance.NPCSetTargetMovePoint( charIndex, mMovePointPos );
	        
	        Vector3 vec = mMovePointPos - transform.position;
	        float   len = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	        
	        // A point counts as reached within 1.5 units, or within 5 units for a FlagHunt return
	        // to the start.
	        if ( len < 1.5f ||
	             ( len < 5.0f && Game.Instance.SelectCupType == Mission.CupType.FlagHunt && mDemoStartPos == mMovePointPos ) )
	        {
	            mFindMovePoint = false;
	            mMovePointPosOld2 = mMovePointPosOld;
	            mMovePointPosOld = mMovePointPos;
	            
	            Singleton<NPCAIManager>.Instance.NPCSetTarget( charIndex );
	        }
	    }
	    
	    // In FlagHunt, during the first mFindPointTime seconds, an NPC turns back to its start
	    // once it is within a random distance of its target. For a 30 unit course that distance is
	    // rolled between 10 and 20.
	    if ( !mFindMovePoint && Game.Instance.SelectCupType == Mission.CupType.FlagHunt )
	    {
	        mFindPointTimer += Time.deltaTime;
	        
	        if ( mFindPointTimer < mFindPointTime )
	        {
	            Vector3 vec = transform.localPosition - mNPCTargetPos;
	            float targetLen = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	            
	            vec = mNPCTargetPos - mDemoStartPos;
	            float courseLen = Mathf.Sqrt( vec.x * vec.x + vec.z * vec.z );
	            
	            if ( mFindPointDist == 0.0f )
	            {
	                mFindPointDist = courseLen / 3.0f + Random.Range( 0.0f, courseLen / 3.0f );
	            }
	            
	            if ( targetLen < mFindPointDist )
	            {
	                mFindPointDist = 0.0f;
	                mFindMovePoint = true;
	                mMovePointPos = mDemoStartPos;
	                mMovePointPosOld2 = Vector3.zero;
	                mMovePointPosOld = Vector3.zero;
	                
	                Singleton<CharacterModelManager>.Instance.NPCSetTargetMovePoint( charIndex, mDemoStartPos );
	            }
	        }
	    }
	}
}
