/*
 * Shows a full-screen house ad as a single instance that persists across scenes. Awake keeps the
 * first instance, destroys later copies, and chooses one URL list and one display-order list from
 * the Amazon switch, the system language and the platform. Display moves a wrapping index through
 * the display order, loads the matching numbered image, shows the object, hides the AdMob banner
 * and freezes time. Update keeps the banner hidden while the ad is shown and advances a press
 * timer. OnPushButton opens the URL only after that timer reaches 0.6 seconds, and OnCloseButton
 * undoes what Display did. Display has to run before a press is handled, because it is what moves
 * the index off its starting value of -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TormeToRectangle : MonoBehaviour
{
	/*画面出力用スプライト*/
	[SerializeField]
	[Header( "広告画像" )]
	private tk2dSprite m_AdTormeToSprite;

	/*画面出力用スプライト*/
	[SerializeField]
	[Header( "広告画像" )]
	private RawImage m_AdTormeToImage;

	/*バナー画像の名前*/
	[SerializeField]
	[Header( "画像の名前" )]
	private string m_SpriteName;

	/*出力するオブジェクト(無効化させる際に必要・必終入ること）*/
	[SerializeField]
	[Header( "出力用オブジェクト" )]
	private GameObject m_DisplayObject;



	/*広告のURL （アンドロイド）*/
	[SerializeField]
	[Header( "広告URL Android" )]
	private string[] m_AdUrl_Android;

	/*広告のURL （iOS）*/
	[SerializeField]
	[Header( "広告URL ios" )]
	private string[] m_AdUrl_ios;

	/*広告のURL （iOSのipad）*/
	[SerializeField]
	[Header( "広告URL iPad" )]
	private string[] m_AdUrl_iPad;

	/// <summary>
	/// Amazon用広告URL
	/// </summary>
	[SerializeField]
	[Header( "広告URL Amazon" )]
	private string[] m_AdUrl_Amazon;



	/*広告のURL （アンドロイド）*/
	[SerializeField]
	[Header( "広告URL Android ※日本語" )]
	private string[] m_AdUrl_Android_jp;

	/*広告のURL （iOS）*/
	[SerializeField]
	[Header( "広告URL ios ※日本語" )]
	private string[] m_AdUrl_ios_jp;

	/*広告のURL （iOSのipad）*/
	[SerializeField]
	[Header( "広告URL iPad ※日本語" )]
	private string[] m_AdUrl_iPad_jp;

	/// <summary>
	/// Amazon用広告URL
	/// </summary>
	[SerializeField]
	[Header( "広告URL Amazon ※日本語" )]
	private string[] m_AdUrl_Amazon_jp;



	/*描画する順番 アンドロイドはこっち*/
	[SerializeField]
	[Header( "描画順番 Android" )]
	private int[] m_AdDisplay_Android;

	/*描画する順番 iOSはこっち*/
	[SerializeField]
	[Header( "描画順番 ios" )]
	private int[] m_AdDisplay_ios;

    /// <summary>
    /// Amazon用描画順番
    /// </summary>
    [SerializeField]
    [Header("描画順番 Amazon")]
    private int[] m_AdDisplay_Amazon;



	/*解析用に使用する名前、上記のURLと順番を合わせて入れる*/
	[SerializeField]
	[Header( "アナリティクス用" )]
	private string[] m_AnalyticsName;



	/// <summary>
	/// Amazon用switch
	/// </summary>
	[SerializeField]
	[Header( "Amazon用switch" )]
	private bool isAmazon;



    /// <summary>
    /// 自社広告の順番
    /// -1の場合は、自社広告の時全て自社広告になる。
    /// 自社広告格納配列の宣言順が0+１順となる
    /// </summary>
    [SerializeField]
	[Header( "自社広告の順番(-1の場合は全て自社広告)" )]
	private int m_TormeToAdTurn;



	/*広告のURL アンドロイド/ios共通*/
	private string[] mAdUrl;

	/*描画する順番 アンドロイドはこっち/ios共通*/
	private int[] mAdDisplay;

	/*ばなー広告の数*/
	private int		mAdNum;

	/*今描画する広告の番号*/
	private int		mNowAdNo;

	/*iOSかどうか*/
	private bool	isipad;

	/// <summary>
	/// Set true by Display and false by OnCloseButton, and read through IsDisplay.
	/// </summary>
	private bool	isDisplay;
	public int TormeToAdTurn
	{
		get
		{
			return m_TormeToAdTurn;
		}
	}



	/*描画可能かどうか*/
	public bool IsDisplay
	{
		get
		{
			return this.isDisplay;
		}
	}



	/*プッシュしてから押せるまでの時間*/
	private float	mPushTime;



	/*プッシュしてもよい時間*/
	private const	float PushOkTime = 0.6f;



	/// <summary>
	/// このシーンで使うインスタンス
	/// </summary>
	private static TormeToRectangle mInstance = null;
	public static TormeToRectangle Instance
	{
		get
		{
			return mInstance;
		}
	}



	void Awake()
	{
		if ( mInstance == null )
		{
			// The first instance becomes the shared one and survives scene loads.
			mInstance = this;

			DontDestroyOnLoad( this.gameObject );
		}
		else
		{
			// Later copies are destroyed right away and return before setup, so they never
			// overwrite the chosen lists.
			GameObject.DestroyImmediate( this.gameObject );

			return;
		}

		/*システムの言語が日本語ならURL等を日本語に変更する*/
		if ( Application.systemLanguage == SystemLanguage.Japanese )
		{
			/*Amazonのストアに飛ばす場合*/
			if ( isAmazon == true )
			{
				// The Amazon check comes before the platform check, so with isAmazon set the
				// Amazon lists are used on any platform. Display orders have no language variant,
				// and both branches use the same ones.
				mAdUrl = m_AdUrl_Amazon_jp;
				mAdDisplay = m_AdDisplay_Amazon;
			} else if ( Application.platform == RuntimePlatform.IPhonePlayer ) {
				mAdUrl = m_AdUrl_ios_jp;
				mAdDisplay = m_AdDisplay_ios;
			} else {
				mAdUrl = m_AdUrl_Android_jp;
				mAdDisplay = m_AdDisplay_Android;
			}
		} else {
			/*Amazonのストアに飛ばす場合*/
			if ( isAmazon == true )
			{
				mAdUrl = m_AdUrl_Amazon;
				mAdDisplay = m_AdDisplay_Amazon;
			} else if ( Application.platform == RuntimePlatform.IPhonePlayer ) {
				mAdUrl = m_AdUrl_ios;
				mAdDisplay = m_AdDisplay_ios;
			} else {
				mAdUrl = m_AdUrl_Android;
				mAdDisplay = m_AdDisplay_Android;
			}
		}

		/*広告の数*/
		mAdNum = mAdDisplay.Length;

		/*最初は-1に設定*/
		mNowAdNo = -1;
	}



	void Update()
	{
		/*広告出力中は、admobを消す*/
		if ( m_DisplayObject.activeInHierarchy == true )
		{
			// Runs every frame while the ad object is active.
			AdMobManager.instance.hide();
		}

		/*押せるまでの時間の制御*/
		mPushTime =  Mathf.Clamp( mPushTime + Time.unscaledDeltaTime , 0f , PushOkTime );
	}



	/*配列の現在の番号を足す*/
	void AddAdNum()
	{
		/* ラストまで行ったら最初に戻す*/
		mNowAdNo++;
		// With three entries the index goes -1 to 0, 1, 2 and then back to 0.
		if ( mNowAdNo >= mAdNum ) mNowAdNo = 0;
	}



	/*プッシュしたとき*/
	void OnPushButton()
	{
		/*プッシュしてから一定時間内のノータッチはスルー*/
		if ( mPushTime < PushOkTime ) return;


		/*現在の広告番号*/
		int no = mAdDisplay[mNowAdNo];

		/*広告のURLにジャンプする*/
		Application.OpenURL( mAdUrl[no] ); 



		// The analytics name uses the same number as the URL, so both arrays must be ordered
		// alike.
		GoogleAnalyticsV3.instance.LogEvent("LorviLor_Interstitial", m_AnalyticsName[no], null, 0 );
	}



	/*閉じるボタンが押された時*/
	void OnCloseButton()
	{
		/*非表示にするだけ*/
		m_DisplayObject.SetActive( false );


		/*この画像オブジェクトでAdmob何かとやりとりするの邪魔*/
		/*Admobオブジェクトが無い時はshow()を呼ばない*/
		if ( Singleton<AdmobAllManager>.Instance.IsBannerFlag == true )
		{
			// The banner is shown again only when the banner flag is set.
			AdMobManager.instance.show();
		}



		// Undoes the pause that Display set.
		Time.timeScale = 1f;

		this.isDisplay = false;


	}


	/// <summary>
	/// 描画開始
	/// </summary>
	public void Display()
	{
		// Hides the banner before the ad is shown, so the two never appear together.
		if ( Singleton<AdmobAllManager>.Instance.IsBannerFlag == true )
		{
			AdMobManager.instance.hide();
		}


		/*次の広告に変更する*/
		AddAdNum();

		/*プッシュ時間をリセット*/
		mPushTime = 0f;

		/*現在の広告番号*/
		int no = mAdDisplay[mNowAdNo];



		/*画像を入れる*/
		if ( m_AdTormeToImage )
		{
			// If the sprite name is "Banner" and no is 3, "D2" pads the number and the load path
			// becomes "Texture/Rectangle/Banner03". The RawImage is used when one is assigned;
			// otherwise the tk2d sprite is given the same name without the folder.
			m_AdTormeToImage.texture = Resources.Load( "Texture/Rectangle/" + m_SpriteName + no.ToString("D2") ) as Texture;
		} else {
			m_AdTormeToSprite.SetSprite( m_SpriteName + no.ToString("D2") );
		}

		/*スプライトを描画する*/
		m_DisplayObject.SetActive( true );


		/*時間を止める*/
		Time.timeScale = 0f;

		// IsDisplay reports true from here until the close button runs.
		this.isDisplay = true;
	}
}
