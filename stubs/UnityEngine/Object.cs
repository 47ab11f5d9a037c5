// Stand-in for UnityEngine.Object (the Unity engine is not here): the base of every engine object,
// with its name, Unity's null (a destroyed object compares equal to null and is false as a bool),
// and the static helpers Destroy, DontDestroyOnLoad, Instantiate and FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_name;
		internal bool m_destroyed;

		public string name
		{
			get { return this is Component c && c.m_gameObject != null ? c.m_gameObject.name : (m_name ?? ""); }
			set { if (this is Component c && c.m_gameObject != null) c.m_gameObject.name = value; else m_name = value; }
		}

		internal static bool Alive(Object o) => (object)o != null && !o.m_destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = !Alive(a), bn = !Alive(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => o is Object x ? this == x : (o == null && !Alive(this));
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().Name + ")";

		// Copy of a non-hierarchy object (texture, material...) for Instantiate.
		internal Object CloneAsset() => (Object)MemberwiseClone();

		// Destroyed at the end of the frame, as Unity does.
		public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.m_gameObject;
			if (go == null) return;
			Transform t = go.m_transform;
			while (t.m_parent != null) t = t.m_parent;
			t.m_gameObject.m_keep = true;
		}

		public static Object Instantiate(Object original) => Cloner.Instantiate(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.Running(type)) return o;
			return null;
		}
	}
}
