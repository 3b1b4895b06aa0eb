// The host: Unity's part for the game. Options, the command loop on standard input, and `show`; the scenes are built in Scenes/.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Runs Start with the options, then passes each line of standard input to Command until input
	/// ends or Command returns false, and calls Engine.Quit on either exit.
	/// </summary>
	static void Main(string[] args)
	{
		Start(args);
		string line;
		// The loop has an empty body. The && stops at end of input (ReadLine returns null), so
		// Command never sees a null line.
		while ((line = Console.ReadLine()) != null && Command(line)) { }
		Engine.Quit();
	}

	// Options, a clean engine, the scenes registered and the first one loaded, then one frame.
	public static void Start(string[] args)
	{
		string data = "save", lang = "en", scene = "Title";
		int width = 960, height = 540;
		// Options are read in pairs. The test i + 1 < args.Length drops a trailing option that has
		// no value: ["--lang", "jp", "--scene"] sets lang to jp and ignores "--scene". An unknown
		// option that has a value throws.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			string value = args[i + 1];
			switch (args[i])
			{
				case "--data": data = value; break;
				case "--lang": lang = value; break;
				case "--scene": scene = value; break;
				case "--screen":
					// "--screen 1280x720" gives width 1280 and height 720. A value with no 'x'
					// fails on wh[1], and text that is not a number makes int.Parse throw.
					string[] wh = value.Split('x');
					width = int.Parse(wh[0], CultureInfo.InvariantCulture);
					height = int.Parse(wh[1], CultureInfo.InvariantCulture);
					break;
				default: throw new ArgumentException("unknown option " + args[i]);
			}
		}
		// The settings are written after Engine.Reset but before RegisterAll and LoadScene, so
		// scene building already reads them (CoursePage picks banners by
		// Application.systemLanguage).
		Engine.Reset();
		Screen.width = width;
		Screen.height = height;
		// Only "jp" selects Japanese; any other value gives English.
		Application.systemLanguage = lang == "jp" ? SystemLanguage.Japanese : SystemLanguage.English;
		Application.persistentDataPath = Path.GetFullPath(data);
		Directory.CreateDirectory(Application.persistentDataPath);
		// A fixed seed makes random choices repeat from run to run for the same commands.
		UnityEngine.Random.InitState(0);
		Scenes.RegisterAll();
		Engine.LoadScene(scene);
		Engine.Frame();
	}

	// One command; false when the game ends (quit, or the game quit).
	public static bool Command(string line)
	{
		// A blank or all-space line is a no-op that keeps the loop running.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		// arg is the rest of the line after the first word, with inner spaces kept: "tap
		// BeachMenuManager/MainMenu/GameStart" gives arg "BeachMenuManager/MainMenu/GameStart".
		string arg = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
		switch (words[0])
		{
			case "wait": Engine.Run(Number(arg)); break;
			// Down and Up come before a single frame. A path that is missing or has no button was
			// already reported by Button, and no frame runs.
			case "tap":
				tk2dButton tapped = Button(arg);
				if (tapped == null) break;
				tapped.Down();
				tapped.Up();
				Engine.Frame();
				break;
			// press and release advance no frame; a later wait or frame-running command lets them
			// take effect.
			case "press": Button(arg)?.Down(); break;
			case "release": Button(arg)?.Up(); break;
			// swipe needs four numbers, "swipe x0 y0 x1 y1". With fewer words, the words[]
			// indexing throws.
			case "swipe": Swipe(new Vector3(Number(words[1]), Number(words[2]), 0f), new Vector3(Number(words[3]), Number(words[4]), 0f)); break;
			// The key is held for exactly one frame, then released for the next one.
			case "key":
				Input.HostKey(arg, true);
				Engine.Frame();
				Input.HostKey(arg, false);
				Engine.Frame();
				break;
			case "keydown": Input.HostKey(arg, true); break;
			case "keyup": Input.HostKey(arg, false); break;
			case "tilt": Input.HostGravity(Number(arg)); break;
			case "show": foreach (GameObject root in Engine.Roots) Show(root, 0); break;
			case "quit":
				Engine.Quit();
				return false;
			default: Engine.Output("unknown command " + line); break;
		}
		// Also returns false when the game asked to quit during this command's frames.
		return !Engine.QuitRequested;
	}

	// A text shown on one line: its line breaks as \n.
	static string OneLine(string s) => s == null ? "" : s.Replace("\r", "").Replace("\n", "\\n");

	/// <summary>
	/// Invariant culture makes "0.5" parse the same in any locale. Malformed text throws.
	/// </summary>
	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	// The tk2dButton of the active object at PATH, from its scene root.
	static tk2dButton Button(string path)
	{
		// The leading "/" anchors the search at a scene root, so PATH must be the full path from
		// the root. GameObject.Find skips inactive objects, so buttons in closed windows are
		// reported as missing.
		GameObject go = GameObject.Find("/" + path);
		if (go == null)
		{
			Engine.Output("no " + path);
			return null;
		}
		tk2dButton button = go.GetComponent<tk2dButton>();
		if (button == null) Engine.Output("no button " + path);
		return button;
	}

	// Touch 0 held from A to B over 0.2 s (6 frames), then released the frame after.
	static void Swipe(Vector3 a, Vector3 b)
	{
		const int frames = 6;
		for (int i = 0; i < frames; i++)
		{
			// t = i / 5 runs 0, 0.2, 0.4, 0.6, 0.8, 1, so the first frame is held at A and the
			// sixth at B.
			Input.HostMouse(a + (b - a) * (i / (float)(frames - 1)), true);
			Engine.Frame();
		}
		Input.HostMouse(b, false);
		Engine.Frame();
	}

	/// <summary>
	/// Prints one line per active object, indented two spaces per depth, then recurses into its
	/// children. An inactive object hides its whole subtree. A tk2dTextMesh's text wins over a UI
	/// Text on the same object.
	/// </summary>
	static void Show(GameObject go, int depth)
	{
		if (!go.activeSelf) return;
		StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
		string sprite = go.GetComponent<tk2dSprite>()?.CurrentSprite?.name;
		if (!string.IsNullOrEmpty(sprite)) line.Append(" sprite=").Append(sprite);
		tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
		Text text = go.GetComponent<Text>();
		if (mesh != null) line.Append(" text=\"").Append(OneLine(mesh.text)).Append('"');
		else if (text != null) line.Append(" text=\"").Append(OneLine(text.text)).Append('"');
		if (go.GetComponent<tk2dButton>() != null) line.Append(" [button]");
		Player2 player = go.GetComponent<Player2>();
		if (player != null)
		{
			Vector3 p = player.transform.position;
			line.Append(" state=").Append(player.NowState)
				.Append(" pos=(").Append(F2(p.x)).Append(',').Append(F2(p.y)).Append(',').Append(F2(p.z)).Append(')');
		}
		Flag flag = go.GetComponent<Flag>();
		if (flag != null) line.Append(" caught=").Append(flag.CatchFlag);
		Engine.Output(line.ToString());
		foreach (Transform child in go.transform) Show(child.gameObject, depth + 1);
	}

	/// <summary>
	/// Two decimals in invariant culture: 3.14159 prints as "3.14".
	/// </summary>
	static string F2(float f) => f.ToString("F2", CultureInfo.InvariantCulture);
}
