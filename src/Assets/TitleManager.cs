/*
 * Sets up the title screen. Start plays menu music and an ocean sound, hides the tutorial and,
 * depending on the player's first-start-up flag, shows either the privacy policy GUI or the touch
 * screen and start button. Starting the game opens the tutorial or loads nextSceneName, and
 * finishing the tutorial sets up the shared ad reference before loading it.
 */
using UnityEngine;

public class TitleManager : MonoBehaviour {

    [SerializeField]
    private string nextSceneName = "BeachMenu";
    [SerializeField]
    private GameObject tutorialWindow;
    [SerializeField]
    private GameObject gameStartButton;
    [SerializeField]
    private GameObject TouchScreen;

    [SerializeField, Header("プライバシーポリシーのGUI")]
    private GameObject PrivacyPolicyGUI;

    private GameObject touchSprite;

    void Start () {

        // BGM
        Singleton<SoundManager>.Instance.PlayBGM("BGM_Menu", SoundManager.BGMType.Primary);
        Singleton<SoundManager>.Instance.PlaySE("SE_Ocean", SoundManager.BGMType.Primary);

        this.transform.Find("Tutorial").gameObject.SetActive(false);

        // A false PlayerData flag shows the privacy policy and hides both start controls.
        if (!Singleton<Game>.Instance.PlayerData.IsFirstStartUp)
        {

            this.PrivacyPolicyGUI.SetActive(true);
            TouchScreen.gameObject.SetActive(false);
            gameStartButton.gameObject.SetActive(false);
        }
        else
        {
            TouchScreen.gameObject.SetActive(true);
            gameStartButton.gameObject.SetActive(true);
        }

    }

    private void TouchGameStart(){
        this.transform.Find("GameStartButton").gameObject.SetActive(false);
        // This reads Game's own IsFirstStartUp, not the PlayerData flag checked in Start; false
        // shows the tutorial.
        if (!Singleton<Game>.Instance.IsFirstStartUp)
        {
            this.transform.Find("Tutorial").gameObject.SetActive(true);
            TouchScreen.gameObject.SetActive(false);
        }
        else
        {
            Singleton<Game>.Instance.LoadNextScene(nextSceneName);
        }
    }

    //チュートリアル
    private void TouchTutorial()
    {
        Singleton<AdmobAllManager>.Instance.ReferenceInstall();
        Singleton<Game>.Instance.LoadNextScene(nextSceneName);

    }
}
