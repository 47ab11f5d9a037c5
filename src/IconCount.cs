/*
 * Shows one icon sprite, picked by index from a table of sprite names, next to a count label. The
 * Init overloads store the table and may set icon and count at once, and the int overloads only
 * format the number before passing it on.
 */
using UnityEngine;
public class IconCount : MonoBehaviour
{
	[SerializeField] private UISprite m_lpIcon = null;
	[SerializeField] private UILabel m_lpCount = null;
	
	private string[] m_astrIconSpriteName = new string[0];
	
	public void Init( string[] astrIconSpriteName ) { m_astrIconSpriteName = astrIconSpriteName; }
	public void Init( string[] astrIconSpriteName, int iIconIndex, string strCount )
	{
		Init(astrIconSpriteName);
		ChangeData(iIconIndex, strCount);
	}
	public void Init( string[] astrIconSpriteName, int iIconIndex, int iCount )
	{
		Init(astrIconSpriteName, iIconIndex, iCount.ToString());
	}

	public void ChangeCount( string strCount ) 
	{
		if( m_lpCount )
		{
			m_lpCount.text = strCount;
		}
	}
	
	public void ChangeCount( int iCount )
	{
		ChangeCount(iCount.ToString());
	}
	
	public void ChangeData( int iIconIndex, string strCount )
	{
		// An index outside the table, for example 2 with two names, leaves the current sprite as
		// it is, but the count below is still written.
		if( m_lpIcon && iIconIndex >= 0 && iIconIndex < m_astrIconSpriteName.Length )
		{
			m_lpIcon.spriteName = m_astrIconSpriteName[iIconIndex];
		}

		ChangeCount(strCount);
	}

	public void ChangeData( int iIconIndex, int iCount )
	{
		ChangeData(iIconIndex, iCount.ToString());
	}
}
