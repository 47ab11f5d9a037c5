// Stand-in for the iTween tweening library (not here): each tween is an iTween component on the moved
// object. It reads its Hashtable arguments (keys in any case), waits "delay", then runs for "time"
// seconds of game time with the "easetype" curve; ValueTo sends "onupdate" with the value each frame;
// at the end "oncomplete" is sent (with "oncompleteparams") to "oncompletetarget" or the object itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutExpo }

	enum Kind { Move, Rotate, Shake, Value }

	Kind m_eKind;
	Dictionary<string, object> m_Args;
	EaseType m_eEase = EaseType.easeOutExpo;
	float m_fTime = 1f;
	float m_fDelay;
	float m_fElapsed;
	bool m_bRunning;
	bool m_bLocal;
	Vector3 m_vStart;
	Vector3 m_vEnd;
	float m_fFrom;
	float m_fTo;

	// Moves to "position" (or to "x"/"y"/"z" alone), in world space unless "islocal".
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

	// A timer of "time" seconds that ends with oncomplete; the rotation is left as it is.
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }

	// Jiggles the local position by up to amount, fading out over time, then puts it back.
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Hashtable args = new Hashtable();
		args["amount"] = amount;
		args["time"] = time;
		Launch(target, Kind.Shake, args);
	}

	// Runs a number from "from" to "to", sent to "onupdate" each frame.
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

	// Ends every tween on target, without completion messages.
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		if (target == null) return;
		// A new tween of a kind replaces the one of that kind already running on the object.
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.enabled && old.m_eKind == kind)
			{
				old.enabled = false;
				Destroy(old);
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.m_eKind = kind;
		tween.m_Args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args) tween.m_Args[(string)e.Key] = e.Value;
		tween.m_fTime = Convert.ToSingle(tween.Arg("time") ?? 1f);
		tween.m_fDelay = Convert.ToSingle(tween.Arg("delay") ?? 0f);
		tween.m_bLocal = tween.Arg("islocal") is bool b && b;
		if (tween.Arg("easetype") is EaseType ease) tween.m_eEase = ease;
	}

	object Arg(string key)
	{
		object value;
		return m_Args.TryGetValue(key, out value) ? value : null;
	}

	Vector3 Position
	{
		get { return m_bLocal ? transform.localPosition : transform.position; }
		set { if (m_bLocal) transform.localPosition = value; else transform.position = value; }
	}

	// Values are taken when the tween starts, after its delay.
	void Begin()
	{
		m_bRunning = true;
		switch (m_eKind)
		{
		case Kind.Move:
			m_vStart = Position;
			m_vEnd = Arg("position") is Vector3 pos ? pos : m_vStart;
			if (Arg("x") != null) m_vEnd.x = Convert.ToSingle(Arg("x"));
			if (Arg("y") != null) m_vEnd.y = Convert.ToSingle(Arg("y"));
			if (Arg("z") != null) m_vEnd.z = Convert.ToSingle(Arg("z"));
			break;
		case Kind.Shake:
			m_vStart = transform.localPosition;
			m_vEnd = (Vector3)Arg("amount");
			break;
		case Kind.Value:
			m_fFrom = Convert.ToSingle(Arg("from") ?? 0f);
			m_fTo = Convert.ToSingle(Arg("to") ?? 0f);
			break;
		}
	}

	void Update()
	{
		float dt = Time.deltaTime;
		if (!m_bRunning)
		{
			m_fDelay -= dt;
			if (m_fDelay > 0f) return;
			dt = -m_fDelay;
			Begin();
		}
		m_fElapsed += dt;
		float t = m_fTime > 0f ? Mathf.Clamp01(m_fElapsed / m_fTime) : 1f;
		Apply(t);
		if (t >= 1f) Finish();
	}

	void Apply(float t)
	{
		float e = Ease(t);
		switch (m_eKind)
		{
		case Kind.Move:
			Position = Vector3.Lerp(m_vStart, m_vEnd, e);
			break;
		case Kind.Shake:
			if (t >= 1f) { transform.localPosition = m_vStart; break; }
			float fade = 1f - t;
			transform.localPosition = m_vStart + new Vector3(UnityEngine.Random.Range(-1f, 1f) * m_vEnd.x, UnityEngine.Random.Range(-1f, 1f) * m_vEnd.y, UnityEngine.Random.Range(-1f, 1f) * m_vEnd.z) * fade;
			break;
		case Kind.Value:
			Send("onupdate", "onupdatetarget", m_fFrom + (m_fTo - m_fFrom) * e);
			break;
		}
	}

	float Ease(float t)
	{
		switch (m_eEase)
		{
		case EaseType.easeInQuad: return t * t;
		case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		default: return t;
		}
	}

	void Finish()
	{
		enabled = false;
		Destroy(this);
		Send("oncomplete", "oncompletetarget", Arg("oncompleteparams"));
	}

	// Sends the message named by key (if given) to the target object named by targetKey, or to this one.
	void Send(string key, string targetKey, object value)
	{
		string method = Arg(key) as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = Arg(targetKey) as GameObject;
		if (target == null) target = gameObject;
		if (value == null) target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}
}
