// Stand-in for the Unity engine (UnityEngine): renderers and materials, cameras and canvases, IMGUI, Animation and ParticleSystem, as state without drawing.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		/// <summary>
		/// Always gives a new Shader with the asked name, unlike Unity, which gives null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public void SetColor(string name, Color value) => colors[name] = value;
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
		public void SetTexture(string name, Texture value) => textures[name] = value;
		public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
		internal override Object CloneAsset() => new Material(this) { name = name + "(Clone)" };
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		bool instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// Only enabled and active here, unlike Unity, where it also needs some camera to see the
		/// renderer.
		/// </summary>
		public bool isVisible => m_Enabled && go.activeInHierarchy;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new[] { value }; else m_Materials[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); } }
		// This renderer's own copies, made on first use, as Unity's renderer.material does.
		public Material material { get { Instance(); return m_Materials[0]; } set { sharedMaterial = value; instanced = true; } }
		public Material[] materials { get { Instance(); return (Material[])m_Materials.Clone(); } set { sharedMaterials = value; instanced = true; } }

		void Instance()
		{
			if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) { name = "Default-Material" } };
			if (instanced) return;
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
			instanced = true;
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float fieldOfView = 60f;

		// The active camera tagged MainCamera, or else the first active one.
		public static Camera main
		{
			get
			{
				// Unity gives null when no enabled camera is tagged MainCamera; this stub falls
				// back to the first enabled camera.
				Camera first = null;
				foreach (Object o in Engine.FindAll(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (!c.enabled) continue;
					if (c.CompareTag("MainCamera")) return c;
					first ??= c;
				}
				return first;
			}
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; normal = new GUIStyleState { textColor = other.normal.textColor }; }
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	// IMGUI draws nothing here and is never clicked.
	public static class GUI
	{
		public static bool Button(Rect position, string text) => false;
		public static bool Button(Rect position, string text, GUIStyle style) => false;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
	}

	// Plays its clip once when enabled (playAutomatically) or told to; the clip is art, so the stand-in knows only its length.
	public class Animation : MonoBehaviour
	{
		public bool playAutomatically = true;
		public AnimationClip clip;
		float left;
		public bool isPlaying => left > 0f;
		public bool Play() { left = clip != null ? clip.length : 0f; return left > 0f; }
		public bool Play(string animation) => Play();
		public void Stop() { left = 0f; }
		void OnEnable() { if (playAutomatically) Play(); }
		void Update() { left -= Time.deltaTime; }
	}

	// A clip keeps of its curves only where they end: its length.
	public sealed class AnimationClip : Object
	{
		public bool legacy;
		public float length { get; private set; }
		public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve) => length = Mathf.Max(length, curve.endTime);
	}

	public class AnimationCurve
	{
		internal float endTime;
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) => new AnimationCurve { endTime = timeEnd };
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying => playing;
		public bool isStopped => !playing;
		public void Play() => playing = true;
		public void Play(bool withChildren) => playing = true;
		public void Stop() => playing = false;
		public void Stop(bool withChildren) => playing = false;
		/// <summary>
		/// Pausing makes isStopped true here, unlike Unity, where a paused system is neither
		/// playing nor stopped.
		/// </summary>
		public void Pause() => playing = false;
		public void Clear() { }
	}
}
