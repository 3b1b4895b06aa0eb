// Stand-in for the Unity engine (UnityEngine): the host-facing Engine that runs frames, loads scenes and drives every object's lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		// Every printed line goes through here.
		public static Action<string> Output = Console.WriteLine;
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static bool QuitRequested { get; internal set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		internal static string loadedLevel = "";
		static string pendingScene;
		static bool inFrame, loading, quitSent;
		static int building;

		internal static void Print(string line) => Output?.Invoke(line);

		// The scene roots: the loaded scene's and those kept with DontDestroyOnLoad, in creation order.
		public static IEnumerable<GameObject> Roots => objects.FindAll(o => !o.destroyed && o.transform.parent == null && !o.isAsset);

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		// A GameObject that is an asset: in no scene, never awake, only for Instantiate (its children too).
		public static GameObject Prefab(string name) => new GameObject(name) { isAsset = true };

		// Unity loads at the end of the frame; outside a frame it loads at once.
		public static void LoadScene(string name)
		{
			if (inFrame || loading)
			{
				pendingScene = name;
				return;
			}
			DoLoadScene(name);
			while (pendingScene != null && !inFrame)
			{
				string next = pendingScene;
				pendingScene = null;
				DoLoadScene(next);
			}
		}

		static void DoLoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Print("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			loading = true;
			try
			{
				foreach (GameObject root in Roots) if (!root.keepOnLoad) DestroyNow(root);
				objects.RemoveAll(o => o.IsAsset);
				loadedLevel = name;
				building++;
				try { build(); }
				catch (Exception e) { Report(e); }
				finally { building--; }
				Print("scene " + name);
				// The scene's Awake and OnEnable, in creation order, once it is wired.
				deferred.Sort((a, b) => a.Id.CompareTo(b.Id));
				MonoBehaviour[] list = deferred.ToArray();
				deferred.Clear();
				foreach (MonoBehaviour b in list) if (!b.destroyed && b.gameObject.activeInHierarchy) Wake(b);
			}
			finally { loading = false; }
		}

		// The game ends (quit, or the end of input): OnApplicationQuit to every active behaviour, once.
		public static void Quit()
		{
			if (quitSent) return;
			quitSent = true;
			foreach (MonoBehaviour b in Behaviours())
				if (b.awoken && !b.destroyed && b.isActiveAndEnabled) Send(b, "OnApplicationQuit");
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(Math.Round(seconds * 30.0, 4));
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		public static void Frame()
		{
			// A destroy asked between frames (a tap, a scene's build) is done before the next frame, as in Unity.
			RunDestroys();
			inFrame = true;
			Time.BeginFrame();
			try
			{
				foreach (MonoBehaviour b in Behaviours())
				{
					if (b.destroyed || !b.awoken || b.started || !b.enabled || !b.gameObject.activeInHierarchy) continue;
					b.started = true;
					Send(b, "Start");
				}
				// Here there is exactly one FixedUpdate and one physics step per frame while time
				// runs. Unity runs as many fixed steps as the elapsed time allows at
				// fixedDeltaTime, so a frame there may have none or several.
				if (Time.timeScale > 0f)
				{
					Each("FixedUpdate");
					Physics.Step();
				}
				tk2dButton.TickTouch();
				Each("Update");
				tk2dButton.TickHeld();
				iTween.Tick();
				RunCoroutines(false);
				RunInvokes();
				foreach (Component c in components.ToArray()) if (c is Animator a && !a.destroyed) a.Tick();
				Each("LateUpdate");
				// OnGUI runs once per frame here, whereas Unity calls it several times a frame,
				// once for each GUI event such as layout and repaint.
				Each("OnGUI");
				RunCoroutines(true);
				RunDestroys();
			}
			finally { inFrame = false; }
			if (pendingScene != null)
			{
				string next = pendingScene;
				pendingScene = null;
				LoadScene(next);
			}
			Input.EndFrame();
			Time.EndFrame();
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in components) if (c is MonoBehaviour b) list.Add(b);
			return list;
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Send(b, message);
		}

		// Clears every object (their OnDisable and OnDestroy run), the scenes, input, time and the stand-ins' statics.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			components.Clear();
			destroyQueue.Clear();
			deferred.Clear();
			coroutines.Clear();
			invokes.Clear();
			scenes.Clear();
			loadedLevel = "";
			pendingScene = null;
			inFrame = loading = false;
			building = 0;
			QuitRequested = false;
			quitSent = false;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			Random.InitState(0);
			Physics.Reset();
			Resources.Reset();
			tk2dButton.ResetHeld();
			tk2dBaseSprite.ResetNames();
			iTween.Stop();
			GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
		}

		// ---- errors

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Print("error " + e.GetType().Name + ": " + e.Message + " at " + Where(e));
		}

		// The game method where it was thrown: the top frame outside the framework and the stand-ins.
		static string Where(Exception e)
		{
			string top = null;
			foreach (StackFrame f in new StackTrace(e, false).GetFrames())
			{
				MethodBase m = f.GetMethod();
				if (m?.DeclaringType == null) continue;
				string n = MethodName(m);
				top ??= n;
				Assembly a = m.DeclaringType.Assembly;
				string an = a.GetName().Name;
				if (a != typeof(Engine).Assembly && !an.StartsWith("System") && !an.StartsWith("Microsoft") && an != "mscorlib") return n;
			}
			return top ?? "?";
		}

		static string MethodName(MethodBase m)
		{
			Type t = m.DeclaringType;
			string method = m.Name;
			// Iterators, lambdas and local functions: <Name>d__1.MoveNext, <Name>b__0_0.
			if (t.Name.StartsWith("<") && t.DeclaringType != null) { method = Between(t.Name, method); t = t.DeclaringType; }
			if (method.StartsWith("<")) method = Between(method, method);
			while (t.Name.StartsWith("<") && t.DeclaringType != null) t = t.DeclaringType;
			string cls = t.Name;
			int tick = cls.IndexOf('`');
			return (tick >= 0 ? cls.Substring(0, tick) : cls) + "." + method;
		}

		static string Between(string s, string fallback)
		{
			int end = s.IndexOf('>');
			return end > 1 ? s.Substring(1, end - 1) : fallback;
		}

		internal static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { Report(e); }
		}

		// ---- messages

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		// The methods of that name declared by the most derived class that has one, private ones too.
		static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			found = Array.Empty<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo[] all = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					m => m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters);
				if (all.Length > 0) { found = all; break; }
			}
			methodCache[(type, name)] = found;
			return found;
		}

		static MethodInfo Pick(Type type, string name, object arg, bool hasArg)
		{
			MethodInfo none = null, one = null, match = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) none ??= m;
				else
				{
					one ??= m;
					if (arg != null && ps[0].ParameterType.IsInstanceOfType(arg)) match ??= m;
				}
			}
			return hasArg ? match ?? one ?? none : none ?? one;
		}

		// Calls a message on one behaviour; an IEnumerator result runs as a coroutine. False when it has no such method.
		internal static bool Call(MonoBehaviour b, string name, object arg, bool hasArg)
		{
			MethodInfo m = Pick(b.GetType(), name, arg, hasArg);
			if (m == null) return false;
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object v = hasArg ? arg : null;
				if (v != null && !pt.IsInstanceOfType(v) && v is IConvertible && (pt.IsPrimitive || pt.IsEnum))
				{
					try { v = pt.IsEnum ? Enum.ToObject(pt, v) : Convert.ChangeType(v, pt); } catch (Exception) { }
				}
				if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
				args = new[] { v };
			}
			try
			{
				object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
				// A message of any name that returns IEnumerator becomes a coroutine here, Update
				// included. Unity allows this for Start and some event messages but reports an
				// error for Update.
				if (result is IEnumerator routine) StartCoroutine(b, routine, name);
			}
			catch (Exception e) { Report(e); }
			return true;
		}

		internal static void Send(MonoBehaviour b, string message) => Call(b, message, null, false);
		internal static void Send(MonoBehaviour b, string message, object arg) => Call(b, message, arg, true);

		internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (!go.destroyed && go.activeInHierarchy)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour b && !b.destroyed && Call(b, name, value, hasValue)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver) Print("SendMessage " + name + " has no receiver!");
		}

		// ---- lifecycle

		internal static void AttachTransform(GameObject go, Transform t)
		{
			Transform old = go.transform;
			t.go = go;
			go.transform = t;
			if (old == null)
			{
				go.components.Insert(0, t);
				return;
			}
			t.m_LocalPosition = old.m_LocalPosition; t.m_LocalRotation = old.m_LocalRotation; t.m_LocalScale = old.m_LocalScale;
			t.parentT = old.parentT;
			if (t.parentT != null) t.parentT.children[t.parentT.children.IndexOf(old)] = t;
			t.children.AddRange(old.children);
			foreach (Transform c in t.children) c.parentT = t;
			go.components[go.components.IndexOf(old)] = t;
			old.destroyed = true;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform) || (type == typeof(RectTransform) && go.transform is RectTransform)) return go.transform;
			if (type == typeof(RectTransform))
			{
				AttachTransform(go, new RectTransform());
				return go.transform;
			}
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Print("AddComponent asking for invalid type " + type.Name);
				return null;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			if (c is MonoBehaviour b && go.activeInHierarchy) Wake(b);
			return c;
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.go = go;
			go.components.Add(c);
			components.Add(c);
		}

		// Awake once, then OnEnable when enabled; deferred while a scene builder runs.
		internal static void Wake(MonoBehaviour b)
		{
			if (building > 0)
			{
				if (!deferred.Contains(b)) deferred.Add(b);
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.onEnabled = true;
				Send(b, "OnEnable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (building > 0 || !b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (b.enabled && !b.onEnabled) { b.onEnabled = true; Send(b, "OnEnable"); }
			else if (!b.enabled && b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			if (now) Activate(go);
			else Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed && go.activeInHierarchy) Wake(b);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
		}

		// OnDisable for the enabled ones; their coroutines stop, as Unity's do.
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour b)) continue;
				StopCoroutines(co => co.owner == b);
				if (b.onEnabled)
				{
					b.onEnabled = false;
					Send(b, "OnDisable");
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- destroying

		internal static void QueueDestroy(Object o)
		{
			if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
		}

		static void RunDestroys()
		{
			foreach (Object o in destroyQueue.ToArray())
			{
				if (!o.destroyed && Time.time < o.destroyAt - 1e-4f) continue;
				destroyQueue.Remove(o);
				if (!o.destroyed) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				go.transform.parentT?.children.Remove(go.transform);
				go.transform.parentT = null;
			}
			else if (o is Transform)
			{
				Print("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour b && b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
				DestroyComponent(c);
				c.go?.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			go.transform.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour b)
			{
				StopCoroutines(co => co.owner == b);
				invokes.RemoveAll(i => i.owner == b);
				if (b.awoken) Send(b, "OnDestroy");
			}
			c.destroyed = true;
			components.Remove(c);
		}
	}
}
