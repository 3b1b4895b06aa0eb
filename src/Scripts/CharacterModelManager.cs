/*
 * Spawns character models from sixteen inspector prefabs, keeps up to 16 registered Player2
 * characters in slot order, and forwards per-slot commands (visibility, facing, state, animation,
 * NPC targets) to them. Spawning and registering are separate steps: GetCharaModel only
 * instantiates, while SetCharaData assigns the next slot and returns its index, which every other
 * method takes. MenuCamera and GameCamera must be set before the player slot is registered for its
 * cameras to follow them. ResetData destroys registered characters and clears the count and camera
 * flags; the scene light is rotated relative to its angle captured in Awake.
 */
using UnityEngine;

public class CharacterModelManager : Singleton<CharacterModelManager> {

	[SerializeField]
	private GameObject charaModel00;
	[SerializeField]
	private GameObject charaModel01;
	[SerializeField]
	private GameObject charaModel02;
	[SerializeField]
	private GameObject charaModel03;
	[SerializeField]
	private GameObject charaModel04;
	[SerializeField]
	private GameObject charaModel05;
	[SerializeField]
	private GameObject charaModel06;
	[SerializeField]
	private GameObject charaModel07;
	[SerializeField]
	private GameObject charaModel08;
	[SerializeField]
	private GameObject charaModel09;
	[SerializeField]
	private GameObject charaModel10;
	[SerializeField]
	private GameObject charaModel11;
	[SerializeField]
	private GameObject charaModel12;
	[SerializeField]
	private GameObject charaModel13;
	[SerializeField]
	private GameObject charaModel14;
	[SerializeField]
	private GameObject charaModel15;
	/// <summary>
	/// Capacity matches the sixteen prefab fields; filled slots are 0 to charaNowNum - 1.
	/// </summary>
	const int charaMaxNum = 16;
	protected Player2[] charaData = new Player2[charaMaxNum];
	/// <summary>
	/// Both the number of registered characters and the next free slot.
	/// </summary>
	int charaNowNum = 0;

	[SerializeField]
	private GameObject lightObj;
	/// <summary>
	/// Captured once, so AddLightAngle offsets from this base and repeated calls do not accumulate.
	/// </summary>
	Vector3 lightDefAngle;

	/// <summary>
	/// Read only when a character is registered, so changing them later does not touch already
	/// registered cameras.
	/// </summary>
	bool menuCamera = false;
	bool gameCamera = false;

	void Awake () {
		// Requires lightObj to be assigned in the inspector.
		lightDefAngle = lightObj.transform.localEulerAngles;
	}

	void Start () {
		
	}

	void Update () {

	}

	public void ResetData(){
		// Array entries stay in place but become unused once the count is zeroed; later
		// SetCharaData calls overwrite them.
		for(int i = 0;i < charaNowNum;i++) {
			Destroy(charaData[i].gameObject);
		}
		charaNowNum = 0;
		menuCamera = false;
		gameCamera = false;
	}

