/*
 * Builds the beach menu scene. Kept and the character manager come first, then the
 * BeachMenuManager root with its main menu and the windows it opens (type select, character
 * select, help, reward, grow-up, tutorial, upgrade, restore). Buttons are built with a target
 * object and a message name; most point at the root, while character select and help point at
 * their own window objects. The windows that pass false to Obj start closed, per the scene files'
 * own wording. Only after every part exists are the references written into the manager's fields,
 * and CourseSelect adds the course select parts last.
 */
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
	// The beach menu: the player's character and stats, the menu tutorial, character select, help, volume, training,
	// leaderboards, the type select and the course select.
	static void BuildBeachMenu()
	{
		// Kept builds the scene-spanning objects only when no Game exists yet, so coming back to
		// this menu does not duplicate them.
		Kept();
		CharacterModelManager characters = CharacterManager();

		GameObject root = Obj("BeachMenuManager");
		BeachMenuManager menu = root.AddComponent<BeachMenuManager>();

		GameObject mainMenu = Obj("MainMenu", root);
		GameObject mainUI = Obj("mainUI", mainMenu);
		tk2dButton training = Button("Training", mainUI, root, "OpenReward");
		tk2dButton charachange = Button("Charachange", mainUI, root, "OpenCharSelect");
		GameObject charaWindow = Obj("CharaWindow00", mainUI);
		GameObject canvas = GuiCanvas("Canvas", Obj("Chara", charaWindow));
		// Each stat gets a sprite under CharaWindow00 holding a Gage of two meter sprites, plus a
		// UI text on the canvas named after it, for example "MaxSpeed_Num".
		foreach (string stat in new[] { "MaxSpeed", "Acceleration", "Reflection" })
		{
			GameObject gage = Obj("Gage", Sprite(stat, charaWindow).gameObject);
			Sprite("Meter00", gage, "chara_para_meter_00");
			Sprite("Meter01", gage, "chara_para_meter_01");
			GuiText(stat + "_Num", canvas);
		}
		GameObject charaText = GuiText("Chara_Text", canvas).gameObject;
		AutoTextSetter charaTextSetter = charaText.AddComponent<AutoTextSetter>();
		Set(charaTextSetter, "textFileName", "CharaText");
		Set(charaTextSetter, "pageNum", 16);
		Sprite("CharaName", Obj("CharaInfoFrame", charaWindow));

		GameObject gameStart = Button("GameStart", mainMenu, root, "OpenTypeSelect").gameObject;
		// The sound name has to be one of Kept's SoundNames; "SE_Decide" is.
		gameStart.AddComponent<ButtonSoundEvent>().buttonUpSoundName = "SE_Decide";
		GameObject help = Button("Help", mainMenu, root, "OpenHelp").gameObject;
		Button("Leaderboard", mainMenu, root, "PushLeaderboard");
		Button("Achievement", mainMenu, root, "PushAchievement");
		// UpgradeButton is given no target and no message.
		Button("UpgradeButton", mainMenu, null, null);
		Button("RestoreButton", mainMenu, root, "OpenRestore");
		GameObject option = Obj("Option", mainMenu);
		// The BGM bar sits at y = 60 and the SE bar at y = -20, both centred on x.
		VolumeBar("BGM", option, VolumeController.VolumeType.BGM, 60f);
		VolumeBar("SE", option, VolumeController.VolumeType.SE, -20f);
		// MoreGameTile places tiles at x = -240, 0 and 240, all at y = -140.
		for (int i = 0; i < 3; i++)
		{
			MoreGameTile(option, i);
		}
		SeaSurface(Obj("Beach"));

		// Host's tap can't reach Standard or BackButton until TypeSelect is opened, because
		// GameObject.Find skips inactive objects.
		GameObject typeSelect = Obj("TypeSelect", root, false);
		Button("Standard", typeSelect, root, "PushStandard");
		Button("BackButton", typeSelect, root, "CloseTypeSelect");

		GameObject charaSelectObj = Obj("CharaSelect", root, false);
		CharaSelect charaSelect = charaSelectObj.AddComponent<CharaSelect>();
		Set(charaSelect, "menuManager", menu);
		Set(charaSelect, "charaName", Sprite("CharaName", charaSelectObj));
		Set(charaSelect, "lockIcon", Sprite("Lock", charaSelectObj, "chara_lock").gameObject);
		// Decide, Left and Right target charaSelectObj, so those messages reach CharaSelect and
		// not the menu.
		Set(charaSelect, "decideButton", Button("DecideButton", charaSelectObj, charaSelectObj, "DecideChara").gameObject);
		Button("LeftButton", charaSelectObj, charaSelectObj, "PrevChara");
		Button("RightButton", charaSelectObj, charaSelectObj, "NextChara");

		GameObject helpObj = Obj("Help", root, false);
		HelpMenu helpMenu = helpObj.AddComponent<HelpMenu>();
		GameObject helpText = Obj("HelpText", helpObj);
		helpText.transform.localPosition = new Vector3(0f, 40f, 0f);
		helpText.AddComponent<AutoScalePosition>();
		helpText.AddComponent<tk2dTextMesh>();
		AutoTextSetter helpTextSetter = helpText.AddComponent<AutoTextSetter>();
		Set(helpTextSetter, "textFileName", "HelpText");
		Set(helpTextSetter, "pageNum", 20);
		// The help text has 20 pages and loops. Next and Back target helpObj (HelpMenu), while
		// Close targets the root.
		Set(helpTextSetter, "isLoop", true);
		Set(helpMenu, "AutoTextHelpMenu", helpTextSetter);
		Set(helpMenu, "nowPageNum", Sprite("PageNum", helpObj));
		Button("NextButton", helpObj, helpObj, "HelpNextPage");
		Button("BackButton", helpObj, helpObj, "HelpBeforPage");
		Button("CloseButton", helpObj, root, "CloseHelp");

		GameObject reward = Obj("RewardWindow", root, false);
		Button("DecideButton", reward, root, "DecideReward");
		Button("CloseButton", reward, root, "CloseRewardWindow");
		// The grow-up window is shared with the race, and here its close button sends
		// CloseGrowUpWindow to the root.
		GrowUpWindow(Obj("GrowUp", root, false), root, "CloseGrowUpWindow");

		GameObject tutorial = Obj("MainTutorial", root, false);
		Button("CloseButton", tutorial, root, "CloseMainTutorial");

		GameObject upgrade = Obj("UpgradeWindow", root, false);
		GameObject restore = Obj("RestoreWindow", root, false);
		restore.AddComponent<RestorePurchasesWindow>();
		Button("CloseButton", restore, root, "CloseRestoreWindow");

		MenuProductionManager production = Obj("MenuProductionManager").AddComponent<MenuProductionManager>();
		// MenuProductionManager gets only the GameStart and Help transforms.
		Set(production, "menuParts", new Transform[] { gameStart.transform, help.transform });

		// This wiring comes after construction, so every object it passes already exists.
		Set(menu, "trainingButton", training);
		Set(menu, "charachangeButton", charachange);
		Set(menu, "canvasObject", canvas);
		Set(menu, "charManager", characters.gameObject);
		Set(menu, "mainMenuGUI", mainMenu);
		Set(menu, "typeSelectGUI", typeSelect);
		Set(menu, "charSelectGUI", charaSelectObj);
		Set(menu, "helpGUI", helpObj);
		Set(menu, "upgradeWindow", upgrade);
		Set(menu, "restoreWindow", restore);
		Set(menu, "rewardWindow", reward);
		Set(menu, "MainTutorialGUI", tutorial);
		// The manager's Button array holds GameStart, Charachange and Help, in that order.
		Set(menu, "Button", new GameObject[] { gameStart, charachange.gameObject, help });
		// CourseSelect builds the course select and writes rotationSelector, courseSelectSub and
		// cupSelectGUI into this manager.
		CourseSelect(menu);
	}

	// A volume bar that follows a touch along it: 400 GUI pixels wide, centred, at height Y.
	static void VolumeBar(string name, GameObject parent, VolumeController.VolumeType type, float y)
	{
		GameObject bar = Obj(name, parent);
		bar.transform.localPosition = new Vector3(0f, y, 0f);
		bar.AddComponent<tk2dSprite>();
		// The touch box is 440×40, wider than the 400-pixel bar.
		bar.AddComponent<BoxCollider>().size = new Vector3(440f, 40f, 1f);
		bar.AddComponent<AutoScaleSpriteButton>();
		bar.AddComponent<tk2dButton>();
		VolumeController volume = bar.AddComponent<VolumeController>();
		Set(volume, "volumeType", type);
		Set(volume, "barSprite", Sprite("Bar", bar, "option_bar"));
		Set(volume, "cursorSprite", Sprite("Cursor", bar, "option_cursor").gameObject);
	}

	// The grow-up window (menu and race): the character, each stat's rise, a close button and the one-shot effect.
	static void GrowUpWindow(GameObject growUp, GameObject target, string closeMessage)
	{
		Sprite("Title", growUp);
		GameObject growUpChara = Obj("CharaWindow", growUp);
		Sprite("Charactor_00", growUpChara);
		foreach (string stat in new[] { "MaxSpeed", "Acceleration", "Reflection" })
		{
			// Under each stat sprite is an UpNum_00 sprite for that stat's rise.
			Sprite("UpNum_00", Sprite(stat, growUpChara).gameObject);
		}
		Button("CloseButton", growUp, target, closeMessage);
		GrowUpEffect(growUp);
	}
}
