// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour (coroutines, Invoke), Transform with its TRS hierarchy, RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		/// <summary>
		/// Any string is compared here, whereas Unity reports an error when the tag is not defined.
		/// </summary>
		public bool CompareTag(string tag) => go.tag == tag;
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(string type) => go.GetComponent(type);
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour b) Engine.EnabledChanged(b);
			}
		}
		public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;
		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, methodName, null, false);
		public Coroutine StartCoroutine(string methodName, object value) => Engine.StartCoroutine(this, methodName, value, true);
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(c => c.owner == this && c.routine == routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(c => c == routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == this);

		public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
		public bool IsInvoking() => Engine.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);

		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = Quaternion.Normalize(value); } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			for (Transform t = p; t != null; t = t.parentT) if (t == this) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			// Only activation changes are passed on here. Unity also sends
			// OnTransformParentChanged and OnTransformChildrenChanged after a reparent, and this
			// stub sends neither.
			Engine.ActiveChanged(go, was);
		}

		public Vector3 position
		{
			get { return parentT == null ? m_LocalPosition : parentT.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? m_LocalRotation : parentT.rotation * m_LocalRotation; }
			set { m_LocalRotation = Quaternion.Normalize(parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale => parentT == null ? m_LocalScale : Vector3.Scale(parentT.lossyScale, m_LocalScale);
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return parentT == null ? q : parentT.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(m_LocalRotation) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - m_LocalPosition);
			return new Vector3(Div(q.x, m_LocalScale.x), Div(q.y, m_LocalScale.y), Div(q.z, m_LocalScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}
		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
		public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
		/// <summary>
		/// A root always reports 0 here, and SetSiblingIndex leaves it in place. In Unity, scene
		/// roots have an order of their own that these methods read and change.
		/// </summary>
		public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(Math.Clamp(index, 0, parentT.children.Count), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null, true); }
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		// A relative path "A/B" through children, inactive ones too; "/A/B" from a scene root.
		public Transform Find(string path)
		{
			if (path == null) return null;
			string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
			Transform t = this;
			int i = 0;
			if (path.StartsWith("/"))
			{
				if (parts.Length == 0) return null;
				t = null;
				foreach (GameObject r in Engine.Roots) if (r.name == parts[0]) { t = r.transform; break; }
				i = 1;
			}
			for (; i < parts.Length && t != null; i++) t = t.FindChild(parts[i], false);
			return t;
		}

		internal Transform FindChild(string name, bool activeOnly)
		{
			foreach (Transform c in children) if (c.go.name == name && !c.destroyed && (!activeOnly || c.go.activeInHierarchy)) return c;
			return null;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// This is read and written straight from localPosition, ignoring the anchors, the pivot
		/// and the parent's rect. Unity uses those to measure anchoredPosition from the anchor
		/// reference point.
		/// </summary>
		public Vector2 anchoredPosition { get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); } set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); } }
		/// <summary>
		/// The size comes from sizeDelta alone. In Unity, anchors that are apart add the parent's
		/// size times the anchor span, so a stretched element is larger than sizeDelta.
		/// </summary>
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}
}
