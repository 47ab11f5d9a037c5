// Stand-in for UnityEngine.GameObject (the Unity engine is not here): holds components and a
// Transform, active state, layer; adds and finds components, activates (Awake/OnEnable/OnDisable
// through Engine) and sends messages to its scripts by reflection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_live;           // on a root: the hierarchy is in the running world (not a template)
		internal bool m_notifiedActive; // what the scripts were last told (OnEnable/OnDisable)
		internal bool m_keep;           // DontDestroyOnLoad
		/// <summary>
		/// Any int is kept here, unlike Unity, which accepts only layers 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool live)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			m_live = live;
			if (live)
			{
				Engine.s_roots.Add(this);
				m_notifiedActive = true;
			}
		}

		public GameObject gameObject => this;
		public Transform transform => m_transform;
		public bool activeSelf => m_activeSelf;
		public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy);

		internal bool IsLive
		{
			get
			{
				Transform t = m_transform;
				while (t.m_parent != null) t = t.m_parent;
				return t.m_gameObject.m_live;
			}
		}
		// Active in the running world: scripts get messages.
		internal bool Running => !m_destroyed && activeInHierarchy && IsLive;

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_type != null && GetComponent(req.m_type) == null) AddComponent(req.m_type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (m_notifiedActive) Engine.Activate(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
				if (c is T t) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			if (includeInactive || activeInHierarchy) Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			foreach (Component c in go.m_components)
				if (c is T t) list.Add(t);
			foreach (Transform child in go.m_transform.m_children)
				if (includeInactive || child.m_gameObject.m_activeSelf) Collect(child.m_gameObject, includeInactive, list);
		}

		// Active objects only; "a/b/c" is a path from a root.
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/")) return EngineHost.FindPath(name.TrimStart('/'));
			foreach (Object o in Engine.Running(typeof(GameObject)))
				if (o.name == name) return (GameObject)o;
			return null;
		}

		public void SendMessage(string methodName) => Send(methodName, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, null, false, options);
		public void SendMessage(string methodName, object value) => Send(methodName, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Send(methodName, value, true, options);
		public void BroadcastMessage(string methodName) => Broadcast(methodName, null, false, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => Broadcast(methodName, null, false, options);
		public void BroadcastMessage(string methodName, object value) => Broadcast(methodName, value, true, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => Broadcast(methodName, value, true, options);

		bool SendHere(string methodName, object value, bool hasArg)
		{
			if (!Running) return false;
			bool found = false;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed && Engine.Call(c, methodName, value, hasArg, out _)) found = true;
			return found;
		}
		void Send(string methodName, object value, bool hasArg, SendMessageOptions options)
		{
			if (!SendHere(methodName, value, hasArg)) NoReceiver("SendMessage", methodName, options);
		}
		void Broadcast(string methodName, object value, bool hasArg, SendMessageOptions options)
		{
			if (!BroadcastTree(this, methodName, value, hasArg)) NoReceiver("BroadcastMessage", methodName, options);
		}
		static bool BroadcastTree(GameObject go, string methodName, object value, bool hasArg)
		{
			bool found = go.SendHere(methodName, value, hasArg);
			foreach (Transform child in go.m_transform.m_children.ToArray())
				if (BroadcastTree(child.m_gameObject, methodName, value, hasArg)) found = true;
			return found;
		}
		void NoReceiver(string what, string methodName, SendMessageOptions options)
		{
			if (options == SendMessageOptions.RequireReceiver)
				Debug.LogError(what + " " + methodName + " has no receiver! (" + name + ")");
		}
	}
}
