using UnityEngine;

public class TitleGUIManager : MonoBehaviour
{
	[SerializeField]
	private GameObject tutorialWindow;

	[SerializeField]
	private GameObject gameStartButton;

	[SerializeField]
	private GameObject TouchScreen;

	[System.NonSerialized]
	public GameObject PrivacyPolicyGUI;


	void Awake()
	{
		if (Singleton<Game>.Instance.IsUpgrade == false)
		{
#if UNITY_ANDROID
			MarketBillingManager.Instance.Delegate = Singleton<AdmobAllManager>.Instance.UpgradeAdmobDelegate;
			MarketBillingManager.Instance.IABSetUp();
			MarketBillingManager.Instance.OptionStart(this.gameObject, "TouchUpgrade", "SuccessUpgrade");
#endif
		}
	}

	void Start()
	{
	}

	private void TouchGameStart()
	{
		transform.Find("GameStartButton").gameObject.SetActive(false);
		if (Singleton<Game>.Instance.IsTutorialPlayed == false)
		{
			transform.Find("Tutorial").gameObject.SetActive(true);
		}
		else
		{
			if (Singleton<Game>.Instance.IsUpgrade == false)
			{
				Singleton<AdmobAllManager>.Instance.NextFadeDispAdmobInterstitia();
			}

			Singleton<Game>.Instance.LoadNextScene("BeachMenu");
		}
	}

	private void TouchTutorial()
	{
		transform.Find("Tutorial").gameObject.SetActive(false);

		Singleton<AdmobAllManager>.Instance.ReferenceInstall();

		Singleton<Game>.Instance.LoadNextScene("BeachMenu");
	}

	private void OpenTutorial()
	{
		tutorialWindow.SetActive(true);
	}

	private void CloseTutorial()
	{
		tutorialWindow.SetActive(false);
		gameStartButton.SetActive(false);

		Singleton<Game>.Instance.LoadNextScene("BeachMenu");
	}

	void Update()
	{
		if (this.PrivacyPolicyGUI.activeInHierarchy == true)
		{
			TouchScreen.SetActive(false);
		}
		else
		{
			TouchScreen.SetActive(true);
		}
	}

}
