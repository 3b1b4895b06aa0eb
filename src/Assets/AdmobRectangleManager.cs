/*
 * Shows a centred medium-rectangle AdMob banner as a pause overlay. The first instance survives
 * scene loads; install builds the banner hidden and tracks load success in isLoad through its
 * callbacks. show installs lazily and falls back to TormeToRectangle when no banner exists.
 * Otherwise it turns on the loading objects and filter, reveals the ad and freezes Time.timeScale
 * unless the game is upgraded, and hide reverses each step. ReserveFlag and ShowLoading raise the
 * same overlay without showing an ad.
 */
using UnityEngine;

public class AdmobRectangleManager : MonoBehaviour
{
    public string IosBannerUnitId;
    public string AndroidBannerUnitId;

    public GameObject loadObj;
    public GameObject loadCameraObj;
    public GameObject filter;

    private bool reserveFlag;//ロードして画面が出るまでの間を監視するためのフラグ
    private bool showFlag;//一回も押していない初期状態と広告非表示状態を見分けるために使用
    [System.NonSerialized]
    public bool LoadFlag;

    private bool isLoad;
    public bool IsLoad
    {
        get { return isLoad; }
    }

    private AndroidJavaObject adViewController;
    private GoogleMobileAds.Api.BannerView bannerView;
    private GoogleMobileAds.Api.AdRequest request;

    private static AdmobRectangleManager mInstance = null;
    public static AdmobRectangleManager Instance
    {
        get { return mInstance; }
    }

    public void Awake()
    {
        //従来のデストロイしてたのはやめて、判別
    　　//ルートSceneのインスタンスを取得し、１つだけを残す。
    　　if (mInstance == null) {
            mInstance = this;
            DontDestroyOnLoad(gameObject);
        } else  {
            Destroy(gameObject);
        }
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        if (bannerView != null)
            bannerView.Destroy();
    }

    //リファレンス
    public void ReferenceInstall()
    {
        string androidAdmobID ="ca-app-pub-0000000000000000/0000000000";
        // Installs only when no banner exists yet, using the literal ID above.
        if (bannerView == null)
        {
            install(androidAdmobID);
        }
    }

    public void requestBanner()
    {
        // Uses the Android unit ID whatever the platform.
        string admobID = AndroidBannerUnitId;
        install(admobID);
    }
    //対象の広告ID、位置指定
    private void install(string admobID)
    {
        Debug.Log("install start");
        // Returning in the editor leaves bannerView null, which sends show to its fallback path.
        if (Application.isEditor == true) return;
        bannerView = new GoogleMobileAds.Api.BannerView(admobID, GoogleMobileAds.Api.AdSize.MediumRectangle, GoogleMobileAds.Api.AdPosition.Center);
        request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
        // These callbacks keep isLoad in step with the latest load result for the IsLoad property.
        bannerView.OnAdFailedToLoad += (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) => {
            isLoad = false;
        };
        bannerView.OnAdLoaded += (object sender, System.EventArgs args) => {
            isLoad = true;
        };
        bannerView.LoadAd(request);
        // Hidden right after the load starts, so it appears only when show calls showPlugin.
        bannerView.Hide();
        Debug.Log("install end");
    }
    private void showPlugin()
    {
        if (Application.isEditor == true) return;
        if (bannerView != null)
        {
            bannerView.Show();
        }
    }

    private void hidePlugin()
    {
        if (Application.isEditor == true) return;
        Debug.Log("adViewController admob hide start");
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    //全画面のクールタイムででてくるバナー
    public void show()
    {
        Debug.Log("banner check show");
        if (IsReachableNetwork() == false){
            return;
        }
        if(bannerView == null){
            install(AndroidBannerUnitId);
        }
        // A banner that is still null means install could not build one, as in the editor;
        // mInterstitialCounter on AdmobAllManager is set to 1 alongside the fallback display.
        if(bannerView == null){
            TormeToRectangle.Instance.Display();
            Singleton<AdmobAllManager>.Instance.mInterstitialCounter = 1;
            return;
        }
        loadObj.SetActive(true);
        loadCameraObj.SetActive(true);
        filter.SetActive(true);
        LoadFlag = true;
        // 広告表示
        if (!Singleton<Game>.Instance.IsUpgrade)
        {
            showPlugin();
            Time.timeScale = 0;
        }
    }
    public void hide()
    {
        loadObj.SetActive(false);
        loadCameraObj.SetActive(false);
        filter.SetActive(false);
        LoadFlag = false;

        // 広告非表示
        if (!Singleton<Game>.Instance.IsUpgrade)
        {
            hidePlugin();
            Time.timeScale = 1;
        }

    }

    //ロードしている時間を取り扱うためのフラグ
    public bool ReserveFlag
    {
        get { return reserveFlag; }
        set
        {
            reserveFlag = value;
            // Only true triggers the overlay; setting false stores the value and leaves the
            // objects as they are.
            if (reserveFlag == true)
            {
                loadObj.SetActive(true);
                loadCameraObj.SetActive(true);
                filter.SetActive(true);
                LoadFlag = true;
            }
        }
    }

    public void ShowLoading()
    {
        loadObj.SetActive(true);
        loadCameraObj.SetActive(true);
        filter.SetActive(true);
        LoadFlag = true;
    }

    //ネットワーク接続確認関数（通信が可能かどうか）
    public bool IsReachableNetwork()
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
