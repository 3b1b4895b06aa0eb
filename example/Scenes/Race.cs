using System;
using System.Reflection;
using UnityEngine;

static partial class Scenes
{
	// The runners' start points on the start line (z 0) for 4, 3 and 2 runners, and 4 again. They lie with their heads away from the flags
	// (angle 180) and turn round as they get up.
	static readonly float[][] StartX = { new[] { -3f, -1f, 1f, 3f }, new[] { -2f, 0f, 2f }, new[] { -1f, 1f }, new[] { -3f, -1f, 1f, 3f } };
	// The flags: one fewer than the runners; two for the 4 of a point match's round.
	static readonly float[][] FlagX = { new[] { -2f, 0f, 2f }, new[] { -1f, 1f }, new[] { 0f }, new[] { -1f, 1f } };
	// How far out the flags stand, by the course's length (Mission.CourseLength): 20, 35 or 50 m.
	static readonly float[] FlagZ = { 20f, 35f, 50f };
	// The rounds of a course, each a row of the tables above. A tournament drops the runners left without a flag: 4, then 3, then 2.
	// A point match keeps all 4 until one reaches the course's points (its last round is the play-off of the two that tie). Its rounds
	// have two flags, so that no more than two runners reach the points in one round; nine of them give out 18 points, more than
	// 4 runners hold while none has 5.
	static readonly int[] TournamentRounds = { 0, 1, 2 };
	static readonly int[] PointMatchRounds = { 3, 3, 3, 3, 3, 3, 3, 3, 3, 2 };

	// Flag Hunt: the points where a flag may stand (x, z, open), and for each row how many of them are candidates.
	static readonly float[,] HuntPoints = { { -6f, 12f, 1f }, { 6f, 12f, 0f }, { -3f, 18f, 0f }, { 3f, 18f, 1f }, { -6f, 24f, 1f }, { 6f, 24f, 0f }, { 0f, 28f, 1f }, { 0f, 14f, 0f } };
	static readonly int[] HuntCandidates = { 5, 4, 3, 4 };

	// A race (StandardNN, FlagHuntNN, testStage2): one plain course for every race scene, the runners, the flags, the NPCs' AI,
	// the course demo's camera, the race GUI and its production.
	static void BuildRace()
	{
		Kept();
		bool sea = Game.Instance.StageNo == 4 || Game.Instance.StageNo == 10;
		Course(sea);
		CharacterManager();
		GameObject flag = FlagPrefab();
		Set(Obj("FlagManager").AddComponent<FlagManager>(), "FlagModel", flag);
		Obj("NPCAIManager").AddComponent<NPCAIManager>();

		float flagZ = FlagZ[(int)Game.Instance.SelectCourseLength];
		GameDemoCamera demo = DemoCamera(flagZ);
		// The GUI before BeachGameBase: its Start keeps or hides the tutorial before BeachGameBase's Start marks the course demo seen.
		BeachGameGUIManager gui = RaceGUI(demo);
		RaceProduction(gui.gameObject);

		BeachGameBase game = Obj("BeachGameBase").AddComponent<BeachGameBase>();
		int[] rows = Game.Instance.SelectCourseRule == Mission.CourseRule.PointMatch ? PointMatchRounds : TournamentRounds;
		Array rounds = Array.CreateInstance(Nested("StagePosData"), rows.Length);
		int[] huntCandidates = new int[rows.Length];
		int[] huntFlags = new int[rows.Length];
		for (int round = 0; round < rows.Length; round++)
		{
			int row = rows[round];
			Array starts = Array.CreateInstance(Nested("StartData"), StartX[row].Length);
			for (int i = 0; i < starts.Length; i++)
			{
				starts.SetValue(Data("StartData", "mStartPosData", new Vector3(StartX[row][i], 0f, 0f), "angle", 180f), i);
			}
			Vector3[] flags = new Vector3[FlagX[row].Length];
			for (int i = 0; i < flags.Length; i++)
			{
				flags[i] = new Vector3(FlagX[row][i], 0f, flagZ);
			}
			rounds.SetValue(Data("StagePosData", "mStartData", starts, "mFlagPosData", flags), round);
			huntCandidates[round] = HuntCandidates[row];
			huntFlags[round] = flags.Length;
		}
		Array points = Array.CreateInstance(Nested("FlagPoaData"), HuntPoints.GetLength(0));
		for (int i = 0; i < points.Length; i++)
		{
			points.SetValue(Data("FlagPoaData", "pos", new Vector3(HuntPoints[i, 0], 0f, HuntPoints[i, 1]), "openFlag", HuntPoints[i, 2] > 0f), i);
		}
		Set(game, "mStagePosData", rounds);
		Set(game, "mFlagModel", flag);
		Set(game, "mFlagPointData", Data("FlagPointData", "mFlagPointPos", points, "mSetCandidateNum", huntCandidates, "mSetFlagPointNum", huntFlags));
	}

