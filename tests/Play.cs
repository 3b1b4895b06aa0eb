using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the example host as a user would: options, then typed commands; collects the printed lines.
public sealed class Play : IDisposable
{
	public readonly List<string> Lines = new List<string>();
	public readonly string Data;

	public Play(string data = null, params string[] options)
	{
		Data = data ?? Path.Combine(Path.GetTempPath(), "beachflags-" + Guid.NewGuid().ToString("N"));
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

	// Runs the commands; returns the lines that they printed.
	public List<string> Do(params string[] commands)
	{
		int from = Lines.Count;
		foreach (string command in commands)
		{
			Host.Command(command);
		}
		return Lines.GetRange(from, Lines.Count - from);
	}

	public string Show()
	{
		return string.Join("\n", Do("show"));
	}

	public void Dispose()
	{
		Engine.Reset();
		Engine.Output = Console.WriteLine;
	}
}
