/*
 * Before quitting, shows a message box whose text is chosen by GameSceneHelper.iQuitCode. It quits
 * at once when no box is assigned or the code is 0.
 */
using UnityEngine;

public class QuitScene : MonoBehaviour
{
	[SerializeField] private TempMsgBox m_lpTempMsgBox = null ;

	private void Start()
	{
		if( ! m_lpTempMsgBox || GameSceneHelper.iQuitCode == 0 ) {
			GameSceneHelper.QuitApplication( 0 ) ;
			return ;
		}
		
		// The quit code indexes this table of locale text entries; the box is given this object
		// and the name MsgQuit to call back.
		int[] aiMsgIndex = new int[]{ 0, 272, 273, 0 } ;
		m_lpTempMsgBox.Init( LocaleManager.Instance.Text( aiMsgIndex[GameSceneHelper.iQuitCode] ),
							 gameObject, "MsgQuit",
							 TempMsgBox.BTNMODE.OK ) ;
		m_lpTempMsgBox.gameObject.SetActive( true ) ;
	}

	private void MsgQuit()
	{ GameSceneHelper.QuitApplication( 0 ) ; }
}