	// BeachGameBase's serialized classes are its private nested ones.
	static Type Nested(string name) => typeof(BeachGameBase).GetNestedType(name, BindingFlags.NonPublic);

	static object Data(string type, params object[] fieldsAndValues)
	{
		object data = Activator.CreateInstance(Nested(type), true);
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
		{
			Set(data, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
		}
		return data;
	}

	// The sand: a ground collider (layer Ground) whose top is y 0, 24 m wide: the lanes and the Flag Hunt points keep the runners' side rays
	// on it; a runner steered 10 m aside leaves the course.
	// A sea course (StageNo 4 and 10) has the sea from z 10 on, its floor at y -1 (deeper than the swim depth -0.7),
	// and the buoys that carry the flags there.
	static void Course(bool sea)
	{
		GameObject beach = Obj("Beach");
		GameObject sand = Obj("Sand", beach);
		sand.layer = LayerMask.NameToLayer("Ground");
		BoxCollider ground = sand.AddComponent<BoxCollider>();
		ground.center = new Vector3(0f, -0.5f, sea ? -15f : 15f);
		ground.size = new Vector3(24f, 1f, sea ? 50f : 100f);
		if (!sea)
		{
			if (Game.Instance.SelectCupType == Mission.CupType.Standard && Game.Instance.StageNo >= 3)
			{
				SandObstacles(beach);
			}
			return;
		}
		GameObject seaFloor = Obj("Sea", beach);
		seaFloor.layer = LayerMask.NameToLayer("Ground");
		BoxCollider floor = seaFloor.AddComponent<BoxCollider>();
		floor.center = new Vector3(0f, -1.5f, 35f);
		floor.size = new Vector3(24f, 1f, 50f);
		SeaSurface(beach);
		for (int i = 0; i < 3; i++)
		{
			GameObject buoy = Obj("buoy" + i);
			Obj("flag_00", Obj("buoy_null", buoy)).AddComponent<MeshRenderer>();
		}
		// Jellyfish drifting in rows between the shore and the buoys (layer Obstacle: the swimmers' look-ahead ray finds them).
		for (int i = 0; i < 9; i++)
		{
			Vector3 pos = new Vector3(-2f + 2f * (i % 3), -0.23f, 12f + 3f * (i / 3));
			GameObject jellyfish = Obstacle("Jellyfish", beach, "Jellyfish", "Obstacle", pos, new Vector3(2f, 0.6f, 1.5f));
			jellyfish.AddComponent<Jellyfish>();
			jellyfish.AddComponent<JellyfishMove>();
		}
	}

	// The Standard cup's sand courses from the fourth on: a row of sand castles across the lanes 6 m out (Castle; its trigger, layer
	// Obstacle2, two levels down, where the runners' messages and the NPCs' look-ahead ray find it), and a log of driftwood 12 m out
	// (Driftwood; layer Ground, where the NPCs look for it, so it is a low step too).
	static void SandObstacles(GameObject beach)
	{
		for (int i = 0; i < 4; i++)
		{
			GameObject castle = Obj("Castle" + i.ToString("D2"), beach);
			castle.transform.position = new Vector3(-3f + 2f * i, 0f, 6f);
			castle.AddComponent<Castle>();
			GameObject model = Obj("castle_model", castle);
			model.AddComponent<Animator>().controllerName = "Castle";
			Obstacle("Hit", model, "Castle", "Obstacle2", castle.transform.position + new Vector3(0f, 0.4f, 0f), new Vector3(2f, 0.8f, 0.6f));
		}
		Obstacle("DriftWood", beach, "DriftWoodSand", "Ground", new Vector3(0f, 0f, 12f), new Vector3(8f, 0.6f, 0.6f)).AddComponent<Driftwood>();
	}

