/*
 * Checks one round of Standard course 1 through Play, from the course demo to the round's end. It
 * covers the start line, the skip and countdown, false starts, getting up, the speed meter's
 * zones, the dash gauge, jumping, catching the flag, the opponents' run and the vibration switch.
 * ToSignal builds on Play.ToRace and ToDush builds on ToSignal, so each test starts at the point
 * it needs. Runners are read by index, with 0 as the player and 1 to 3 as the opponents. Each test
 * ends by checking that no printed line starts with "error".
 */
using System;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// Path prefix of the race GUI, which holds StartSprite, RunButton, JumpButton,
	/// CatchButton_Analog and the SpeedMeter.
	/// </summary>
	const string Main = "BeachGameGUIManager/Main/";

	static Player2.PlayerState State(int runner) => Play.Runner(runner).NowState;

	// The race from the signal on: the course demo skipped, the countdown run out.
	static Play ToSignal()
	{
		Play play = Play.ToRace();
		play.ToSignal();
		return play;
	}

	// ... the player up and running.
	static Play ToDush()
	{
		Play play = ToSignal();
		play.Do("tap " + Main + "StartSprite");
		// Tapping StartSprite puts the player in StartDush, and Dush must follow within 3 seconds.
		Assert.True(play.Until(() => State(0) == Player2.PlayerState.Dush, 3f));
		return play;
	}

	[Fact]
	public void TheRaceStartsWithTheRunnersDownTheFlagsUpTheCourseDemoAndTheSignal()
	{
		using (Play play = Play.ToRace())
		{
			Assert.Contains("scene Standard00", play.Lines);
			Assert.Contains("sound BGM_ST", play.Lines);
			play.Do("wait 2");
			string screen = play.Show();
			// The player's character and the course's three opponents lie on the start line; three flags stand.
			foreach (string chara in new[] { "Chara00", "Chara01", "Chara02", "Chara03" })
			{
				// Each runner lies at a one-digit x that may be negative, with y and z both 0.00.
				Assert.Matches(chara + @"\(Clone\) state=Standby pos=\(-?\d\.00,0\.00,0\.00\)", screen);
			}
			Assert.Equal(3, screen.Split("BeachFlag(Clone) caught=False").Length - 1);
			// The course demo with the course's title.
			Assert.Equal(BeachGameBase.GameState.GameDemo, BeachGameBase.Instance.NowGameState);
			// The demo shows the course's length sprite (20 m) and round 1.
			Assert.Contains("Length sprite=title_20m", screen);
			Assert.Contains("RoundNum sprite=title_r1", screen);

			// Skipped: the ready animation counts down to the signal.
			play.Do("tap BeachGameGUIManager/SkipButton");
			screen = play.Show();
			// After the skip, the skip button and the length title are gone, and Ready and
			// StartSprite are shown.
			Assert.DoesNotContain("SkipButton", screen);
			Assert.DoesNotContain("Length", screen);
			Assert.Contains("Ready sprite=ready", screen);
			Assert.Contains("StartSprite", screen);
			// SE_Start within 6 seconds marks the signal, and the game state is then GameMain.
			Assert.True(play.Until(() => play.Lines.Contains("sound SE_Start"), 6f));
			Assert.Equal(BeachGameBase.GameState.GameMain, BeachGameBase.Instance.NowGameState);
			screen = play.Show();
			Assert.DoesNotContain("Ready sprite=ready", screen);
			Assert.Contains("Start sprite=start", screen);
			// The Start sprite replaces Ready and leaves within 2 seconds.
			Assert.True(play.Until(() => !Play.Shown("BeachGameGUIManager/Production/ReadyAnim/Start"), 2f));
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}

	[Fact]
	public void AFalseStartCountsOneAndRestartsTheRoundAndASecondLosesIt()
	{
		using (Play play = Play.ToRace())
		{
			play.Do("tap BeachGameGUIManager/SkipButton", "wait 1");
			// StartSprite is tapped a second after the skip, before the signal, so it is a false
			// start: SE_Frying sounds and the false-start banner shows.
			Assert.Contains("sound SE_Frying", play.Do("tap " + Main + "StartSprite"));
			Assert.Contains("FalseStart sprite=falsestart_en", play.Show());
			play.Do("wait 2");
			Assert.Equal(1, Game.Instance.FlyingNum);
			Assert.Contains("FlyingDec", play.Show());
			// After one false start the count is 1, and closing the FlyingDec window reloads the
			// round.
			Assert.Contains("scene Standard00", play.Do("tap BeachGameGUIManager/FlyingDec/CloseButton", "wait 2"));

			play.Do("tap BeachGameGUIManager/SkipButton", "wait 1");
			Assert.Contains("sound SE_Frying", play.Do("tap " + Main + "StartSprite"));
			// A second false start loses the course within 3 seconds with FlyingNum at 2, and
			// SE_Start is never printed.
			Assert.Contains("sound JIN_Lose", play.Do("wait 3"));
			Assert.Equal(2, Game.Instance.FlyingNum);
			Assert.Contains("StageLose sprite=stage_lose", play.Show());
			Assert.DoesNotContain("sound SE_Start", play.Lines);
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}

	[Fact]
	public void AfterTheSignalThePlayerGetsUpAndEachRunTapSpeedsThemUpUntilTheRedZoneTripsThem()
	{
		using (Play play = ToSignal())
		{
			play.Do("tap " + Main + "StartSprite");
			// The state changes on the tap itself, before any frames run, and StartSprite goes
			// away.
			Assert.Equal(Player2.PlayerState.StartDush, State(0));
			Assert.DoesNotContain("StartSprite", play.Show());
			Assert.True(play.Until(() => State(0) == Player2.PlayerState.Dush, 3f));

			Transform needle = GameObject.Find("/" + Main + "SpeedMeter/MeterNeedle").transform;
			Transform player = CharacterModelManager.Instance.GetCharaData(0).transform;
			// The needle's x is the speed reading: the further right, the faster.
			float slow = needle.position.x;
			float z = player.position.z;
			// Three run taps move the needle right and move the player more than 1 m in half a
			// second, without the danger sprite.
			play.Do("tap " + Main + "RunButton", "tap " + Main + "RunButton", "tap " + Main + "RunButton", "wait 0.5");
			float half = needle.position.x;
			Assert.True(half > slow);
			Assert.True(player.position.z > z + 1f);
			Assert.DoesNotContain("SpeedMeter_Danger", play.Show());

			// Four more taps, seven in all, push the needle into the red zone: the player stumbles
			// and SpeedMeter_Danger shows.
			play.Do("tap " + Main + "RunButton", "tap " + Main + "RunButton", "tap " + Main + "RunButton", "tap " + Main + "RunButton", "wait 0.1");
			Assert.True(needle.position.x > half);
			Assert.True(CharacterModelManager.Instance.GetCharaData(0).StumbleFlag);
			Assert.Contains("SpeedMeter_Danger", play.Show());
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}

	[Fact]
	public void ALongRunInTheSafeZoneFillsTheDashGaugeAndBoosts()
	{
		using (Play play = ToSignal())
		{
			// Run taps while getting up hurry it.
			play.Do("tap " + Main + "StartSprite");
			// The run button is tapped on every step while the player gets up.
			Assert.True(play.Until(() => { play.Do("tap " + Main + "RunButton"); return State(0) == Player2.PlayerState.Dush; }, 3f));
			// Five taps: three quarters of the meter, in the safe zone.
			play.Do("tap " + Main + "RunButton", "tap " + Main + "RunButton", "tap " + Main + "RunButton", "tap " + Main + "RunButton", "tap " + Main + "RunButton");
			Transform gauge = GameObject.Find("/" + Main + "SpeedMeter/Meter_Dash").transform;
			play.Do("wait 1");
			// The gauge's x scale is above 0.1 after a second and larger after another, and the
			// boost follows within 4 seconds with no stumble.
			float filled = gauge.localScale.x;
			Assert.True(filled > 0.1f);
			play.Do("wait 1");
			Assert.True(gauge.localScale.x > filled);
			Assert.True(play.Until(() => Play.Shown(Main + "SpeedMeter/SpeedMeter_Dash"), 4f));
			Assert.True(BeachGameGUIManager.Instance.boostTime);
			Assert.False(CharacterModelManager.Instance.GetCharaData(0).StumbleFlag);
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}

	[Fact]
	public void TheJumpButtonJumpsWhileRunningAndTheRunnerLandsBackInTheDash()
	{
		using (Play play = ToDush())
		{
			play.Do("tap " + Main + "RunButton", "tap " + Main + "RunButton");
			// The jump button shows only once the player is running.
			Assert.Contains("JumpButton", play.Show());
			play.Do("tap " + Main + "JumpButton");
			// The jump lifts the player above 0.1 and lands back in Dush within 2 seconds, with
			// SE_Jump_1 printed.
			Assert.True(play.Until(() => State(0) == Player2.PlayerState.Jump, 1f));
			Assert.True(CharacterModelManager.Instance.GetCharaData(0).transform.position.y > 0.1f);
			Assert.True(play.Until(() => State(0) == Player2.PlayerState.Dush, 2f));
			Assert.Contains("sound SE_Jump_1", play.Lines);
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}

	[Fact]
	public void NearAFlagTheCatchButtonShowsAndACatchWinsTheRound()
	{
		using (Play play = ToDush())
		{
			// Four taps keep the player in the safe zone, and the catch button shows only once a
			// flag is near.
			play.Do("tap " + Main + "RunButton", "tap " + Main + "RunButton", "tap " + Main + "RunButton", "tap " + Main + "RunButton");
			// Far from the flags there is nothing to catch.
			Assert.False(Play.Shown(Main + "CatchButton_Analog"));
			Assert.True(play.Until(() => Play.Shown(Main + "CatchButton_Analog"), 5f));
			play.Do("tap " + Main + "CatchButton_Analog");
			Assert.True(play.Until(() => play.Lines.Contains("sound JIN_FlagGet"), 6f));
			// The flag in the player's hand, the get-flag banner.
			Flag flag = CharacterModelManager.Instance.GetCharaData(0).GetComponentInChildren<Flag>();
			Assert.True(flag.CatchFlag);
			// The caught flag is parented to the player's hand_L bone, and the banner is the
			// first-place get-flag sprite.
			Assert.Equal("hand_L", flag.transform.parent.name);
			Assert.Contains("GetFlagSlide sprite=getflag_1st_00", play.Show());
			Assert.True(play.Until(() => Play.Shown("BeachGameGUIManager/Result"), 6f));
			// The result screen follows within 6 seconds, and it offers NextStage.
			Assert.Equal(BeachGameBase.GameState.Result, BeachGameBase.Instance.NowGameState);
			Assert.Contains("NextStage", play.Show());
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}

	[Fact]
	public void TheOpponentsGetUpRunAndCatchTheFlagsAndAPlayerLeftWithoutOneLosesTheRound()
	{
		using (Play play = Play.ToRace())
		{
			// The course demo runs its course to the signal; the player stays down.
			Assert.True(play.Until(() => play.Lines.Contains("sound SE_Start"), 12f));
			for (int runner = 1; runner < 4; runner++)
			{
				// Right at the signal every opponent is still down, and within 2 seconds all three
				// are up.
				Assert.Equal(Player2.PlayerState.Standby, State(runner));
			}
			Assert.True(play.Until(() => State(1) != Player2.PlayerState.Standby && State(2) != Player2.PlayerState.Standby && State(3) != Player2.PlayerState.Standby, 2f));
			Assert.True(play.Until(() => play.Lines.Contains("sound JIN_FlagMiss"), 15f));
			for (int runner = 1; runner < 4; runner++)
			{
				Player2 npc = CharacterModelManager.Instance.GetCharaData(runner);
				Assert.True(npc.FlagCatchSuccess);
				// Each opponent has caught a flag beyond z 15.
				Assert.True(npc.transform.position.z > 15f);
			}
			Assert.Equal(Player2.PlayerState.Standby, State(0));
			// The player never left Standby, so NotGet is set, the failed banner shows and Main is
			// hidden.
			Assert.True(Game.Instance.NotGet);
			Assert.Contains("StageFailed sprite=stage_failed", play.Show());
			Assert.False(Play.Shown("BeachGameGUIManager/Main"));
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}

	[Fact]
	public void RunningVibratesWhileVibrationIsOnAndTheSwitchTurnsItOffAndOn()
	{
		// The switch shows during the course demo.
		using (Play play = Play.ToRace())
		{
			// One tap on the switch during the demo turns vibration off, so running prints no
			// vibrate lines.
			play.Do("tap BeachGameGUIManager/VibrationSwitch");
			Assert.False(Game.Instance.IsVibration);
			Assert.Contains("VibrationSwitch sprite=button_vibration_off", play.Show());
			Run(play);
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("vibrate"));
		}
		using (Play play = Play.ToRace())
		{
			play.Do("tap BeachGameGUIManager/VibrationSwitch");
			// A second tap turns it back on and prints a 500 vibration. Running then prints
			// vibrate 20.
			Assert.Contains("vibrate 500", play.Do("tap BeachGameGUIManager/VibrationSwitch"));
			Assert.True(Game.Instance.IsVibration);
			Run(play);
			Assert.Contains("vibrate 20", play.Lines);
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}

	// Skips the demo, gets up at the signal and runs for two seconds.
	static void Run(Play play)
	{
		play.Do("tap BeachGameGUIManager/SkipButton");
		// The switch is hidden once the demo is skipped.
		Assert.DoesNotContain("VibrationSwitch", play.Show());
		Assert.True(play.Until(() => play.Lines.Contains("sound SE_Start"), 6f));
		play.Do("tap " + Main + "StartSprite");
		Assert.True(play.Until(() => State(0) == Player2.PlayerState.Dush, 3f));
		play.Do("tap " + Main + "RunButton", "tap " + Main + "RunButton", "wait 2");
	}
}
