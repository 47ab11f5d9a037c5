// Stand-in for NGUI's NGUITools helpers and its small behaviours UIButtonScale and UIPlaySound
// (NGUI is not here; nothing is drawn or played, the behaviours keep their settings).
using UnityEngine;

public static class NGUITools
{
	// A new empty object under parent, on the parent's layer.
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	// An instance of prefab (named as Instantiate names it, "X(Clone)") under parent, on the parent's
	// layer, at the parent's origin.
	public static GameObject AddChild(GameObject parent, Object prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	// Gives a widget's object a box collider so it can be tapped.
	public static void AddWidgetCollider(GameObject go, bool considerInactive)
	{
		if (go != null && go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
	}

	// Unparents a game object at once (so lists and grids no longer see it), then destroys it.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	// Puts go and everything under it on layer.
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}
}

public class UIButtonScale : MonoBehaviour
{
}

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;
}
