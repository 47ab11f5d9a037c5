/*
 * Setting the label by string also moves the icon left by half of (fontSize × text length + icon
 * width); setting it by table ID does not.
 */
using UnityEngine;

public class UIIconLabelButton : UILabelButton
{
	[SerializeField]
	protected UISprite m_lpIcon;

	public virtual void ChangeIcon(string strSprName) {
		if (m_lpIcon) {
			m_lpIcon.spriteName = strSprName;
		}
	}

	public override void ChangeLabel(string strLabel)
	{
		base.ChangeLabel(strLabel);
		RepositionIcon();
	}

	protected virtual void RepositionIcon() {
        Vector3 v3 = m_lpIcon.transform.localPosition;
        m_lpIcon.transform.localPosition = new Vector3( - ( ( m_lpLabel.fontSize * m_lpLabel.text.Length + m_lpIcon.width ) * 0.5f ), v3.y, v3.z );
	}
}
