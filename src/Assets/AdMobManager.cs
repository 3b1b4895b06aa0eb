/*
 * Manages one persistent banner setup that pairs a Google Mobile Ads banner with an Amazon
 * floating banner. The first instance survives scene loads and registers an Amazon load-failure
 * listener. install, reached on Android through requestBanner or ReferenceInstall, loads a hidden
 * AdMob banner and then creates the Amazon banner. show prefers the Amazon banner and recreates it
 * each time; if a floating ad fails to load, AdFailedToLoad closes it and reveals the AdMob
 * banner. SetUpgrade's flag stops install and show, and isShawFlag records whether show or hide
 * ran last.
 */
using UnityEngine;
using System.Collections.Generic;
#pragma warning disable 0219

public class AdMobManager : MonoBehaviour
{
    public enum Position
    {
        TOP = 0,
        BOTTOM = 1,
        TOP_LEFT = 2,
        TOP_RIGHT = 3,
        BOTTOM_LEFT = 4,
        BOTTOM_RIGHT = 5
    }

    private static AdMobManager mInstance = null;

    // パブリッシャーID(iPhone)
    [SerializeField]
    private string iPhoneAdmobID;

    // パブリッシャーID(iPad)
    [SerializeField]
    private string iPadAdmobID;

    // パブリッシャーID(Android)
    [SerializeField]
    private string androidAdmobID;

    // 広告位置
    [SerializeField]
    private GoogleMobileAds.Api.AdPosition position;

    // admobのテストデバイスID(iOS)ARRAY形式
    [SerializeField]
    private string[] iosTestDeviceIDs;

    // admobのテストデバイスID(Android)ARRAY形式
    [SerializeField]
    private string[] androidTestDeviceIDs;

    /// <summary>
    /// 課金状態
    /// </summary>
    private bool isUpgrade;

    /// <summary>
    /// Set true by show and false by hide; hideNormal hides the ads without touching it.
    /// NonSerialized keeps it out of the inspector and scene data.
    /// </summary>
    [System.NonSerialized]
    public bool isShawFlag;

    private AndroidJavaObject adViewController;
    private GoogleMobileAds.Api.BannerView bannerView;

    private GoogleMobileAds.Api.AdRequest request;

    //Amazon
    private com.amazon.mas.cpt.ads.Ad AmazonBannerAd;
    private com.amazon.mas.cpt.ads.IAmazonMobileAds AmazonBannerMobileAd;
    /// <summary>
    /// Set when show takes the Amazon path; hide and hideNormal close the Amazon banner only after
    /// that.
    /// </summary>
    private bool isAmazonFlag;



    public static AdMobManager instance
    {
        get { return mInstance; }
    }

