// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenAlpha): NGUI is not here.
// An enabled tween waits its delay, then moves its factor from 0 to 1 (or back) over duration seconds
// of game time, applying from..to to its object each frame; at the end it disables itself and runs
// onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float m_fFactor;
	float m_fDirection = 1f;
	float m_fDelayLeft;
	bool m_bStarted;

	void Update()
	{
		if (!m_bStarted)
		{
			m_bStarted = true;
			m_fDelayLeft = delay;
		}
		float dt = Time.deltaTime;
		if (m_fDelayLeft > 0f)
		{
			m_fDelayLeft -= dt;
			if (m_fDelayLeft > 0f) return;
			dt = -m_fDelayLeft;
		}
		m_fFactor += duration > 0f ? m_fDirection * dt / duration : m_fDirection;
		bool bDone = m_fDirection > 0f ? m_fFactor >= 1f : m_fFactor <= 0f;
		m_fFactor = Mathf.Clamp01(m_fFactor);
		OnUpdate(m_fFactor);
		if (bDone)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	public void Play() { Play(true); }
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		m_fDirection = forward ? 1f : -1f;
		enabled = true;
	}

	// Back to the start of the current direction; the delay runs again.
	public void ResetToBeginning()
	{
		m_bStarted = false;
		m_fFactor = m_fDirection > 0f ? 0f : 1f;
		OnUpdate(m_fFactor);
	}

	// Applies the value at factor t (0 = from, 1 = to).
	protected abstract void OnUpdate(float t);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float t) { transform.localPosition = Vector3.Lerp(from, to, t); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float t) { transform.localScale = Vector3.Lerp(from, to, t); }
}

// Fades the UIRect (widget or panel) on its object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float t)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, t);
	}
}
