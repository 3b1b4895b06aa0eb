/*
 * Plays the game through Play, which sends typed commands to a host and keeps every printed line,
 * and checks what follows a round: tournament and point-match results, course clear and loss, the
 * retry, retiring, the grow-up window, Flag Hunt's sonar, the sea, the sand obstacles and the
 * pause. Each test opens its own Play in a using block, and the Play is disposed at the end of the
 * block. Tests that check saving keep Play.Data and open a second Play on the same folder. Some
 * tests overwrite Game.Instance fields between commands, so the order of those writes and the Do
 * calls decides what the next tap sees.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The cup after a round: the tournament's and the point match's results, clearing and losing a course, the retry, the way back to
// the menu, Flag Hunt, the sea, the obstacles, the pause and the achievements.
public class CupTests
{
	/// <summary>
	/// Path prefix of the result GUI, under which NextStage, ExitResult, GrowUp, RetireWindow and
	/// NextCupOpenWindow are tapped or looked up.
	/// </summary>
	const string Result = "BeachGameGUIManager/Result/";

	/// <summary>
	/// Splitting on the string gives one more piece than there are matches, so "a;b;c".Split(";")
	/// has 3 pieces and gives 2. A screen without the part gives 0.
	/// </summary>
	static int Count(string screen, string part) => screen.Split(part).Length - 1;

	/// <summary>
	/// Each test ends with this check, so a flow whose steps all pass still fails if any printed
	/// line starts with "error".
	/// </summary>
	static bool NoErrors(Play play) => !play.Lines.Any(line => line.StartsWith("error"));

	// A runner's distance on the ground (x, z) to a point.
	static float Flat(Vector3 a, Vector3 b) => new Vector2(a.x - b.x, a.z - b.z).magnitude;

	/// <summary>
	/// Standard course 1 runs as a tournament: four runners and three flags, then three and two,
	/// then two and one. Each win drops the runner left without a flag, and the third win clears
	/// the course.
	/// </summary>
	[Fact]
	public void ATournamentDropsTheRunnersLeftWithoutAFlagAndWinningItsLastRoundClearsTheCourse()
	{
		string data;
		using (Play play = Play.ToRace())
		{
			// The save folder is kept so the second Play below can reopen it and check what the
			// clear stored.
			data = play.Data;
			// Round 1: four runners, three flags; the opponent left without one drops out.
			play.WinRound();
			// TournamentCharaFlg holds one bool per runner, and after round 1 three of the four
			// are true, one for each runner going on.
			Assert.Equal(3, Game.Instance.TournamentCharaFlg.Count(flag => flag));
			string screen = play.Show();
			Assert.Contains("NextStage [button]", screen);
			Assert.DoesNotContain("ExitResult", screen);
			// NextStage reloads the same scene, Standard00, for the next round, and 3 seconds of
			// frames let it load.
			Assert.Contains("scene Standard00", play.Do("tap " + Result + "NextStage", "wait 3"));
			screen = play.Show();
			// Every runner model prints "(Clone) state=Standby" at the start of a round, so this
			// counts the runners left, with one uncaught flag fewer than runners.
			Assert.Equal(3, Count(screen, "(Clone) state=Standby"));
			Assert.Equal(2, Count(screen, "BeachFlag(Clone) caught=False"));

			// Round 2: three runners, two flags.
			play.WinRound();
			Assert.Equal(2, Game.Instance.TournamentCharaFlg.Count(flag => flag));
			play.Do("tap " + Result + "NextStage", "wait 3");
			screen = play.Show();
			Assert.Equal(2, Count(screen, "(Clone) state=Standby"));
			Assert.Equal(1, Count(screen, "BeachFlag(Clone) caught=False"));

			// The last round won: the clear banner and jingle, the best stars, the course cleared and the next one opened.
			play.WinRound();
			// The third win prints the win jingle and reports 100 progress for the course's
			// achievement.
			Assert.Contains("sound JIN_Win", play.Lines);
			Assert.Contains("social progress achievement_stage_00 100", play.Lines);
			screen = play.Show();
			Assert.Contains("StageClearScale sprite=stage_clear", screen);
			Assert.Contains("ExitResult [button]", screen);
			Assert.DoesNotContain("NextStage", screen);
			// The stored star count for course index 0 is 3 after the clear.
			Assert.Equal(3, Game.Instance.StageInfoDataStandard[0].IsClearFlagNum);
			Assert.True(Game.Instance.GetStageClearFlg(Mission.CupType.Standard, 0));
			Assert.True(Game.Instance.GetStageUnlockFlg(Mission.CupType.Standard, 1));

			// The grow-up window, the next course's window, the course select with course 2 open.
			play.Do("tap " + Result + "ExitResult", "tap " + Result + "GrowUp/CloseButton");
			screen = play.Show();
			Assert.Contains("Stage_Num sprite=thum_lv_01", screen);
			// Closing the next-course window goes to BeachMenu, where course 2 (Course01) is shown
			// without its Lock child.
			Assert.Contains("scene BeachMenu", play.Do("tap " + Result + "NextCupOpenWindow/CloseButton", "wait 3"));
			Assert.True(Play.Shown("CourseSelectSub/RotationGUIManager/Standard/Course01"));
			Assert.False(Play.Shown("CourseSelectSub/RotationGUIManager/Standard/Course01/Lock"));
			Assert.True(NoErrors(play));
		}
		// No taps are made here: loading the kept folder alone must give back the clear, the
		// unlock and the star count.
		using (Play again = new Play(data))
		{
			Assert.True(Game.Instance.GetStageClearFlg(Mission.CupType.Standard, 0));
			Assert.True(Game.Instance.GetStageUnlockFlg(Mission.CupType.Standard, 1));
			Assert.Equal(3, Game.Instance.StageInfoDataStandard[0].IsClearFlagNum);
		}
	}

	// Course 2's point match (3 points): its first round won, the point window's flags drawn.
	static Play ToPointWindow()
	{
		// ToRace(1) unlocks course index 1 and pages to it, and that course is a point match to 3
		// points.
		Play play = Play.ToRace(1);
		play.WinRound();
		// The wait lasts until the point window's NextStage shows, which is the state the
		// point-window tests start from.
		Assert.True(play.Until(() => Play.Shown(Result + "NextStage"), 5f));
		return play;
	}

	/// <summary>
	/// In course 2 each caught flag is worth one point. After the player's win the player has 1
	/// point and the total is 2, one point for each of the two flags.
	/// </summary>
	[Fact]
	public void APointMatchRoundGivesEachFlagAPointShownInThePointWindowAndGoesOnWithAllFourRunners()
	{
		using (Play play = ToPointWindow())
		{
			Assert.Equal(1, Game.Instance.TournamentCharaPoint[0]);
			Assert.Equal(2, Game.Instance.TournamentCharaPoint.Sum());
			string screen = play.Show();
			// The window shows the 3-point title, round 1 and the player's name sprite. The count
			// checks below find two GetFlag and two Flag sprites, one pair per caught flag.
			Assert.Contains("Title sprite=title_3p_en", screen);
			Assert.Contains("TitleNum sprite=title_3", screen);
			Assert.Contains("StageNum sprite=title_r1", screen);
			Assert.Contains("Name sprite=cosel_name_pc_00_en", screen);
			Assert.Equal(2, Count(screen, "GetFlag sprite=result_getflag"));
			Assert.Equal(2, Count(screen, "Flag sprite=result_flag"));
			// Game time stands still while the point window is up.
			Assert.Equal(0f, Time.timeScale);

			// No runner has the points yet: the next round, no one out.
			Assert.Contains("scene Standard01", play.Do("tap " + Result + "NextStage", "wait 3"));
			Assert.Equal(1, Game.Instance.GameNowStageNum);
			screen = play.Show();
			Assert.Equal(4, Count(screen, "(Clone) state=Standby"));
			Assert.Equal(2, Count(screen, "BeachFlag(Clone) caught=False"));
			Assert.True(NoErrors(play));
		}
	}

	/// <summary>
	/// All four runners are set one point short before the round. The win adds a point to the
	/// player and to the one other catcher, so exactly two runners reach 3.
	/// </summary>
	[Fact]
	public void WithEveryRunnerOnePointShortNoMoreThanTwoReachThePointsSoAWinningPlayerGoesToThePlayOff()
	{
		using (Play play = Play.ToRace(1))
		{
			// The points are written while the race is still loading, so the round adds to 2
			// instead of 0.
			Game.Instance.TournamentCharaPoint = new[] { 2, 2, 2, 2 };
			play.WinRound();
			Assert.True(play.Until(() => Play.Shown(Result + "NextStage"), 5f));
			Assert.Equal(3, Game.Instance.TournamentCharaPoint[0]);
			Assert.Equal(2, Game.Instance.TournamentCharaPoint.Count(points => points == 3));
			play.Do("tap " + Result + "NextStage", "wait 3");
			// GameNowStageNum jumps to StageNum - 1, the play-off round, and no lose jingle is
			// printed.
			Assert.Equal(BeachGameBase.Instance.StageNum - 1, Game.Instance.GameNowStageNum);
			Assert.DoesNotContain("sound JIN_Lose", play.Lines);
			Assert.True(NoErrors(play));
		}
	}

	/// <summary>
	/// When the player loses and refuses the retry, the round still counts in a point match. The
	/// two opponents who caught flags get a point each and the match goes on.
	/// </summary>
	[Fact]
	public void APointMatchRoundLostWithTheRetryRefusedGivesTheOpponentsTheirPointsAndTheMatchGoesOn()
	{
		using (Play play = Play.ToRace(1))
		{
			// The player stays down while the opponents catch both flags.
			LoseRound(play);
			Assert.True(play.Until(() => Play.Shown("GameProductionManager/RetryUI"), 5f));
			play.Do("tap GameProductionManager/RetryUI/CancelButton");
			Assert.True(play.Until(() => Play.Shown(Result + "NextStage"), 8f));
			// The player has 0 points and the two points sum to 2.
			Assert.Equal(0, Game.Instance.TournamentCharaPoint[0]);
			Assert.Equal(2, Game.Instance.TournamentCharaPoint.Sum());
			Assert.Equal(2, Count(play.Show(), "GetFlag sprite=result_getflag"));
			Assert.DoesNotContain("sound JIN_Lose", play.Lines);
			Assert.Contains("scene Standard01", play.Do("tap " + Result + "NextStage", "wait 3"));
			Assert.Equal(1, Game.Instance.GameNowStageNum);
			Assert.True(NoErrors(play));
		}
	}

	/// <summary>
	/// The points are overwritten while the point window is up, and tapping NextStage then judges
	/// them. Here the player is alone at 3, which wins course 2 and unlocks course 3.
	/// </summary>
	[Fact]
	public void ThePlayerAloneReachingThePointsWinsTheCourseAndReportsItsAchievement()
	{
		using (Play play = ToPointWindow())
		{
			Game.Instance.TournamentCharaPoint = new[] { 3, 1, 1, 0 };
			play.Do("tap " + Result + "NextStage", "wait 3");
			Assert.Contains("sound JIN_Win", play.Lines);
			Assert.Contains("social progress achievement_stage_01 100", play.Lines);
			// The regular expression accepts either the Slide or the Scale clear banner.
			Assert.Matches("StageClear(Slide|Scale) sprite=stage_clear", play.Show());
			Assert.True(Game.Instance.GetStageClearFlg(Mission.CupType.Standard, 1));
			Assert.True(Game.Instance.GetStageUnlockFlg(Mission.CupType.Standard, 2));
			Assert.True(play.Until(() => Play.Shown(Result + "ExitResult"), 10f));
			Assert.True(NoErrors(play));
		}
	}

	[Fact]
	public void AnotherRunnerReachingThePointsLosesTheCourse()
	{
		using (Play play = ToPointWindow())
		{
			// An opponent at 3 and the player at 1 end the match as a loss: the lose jingle, no
			// win jingle, and course index 1 stays uncleared.
			Game.Instance.TournamentCharaPoint = new[] { 1, 3, 1, 1 };
			play.Do("tap " + Result + "NextStage", "wait 3");
			Assert.Contains("sound JIN_Lose", play.Lines);
			Assert.DoesNotContain("sound JIN_Win", play.Lines);
			Assert.Contains("StageLose sprite=stage_lose", play.Show());
			Assert.False(Game.Instance.GetStageClearFlg(Mission.CupType.Standard, 1));
			Assert.True(play.Until(() => Play.Shown(Result + "ExitResult"), 10f));
			Assert.True(NoErrors(play));
		}
	}

	[Fact]
	public void APointTieOfThePlayerAndAnotherGoesToAPlayOffWhoseWinClearsTheCourse()
	{
		using (Play play = ToPointWindow())
		{
			// With the player and runner 1 tied at 3, NextStage sets up the play-off. It uses
			// round index StageNum - 1, marks only those two runners in TournamentCharaFlg, and
			// places one flag and the play-off title.
			Game.Instance.TournamentCharaPoint = new[] { 3, 3, 1, 0 };
			Assert.Contains("scene Standard01", play.Do("tap " + Result + "NextStage", "wait 3"));
			Assert.Equal(BeachGameBase.Instance.StageNum - 1, Game.Instance.GameNowStageNum);
			Assert.Equal(new[] { true, true, false, false }, Game.Instance.TournamentCharaFlg);
			string screen = play.Show();
			Assert.Equal(2, Count(screen, "(Clone) state=Standby"));
			Assert.Equal(1, Count(screen, "BeachFlag(Clone) caught=False"));
			Assert.Contains("Round sprite=title_playoff_en", screen);

			// Winning the one-flag play-off clears course index 1 with the win jingle.
			play.WinRound();
			Assert.Contains("sound JIN_Win", play.Lines);
			Assert.True(Game.Instance.GetStageClearFlg(Mission.CupType.Standard, 1));
			Assert.True(NoErrors(play));
		}
	}

	// The player stays down at the signal until the opponents have taken every flag.
	static void LoseRound(Play play)
	{
		// ToSignal runs the countdown out, and without GetUp the player never rises.
		play.ToSignal();
		// The flag-miss sound is searched for only among lines printed after this call, for up to
		// 15 seconds.
		Assert.True(play.UntilPrinted("sound JIN_FlagMiss", 15f));
	}

	[Fact]
	public void ALostRoundOffersARetryWhoseRewardRestartsTheRoundOnceThenTheCourseIsLost()
	{
		using (Play play = Play.ToRace())
		{
			LoseRound(play);
			Assert.True(play.Until(() => Play.Shown("GameProductionManager/RetryUI"), 5f));
			Assert.Contains("Title sprite=retry_title_en", play.Show());
			Assert.Equal(0f, Time.timeScale);
			// The retry plays a rewarded ad and reloads Standard00 at round index 0 with all four
			// runners.
			List<string> lines = play.Do("tap GameProductionManager/RetryUI/RetryButton", "wait 3");
			Assert.Contains("ad reward show", lines);
			Assert.Contains("scene Standard00", lines);
			Assert.Equal(0, Game.Instance.GameNowStageNum);
			Assert.Equal(4, Count(play.Show(), "(Clone) state=Standby"));

			// Lost again: no second offer; the lose banner and jingle.
			LoseRound(play);
			// After the second loss in the same attempt, the lose jingle comes within 8 seconds
			// and the retry window is not offered again.
			Assert.True(play.UntilPrinted("sound JIN_Lose", 8f));
			Assert.False(Play.Shown("GameProductionManager/RetryUI"));
			Assert.Contains("StageLose sprite=stage_lose", play.Show());
			Assert.True(NoErrors(play));
		}
	}

	[Fact]
	public void RefusingTheRetryLosesTheCourseAndTheWayBackToTheMenuGrowsTheStatsUpTo100()
	{
		string data;
		using (Play play = Play.ToRace())
		{
			data = play.Data;
			LoseRound(play);
			Assert.True(play.Until(() => Play.Shown("GameProductionManager/RetryUI"), 5f));
			Assert.Contains("sound JIN_Lose", play.Do("tap GameProductionManager/RetryUI/CancelButton", "wait 3"));
			Assert.Contains("StageLose sprite=stage_lose", play.Show());
			Assert.True(play.Until(() => Play.Shown(Result + "ExitResult"), 10f));

			// The speed one short of 100 (its base 50): it grows by one; the others by what the loss gave them.
			Game.Instance.IsPowerUpCharacter[0, 0] = 49;
			// The value is read before ExitResult applies the growth, so the check after it can
			// compare the second stat with it.
			int acceleration = Game.Instance.growUpAcceleration;
			play.Do("tap " + Result + "ExitResult");
			string screen = play.Show();
			Assert.Contains("GrowUp sprite=window_growup", screen);
			// Speed is set to 49, and 49 plus its base of 50 gives 99, so it grows only by one to
			// 50 (a total of 100), and the window shows 1.
			Assert.Contains("UpNum_00 sprite=num_e_1", screen);
			Assert.Equal(50, Game.Instance.IsPowerUpCharacter[0, 0]);
			Assert.Equal(acceleration, Game.Instance.IsPowerUpCharacter[1, 0]);
			Assert.Contains("scene BeachMenu", play.Do("tap " + Result + "GrowUp/CloseButton", "wait 3"));
			Assert.True(NoErrors(play));
		}
		// The reopened folder has the grown speed of 50.
		using (Play again = new Play(data))
		{
			Assert.Equal(50, Game.Instance.IsPowerUpCharacter[0, 0]);
		}
	}

	/// <summary>
	/// The retire window opens from a result and can be closed. Retrying from the pause restarts
	/// the cup at its first round, and retiring from a result goes back to the menu.
	/// </summary>
	[Fact]
	public void TheRetireWindowOpensAndClosesAndRetryRestartsTheCupFromItsFirstRound()
	{
		using (Play play = Play.ToRace())
		{
			play.WinRound();
			// RetireButton is a child of NextStage. While its window is up, NextStage is hidden
			// and no longer appears on the screen.
			play.Do("tap " + Result + "NextStage/RetireButton");
			string screen = play.Show();
			Assert.Contains("Title sprite=retire_title_en", screen);
			Assert.DoesNotContain("NextStage", screen);
			play.Do("tap " + Result + "RetireWindow/Window/NoButton");
			Assert.False(Play.Shown(Result + "RetireWindow"));
			Assert.True(Play.Shown(Result + "NextStage"));

			// Round 2, paused: Retry goes back to round 1 with all four runners and the course demo.
			play.Do("tap " + Result + "NextStage", "wait 3");
			Assert.Equal(1, Game.Instance.GameNowStageNum);
			// The demo is skipped and a second of frames runs before the pause is tapped, so the
			// pause happens during the race itself.
			play.Do("tap BeachGameGUIManager/SkipButton", "wait 1", "tap BeachGameGUIManager/Main/PauseButton");
			// Retry from the pause reloads Standard00 at round index 0 with four runners and puts
			// the game back in its course demo.
			Assert.Contains("scene Standard00", play.Do("tap BeachGameGUIManager/Pause/RetryButton", "wait 3"));
			Assert.Equal(0, Game.Instance.GameNowStageNum);
			Assert.Equal(4, Count(play.Show(), "(Clone) state=Standby"));
			Assert.Equal(BeachGameBase.GameState.GameDemo, BeachGameBase.Instance.NowGameState);

			// Retiring from a result goes back to the menu.
			play.WinRound();
			play.Do("tap " + Result + "NextStage/RetireButton");
			Assert.Contains("scene BeachMenu", play.Do("tap " + Result + "RetireWindow/Window/YesButton", "wait 3"));
			Assert.True(NoErrors(play));
		}
	}

	// The seconds that the sonar shows before the flag map opens (one digit: under 10).
	static int Sonar(string screen)
	{
		// A Num01 digit would mean 10 or more, which this single-digit parse cannot read.
		Assert.DoesNotContain("Num01", screen);
		// Group 1 is the one digit after sonar_num_. With no match, int.Parse gets an empty string
		// and throws, which fails the test.
		return int.Parse(System.Text.RegularExpressions.Regex.Match(screen, @"Num00 sprite=sonar_num_(\d)").Groups[1].Value);
	}

	[Fact]
	public void FlagHuntPlacesTheFlagsOnOpenAndHiddenCandidatesCountsTheSonarDownAndMapsThePlayerAndTheFlags()
	{
		// ToRace(2) loads FlagHunt02 with three flags. Each flag stands on a candidate point, and
		// the checks require at least one open and at least one hidden candidate.
		using (Play play = Play.ToRace(2))
		{
			Assert.Contains("scene FlagHunt02", play.Lines);
			FlagManager flags = FlagManager.Instance;
			Assert.Equal(3, flags.FlagNowNum);
			bool open = false, hidden = false;
			for (int i = 0; i < flags.FlagNowNum; i++)
			{
				// GetSelectFlagNum maps flag i to the candidate point it was placed on, so the two
				// positions must be equal.
				int point = flags.GetSelectFlagNum(i);
				Assert.Equal(flags.GetCandidatePos(point), flags.GetFlagPos(i));
				// The two flags are ORed over all the flags, so one open candidate and one hidden
				// candidate are enough to pass.
				open |= flags.GetFlagOpenFlg(point);
				hidden |= !flags.GetFlagOpenFlg(point);
			}
			Assert.True(open && hidden);

			// At the signal each opponent picks a flag by its AI type; the one that marks the player takes the flag nearest to them.
			play.ToSignal();
			for (int npc = 1; npc < 4; npc++)
			{
				Assert.True(Play.Runner(npc).TargetFlagNum >= 0);
			}
			// Single throws unless exactly one of the three opponents has the MarkPoint AI.
			Player2 marker = Enumerable.Range(1, 3).Select(Play.Runner).Single(npc => npc.NPCTargetAI == Player2.NPCTargetAIType.MarkPoint);
			Vector3 player = Play.Runner(0).transform.position;
			// The nearest flag is chosen by distance on the ground alone, with height ignored, and
			// that is the flag the marker must target.
			int nearest = Enumerable.Range(0, 3).OrderBy(i => Flat(flags.GetFlagPos(i), player)).First();
			Assert.Equal(nearest, marker.TargetFlagNum);

			// The sonar counts 10 seconds down from the player's getting up; then the map shows the player and the flags.
			play.GetUp();
			// Just after the player gets up, the sonar shows a count from 6 to 9.
			int count = Sonar(play.Show());
			Assert.InRange(count, 6, 9);
			play.Do("wait 3");
			string screen = play.Show();
			// After 3 seconds the count must have dropped by 2 to 4, allowing for frame timing.
			// For example, a first reading of 8 must now read 4, 5 or 6.
			Assert.InRange(Sonar(screen), count - 4, count - 2);
			Assert.DoesNotContain("FlagMap sprite", screen);
			// When the count runs out, the map replaces FlagMapBefore within 9 seconds.
			Assert.True(play.Until(() => Play.Shown("BeachGameGUIManager/Main/FlagMap"), 9f));
			screen = play.Show();
			Assert.DoesNotContain("FlagMapBefore", screen);
			Assert.Contains("Player sprite=sonar_player", screen);
			// There is one sonar flag per uncaught flag, so with one of three flags caught, 2 are
			// drawn.
			Assert.Equal(3 - Enumerable.Range(0, 3).Count(i => flags.GetCatchFlag(i)), Count(screen, "sprite=sonar_flag"));
			Assert.True(NoErrors(play));
		}
	}

	[Fact]
	public void AtSeaTheFlagsStandAtTheBuoysARunnerInDeepWaterSwimsAndASwimmingCatchTakesTheBuoysFlag()
	{
		// Course index 4 is the sea course.
		using (Play play = Play.ToRace(4))
		{
			FlagManager flags = FlagManager.Instance;
			// Course 5 is 35 m long: its flags stand 35 m out.
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal(35f, flags.GetFlagPos(i).z);
				// Each flag stands at the position of the buoy object with the same index, /buoy0
				// to /buoy2.
				Assert.Equal(flags.GetFlagPos(i), GameObject.Find("/buoy" + i).transform.position);
			}
			play.ToSignal();
			play.GetUp();
			// Three run taps carry the player into the water. The Swim state and a height below 0
			// show the swim.
			play.Do("tap BeachGameGUIManager/Main/RunButton", "tap BeachGameGUIManager/Main/RunButton", "tap BeachGameGUIManager/Main/RunButton");
			Assert.True(play.Until(() => Play.Runner(0).NowState == Player2.PlayerState.Swim, 5f));
			Assert.True(Play.Runner(0).transform.position.y < 0f);

			// An opponent's swimming catch: the buoy's flag gone, the flag in the swimmer's hand.
			Assert.True(play.Until(() => Enumerable.Range(1, 3).Any(npc => Play.Runner(npc).GetComponentInChildren<Flag>() != null), 30f));
			Player2 swimmer = Enumerable.Range(1, 3).Select(Play.Runner).First(npc => npc.GetComponentInChildren<Flag>() != null);
			Assert.True(swimmer.transform.position.y < 0f);
			Assert.Equal("hand_L", swimmer.GetComponentInChildren<Flag>().transform.parent.name);
			int taken = Enumerable.Range(0, 3).Count(i => flags.GetCatchFlag(i));
			// The number of buoys whose flag_00 child can no longer be found must equal the number
			// of caught flags.
			Assert.Equal(taken, Enumerable.Range(0, 3).Count(i => !Play.Shown("buoy" + i + "/buoy_null/flag_00")));
			Assert.True(NoErrors(play));
		}
	}

	[Fact]
	public void OnTheSandACastleAndDriftwoodTripARunnerThatDoesNotJumpTheCastleBreaksAndTheWoodSinksAndRises()
	{
		// Course index 3 has the sand castle and the driftwood.
		using (Play play = Play.ToRace(3))
		{
			play.ToSignal();
			play.GetUp();
			play.Do("tap BeachGameGUIManager/Main/RunButton", "tap BeachGameGUIManager/Main/RunButton", "tap BeachGameGUIManager/Main/RunButton");
			Player2 player = Play.Runner(0);
			Assert.True(play.Until(() => player.StumbleFlag, 5f));
			Assert.Contains("sound SE_Castle", play.Lines);
			// The castle the player tripped on is taken to be the one nearest on the ground. It
			// must be broken and its animator must be in the Start state.
			Castle castle = UnityEngine.Object.FindObjectsOfType<Castle>().OrderBy(c => Flat(c.transform.position, player.transform.position)).First();
			Assert.True(castle.BreakFlg);
			Assert.True(castle.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Start"));

			// The driftwood 12 m out: tripped over, it sinks into the sand and comes up again.
			Transform wood = GameObject.Find("/Beach/DriftWood").transform;
			Assert.True(play.Until(() => !player.StumbleFlag, 5f));
			// The first trip has to end before the second begins, and the second trip is the
			// driftwood's, checked by the player's z of 11 to 13.5 around the 12 m mark.
			Assert.True(play.Until(() => player.StumbleFlag, 5f));
			Assert.InRange(player.transform.position.z, 11f, 13.5f);
			// The wood drops below -1.4 within 8 seconds, then rises above -1.35 within 3 seconds.
			Assert.True(play.Until(() => wood.position.y < -1.4f, 8f));
			Assert.True(play.Until(() => wood.position.y > -1.35f, 3f));
			Assert.True(NoErrors(play));
		}
	}

	[Fact]
	public void AJellyfishInTheSeaMakesASwimmerStruggle()
	{
		using (Play play = Play.ToRace(4))
		{
			play.ToSignal();
			play.GetUp();
			play.Do("tap BeachGameGUIManager/Main/RunButton", "tap BeachGameGUIManager/Main/RunButton", "tap BeachGameGUIManager/Main/RunButton");
			Player2 player = Play.Runner(0);
			Assert.True(play.Until(() => player.NowState == Player2.PlayerState.Swim, 5f));
			Animator animator = player.GetComponentInChildren<Animator>();
			// The condition taps Run on every 0.1 second step so the swimmer keeps moving until
			// animMogaku is set. The struggle also sets StumbleFlag.
			Assert.True(play.Until(() => { play.Do("tap BeachGameGUIManager/Main/RunButton"); return animator.GetBool("animMogaku"); }, 12f));
			Assert.True(player.StumbleFlag);
			Assert.True(NoErrors(play));
		}
	}

	[Fact]
	public void LeavingTheCourseShowsTheCourseOutSprite()
	{
		using (Play play = Play.ToRace())
		{
			play.ToSignal();
			play.GetUp();
			play.Do("tap BeachGameGUIManager/Main/RunButton", "tap BeachGameGUIManager/Main/RunButton", "tap BeachGameGUIManager/Main/RunButton");
			// Steered a quarter turn to the left, off the side of the beach.
			for (int i = 0; i < 18; i++)
			{
				// There are 18 presses of the left key, each followed by a tenth of a second.
				play.Do("key left", "wait 0.1");
			}
			// The sprite is not shown right after the steering, and it must appear within 10
			// seconds.
			Assert.False(Play.Shown("BeachGameGUIManager/CourseOut"));
			Assert.True(play.Until(() => Play.Shown("BeachGameGUIManager/CourseOut"), 10f));
			Assert.Contains("CourseOut sprite=course_out", play.Show());
			Assert.True(NoErrors(play));
		}
	}

	[Fact]
	public void ThePauseButtonStopsTheRaceUnderThePauseWindowAndClosingItGoesOn()
	{
		using (Play play = Play.ToRace())
		{
			play.ToSignal();
			play.GetUp();
			play.Do("tap BeachGameGUIManager/Main/RunButton", "tap BeachGameGUIManager/Main/RunButton");
			Transform player = Play.Runner(0).transform;
			// The pause window replaces Main, and with the race stopped the player's z does not
			// change over a second of frames.
			play.Do("tap BeachGameGUIManager/Main/PauseButton");
			Assert.True(Play.Shown("BeachGameGUIManager/Pause"));
			Assert.False(Play.Shown("BeachGameGUIManager/Main"));
			float z = player.position.z;
			play.Do("wait 1");
			Assert.Equal(z, player.position.z);

			play.Do("tap BeachGameGUIManager/Pause/ResumeButton", "wait 0.5");
			Assert.False(Play.Shown("BeachGameGUIManager/Pause"));
			Assert.True(Play.Shown("BeachGameGUIManager/Main"));
			// After Resume the player covers more than 1 m in half a second.
			Assert.True(player.position.z > z + 1f);
			Assert.True(NoErrors(play));
		}
	}
}