	// An object at POS with a trigger box of SIZE round it, its tag and layer.
	static GameObject Obstacle(string name, GameObject parent, string tag, string layer, Vector3 pos, Vector3 size)
	{
		GameObject obstacle = Obj(name, parent);
		obstacle.transform.position = pos;
		obstacle.tag = tag;
		obstacle.layer = LayerMask.NameToLayer(layer);
		BoxCollider box = obstacle.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
		return obstacle;
	}

	// The flag prefab `BeachFlag`: Flag and its model `flag_00`.
	static GameObject FlagPrefab()
	{
		GameObject flag = Engine.Prefab("BeachFlag");
		flag.AddComponent<Flag>();
		Obj("flag_00", flag).AddComponent<MeshRenderer>();
		return flag;
	}

	// The course demo's camera: over the course from the flags back to the start line; the start demo (rounds after the first)
	// across the runners.
	static GameDemoCamera DemoCamera(float flagZ)
	{
		GameObject obj = Obj("GameDemoCamera");
		obj.AddComponent<Camera>();
		GameDemoCamera demo = obj.AddComponent<GameDemoCamera>();
		Set(demo, "mDemoMove", new Player2.MoveCamera[] {
			new Player2.MoveCamera { StartPos = new Vector3(0f, 6f, flagZ + 6f), StartAngle = new Vector3(25f, 180f, 0f), EndPos = new Vector3(0f, 3f, -6f), EndAngle = new Vector3(15f, 0f, 0f), MoveTime = 6f },
			new Player2.MoveCamera { StartPos = new Vector3(-6f, 2f, -4f), StartAngle = new Vector3(10f, 40f, 0f), EndPos = new Vector3(6f, 2f, -4f), EndAngle = new Vector3(10f, -40f, 0f), MoveTime = 3f },
		});
		return demo;
	}

