// Stand-in for NGUI's event side (EventDelegate, UIEventListener, UIButton, UICamera, UIInput):
// NGUI is not here. The host delivers a tap as NGUI does, by sending OnPress(true), OnPress(false)
// and OnClick to the tapped object; these components turn those messages into the game's delegates.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// A call to make later: a method (any access, none or one parameter) found by name on a target.
[System.Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public void Execute()
	{
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		MethodInfo method = null;
		for (System.Type t = target.GetType(); t != null && method == null; t = t.BaseType)
			method = System.Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == methodName && m.GetParameters().Length <= 1);
		if (method == null) Debug.LogError("EventDelegate: no method " + methodName + " on " + target.GetType().Name);
		else method.Invoke(target, new object[method.GetParameters().Length]); // an unset parameter goes as its default, as NGUI passes it
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// A callback may change the list, so run over a copy.
		foreach (EventDelegate d in list.ToArray())
			if (d != null) d.Execute();
	}
}

// Per-object delegates for taps, set by the game with UIEventListener.Get(go).onClick = ...
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

// A button whose onClick list (wired in a view) runs when it is tapped while enabled.
public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (!enabled) return;
		EventDelegate.Execute(onClick);
	}
}

// The UI camera: the game only looks it up by layer and reads its Camera.
public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> s_lpCameras = new List<UICamera>();

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	void OnEnable() { s_lpCameras.Add(this); }
	void OnDisable() { s_lpCameras.Remove(this); }

	// The UI camera on that layer, else any active one.
	public static UICamera FindCameraForLayer(int layer)
	{
		foreach (UICamera cam in s_lpCameras)
			if (cam != null && cam.gameObject.layer == layer) return cam;
		foreach (UICamera cam in s_lpCameras)
			if (cam != null) return cam;
		return null;
	}
}

// A text field: keeps its value; the host's typing sets it.
public class UIInput : MonoBehaviour
{
	public string value = "";
}
