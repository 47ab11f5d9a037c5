/*
 * Deactivates its own GameObject m_fDelayTime seconds after Start runs.
 */
using UnityEngine;

public class SelfDisable : MonoBehaviour {

	[SerializeField] private float m_fDelayTime = 1.0f;
	// Use this for initialization
	void Start () {
		Invoke("Disable", m_fDelayTime);
	}
	private void Disable()
	{
		gameObject.SetActive(false);
	}
}
