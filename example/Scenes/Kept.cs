/*
 * Builds, once per process, the objects the game keeps across scenes: Game, sound, the fade, the
 * ad managers and their windows, the game's own full-screen ads, analytics, game services with
 * their achievements, touch input and the GUI camera. A Game component already present is the
 * guard that makes repeat calls return at once. Parts are wired by field name through Set or
 * direct assignment right after each is created. At the end, the five roots listed are marked
 * DontDestroyOnLoad.
 */
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
	// Every sound name that the code plays, each to the file of the same name under Resources/Sound/.
	static readonly string[] SoundNames = {
		"BGM_Menu", "BGM_ST", "BGM_FH", "SE_Ocean", "SE_Decide", "SE_bonus", "SE_Start", "SE_Frying", "SE_DivingCatch",
		"SE_Run_1", "SE_Run_2", "SE_Jump_1", "SE_Jump_2", "SE_Castle", "JIN_Win", "JIN_Lose", "JIN_FlagGet", "JIN_FlagMiss",
	};

	// The objects that the game keeps across scenes, built once with the first scene.
	static void Kept()
	{
		if (Object.FindObjectOfType<Game>() != null)
		{
			return;
		}
		Obj("Game").AddComponent<Game>();

		SoundManager sound = Obj("SoundManager").AddComponent<SoundManager>();
		// Names and file names are the same array, so each sound name loads the file at the same
		// index with the same name.
		Set(sound, "names", SoundNames);
		Set(sound, "fileNames", SoundNames);

		GameObject fadeObj = Obj("Fade");
		Fade fade = fadeObj.AddComponent<Fade>();
		GameObject filter = Obj("Filter", fadeObj, false);
		// The fade filter starts closed and fully transparent black, at order 100, above the
		// rectangle ad's filter at 90.
		filter.AddComponent<MeshRenderer>().material.color = new Color(0f, 0f, 0f, 0f);
		ScreenFilter(filter, 100);
		Set(fade, "filter", filter);

		Obj("AdmobAllManager").AddComponent<AdmobAllManager>();
		AdMobManager banner = Obj("AdMobManager").AddComponent<AdMobManager>();
		Set(banner, "androidAdmobID", "ca-app-pub-0000000000000000/0000000000");
		Set(banner, "position", GoogleMobileAds.Api.AdPosition.Bottom);
		Set(Obj("AdMobInterstitialManager").AddComponent<AdMobInterstitialManager>(), "androidAdmobID", "ca-app-pub-0000000000000000/0000000000");
		GameObject rectObj = Obj("AdmobRectangleManager");
		AdmobRectangleManager rect = rectObj.AddComponent<AdmobRectangleManager>();
		rect.AndroidBannerUnitId = "ca-app-pub-0000000000000000/0000000000";
		// The loading mark, its camera and the filter start closed. The filter's close button
		// sends "hide" to the rectangle manager's object.
		rect.loadObj = Obj("Loading", rectObj, false);
		rect.loadCameraObj = Obj("LoadingCamera", rectObj, false);
		rect.filter = Obj("Filter", rectObj, false);
		rect.filter.AddComponent<MeshRenderer>();
		ScreenFilter(rect.filter, 90);
		LoadingMark(rect.loadObj, rect.loadCameraObj);
		Button("CloseButton", rect.filter, rectObj, "hide");
		Obj("AdmobRewardManager").AddComponent<AdmobRewardManager>();

		// The game's own full-screen ads, shown when no interstitial is loaded.
		GameObject ownObj = Obj("TormeToRectangle");
		TormeToRectangle own = ownObj.AddComponent<TormeToRectangle>();
		GameObject display = Obj("Display", ownObj, false);
		display.AddComponent<AutoScaleSprite>();
		// Sprites shown through this display are named with the "rectangle_" prefix.
		Set(own, "m_AdTormeToSprite", display.AddComponent<tk2dSprite>());
		Set(own, "m_SpriteName", "rectangle_");
		Set(own, "m_DisplayObject", display);
		string[] urls = {
			"https://play.google.com/store/apps/details?id=co.jp.raldatia.wildsharkfishing&hl=en",
			"https://play.google.com/store/apps/details?id=jp.raldatia.beach_volleyball&hl=en" };
		string[] urlsJp = {
			"https://play.google.com/store/apps/details?id=co.jp.raldatia.wildsharkfishing&hl=jp",
			"https://play.google.com/store/apps/details?id=jp.raldatia.beach_volleyball&hl=jp" };
		Set(own, "m_AdUrl_Android", urls);
		Set(own, "m_AdUrl_Android_jp", urlsJp);
		// Each entry indexes the parallel URL and analytics-name arrays: 0 selects the first URL
		// and "WildSharkFishing".
		Set(own, "m_AdDisplay_Android", new int[] { 0, 1 });
		Set(own, "m_AnalyticsName", new string[] { "WildSharkFishing", "BeachVolleyball" });
		Set(own, "m_TormeToAdTurn", -1);
		Button("AdButton", display, ownObj, "OnPushButton");
		Button("CloseButton", display, ownObj, "OnCloseButton");

		Obj("GoogleAnalyticsV3").AddComponent<GoogleAnalyticsV3>();
		Obj("GooglePlayGameManager").AddComponent<GooglePlayGameManager>();
		SocialManager social = Obj("SocialManager").AddComponent<SocialManager>();
		// A course's clear, done at once, for each course; and one done in steps (ten flags got).
		AchievementInfo[] achievements = new AchievementInfo[17];
		for (int i = 0; i < 16; i++)
		{
			achievements[i] = new AchievementInfo();
			Set(achievements[i], "name", "Stage" + i.ToString("D2"));
			Set(achievements[i], "id_Android", "achievement_stage_" + i.ToString("D2"));
			Set(achievements[i], "num", 1f);
		}
		achievements[16] = new AchievementInfo();
		Set(achievements[16], "name", "GetFlag");
		Set(achievements[16], "id_Android", "achievement_get_flag");
		Set(achievements[16], "num", 10f);
		Set(social, "achievements", achievements);
		Obj("TouchManager").AddComponent<TouchManager>();

		GameObject cameraObj = Obj("GUICamera");
		cameraObj.AddComponent<Camera>().orthographic = true;
		tk2dCamera guiCamera = cameraObj.AddComponent<tk2dCamera>();
		// The native 960×540 matches Host's default screen of 960×540.
		guiCamera.nativeResolutionWidth = 960;
		guiCamera.nativeResolutionHeight = 540;
		// Utility looks the GUICamera up once, as it starts: a new game in the same process (a test after another) hands it this one.
		typeof(Utility).GetField("guiCamera_Tk2dCamera", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, guiCamera);

		// GameObject.Find looks the roots up by name, so they have to be active and uniquely named
		// at this point.
		foreach (GameObject root in new GameObject[] { ownObj, GameObject.Find("GoogleAnalyticsV3"),
			GameObject.Find("GooglePlayGameManager"), GameObject.Find("TouchManager"), cameraObj })
		{
			Object.DontDestroyOnLoad(root);
		}
	}
}
