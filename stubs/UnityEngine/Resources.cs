// Stand-in for UnityEngine.Resources and TextAsset (the Unity engine is not here): loads from the
// Resources folder next to the running assembly (or $RESOURCES_PATH): .bytes/.txt -> TextAsset,
// .json -> a view as an inactive template GameObject (see Views), art types -> a blank placeholder
// named after the path. A path that holds nothing returns null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes = new byte[0];
		public TextAsset() { }
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public byte[] bytes => m_bytes;
		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
	}

	public static class Resources
	{
		static string s_root;
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		internal static string Root
		{
			get
			{
				if (s_root == null)
				{
					string env = Environment.GetEnvironmentVariable("RESOURCES_PATH");
					s_root = !string.IsNullOrEmpty(env) ? env : Path.Combine(AppContext.BaseDirectory, "Resources");
				}
				return s_root;
			}
		}

		internal static void ClearCache() => s_cache.Clear();

		internal static string FileFor(string path, string ext)
		{
			string file = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar) + ext);
			return File.Exists(file) ? file : null;
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string key = path + "|" + type.FullName;
			if (s_cache.TryGetValue(key, out Object cached) && Object.Alive(cached)) return cached;
			Object found = Find(path, type);
			if (found != null) s_cache[key] = found;
			return found;
		}

		static Object Find(string path, Type type)
		{
			bool any = type == typeof(Object);
			if (any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (FileFor(path, ".json") != null)
				{
					GameObject view = type == typeof(GameObject) ? Views.Build(path) : (GameObject)Load(path, typeof(GameObject));
					if (view == null || type == typeof(GameObject) || any) return view;
					// a component type: that component of the view's root
					return view.GetComponent(type);
				}
				if (!any) return null;
			}
			if (any || type == typeof(TextAsset))
			{
				string file = FileFor(path, ".bytes") ?? FileFor(path, ".txt");
				if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = LastName(path) };
				return null;
			}
			if (type.IsAbstract) return null;
			// Art (textures, sounds, materials, fonts, controllers...): a blank placeholder.
			Object art = (Object)Activator.CreateInstance(type, true);
			art.name = LastName(path);
			return art;
		}

		internal static string LastName(string path)
		{
			int i = path.LastIndexOf('/');
			return i < 0 ? path : path.Substring(i + 1);
		}
	}
}
