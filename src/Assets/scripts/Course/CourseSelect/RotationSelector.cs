/*
 * Drives the course-selection panel, which is built from several RotationGUI carousels. Open and
 * Close show or hide one carousel together with the back, enter and title objects. StageOpen takes
 * the carousel active in the hierarchy and either starts its stage or, if the stage is still
 * locked, starts a rewarded ad. On the locked path the carousel is kept in confirmStackGUI and
 * Game.RewardShowID is set. When Game later reports RewardSuccessID as Stage, Update shows the
 * next-level window for that carousel and locks input until CloseCupOpenWindow releases it. The
 * shared RotationGuiLock set here is what RotationPressIcon checks before acting.
 */
using UnityEngine;

public class RotationSelector : MonoBehaviour
{
	[SerializeField]
	private RotationGUI[] rotationGUI;

	[SerializeField]
	private GameObject[] transitionObject;

	[SerializeField]
	private GameObject backButton;

	[SerializeField]
	private GameObject enterButton;

	[SerializeField]
	private string[] callMessage;

	[SerializeField]
	private GameObject confirmGUI;

	/// <summary>
	/// Update activates the child found by the name NextCupOpenWindow, while StageOpen and
	/// CloseCupOpenWindow use this field. Both must refer to the same object, or the window never
	/// closes and never blocks input.
	/// </summary>
	[SerializeField]
	private GameObject NextCupOpenWindow;

	/// <summary>
	/// Set only on StageOpen()'s locked path. Update's reward branch and CloseCupOpenWindow both
	/// dereference it, so StageOpen() must have taken that path first.
	/// </summary>
	RotationGUI confirmStackGUI;

	[SerializeField]
	private GameObject Title;

	private void Start()
	{
		// Clears the shared lock so that carousel presses are accepted as soon as this screen
		// starts.
		Singleton<Game>.Instance.RotationGuiLock = false;
	}

	private void Update()
	{
		// Polled every frame. Resetting RewardSuccessID to No at once makes the window open a
		// single time per successful reward.
		if (Singleton<Game>.Instance.RewardSuccessID == Game.rewardShowID.Stage)
		{
			Singleton<Game>.Instance.RewardSuccessID = Game.rewardShowID.No;
			this.transform.Find("NextCupOpenWindow").gameObject.SetActive(true);

			tk2dSprite numberSprite = this.transform.Find("NextCupOpenWindow/NextLv/Stage_Num").gameObject.GetComponent("tk2dSprite") as tk2dSprite;
			// Sprite names use two-digit zero padding: mission 3 gives thum_lv_03 for the stage
			// image and num_d_04 for the next level number.
			numberSprite.spriteId = numberSprite.GetSpriteIdByName("thum_lv_" + confirmStackGUI.GetMissionNum().ToString("D2"));

			numberSprite = this.transform.Find("NextCupOpenWindow/NextLv/Lv_Num").gameObject.GetComponent("tk2dSprite") as tk2dSprite;
			numberSprite.spriteId = numberSprite.GetSpriteIdByName("num_d_" + (confirmStackGUI.GetMissionNum() + 1).ToString("D2"));
				
			// Both locks stay on until the window's OK button calls CloseCupOpenWindow.
			confirmStackGUI.IsLockInput = true;
			Singleton<Game>.Instance.RotationGuiLock = true;

			tk2dSprite titleSprite = this.transform.Find("NextCupOpenWindow/Title").gameObject.GetComponent("tk2dSprite") as tk2dSprite;
			string spriteTitle = string.Empty;
			// Any system language other than Japanese selects the _en sprite.
			if (Application.systemLanguage != SystemLanguage.Japanese)
			{
				spriteTitle = "window_title_next_level_en";
			}
			else
			{
				spriteTitle = "window_title_next_level";
			}
			titleSprite.spriteId = titleSprite.GetSpriteIdByName(spriteTitle);

			tk2dSprite textSprite = this.transform.Find("NextCupOpenWindow/Text").gameObject.GetComponent("tk2dSprite") as tk2dSprite;
			string spriteText = string.Empty;
			if (Application.systemLanguage != SystemLanguage.Japanese)
			{
				spriteText = "unlock_nextlevel_en";
			}
			else
			{
				spriteText = "unlock_nextlevel";
			}
			textSprite.spriteId = textSprite.GetSpriteIdByName(spriteText);

			Singleton<SoundManager>.Instance.PlaySE("SE_bonus");
		}
	}