	public void GetCharaModel(Player2.ModelNum modelNum, Vector3 pos, float angle) {

		// The count only rises in SetCharaData, so this checks registered characters, not
		// instances spawned here.
		if(charaNowNum >= charaMaxNum) {
			return;
		}

		switch(modelNum) {
			case Player2.ModelNum.Model00:
				// Yaw-only rotation: angle is degrees about Y, e.g. 90 turns the model's forward
				// to world +X.
				Instantiate(charaModel00, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model01:
				Instantiate(charaModel01, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model02:
				Instantiate(charaModel02, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model03:
				Instantiate(charaModel03, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model04:
				Instantiate(charaModel04, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model05:
				Instantiate(charaModel05, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model06:
				Instantiate(charaModel06, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model07:
				Instantiate(charaModel07, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model08:
				Instantiate(charaModel08, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model09:
				Instantiate(charaModel09, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model10:
				Instantiate(charaModel10, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model11:
				Instantiate(charaModel11, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model12:
				Instantiate(charaModel12, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model13:
				Instantiate(charaModel13, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model14:
				Instantiate(charaModel14, pos, Quaternion.Euler(0, angle, 0));
				break;
			case Player2.ModelNum.Model15:
				Instantiate(charaModel15, pos, Quaternion.Euler(0, angle, 0));
				break;
			// Any value outside Model00 to Model15 falls back to the first prefab.
			default:
				Instantiate(charaModel00, pos, Quaternion.Euler(0, angle, 0));
				break;
		}
	}

	public bool MenuCamera {
		get {
			return menuCamera;
		}
		set {
			menuCamera = value;
		}
	}
	public bool GameCamera {
		get {
			return gameCamera;
		}
		set {
			gameCamera = value;
		}
	}

	/// <summary>
	/// Stores the character in the next slot and parents it under this manager; e.g. the third
	/// registration returns 2.
	/// </summary>
	public int SetCharaData(Player2 chara) {
		charaData[charaNowNum] = chara;
		charaData[charaNowNum].transform.parent = this.transform;

		// Each character must have children named PlayerMenuCamera and PlayerGameCamera; both are
		// turned off first so only the player slot can end up with an active camera.
		charaData[charaNowNum].transform.Find("PlayerMenuCamera").gameObject.SetActive(false);
		charaData[charaNowNum].transform.Find("PlayerGameCamera").gameObject.SetActive(false);
		// The player is identified by slot number, so its cameras depend on registration order.
		if(charaNowNum == Player2.PLAYER_INDEX) {
			charaData[charaNowNum].transform.Find("PlayerMenuCamera").gameObject.SetActive(menuCamera);
			charaData[charaNowNum].transform.Find("PlayerGameCamera").gameObject.SetActive(gameCamera);
		}

		int index = charaNowNum;
		charaNowNum++;

		return index;
	}

	/// <summary>
	/// GetCharaData, GetCharaPos, Run and the other methods without a range check expect an index
	/// already returned by SetCharaData.
	/// </summary>
	public Player2 GetCharaData(int index) {
		return charaData[index];
	}

	public void SetActive(int index, bool active) {
		if(index >= charaNowNum || index < 0) {
			return;
		}
		charaData[index].transform.gameObject.SetActive(active);
	}
	public void SetAllActive(bool active) {
		for(int i = 0;i < charaNowNum;i++) {
			charaData[i].transform.gameObject.SetActive(active);
		}
	}

	public void SetCameraActive(int index, string child, bool active) {
		charaData[index].transform.Find(child).gameObject.SetActive(active);
	}

	public Vector3 GetCharaPos(int index) {
		// Local position is relative to this manager, since registration reparents the character.
		return charaData[index].transform.localPosition;
	}


	public void Run(int index, float speed) {
		charaData[index].Accele(speed);
	}

	public void SetAngle(int index, float angle) {
		if(index >= charaNowNum || index < 0) {
			return;
		}
		// Both the current and the new angle get the same value, unlike AddAngle, which sets only
		// the new angle.
		charaData[index].SetAngle(angle);
		charaData[index].SetNewAngle(angle);
	}
	public void SetAllAngle(float angle) {
		for(int i = 0;i < charaNowNum;i++) {
			charaData[i].SetAngle(angle);
			charaData[i].SetNewAngle(angle);
		}
	}
	public void AddAngle(int index, float angle) {
		if(index >= charaNowNum || index < 0) {
			return;
		}

		// The player slot goes through SetNewAnglePlayer; AddAllAngle below uses SetNewAngle for
		// every slot, the player included.
		if(index != Player2.PLAYER_INDEX) {
			charaData[index].SetNewAngle(angle);
		} else {
			charaData[index].SetNewAnglePlayer(angle);
		}
	}
	public void AddAllAngle(float angle) {
		for(int i = 0;i < charaNowNum;i++) {
			charaData[i].SetNewAngle(angle);
		}
	}

	public void JumpStart(int index) {
		charaData[index].JumpStart();
	}

	public void JumpCatchCheck(int index) {
		charaData[index].JumpCatchCheck();
	}
	public void RunningCatchCheck(int index) {
		charaData[index].RunningCatchCheck();
	}

	public void ChangeState(int index, Player2.PlayerState state) {
		if(index >= charaNowNum || index < 0) {
			return;
		}
		charaData[index].ChangeState(state);
	}

	public void SetAnimtorSpeed(int index, float speed) {
		if(index >= charaNowNum || index < 0) {
			return;
		}
		charaData[index].SetAnimatorSpeed(speed);
	}
	public void AddAnimtorSpeed(int index, float add) {
		if(index >= charaNowNum || index < 0) {
			return;
		}
		charaData[index].AddAnimtorSpeed(add);
	}

	public Player2.PlayerState GetNowState(int index) {
		return charaData[index].NowState;
	}

	public void SetMotion(string play) {
		for(int i = 0;i < charaNowNum;i++) {
			charaData[i].SetMotion(play);
		}
	}
	public void SetMotion(int index, string play) {
		charaData[index].SetMotion(play);
	}

	public void AddLightAngle(float angleY) {
		Vector3 newAngle = lightDefAngle;
		newAngle.y += angleY;
		// A Slerp factor of 1 returns the target, so the light snaps; e.g. base Y 30 and angleY 15
		// give Y 45 whatever the earlier calls.
		lightObj.transform.rotation = Quaternion.Slerp(lightObj.transform.rotation, Quaternion.Euler(newAngle), 1);
	}
	public void ResetLightAngle() {
		lightObj.transform.rotation = Quaternion.Slerp(lightObj.transform.rotation, Quaternion.Euler(lightDefAngle), 1);
	}

	public void NPCSetTargetFlag(int index, int flag) {
		if(index >= charaNowNum || index < 0) {
			return;
		}

		// Compared before overwriting, so the dash start is reset only when the target flag
		// changes; repeating the same flag keeps the current dash start.
		bool isChangeTarger = false;
		if(charaData[index].TargetFlagNum != flag) {
			isChangeTarger = true;
		}

		charaData[index].TargetFlagNum = flag;
		// Needs the FlagManager singleton to exist and know this flag number.
		charaData[index].NPCTargetPos = Singleton<FlagManager>.Instance.GetFlagPos(flag);
		charaData[index].LookFlag = true;
		if(isChangeTarger) {
			NPCSetDushStartPos(index);
		}
	}
	public void NPCSetTargetPoint(int index, int point) {
		if(index >= charaNowNum || index < 0) {
			return;
		}
		// A flag number of -1 marks that the NPC targets a candidate point rather than a flag, so
		// it does not look at a flag.
		charaData[index].TargetFlagNum = -1;
		charaData[index].TargetPointNum = point;
		charaData[index].NPCTargetPos = Singleton<FlagManager>.Instance.GetCandidatePos(point);
		charaData[index].LookFlag = false;
	}
	public void NPCSetTargetMovePoint(int index, Vector3 Target) {
		if(index >= charaNowNum || index < 0) {
			return;
		}
		charaData[index].TargetFlagNum = -1;
		// Both numbers at -1 mark a free position target with neither flag nor candidate point.
		charaData[index].TargetPointNum = -1;
		charaData[index].NPCTargetPos = Target;
		charaData[index].LookFlag = false;
	}
	public bool NPCGetTargetMovePoint(int index) {

		return charaData[index].FindMovePoint;
	}

	public void NPCSetDushStartPos(int index) {
		if(index >= charaNowNum || index < 0) {
			return;
		}
		charaData[index].NPCSetDushStartPos();
	}

	public int NPCGetTargetFlag(int index) {
		return charaData[index].TargetFlagNum;
	}
	public bool NPCGetCatchFlagSuccess(int index) {
		return charaData[index].FlagCatchSuccess;
	}

	/// <summary>
	/// Valid slot indices are 0 to CharaNowNum - 1.
	/// </summary>
	public int CharaNowNum {
		get {
			return charaNowNum;
		}
	}
}
