// Stand-in for the Unity player loop (the Unity engine is not here): the running world's root
// objects, script messages by reflection (any access level), Start/Update/LateUpdate each frame,
// coroutines and their yield instructions, Invoke timers, end-of-frame Destroy, scene loading from
// the views under Resources/Scenes, and EngineHost, the hook the host (player, tests) drives it by.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_name;
		internal object m_wait;
		internal int m_readyFrame;
		internal double m_until;
		internal bool m_done;
		internal Coroutine() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int m_level;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	internal sealed class InvokeEntry
	{
		internal MonoBehaviour m_owner;
		internal string m_name;
		internal double m_at;
		internal float m_rate;
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> s_roots = new List<GameObject>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<Behaviour> s_pendingStart = new List<Behaviour>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		internal static readonly List<AsyncOperation> s_asyncLoads = new List<AsyncOperation>();
		internal static int s_pendingLevel = -1;

		internal static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0) list.RemoveAt(i);
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			if (s_methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			found = list.ToArray();
			s_methods[(type, name)] = found;
			return found;
		}

		static bool Accepts(ParameterInfo p, object arg)
		{
			Type t = p.ParameterType;
			return arg == null ? (!t.IsValueType || Nullable.GetUnderlyingType(t) != null) : t.IsInstanceOfType(arg);
		}

		internal static bool HasMethod(Component c, string name) => Methods(c.GetType(), name).Length > 0;

		// Calls the method named `name` on c, with arg when it takes one. A returned IEnumerator is
		// started as a coroutine when startCoroutine is set (as Unity does for Start and messages).
		internal static bool Call(Component c, string name, object arg, bool hasArg, out object result, bool startCoroutine = true)
		{
			result = null;
			MethodInfo[] ms = Methods(c.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo pick = null;
			if (hasArg) pick = Array.Find(ms, m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0], arg));
			if (pick == null) pick = Array.Find(ms, m => m.GetParameters().Length == 0);
			if (pick == null)
			{
				if (hasArg) { Debug.LogError("Message " + name + " on " + c.GetType().Name + " does not take " + arg); return true; }
				pick = ms[0];
			}
			object[] args = null;
			if (pick.GetParameters().Length == 1)
			{
				Type pt = pick.GetParameters()[0].ParameterType;
				args = new object[] { hasArg ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { result = pick.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			if (startCoroutine && result is IEnumerator en && c is MonoBehaviour mb && Object.Alive(mb)) StartCoroutine(mb, en, null);
			return true;
		}

		static void Message(Component c, string name) => Call(c, name, null, false, out _);

		// ---- activation ----
		// Brings the scripts of go and its children in line with whether go now runs.
		internal static void Refresh(GameObject go)
		{
			bool now = go.Running;
			if (now != go.m_notifiedActive)
			{
				go.m_notifiedActive = now;
				foreach (Component c in go.m_components.ToArray()) Activate(c);
			}
			foreach (Transform child in go.m_transform.m_children.ToArray()) Refresh(child.m_gameObject);
		}

		// Awake once, then OnEnable/OnDisable as the object and the behaviour's enabled flag say.
		internal static void Activate(Component c)
		{
			if (!(c is Behaviour b) || b.m_destroyed) return;
			GameObject go = b.m_gameObject;
			if (go.m_notifiedActive && !b.m_awoken)
			{
				b.m_awoken = true;
				Message(b, "Awake");
			}
			bool want = go.m_notifiedActive && b.enabled && !b.m_destroyed;
			if (want && !b.m_enabledNotified)
			{
				b.m_enabledNotified = true;
				if (!b.m_started) s_pendingStart.Add(b);
				Message(b, "OnEnable");
			}
			else if (!want && b.m_enabledNotified)
			{
				b.m_enabledNotified = false;
				Message(b, "OnDisable");
			}
			if (!go.m_notifiedActive && b is MonoBehaviour mb) StopScripts(mb);
		}

		static void StopScripts(MonoBehaviour mb)
		{
			StopCoroutines(mb, c => true);
			s_invokes.RemoveAll(i => ReferenceEquals(i.m_owner, mb));
		}

		// ---- world queries ----
		internal static IEnumerable<Object> Running(Type type)
		{
			foreach (GameObject root in s_roots.ToArray())
				foreach (Object o in Running(root, type)) yield return o;
		}
		static IEnumerable<Object> Running(GameObject go, Type type)
		{
			if (!go.Running) yield break;
			if (type.IsInstanceOfType(go)) yield return go;
			foreach (Component c in go.m_components.ToArray())
				if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
			foreach (Transform child in go.m_transform.m_children.ToArray())
				foreach (Object o in Running(child.m_gameObject, type)) yield return o;
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object o)
		{
			if (Object.Alive(o) && !s_destroyQueue.Exists(x => ReferenceEquals(x, o))) s_destroyQueue.Add(o);
		}

		static void ProcessDestroys()
		{
			while (s_destroyQueue.Count > 0)
			{
				Object[] batch = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is GameObject go)
			{
				DestroyTree(go);
				Transform t = go.m_transform;
				if (t.m_parent != null) RemoveRef(t.m_parent.m_children, t);
				else RemoveRef(s_roots, go);
			}
			else if (o is Transform)
				Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject.");
			else if (o is Component c)
			{
				DestroyComponent(c);
				RemoveRef(c.m_gameObject.m_components, c);
			}
			else o.m_destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.m_transform.m_children.ToArray()) DestroyTree(child.m_gameObject);
			go.m_notifiedActive = false;
			foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
			go.m_destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed) return;
			if (c is Behaviour b)
			{
				if (b.m_enabledNotified) { b.m_enabledNotified = false; Message(b, "OnDisable"); }
				if (b is MonoBehaviour mb) StopScripts(mb);
				if (b.m_awoken) Message(b, "OnDestroy");
			}
			c.m_destroyed = true;
		}

		// ---- coroutines and invokes ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			// Active in the hierarchy, as Unity checks: a parent's OnEnable may start one on a child
			// that is being activated with it.
			if (mb.m_gameObject == null || !mb.m_gameObject.Running)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = mb, m_routine = routine, m_name = name };
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			try
			{
				if (!co.m_routine.MoveNext()) { co.m_done = true; return; }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				co.m_done = true;
				return;
			}
			object y = co.m_routine.Current;
			co.m_wait = y;
			co.m_readyFrame = Time.s_frameCount + 1;
			if (y is WaitForSeconds w) co.m_until = Time.s_time + w.m_seconds;
		}

		static bool Ready(Coroutine co)
		{
			if (Time.s_frameCount < co.m_readyFrame) return false;
			switch (co.m_wait)
			{
				case WaitForSeconds _: return Time.s_time >= co.m_until - 1e-6;
				case Coroutine inner: return inner.m_done;
				case WWW www: return www.isDone;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (!Object.Alive(co.m_owner) || !co.m_owner.m_gameObject.m_notifiedActive) { co.m_done = true; continue; }
				if (Ready(co)) Step(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in s_coroutines)
				if (ReferenceEquals(co.m_owner, mb) && !co.m_done && which(co)) co.m_done = true;
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			s_invokes.Add(new InvokeEntry { m_owner = mb, m_name = name, m_at = Time.s_time + time, m_rate = rate });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(e)) continue;
				if (!Object.Alive(e.m_owner) || !e.m_owner.m_gameObject.m_notifiedActive) { s_invokes.Remove(e); continue; }
				if (Time.s_time + 1e-6 < e.m_at) continue;
				if (e.m_rate > 0f) e.m_at += e.m_rate;
				else s_invokes.Remove(e);
				if (!Call(e.m_owner, e.m_name, null, false, out _))
					Debug.LogError("Trying to Invoke method: " + e.m_owner.GetType().Name + "." + e.m_name + " couldn't be called.");
			}
		}

		// ---- the frame ----
		static void RunStarts()
		{
			while (s_pendingStart.Count > 0)
			{
				Behaviour[] batch = s_pendingStart.ToArray();
				s_pendingStart.Clear();
				foreach (Behaviour b in batch)
				{
					if (b.m_started || !b.m_enabledNotified || b.m_destroyed) continue;
					b.m_started = true;
					Message(b, "Start");
				}
			}
		}

		static void Tick(string name)
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (Object o in Running(typeof(Behaviour)))
			{
				Behaviour b = (Behaviour)o;
				if (b.m_enabledNotified && b.m_started && HasMethod(b, name)) list.Add(b);
			}
			foreach (Behaviour b in list)
				if (b.m_enabledNotified && !b.m_destroyed) Message(b, name);
		}

		/// <summary>
		/// Frame itself sends only Start, Update and LateUpdate, with coroutines and Invoke timers
		/// run between them; it sends no FixedUpdate and no OnGUI, which Unity's player loop also
		/// sends to scripts.
		/// </summary>
		internal static void Frame()
		{
			Time.s_frameCount++;
			Input.BeginFrame();
			RunStarts();
			Tick("Update");
			RunCoroutines();
			RunInvokes();
			Tick("LateUpdate");
			ProcessDestroys();
			foreach (AsyncOperation op in s_asyncLoads.ToArray())
			{
				// Loading takes no time here: the first frame after the request sets progress to
				// 0.9, and the next frame with allowSceneActivation set builds the whole level at
				// once, unlike Unity, which loads in the background over as many frames as the
				// scene needs.
				if (op.progress < 0.9f) op.progress = 0.9f;
				else if (op.allowSceneActivation)
				{
					s_asyncLoads.Remove(op);
					LoadLevelNow(op.m_level);
					op.progress = 1f;
					op.isDone = true;
				}
			}
			if (s_pendingLevel >= 0) LoadLevelNow(s_pendingLevel);
			ProcessDestroys();
			s_coroutines.RemoveAll(c => c.m_done);
			Input.EndFrame();
			Time.Advance();
		}

		// ---- scenes ----
		internal static void LoadLevelNow(int level)
		{
			s_pendingLevel = -1;
			ProcessDestroys();
			foreach (GameObject root in s_roots.ToArray())
				if (!root.m_keep) DestroyNow(root);
			Time.s_levelLoadTime = Time.s_time;
			GameObject scene = Views.Build("Scenes/" + level);
			if (scene == null)
			{
				Debug.LogError("Level " + level + " couldn't be loaded: no view Scenes/" + level + ".json under " + Resources.Root);
				return;
			}
			// The view's top objects become the scene's roots; all are in the world before any Awake.
			List<GameObject> added = new List<GameObject>();
			foreach (Transform t in scene.m_transform.m_children.ToArray())
			{
				t.SetParent(null, false);
				t.m_gameObject.m_live = true;
				s_roots.Add(t.m_gameObject);
				added.Add(t.m_gameObject);
			}
			scene.m_destroyed = true;
			foreach (GameObject go in added) Refresh(go);
		}

		internal static void Reset()
		{
			foreach (GameObject root in s_roots.ToArray()) DestroyNow(root);
			s_roots.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_pendingStart.Clear();
			s_destroyQueue.Clear();
			s_asyncLoads.Clear();
			s_pendingLevel = -1;
			Time.Reset();
			Input.Reset();
			Resources.ClearCache();
			PlayerPrefs.Reload();
			Application.s_quitRequested = false;
		}
	}

	// The host's hook: the player and the tests drive the engine stand-in through this.
	public static class EngineHost
	{
		public static void Reset() => Engine.Reset();
		public static void LoadLevel(int level) => Engine.LoadLevelNow(level);
		public static void Frame() => Engine.Frame();
		// A message with its argument to every running script, as the device's OnApplicationPause.
		public static void SendToAll(string name, object arg)
		{
			foreach (Object o in Engine.Running(typeof(MonoBehaviour))) Engine.Call((Component)o, name, arg, true, out _);
		}

		// Runs frames until that much unscaled game time has passed.
		public static void Run(float seconds)
		{
			double end = Time.s_unscaledTime + seconds - 1e-6;
			while (Time.s_unscaledTime < end) Engine.Frame();
		}

		public static IEnumerable<GameObject> Roots => Engine.s_roots.ToArray();

		// An active object by its path from a root of the running world, e.g. "UI Root/Camera/Button".
		public static GameObject FindPath(string path)
		{
			string[] parts = path.Split('/');
			foreach (GameObject root in Engine.s_roots.ToArray())
			{
				GameObject found = Search(root.m_transform, parts, 0);
				if (found != null) return found;
			}
			return null;
		}
		static GameObject Search(Transform t, string[] parts, int i)
		{
			GameObject go = t.m_gameObject;
			if (go.name != parts[i].Split('#')[0] || !go.Running) return null;
			if (i == parts.Length - 1) return go;
			// a step "Name#N" goes on only under the Nth active child of that name
			string[] step = parts[i + 1].Split('#');
			int nth = step.Length > 1 ? int.Parse(step[1]) : 0;
			foreach (Transform c in t.m_children)
			{
				if (step.Length > 1 && c.m_gameObject.name == step[0] && c.m_gameObject.Running && --nth != 0) continue;
				GameObject found = Search(c, parts, i + 1);
				if (found != null) return found;
			}
			return null;
		}

		public static void PressKey(KeyCode key) => Input.s_pendingKeys.Add(key);
		public static void SetClickTarget(GameObject target)
		{
			Physics.s_clickTarget = target;
			Input.s_pendingMouse = true;
		}
		public static bool QuitRequested => Application.s_quitRequested;
	}
}
