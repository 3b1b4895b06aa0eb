/*
 * Keeps a single interstitial ad alive across scenes: the first instance survives scene loads and
 * later copies destroy themselves. Start calls Request, which builds a fresh ad for the platform
 * and wires its load, close and failure callbacks. show displays a loaded ad, or falls back to
 * TormeToRectangle and flags a rebuild. The callbacks, show and the public properties all share
 * the m_showing, isLoad and isAgainRequest flags.
 */
using UnityEngine;

#pragma warning disable 0619

public class AdMobInterstitialManager : MonoBehaviour
{
    private static AdMobInterstitialManager mInstance = null;

    private GoogleMobileAds.Api.InterstitialAd admobInterstitial;

    // パブリッシャーID(iPhone)
    [SerializeField]
    private string iPhoneAdmobID;

    // パブリッシャーID(iPad)
    [SerializeField]
    private string iPadAdmobID;

    // パブリッシャーID(Android)
    [SerializeField]
    private string androidAdmobID;

    // admobのテストデバイスID(iOS)ARRAY形式
    [SerializeField]
    private string[] iosTestDeviceIDs;

    // admobのテストデバイスID(Android)ARRAY形式
    [SerializeField]
    private string[] androidTestDeviceIDs;

    /// <summary>
    /// 広告を表示しているかどうかのフラグ
    /// </summary>
    private bool m_showing = false;

    private bool amazonFlag;


    /// <summary>
    /// Raised when a load fails or when show finds nothing loaded; Request clears it, and show
    /// reads it to decide whether to rebuild the ad.
    /// </summary>
    private bool isAgainRequest;

    private bool isLoad;

    public static AdMobInterstitialManager Instance
    {
        get { return mInstance; }
    }

    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // DestroyImmediate removes the duplicate at once, and the return keeps it from running
            // any further setup.
            DestroyImmediate(gameObject);
            return;
        }
    }

    void OnDestroy()
    {
        if (Application.isEditor == true) return;
    }

    void Start()
    {
        // Only the surviving instance loads an ad, and not in the editor.
        if (Instance != this) return;
        if (Application.isEditor == true) return;

        Request();
    }

    // 広告は一度閉じるか読み込みに失敗すると使えないので、リクエストのたびに作る
    public void Request()
    {
        //広告作成、アドモブのIDをいれる
        admobInterstitial = new GoogleMobileAds.Api.InterstitialAd(Application.platform == RuntimePlatform.IPhonePlayer ? iPhoneAdmobID : androidAdmobID);
        //広告ロード成功時にコールバックされるデリゲートを作成
        admobInterstitial.OnAdLoaded += (object sender, System.EventArgs args) => {
            isLoad = true;
            Debug.Log("interstitialAd Lode Succes");
        };
        //広告が閉じられた際にコールバックされるデリゲートを作成
        admobInterstitial.OnAdClosed += (object sender, System.EventArgs args) => {
            m_showing = false;
            // Destroying the closed ad and requesting at once keeps an ad loading in the
            // background for the next show call.
            admobInterstitial.Destroy();
            Request();
        };
        //広告読み込み失敗時にコールバックされるデリゲートを作成
        admobInterstitial.OnAdFailedToLoad += (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) =>
        {
            m_showing = false;
            isLoad = false;
            // The failed ad is destroyed but no new request is made here; isAgainRequest tells the
            // next show call to rebuild it.
            isAgainRequest = true;
            admobInterstitial.Destroy();
            Debug.Log("interstitialAd Lode Failed");
        };
        //Adリクエストを作成
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
        //Adリクエストを通じて広告を読み込み
        admobInterstitial.LoadAd(request);
        // Cleared right after LoadAd starts; if the load later fails, the failure callback sets it
        // true again.
        isAgainRequest = false;
    }

    // Plugin用関数
    public void requestInterstitialios(string str)
    {
        // The string from the plugin is ignored; only m_showing is reset before
        // requestInterstitial runs.
        m_showing = false;

        requestInterstitial();
    }

    /// <summary>
    /// インタースティシャル広告読込
    /// </summary>
    public void requestInterstitial()
    {
        if (Application.isEditor == true) return;

        Debug.Log("interstitialAd install start");

        Debug.Log("interstitialAd install end");
    }

    /// <summary>
    /// インタースティシャル広告表示
    /// </summary>
    public void show()
    {
        if (UnityEngine.Application.isEditor == true) return;
        if (IsReachableNetwork() == false) return;

        Debug.Log("interstitialAd show start");

        // 読み込めていなかったら読み込みなおす
        if (isAgainRequest && !admobInterstitial.IsLoaded()) Request();

        if (admobInterstitial.IsLoaded())
        {
            m_showing = true;
            admobInterstitial.Show();
        }
        else
        {
            // When nothing is loaded, the rectangle from TormeToRectangle is shown instead and a
            // rebuild is flagged for the next call.
            TormeToRectangle.Instance.Display();
            isAgainRequest = true;
        }
        Debug.Log("interstitialAd show end");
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
        // Only NotReachable returns false; the listed connected states and any other value count
        // as reachable.
        return true;
    }

    /// <summary>
    /// 広告を表示しているかどうかのフラグプロパティ
    /// </summary>
    public bool Showing
    {
        get { return m_showing; }
        set { m_showing = value; }
    }

    /// <summary>
    /// ShowOn and ShowOff ignore their string argument and only set the showing flag.
    /// </summary>
    public void ShowOn(string str)
    {
        m_showing = true;
    }

    public void ShowOff(string str)
    {
        m_showing = false;
    }

    public bool IsAgainRequest
    {
        get { return isAgainRequest; }
        set { isAgainRequest = value; }
    }

    public bool IsLode
    {
        get { return isLoad; }
    }
}

#pragma warning restore 0619
