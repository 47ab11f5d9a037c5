/*
 * A tab button that reports its code to a callback when clicked and shows selection through a
 * UIOnOff. The click does not change selection by itself; a tab turns on only when OnChangeSelect
 * receives a code equal to its own.
 */
using System;
using UnityEngine;

public class UITabButton : MonoBehaviour
{
	[SerializeField]
	private int m_iCode = 0;
	[SerializeField]
	private Action<int> m_lpClickProc;

	private bool m_bSelected = false;

	[SerializeField]
	private UIOnOff	m_lpOnOff;

	public void Init(int iCode, Action<int> lpClickProc) 
	{
		ChangeCode( iCode );
		m_lpClickProc = lpClickProc;
		// The tab starts unselected, so Init shows it off until OnChangeSelect picks it.
		ApplySelected();
	}
	
	public void ChangeCode(int iCode)
	{
		m_iCode = iCode;
	}

	void Awake()
	{
		// Without an assigned UIOnOff, the one on this object is used if present.
		if( m_lpOnOff == null ) m_lpOnOff = GetComponent<UIOnOff>();
		UIEventListener.Get(gameObject).onClick = OnClickProc;
	}

	private void ApplySelected() 
	{
		if (m_lpOnOff) {
			m_lpOnOff.ChangeState(m_bSelected);
		}
	}

	private void OnClickProc(GameObject obj)
	{
		if( m_lpClickProc != null )
		{
			m_lpClickProc( m_iCode );
		}
	}

	// 선택됐을때 이호출해주어야 함 ( 리스트의 다른버튼들도 호출해줌 )
	public void OnChangeSelect(int iNewSelected) 
	{
		m_bSelected = m_iCode == iNewSelected;
		ApplySelected();
	}
}
