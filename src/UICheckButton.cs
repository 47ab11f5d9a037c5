/*
 * A check box whose state is the active flag of its check-mark object. Clicking does not toggle
 * it; a click only sends the configured message to the notify target. ChangeState shows or hides
 * the mark and sets each assigned color and label switcher to ID 1 when on or 0 when off.
 */
using System;
using UnityEngine;

public class UICheckButton : MonoBehaviour
{
	public GameObject		m_lpCheckMark;
	[SerializeField]
	protected GameObject	m_lpNortifyTarget;
	[SerializeField]
	protected string		m_strNoifyMessage = "MsgCheckBtnClick";

	public UIColorChange[]	m_alpColorTarget = new UIColorChange[0];
    public UILabelChange[]	m_alpLabelTarget = new UILabelChange[0];
	
	public GameObject mNortifyTarget { 
		set { m_lpNortifyTarget = value; }
		get { return m_lpNortifyTarget; }
	}

    void Start()
    {
        UIEventListener.Get( gameObject ).onClick = OnClickProc;
    }

	public Boolean IsOn() {
		// With no check mark assigned, the box always reads as off.
		return m_lpCheckMark ? m_lpCheckMark.activeSelf : false;
	}

	public void ChangeState( Boolean bOn ) {
		if( m_lpCheckMark ) {
			m_lpCheckMark.SetActive( bOn );
		}

		int iColor = bOn ? 1 : 0;
		for( int i=0; i<m_alpColorTarget.Length; ++i ) {
			if( m_alpColorTarget[i] ) {
				m_alpColorTarget[i].Change( iColor );
			}
		}

        for (int i = 0; i < m_alpLabelTarget.Length; ++i)
        {
            if (m_alpLabelTarget[i])
            {
                m_alpLabelTarget[i].Change(iColor);
            }
        }
    }

	public void OnClickProc( GameObject obj ) {
		if( mNortifyTarget ) {
			mNortifyTarget.SendMessage( m_strNoifyMessage );
		}
	}
}
