// Stand-in for NGUI's containers (UIWidgetContainer, UIGrid, UIPanel, UIScrollView, UIDragScrollView,
// SpringPanel): NGUI is not here and nothing is drawn or dragged. A grid lays its children out in
// cells; panels and scroll views keep their values; a spring panel moves its object to the target.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Update()
	{
		if (repositionNow) Reposition();
	}

	// Places the active children one a cell, in hierarchy order, in a row or a column.
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf) children.Add(child);
		}
		for (int i = 0; i < children.Count; ++i)
		{
			Vector3 pos = children[i].localPosition;
			if (arrangement == Arrangement.Horizontal) { pos.x = cellWidth * i; pos.y = 0f; }
			else { pos.x = 0f; pos.y = -cellHeight * i; }
			children[i].localPosition = pos;
		}
	}
}

public class UIPanel : UIRect
{
	// Clip area: centre x, y and size z (width), w (height).
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 1280f, 720f);

	public Vector2 GetViewSize() { return new Vector2(baseClipRegion.z, baseClipRegion.w); }

	public void Refresh() { }
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
	public void SetDragAmount(float x, float y, bool updateScrollbars) { }
	public void UpdateScrollbars(bool recalculateBounds) { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

// Moves its object's local position to the target, a part each frame, then disables itself.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	void Update()
	{
		Vector3 pos = Vector3.Lerp(transform.localPosition, target, Mathf.Clamp01(strength * Time.deltaTime));
		if ((pos - target).sqrMagnitude < 0.0001f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
