/*
 * Gives access to the open tower popup and drops the cached reference when the popup closes. The
 * close button asks PopupControl to destroy the main popup, whose MsgClose message reaches
 * MsgClose here.
 */
using UnityEngine;

/// <summary>
/// Tower open popup.
/// </summary>
public class TowerOpenPopup : MonoBehaviour
{
	// Work Instance...
	private static TowerOpenPopup _Instance = null ;
	public static TowerOpenPopup Instance
	{
		get 
		{
			if( _Instance == null ) {
				_Instance = FindObjectOfType( typeof( TowerOpenPopup ) ) as TowerOpenPopup ;
			}

			return _Instance ;
		}
	}

	//	멤버 함수들...
	private void Awake() {}

	private void OnClose()
	{
		// The cache is cleared only when it points at this object, so a different cached instance
		// is kept.
		if( _Instance == this ) _Instance = null ;
	}

	private void MsgClose()
	{
		OnClose() ;
	}

	public void OnStartHeartClick( GameObject obj ) { MsgStartTowerMode(null); }
	public void OnStartKeyClick( GameObject obj ) { MsgStartTowerMode(null); }

	public void OnClickClose( GameObject obj )
	{ PopupControl.Instance.PopupDestroy() ; }

	public void MsgStartTowerMode( GameObject obj )
	{
			
	}
}
