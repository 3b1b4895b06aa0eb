using UnityEngine;

//====================================
//	広告マネージャーの窓口
//====================================
public class AdmobAllManager : Singleton<AdmobAllManager>
{
	public int mInterstitialCounter;

	// 次のフェードでインタースティシャルを表示する
	public bool IsNextFadeInterstitial;

	private bool isBannerFlag;

	public bool IsBannerFlag
	{
		get { return isBannerFlag; }
	}

	void Awake()
	{
		if (Instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
	}

	public void ReferenceInstall()
	{
		AdMobManager.instance.ReferenceInstall();
		AdmobRectangleManager.Instance.ReferenceInstall();
	}

	public void AdMobBannerShow(bool flag)
	{
		isBannerFlag = flag;
		if (flag)
		{
			AdMobManager.instance.show();
		}
		else
		{
			AdMobManager.instance.hide();
		}
	}

	public void AdMobBannerShowNomal(bool flag)
	{
		if (flag)
		{
			AdMobManager.instance.show();
		}
		else
		{
			AdMobManager.instance.hideNormal();
		}
	}

	public void AdmobInterstitialShow()
	{
		AdMobInterstitialManager.Instance.show();
	}

	public bool IsShowingAdmobInterstitia()
	{
		return AdMobInterstitialManager.Instance.Showing;
	}

	public void NextFadeDispAdmobInterstitia()
	{
		IsNextFadeInterstitial = true;
	}

	public void AdmobSetUpgrade()
	{
		AdMobManager.instance.SetUpgrade(true);
	}

	// 課金成功時
	public void UpgradeAdmobDelegate()
	{
		Singleton<Game>.Instance.IsUpgrade = true;
		AdmobSetUpgrade();
		Singleton<Game>.Instance.Save();
	}
}
