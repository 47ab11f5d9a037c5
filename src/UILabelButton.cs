/*
 * A base button that forwards label, table-text, background-sprite and activation changes to its
 * optional parts, skipping any part left unassigned.
 */
using System;
using UnityEngine;

public class UILabelButton : MonoBehaviour
{
	[SerializeField]
	protected	UILabel				m_lpLabel;
	[SerializeField]
	protected	UITableText			m_lpTableText;
	[SerializeField]
    protected	UISprite			m_lpBG;
	[SerializeField]

    protected	GameObject			m_lpRoot;

	public GameObject lpRoot { get {
		// This falls back to this object when no separate root is set, so SetActive then toggles
		// the button itself.
		return 	m_lpRoot ? m_lpRoot : gameObject;
	} }

	public virtual void SetActive(Boolean bActive) {
        lpRoot.SetActive( bActive );
	}

	public virtual void ChangeLabel(string strLabel) {
		if (m_lpLabel) {
			m_lpLabel.text = strLabel;
		}
	}

	public virtual void ChangeLabel(Int32 iTableID) {
		if (m_lpTableText) {
			m_lpTableText.ChangeText( iTableID );
		}
	}

	public virtual void ChangeBG(string strBGName) {
        if (m_lpBG) {
			m_lpBG.spriteName = strBGName;
		}
	}
}
