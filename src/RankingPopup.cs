/*
 * Ranking popup with four category tabs and two period buttons. The tab and period together give a
 * numeric category that is passed to NetworkManager.RequestRankingList. The reply's command string
 * carries that category back and picks which JSON field holds the score. OnReceiveList parses the
 * reply into RankingData rows, fills a reusable pool of RankingItem rows under m_lpListParent and
 * resets the scroll view. Otherwise it shows a message, handles account and update errors, or
 * retries other failures up to WebServerInfo.iRetryLimit.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// <para> [ 글로벌 랭킹 시스템 ] </para>
/// <para> 팝업 스크립트. </para>
/// </summary>
public class RankingPopup : MonoBehaviour {

	//===============================================================
	// Static members.
	//===============================================================
	public enum TAB{ FLOOR = 0, LEVEL, CLASS, SEASON, NUM = 4 };
	public enum PERIOD{ ALLTIME = 0, WEEKLY, NUM = 2 }
	static RankingPopup _Instance = null;
	public static RankingPopup Instance { get { if( _Instance ==null ) _Instance = FindObjectOfType(typeof(RankingPopup)) as RankingPopup; return _Instance; } }
	/// <summary>
	/// Categories run from 1 to 8: ALLTIME gives 1 to 4 and WEEKLY gives 5 to 8. For example,
	/// WEEKLY with CLASS gives 4*1+2+1 = 7.
	/// </summary>
	static int GetCategory( TAB eTab, PERIOD ePeriod ) { return 4*(int)ePeriod + (int)eTab + 1; }
	static int GetCategory( string strWebCmd )
	{
		// Reads the category back from a command such as "R7" as 7, with a case-insensitive first
		// letter; null, empty, another prefix, a bare "R" or a non-numeric remainder all give 0.
		if( !string.IsNullOrEmpty( strWebCmd ) )
		{
			if( strWebCmd.ToUpper()[0].Equals( 'R' ) )
			{
				string strCategory = strWebCmd.Remove( 0, 1 );
				int iCategory = 0;
				if( !string.IsNullOrEmpty( strCategory ) &&
				    int.TryParse( strCategory, out iCategory ) )
				{
					return iCategory;
				}
			}
		}
		return 0;
	}

	static string GetValueKey( int iCategory )
	{
		// Category 0 or below has no key. The modulo folds the weekly range onto the same keys:
		// category 5 gives (5-1)%4 = 0, which is MAX_FLOOR, and category 7 gives CLASS.
		if( iCategory<=0 )
		{
			return string.Empty;
		}
		const string DEFINE_VALUE_KEYS = "MAX_FLOOR\tMAX_LEVEL\tCLASS\tSEASON";
		string[] eKeys = DEFINE_VALUE_KEYS.Split( new char[]{ '\t' } );
		if( eKeys.Length!=4 )
		{
			Debug.LogError( "<Color=red>Not match ranking value key size!!!</Color>" );
		}
		return eKeys[(iCategory-1)%eKeys.Length];
	}

	//===============================================================
	// Private members.
	//===============================================================
	[SerializeField] private UnityEngine.Object m_lpItemPrefab = null;
	/// <summary>
	/// Tab and period buttons are initialised with their array index as their code, so element
	/// order must match the TAB and PERIOD values.
	/// </summary>
	[SerializeField] private UITabButton[] m_alpTabBtn = new UITabButton[(int)TAB.NUM];
	[SerializeField] private UITabButton[] m_alpPeriodBtn = new UITabButton[(int)PERIOD.NUM];
	[SerializeField] private GameObject m_lpListParent = null;
	[SerializeField] private GameObject m_lpCloseBtn = null;
	[SerializeField] private UILabel m_lpMessage = null;

	private TAB m_eCurrentTab = TAB.FLOOR;
	private PERIOD m_eCurrentPeriod	= PERIOD.ALLTIME;
	/// <summary>
	/// Pool of row views reused across requests; a slot stays null until MakeList fills it.
	/// </summary>
	private List<RankingItem> m_alpItem = new List<RankingItem>();
	/// <summary>
	/// Incremented on each failed request that reaches the default case; nothing in this class sets
	/// it back to zero.
	/// </summary>
	private int m_iRetryCount = 0;

	void Awake()
	{
		// Without an assigned parent, rows are created under this popup's own object.
		if( !this.m_lpListParent )
		{
			this.m_lpListParent = this.gameObject;
		}
	}

	void OnEnable()
	{
	}

	// Use this for initialization
	void Start()
	{
		// The list stays hidden behind the loading text until MakeList receives at least one row.
		if( this.m_lpListParent )
		{
			this.m_lpListParent.SetActive( false );
		}
		if( this.m_lpMessage )
		{
			this.m_lpMessage.gameObject.SetActive( true );
			this.m_lpMessage.text = LocaleManager.Instance.Text( 74 );
		}
		if( this.m_lpCloseBtn )
		{
			UIEventListener.Get( this.m_lpCloseBtn ).onClick = OnExitClick;
		}
		for( int iCount=0; iCount<this.m_alpTabBtn.Length; iCount++ )
		{
			if( this.m_alpTabBtn[iCount] )
			{
				this.m_alpTabBtn[iCount].Init( iCount, OnTabClick );
				this.m_alpTabBtn[iCount].OnChangeSelect( (int)m_eCurrentTab );
			}
		}
		for( int iCount=0; iCount<this.m_alpPeriodBtn.Length; iCount++ )
		{
			if( this.m_alpPeriodBtn[iCount] )
			{
				this.m_alpPeriodBtn[iCount].Init( iCount, OnPeriodClick );
				this.m_alpPeriodBtn[iCount].OnChangeSelect( (int)m_eCurrentPeriod );
			}
		}
		// The first request uses the initial FLOOR and ALLTIME selection, which is category 1.
		NetworkManager.Instance.RequestRankingList( GetCategory( this.m_eCurrentTab, this.m_eCurrentPeriod ), OnReceiveList );
	}

	void OnClose()
	{
		if (_Instance == this)
			_Instance = null;
	}

	void MsgClose() { OnClose(); }
	private void OnExitClick( GameObject obj )
	{
		SoundManagerSc.EffectPlaySound( obj, SoundManagerSc.SoundType.BUTTON );
		PopupControl.Instance.PopupDestroy();
	}

	private void ApplyPeriodUI()
	{
		for( int iCount=0; iCount<this.m_alpPeriodBtn.Length; iCount++ )
		{
			if( this.m_alpPeriodBtn[iCount] )
			{
				this.m_alpPeriodBtn[iCount].OnChangeSelect( (int)this.m_eCurrentPeriod );
			}
		}
	}

	private void ApplyTabUI()
	{
		for( int iCount=0; iCount<this.m_alpTabBtn.Length; iCount++ )
		{
			if( this.m_alpTabBtn[iCount] )
			{
				this.m_alpTabBtn[iCount].OnChangeSelect( (int)this.m_eCurrentTab );
			}
		}
	}

	private void OnPeriodClick( int iCode )
	{
		// Choosing the current period again does nothing; otherwise the rows are hidden before the
		// new request so old entries don't stay on screen.
		if( this.m_eCurrentPeriod!=(PERIOD)iCode )
		{
			this.m_eCurrentPeriod = (PERIOD)iCode;
			ApplyPeriodUI();
			ClearList();
			if( this.m_lpMessage )
			{
				this.m_lpMessage.gameObject.SetActive( true );
				this.m_lpMessage.text = LocaleManager.Instance.Text( 74 );
			}
			NetworkManager.Instance.RequestRankingList( GetCategory( this.m_eCurrentTab, this.m_eCurrentPeriod ), OnReceiveList );
		}
	}

	private void OnTabClick( int iCode )
	{
		// Choosing the current tab again does nothing; otherwise the rows are hidden and the
		// loading text is shown before the request.
		if( this.m_eCurrentTab!=(TAB)iCode )
		{
			this.m_eCurrentTab = (TAB)iCode;
			ApplyTabUI();
			ClearList();
			if( this.m_lpMessage )
			{
				this.m_lpMessage.gameObject.SetActive( true );
				this.m_lpMessage.text = LocaleManager.Instance.Text( 74 );
			}

			NetworkManager.Instance.RequestRankingList( GetCategory( this.m_eCurrentTab, this.m_eCurrentPeriod ), OnReceiveList );
		}
	}
	
	protected void OnReceiveList( WEBRESULT pResult )
	{
		if( pResult.eResult == WEBRESULT.CODE.SUCCESS )
		{
			// The value key comes from the command echoed in the reply, not from the current
			// selection, so each reply reads the score field of the category it was requested for.
			int iRankingListCount = MakeList( ref pResult.lpJson, GetValueKey( GetCategory( pResult.strCmd ) ) );
			if( iRankingListCount>0 )
			{
				this.m_lpMessage.gameObject.SetActive( false );
				for( int iCount=0; iCount<this.m_alpItem.Count; iCount++ )
				{
					if( this.m_alpItem[iCount] )
					{
						// Rows can be dragged to scroll only when more than five are filled.
						this.m_alpItem[iCount].GetComponent<UIDragScrollView>().enabled = (iRankingListCount>5);
					}
				}

				// Points any spring motion at the origin, and ResetPosition then moves the scroll
				// view back to its start.
				if( this.m_lpListParent.GetComponent<SpringPanel>() != null )
				{
					this.m_lpListParent.GetComponent<SpringPanel>().enabled = true;
					this.m_lpListParent.GetComponent<SpringPanel>().target = new Vector3(0,0,0);
				}

				this.m_lpListParent.GetComponent<UIScrollView>().ResetPosition();
			}
			else
			{
				ClearList();
				this.m_lpMessage.text = LocaleManager.Instance.Text( 75 );
			}
		}
		else
		{
			switch (pResult.eResult)
			{
				case WEBRESULT.CODE.NEED_UPDATE:
					GameSceneHelper.OnNeedUpdate(true);
					break;
				
				case WEBRESULT.CODE.BLOCKED_ACCOUNT:
					GameSceneHelper.OnBlockedAccount();
					break;
				
				case WEBRESULT.CODE.WRONG_ACCOUNT:
				case WEBRESULT.CODE.WRONG_TOKEN:
					GameSceneHelper.OnAccountError(true);
					break;

				default:
				{
					// The counter is incremented before the check: with a limit of 3, the fourth
					// failure gives up and shows text 75, while earlier failures request the
					// current selection again.
					if( ++this.m_iRetryCount > WebServerInfo.iRetryLimit )
					{
						ClearList();
						this.m_lpMessage.text = LocaleManager.Instance.Text( 75 );
					}
					else
					{
						NetworkManager.Instance.RequestRankingList( GetCategory( this.m_eCurrentTab, this.m_eCurrentPeriod ), OnReceiveList );
					}
				}
				break;
			}
		}
	}

	private int MakeList( ref JSONObject lpJson, string strValueKey )
	{
		// Returns how many rows were filled; pooled rows beyond that count are emptied and hidden.
		int iFinalCount = 0;
		List<RankingData> aDataList = ParsingListData( lpJson, strValueKey );
		if( aDataList.Count>0 )
		{
			this.m_lpListParent.SetActive(true);
		}

		bool bReposition = false;
		for( int iCount=0; iCount<aDataList.Count; iCount++ )
		{
			RankingData lpData = aDataList[iCount];
			if( lpData==null)
			{
				continue;
			}
			// iFinalCount indexes the pool separately from iCount, so null data entries leave no
			// gaps.
			if( iFinalCount>=this.m_alpItem.Count )
			{
				this.m_alpItem.Add( null );
			}
			// A slot is created only when it is empty. If the prefab is missing or lacks a
			// RankingItem, filling stops early and the count so far is returned.
			if( this.m_alpItem[iFinalCount]==null )
			{
				if( this.m_lpItemPrefab==null )
				{
					break;
				}
				GameObject tmpObj = NGUITools.AddChild( this.m_lpListParent, this.m_lpItemPrefab as GameObject );
				if( !tmpObj )
				{
					break;
				}
				tmpObj.SetActive( true );
				this.m_alpItem[iFinalCount] = tmpObj.GetComponent<RankingItem>();
				if( !this.m_alpItem[iFinalCount] )
				{
					break;
				}
				bReposition = true;
			}
			this.m_alpItem[iFinalCount].InitData( lpData );
			iFinalCount++;
		}
		// Grid layout and panel refresh run only when new rows were added.
		if( bReposition )
		{
			UIGrid pGrid = this.m_lpListParent.GetComponent<UIGrid>();
			UIPanel pPanel = this.m_lpListParent.GetComponent<UIPanel>();
			pGrid.Reposition();
			pPanel.Refresh();
		}

		int iRankingListCount = iFinalCount;
		// Leftover pooled rows from a longer earlier list are cleared through InitData(null),
		// which hides them.
		for( ; iFinalCount<this.m_alpItem.Count; iFinalCount++ )
		{
			if( this.m_alpItem[iFinalCount] )
			{
				this.m_alpItem[iFinalCount].InitData( null );
			}
		}
		return iRankingListCount;
	}

	/// <summary>
	/// Only hides the rows; the pooled objects stay for reuse.
	/// </summary>
	private void ClearList()
	{
		for( int iCount=0; iCount<this.m_alpItem.Count; iCount++ )
		{
			if( this.m_alpItem[iCount]==null )
			{
				continue;
			}
			this.m_alpItem[iCount].gameObject.SetActive( false );
		}
	}

	private List<RankingData> ParsingListData( JSONObject pDataSource, string strValueKey )
	{
		List<RankingData> aResultList = new List<RankingData>();
		try
		{
			// Expects DATA.LIST and DATA.GUID, plus DATA.MINE when the player is not in the list;
			// rows with rank 0 or less are dropped.
			List<JSONObject> aDataSetList = pDataSource["DATA"]["LIST"].list;
			string strMyGUID = pDataSource["DATA"]["GUID"].str;
			bool bMine = false;
			for( int iCount=0; iCount<aDataSetList.Count; iCount++ )
			{
				JSONObject lpData = aDataSetList[iCount];
				
				RankingData lpRankingInfo = new RankingData( lpData, strMyGUID, strValueKey );
				if( lpRankingInfo.iRank>0 )
				{
					aResultList.Add( lpRankingInfo );
				}
				if( lpRankingInfo.bMine )
				{
					bMine = true;
				}
			}
			// The player's own entry is added from MINE only when no list row matched the GUID.
			// All rows are then sorted by rank.
			if( !bMine )
			{
				JSONObject lpData = pDataSource["DATA"]["MINE"];
				
				RankingData lpRankingInfo = new RankingData( lpData, strMyGUID, strValueKey );
				if( lpRankingInfo.iRank>0 )
				{
					aResultList.Add( lpRankingInfo );
				}
			}
			aResultList.Sort( RankingData.SortByRank );
		}
		catch( System.Exception pException )
		{
			Debug.LogError( pException.Message );
			aResultList.Clear();
		}
		return aResultList;
	}

	void MsgInfoView( RankingData lpData )//RankingItem의 MsgSendMessage에서 함수를 가져와서 사용
	{
	}

	void MsgRequestFriend( RankingData lpData )//RankingItem의 MsgSendMessage에서 함수를 가져와서 사용
	{
	}
}
