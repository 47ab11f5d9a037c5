/*
 * Maps each button object to the click action at the same index.
 */
using UnityEngine;
public class UIBarButton : MonoBehaviour
{
	public delegate void UIAction();
	
	[SerializeField] private GameObject[] m_alpButton = null;

	private UIAction[]	m_alpButtonClickAction = new UIAction[0];
	
	/// <summary>
	/// Actions are read only when a click happens, so Init may come before or after Start.
	/// </summary>
	public void Init( UIAction[] alpButtonClickAction ) { m_alpButtonClickAction = alpButtonClickAction; }
	
	// Use this for initialization
	private void Start ()
	{
		for( int i=0; i<m_alpButton.Length; ++i )
		{
			if( m_alpButton[i] )
			{
				// Assigning replaces any onClick handler the button already had.
				UIEventListener.Get(m_alpButton[i]).onClick = OnClickButton;
			}
		}
	}
	
	private void OnClickButton( GameObject pObj )
	{
		for( int i=0; i<m_alpButton.Length; ++i )
		{
			if( pObj == m_alpButton[i] )
			{
				// A missing or null action makes the click do nothing.
				if( i >= 0 && i < m_alpButtonClickAction.Length && m_alpButtonClickAction[i] != null )
				{
					m_alpButtonClickAction[i]();
				}
				break;
			}
		}
	}
}
