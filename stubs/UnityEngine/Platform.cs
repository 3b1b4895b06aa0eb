// Stand-in for the Unity engine (UnityEngine): Time, Screen, Input fed by the host, Application, Debug, Random, SystemInfo and the Android device calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Every frame lasts exactly 1/30 s here, at any timeScale before scaling, unlike Unity,
		/// where deltaTime follows the measured frame time.
		/// </summary>
		const float Frame = 1f / 30f;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; private set; } = Frame;
		public static float unscaledDeltaTime => Frame;
		public static float smoothDeltaTime => deltaTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		// Sums kept in double so that long runs do not drift.
		static double scaledSum, unscaledSum;
		public static float time => (float)scaledSum;
		public static float fixedTime => time;
		public static float unscaledTime => (float)unscaledSum;
		/// <summary>
		/// Counts frame steps of 1/30 s, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static int frameCount { get; private set; }

		internal static void BeginFrame() => deltaTime = Frame * timeScale;
		internal static void EndFrame()
		{
			scaledSum += deltaTime;
			unscaledSum += 1.0 / 30.0;
			frameCount++;
		}
		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = Frame;
			fixedDeltaTime = 0.02f;
			scaledSum = unscaledSum = 0.0;
			frameCount = 0;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 540;
		public static float dpi { get; set; } = 320f;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		internal static void Reset() { width = 960; height = 540; dpi = 320f; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 gravity { get; internal set; } = new Vector3(0f, 0f, -1f);
		/// <summary>
		/// Fixed at identity and zero in this stub, unlike Unity, which reads the device's sensors.
		/// </summary>
		public Quaternion attitude => Quaternion.identity;
		public Vector3 rotationRate => Vector3.zero;
		public Vector3 userAcceleration => Vector3.zero;
	}

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static bool mouseHeld, mouseDown, mouseUp;
		static Vector3 mouse, lastMouse;

		public static bool multiTouchEnabled { get; set; } = true;
		public static Gyroscope gyro { get; private set; } = new Gyroscope();
		/// <summary>
		/// Returns the gravity the host set through HostGravity, not an accelerometer reading as
		/// Unity does.
		/// </summary>
		public static Vector3 acceleration => gyro.gravity;
		public static Vector3 mousePosition => mouse;

		/// <summary>
		/// An unknown key name gives false here, unlike Unity, which throws an ArgumentException.
		/// </summary>
		public static bool GetKey(string name) => held.Contains(name);
		public static bool GetKeyDown(string name) => down.Contains(name);
		public static bool GetKeyUp(string name) => up.Contains(name);
		public static bool GetKey(KeyCode key) => held.Contains(KeyName(key));
		public static bool GetKeyDown(KeyCode key) => down.Contains(KeyName(key));
		public static bool GetKeyUp(KeyCode key) => up.Contains(KeyName(key));
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always give false, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

		// A held mouse button is touch 0; it still counts, Ended, the frame it is released.
		public static int touchCount => mouseHeld || mouseUp ? 1 : 0;
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
			Vector2 delta = mouse - lastMouse;
			TouchPhase phase = mouseDown ? TouchPhase.Began : mouseUp ? TouchPhase.Ended : delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { fingerId = 0, position = mouse, deltaPosition = delta, deltaTime = Time.deltaTime, tapCount = 1, phase = phase };
		}

		// Host side: a key by Unity's name ("left", "space"), the mouse (touch 0), the gyro's gravity x.
		public static void HostKey(string name, bool isDown)
		{
			if (isDown && held.Add(name)) down.Add(name);
			if (!isDown && held.Remove(name)) up.Add(name);
		}
		public static void HostMouse(Vector3 position, bool isHeld)
		{
			mouse = position;
			if (isHeld && !mouseHeld) mouseDown = true;
			if (!isHeld && mouseHeld) mouseUp = true;
			mouseHeld = isHeld;
		}
		public static void HostGravity(float x)
		{
			Vector3 g = gyro.gravity;
			gyro.gravity = new Vector3(x, g.y, g.z);
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			mouseDown = mouseUp = false;
			lastMouse = mouse;
		}
		internal static void Reset()
		{
			EndFrame();
			held.Clear();
			mouseHeld = false;
			mouse = lastMouse = Vector3.zero;
			gyro = new Gyroscope();
			multiTouchEnabled = true;
		}

		static string KeyName(KeyCode key)
		{
			switch (key)
			{
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				default:
					if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) return ((int)key - (int)KeyCode.Alpha0).ToString();
					return key.ToString().ToLowerInvariant();
			}
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
		Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>
		/// Fixed at Android and reachable by local network here, whatever the host, unlike Unity,
		/// which reports the real platform and connection.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string persistentDataPath { get; set; } = "";
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName => Engine.loadedLevel;
		public static void LoadLevel(string name) => Engine.LoadScene(name);
		/// <summary>
		/// Prints "url " and the address instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) => Engine.Print("url " + url);
		public static void Quit() => Engine.QuitRequested = true;
		internal static void Reset()
		{
			systemLanguage = SystemLanguage.English;
			persistentDataPath = "";
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild => false;
		public static void Log(object message) => Engine.Print(message?.ToString() ?? "Null");
		public static void Log(object message, Object context) => Log(message);
		/// <summary>
		/// Warnings and errors print just as Log does, with no severity mark and no stack trace,
		/// and the context object is ignored, unlike Unity's console.
		/// </summary>
		public static void LogWarning(object message) => Log(message);
		public static void LogWarning(object message, Object context) => Log(message);
		public static void LogError(object message) => Log(message);
		public static void LogError(object message, Object context) => Log(message);
		public static void LogException(Exception exception) => Engine.Report(exception);
	}

	// One seedable generator behind every call.
	public static class Random
	{
		/// <summary>
		/// Seeded with 0 until InitState, so every run gives the same numbers, unlike Unity, which
		/// seeds anew at each start.
		/// </summary>
		static System.Random rng = new System.Random(0);
		public static void InitState(int seed) => rng = new System.Random(seed);
		public static float value => rng.Next(0x1000001) / (float)0x1000000;
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
		public static float Range(float min, float max) => min + (max - min) * value;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Always true in this stub, unlike Unity, which reports whether the device can vibrate.
		/// </summary>
		public static bool supportsVibration => true;
	}

	// The device: UnityPlayer.currentActivity, its vibrator service, and the vibrator's vibrate(ms), printed. Other calls do nothing.
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void Call(string methodName, params object[] args)
		{
			if (className == "vibrator" && methodName == "vibrate" && args.Length > 0) Engine.Print("vibrate " + args[0]);
		}
		public T Call<T>(string methodName, params object[] args)
		{
			if (className == "activity" && methodName == "getSystemService" && args.Length > 0 && args[0] as string == "vibrator" && typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject("vibrator");
			return default;
		}
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => default;
		public T Get<T>(string fieldName) => default;
		public void Set<T>(string fieldName, T value) { }
		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject("activity");
			return default;
		}
		public void SetStatic<T>(string fieldName, T value) { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
