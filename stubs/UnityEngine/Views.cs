// Stand-in for Unity's prefab and scene files (the Unity engine is not here): builds a view, one
// JSON object whose keys are object paths under the view's root ("" is the root; a leading '-' on
// the key or on its last name starts that object inactive) and whose values map component type
// names to field values, or are "@Res/Path" to place an instance of another view there.
// The result is a template outside the running world: no script gets a message until it is
// instantiated (or, for a scene, brought into the world by Engine.LoadLevelNow).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Views
	{
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		static bool s_gameLoaded;

		internal static GameObject Build(string path)
		{
			string file = Resources.FileFor(path, ".json");
			if (file == null) return null;
			GameObject root = new GameObject(Resources.LastName(path), false);
			List<(Component, JsonElement)> fills = new List<(Component, JsonElement)>();
			JsonDocumentOptions opts = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), opts))
			{
				foreach (JsonProperty entry in doc.RootElement.EnumerateObject())
				{
					string key = entry.Name;
					bool inactive = key.StartsWith("-");
					if (inactive) key = key.Substring(1);
					string[] parts = key.Length == 0 ? new string[0] : key.Split('/');
					for (int i = 0; i < parts.Length; i++) parts[i] = parts[i].TrimStart('-');
					if (parts.Length > 0 && key.Split('/')[parts.Length - 1].StartsWith("-")) inactive = true;
					GameObject go;
					if (entry.Value.ValueKind == JsonValueKind.String)
					{
						go = Place(root, parts, entry.Value.GetString(), path);
						if (go == null) continue;
					}
					else
					{
						go = Walk(root, parts, true);
						foreach (JsonProperty comp in entry.Value.EnumerateObject())
						{
							// "Type#2" adds a further component of that type (e.g. a second TweenAlpha).
							int mark = comp.Name.IndexOf('#');
							Type t = FindType(mark < 0 ? comp.Name : comp.Name.Substring(0, mark));
							if (t == null) { Debug.LogError("View " + path + ": no component type " + comp.Name); continue; }
							Component c = mark < 0 ? go.GetComponent(t) : null;
							if (c == null || c.GetType() != t) c = go.AddComponent(t);
							fills.Add((c, comp.Value));
						}
					}
					if (inactive) go.m_activeSelf = false;
				}
				foreach ((Component c, JsonElement fields) in fills) SetFields(c, fields, root, path);
			}
			return root;
		}

		// A nested view: an instance of the "@Res/Path" template at that path.
		static GameObject Place(GameObject root, string[] parts, string value, string viewPath)
		{
			if (!value.StartsWith("@") || parts.Length == 0) { Debug.LogError("View " + viewPath + ": bad entry " + value); return null; }
			GameObject template = Resources.Load(value.Substring(1), typeof(GameObject)) as GameObject;
			if (template == null) { Debug.LogError("View " + viewPath + ": no view " + value); return null; }
			GameObject parent = Walk(root, parts[..^1], true);
			GameObject inst = Cloner.CloneTree(template, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			inst.name = parts[^1];
			inst.m_transform.m_parent = parent.m_transform;
			parent.m_transform.m_children.Add(inst.m_transform);
			return inst;
		}

		static GameObject Walk(GameObject root, string[] parts, bool create)
		{
			Transform t = root.m_transform;
			foreach (string part in parts)
			{
				Transform next = t.Find(part);
				if (next == null)
				{
					if (!create) return null;
					GameObject go = new GameObject(part, false);
					go.m_transform.m_parent = t;
					t.m_children.Add(go.m_transform);
					next = go.m_transform;
				}
				t = next;
			}
			return t.m_gameObject;
		}

		internal static Type FindType(string name)
		{
			if (s_types.TryGetValue(name, out Type found)) return found;
			if (!s_gameLoaded)
			{
				s_gameLoaded = true;
				try { System.Reflection.Assembly.Load(new AssemblyName("Game")); } catch (Exception) { }
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
				foreach (Type t in types)
					if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) found = t;
				if (found != null) break;
			}
			if (found != null) s_types[name] = found;
			return found;
		}

		static MemberInfo Member(Type type, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, flags);
				if (f != null) return f;
			}
			PropertyInfo p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return p != null && p.CanWrite ? p : null;
		}

		static void SetFields(object target, JsonElement fields, GameObject root, string viewPath)
		{
			if (fields.ValueKind != JsonValueKind.Object) return;
			foreach (JsonProperty field in fields.EnumerateObject())
			{
				MemberInfo m = Member(target.GetType(), field.Name);
				try
				{
					if (m is FieldInfo f) f.SetValue(target, Value(field.Value, f.FieldType, f.GetValue(target), root, viewPath));
					else if (m is PropertyInfo p) p.SetValue(target, Value(field.Value, p.PropertyType, p.CanRead ? p.GetValue(target) : null, root, viewPath));
					else Debug.LogError("View " + viewPath + ": " + target.GetType().Name + " has no field " + field.Name);
				}
				catch (Exception e) when (!(e is OutOfMemoryException))
				{
					Debug.LogError("View " + viewPath + ": " + target.GetType().Name + "." + field.Name + ": " + e.Message);
				}
			}
		}

		// A JSON value read by the declared type of the field it goes to.
		static object Value(JsonElement e, Type t, object current, GameObject root, string viewPath)
		{
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t.IsInterface)
			{
				string s = e.GetString();
				GameObject go = s.StartsWith("@") ? Resources.Load(s.Substring(1), typeof(GameObject)) as GameObject : Walk(root, s.Length == 0 ? new string[0] : s.Split('/'), false);
				if (go == null) { Debug.LogError("View " + viewPath + ": nothing at " + s); return null; }
				if (t == typeof(GameObject)) return go;
				object c = go.GetComponent(t);
				if (c == null) Debug.LogError("View " + viewPath + ": no " + t.Name + " at " + s);
				return c;
			}
			if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(e.GetString().TrimStart('@'), t);
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				Array a = Array.CreateInstance(et, e.GetArrayLength());
				int i = 0;
				foreach (JsonElement x in e.EnumerateArray()) a.SetValue(Value(x, et, null, root, viewPath), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement x in e.EnumerateArray()) list.Add(Value(x, t.GetGenericArguments()[0], null, root, viewPath));
				return list;
			}
			if (t.IsEnum)
				return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, e.GetInt64()) : Enum.Parse(t, e.GetString(), true);
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.GetBoolean();
			if (t.IsPrimitive)
				return e.ValueKind == JsonValueKind.String ? Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture)
					: Convert.ChangeType(t == typeof(long) || t == typeof(ulong) ? e.GetDecimal() : (object)e.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t == typeof(object)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			// A struct or [Serializable] class: a JSON object by field names, or (for a struct of
			// numbers such as Vector3 or Color) a JSON array in field order.
			object obj = current ?? (t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true));
			if (e.ValueKind == JsonValueKind.Array)
			{
				FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
				int i = 0;
				foreach (JsonElement x in e.EnumerateArray())
					if (i < fs.Length) { fs[i].SetValue(obj, Value(x, fs[i].FieldType, null, root, viewPath)); i++; }
			}
			else SetFields(obj, e, root, viewPath);
			return obj;
		}
	}
}
