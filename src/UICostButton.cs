/*
 * A label button with a cost icon and an amount label. Changing the cost updates whichever of the
 * two are assigned and then repositions the icon from the amount's length.
 */
using System;
using UnityEngine;

public class UICostButton : UILabelButton
{
	[SerializeField]
	protected UISprite		m_lpCostIcon;
	[SerializeField]
	protected UILabel		m_lpCostAmount;

	public virtual void ChangeCost( String strSprName, String strAmount ) {
		if( m_lpCostIcon ) {
			m_lpCostIcon.spriteName = strSprName;
		}
		ChangeCost( strAmount );
	}

	public virtual void ChangeCost( String strAmount ) {
		if( m_lpCostAmount ) {
			m_lpCostAmount.text = strAmount;
		}
		RepositionIcon();
	}

	public override void ChangeLabel(string strLabel)
	{
		base.ChangeLabel(strLabel);
	}

	protected virtual void RepositionIcon() {
        if ( m_lpCostIcon && m_lpCostAmount ) {
            Vector3 v3 = m_lpCostIcon.transform.localPosition;
            // Amount width is estimated as fontSize times character count. For example, fontSize
            // 20, "150" and an icon width of 30 give x = -(60+30)*0.5 = -45.
            m_lpCostIcon.transform.localPosition = new Vector3( -( ( m_lpCostAmount.fontSize * m_lpCostAmount.text.Length + m_lpCostIcon.width ) * 0.5f ), v3.y, v3.z );
        }
	}
}