	/// <summary>
	/// アクティブになっているGUIを返却し そのGUIに対応するステージの番号を返します
	/// </summary>
	private void DecisionRotationGui(out int selectNum, out RotationGUI selectGui)
	{
		// Starting from -1 and null lets callers detect that no carousel was active.
		selectGui = null;
		selectNum = -1;

		if (rotationGUI.Length == 0)
		{			
			Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.DecisionRotationGui(out int selectNum, out RotationGUI selectGui),Target:rotationGUI,Array is 0" : "RotationSelector.DecisionRotationGui(out int selectNum, out RotationGUI selectGui),対象:rotationGUI,配列が0です");
			return;
		}

		
		// The whole array is scanned, so if several carousels are active the last one wins. A null
		// entry ends the scan early but keeps any result already found.
		foreach (RotationGUI gui in rotationGUI)
		{
			if (gui == null)
			{
				Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.DecisionRotationGui(out int selectNum, out RotationGUI selectGui),Target:rotationGUI,of something, the state of containing nothing inside" : "RotationSelector.DecisionRotationGui(out int selectNum, out RotationGUI selectGui),対象:rotationGUI,中身がありません");
				return;
			}
			if (gui.gameObject.activeInHierarchy == true)
			{
				selectGui = gui;
				selectNum = gui.GetMissionNum();
			}
		}
	}

	public void Open()
	{
		// The whole array is validated before use, so a null in any slot blocks opening even entry
		// 0.
		if (rotationGUI.Length == 0)
		{
			Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.Open(),Target:rotationGUI,Array is 0" : "RotationSelector.Open(),対象:rotationGUI,配列が0です");
			return;
		}
		foreach (RotationGUI gui in rotationGUI)
		{
			if (gui == null)
			{
				Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.Open(),Target:rotationGUI,of something, the state of containing nothing inside" : "RotationSelector.Open(),対象:rotationGUI,中身がありません");
				return;
			}
		}
		rotationGUI[0].openFlag = true;
		rotationGUI[0].gameObject.SetActive(true);
		backButton.SetActive(true);
		Title.SetActive(true);
		enterButton.SetActive(true);
	}

	public void Open(int num)
	{
		if (rotationGUI.Length == 0)
		{
			Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.Open(int num),Target:rotationGUI,Array is 0" : "RotationSelector.Open(int num),対象:rotationGUI,配列が0です");
			return;
		}
		foreach (RotationGUI gui in this.rotationGUI)
		{
			if (gui == null)
			{
				Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.Open(int num),Target:rotationGUI,of something, the state of containing nothing inside" : "RotationSelector.Open(int num),対象:rotationGUI,中身がありません");
				return;
			}
		}
		// num is not range-checked and must be a valid index into rotationGUI.
		rotationGUI[num].openFlag = true;
		rotationGUI[num].gameObject.SetActive(true);
		backButton.SetActive(true);
		Title.SetActive(true);
		enterButton.SetActive(true);
	}

	public void Close()
	{
		if (rotationGUI.Length == 0)
		{
			Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.Close(),Target:rotationGUI,Array is 0" : "RotationSelector.Close(),対象:rotationGUI,配列が0です");
			return;
		}
		foreach (RotationGUI gui in rotationGUI)
		{
			if (gui == null)
			{
				Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.Close(),Target:rotationGUI,of something, the state of containing nothing inside" : "RotationSelector.Close(),対象:rotationGUI,中身がありません");
				return;
			}
		}

		// Only entry 0 is hidden; other carousels keep their current active state.
		rotationGUI[0].gameObject.SetActive(false);
		backButton.SetActive(false);
		Title.SetActive(false);
		enterButton.SetActive(false);
	}

	public void Close(int num)
	{
		if (rotationGUI.Length == 0)
		{
			Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.Close(int num),Target:rotationGUI,Array is 0" : "RotationSelector.Close(int num),対象:rotationGUI,配列が0です");
			return;
		}
		foreach (RotationGUI gui in this.rotationGUI)
		{
			if (gui == null)
			{
				Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.Close(int num),Target:rotationGUI,of something, the state of containing nothing inside" : "RotationSelector.Close(int num),対象:rotationGUI,中身がありません");
				return;
			}
		}
		// As with Open(int), num must be a valid index; only that one carousel is hidden.
		rotationGUI[num].gameObject.SetActive(false);
		backButton.SetActive(false);
		Title.SetActive(false);
		enterButton.SetActive(false);
	}

