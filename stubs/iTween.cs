// Stand-in for iTween: ValueTo moves a value (float, Vector2, Vector3 or Color) linearly over its time, one step a frame, sending onupdate and oncomplete.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
	sealed class Tween
	{
		internal GameObject target, updateTarget, completeTarget;
		internal object from, to, completeParams;
		internal string onUpdate, onComplete;
		internal float time, delay, elapsed;
		internal bool realtime;
	}

	static readonly List<Tween> tweens = new List<Tween>();

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Hashtable options = new Hashtable();
		foreach (DictionaryEntry e in args) options[e.Key.ToString().ToLowerInvariant()] = e.Value;
		if (!options.ContainsKey("from") || !options.ContainsKey("to"))
		{
			Debug.LogError("iTween Error: ValueTo() requires a 'from' and 'to' value.");
			return;
		}
		object from = Number(options["from"]), to = Number(options["to"]);
		if (from == null || to == null || from.GetType() != to.GetType())
		{
			Debug.LogError("iTween Error: ValueTo() 'from' and 'to' must be of the same type.");
			return;
		}
		// Keys such as easetype and looptype are ignored, so every tween runs linearly once,
		// unlike iTween, whose default ease is easeOutExpo.
		tweens.Add(new Tween
		{
			target = target,
			from = from,
			to = to,
			time = options.ContainsKey("time") ? Convert.ToSingle(options["time"]) : 1f,
			delay = options.ContainsKey("delay") ? Convert.ToSingle(options["delay"]) : 0f,
			onUpdate = options["onupdate"] as string,
			updateTarget = options["onupdatetarget"] as GameObject ?? target,
			onComplete = options["oncomplete"] as string,
			completeTarget = options["oncompletetarget"] as GameObject ?? target,
			completeParams = options["oncompleteparams"],
			realtime = options["ignoretimescale"] is bool b && b,
		});
	}

	static object Number(object v) => v is double || v is int || v is long ? Convert.ToSingle(v) : v;

	public static void Stop() => tweens.Clear();
	public static void Stop(GameObject target) => tweens.RemoveAll(t => t.target == target);

	// One step a frame for each tween whose GameObject still exists.
	internal static void Tick()
	{
		foreach (Tween t in tweens.ToArray())
		{
			if (t.target == null)
			{
				tweens.Remove(t);
				continue;
			}
			float dt = t.realtime ? Time.unscaledDeltaTime : Time.deltaTime;
			if (t.delay > 0f)
			{
				t.delay -= dt;
				continue;
			}
			t.elapsed += dt;
			float p = t.time <= 0f ? 1f : Math.Min(1f, t.elapsed / t.time);
			if (p >= 1f) tweens.Remove(t);
			if (t.onUpdate != null && t.updateTarget != null) t.updateTarget.SendMessage(t.onUpdate, Lerp(t.from, t.to, p), SendMessageOptions.DontRequireReceiver);
			if (p < 1f || t.onComplete == null || t.completeTarget == null) continue;
			if (t.completeParams != null) t.completeTarget.SendMessage(t.onComplete, t.completeParams, SendMessageOptions.DontRequireReceiver);
			else t.completeTarget.SendMessage(t.onComplete, SendMessageOptions.DontRequireReceiver);
		}
	}

	static object Lerp(object from, object to, float p)
	{
		switch (from)
		{
			case float f: return f + ((float)to - f) * p;
			case Vector3 v: return Vector3.Lerp(v, (Vector3)to, p);
			case Vector2 v: return Vector2.Lerp(v, (Vector2)to, p);
			case Color c: return Color.Lerp(c, (Color)to, p);
			default: return p < 1f ? from : to;
		}
	}
}
