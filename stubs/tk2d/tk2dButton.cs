// Stand-in for 2D Toolkit (tk2d): tk2dButton, pressed and released by the host (Down, Up), with its events, sprites and message to its target.
using System.Collections.Generic;
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	public GameObject targetObject;
	public string messageName = "";
	public string buttonDownSprite = "";
	public string buttonUpSprite = "";
	public string buttonPressedSprite = "";

	public event ButtonHandlerDelegate ButtonPressedEvent;
	public event ButtonHandlerDelegate ButtonAutoFireEvent;
	public event ButtonHandlerDelegate ButtonDownEvent;
	public event ButtonHandlerDelegate ButtonUpEvent;

	static readonly List<tk2dButton> held = new List<tk2dButton>();
	bool isDown;
	bool isTouched;

	// The touch goes down on the button; only an active button reacts.
	public void Down()
	{
		if (!isActiveAndEnabled || isDown) return;
		isDown = true;
		held.Add(this);
		ShowSprite(buttonDownSprite);
		Fire(ButtonDownEvent);
	}

	// The touch leaves it: up, then, if it was down, pressed and the message to the target.
	public void Up()
	{
		bool wasDown = isDown;
		isDown = false;
		held.Remove(this);
		if (!isActiveAndEnabled) return;
		ShowSprite(buttonUpSprite);
		Fire(ButtonUpEvent);
		if (!wasDown) return;
		Fire(ButtonPressedEvent);
		if (targetObject != null && !string.IsNullOrEmpty(messageName)) targetObject.SendMessage(messageName);
	}

	void ShowSprite(string spriteName)
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (!string.IsNullOrEmpty(spriteName) && sprite != null) sprite.SetSprite(spriteName);
	}

	void Fire(ButtonHandlerDelegate handler)
	{
		if (handler != null) Engine.Guard(() => handler(this));
	}

	// Every frame while held: the auto-fire event.
	internal static void TickHeld()
	{
		foreach (tk2dButton b in held.ToArray())
		{
			if (b == null || !b.isActiveAndEnabled)
			{
				held.Remove(b);
				b.isDown = false;
			}
			else b.Fire(b.ButtonAutoFireEvent);
		}
	}

	// A touch (mouse button 0) that goes down inside an active button's BoxCollider presses it, and letting go releases it.
	// GUI positions are screen pixels from the screen's centre, as the game's GUI camera has them.
	internal static void TickTouch()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 p = Input.mousePosition - new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
			foreach (tk2dButton b in FindObjectsOfType<tk2dButton>())
			{
				BoxCollider box = b.GetComponent<BoxCollider>();
				if (box == null || !box.enabled) continue;
				Bounds bounds = box.bounds;
				if (p.x < bounds.min.x || p.x > bounds.max.x || p.y < bounds.min.y || p.y > bounds.max.y) continue;
				b.isTouched = true;
				b.Down();
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			foreach (tk2dButton b in FindObjectsOfType<tk2dButton>())
			{
				if (!b.isTouched) continue;
				b.isTouched = false;
				b.Up();
			}
		}
	}

	internal static void ResetHeld() => held.Clear();
}
