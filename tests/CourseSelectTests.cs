/*
 * Tests the course select: a carousel of course icons that wraps round, the course page opened
 * from the centre icon, entry into a race, and unlocking a course with a rewarded video. ToMenu
 * and ToCourseSelect build the way there. Icon cuts one icon's block out of the tree that Show
 * prints, so that asserts see only that icon and its parts.
 */
using System.Collections.Generic;
using GoogleMobileAds.Api;
using Xunit;

public class CourseSelectTests
{
	/// <summary>
	/// The path prefix shared by the carousel's icons and its EnterButton under the Standard cup.
	/// </summary>
	const string Carousel = "CourseSelectSub/RotationGUIManager/Standard/";

	// A new user's way to the menu, past the menu's tutorial.
	static Play ToMenu()
	{
		// Play.ToMenu leaves the menu tutorial open, and it must close before the main menu's
		// buttons can be tapped.
		Play play = Play.ToMenu();
		play.Do("tap BeachMenuManager/MainTutorial/CloseButton");
		return play;
	}

	// On from the menu: Game Start, Standard.
	static Play ToCourseSelect()
	{
		Play play = ToMenu();
		play.Do("tap BeachMenuManager/MainMenu/GameStart", "tap BeachMenuManager/TypeSelect/Standard", "wait 1");
		return play;
	}

	// The lines that `show` printed for the carousel icon NAME: the icon and its parts.
	static string Icon(string screen, string name)
	{
		List<string> lines = new List<string>();
		bool inside = false;
		foreach (string line in screen.Split('\n'))
		{
			// A line with six spaces and then Course starts an icon's block, and the block runs
			// until the next such line, so the part lines printed beneath an icon are kept with
			// it.
			if (line.StartsWith("      Course"))
			{
				// The space after the name makes the match the whole name, so asking for one icon
				// never picks up another icon whose name only starts the same way.
				inside = line.StartsWith("      " + name + " ");
			}
			if (inside)
			{
				// Trimmed so that asserts can ignore depth.
				lines.Add(line.Trim());
			}
		}
		// If no icon has that name, the result is an empty string.
		return string.Join("\n", lines);
	}

