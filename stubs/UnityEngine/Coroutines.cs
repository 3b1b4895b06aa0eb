// Stand-in for the Unity engine (UnityEngine): coroutines, their yield instructions, and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		// What it waits for: a frame after yieldFrame, and then a time, the end of the frame, or another coroutine.
		internal int yieldFrame;
		internal float resumeAt;
		internal bool realtime, endOfFrame;
		internal Coroutine waitFor;
	}

	public static partial class Engine
	{
		static readonly List<Coroutine> coroutines = new List<Coroutine>();

		sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string name;
			internal float at, rate;
		}
		static readonly List<Invocation> invokes = new List<Invocation>();

		internal static Coroutine StartCoroutine(MonoBehaviour b, string methodName, object value, bool hasValue)
		{
			foreach (System.Reflection.MethodInfo m in Methods(b.GetType(), methodName))
			{
				if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
				if (!b.gameObject.activeInHierarchy) return Inactive(b);
				IEnumerator routine;
				try
				{
					object[] args = m.GetParameters().Length == 0 ? null : new[] { hasValue ? value : null };
					routine = (IEnumerator)m.Invoke(b, System.Reflection.BindingFlags.DoNotWrapExceptions, null, args, null);
				}
				catch (Exception e) { Report(e); return null; }
				return StartCoroutine(b, routine, methodName);
			}
			Print("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		static Coroutine Inactive(MonoBehaviour b)
		{
			Print("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
			return null;
		}

		// Runs at once until its first yield.
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!b.gameObject.activeInHierarchy) return Inactive(b);
			Coroutine c = new Coroutine { owner = b, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext())
				{
					c.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Report(e);
				c.done = true;
				return;
			}
			object yielded = c.routine.Current;
			c.yieldFrame = inFrame ? Time.frameCount : Time.frameCount - 1;
			c.resumeAt = 0f;
			c.realtime = c.endOfFrame = false;
			c.waitFor = null;
			// WaitForFixedUpdate has no case here, so like null or any other value it resumes in
			// the pass after Update on a later frame. Unity resumes it after that frame's fixed
			// step.
			switch (yielded)
			{
				case WaitForSeconds w: c.resumeAt = Time.time + w.seconds; break;
				case WaitForSecondsRealtime w: c.resumeAt = Time.unscaledTime + w.seconds; c.realtime = true; break;
				case WaitForEndOfFrame _: c.endOfFrame = inFrame; break;
				case Coroutine other: c.waitFor = other; break;
				case IEnumerator nested: c.waitFor = StartCoroutine(c.owner, nested, null); break;
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.endOfFrame) return true;
			if (Time.frameCount <= c.yieldFrame) return false;
			if (c.waitFor != null) return c.waitFor.done;
			return (c.realtime ? Time.unscaledTime : Time.time) >= c.resumeAt - 1e-4f;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.endOfFrame == endOfFrame && Ready(c)) Step(c);
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines) if (which(c)) c.done = true;
		}

		internal static void Invoke(MonoBehaviour b, string name, float time, float rate)
		{
			invokes.Add(new Invocation { owner = b, name = name, at = Time.time + Math.Max(time, 0f), rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour b, string name) => invokes.RemoveAll(i => i.owner == b && (name == null || i.name == name));
		internal static bool IsInvoking(MonoBehaviour b, string name) => invokes.Exists(i => i.owner == b && (name == null || i.name == name));

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || Time.time < i.at - 1e-4f) continue;
				if (i.rate > 0f) i.at += i.rate;
				else invokes.Remove(i);
				if (!i.owner.destroyed && !Call(i.owner, i.name, null, false))
					Print("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			}
		}
	}
}
