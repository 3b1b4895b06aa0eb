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

	internal static void ResetHeld() => held.Clear();
}
