/*
 * Checks the beach menu that a new user reaches: the character and stat panel, the menu tutorial,
 * character select, the help pages, the volume bars, training by rewarded video, the social pages
 * and the way on to the course select. Tests of saving read Data first, change things, then open a
 * second Play on the same Data to see what the new start loads.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BeachMenuTests
{
	const string Stats = "BeachMenuManager/MainMenu/mainUI/CharaWindow00/Chara/Canvas/";

	[Fact]
	public void TheMenuShowsThePlayersCharacterAndStats()
	{
		using (Play play = Play.ToMenu())
		{
			Assert.Contains("scene BeachMenu", play.Lines);
			// BGM_Menu must already be playing within the twenty lines after the scene loads;
			// GetRange throws if fewer than twenty lines follow, which fails the test.
			Assert.Contains("BGM_Menu is already playing.", play.Lines.GetRange(play.Lines.IndexOf("scene BeachMenu"), 20));
			Assert.Contains("CompleteFadeIn", play.Lines);
			string screen = play.Show();
			Assert.Contains("CharaName sprite=name_chara_00_en", screen);
			// The first character, pc00, starts at 50 of 100 in every stat.
			Assert.Contains("MaxSpeed_Num text=\"50/100\"", screen);
			Assert.Contains("Acceleration_Num text=\"50/100\"", screen);
			Assert.Contains("Reflection_Num text=\"50/100\"", screen);
			Assert.Contains("pc00", screen);
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}

	[Fact]
	public void ClosingTheMenuTutorialMakesTheNextStartGoStraightToTheMenu()
	{
		string data;
		using (Play play = Play.ToMenu())
		{
			data = play.Data;
			string screen = play.Show();
			// While the menu tutorial shows, GameStart is not on screen, and closing the tutorial
			// brings it back.
			Assert.Contains("MainTutorial", screen);
			Assert.DoesNotContain("GameStart", screen);
			play.Do("tap BeachMenuManager/MainTutorial/CloseButton");
			screen = play.Show();
			Assert.DoesNotContain("MainTutorial", screen);
			Assert.Contains("GameStart", screen);
		}
		using (Play again = new Play(data))
		{
			// On the second start the privacy policy is not asked again, and the title leads
			// straight to the menu with no tutorial.
			Assert.DoesNotContain("PrivacyPolicy", again.Show());
			Assert.Contains("scene BeachMenu", again.Do("tap TitleManager/GameStartButton", "wait 2"));
			Assert.DoesNotContain("MainTutorial", again.Show());
		}
	}

	[Fact]
	public void TheCharacterSelectPicksOnlyOpenCharactersAndSavesTheChoice()
	{
		string data;
		using (Play play = Play.ToMenu())
		{
			data = play.Data;
			// Opens character 3, so that Right taps from character 0 pass the locked character 1
			// and reach an open one.
			Game.Instance.SetCharaUseOpen(Player2.ModelNum.Model03);
			play.Do("tap BeachMenuManager/MainTutorial/CloseButton", "tap BeachMenuManager/MainMenu/mainUI/Charachange", "tap BeachMenuManager/CharaSelect/RightButton");
			string screen = play.Show();
			Assert.Contains("CharaName sprite=name_chara_01_en", screen);
			Assert.Contains("Lock sprite=chara_lock", screen);
			// A locked character shows no decide button, so the tap finds nothing to press and
			// says so in a no line.
			Assert.Contains("no BeachMenuManager/CharaSelect/DecideButton", play.Do("tap BeachMenuManager/CharaSelect/DecideButton"));

			play.Do("tap BeachMenuManager/CharaSelect/RightButton", "tap BeachMenuManager/CharaSelect/RightButton",
				"tap BeachMenuManager/CharaSelect/DecideButton", "wait 0.5");
			screen = play.Show();
			Assert.DoesNotContain("CharaSelect", screen);
			Assert.Contains("CharaName sprite=name_chara_03_en", screen);
			// The chosen model is spawned at the origin in its Wait state, and the panel shows its
			// own base stats.
			Assert.Contains("Chara03(Clone) state=Wait pos=(0.00,0.00,0.00)", screen);
			Assert.Contains("MaxSpeed_Num text=\"65/100\"", screen);
			Assert.Contains("Acceleration_Num text=\"38/100\"", screen);
			Assert.Contains("Reflection_Num text=\"48/100\"", screen);
		}
		using (Play again = new Play(data))
		{
			// The choice was saved: the new start reads character type 3.
			Assert.Equal(3, Game.Instance.IsUseCharaType);
		}
	}

	[Theory]
	[InlineData("en", "How to play")]
	[InlineData("jp", "遊び方")]
	public void HelpPagesTurnBothWaysAndWrap(string lang, string firstTitle)
	{
		// Runs once in English and once in Japanese, checking the first page's title in each.
		using (Play play = Play.ToMenu("--lang", lang))
		{
			play.Do("tap BeachMenuManager/MainTutorial/CloseButton", "tap BeachMenuManager/MainMenu/Help");
			string screen = play.Show();
			Assert.Contains("PageNum sprite=help_page_1", screen);
			Assert.Contains("HelpText text=\"" + firstTitle, screen);
			play.Do("tap BeachMenuManager/Help/NextButton");
			Assert.Contains("PageNum sprite=help_page_2", play.Show());
			// Back from page 2 goes to page 1, then wraps round to the last page, 20.
			play.Do("tap BeachMenuManager/Help/BackButton", "tap BeachMenuManager/Help/BackButton");
			screen = play.Show();
			Assert.Contains("PageNum sprite=help_page_20", screen);
			// Page 20 shows the text asset numbered 19, since pages count from 1 and assets from
			// 0; Show prints newlines as backslash-n, so they are escaped the same way before
			// comparing.
			Assert.Contains("HelpText text=\"" + AutoTextSetter.GetText("Text/" + lang + "/HelpText_19").Replace("\n", "\\n"), screen);
			play.Do("tap BeachMenuManager/Help/NextButton", "tap BeachMenuManager/Help/CloseButton");
			screen = play.Show();
			Assert.DoesNotContain("HelpText", screen);
			Assert.Contains("mainUI", screen);
		}
	}

	[Fact]
	public void VolumeBarsFollowATouchAlongThemAndTheVolumesAreKeptWhenTheGameEnds()
	{
		string data;
		using (Play play = Play.ToMenu())
		{
			data = play.Data;
			// The BGM bar is 400 pixels wide at the screen's centre, 60 pixels up; the SE bar 20 pixels down.
			play.Do("swipe 680 330 580 330");
			// With the centre at (480, 270), the BGM bar runs from x 280 to 680 at y 330; the
			// swipe ends at 580, and (580 − 280) / 400 = 0.75, a value that both Game and
			// SoundManager take.
			Assert.Equal(0.75f, Game.Instance.BGMVolume, 2);
			Assert.Equal(0.75f, SoundManager.Instance.BGMVolume, 2);
			// The SE bar is at y 250; ending at 300 gives (300 − 280) / 400 = 0.05.
			play.Do("swipe 480 250 300 250");
			Assert.Equal(0.05f, Game.Instance.SEVolume, 2);
			AudioSource ocean = null;
			// The looping ocean sound must follow the SE volume; if no source plays SE_Ocean,
			// ocean stays null and the check below throws.
			foreach (AudioSource source in SoundManager.Instance.GetComponents<AudioSource>())
			{
				if (source.loop && source.clip != null && source.clip.name == "SE_Ocean") ocean = source;
			}
			Assert.Equal(0.05f, ocean.volume, 2);
			// Quitting ends the game, and the second start must read both volumes back.
			play.Do("quit");
		}
		using (Play again = new Play(data))
		{
			Assert.Equal(0.75f, Game.Instance.BGMVolume, 2);
			Assert.Equal(0.05f, Game.Instance.SEVolume, 2);
		}
	}

	[Fact]
	public void TrainingByRewardedVideoRaisesEachStatAndSavesIt()
	{
		string data;
		using (Play play = Play.ToMenu())
		{
			data = play.Data;
			play.Do("tap BeachMenuManager/MainTutorial/CloseButton", "tap BeachMenuManager/MainMenu/mainUI/Training");
			// The rewarded video plays, and the GrowUp window shows each stat's gain.
			List<string> lines = play.Do("tap BeachMenuManager/RewardWindow/DecideButton", "wait 0.1");
			Assert.Contains("ad reward show", lines);
			string screen = play.Show();
			Assert.Contains("GrowUp", screen);
			int[] ups = { Game.Instance.growUpSpeed, Game.Instance.growUpAcceleration, Game.Instance.growUpReflection };
			foreach (int up in ups)
			{
				// Each gain lies between 5 and 7, and the first gain is also shown as its number
				// sprite.
				Assert.InRange(up, 5, 7);
			}
			Assert.Contains("UpNum_00 sprite=num_e_" + ups[0], screen);
			play.Do("tap BeachMenuManager/GrowUp/CloseButton", "wait 0.1");
			screen = play.Show();
			// After the window closes, each stat shows its base of 50 plus its gain; a gain of 6,
			// for example, shows as 56/100.
			Assert.Contains("MaxSpeed_Num text=\"" + (50 + ups[0]) + "/100\"", screen);
			Assert.Contains("Reflection_Num text=\"" + (50 + ups[2]) + "/100\"", screen);
			Assert.Contains("pc00", screen);
		}
		using (Play again = new Play(data))
		{
			Assert.InRange(Game.Instance.IsPowerUpCharacter[1, 0], 5, 7);
		}
	}

	[Fact]
	public void AStatShowsItsWholeValue()
	{
		string data;
		using (Play play = Play.ToMenu())
		{
			data = play.Data;
			// A power-up of 3 on the base of 50 must show as 53 after a restart: the whole sum,
			// not just the base.
			Game.Instance.IsPowerUpCharacter[0, 0] = 3;
			play.Do("tap BeachMenuManager/MainTutorial/CloseButton");
		}
		using (Play again = new Play(data))
		{
			again.Do("tap TitleManager/GameStartButton", "wait 2");
			Assert.Contains("MaxSpeed_Num text=\"53/100\"", again.Show());
		}
	}

	[Fact]
	public void TrainingNeverRaisesAStatPast100()
	{
		using (Play play = Play.ToMenu())
		{
			// The base of 50 plus a power-up of 48 is 98, so a training gain of 5 to 7 is cut to
			// 2, which brings the stat to 100 (50 + 50).
			Game.Instance.IsPowerUpCharacter[0, 0] = 48;
			play.Do("tap BeachMenuManager/MainMenu/mainUI/Training", "tap BeachMenuManager/RewardWindow/DecideButton", "wait 0.1");
			Assert.Equal(2, Game.Instance.growUpSpeed);
			Assert.Equal(50, Game.Instance.IsPowerUpCharacter[0, 0]);
		}
	}

	[Fact]
	public void LeaderboardAndAchievementButtonsOpenTheirPages()
	{
		using (Play play = Play.ToMenu())
		{
			List<string> lines = play.Do("tap BeachMenuManager/MainMenu/Leaderboard", "tap BeachMenuManager/MainMenu/Achievement");
			Assert.Contains("social leaderboard", lines);
			Assert.Contains("social achievements", lines);
		}
	}

	[Fact]
	public void TheTypeSelectOpensTheCourseSelectAndCloses()
	{
		using (Play play = Play.ToMenu())
		{
			// The type select is open once the tutorial closes; its Back closes it, and GameStart
			// opens it again.
			play.Do("tap BeachMenuManager/MainTutorial/CloseButton", "tap BeachMenuManager/TypeSelect/BackButton");
			Assert.DoesNotContain("TypeSelect", play.Show());
			play.Do("tap BeachMenuManager/MainMenu/GameStart");
			Assert.Contains("TypeSelect", play.Show());
			// Standard, followed by a one-second wait, replaces the type select with the course
			// select.
			play.Do("tap BeachMenuManager/TypeSelect/Standard", "wait 1");
			string screen = play.Show();
			Assert.DoesNotContain("TypeSelect", screen);
			Assert.Contains("CourseSelectSub", screen);
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}
}
