using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the example host as a user would: options, then typed commands; collects the printed lines.
public sealed class Play : IDisposable
{
	/// <summary>
	/// Every printed line is appended here; Do and UntilPrinted slice it from the count taken
	/// before they run.
	/// </summary>
	public readonly List<string> Lines = new List<string>();
	public readonly string Data;

	public Play(string data = null, params string[] options)
	{
		// A fresh temporary folder by default, so each play starts as a new user with no saved
		// data.
		Data = data ?? Path.Combine(Path.GetTempPath(), "beachflags-" + Guid.NewGuid().ToString("N"));
		// Engine.Output is static and shared, which is why the assembly turns off parallel tests;
		// Dispose restores it.
		Engine.Output = Lines.Add;
		List<string> args = new List<string> { "--data", Data };
		args.AddRange(options);
		Host.Start(args.ToArray());
	}

	// A new user's way to the menu: agree to the policy, start, the title's tutorial.
	public static Play ToMenu(params string[] options)
	{
		Play play = new Play(null, options);
		play.Do("tap PrivacyPolicy/AgreeButton", "tap TitleManager/GameStartButton", "tap TitleManager/Tutorial", "wait 3");
		return play;
	}

	// A new user's way from the title into the race of course STAGE (unlocked first if it is locked): the menu's tutorial,
	// Game Start, Standard, the course page paged to it, Entry.
	public static Play ToRace(int stage = 0)
	{
		Play play = ToMenu();
		play.Do("tap BeachMenuManager/MainTutorial/CloseButton", "tap BeachMenuManager/MainMenu/GameStart", "tap BeachMenuManager/TypeSelect/Standard",
			"wait 1", "tap CourseSelectSub/RotationGUIManager/Standard/EnterButton");
		// The unlock is set directly on the game rather than earned by play, once the course page
		// is open and before it is paged.
		Game.Instance.SetStageUnlockFlg(Mission.CupType.Standard, stage);
		// One RightButton tap per course: stage 3 pages three times, and stage 0 enters the first
		// course.
		for (int i = 0; i < stage; i++)
		{
			play.Do("tap CupSelect/RightButton");
		}
		play.Do("tap CupSelect/Window/EntryButton", "wait 2");
		return play;
	}

	// Runs frames a tenth of a second at a time, SECONDS at most, until WHEN holds; whether it held.
	public bool Until(Func<bool> when, float seconds)
	{
		// About SECONDS times ten waits; float steps of 0.1 may add or drop one check.
		for (float time = 0f; time < seconds; time += 0.1f)
		{
			if (when())
			{
				return true;
			}
			Do("wait 0.1");
		}
		// One last check after the final wait, so that wait's frames still count.
		return when();
	}

	// Runs frames until LINE is printed, SECONDS at most; whether it was.
	public bool UntilPrinted(string line, float seconds)
	{
		// Only lines printed from now on count; an identical earlier line does not satisfy it.
		int from = Lines.Count;
		return Until(() => Lines.IndexOf(line, from) >= 0, seconds);
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so this is false for hidden ones.
	/// </summary>
	public static bool Shown(string path) => GameObject.Find("/" + path) != null;

	/// <summary>
	/// Index 0 is the player; 1 to 3 are the opponents.
	/// </summary>
	public static Player2 Runner(int index) => CharacterModelManager.Instance.GetCharaData(index);

	// A round from its course demo: skipped, the countdown run out to the signal.
	public void ToSignal()
	{
		Do("tap BeachGameGUIManager/SkipButton");
		Assert.True(UntilPrinted("sound SE_Start", 6f));
	}

	// ... the player up and running, hurried by run taps.
	public void GetUp()
	{
		Do("tap BeachGameGUIManager/Main/StartSprite");
		// Each check taps run first, so getting up is hurried; about thirty taps at most.
		Assert.True(Until(() => { Do("tap BeachGameGUIManager/Main/RunButton"); return Runner(0).NowState == Player2.PlayerState.Dush; }, 3f));
	}

	// A round won: from the signal, up, four run taps (the safe zone), the catch button near a flag, on to the result.
	public void WinRound()
	{
		ToSignal();
		GetUp();
		// More taps push the needle into the red zone, where the runner stumbles.
		Do("tap BeachGameGUIManager/Main/RunButton", "tap BeachGameGUIManager/Main/RunButton", "tap BeachGameGUIManager/Main/RunButton", "tap BeachGameGUIManager/Main/RunButton");
		Assert.True(Until(() => Shown("BeachGameGUIManager/Main/CatchButton_Analog"), 8f));
		Do("tap BeachGameGUIManager/Main/CatchButton_Analog");
		Assert.True(Until(() => Shown("BeachGameGUIManager/Result"), 20f));
	}

	// Runs the commands; returns the lines that they printed.
	public List<string> Do(params string[] commands)
	{
		int from = Lines.Count;
		foreach (string command in commands)
		{
			Host.Command(command);
		}
		// Only this call's lines; commands that print nothing give an empty list.
		return Lines.GetRange(from, Lines.Count - from);
	}

	public string Show()
	{
		return string.Join("\n", Do("show"));
	}

	public void Dispose()
	{
		// Reset so the next test's Host.Start begins with no leftover engine state.
		Engine.Reset();
		Engine.Output = Console.WriteLine;
	}
}
