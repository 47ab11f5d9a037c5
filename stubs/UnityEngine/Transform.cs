// Stand-in for UnityEngine.Transform (the Unity engine is not here): parent and ordered children,
// Find/FindChild by "a/b" paths, local position/rotation/scale, and world position/rotation
// computed through the parents (translate, rotate, scale). Enumerates its children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[SerializeField] Vector3 m_localPosition = Vector3.zero;
		[SerializeField] Quaternion m_localRotation = Quaternion.identity;
		[SerializeField] Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		// A point of this transform's local space in world space, and back.
		Vector3 ToWorld(Vector3 p)
		{
			Vector3 v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? v : m_parent.ToWorld(v);
		}
		Vector3 ToLocal(Vector3 w)
		{
			if (m_parent != null) w = m_parent.ToLocal(w);
			Vector3 v = m_localRotation.Inverse() * (w - m_localPosition);
			return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		}
		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.ToWorld(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.ToLocal(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : m_parent.rotation.Inverse() * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies the scales along the parents and ignores rotation, while Unity derives
		/// lossyScale from the world matrix, so under rotated non-uniform parents the two differ.
		/// </summary>
		public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_parent)) return;
			for (Transform t = p; t != null; t = t.m_parent)
				if (ReferenceEquals(t, this)) { Debug.LogError("Cannot make a transform its own child: " + name); return; }
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			bool wasLive = m_gameObject.IsLive;
			if (m_parent != null) Engine.RemoveRef(m_parent.m_children, this);
			else Engine.RemoveRef(Engine.s_roots, m_gameObject);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
			else
			{
				m_gameObject.m_live = wasLive;
				if (wasLive) Engine.s_roots.Add(m_gameObject);
			}
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Engine.Refresh(m_gameObject);
		}

		public int childCount => m_children.Count;
		public Transform GetChild(int index) => m_children[index];

		// Inactive children are found too, as in Unity.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.m_children)
					if (c.m_gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		/// <summary>
		/// Walks a copy of the child list taken when the loop starts, so reparenting children
		/// inside a foreach still visits each one, while Unity's enumerator reads children live by
		/// index and can skip some.
		/// </summary>
		public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
	}
}
