using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Popup listing online save backups; it fetches the list on Start, retries failed requests, and
/// asks for confirmation before a backup is loaded.
/// </summary>
public class SaveBackupListPopup : MonoBehaviour {
	private static SaveBackupListPopup _Instance;
	public static SaveBackupListPopup Instance {
		get {
			if( _Instance == null ) {
				_Instance = FindObjectOfType( typeof( SaveBackupListPopup ) ) as SaveBackupListPopup;
			}//if( _Instance == null ) 

			return _Instance;
		}//get
	}

	[SerializeField] private UILabel m_lpMessage = null;
	[SerializeField] private GameObject m_lpListParent = null;
	[SerializeField] private GameObject m_lpCloseBtn = null;
	[SerializeField] private GameObject m_lpItemPrefab = null;
	
	private List< SaveBackupListItem > m_alpItem = new List<SaveBackupListItem>();

	[SerializeField] private int m_iMaxViewItem = 8;
	private SaveBackupData m_lpLoadTarget = null;
	private int m_iRetryCount = 0;

	SAVEFILETYPE m_eFileType = SAVEFILETYPE.RECOVER;

	//					ChangeFileType
	public void ChangeFileType (SAVEFILETYPE eType) {
		m_eFileType = eType;
	}//ChangeFileType()
	//!					ChangeFileType

	void Awake () {
		// Items are created at runtime in MakeList, so this loop only covers items already present
		// when Awake runs.
		for( int i = 0; i < m_alpItem.Count; i++ ) {
			if( m_alpItem[ i ] == null ) {
				continue;
			}//if( m_alpItem[ i ] == null ) 

            m_alpItem[ i ].mNortifyTarget = gameObject;
		}//for( int i = 0; i < m_alpItem.Count; i++ )
    }//Awake()

	void Start () {
		if( m_lpListParent ) {
			m_lpListParent.SetActive( false );
		}//if( m_lpListParent )

		if( m_lpMessage ) {
			m_lpMessage.gameObject.SetActive( true );
			//		loading...
			m_lpMessage.text = LocaleManager.Instance.Text( 74 );
		}//if( m_lpMessage )

        if (m_lpCloseBtn)
        {
            UIEventListener.Get(m_lpCloseBtn).onClick = OnExitClick;
        }//if( m_lpCloseBtn )

		// The file type must be set through ChangeFileType before Start runs, or the request uses
		// RECOVER.
		NetworkManager.Instance.RequestSaveBackupList( m_eFileType, OnReceiveList );
    }//Start()
	
	void OnClose () {
		// Clears the cached instance only if it is this one, so closing a stale popup never drops
		// a newer instance.
		if( _Instance == this ) {
			_Instance = null;
		}//if( _Instance == this )
	}//OnClose()
	void MsgClose () {
		OnClose();
	}//MsgClose()

	//					OnExitClick
	private void OnExitClick (GameObject obj) {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        PopupControl.Instance.PopupDestroy();
    }//OnExitClick()
	//!					OnExitClick

	//						OnReceiveList
	protected void OnReceiveList (WEBRESULT pResult) {
		if( pResult.eResult == WEBRESULT.CODE.SUCCESS ) {//					
			int iItemCount = this.MakeList( ref pResult.lpJson );

			if( iItemCount > 0 ) {
				//							msg off, data on
				m_lpMessage.gameObject.SetActive( false );
				m_lpListParent.SetActive( true );
				//!							msg off, data on

				//							disable uidragscroll
				if (iItemCount < m_iMaxViewItem) {
					for (int i = 0; i < m_alpItem.Count; i++) {
						if (m_alpItem[i]) {
							m_alpItem[i].GetComponent<UIDragScrollView>().enabled = false;
						}//if( m_alpItem[ i ] )
					}//for( int i = 0; i < m_alpItem.Count )
				}//if( iItemCount < m_iMaxViewItem )
				//!							disable uidragscroll

				//							reset position
				if (m_lpListParent.GetComponent<SpringPanel>() != null) {
					m_lpListParent.GetComponent<SpringPanel>().enabled = true;
					m_lpListParent.GetComponent<SpringPanel>().target = new Vector3( 0.0f, 0.0f, 0.0f );
				}//if( m_lpListParent.GetComponent< SpringPanel >() != null )
				// Scroll position is reset after the list is filled, so the view starts at the
				// first item.
				m_lpListParent.GetComponent<UIScrollView>().ResetPosition();
				//!							reset position
			} else {//if( iItemCount > 0 ) else
				m_lpMessage.text = LocaleManager.Instance.Text( 165 );
			}//if( iItemCount > 0 ) else
		} else {//if( pResult.eResult == WEBRESULT.CODE.SUCCESS ) else
			switch( pResult.eResult ) {
				//				...받아오던 중 앱버젼 업데이트 필요
				case WEBRESULT.CODE.NEED_UPDATE:
				GameSceneHelper.OnNeedUpdate( true );
				break;
				//				...받아오던 중 정지됨
				case WEBRESULT.CODE.BLOCKED_ACCOUNT:
				GameSceneHelper.OnBlockedAccount();
				break;
				case WEBRESULT.CODE.WRONG_ACCOUNT:
				case WEBRESULT.CODE.WRONG_TOKEN:
				GameSceneHelper.OnAccountError( true );
				break;
				//				...그외 재시도
				default:
				// The counter is never reset, so retries are capped over the popup's whole
				// lifetime. With a limit of 3, the fourth failure shows the error text.
				if( ++m_iRetryCount > WebServerInfo.iRetryLimit ) {
					//						unable retry
					m_lpMessage.text = LocaleManager.Instance.Text( 75 );
					//						!unable retry
				} else {
					//						retry
					NetworkManager.Instance.RequestSaveBackupList( m_eFileType, OnReceiveList );
					//						!retry
				}//if( m_iRetryCount > WebServerInfo.iRetryLimit ) else
				break;
				//				!...그외 재시도
			}//switch( pResult.eResult )
		}//if( pResult.eResult == WEBRESULT.CODE.SUCCESS ) else
	}//OnReceiveList()
	//!						OnReceiveList

