/*
 * Tints the UIWidget on this object with a color chosen by ID from an inspector list. Start
 * applies the inspector's ID, and Change applies a new one.
 */
using UnityEngine;
using System;

public class UIColorChange : MonoBehaviour
{
	[Serializable]
	public class UIColor
	{
		public Int32	iID = 0;
		public Color	rColor = Color.white;
	}

	[SerializeField]
	private int m_iColorID = 0;
	[SerializeField]
	private UIColor[] m_aColor = new UIColor[0];

	private int m_iCurrentColor = -1;

	public void Change( int iColorID )
	{
		m_iColorID = iColorID;
		ApplyColor();
	}

	void Start()
	{
		ApplyColor();
	}

	private void ApplyColor()
	{
		// A repeat of the last applied ID is skipped. The -1 start value makes the first apply run
		// for any other ID.
		if( m_iColorID == m_iCurrentColor )
			return;

		UIWidget lpWidget = gameObject.GetComponent<UIWidget>();
		if( lpWidget )
		{
			Color rColor = FindColor( m_iColorID );
			lpWidget.color = rColor;
		}

		// The ID is recorded even without a widget, so a widget added later stays untinted until
		// the ID changes.
		m_iCurrentColor = m_iColorID;
	}

	private Color FindColor( int iID )
	{
		for( Int32 i=0; i<m_aColor.Length; ++i )
		{
			if( m_aColor[i] == null )
				continue;

			if( iID == m_aColor[i].iID )
				return m_aColor[i].rColor;
		}

		// An ID not in the list gives transparent black, with alpha 0.
		return new Color ( 0, 0, 0, 0 );
	}
}
