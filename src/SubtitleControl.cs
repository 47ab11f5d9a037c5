/*
 * Shows one subtitle object at a time, chosen by page number. CheckLanguage runs on Awake and
 * again on a MsgChangeLanguage message.
 */
using UnityEngine;

public class SubtitleControl : MonoBehaviour {
	[SerializeField] private GameObject m_lpSubtileRoot = null;
	[SerializeField] private GameObject[] m_alpSubtiles = new GameObject[0];

	void Awake () {
        CheckLanguage();
    }//Awake()

	//					ChangePage
	public void ChangePage( int iPage ) {
		// Pages start at 1, so page 1 shows element 0. A page outside 1..Length hides every
		// subtitle.
		iPage--;

		for( int i = 0; i < m_alpSubtiles.Length; i++ ) {
			if( !m_alpSubtiles[ i ] ) {
				continue;
			}//if( !m_alpSubtiles[ i ] )

			m_alpSubtiles[ i ].SetActive( iPage == i );
		}//for( int i = 0; i < m_alpSubtiles.Length )
	}//ChangePage()
	//!					ChangePage

    public void CheckLanguage()
    {
    }

    void MsgChangeLanguage()
    {
        CheckLanguage();
    }
}