	//							MakeList
	private int MakeList ( ref JSONObject lpJson ) {
		// Existing rows are reused in order, new rows are made only past the pool size, and
		// leftover rows are cleared and hidden.
		int iPrintedItem = 0;
		List< SaveBackupData > alpListData = ParsingListData( lpJson );
		
		foreach( SaveBackupData lpData in alpListData ) {
			if( lpData == null ) {
				continue;
			}//if( lpData == null )

			// Any failure while creating a row stops the loop, so the returned count covers only
			// the rows actually filled.
			if( iPrintedItem >= m_alpItem.Count ) {
				//						make item
				GameObject lpItemObj = NGUITools.AddChild( m_lpListParent, m_lpItemPrefab );

				if( lpItemObj == null ) {
					break;
				}//if( lpItemObj == null )

				SaveBackupListItem lpItemSc = lpItemObj.GetComponent< SaveBackupListItem >();

				if( lpItemSc == null ) {
					break;
				}//if( lpItemSc == null )

				UIDragScrollView lpDragScript = lpItemObj.GetComponent< UIDragScrollView >();

				if( lpDragScript == null ) {
					break;
				}//if( lpDragScript )

				lpDragScript.scrollView = m_lpListParent.GetComponent< UIScrollView >();

				NGUITools.SetLayer( lpItemObj, m_lpListParent.layer );
				lpItemSc.mNortifyTarget = gameObject;
				m_alpItem.Add( lpItemSc );
				//						!make item
			}//if( iPrintedItem >= m_alpItem.Count )
			
			m_alpItem[ iPrintedItem ].InitData( lpData );
			++iPrintedItem;
		}//foreach( SaveBackupData lpData in alpListData )

		// The count is kept before the loop below moves the index through the unused rows.
		int iResult = iPrintedItem;

		for( ; iPrintedItem < m_alpItem.Count; iPrintedItem++ ) {
			if( m_alpItem[ iPrintedItem ] ) {
				m_alpItem[ iPrintedItem ].InitData( null );
			}//if( m_alpItem[ iPrintedItem ] )
		}//for( ; iPrintedItem < m_alpItem.Count; iPrintedItem++ )

		return iResult;
	}//MakeList()

	//						ParsingListData
	private List<SaveBackupData> ParsingListData ( JSONObject pDataSource ) {
		List<SaveBackupData> lpData = new List<SaveBackupData>();
		// Expects DATA.LIST in the response; a missing field throws here, outside the try block.
		List< JSONObject > alpListData = pDataSource["DATA"]["LIST"].list;
		//						GameJson not found log
		JSONObject lpGame = pDataSource[ "GAME" ];
		JSONObject lpItems = pDataSource[ "ITEMS" ];

        try {
            foreach (JSONObject lpJson in alpListData)
            {//foreach( JSONObject lpJson in alpListData )
                lpGame = lpJson[ "GAME" ];
                if( lpGame == null )
                {//if( lpGame == null )
                    // Entries without their own GAME or ITEMS inherit the top-level ones, so every
                    // SaveBackupData has both fields.
                    lpJson.AddField( "GAME", pDataSource[ "GAME" ] );
                }//if( lpGame == null )

				lpItems = lpJson[ "ITEMS" ];
                if( lpItems == null )
                {//if( lpItems == null )
                    lpJson.AddField( "ITEMS", pDataSource[ "ITEMS" ] );
                }//if( lpItems == null )

                lpData.Add(new SaveBackupData(lpJson));
            }//foreach( JSONObject lpJson in alpListData )
        }//try

        catch (System.Exception ex) {
            Debug.LogError( ex.Message );
            // One bad entry discards the whole list, so the caller sees zero items and shows the
            // empty message.
            lpData.Clear();
        }//catch (System.Exception ex) 
		//!						GameJson not found log

		return lpData;
	}//ParsingListData()
	//!						ParsingListData
	//!							MakeList

	//						MsgDownload
	/// <summary>
	/// SaveBackupListItem객체가 온라인백업 로드버튼 누르면 SendMessage를 통해 호출
	/// </summary>
	/// <param name="lpData">
	/// 온라인 백업 로드버튼으로 선택한 SaveBackupData
	/// </param>
	void MsgDownload (SaveBackupData lpData) {
		//						abnormal start check
		if (m_lpLoadTarget != null) {
			return;
		}//if( m_lpLoadTarget != null )
		if (lpData == null) {
			return;
		}//if( lpData == null )
		//						!abnormal start check

		m_lpLoadTarget = lpData;

		//						PopupNew
		PopupControl.Instance.BasePopup2();
		// The data-loss warning popup is expected to call back StartLaod to proceed or StopLoad to
		// cancel.
		BasePopup.Instance.SetInfo(BasePopup.TYPE.WARING_DATA_LOSE);
		//						!PopupNew
	}//MsgDownload()

	/// <summary>
	/// Applies the chosen backup if one is pending, then closes the popup either way.
	/// </summary>
	public void StartLaod () {
		if( m_lpLoadTarget != null ) {
			DataManager.Instance.BackupGlobalData( m_lpLoadTarget );
		}//if( m_lpLoadTarget != null )

		PopupControl.Instance.PopupDestroy();
	}//StartLaod()

	public void StopLoad () {
		m_lpLoadTarget = null;
	}//StopLoad()
	//!						MsgDownload
}
