/*
 * Drives the game through Play scripts of taps, swipes and waits, and checks ads, social reports,
 * billing and screen scaling three ways: through the log lines each Do call returns, through the
 * tree that Show prints, and through singletons such as Game.Instance. Several tests open a second
 * Play on the first run's Data to check what a new start brings back. The NoFill flags on the ad
 * classes are static and shared by all tests, so a test that sets them puts them back in a finally
 * block.
 */
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdsAndGuiTests
{
	// A new user's way to the menu, past the menu's tutorial.
	static Play ToMenu(params string[] options)
	{
		Play play = Play.ToMenu(options);
		play.Do("tap BeachMenuManager/MainTutorial/CloseButton");
		return play;
	}

	[Fact]
	public void TheBannerShowsWithTheCourseSelectAndHidesWhenItClosesAndAtAFadeAndOnEachStart()
	{
		string data;
		using (Play play = ToMenu())
		{
			// Data is read before the ad steps, so the second Play below starts again from the
			// title and the banner must show on that new start too.
			data = play.Data;
			play.Do("tap BeachMenuManager/MainMenu/GameStart");
			// Two rounds: each opening of the course select shows the banner and each Back hides
			// and closes it, so the show is not a one-off.
			for (int i = 0; i < 2; i++)
			{
				Assert.Contains("ad amazon show", play.Do("tap BeachMenuManager/TypeSelect/Standard", "wait 1"));
				List<string> closed = play.Do("tap CourseSelectSub/RotationGUIManager/BackButton", "wait 1");
				Assert.Contains("ad banner hide", closed);
				Assert.Contains("ad amazon close", closed);
			}
			Assert.Contains("ad amazon show", play.Do("tap BeachMenuManager/TypeSelect/Standard", "wait 1"));
			List<string> lines = play.Do("tap CourseSelectSub/RotationGUIManager/Standard/EnterButton", "tap CupSelect/Window/EntryButton", "wait 2");
			// Only the lines before CompleteFadeOut count, so the hide and close must come before
			// the fade ends; if CompleteFadeOut never appears, IndexOf gives -1 and GetRange
			// throws, which fails the test.
			List<string> fade = lines.GetRange(0, lines.IndexOf("CompleteFadeOut"));
			Assert.Contains("ad banner hide", fade);
			Assert.Contains("ad amazon close", fade);
			Assert.False(Game.Instance.IsUpgrade);
		}
		using (Play again = new Play(data))
		{
			again.Do("tap TitleManager/GameStartButton", "wait 2", "tap BeachMenuManager/MainMenu/GameStart");
			Assert.Contains("ad amazon show", again.Do("tap BeachMenuManager/TypeSelect/Standard", "wait 1"));
		}
	}

	[Fact]
	public void TheArmedInterstitialShowsAtTheFadeAndTheGamesOwnAdStandsInWhenNoneIsLoaded()
	{
		using (Play play = new Play(null, "--scene", "TitleGUI"))
		{
			List<string> lines = play.Do("tap PrivacyPolicy/AgreeButton", "tap TitleGUIManager/GameStartButton", "wait 3");
			// The interstitial's index must lie between those of CompleteFadeOut and the BeachMenu
			// scene load, so it shows while the screen is faded out.
			Assert.InRange(lines.IndexOf("ad interstitial show"), lines.IndexOf("CompleteFadeOut"), lines.IndexOf("scene BeachMenu"));
			Assert.Contains("CompleteFadeIn", lines);
		}
		// Set before the Play starts, so no interstitial loads in this run.
		InterstitialAd.NoFill = true;
		try
		{
			using (Play play = new Play(null, "--scene", "TitleGUI"))
			{
				List<string> lines = play.Do("tap PrivacyPolicy/AgreeButton", "tap TitleGUIManager/GameStartButton", "wait 3");
				Assert.Contains("scene BeachMenu", lines);
				Assert.DoesNotContain("ad interstitial show", lines);
				// With no interstitial, the fade-in is held back until the game's own rectangle ad
				// is closed.
				Assert.DoesNotContain("CompleteFadeIn", lines);
				Assert.Contains("Display sprite=rectangle_00", play.Show());
				// Time.timeScale 0 pauses the game while the own ad shows, and closing it sets the
				// scale back to 1.
				Assert.Equal(0f, Time.timeScale);
				// The own ad's button opens a store page, which is logged as a url line.
				Assert.Contains("url https://play.google.com/store/apps/details?id=co.jp.raldatia.wildsharkfishing&hl=en",
					play.Do("tap TormeToRectangle/Display/AdButton"));
				lines = play.Do("tap TormeToRectangle/Display/CloseButton", "wait 2");
				Assert.Contains("CompleteFadeIn", lines);
				Assert.DoesNotContain("Display", play.Show());
				Assert.Equal(1f, Time.timeScale);

				// Ads fill again: the interstitial's next turn (after the rectangle's) loads one anew and shows it.
				InterstitialAd.NoFill = false;
				play.Do("tap BeachMenuManager/MainTutorial/CloseButton", "tap BeachMenuManager/MainMenu/GameStart", "tap BeachMenuManager/TypeSelect/Standard", "wait 1",
					"tap CourseSelectSub/RotationGUIManager/BackButton", "wait 0.5", "tap AdmobRectangleManager/Filter/CloseButton", "tap BeachMenuManager/TypeSelect/Standard", "wait 1");
				Assert.Contains("ad interstitial show", play.Do("tap CourseSelectSub/RotationGUIManager/BackButton"));
			}
		}
		finally
		{
			InterstitialAd.NoFill = false;
		}
	}

	[Fact]
	public void AfterAnInterstitialTheCoolTimeRectangleShowsOverItsLoadingMarkAndCloses()
	{
		using (Play play = ToMenu())
		{
			play.Do("tap BeachMenuManager/MainMenu/GameStart", "tap BeachMenuManager/TypeSelect/Standard", "wait 1");
			Assert.Contains("ad interstitial show", play.Do("tap CourseSelectSub/RotationGUIManager/BackButton"));
			play.Do("tap BeachMenuManager/TypeSelect/Standard", "wait 1");
			// This second Back falls on the rectangle's turn: a banner shows in place of an
			// interstitial, and the game is paused under the loading mark.
			List<string> lines = play.Do("tap CourseSelectSub/RotationGUIManager/BackButton", "wait 0.5");
			Assert.Contains("ad banner show", lines);
			Assert.DoesNotContain("ad interstitial show", lines);
			string screen = play.Show();
			// The newline and two spaces tie the match to a line that starts with Loading at that
			// depth, not to any name that merely contains the word.
			Assert.Contains("\n  Loading", screen);
			Assert.Equal(0f, Time.timeScale);
			// The loading mark stands just in front of its camera.
			Assert.Equal(0.301f, GameObject.Find("/AdmobRectangleManager/Loading").transform.position.z, 3);

			// Closing the rectangle's filter also hides the banner, takes the loading mark away
			// and unpauses the game.
			Assert.Contains("ad banner hide", play.Do("tap AdmobRectangleManager/Filter/CloseButton"));
			Assert.DoesNotContain("\n  Loading", play.Show());
			Assert.Equal(1f, Time.timeScale);

			// The turn after comes back to the interstitial: a new one was loaded as the first closed.
			play.Do("tap BeachMenuManager/TypeSelect/Standard", "wait 1");
			Assert.Contains("ad interstitial show", play.Do("tap CourseSelectSub/RotationGUIManager/BackButton"));
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}

	[Fact]
	public void TheMoreGamesTilesChangeAtTheBannerTimeAndOpenTheirGamesPages()
	{
		using (Play play = ToMenu())
		{
			// At first each More Games tile shows its own sprite, and a tap opens that game's
			// store page.
			string screen = play.Show();
			Assert.Contains("MoreGame00 sprite=ad22_en", screen);
			Assert.Contains("MoreGame02 sprite=ad20_en", screen);
			Assert.Contains("url https://play.google.com/store/apps/details?id=jp.raldatia.beach_volleyball&hl=en", play.Do("tap BeachMenuManager/MainMenu/Option/MoreGame00"));
			Assert.Contains("url https://play.google.com/store/apps/details?id=co.jp.raldatia.wildsharkfishing&hl=en", play.Do("tap BeachMenuManager/MainMenu/Option/MoreGame02"));

			// Three seconds later the tiles show other games, and the first tile's page follows
			// its new sprite.
			play.Do("wait 3");
			screen = play.Show();
			Assert.Contains("MoreGame00 sprite=ad19_en", screen);
			Assert.Contains("MoreGame02 sprite=ad17_en", screen);
			// Only the part up to hl= is checked, so the language value after it is free.
			Assert.Contains(play.Do("tap BeachMenuManager/MainMenu/Option/MoreGame00"),
				line => line.StartsWith("url https://play.google.com/store/apps/details?id=jp.raldatia.excitebigfishing3&hl="));
		}
	}

	[Fact]
	public void TheGameSignsInAndReportsScoresAndAchievementsSingleAndStepped()
	{
		using (Play play = new Play())
		{
			// A plain new Play signs in at start; both log lines and Authenticated bear this out.
			Assert.Contains("complete login to social.", play.Lines);
			Assert.Contains("Success!", play.Lines);
			Assert.True(SocialManager.Instance.Authenticated);

			// The log's length is marked here, so only the lines from the reports below are
			// checked.
			int from = play.Lines.Count;
			Game.Instance.StageNo = 3;
			// With StageNo 3, UpdateAchievement reports the stage 3 achievement as complete, at
			// progress 100.
			Game.Instance.UpdateAchievement();
			// GetFlag is a stepped achievement: a value of 2 is reported as an increment of 2
			// under its own id.
			SocialManager.Instance.ReportAchievement("GetFlag", 2f);
			SocialManager.Instance.ReportScore("leaderboard_standard", 1234);
			List<string> lines = play.Lines.GetRange(from, play.Lines.Count - from);
			Assert.Contains("social progress achievement_stage_03 100", lines);
			Assert.Contains("social increment achievement_get_flag 2", lines);
			Assert.Contains("social score leaderboard_standard 1234", lines);
		}
	}

	[Fact]
	public void TheOtherTitleSetsUpBillingThatStaysUnpaidSoTheAdsStayAndItsButtonsLeadToTheMenu()
	{
		using (Play play = new Play(null, "--scene", "TitleGUI"))
		{
			// The TitleGUI scene sets up billing at start; with nothing bought, the interstitial
			// still shows on the way to the menu and IsUpgrade stays false.
			Assert.Contains("billing setup", play.Lines);
			List<string> lines = play.Do("tap PrivacyPolicy/AgreeButton", "tap TitleGUIManager/GameStartButton", "wait 3");
			Assert.Contains("ad interstitial show", lines);
			Assert.Contains("scene BeachMenu", lines);
			Assert.False(Game.Instance.IsUpgrade);

			// The restore button opens a window that its own close button removes.
			play.Do("tap BeachMenuManager/MainTutorial/CloseButton", "tap BeachMenuManager/MainMenu/RestoreButton");
			Assert.Contains("RestoreWindow", play.Show());
			play.Do("tap BeachMenuManager/RestoreWindow/CloseButton");
			Assert.DoesNotContain("RestoreWindow", play.Show());
		}
		// The tutorial button shows while the tutorial has not been played.
		using (Play play = new Play(null, "--scene", "TitleGUI"))
		{
			// Marking the tutorial unplayed before the agree tap makes the title show its Tutorial
			// button, which also leads to the menu scene.
			Game.Instance.IsTutorialPlayed = false;
			play.Do("tap PrivacyPolicy/AgreeButton", "tap TitleGUIManager/GameStartButton");
			Assert.Contains("scene BeachMenu", play.Do("tap TitleGUIManager/Tutorial", "wait 3"));
			Assert.False(Game.Instance.IsUpgrade);
		}
	}

	[Fact]
	public void AtAnotherScreenSizeTheGuiTakesThatSizeAndItsHelpersDoTheirWork()
	{
		// 1440×1080: 1.5 times the native 960×540 across, twice up.
		using (Play play = new Play(null, "--screen", "1440x1080"))
		{
			// The background is scaled by the screen-to-native ratios: 1440 / 960 = 1.5 across,
			// 1080 / 540 = 2 up, and depth unchanged at 1.
			Assert.Equal(new Vector3(1.5f, 2f, 1f), GameObject.Find("/TitleManager/Background").GetComponent<tk2dSprite>().scale);
			tk2dSprite agree = GameObject.Find("/PrivacyPolicy/AgreeButton").GetComponent<tk2dSprite>();
			// The agree button's alpha must change within 0.2 s, so it is animated rather than
			// fixed.
			float alpha = agree.color.a;
			play.Do("wait 0.2");
			Assert.NotEqual(alpha, agree.color.a);
			Assert.Equal(new Vector2(1200f, 540f), GameObject.Find("/PrivacyPolicy/Canvas/PolicyText").GetComponent<RectTransform>().sizeDelta);
			Assert.Equal(new Vector2(1200f, 720f), GameObject.Find("/PrivacyPolicy/Canvas/PolicyText/Content").GetComponent<RectTransform>().sizeDelta);

			// The start button, 150 pixels below the centre, is now 300 below: a touch there presses it, with its sound as it goes down.
			play.Do("tap PrivacyPolicy/AgreeButton", "swipe 720 390 720 390");
			// The first swipe, at y 390 = 540 − 150, hits where the button stood at native size;
			// that is no longer on it, so the start button is still shown.
			Assert.Contains("GameStartButton", play.Show());
			// At y 240 = 540 − 300 and x 720, the centre, TickTouch takes off half the screen and
			// gets (0, −300), inside the scaled button, and the decide sound plays.
			List<string> lines = play.Do("swipe 720 240 720 240");
			Assert.Contains("sound SE_Decide", lines);
			// A second touch at the same point reaches the menu scene within three seconds.
			lines = play.Do("swipe 720 240 720 240", "wait 3");
			Assert.Contains("scene BeachMenu", lines);

			// The stat canvas draws through the GUI camera, and its numbers take the 1.5 width
			// ratio as their scale.
			Assert.Same(GameObject.Find("GUICamera").GetComponent<Camera>(), GameObject.Find("/BeachMenuManager/MainMenu/mainUI/CharaWindow00/Chara/Canvas").GetComponent<Canvas>().worldCamera);
			Assert.Equal(1.5f, GameObject.Find("/BeachMenuManager/MainMenu/mainUI/CharaWindow00/Chara/Canvas/MaxSpeed_Num").transform.localScale.x, 3);
			// The fade filter is scaled to the screen like the background and drawn at sorting
			// order 100.
			Transform filter = GameObject.Find("/Fade").transform.Find("Filter");
			Assert.Equal(new Vector3(1.5f, 2f, 1.125f), filter.localScale);
			Assert.Equal(100, filter.GetComponent<Renderer>().sortingOrder);

			// The BGM bar, 60 pixels above the centre, is now 120 above and 1.5 times as long: three quarters along it.
			play.Do("tap BeachMenuManager/MainTutorial/CloseButton", "swipe 870 660 870 660");
			// The bar is 400 × 1.5 = 600 pixels long, centred on x 720, so it runs from 420 to
			// 1020; x 870 lies 450 along it, and 450 / 600 = 0.75, at y 660 = 540 + 120.
			Assert.Equal(0.75f, Game.Instance.BGMVolume, 2);
			play.Do("tap BeachMenuManager/MainMenu/Help");
			Assert.Equal(80f, GameObject.Find("/BeachMenuManager/Help/HelpText").transform.localPosition.y, 3);
			play.Do("tap BeachMenuManager/Help/CloseButton");

			// The menu's GameStart plays its decide sound on release: a press alone logs no sound.
			Assert.DoesNotContain("sound SE_Decide", play.Do("press BeachMenuManager/MainMenu/GameStart"));
			Assert.Contains("sound SE_Decide", play.Do("release BeachMenuManager/MainMenu/GameStart"));

			// The sea surface's texture offset must move within 0.1 s.
			Renderer sea = GameObject.Find("/Beach/SeaSurface").GetComponent<Renderer>();
			float u = sea.material.mainTextureOffset.x;
			play.Do("wait 0.1");
			Assert.NotEqual(u, sea.material.mainTextureOffset.x);

			// Training's reward shows an Effect at 0.1 s that is gone by 1.6 s, leaving the GrowUp
			// window.
			play.Do("tap BeachMenuManager/TypeSelect/BackButton", "tap BeachMenuManager/MainMenu/mainUI/Training", "tap BeachMenuManager/RewardWindow/DecideButton", "wait 0.1");
			Assert.Contains("\n    Effect", play.Show());
			play.Do("wait 1.5");
			string screen = play.Show();
			Assert.DoesNotContain("\n    Effect", screen);
			Assert.Contains("GrowUp", screen);
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}
}
