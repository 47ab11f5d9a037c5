// Stand-ins for the Unity runtime services the scripts read (the Unity engine is not here):
// Application (levels, quit, URLs), Time (fixed 1/30 s frames), Input (set by the host),
// Screen, Debug (console), PlayerPrefs (one JSON file), the engine attributes and enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum KeyCode { None = 0, Escape = 27, F1 = 282 }
	public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum TextureFormat { ARGB32 = 5 }
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_type;
		public RequireComponent(Type type) { m_type = type; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	public static class Application
	{
		internal static bool s_quitRequested;
		/// <summary>
		/// Version and bundle identifier are fixed strings here, where Unity returns the values set
		/// in the project's player settings.
		/// </summary>
		public static string version => "1.0.0";
		public static string bundleIdentifier => "com.example.idlerpg";
		/// <summary>
		/// Always English here, while Unity reports the language of the device's operating system.
		/// </summary>
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static string persistentDataPath
		{
			get
			{
				// A folder named persistent in the working directory, created on each read, not
				// Unity's per-platform user data folder.
				string dir = Path.GetFullPath("persistent");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		// Loads at the end of the current frame.
		public static void LoadLevel(int index) => Engine.s_pendingLevel = index;
		public static AsyncOperation LoadLevelAsync(int index)
		{
			AsyncOperation op = new AsyncOperation { m_level = index };
			Engine.s_asyncLoads.Add(op);
			return op;
		}
		/// <summary>
		/// Only logs the URL, where Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("[OpenURL] " + url);
		public static void Quit()
		{
			PlayerPrefs.Save();
			// Saves PlayerPrefs and only raises a flag, where Unity's Quit shuts the player down.
			s_quitRequested = true;
		}
	}

	public static class Time
	{
		internal const float kFrame = 1f / 30f;
		internal static double s_time, s_unscaledTime, s_levelLoadTime;
		internal static int s_frameCount;
		public static float timeScale = 1f;
		/// <summary>
		/// Each frame is a fixed 1/30 s times timeScale, where Unity measures the real time between
		/// frames.
		/// </summary>
		public static float deltaTime => kFrame * timeScale;
		public static float unscaledDeltaTime => kFrame;
		public static float time => (float)s_time;
		public static float timeSinceLevelLoad => (float)(s_time - s_levelLoadTime);

		internal static void Advance()
		{
			s_time += kFrame * timeScale;
			s_unscaledTime += kFrame;
		}
		internal static void Reset()
		{
			s_time = s_unscaledTime = s_levelLoadTime = 0;
			s_frameCount = 0;
			timeScale = 1f;
		}
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	// Set by the host: a key press or a click holds for the one frame that follows it.
	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		internal static bool s_pendingMouse;
		static bool s_mouse;

		/// <summary>
		/// The pointer is always at the centre of the fixed screen and there are never touches,
		/// unlike Unity, which reports real input.
		/// </summary>
		public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		public static Touch[] touches => new Touch[0];
		public static bool GetKeyDown(KeyCode key) => s_keys.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && s_mouse;

		internal static void BeginFrame()
		{
			s_keys.Clear();
			s_keys.UnionWith(s_pendingKeys);
			s_pendingKeys.Clear();
			s_mouse = s_pendingMouse;
			s_pendingMouse = false;
		}
		internal static void EndFrame()
		{
			s_keys.Clear();
			s_mouse = false;
		}
		internal static void Reset()
		{
			s_pendingKeys.Clear();
			s_pendingMouse = false;
			Physics.s_clickTarget = null;
			EndFrame();
		}
	}

	public static class Screen
	{
		public static int width => 720;
		public static int height => 1280;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
		public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
	}

	// Kept in one JSON file: $PLAYERPREFS_PATH or playerprefs.json in the working folder.
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static Store s_store;

		static string FilePath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
				return !string.IsNullOrEmpty(env) ? env : Path.GetFullPath("playerprefs.json");
			}
		}

		static Store Prefs
		{
			get
			{
				if (s_store == null)
				{
					string file = FilePath;
					try { s_store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : null; }
					catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + file + ": " + e.Message); }
					if (s_store == null) s_store = new Store();
				}
				return s_store;
			}
		}

		internal static void Reload() => s_store = null;

		public static void Save()
		{
			if (s_store == null) return;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(s_store, new JsonSerializerOptions { WriteIndented = true }));
		}

		public static bool HasKey(string key) => Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);
		public static void DeleteKey(string key)
		{
			Prefs.ints.Remove(key);
			Prefs.floats.Remove(key);
			Prefs.strings.Remove(key);
		}
		public static int GetInt(string key, int defaultValue = 0) => Prefs.ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Prefs.floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Prefs.strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetInt(string key, int value) { DeleteKey(key); Prefs.ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); Prefs.floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); Prefs.strings[key] = value; }
	}
}