	// The race GUI (non-analog: the run and jump buttons, the gyro). Positions are GUI pixels from the screen's centre.
	static BeachGameGUIManager RaceGUI(GameDemoCamera demo)
	{
		GameObject root = Obj("BeachGameGUIManager");
		BeachGameGUIManager gui = root.AddComponent<BeachGameGUIManager>();

		GameObject main = Obj("Main", root);
		Place(Button("StartSprite", main, root, "StartDash"), 0f, -100f).GetComponent<tk2dSprite>().SetSprite("sousa_okiagari_00");
		Place(Sprite("Tutorial_StartSprite", main, "sousa_okiagari_00"), 0f, -100f);
		Place(Sprite("OperationSprite", main, "sousa_run", false), 0f, 150f);
		GameObject pad = Place(Sprite("AnalogPad", main, "analog_pad", false), -360f, -160f).gameObject;
		ControlManager control = pad.AddComponent<ControlManager>();
		tk2dButton run = Place(Button("RunButton", main, null, null), 380f, -180f);
		run.GetComponent<tk2dSprite>().SetSprite("button_run");
		tk2dButton jump = Place(Button("JumpButton", main, null, null, false), -380f, -180f);
		jump.GetComponent<tk2dSprite>().SetSprite("button_jump_on");
		tk2dButton jumpAnalog = Place(Button("JumpButton_Analog", main, null, null, false), 380f, -180f);
		tk2dButton catchAnalog = Place(Button("CatchButton_Analog", main, null, null, false), 380f, -60f);
		catchAnalog.GetComponent<tk2dSprite>().SetSprite("button_catch");
		Place(Button("PauseButton", main, root, "OpenPauseGUI"), 430f, 230f);

		// The speed meter: the needle runs from MeterNeedle_Min (x -150) to x 150; the red zone is its last 5 %, the safe zone the 30 % before.
		GameObject meter = Place(Sprite("SpeedMeter", main, "speedmeter_base"), 0f, -230f).gameObject;
		Sprite("SpeedMeter_Dash", meter, "speedmeter_dash", false);
		Sprite("SpeedMeter_Danger", meter, "speedmeter_danger", false);
		Place(Obj("MeterNeedle_Min", meter), -150f, 0f);
		Place(Sprite("MeterNeedle", meter, "speedmeter_needle"), -150f, 0f);
		Sprite("Meter_Gauge", meter, "speedmeter_red");
		Sprite("Meter_Gauge_Safe", meter, "speedmeter_safe");
		Place(Obj("Meter_Dash_Min", meter), -150f, 20f);
		Place(Obj("Meter_Dash_Max", meter), 150f, 20f);
		Sprite("Meter_Dash", meter, "speedmeter_dash_gauge");

		// Flag Hunt's map: the player and the flags; before it opens, the seconds left.
		GameObject map = Place(Sprite("FlagMap", main, "sonar_area", false), 380f, 170f).gameObject;
		Sprite("Player", map, "sonar_player");
		for (int i = 0; i < 3; i++)
		{
			Sprite("Flag" + i.ToString("D2"), map, "sonar_flag");
		}
		GameObject mapBefore = Place(Obj("FlagMapBefore", main, false), 380f, 170f);
		Sprite("Num00", mapBefore);
		Sprite("Num01", mapBefore);

		// The tutorial's windows, each with the button to the next one.
		GameObject tutorial = Obj("Tutorial", root);
		string[] tutorialNames = { "Tutorial00", "Tutorial00_01", "Tutorial01", "Tutorial02", "Tutorial03", "Tutorial04", "Tutorial05", "Tutorial06" };
		string[] tutorialNext = { "CloseTutorialWindow0", "CloseTutorialWindow1", "OpenTutorialWindow1", "OpenTutorialWindow2", "OpenTutorialWindow3", "OpenTutorialWindow4", "OpenTutorialWindow5", "CloseTutorialWindow" };
		GameObject[] tutorialWindows = new GameObject[tutorialNames.Length];
		for (int i = 0; i < tutorialNames.Length; i++)
		{
			tutorialWindows[i] = Sprite(tutorialNames[i], tutorial, "tutorial_" + i.ToString("D2")).gameObject;
			Button("NextButton", tutorialWindows[i], root, tutorialNext[i]);
		}

		GameObject flyingDec = Obj("FlyingDec", root, false);
		Sprite("Window", flyingDec, "falsestart_window");
		Button("CloseButton", flyingDec, root, "CloseFlyingDecWindow");
		tk2dSprite courseOut = Place(Sprite("CourseOut", root, "course_out", false), 0f, 100f);
		tk2dButton skip = Place(Button("SkipButton", root, root, "DemoCameraSkip", false), 400f, -230f);
		skip.GetComponent<tk2dSprite>().SetSprite("button_skip");
		GameObject vibration = Place(Button("VibrationSwitch", root, null, null), -400f, 230f).gameObject;
		vibration.AddComponent<VibrationSwitch>();
		vibration.GetComponent<tk2dButton>().targetObject = vibration;
		vibration.GetComponent<tk2dButton>().messageName = "SwitchVibration";

		GameObject pause = Obj("Pause", root, false);
		Sprite("Window", pause, "pause_window");
		Button("ResumeButton", pause, root, "ClosePauseGUI");
		Button("RetryButton", pause, root, "Retry");
		Button("MenuButton", pause, root, "ReturnMenu3");

		GameObject result = ResultWindow(root);

		Set(gui, "JumpButton", jump);
		Set(gui, "JumpButton_Analog", jumpAnalog);
		Set(gui, "CatchButton_Analog", catchAnalog);
		Set(gui, "RunButton", run);
		Set(gui, "courseOutSprite", courseOut);
		Set(gui, "skipButton", skip);
		Set(gui, "demoCamera", demo);
		Set(gui, "mainGUI", main);
		Set(gui, "pauseGUI", pause);
		Set(gui, "resultGUI", result);
		Set(gui, "controlManager", control);
		Set(gui, "analogFlag", false);
		// Gyro steering (while swimming): a tilt between 3 and 60 degrees turns the runner.
		Set(gui, "accelerationAngle", new float[] { 3f, 60f });
		string[] tutorialFields = { "tutorialGUI_00", "tutorialGUI_00_01", "tutorialGUI_01", "tutorialGUI_02", "tutorialGUI_03", "tutorialGUI_04", "tutorialGUI_05", "tutorialGUI_06" };
		for (int i = 0; i < tutorialFields.Length; i++)
		{
			Set(gui, tutorialFields[i], tutorialWindows[i]);
		}
		return gui;
	}