    public void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Duplicates return before the listener registration, so only the surviving instance
            // subscribes AdFailedToLoad.
            Destroy(gameObject);
            return;
        }


        com.amazon.mas.cpt.ads.AmazonMobileAdsImpl.Instance.AddAdFailedToLoadListener(AdFailedToLoad);
    }

    public void Update()
    {
    }

    public void OnDestroy()
    {
        // Cleanup is skipped in the editor; otherwise both the AdMob banner and the Amazon
        // floating banner are released.
        if (Application.isEditor == true) return;
        // Admob
        if (bannerView != null)
            bannerView.Destroy();

        //Amazon
        if (AmazonBannerMobileAd != null)
        {
            AmazonBannerMobileAd.CloseFloatingBannerAd(AmazonBannerAd);
            AmazonBannerMobileAd = null;
        }
    }


    public void requestBanner()
    {
        if (Application.isEditor == true) return;

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                {
                    break;
                }
            case RuntimePlatform.Android:
                {
                    // TEST
                    androidAdmobID = "ca-app-pub-3940256099942544/6300978111";
                    // androidAdmobID is overwritten with the fixed literal above before install,
                    // so a later ReferenceInstall also uses that literal.
                    install(androidAdmobID, position);
                    break;
                }
        }
    }

    public void Start()
    {
    }

    //ポーズで、状態を一時的に止める
    public void OnApplicationPause(bool pause)
    {
        if (Application.isEditor == true) return;

        if (pause == true)
        {

        }
        else
        {
            if (isUpgrade == false)
            {
            }
        }
    }


    //リファレンス
    public void ReferenceInstall()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                {
                    break;
                }
            case RuntimePlatform.Android:
                {
                    // Installs only when no banner exists yet, so repeated calls don't create a
                    // second AdMob banner.
                    if (bannerView == null)
                    {
                        install(androidAdmobID, position);
                    }
                    break;
                }
        }
    }

    //対象の広告ID、位置指定
    private void install(string admobID, GoogleMobileAds.Api.AdPosition position)
    {
        Debug.Log("install start");
        // An upgraded state returns before any banner is created.
        if (isUpgrade == true) return;

        // The flag starts true and only the density test below can clear it, so that test alone
        // decides between SmartBanner and the standard Banner size.
        bool tableFlag = true;//iPad、androidタブレットを取得
        if (UnityEngine.Screen.width >= 600 && UnityEngine.Screen.height >= 600)
        {
            tableFlag = true;
        }
        // dpi is half the reported Screen.dpi, and dp is the shorter screen side divided by it.
        // For example, 1080x1920 at 440 dpi gives 1080/220 ≈ 4.9, which is under 7.5 and gives a
        // standard Banner; 1536x2048 at 264 dpi gives 1536/132 ≈ 11.6 and a SmartBanner.
        float dpi = (UnityEngine.Screen.dpi / 2);
        float dp = 0;
        if (UnityEngine.Screen.width > UnityEngine.Screen.height)
        {
            dp = UnityEngine.Screen.height / dpi;
        }
        else
        {
            dp = UnityEngine.Screen.width / dpi;
        }
        // If Screen.dpi reports 0, the float division yields infinity, this test fails and the
        // SmartBanner size is used.
        if (dp < 7.5)
        {
            tableFlag = false;
        }
        Debug.Log("dp:" + dp + " dpi:" + dpi + " width:" + UnityEngine.Screen.width + " height:" + UnityEngine.Screen.height);


        if (tableFlag)
        {
            bannerView = new GoogleMobileAds.Api.BannerView(admobID, GoogleMobileAds.Api.AdSize.SmartBanner, position);
        }
        else
        {
            bannerView = new GoogleMobileAds.Api.BannerView(admobID, GoogleMobileAds.Api.AdSize.Banner, position);
        }

        // The request is kept in a field so refresh can reload the same banner with it.
        request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        // Hiding right after LoadAd leaves the banner loading but invisible until show or the
        // Amazon failure fallback reveals it.
        bannerView.Hide();

        // Each install also recreates the Amazon floating banner, which makes show take its Amazon
        // branch.
        AmazonAdsInstaller();
        Debug.Log("install end");
    }

    private void FacebookAdsInstaller()
    {
    }

    private void FacebookRestart()
    {
    }

    private void AmazonAdsInstaller()
    {
        // Any existing floating banner is closed and its reference dropped before a new one is
        // made, so repeated calls keep only one.
        if (AmazonBannerMobileAd != null)
        {
            AmazonBannerMobileAd.CloseFloatingBannerAd(AmazonBannerAd);
            AmazonBannerMobileAd = null;
        }
        AmazonBannerMobileAd = com.amazon.mas.cpt.ads.AmazonMobileAdsImpl.Instance;
        AmazonBannerMobileAd.RegisterApplication();

        com.amazon.mas.cpt.ads.Placement placement = new com.amazon.mas.cpt.ads.Placement();
        placement.Dock = com.amazon.mas.cpt.ads.Dock.TOP;
        placement.HorizontalAlign = com.amazon.mas.cpt.ads.HorizontalAlign.CENTER;
        placement.AdFit = com.amazon.mas.cpt.ads.AdFit.FIT_AD_SIZE;

        AmazonBannerAd = AmazonBannerMobileAd.CreateFloatingBannerAd(placement);
    }

    private void InMobiInstaller()
    {
        Dictionary<string, string> extras = new Dictionary<string, string>();
        string inMobiKlass = "ban1";

        InMobiAndroid.init("YOUR_INMOBI_ACCOUNT_ID", extras);

        InMobiAndroid.setLogLevel(InMobiLogLevel.DEBUG);
        // InMobi gets the same extras dictionary for init and for banner creation, with the banner
        // width taken from the current screen resolution.
        InMobiAndroid.createBanner(1477062892977L, inMobiKlass, InMobiAdPosition.Top, UnityEngine.Screen.currentResolution.width, 50, 30, "test1,test2,test3", extras);

    }


    //再読み込み処理
    public void refresh()
    {
        if (Application.isEditor == true) return;
        if (IsReachableNetwork() == false) return;

        // bannerView and request are assigned together in install, so this check also guarantees
        // there is a request to reload.
        if (bannerView != null)
        {
            bannerView.LoadAd (request);
        }
    }

    public void hide()
    {
        if (Application.isEditor == true) return;

        isShawFlag = false;

        if (bannerView != null)
        {
            bannerView.Hide();
        }
        // The Amazon banner is closed, not hidden; the next show recreates it through
        // AmazonAdsInstaller.
        if (AmazonBannerMobileAd != null && AmazonBannerAd != null && isAmazonFlag == true)
        {
            AmazonBannerMobileAd.CloseFloatingBannerAd(AmazonBannerAd);
        }
    }

    /// <summary>
    /// Same as hide but leaves isShawFlag unchanged.
    /// </summary>
    public void hideNormal()
    {
        if (Application.isEditor == true) return;

        if (bannerView != null)
        {
            bannerView.Hide();
        }
        if (AmazonBannerMobileAd != null && AmazonBannerAd != null && isAmazonFlag == true)
        {
            AmazonBannerMobileAd.CloseFloatingBannerAd(AmazonBannerAd);
        }
    }



    public void showios(string str)
    {
        show();
    }


    public void show()
    {
        Debug.Log("adViewController admob showAd start");
        if (Application.isEditor == true) return;
        if (IsReachableNetwork() == false) return;


        // The guards run in order: editor, then connectivity, then upgrade; isShawFlag is set only
        // after all three pass.
        if (isUpgrade == true) return;

        isShawFlag = true;
        // Once install has run, both Amazon fields are normally set, so this branch is taken and
        // AdMob appears only through AdFailedToLoad.
        if (AmazonBannerMobileAd != null && AmazonBannerAd != null)
        {
            Debug.Log("adViewController admob showAd amazon");
            // The floating banner is closed and rebuilt before each load-and-show call.
            AmazonAdsInstaller();
            isAmazonFlag = true;
            com.amazon.mas.cpt.ads.LoadingStarted loadingStarted = AmazonBannerMobileAd.LoadAndShowFloatingBannerAd(AmazonBannerAd);
        }
        else if (bannerView != null)
        {
            Debug.Log("adViewController admob showAd admob");
            bannerView.Show();
        }
        else
        {
            Debug.Log("adViewController admob showAd else");
        }
    }


    public void SetUpgrade(bool flag)
    {
        // Affects only later install and show calls; a banner that is already shown stays until it
        // is hidden.
        isUpgrade = flag;
    }


    void AdFailedToLoad(com.amazon.mas.cpt.ads.Ad args)
    {
        Debug.Log("adViewController amazon ad failed to load");
        // Only floating ad failures are handled; failures of other ad types are ignored.
        if (args.AdType != com.amazon.mas.cpt.ads.AdType.FLOATING)
        {
            return;
        }

        AmazonBannerMobileAd.CloseFloatingBannerAd(AmazonBannerAd);

        //Amazonが失敗したら、Admobを表示する
        if (bannerView != null)
        {
            Debug.Log("adViewController amazon ad failed . show admob");
            bannerView.Show();
        }
    }

    //ネットワーク接続確認関数（通信が可能かどうか）
    private bool IsReachableNetwork()
    {
        //reachablityがnotReachable→ネットにつながっていません
        //reachablityがreachablityViaCarrierNetwork→ドコモ回線などで繋がっています
        //reachablityがreachablityViaWiFi→wifiにつながっています
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                return false;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
        }
        return true;
    }
}
#pragma warning restore 0219
