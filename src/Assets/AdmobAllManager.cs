/*
 * Singleton front for the ads. It keeps one copy across scene loads and sets up the banners at
 * start unless the game is upgraded. It shows or hides the banner and alternates full-screen ads
 * with rectangle banners. On a purchase it marks Game upgraded, tells the banner manager and
 * saves.
 */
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
		// A second copy destroys its own object, so only the first survives loads.
		if (Instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
	}

	// 起動時にバナーを用意する (課金済みなら出さない)
	void Start()
	{
		if (!Singleton<Game>.Instance.IsUpgrade)
		{
			ReferenceInstall();
		}
	}

	public void ReferenceInstall()
	{
		AdMobManager.instance.ReferenceInstall();
		AdmobRectangleManager.Instance.ReferenceInstall();
	}

	public void AdMobBannerShow(bool flag)
	{
		// isBannerFlag records only requests made here; AdMobBannerShowNomal does not change it.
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

	// 全画面広告の次はクールタイムのレクタングルバナー (出せない時はレクタングル側が自社広告を出し、カウンターを1にする)
	public void AdmobInterstitialShow()
	{
		// Calls alternate: counter 0 shows the interstitial and sets 1, the next call shows the
		// rectangle and resets 0.
		if (mInterstitialCounter == 0)
		{
			mInterstitialCounter = 1;
			AdMobInterstitialManager.Instance.show();
		}
		else
		{
			mInterstitialCounter = 0;
			AdmobRectangleManager.Instance.show();
		}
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