	// The result GUI: the point match's window, the next round and exit buttons, the retire window, the next course's and
	// the new character's windows, the grow-up window.
	static GameObject ResultWindow(GameObject gui)
	{
		GameObject result = Obj("Result", gui, false);
		GameObject window = Sprite("Window", result, "result_window").gameObject;
		Sprite("Title", window);
		Sprite("TitleNum", window);
		Sprite("Stage", window);
		Sprite("StageNum", window);
		for (int i = 0; i < 4; i++)
		{
			GameObject chara = Place(Sprite("Chara" + i.ToString("D2"), window), -200f, 90f - 60f * i).gameObject;
			Sprite("Name", chara);
			Sprite("GetFlag", chara, "result_getflag", false);
			Place(Sprite("Flag", chara, "result_flag", false), 120f, 0f);
		}
		GameObject next = Button("NextStage", result, gui, "NextStage", false).gameObject;
		Button("RetireButton", next, gui, "OpenRetireWindow");
		Button("ExitResult", result, gui, "ReturnMenu", false);

		GameObject retireWindow = Sprite("Window", Obj("RetireWindow", result, false)).gameObject;
		Sprite("Title", retireWindow);
		Button("YesButton", retireWindow, gui, "ReturnMenu3");
		Button("NoButton", retireWindow, gui, "CloseRetireWindow");

		GameObject nextCup = NextCupOpenWindow(Sprite("NextCupOpenWindow", result, "window_next_level", false).gameObject);
		Button("CloseButton", nextCup, gui, "ReturnMenu3");

		GameObject charaOpen = Sprite("CharaOpenWindow", result, "window_get_a_new", false).gameObject;
		Sprite("Title", charaOpen);
		Sprite("Name", Sprite("Chara", charaOpen).gameObject);
		Button("CloseButton", charaOpen, gui, "RetryReturnMenu");

		GrowUpWindow(Sprite("GrowUp", result, "window_growup", false).gameObject, gui, "ReturnMenu2");
		return result;
	}

