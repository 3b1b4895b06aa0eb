/*
 * Lets the player step through the character slots, starting from the saved choice. Each step
 * shows the character's name sprite, plus a lock icon or the decide button depending on whether it
 * is unlocked. Deciding saves the choice and rebuilds the menu character.
 */
using UnityEngine;

//====================================
//	キャラクター選択画面
//====================================
public class CharaSelect : MonoBehaviour
{
	[SerializeField]
	private BeachMenuManager menuManager;
	[SerializeField]
	private tk2dSprite charaName;
	[SerializeField]
	private GameObject lockIcon;
	[SerializeField]
	private GameObject decideButton;

	private const int CharaMaxNum = 16;

	private int mSelectChara;

	public void OpenCharaSelect()
	{
		mSelectChara = Singleton<Game>.Instance.IsUseCharaType;
		UpdateSelect();
	}

	private void NextChara()
	{
		// The selection wraps forward, so slot 15 + 1 becomes 0.
		mSelectChara = (mSelectChara + 1) % CharaMaxNum;
		UpdateSelect();
	}

	private void PrevChara()
	{
		// Adding CharaMaxNum keeps the left side non-negative, because C# % keeps the sign; for
		// example, 0 steps back to (0 + 15) % 16 = 15 instead of -1.
		mSelectChara = (mSelectChara + CharaMaxNum - 1) % CharaMaxNum;
		UpdateSelect();
	}

	// 選択中のキャラの名前と、開放されていなければ鍵を出す
	private void UpdateSelect()
	{
		// For example, slot 7 gives "name_chara_07", or "name_chara_07_en" when the system
		// language is not Japanese.
		string spriteName = "name_chara_" + mSelectChara.ToString("D2");
		if (Application.systemLanguage != SystemLanguage.Japanese)
		{
			spriteName += "_en";
		}
		charaName.SetSprite(spriteName);

		bool open = Singleton<Game>.Instance.GetCharaUseOpen((Player2.ModelNum)mSelectChara);
		lockIcon.SetActive(!open);
		decideButton.SetActive(open);
	}

	// 決定 : 開放済みのキャラだけ使える
	private void DecideChara()
	{
		if (!Singleton<Game>.Instance.GetCharaUseOpen((Player2.ModelNum)mSelectChara))
		{
			return;
		}

		// Deciding the character that is already in use skips the save and rebuild and only closes
		// the screen.
		if (mSelectChara != Singleton<Game>.Instance.IsUseCharaType)
		{
			Singleton<Game>.Instance.IsUseCharaType = mSelectChara;
			Singleton<Game>.Instance.Save();

			// メニューのキャラを作り直す
			Singleton<CharacterModelManager>.Instance.ResetData();
			Singleton<CharacterModelManager>.Instance.MenuCamera = true;
			Singleton<Game>.Instance.GameLoadCharaType = (Player2.CharaType)mSelectChara;
			Singleton<CharacterModelManager>.Instance.GetCharaModel((Player2.ModelNum)mSelectChara, Vector3.zero, 0);
			Singleton<CharacterModelManager>.Instance.GetCharaData(Player2.PLAYER_INDEX).ChangeFace(Player2.FaceType.Happy);
		}

		menuManager.CloseCharSelect();
	}
}
