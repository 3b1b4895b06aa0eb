// Stand-in for the Unity engine (UnityEngine): GameObject, with components, activation, tags, messages and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		internal bool isAsset;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.AttachTransform(this, new Transform());
			Engine.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get; internal set; }
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => activeSelfFlag;
		/// <summary>
		/// A destroyed object reads as inactive here, where Unity throws MissingReferenceException
		/// on any use of it.
		/// </summary>
		public bool activeInHierarchy => !destroyed && activeSelfFlag && (transform.parent == null ? !isAsset : transform.parent.gameObject.activeInHierarchy);
		internal bool IsAsset => transform.root.gameObject.isAsset;

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value || destroyed) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			Engine.ActiveChanged(this, was);
		}

		/// <summary>
		/// An undefined tag simply compares false here; Unity reports that the tag is not defined.
		/// </summary>
		public bool CompareTag(string tag) => this.tag == tag;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		// By class name, the component's own or a base class's.
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (c.destroyed) continue;
				for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type) return c;
			}
			return null;
		}
		public Component[] GetComponents(Type type) { List<Component> list = new List<Component>(); Collect(type, false, false, list); return list.ToArray(); }
		public T[] GetComponents<T>() => Cast<T>(GetComponents(typeof(T)));
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			List<Component> list = new List<Component>();
			Collect(type, true, includeInactive, list);
			return list.Count > 0 ? list[0] : null;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { List<Component> list = new List<Component>(); Collect(type, true, includeInactive, list); return list.ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default;
		}

		void Collect(Type type, bool children, bool includeInactive, List<Component> list)
		{
			if (children && !includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			if (children) foreach (Transform child in transform.children) child.gameObject.Collect(type, true, includeInactive, list);
		}

		static T[] Cast<T>(Component[] all)
		{
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)(object)all[i];
			return result;
		}

		public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, true, options);
		public void SendMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, null, false, options);
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			// The options argument is passed down but never used, so a missing receiver is never
			// reported; Unity, with RequireReceiver, logs an error when no object answers.
			Engine.SendMessage(this, methodName, parameter, parameter != null, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.BroadcastMessage(methodName, parameter, options);
		}

		// Active objects only: "Name" anywhere, "/A/B" from a scene root, "A/B" below any A.
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			bool rooted = name.StartsWith("/");
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy || go.name != parts[0] || (rooted && go.transform.parent != null)) continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.FindChild(parts[i], true);
				if (t != null) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.objects) if (go.activeInHierarchy && go.tag == tag) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(go => go.activeInHierarchy && go.tag == tag).ToArray();
	}
}
