// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (the Unity engine is not here):
// a component lives on a GameObject; a Behaviour can be enabled/disabled (OnEnable/OnDisable);
// a MonoBehaviour runs coroutines and Invoke timers through Engine.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject?.m_transform;

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
		public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName) => m_gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => m_gameObject.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName) => m_gameObject.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => m_gameObject.BroadcastMessage(methodName, options);
		public void BroadcastMessage(string methodName, object value) => m_gameObject.BroadcastMessage(methodName, value);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => m_gameObject.BroadcastMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_enabled = true;
		internal bool m_awoken, m_enabledNotified, m_started;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_gameObject != null && m_gameObject.m_notifiedActive && m_awoken) Engine.Activate(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public MonoBehaviour() { }

		public static void print(object message) => Debug.Log(message);

		/// <summary>
		/// A null routine gives null here, through Engine.StartCoroutine, unlike Unity, which
		/// throws a NullReferenceException for it.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null, false);
		public Coroutine StartCoroutine(string methodName, object value) => StartCoroutine(methodName, value, true);
		Coroutine StartCoroutine(string methodName, object value, bool hasArg)
		{
			if (Engine.Call(this, methodName, value, hasArg, out object result, false) && result is IEnumerator e)
				return Engine.StartCoroutine(this, e, methodName);
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started! (" + GetType().Name + ")");
			return null;
		}
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.m_name == methodName);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => ReferenceEquals(c.m_routine, routine));
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => ReferenceEquals(c, routine));
		public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.s_invokes.RemoveAll(i => ReferenceEquals(i.m_owner, this));
		public void CancelInvoke(string methodName) => Engine.s_invokes.RemoveAll(i => ReferenceEquals(i.m_owner, this) && i.m_name == methodName);
		public bool IsInvoking() => Engine.s_invokes.Exists(i => ReferenceEquals(i.m_owner, this));
		public bool IsInvoking(string methodName) => Engine.s_invokes.Exists(i => ReferenceEquals(i.m_owner, this) && i.m_name == methodName);
	}
}
