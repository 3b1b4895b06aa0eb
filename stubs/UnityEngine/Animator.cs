// Stand-in for the Unity engine (UnityEngine): Animator running a controller description from the game's data (the clips are art and not here):
// its states, the parameters that enter them, each state's length, and the curves that raise float parameters as a state's time runs.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public int shortNameHash => Animator.StringToHash(name ?? "");
		public bool IsName(string name) => name == this.name || name == "Base Layer." + this.name;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		static readonly Dictionary<string, AnimatorControllerData> loaded = new Dictionary<string, AnimatorControllerData>();
		AnimatorControllerData controller;
		AnimatorStateData current;
		string state = "";
		float stateTime;

		// The controller description that it runs: Resources/Data/Animator/NAME.json (its runtimeAnimatorController).
		public string controllerName;
		public float speed { get; set; } = 1f;

		public static int StringToHash(string name) => name.GetHashCode();

		public void SetFloat(string name, float value) => floats[name] = value;
		// A float that a curve of the controller raises is the current state's curve at its time; the others are parameters.
		public float GetFloat(string name)
		{
			if (Controller() != null && controller.curveNames.Contains(name)) return current?.Curve(name, stateTime) ?? 0f;
			return floats.TryGetValue(name, out float v) ? v : 0f;
		}
		public void SetInteger(string name, int value) => ints[name] = value;
		public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
		public void SetTrigger(string name) => bools[name] = true;
		public void ResetTrigger(string name) => bools[name] = false;

		// From the start of the state, or at NORMALIZEDTIME of its length.
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (Controller() != null)
			{
				AnimatorStateData next = controller.Find(stateName);
				if (next == null)
				{
					Engine.Print("Animator.GotoState: State could not be found");
					return;
				}
				current = next;
			}
			state = stateName;
			stateTime = normalizedTime > 0f ? normalizedTime * Length : 0f;
		}
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateName, layer, normalizedTime);

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Controller();
			return new AnimatorStateInfo { name = state, normalizedTime = stateTime / Length, length = Length };
		}

		float Length => current != null && current.length > 0f ? current.length : 1f;

		// The description, loaded on first use; the entry state with it.
		AnimatorControllerData Controller()
		{
			if (controller != null || string.IsNullOrEmpty(controllerName)) return controller;
			if (!loaded.TryGetValue(controllerName, out controller))
			{
				TextAsset text = Resources.Load<TextAsset>("Data/Animator/" + controllerName);
				if (text == null)
				{
					Engine.Print("Animator: no controller " + controllerName);
					controllerName = null;
					return null;
				}
				controller = AnimatorControllerData.Parse(text.text);
				loaded[controllerName] = controller;
			}
			current = controller.Find(controller.entry);
			state = controller.entry;
			stateTime = 0f;
			return controller;
		}

		// The state's time runs by Animator.speed; then the first transition out of it whose conditions hold, if any.
		internal void Tick()
		{
			if (!isActiveAndEnabled) return;
			stateTime += Time.deltaTime * speed;
			if (Controller() == null || current == null) return;
			foreach (AnimatorTransitionData t in controller.transitions)
			{
				if (t.to == state || (t.from != null && Array.IndexOf(t.from, state) < 0)) continue;
				if (t.atEnd && stateTime < current.length) continue;
				if (!Holds(t.when)) continue;
				current = controller.Find(t.to);
				state = t.to;
				stateTime = 0f;
				return;
			}
		}

		// "name": a bool that is true; "!name": a bool that is false; "name=N": an int that is N.
		bool Holds(string[] conditions)
		{
			if (conditions == null) return true;
			foreach (string c in conditions)
			{
				int eq = c.IndexOf('=');
				if (eq > 0 ? GetInteger(c.Substring(0, eq)) != int.Parse(c.Substring(eq + 1)) : c.StartsWith("!") ? GetBool(c.Substring(1)) : !GetBool(c)) return false;
			}
			return true;
		}
	}

	// The controller: its entry state, states and transitions, as the data file holds them.
	internal class AnimatorControllerData
	{
		public string entry;
		public AnimatorStateData[] states = new AnimatorStateData[0];
		public AnimatorTransitionData[] transitions = new AnimatorTransitionData[0];
		internal HashSet<string> curveNames = new HashSet<string>();

		internal static AnimatorControllerData Parse(string json)
		{
			AnimatorControllerData data = JsonSerializer.Deserialize<AnimatorControllerData>(json, new JsonSerializerOptions { IncludeFields = true });
			foreach (AnimatorStateData s in data.states)
				if (s.curves != null) data.curveNames.UnionWith(s.curves.Keys);
			return data;
		}

		internal AnimatorStateData Find(string name) => Array.Find(states, s => s.name == name);
	}

	// A state: its length in seconds, whether it loops, and its float curves as steps: [time, value] keys, each value held from its time on.
	internal class AnimatorStateData
	{
		public string name;
		public float length = 1f;
		public bool loop;
		public Dictionary<string, float[][]> curves;

		internal float Curve(string name, float time)
		{
			if (curves == null || !curves.TryGetValue(name, out float[][] keys)) return 0f;
			if (loop && length > 0f) time %= length;
			float value = 0f;
			foreach (float[] key in keys)
			{
				if (key[0] > time) break;
				value = key[1];
			}
			return value;
		}
	}

	// A transition to a state: from the states listed (any state when there is no list), when every condition holds,
	// and only once the state has played its length when atEnd is set.
	internal class AnimatorTransitionData
	{
		public string[] from;
		public string to;
		public string[] when;
		public bool atEnd;
	}
}
