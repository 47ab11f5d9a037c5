/*
 * Snaps this object onto the target's world position once, in Awake.
 */
using UnityEngine;
public class SyncPosition : MonoBehaviour
{
	[SerializeField] private Transform m_lpTarget = null;

	void Awake()
	{
		if( m_lpTarget )
		{
			transform.position = m_lpTarget.position;
		}
	}
}
