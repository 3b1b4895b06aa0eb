// Stand-in for the Unity engine (UnityEngine): Animator as parameter storage and a current state whose time runs; no clips or transitions yet.
using System.Collections.Generic;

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
		const float StateLength = 1f;
		string state = "";
		float stateTime;

		public float speed { get; set; } = 1f;

		public static int StringToHash(string name) => name.GetHashCode();

		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
		public void SetInteger(string name, int value) => ints[name] = value;
		public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
		public void SetTrigger(string name) => bools[name] = true;
		public void ResetTrigger(string name) => bools[name] = false;

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			state = stateName;
			stateTime = normalizedTime > 0f ? normalizedTime * StateLength : 0f;
		}
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateName, layer, normalizedTime);

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
			new AnimatorStateInfo { name = state, normalizedTime = stateTime / StateLength, length = StateLength };

		internal void Tick()
		{
			if (isActiveAndEnabled) stateTime += Time.deltaTime * speed;
		}
	}
}