	// GameProductionManager and its sprites: the title strings and the ready animation under BeachGameGUIManager's `Production`,
	// the banners under its own root. The banners that drop in (FallBouncingAnimation) or grow (ScaleBouncingAnimation) send
	// GameProductionManager the next step when they end.
	static GameProductionManager RaceProduction(GameObject gui)
	{
		GameObject root = Obj("GameProductionManager");
		GameProductionManager production = root.AddComponent<GameProductionManager>();

		GameObject guiProduction = Obj("Production", gui);
		GameObject titleStr = Obj("TitleStr", guiProduction);
		GameObject[] titles = new GameObject[4];
		string[] titleNames = { "Length", "Sea", "Point", "Rule" };
		for (int i = 0; i < titles.Length; i++)
		{
			titles[i] = Banner(titleNames[i], titleStr, null, null, 160f - 50f * i);
		}
		tk2dSprite round = Place(Sprite("Round", titleStr, "title_round_en", false), -60f, -60f);
		tk2dSprite roundNum = Place(Sprite("RoundNum", titleStr, null, false), 100f, -60f);
		GameObject ready = Obj("ReadyAnim", guiProduction);
		tk2dSprite readySprite = Sprite("Ready", ready, "ready", false);
		tk2dSprite[] readySub = new tk2dSprite[3];
		for (int i = 0; i < readySub.Length; i++)
		{
			readySub[i] = Place(Sprite("Ready" + i.ToString("D2"), ready, "ready_dot", false), 120f + 30f * i, 0f);
		}
		ScaleBouncingAnimation start = Sprite("Start", ready, "start", false).gameObject.AddComponent<ScaleBouncingAnimation>();
		Set(start, "endMessage", "EndStartAnimation");

		tk2dSprite titleBar = Sprite("TitleBar", root, "title_bar", false);
		tk2dSprite titleBarSea = Sprite("TitleBar_Sea", root, "title_bar_sea", false);
		tk2dSprite falseStart = Place(Sprite("FalseStart", root, "falsestart_en", false), 0f, 60f);
		GameObject clear = Obj("StageClear", root);
		GameProductionManager.StageClearAnim clearAnim = new GameProductionManager.StageClearAnim();
		clearAnim.StageClearSlide = Banner("StageClearSlide", clear, "stage_clear", "StageClearScaleStart", 0f).GetComponent<FallBouncingAnimation>();
		clearAnim.StageClearScale = Sprite("StageClearScale", clear, "stage_clear", false).gameObject.AddComponent<ScaleBouncingAnimation>();
		Set(clearAnim.StageClearScale, "endMessage", "StageClearAlphaStart");
		clearAnim.StageClearAlpha = Sprite("StageClearAlpha", clear, "stage_clear_light", false);
		GameObject lose = Banner("StageLose", root, "stage_lose", null, 0f);
		GameObject failed = Banner("StageFailed", root, "stage_failed", "StartLoseAnim", 0f);
		GameObject getFlag = Obj("GetFlagAnim", root);
		GameProductionManager.GetFlagAnim getFlagAnim = new GameProductionManager.GetFlagAnim();
		getFlagAnim.GetFlagSlide = Banner("GetFlagSlide", getFlag, null, "GetFlagAlphaStart", 0f).GetComponent<FallBouncingAnimation>();
		getFlagAnim.GetFlagAlpha = Sprite("GetFlagAlpha", getFlag, null, false);
		GameObject getFlagSea = Obj("GetFlagAnim_Sea", root);
		GameProductionManager.GetFlagAnim getFlagAnimSea = new GameProductionManager.GetFlagAnim();
		getFlagAnimSea.GetFlagSlide = Banner("GetFlagAnim_Slide", getFlagSea, null, "GetFlagAlphaStart", 0f).GetComponent<FallBouncingAnimation>();
		getFlagAnimSea.GetFlagAlpha = Sprite("GetFlagAnim_Alpha", getFlagSea, null, false);
		GameObject retry = Obj("RetryUI", root, false);
		tk2dSprite retryTitle = Sprite("Title", retry);
		Button("RetryButton", retry, root, "StartRetry");
		Button("CancelButton", retry, root, "RetryCancel");

		Set(production, "TitleBarAnimation", titleBar);
		Set(production, "TitleBarAnimation_Sea", titleBarSea);
		Set(production, "TitleStrAnimation", titles);
		Set(production, "TitleStageNumAnimation", new tk2dSprite[] { round, roundNum });
		Set(production, "ReadyAnimation", readySprite);
		Set(production, "ReadySubAnimation", readySub);
		Set(production, "StartAnimation", start);
		Set(production, "FlyingStartSprite", falseStart);
		Set(production, "StageClearAnimtion", clearAnim);
		Set(production, "StageLoseSprite", lose.GetComponent<FallBouncingAnimation>());
		Set(production, "StageFailedSprite", failed.GetComponent<FallBouncingAnimation>());
		Set(production, "GetFlagAnimtion", getFlagAnim);
		Set(production, "GetFlagAnimtion_Sea", getFlagAnimSea);
		Set(production, "m_RetryUI", retry);
		Set(production, "m_RetrySprite", retryTitle);
		return production;
	}

	// A hidden sprite that drops in, sized to the screen (AutoScaleSprite); END names the step that it sends when it lands.
	static GameObject Banner(string name, GameObject parent, string spriteName, string end, float y)
	{
		GameObject banner = Place(Sprite(name, parent, spriteName, false), 0f, y).gameObject;
		banner.AddComponent<AutoScaleSprite>();
		FallBouncingAnimation fall = banner.AddComponent<FallBouncingAnimation>();
		if (end != null)
		{
			Set(fall, "endMessage", end);
		}
		return banner;
	}

	// Places a GUI part at (X, Y) in its parent.
	static T Place<T>(T part, float x, float y) where T : UnityEngine.Object
	{
		GameObject go = part as GameObject ?? (part as Component).gameObject;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return part;
	}
}
