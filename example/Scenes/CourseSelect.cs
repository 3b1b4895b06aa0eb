using UnityEngine;

static partial class Scenes
{
	// The course select of the beach menu: the root CourseSelectSub with the carousels under RotationGUIManager (RotationSelector),
	// and the course page, the root CupSelect; wired into the menu's rotationSelector, courseSelectSub and cupSelectGUI.
	static void CourseSelect(BeachMenuManager menu)
	{
		GameObject subObj = Obj("CourseSelectSub");
		CourseSelectSub sub = subObj.AddComponent<CourseSelectSub>();
		GameObject managerObj = Obj("RotationGUIManager", subObj);
		RotationSelector selector = managerObj.AddComponent<RotationSelector>();
		GameObject title = Sprite("Title_Select", managerObj, null, false).gameObject;

		// A carousel for each cup: Standard's 16 courses, FlagHunt's 8. The enter button goes with the Standard one,
		// so that it shows only while a carousel does.
		GameObject[] standardIcons;
		GameObject[] flagHuntIcons;
		RotationGUI standard = Carousel("Standard", managerObj, 16, out standardIcons);
		RotationGUI flagHunt = Carousel("FlagHunt", managerObj, 8, out flagHuntIcons);
		tk2dButton enter = Button("EnterButton", standard.gameObject, managerObj, "StageOpen");
		Set(standard, "targetButton", enter);
		Set(flagHunt, "targetButton", enter);
		GameObject back = Button("BackButton", managerObj, menu.gameObject, "CloseCupSelect", false).gameObject;
		GameObject confirm = Obj("ConfirmWindow", managerObj, false);

		// The window that a rewarded video's unlock opens.
		GameObject nextCup = NextCupOpenWindow(Obj("NextCupOpenWindow", managerObj, false));
		Button("OKButton", nextCup, managerObj, "CloseCupOpenWindow");

		GameObject cupObj = CoursePage(menu, selector);

		Set(selector, "rotationGUI", new RotationGUI[] { standard, flagHunt });
		Set(selector, "transitionObject", new GameObject[] { cupObj });
		Set(selector, "callMessage", new string[] { "OpenNewPage" });
		Set(selector, "backButton", back);
		Set(selector, "enterButton", enter.gameObject);
		Set(selector, "confirmGUI", confirm);
		Set(selector, "NextCupOpenWindow", nextCup);
		Set(selector, "Title", title);

		Set(sub, "fastUIObject", standardIcons);
		Set(sub, "secondUIObject", flagHuntIcons);
		Set(sub, "originObject", new RotationGUI[] { standard, flagHunt });
		Set(sub, "enterButton", enter.gameObject);

		Set(menu, "rotationSelector", selector);
		Set(menu, "courseSelectSub", sub);
		Set(menu, "cupSelectGUI", cupObj);
	}

	// A carousel (closed until RotationSelector opens it) of COUNT course icons `CourseNN`: the course's thumbnail, tapped through
	// RotationPressIcon, and the parts that CourseSelectSub fills.
	static RotationGUI Carousel(string name, GameObject parent, int count, out GameObject[] icons)
	{
		GameObject obj = Obj(name, parent, false);
		RotationGUI rotation = obj.AddComponent<RotationGUI>();
		icons = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			GameObject icon = Obj("Course" + i.ToString("D2"), obj);
			icon.AddComponent<tk2dSprite>().SetSprite("thum_lv_" + i.ToString("D2"));
			tk2dButton button = icon.AddComponent<tk2dButton>();
			button.targetObject = icon;
			button.messageName = "SliderIconPressed";
			RotationPressIcon press = icon.AddComponent<RotationPressIcon>();
			Set(press, "m_RotationIconIndex", i);
			Set(press, "m_RotationGUI", rotation);
			Sprite("Lock", icon, "cosel_lock");
			Sprite("Ad", icon, null, false);
			foreach (string part in new[] { "CupType", "CupLvNum", "Title_meter", "Title_type", "Title_num", "Star1", "Star2", "Star3" })
			{
				Sprite(part, icon);
			}
			icons[i] = icon;
		}
		Set(rotation, "icons", icons);
		return rotation;
	}

	// The course page (closed until a course opens it): the course's window with its entry button, the arrows, the way back,
	// the course text, the runners, and the game's own banners that take turns.
	static GameObject CoursePage(BeachMenuManager menu, RotationSelector selector)
	{
		GameObject root = Obj("CupSelect", null, false);
		CupSelect page = root.AddComponent<CupSelect>();
		GameObject window = Obj("Window", root);
		Sprite("CupType", window);
		Button("EntryButton", window, root, "GameStart");
		Sprite("Lock", window, "cosel_lock");
		Sprite("CupLvNum", window);
		Sprite("CourseThum", window);
		Sprite("Title_meter", window);
		Sprite("Title_type", window);
		Sprite("Title_num", window);
		Sprite("Clear", window, "cosel_clear");
		GameObject difficulty = Obj("Difficulty", window);
		for (int i = 0; i < 5; i++)
		{
			Sprite("Icon" + i.ToString("D2"), difficulty);
		}
		GameObject text = Obj("CourseText", window);
		text.AddComponent<tk2dTextMesh>();
		AutoTextSetter textSetter = text.AddComponent<AutoTextSetter>();
		Set(textSetter, "textFileName", "CourseText");
		Set(textSetter, "pageNum", 16);
		GameObject[] charaImage = new GameObject[4];
		for (int i = 0; i < charaImage.Length; i++)
		{
			charaImage[i] = Sprite("Chara" + i.ToString("D2"), window).gameObject;
			Sprite("Name", charaImage[i]);
		}

		Button("Tutorial", root, root, "CloseTutorialWindow", false);
		Button("LeftButton", root, root, "ArrowButtonLeft");
		Button("RightButton", root, root, "ArrowButtonRight");
		Button("BackButton", root, menu.gameObject, "CloseCupMessenger");

		// The game's own banners, one shown at a time: the games of MoreGameView's tiles.
		GameObject ads = Obj("OwnCompanyAds", root);
		OwnCompanyAdsCirculation circulation = ads.AddComponent<OwnCompanyAdsCirculation>();
		string lang = Application.systemLanguage == SystemLanguage.Japanese ? "_jp" : "_en";
		int[] banners = { 22, 21, 20, 19, 18, 17 };
		GameObject[] bannerObjs = new GameObject[banners.Length];
		for (int i = 0; i < banners.Length; i++)
		{
			bannerObjs[i] = Sprite("Banner" + i.ToString("D2"), ads, "ad" + banners[i].ToString("D2") + lang, false).gameObject;
		}
		Set(circulation, "m_Banners", bannerObjs);

		Set(page, "m_OwnCompanyAdsCirculation", circulation);
		Set(page, "AutoTextCourseDec", textSetter);
		Set(page, "rotationSelector", selector);
		Set(page, "CharaImage", charaImage);
		return root;
	}

	// The window that shows a newly opened course (course select and race result): its number, level, title and text.
	static GameObject NextCupOpenWindow(GameObject window)
	{
		GameObject nextLv = Obj("NextLv", window);
		Sprite("Stage_Num", nextLv);
		Sprite("Lv_Num", nextLv);
		Sprite("Title", window);
		Sprite("Text", window);
		return window;
	}
}
