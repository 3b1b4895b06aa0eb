using UnityEngine;
using UnityEngine.UI;

// The parts that fit the GUI to the screen or animate it, as the scenes hold them. GUI positions and sizes are pixels of the
// GUI's native 960×540 screen; the scalers carry them to the GUICamera's target resolution when they wake.
static partial class Scenes
{
	// A quad the native screen's size over the whole screen (a fade's or an ad's filter): stretched to the screen, drawn over the GUI.
	static void ScreenFilter(GameObject filter, int order)
	{
		filter.AddComponent<AutoScale3DGUIXY>();
		Set(filter.AddComponent<RenderSort>(), "m_OrderInLayer", order);
	}

	// The rectangle ad's loading mark: drawn by its own camera, held just in front of it and sized to the screen.
	static void LoadingMark(GameObject mark, GameObject cameraObj)
	{
		Camera camera = cameraObj.AddComponent<Camera>();
		mark.AddComponent<MeshRenderer>();
		mark.AddComponent<AutoScale3DGUI>();
		CameraBillboard billboard = mark.AddComponent<CameraBillboard>();
		Set(billboard, "positionInFrontOfCamera", true);
		billboard.TargetCamera = camera;
	}

	// A button that a touch presses, at (X, Y) with a box of W×H: the scaler carries its place, sprite and box to the screen.
	static GameObject Touchable(tk2dButton button, float x, float y, float w, float h)
	{
		button.transform.localPosition = new Vector3(x, y, 0f);
		button.gameObject.AddComponent<BoxCollider>().size = new Vector3(w, h, 1f);
		button.gameObject.AddComponent<AutoScaleSpriteButton>();
		return button.gameObject;
	}

	// A canvas of Unity's UI, drawn by the GUICamera.
	static GameObject GuiCanvas(string name, GameObject parent)
	{
		GameObject canvas = Obj(name, parent);
		canvas.AddComponent<Canvas>();
		Set(canvas.AddComponent<FindCamera>(), "cameraName", "GUICamera");
		return canvas;
	}

	// A UI text on a canvas, placed and sized to the screen.
	static Text GuiText(string name, GameObject canvas)
	{
		GameObject go = Obj(name, canvas);
		go.AddComponent<RectTransform>();
		Text text = go.AddComponent<Text>();
		go.AddComponent<AutoScaleUnityGui>();
		return text;
	}

	// A text that scrolls up and down (the privacy policy's): the view and its content sized to the screen.
	static void ScrollText(string name, GameObject canvas, float w, float h)
	{
		GameObject view = Obj(name, canvas);
		view.AddComponent<RectTransform>().sizeDelta = new Vector2(w, h);
		view.AddComponent<AutoScaleUnityScrollGui>();
		GameObject content = Obj("Content", view);
		content.AddComponent<RectTransform>().sizeDelta = new Vector2(w, h);
		content.AddComponent<ScrollVerticalAutoScaleWidth>();
		content.AddComponent<Text>();
	}

	// A tile of the company's other games (MoreGameView): its banner changes at the banner time; a tap opens the game's store page.
	static void MoreGameTile(GameObject parent, int index)
	{
		tk2dButton tile = Button("MoreGame" + index.ToString("D2"), parent, null, "OpenURL");
		tile.targetObject = tile.gameObject;
		tile.transform.localPosition = new Vector3(-240f + 240f * index, -140f, 0f);
		Set(tile.gameObject.AddComponent<MoreGameView>(), "targetNum", (float)index);
	}

	// The sea's surface, its waves scrolling over 60 frames. Also for the race's sea courses (Race.cs, Course: the sea).
	static void SeaSurface(GameObject parent)
	{
		GameObject sea = Obj("SeaSurface", parent);
		sea.AddComponent<MeshRenderer>();
		Set(sea.AddComponent<UVScroller>(), "scrollFrameU", 60);
	}

	// The sparkle of a grow-up window: it plays once as the window opens, then goes. Also for the race result's GrowUp (Race.cs, ResultWindow).
	static void GrowUpEffect(GameObject window)
	{
		GameObject effect = Obj("Effect", window);
		Animation animation = effect.AddComponent<Animation>();
		AnimationClip clip = new AnimationClip { legacy = true };
		clip.SetCurve("", typeof(Transform), "localScale.x", AnimationCurve.Linear(0f, 0f, 1f, 1f));
		animation.clip = clip;
		Set(effect.AddComponent<SimpleEffect>(), "targetAnimation", animation);
	}
}
