/*
 * Registers every scene name with its builder and builds the two title screens. BuildTitle gives
 * TitleManager a privacy policy window that starts hidden. BuildTitleGUI instead starts the policy
 * window open and the start controls hidden. In both, agreeing in the window activates the touch
 * screen and the start button. In BuildTitleGUI, TitleGUIManager gets the window from
 * PrivacyPolicy's Awake rather than from the builder.
 */
using UnityEngine;

static partial class Scenes
{
	public static void RegisterAll()
	{
		Engine.RegisterScene("Title", BuildTitle);
		Engine.RegisterScene("TitleGUI", BuildTitleGUI);
		Engine.RegisterScene("BeachMenu", BuildBeachMenu);
		// Sixteen numbered scenes of each kind, Standard00 to Standard15 and FlagHunt00 to
		// FlagHunt15, are all built by BuildRace, which reads the stage and course from Game.
		for (int i = 0; i < 16; i++)
		{
			Engine.RegisterScene("Standard" + i.ToString("D2"), BuildRace);
			Engine.RegisterScene("FlagHunt" + i.ToString("D2"), BuildRace);
		}
		Engine.RegisterScene("testStage2", BuildRace);
	}

	// The start: TitleManager, and the privacy policy that a new user agrees to.
	static void BuildTitle()
	{
		Kept();
		GameObject root = Obj("TitleManager");
		TitleManager title = root.AddComponent<TitleManager>();
		Sprite("Background", root).gameObject.AddComponent<AutoScaleSpriteXY>();
		// Start and Tutorial are given the same four values for their place and touch area.
		GameObject start = Touchable(Button("GameStartButton", root, root, "TouchGameStart"), 0f, -150f, 320f, 80f);
		start.AddComponent<ButtonSoundEvent>().buttonDownSoundName = "SE_Decide";
		Touchable(Button("Tutorial", root, root, "TouchTutorial"), 0f, -150f, 320f, 80f);
		GameObject touch = Button("TouchScreen", root, root, "TouchGameStart").gameObject;
		Set(title, "gameStartButton", start);
		Set(title, "TouchScreen", touch);
		// The window starts hidden here and TitleManager holds it; Agree re-activates the touch
		// screen and the start button.
		Set(title, "PrivacyPolicyGUI", PrivacyPolicyWindow(false, touch, start));
	}

	// The title screen's other version, run by TitleGUIManager.
	static void BuildTitleGUI()
	{
		Kept();
		GameObject root = Obj("TitleGUIManager");
		TitleGUIManager title = root.AddComponent<TitleGUIManager>();
		// The start shows when the privacy policy is agreed.
		GameObject start = Touchable(Button("GameStartButton", root, root, "TouchGameStart", false), 0f, -150f, 320f, 80f);
		start.AddComponent<ButtonSoundEvent>().buttonDownSoundName = "SE_Decide";
		Touchable(Button("Tutorial", root, root, "TouchTutorial", false), 0f, -150f, 320f, 80f);
		GameObject touch = Button("TouchScreen", root, root, "TouchGameStart", false).gameObject;
		GameObject tutorial = Obj("TutorialWindow", root, false);
		Button("CloseButton", tutorial, root, "CloseTutorial");
		Set(title, "gameStartButton", start);
		Set(title, "TouchScreen", touch);
		Set(title, "tutorialWindow", tutorial);
		// The window starts open and is not stored here; PrivacyPolicy's Awake finds
		// TitleGUIManager and hands it the window.
		PrivacyPolicyWindow(true, touch, start);
	}

	/// <summary>
	/// showOnAgree lists the objects that Agree activates; AgreeButton sends Agree to the window
	/// itself, where PrivacyPolicy takes it.
	/// </summary>
	static GameObject PrivacyPolicyWindow(bool active, params GameObject[] showOnAgree)
	{
		GameObject window = Obj("PrivacyPolicy", null, active);
		PrivacyPolicy policy = window.AddComponent<PrivacyPolicy>();
		Set(policy, "showOnAgree", showOnAgree);
		ScrollText("PolicyText", GuiCanvas("Canvas", window), 800f, 360f);
		Button("AgreeButton", window, window, "Agree").gameObject.AddComponent<Tk2dAlphaSet>();
		return window;
	}
}