	[Fact]
	public void TheCarouselTurnsByTapsAndSwipesAndShowsEachCourse()
	{
		using (Play play = ToMenu())
		{
			// The saved best result of course 1: two flags in its 3-point match.
			Game.Instance.StageInfoDataStandard[1].IsClearFlagNum = 2;
			play.Do("tap BeachMenuManager/MainMenu/GameStart", "tap BeachMenuManager/TypeSelect/Standard", "wait 1");
			string screen = play.Show();
			// With course 0 at the centre, course 14 shows because the carousel wraps round, but
			// course 3 does not.
			Assert.Contains("Course14", screen);
			Assert.DoesNotContain("Course03", screen);
			string icon = Icon(screen, "Course01");
			// Icons count cups from 1, so course 1 shows num_d_02; its two flags light Star2 but
			// leave Star3 off.
			Assert.Contains("CupLvNum sprite=num_d_02", icon);
			Assert.Contains("Title_meter sprite=cosel_title_20m_usa", icon);
			Assert.Contains("Title_type sprite=cosel_title_3point_en", icon);
			Assert.Contains("Star2 sprite=e_star_on", icon);
			Assert.Contains("Star3 sprite=e_star_off", icon);
			Assert.DoesNotContain("Lock", Icon(screen, "Course00"));

			// A swipe to the left brings course 1 to the centre.
			play.Do("swipe 700 270 300 270", "wait 0.5");
			screen = play.Show();
			// With course 1 at the centre, 14 drops out and 3 comes in, locked, at level 4.
			Assert.DoesNotContain("Course14", screen);
			icon = Icon(screen, "Course03");
			Assert.Contains("Lock", icon);
			Assert.Contains("CupLvNum sprite=num_d_04", icon);
			Assert.Contains("Title_meter sprite=cosel_title_35m_usa", icon);
			Assert.Contains("Title_type sprite=cosel_title_tournament_en", icon);
			Assert.Contains("Star1 sprite=e_star_off", icon);

			// The icon two to the left: two turns back, course 15 at the centre.
			play.Do("tap " + Carousel + "Course15", "wait 1");
			screen = play.Show();
			// With course 15 at the centre, 13 shows and 2 no longer does.
			Assert.Contains("Course13", screen);
			Assert.DoesNotContain("Course02", screen);

			// A second flick within a quarter second of the first is a flick too, not a long touch.
			List<string> lines = play.Do("swipe 500 270 420 270", "swipe 500 270 420 270");
			// Only the flick and long-touch lines are kept, and there must be exactly two left
			// flicks.
			Assert.Equal(new[] { "Flick : Left", "Flick : Left" }, lines.FindAll(line => line.StartsWith("Flick") || line == "Long Touch"));
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}

	[Fact]
	public void TheCentreCourseOpensItsPageWhichPagesWithTheArrows()
	{
		using (Play play = ToCourseSelect())
		{
			// Tapping the centre icon opens its page, not a video: the carousel goes, and the page
			// shows course 1's level, its opponents and the Entry button, with no Left button on
			// the first page.
			List<string> lines = play.Do("tap " + Carousel + "Course00", "wait 0.5");
			Assert.DoesNotContain("ad reward show", lines);
			string screen = play.Show();
			Assert.DoesNotContain("Course00", screen);
			Assert.Contains("CupLvNum sprite=num_d_01", screen);
			Assert.Contains("Title_meter sprite=cosel_title_20m_usa", screen);
			Assert.Contains("Title_num sprite=cosel_title_tournament_en", screen);
			Assert.Contains("Icon00 sprite=m_rank_star01", screen);
			Assert.Contains("Icon01 sprite=m_rank_star00", screen);
			Assert.Contains("Name sprite=cosel_name_npc_03_en", screen);
			Assert.Contains("EntryButton", screen);
			Assert.DoesNotContain("Clear", screen);
			Assert.DoesNotContain("  LeftButton", screen);

			// Two pages on: the third course, a locked Flag Hunt with other opponents and no entry.
			play.Do("tap CupSelect/RightButton", "tap CupSelect/RightButton");
			screen = play.Show();
			Assert.Contains("CupType sprite=cosel_lv_flaghunt_en", screen);
			Assert.Contains("CupLvNum sprite=num_d_03", screen);
			Assert.Contains("Icon01 sprite=m_rank_star01", screen);
			Assert.Contains("Name sprite=cosel_name_npc_06_en", screen);
			Assert.Contains("    Lock", screen);
			Assert.DoesNotContain("EntryButton", screen);
			Assert.Contains("  LeftButton", screen);
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}

	[Fact]
	public void TheEntryButtonStartsAFlagHuntRaceWithTheCoursesRunners()
	{
		using (Play play = ToCourseSelect())
		{
			// Course 2 is unlocked first so that the third page can be entered.
			Game.Instance.SetStageUnlockFlg(Mission.CupType.Standard, 2);
			play.Do("tap " + Carousel + "EnterButton", "tap CupSelect/RightButton", "tap CupSelect/RightButton");
			// Entry loads stage 2's scene with the course's rule, length and points, and its four
			// runners starting with Chara00.
			List<string> lines = play.Do("tap CupSelect/Window/EntryButton", "wait 2");
			Assert.Contains("scene FlagHunt02", lines);
			Assert.Equal(Mission.CupType.FlagHunt, Game.Instance.SelectCupType);
			Assert.Equal(Mission.CourseRule.Tournament, Game.Instance.SelectCourseRule);
			Assert.Equal(Mission.CourseLength.Short, Game.Instance.SelectCourseLength);
			Assert.Equal(3, Game.Instance.RuleGetPoint);
			Assert.Equal(2, Game.Instance.StageNo);
			Assert.Equal(new[] { Player2.CharaType.Chara00, Player2.CharaType.Chara01, Player2.CharaType.Chara03, Player2.CharaType.Chara06 },
				Game.Instance.TournamentCharaType);
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}

	[Fact]
	public void ARewardedVideoUnlocksTheFirstLockedCourseOnlyWhileOneIsLoaded()
	{
		// data is set inside try and read after finally; if an assert throws, the exception goes
		// on and the second Play never runs.
		string data = null;
		try
		{
			using (Play play = ToCourseSelect())
			{
				data = play.Data;
				// Centring course 1, the first locked course, puts the ad badge on its icon.
				play.Do("tap " + Carousel + "Course01", "wait 0.5");
				Assert.Contains("Ad sprite=so_ad_en", Icon(play.Show(), "Course01"));

				// The video that is loaded plays; none loads after it.
				RewardBasedVideoAd.NoFill = true;
				// EnterButton on the locked centre course plays the video; course 1 opens with the
				// bonus sound and a window showing stage 1 and level 2.
				List<string> lines = play.Do("tap " + Carousel + "EnterButton", "wait 0.1");
				Assert.Contains("ad reward show", lines);
				Assert.Contains("sound SE_bonus", lines);
				string screen = play.Show();
				Assert.Contains("Stage_Num sprite=thum_lv_01", screen);
				Assert.Contains("Lv_Num sprite=num_d_02", screen);
				Assert.DoesNotContain("Lock", Icon(screen, "Course01"));

				// Closed, the carousel turns again; the next locked course has no video to unlock it.
				play.Do("tap CourseSelectSub/RotationGUIManager/NextCupOpenWindow/OKButton", "swipe 700 270 300 270", "wait 0.5");
				screen = play.Show();
				Assert.DoesNotContain("NextCupOpenWindow", screen);
				// With no video loaded, course 2 gets neither a badge nor an Enter button, and
				// tapping it unlocks nothing.
				Assert.DoesNotContain("EnterButton", screen);
				Assert.DoesNotContain("Ad sprite", Icon(screen, "Course02"));
				lines = play.Do("tap " + Carousel + "Course02", "wait 0.1");
				Assert.DoesNotContain("ad reward show", lines);
				Assert.False(Game.Instance.GetStageUnlockFlg(Mission.CupType.Standard, 2));
				Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
			}
		}
		finally
		{
			// Put back even when an assert fails, so that later tests get videos.
			RewardBasedVideoAd.NoFill = false;
		}
		using (Play again = new Play(data))
		{
			// Course 1's unlock was saved and is read back on the new start.
			Assert.True(Game.Instance.GetStageUnlockFlg(Mission.CupType.Standard, 1));
		}
	}

	[Fact]
	public void ALockedCourseWithoutTheAdBadgeOpensNeitherItsPageNorAVideoFromItsIcon()
	{
		using (Play play = ToCourseSelect())
		{
			// Two left swipes centre course 2, and course 1, still locked, keeps the badge as the
			// first locked course.
			play.Do("swipe 700 270 300 270", "wait 0.5", "swipe 700 270 300 270", "wait 0.5");
			string screen = play.Show();
			Assert.Contains("Ad sprite=so_ad_en", Icon(screen, "Course01"));
			Assert.Contains("Lock", Icon(screen, "Course02"));
			List<string> lines = play.Do("tap " + Carousel + "Course02", "wait 0.5");
			Assert.DoesNotContain("ad reward show", lines);
			Assert.False(Game.Instance.GetStageUnlockFlg(Mission.CupType.Standard, 2));
			Assert.False(Play.Shown("CupSelect"));
		}
	}

	[Fact]
	public void TheCoursePageShowsTheNextOwnBannerEachTimeItOpens()
	{
		using (Play play = ToCourseSelect())
		{
			// Each opening of the page moves its own banner on: Banner00 with ad22 first, then
			// Banner01 with ad21, and only one shows at a time.
			play.Do("tap " + Carousel + "EnterButton");
			Assert.Contains("Banner00 sprite=ad22_en", play.Show());
			play.Do("tap CupSelect/BackButton", "tap " + Carousel + "EnterButton");
			string screen = play.Show();
			Assert.Contains("Banner01 sprite=ad21_en", screen);
			Assert.DoesNotContain("Banner00", screen);
		}
	}

	[Fact]
	public void BackGoesFromThePageToTheCarouselAtItsCourseAndOnToTheTypeSelect()
	{
		using (Play play = ToCourseSelect())
		{
			// Paging right to course 1 and going Back centres the carousel on course 1: course 3
			// shows and course 14 does not.
			play.Do("tap " + Carousel + "EnterButton", "tap CupSelect/RightButton", "tap CupSelect/BackButton", "wait 0.5");
			string screen = play.Show();
			Assert.DoesNotContain("CupSelect", screen);
			Assert.Contains("Course03", screen);
			Assert.DoesNotContain("Course14", screen);

			// Back from the carousel shows an interstitial and brings the type select back.
			List<string> lines = play.Do("tap CourseSelectSub/RotationGUIManager/BackButton");
			Assert.Contains("ad interstitial show", lines);
			screen = play.Show();
			Assert.Contains("TypeSelect", screen);
			Assert.DoesNotContain("Course00", screen);
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}
}