	public void StageOpen()
	{
		// CupOpen開始の場合は入力受け付けない
		if (NextCupOpenWindow.activeSelf) return;
		// The two checks below catch the two failure modes of DecisionRotationGui: nothing active,
		// or a null entry hit before any match.
		int selectNum = -1;
		RotationGUI rotGui;
		DecisionRotationGui(out selectNum, out rotGui);
		if (selectNum == -1)
		{
			Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.StageOpen(),Target:selectNum,of something, the state of containing nothing inside" : "RotationSelector.StageOpen(),対象:selectNum,存在しない番号です");
			return;
		}
		if (rotGui == null)
		{
			Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.StageOpen(),Target:transitionObject or callMessage,of something, the state of containing nothing inside" : "RotationSelector.StageOpen(),対象:selectNum,中身がありません");
			return;
		}

		// The unlock check always uses the Standard cup. A locked stage starts the rewarded ad
		// instead of the stage, after storing the selected cup type and mission in Game and
		// marking RewardShowID as Stage so that Update can react when the reward succeeds.
		if ( Singleton<Game>.Instance.GetStageUnlockFlg(Mission.CupType.Standard , rotGui.GetMissionNum()) == false )
		{
			confirmStackGUI = rotGui;
			confirmGUI.SetActive(false);

			// ステージに入る操作するのをリセット処理
			confirmStackGUI.IsLockInput = false;
			confirmStackGUI.EnableTargetButton();
			Debug.Log("ad reward start");
			Singleton<Game>.Instance.SetMissionInfo(Singleton<Game>.Instance.SelectCupType, rotGui.GetMissionNum());
			Singleton<Game>.Instance.RewardShowID = Game.rewardShowID.Stage;
			AdmobRewardManager.Instance.Show();
			GoogleAnalyticsV3.instance.LogEvent("RewardStart", "ReleaseStage", null, 0L);
			return;
		}
		else
		{
			// For an unlocked stage, transitionObject[0] is activated before it receives
			// callMessage[0] with the mission number. The carousel is hidden only after a
			// successful send.
			if (transitionObject.Length != 0 && callMessage.Length != 0)
			{
				if (transitionObject[0] != null && callMessage[0] != null)
				{
					transitionObject[0].SetActive(true);
					transitionObject[0].SendMessage(callMessage[0], selectNum);
				}
				else
				{
					Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.StageOpen(),Target:transitionObject or callMessage,of something, the state of containing nothing inside" : "RotationSelector.StageOpen(),対象:transitionObject及びcallMessage,中身がありません");
					return;
				}
			}
			else
			{
				Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.StageOpen(),Target:transitionObject or callMessage,of something,Array is 0" : "RotationSelector.StageOpen(),対象:transitionObject及びcallMessage,配列が0です");
				return;
			}
			rotGui.gameObject.SetActive(false);
		}

		// Reached only on the unlocked path, because the locked path returns early and leaves the
		// buttons visible.
		backButton.SetActive(false);
		Title.SetActive(false);
		enterButton.SetActive(false);
	}

	/// <summary>
	/// リワードカップオープンウインドに配置されてるOKボタンの機能
	/// </summary>
	public void CloseCupOpenWindow()
	{
		// Undoes both locks that Update set when it opened the window.
		confirmStackGUI.IsLockInput = false;
		Singleton<Game>.Instance.RotationGuiLock = false;
		NextCupOpenWindow.SetActive(false);
	}

	/// <summary>
	/// Unlike StageOpen(), this skips the open-window and unlock checks, and it sends
	/// callMessage[num] to transitionObject[num] without activating it. Only the array lengths are
	/// checked, so num must be valid for both arrays.
	/// </summary>
	public void StageOpen(int num)
	{
		int selectNum = -1;
		RotationGUI rotGui;
		DecisionRotationGui(out selectNum, out rotGui);
		if (selectNum == -1)
		{
			Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.StageOpen(int num),Target:selectNum,the state of containing nothing inside" : "RotationSelector.StageOpen(int num),対象:selectNum,存在しない番号です");
			return;
		}
		if (rotGui == null)
		{
			Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.StageOpen(int num),Target:transitionObject or callMessage,of something, the state of containing nothing inside" : "RotationSelector.StageOpen(int num),対象:selectNum,中身がありません");
			return;
		}
		if (transitionObject.Length != 0 && callMessage.Length != 0)
		{
			if (transitionObject[num] != null && callMessage[num] != null)
			{
				transitionObject[num].transform.SendMessage(callMessage[num], selectNum);
			}
			else
			{
				Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.StageOpen(int num),Target:transitionObject or callMessage,of something, the state of containing nothing inside" : "RotationSelector.StageOpen(int num),対象:transitionObject及びcallMessage,中身がありません");
				return;
			}
		}
		else
		{
			Debug.LogError(Application.systemLanguage != SystemLanguage.Japanese ? "RotationSelector.StageOpen(int num)Target:transitionObject or callMessage,of something,Array is 0" : "RotationSelector.StageOpen(int num),対象:transitionObject及びcallMessage,配列が0です" );
			return;
		}

		rotGui.gameObject.SetActive(false);
		backButton.SetActive(false);
		Title.SetActive(false);
		enterButton.SetActive(false);
	}

}
