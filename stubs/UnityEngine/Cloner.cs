// Stand-in for Unity's Instantiate (the Unity engine is not here): clones a GameObject hierarchy
// with new component instances, copies the serialized fields (public or [SerializeField], of
// types Unity serializes) and remaps references into the source hierarchy to the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original)
		{
			// An original that Object.Alive rejects only logs an error and gives null in this
			// stub, unlike Unity, which throws an ArgumentException with this message.
			if (!Object.Alive(original)) { Debug.LogError("The Object you want to instantiate is null."); return null; }
			GameObject go = original as GameObject ?? (original as Component)?.m_gameObject;
			if (go == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(go, map);
			clone.name = go.name + "(Clone)";
			clone.m_live = true;
			Engine.s_roots.Add(clone);
			Engine.Refresh(clone);
			return original is GameObject ? clone : (Object)map[original];
		}

		// A copy of the hierarchy outside the running world (no messages yet).
		internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			List<Component> sources = new List<Component>();
			GameObject dst = CopyObjects(src, null, map, sources);
			foreach (Component c in sources) CopyFields(c, map[c], map, 0);
			return dst;
		}

		static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.m_activeSelf = src.m_activeSelf;
			dst.layer = src.layer;
			map[src] = dst;
			if (parent != null)
			{
				dst.m_transform.m_parent = parent;
				parent.m_children.Add(dst.m_transform);
			}
			foreach (Component c in src.m_components)
			{
				if (c.m_destroyed) continue;
				Component d = c is Transform ? dst.m_transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform))
				{
					d.m_gameObject = dst;
					dst.m_components.Add(d);
				}
				map[c] = d;
				sources.Add(c);
			}
			foreach (Transform child in src.m_transform.m_children)
				if (!child.m_gameObject.m_destroyed) CopyObjects(child.m_gameObject, dst.m_transform, map, sources);
			return dst;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType);
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		// Serialized fields declared below Component (Behaviour's enabled flag, the scripts' fields).
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, Copy(f.GetValue(src), map, depth));
		}

		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			// A struct is returned as it stands, so a list or class object held inside it stays
			// shared with the source, whereas Unity copies a serializable struct's fields as
			// deeply as a class's.
			if (t.IsValueType || v is string) return v;
			if (depth > 7) return null;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (v is IList list && t.IsGenericType)
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in list) nl.Add(Copy(e, map, depth + 1));
				return nl;
			}
			object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, n, map, depth + 1);
			return n;
		}
	}
}
