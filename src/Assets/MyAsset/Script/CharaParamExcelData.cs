/*
 * Holds one row of per-character tuning values. They are exposed to Unity's inspector through
 * serialized private fields and to other code through matching get/set properties. The class
 * derives from BaseExcelData. Every property reads or writes its backing field directly with no
 * checks, so any range rule, such as StartWaitMin not exceeding StartWaitMax, has to be kept by
 * whoever fills or reads the data.
 */
using UnityEngine;

//====================================
//	キャラパラメーター用Excelデータ
//====================================
public class CharaParamExcelData : BaseExcelData {
	//====================================
	//	メンバ変数
	//====================================
	[SerializeField]
	private Player2.ModelNum	_ModelNum;

	/// <summary>
	/// Unity serializes enum fields as their underlying integers, so reordering or inserting values
	/// in Player2's nested enums changes what already-saved rows mean.
	/// </summary>
	[SerializeField]
	private Player2.NPCAIType	_NPCAIType;

	[SerializeField]
	private Player2.NPCTargetAIType	_NPCTargetAIType;

	[SerializeField]
	private float	_RunMaxSpeed;

	[SerializeField]
	private float	_RunAccele;

	[SerializeField]
	private float	_NPCRunAccele;

	[SerializeField]
	private float	_RunSpeedDown;

	[SerializeField]
	private float	_NPCRunSpeedDown;

	[SerializeField]
	private float	_JumpSpeedDownRate;

	[SerializeField]
	private float	_NPCStaminaRate;

	[SerializeField]
	private float	_NPCStaminaRecovery;

	[SerializeField]
	private float	_StartWaitMin;

	[SerializeField]
	private float	_StartWaitMax;

	[SerializeField]
	private int	_ParameterAccele;

	[SerializeField]
	private int	_ParameterSpeed;

	[SerializeField]
	private int	_ParameterReflection;

	/// <summary>
	/// The Header attribute only adds a label above this field in the inspector and has no effect
	/// at runtime.
	/// </summary>
	[SerializeField,Header("解放条件")]
	private int	_ReleaseStatus;

	[SerializeField,Header("解放レベル")]
	private int	_ReleaseLv;

	//====================================
	//	プロパティ
	//====================================
	public Player2.ModelNum ModelNum{
		get{return _ModelNum;}
		set{_ModelNum = value;}
	}

	public Player2.NPCAIType NPCAIType{
		get{return _NPCAIType;}
		set{_NPCAIType = value;}
	}

	public Player2.NPCTargetAIType NPCTargetAIType{
		get{return _NPCTargetAIType;}
		set{_NPCTargetAIType = value;}
	}

	/// <summary>
	/// The property is spelled RunMAxSpeed while its field is _RunMaxSpeed, so a search for
	/// RunMaxSpeed finds only the field.
	/// </summary>
	public float RunMAxSpeed{
		get{return _RunMaxSpeed;}
		set{_RunMaxSpeed = value;}
	}

	public float RunAccele{
		get{return _RunAccele;}
		set{_RunAccele = value;}
	}

	public float NPCRunAccele{
		get{return _NPCRunAccele;}
		set{_NPCRunAccele = value;}
	}

	public float RunSpeedDown{
		get{return _RunSpeedDown;}
		set{_RunSpeedDown = value;}
	}

	public float NPCRunSpeedDown{
		get{return _NPCRunSpeedDown;}
		set{_NPCRunSpeedDown = value;}
	}

	public float JumpSpeedDownRate{
		get{return _JumpSpeedDownRate;}
		set{_JumpSpeedDownRate = value;}
	}

	public float NPCStaminaRate{
		get{return _NPCStaminaRate;}
		set{_NPCStaminaRate = value;}
	}

	public float NPCStaminaRecovery{
		get{return _NPCStaminaRecovery;}
		set{_NPCStaminaRecovery = value;}
	}

	public float StartWaitMin{
		get{return _StartWaitMin;}
		set{_StartWaitMin = value;}
	}

	public float StartWaitMax{
		get{return _StartWaitMax;}
		set{_StartWaitMax = value;}
	}

	public int ParameterAccele{
		get{return _ParameterAccele;}
		set{_ParameterAccele = value;}
	}

	public int ParameterSpeed{
		get{return _ParameterSpeed;}
		set{_ParameterSpeed = value;}
	}

	public int ParameterReflection{
		get{return _ParameterReflection;}
		set{_ParameterReflection = value;}
	}

	public int ReleaseStatus{
		get{return _ReleaseStatus;}
		set{_ReleaseStatus = value;}
	}

	public int ReleaseLv{
		get{return _ReleaseLv;}
		set{_ReleaseLv = value;}
	}
}
