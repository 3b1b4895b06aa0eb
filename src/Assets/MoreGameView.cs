/*
 * Drives a cross-promotion banner sprite: arrayNum selects either one of six game ads or, when it
 * equals Game.BannerMoreGames, a generic more-games image. Start sets arrayNum from the inspector
 * value. Update advances it once by 3 when the shared banner timer passes half its change time,
 * wraps it past BannerMoreGames, and reapplies the sprite each frame. OpenURL reads the same
 * arrayNum to open the matching store page or the more-games page and to log an analytics event.
 */
using UnityEngine;

public class MoreGameView : MonoBehaviour {

	[SerializeField]
	private string targetURL;

    [SerializeField]
    private float targetNum;

    /// <summary>
    /// Update sets this after advancing and never clears it, so Update advances arrayNum at most
    /// once while it stays true.
    /// </summary>
    [System.NonSerialized]
    public bool bannerChangeflag;

	void Start () 
	{
        if (arrayNum > 6)
        {
            arrayNum -= 7;
        }

        // The inspector float is truncated, so 2.9 becomes index 2.
        arrayNum = (int)targetNum;
        mNowBannerType = arrayNum;
        if (mNowBannerType != Singleton<Game>.Instance.BannerMoreGames)
        {
            // Sprite names are built as ad plus a two-digit number plus a language suffix; index 1
            // gives 21 and, on a Japanese system, ad21_jp.
            int[] adSpriteNumbers = { 22, 21, 20, 19, 18, 17 };

            string languageSuffix;
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Japanese:
                    languageSuffix = "_jp";
                    break;
                default:
                    languageSuffix = "_en";
                    break;
            }

            tk2dSprite sprite = (tk2dSprite)this.transform.gameObject.GetComponent("tk2dSprite");
            // arrayNum must be a valid index into the six-entry table whenever it differs from
            // BannerMoreGames, or the lookup throws IndexOutOfRangeException.
            sprite.spriteId = sprite.GetSpriteIdByName("ad" + adSpriteNumbers[arrayNum].ToString("D2") + languageSuffix);
        }
        else
        {

            tk2dSprite sprite = (tk2dSprite)this.transform.gameObject.GetComponent("tk2dSprite");
            sprite.spriteId = sprite.GetSpriteIdByName("moregames");
        }
    }

    private int mNowBannerType;

    private int arrayNum;

	// Update is called once per frame
	void Update () {

        if (Singleton<Game>.Instance.BannerTimeCounter >= Singleton<Game>.Instance.BannerChangeTime / 2f && !bannerChangeflag)
        {
            arrayNum += 3;
            bannerChangeflag = true;
        }

        // The wrap subtracts BannerMoreGames + 1 once; with BannerMoreGames 6, index 5 plus 3 is
        // 8, which wraps to 1.
        if (arrayNum > Singleton<Game>.Instance.BannerMoreGames)
        {
            arrayNum -= Singleton<Game>.Instance.BannerMoreGames + 1;
        }

        mNowBannerType = arrayNum;
        // The sprite is looked up by name and reassigned every frame, even when arrayNum hasn't
        // changed.
        if (mNowBannerType != Singleton<Game>.Instance.BannerMoreGames)
        {
            int[] adSpriteNumbers = { 22, 21, 20, 19, 18, 17 };

            string languageSuffix;
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Japanese:
                    languageSuffix = "_jp";
                    break;
                default:
                    languageSuffix = "_en";
                    break;
            }

            tk2dSprite sprite = (tk2dSprite)this.transform.gameObject.GetComponent("tk2dSprite");
            sprite.spriteId = sprite.GetSpriteIdByName("ad" + adSpriteNumbers[arrayNum].ToString("D2") + languageSuffix);
        }
        else
        {

            tk2dSprite sprite = (tk2dSprite)this.transform.gameObject.GetComponent("tk2dSprite");
            sprite.spriteId = sprite.GetSpriteIdByName("moregames");
        }

    }

	public void OpenURL()
	{
		string platformName;
		string pagePlatform;
		// pagePlatform becomes gp on Android and ios on iPhone and on any other platform; it only
		// feeds the more-games page name.
		switch(Application.platform){
		case RuntimePlatform.IPhonePlayer:
			platformName="iphone";
                pagePlatform = "ios";
                break;
            case RuntimePlatform.Android:
                platformName = "android";
                pagePlatform = "gp";
                break;
            default:
			platformName="ipad";
                pagePlatform = "ios";
                break;
		}

		string languageCode;
                string pageLanguageSuffix;
		// Japanese systems get jp and _jp; all others get en and no page suffix.
		switch (Application.systemLanguage) {
		case SystemLanguage.Japanese:
			languageCode = "jp";
                pageLanguageSuffix = "_jp";
                break;
		default:
			languageCode = "en";
                pageLanguageSuffix = "";
                break;
		}

        if (arrayNum != Singleton<Game>.Instance.BannerMoreGames)
        {

            //beach
            int beachNum = -1;
            //Scipiler
            int scipilerNum = -1;
            //SharkWild
            scipilerNum = 2;
            beachNum = 0;

            // tLink and tAnalytics are read with the same arrayNum, so their entries must stay
            // aligned.
            string[] tLink = { "beach_volleyball", "spearfishing", "wildsharkfishing", "excitebigfishing3", "flyFishingII", "bassfishing3DII" };
            string[] tAnalytics = { "BeachVolleyball", "Searfishing", "WildShark", "ExciteBigFishingIII", "FLy2", "Bass3dII" };
            if (arrayNum == scipilerNum){
                switch (Application.systemLanguage) {
                    case SystemLanguage.Japanese:
                        Application.OpenURL("https://play.google.com/store/apps/details?id=co.jp.raldatia.wildsharkfishing&hl=jp");
                        GoogleAnalyticsV3.instance.LogEvent("RaldatiaGames", tAnalytics[arrayNum], null, 0);
                        break;
                    default:
                        Application.OpenURL("https://play.google.com/store/apps/details?id=co.jp.raldatia.wildsharkfishing&hl=en");
                        GoogleAnalyticsV3.instance.LogEvent("RaldatiaGames", tAnalytics[arrayNum], null, 0);
                        break;
                }
            }else if (arrayNum == beachNum){
                switch (Application.systemLanguage) {
                    case SystemLanguage.Japanese:
                        Application.OpenURL("https://play.google.com/store/apps/details?id=jp.raldatia.beach_volleyball&hl=jp");
                        GoogleAnalyticsV3.instance.LogEvent("RaldatiaGames", tAnalytics[arrayNum], null, 0);
                        break;
                    default:
                        Application.OpenURL("https://play.google.com/store/apps/details?id=jp.raldatia.beach_volleyball&hl=en");
                        GoogleAnalyticsV3.instance.LogEvent("RaldatiaGames", tAnalytics[arrayNum], null, 0);
                        break;
                }
            }else{
                Application.OpenURL("https://play.google.com/store/apps/details?id=jp.raldatia." + tLink[arrayNum] + "&hl=" + languageCode);
                GoogleAnalyticsV3.instance.LogEvent("RaldatiaGames", tAnalytics[arrayNum], null, 0);
            }

        }
        else
        {
            // Builds the page name from the two suffixes; for example, Android in Japanese opens
            // targetURL + gp_jp.html, and iPhone in English opens targetURL + ios.html.
            Application.OpenURL(targetURL + pagePlatform + pageLanguageSuffix + ".html");
            GoogleAnalyticsV3.instance.LogEvent("RaldatiaGames", "MoreGames", null, 0);
        }
	}
}
