// Stand-in for the Unity engine (UnityEngine): Instantiate, a deep copy of a GameObject tree and its components' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return original.CloneAsset();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);

			Transform t = copy.transform;
			if (parent != null)
			{
				t.parentT = parent;
				parent.children.Add(t);
			}
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;
			if (copy.activeInHierarchy) Activate(copy);
			return map[original];
		}

		// The objects and empty components, without Awake.
		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.activeSelfFlag = source.activeSelfFlag;
			Transform st = source.transform;
			if (st is RectTransform srt)
			{
				AttachTransform(go, new RectTransform());
				CopyFields(srt, go.transform, map);
			}
			Transform t = go.transform;
			t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
			if (parent != null)
			{
				t.parentT = parent;
				parent.children.Add(t);
			}
			map[source] = go;
			map[st] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(go, copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children) if (!child.destroyed) CloneTree(child.gameObject, t, map);
			return go;
		}

		// Unity's serialized fields: public or [SerializeField], not [NonSerialized], of a type it serializes.
		static bool Serialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType);

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
			// Jagged arrays such as int[][] pass the element check here, and the List<> branch
			// below accepts nested lists in the same way. Unity's serializer skips nested
			// containers, so in Unity a field of such a type is not copied into the clone.
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !FrameworkType(t);
		}

		static bool FrameworkType(Type t) => t.Assembly == typeof(object).Assembly || t.Assembly.GetName().Name.StartsWith("System");

		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(target, CopyValue(f.GetValue(source), map));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			// A null stays null in the copy. Unity's serializer has no null for a serialized
			// array, List or [Serializable] class field, so in Unity the clone gets a new empty
			// one instead.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Namespace == "UnityEngine")) return v;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (!SerializableType(t)) return v;
			object made = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
				? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
			CopyFields(v, made, map);
			return made;
		}
	}
}
