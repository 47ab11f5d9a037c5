/*
 * Base MonoBehaviour for a paged friend list. Subclasses fetch a page, turn the web reply into a
 * ParsingResult with ParseWebData, and hand its friends to GenerateList. GenerateList binds them
 * onto a reusable pool of FriendsListItem objects held in the shared control data. Subclasses
 * report progress, paging and action results to a notify GameObject through Unity SendMessage.
 * Init must run first, because the list helpers return early or fail while the control data is
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendsListView : MonoBehaviour
{
#region INNER_TYPE_FRIENDSLIST
	/// <summary>
	/// One parsed page. lpaFreindsList keeps only entries whose registration value matched the
	/// requested mode. bRegistered is set only by ParseKakaoJson, and only when SUCCESS is true.
	/// </summary>
	public class ParsingResult
	{
		public bool bRegistered;
		public int iTotalCount;
		public int iTotalPage;
		public List<FriendsData> lpaFreindsList;
	};
#endregion

    //BEGIN::SerializeField
    [SerializeField] protected GameObject m_lpNortifyTarget = null;

    //BEGIN::protected
	protected static int s_iNumPerPage = 50;

	protected int					m_iRequestPage;
	/// <summary>
	/// Consecutive failed attempts, compared with WebServerInfo.iRetryLimit by subclasses. One
	/// view's list requests and action requests share this counter, and every handled reply resets
	/// it.
	/// </summary>
	protected int					m_iRetryCount;
	/// <summary>
	/// UUID of the last invite or present target, so a retry resends to the same friend and the
	/// result handler can find them.
	/// </summary>
	protected string				m_strRequestTarget;
	protected FriendsListViewControlData m_lpControlData;
    protected PAGEINFO              m_rPageInfo;

    public GameObject mNortifyTarget
    {
        set{ m_lpNortifyTarget = value; }
        get{ return m_lpNortifyTarget; }
    }

    public FriendsListView()
    {
        m_strRequestTarget = string.Empty;
        m_rPageInfo = new PAGEINFO(0, 0);
    }

    /// <summary>
    /// The ref parameter is only read, so the view keeps the caller's object. Omitting
    /// lpNortifyTarget replaces any target assigned in the Inspector with null.
    /// </summary>
    public virtual void Init(ref FriendsListViewControlData rControlData, GameObject lpNortifyTarget = null)
    {
        m_lpControlData = rControlData;
        m_lpNortifyTarget = lpNortifyTarget;
    }

    public virtual void RunList()
    {
        if ( m_lpControlData.lpListParent )
        {
            m_lpControlData.lpListParent.SetActive(false);
        }
    }

    /// <summary>
    /// Any non-success code, or any exception while reading DATA, COUNT, TOTAL_PAGE or LIST, yields
    /// null, which callers treat as a failed request. A zero COUNT returns an empty list without
    /// reading LIST. Entries whose eAppRegister, cast to int, differs from iRequestMode are
    /// dropped, so the list can be shorter than COUNT.
    /// </summary>
    protected ParsingResult ParseWebData(int iRequestMode, WEBRESULT rResult)
    {
        ParsingResult rParseResult = null;   
        try
        {
            if( rResult.eResult == WEBRESULT.CODE.SUCCESS )
            {
                rParseResult = new ParsingResult();

                JSONObject jsonData = rResult.lpJson["DATA"];


				rParseResult.iTotalCount = (int)jsonData.GetNumberValue("COUNT");
				rParseResult.iTotalPage = (int)jsonData.GetNumberValue("TOTAL_PAGE");
				rParseResult.lpaFreindsList = new List<FriendsData>();

				if(rParseResult.iTotalCount == 0)
				{
					return rParseResult;
				}

				KakaoFriendsData rKakaoData;
				FriendsData lpMember;


                List<JSONObject> lpJsonList = jsonData["LIST"].list;
                for (int i = 0;i < lpJsonList.Count;++i)
				{
					rKakaoData = new KakaoFriendsData(lpJsonList[i]);
					if ((int)rKakaoData.eAppRegister != iRequestMode) continue;
					lpMember = new FriendsData(rKakaoData);
					rParseResult.lpaFreindsList.Add(lpMember);
				}
            }
        }
        catch
        {
            rParseResult = null;
        }
        return rParseResult;
    }

	protected ParsingResult ParseKakaoJson(int iRequestMode, string strJsonData)
    {
		ParsingResult rParseResult = null;
        try
        {
			rParseResult = new ParsingResult();
			JSONObject jsonData = new JSONObject(strJsonData);
            // When SUCCESS is false, bRegistered stays false, but the counts and the FRIENDS list
            // are still parsed.
            if ( jsonData["SUCCESS"].b)
            {
                rParseResult.bRegistered = jsonData["REGISTERD"].b;
            }

			rParseResult.iTotalCount = (int)jsonData.GetNumberValue("TOTAL");
			// Ceiling division. TOTAL 120 gives 120 / 50 = 2 with 20 left over, so 3 pages. TOTAL
			// 100 gives exactly 2 pages, and TOTAL 0 gives 0.
			rParseResult.iTotalPage = rParseResult.iTotalCount / s_iNumPerPage;
			if ((rParseResult.iTotalCount - (rParseResult.iTotalPage * s_iNumPerPage)) > 0) 
                ++rParseResult.iTotalPage;
            rParseResult.lpaFreindsList = new List<FriendsData>();

			KakaoFriendsData rKakaoData;
			FriendsData lpMember;

            List<JSONObject> lpJsonList = jsonData["FRIENDS"].list;
            for (int i = 0;i < lpJsonList.Count;++i)
			{
                rKakaoData = new KakaoFriendsData(lpJsonList[i]);
				if ( (int)rKakaoData.eAppRegister != iRequestMode) continue;
                lpMember = new FriendsData(rKakaoData);
                rParseResult.lpaFreindsList.Add(lpMember);
            }
        }
        catch
        {
            rParseResult = null;
        }
        return rParseResult;
    }

	/// <summary>
	/// Returns how many friends were bound, or 0 without touching the UI when the list, control
	/// data, parent, prefab or pool is missing. Items are reused by index, and new ones are added
	/// only when the list outgrows the pool. A pool of 3 with 5 friends reuses items 0-2 and
	/// creates 2; a pool of 8 with 6 friends reuses 0-5 and hides 6-7.
	/// </summary>
	protected int GenerateList(List<FriendsData> lpaFriendsList, FriendsListItem.MODE eItemMode)
    {
		int iBindCount = 0;

		if (lpaFriendsList == null) return iBindCount;
		if (m_lpControlData == null) return iBindCount;
		if (!m_lpControlData.lpListParent) return iBindCount;
		if (!m_lpControlData.lpItemPrefab ) return iBindCount;
		if (m_lpControlData.lpaItemList == null) return iBindCount;


		m_lpControlData.lpListParent.SetActive(true);

		FriendsListItem lpItem;
		FriendsData rMember;
		bool bStretch = false;

		int iCount = 0;
        for (int i = 0;i < lpaFriendsList.Count; ++i)
		{
			rMember = lpaFriendsList[i];

			if (iCount < m_lpControlData.lpaItemList.Count)
			{
				lpItem = m_lpControlData.lpaItemList[iCount];
			}
			else
			{
                GameObject lpMemberItem = NGUITools.AddChild(m_lpControlData.lpListParent, m_lpControlData.lpItemPrefab);
				if (lpMemberItem)
				{
					lpItem = lpMemberItem.GetComponent<FriendsListItem>();
					if (lpItem)
					{
						m_lpControlData.lpaItemList.Add(lpItem);
						bStretch = true;
					}
				}
			}

			lpItem = m_lpControlData.lpaItemList[iCount];
			lpItem.gameObject.SetActive(true);
			lpItem.mNortifyTarget = this.gameObject;
			lpItem.InitData(eItemMode, rMember);
			++iCount;
		}

		// Only newly added children need the grid repositioned and the panel refreshed. Pure reuse
		// keeps the existing layout.
		if (bStretch)
		{
			UIGrid lpGrid = m_lpControlData.lpListParent.GetComponent<UIGrid> ();
			UIPanel lpPanel = m_lpControlData.lpListParent.GetComponent<UIPanel> ();
			lpGrid.Reposition ();
			lpPanel.Refresh ();
		}

        // Sends any spring animation to the origin and resets the scroll view, so a new page
        // starts from the reset position.
        SpringPanel rSpring = m_lpControlData.lpListParent.GetComponent<SpringPanel>();
        if (rSpring != null)
        {
            rSpring.enabled = true;
            rSpring.target = new Vector3(0, 0, 0);
        }

        m_lpControlData.lpListParent.GetComponent<UIScrollView>().ResetPosition();

		iBindCount = iCount;

        for (; iCount < m_lpControlData.lpaItemList.Count; ++iCount)
        {
			if (m_lpControlData.lpaItemList[iCount] == null)
				continue;

			m_lpControlData.lpaItemList[iCount].gameObject.SetActive(false);
        }

        // Dragging through items is turned on only when more than five were bound. With five or
        // fewer, every pooled item's drag component is disabled.
        for (int i = 0;i < m_lpControlData.lpaItemList.Count; ++i)
        {
			if (m_lpControlData.lpaItemList[i] == null)
				continue;

            m_lpControlData.lpaItemList[i].GetComponent<UIDragScrollView>().enabled = iBindCount > 5;
        }

		return iBindCount;
    }

	/// <summary>
	/// Deactivates pooled items without destroying them, so the next GenerateList reuses them. The
	/// list parent is left as it was.
	/// </summary>
	protected void ClearList()
    {
		if (m_lpControlData == null) return;
        if (m_lpControlData.lpaItemList == null) return;

		for (int i = 0; i < m_lpControlData.lpaItemList.Count; ++i)
		{
			if (m_lpControlData.lpaItemList[i] == null)
				continue;

			m_lpControlData.lpaItemList[i].gameObject.SetActive(false);
		}
    }

    /// <summary>
    /// Returns the first pooled item's data whose strUserID compares equal to strGUID. Inactive
    /// items are searched too, and friends never bound to an item are not found.
    /// </summary>
    protected FriendsData FindFriends(string strGUID)
    {
		if (string.IsNullOrEmpty(strGUID)) return null;
		if (m_lpControlData == null) return null;
		if (m_lpControlData.lpaItemList == null) return null;

		for (int i = 0; i < m_lpControlData.lpaItemList.Count; ++i)
		{
			if (m_lpControlData.lpaItemList[i] == null)
				continue;

			if (m_lpControlData.lpaItemList[i].rData == null)
				continue;

            if (strGUID.CompareTo(m_lpControlData.lpaItemList[i].rData.strUserID) == 0)
            {
                return m_lpControlData.lpaItemList[i].rData;
            }
		}
        return null;
    }

    protected FriendsData FindKakaoFriends(string strKakaoUUID)
    {
		if (string.IsNullOrEmpty(strKakaoUUID)) return null;
		if (m_lpControlData == null) return null;
		if (m_lpControlData.lpaItemList == null) return null;

		for (int i = 0; i < m_lpControlData.lpaItemList.Count; ++i)
		{
			if (m_lpControlData.lpaItemList[i] == null)
				continue;

			if (m_lpControlData.lpaItemList[i].rData == null)
				continue;

			if (m_lpControlData.lpaItemList[i].rData.lpKakaoData == null)
				continue;

			if (strKakaoUUID.CompareTo(m_lpControlData.lpaItemList[i].rData.lpKakaoData.strUUID) == 0)
			{
				return m_lpControlData.lpaItemList[i].rData;
			}
		}
        return null;
    }

    /// <summary>
    /// Overrides call this before sending, so m_iRequestPage holds the page their reply handler
    /// reports and retries.
    /// </summary>
    protected virtual void RequestList(int iPage)
    {
        m_iRequestPage = iPage;
    }

	/// <summary>
	/// 초대 메세지 전송.
	/// </summary>
	/// <param name="strUUID">초대할 친구의 키</param>
	/// <param name="lpResultProc">결과 처리</param>
	protected virtual void RequestInvite(string strUUID, System.Action<WEBRESULT> lpResultProc)
	{
		m_strRequestTarget = strUUID;

		NetworkManager.Instance.InviteKakaoFriend(m_strRequestTarget, lpResultProc);
	}

	/// <summary>
	/// 선물 처리.
	/// </summary>
	/// <param name="strUUID">선물을 보낼 친구의 키</param>
	/// <param name="lpResultProc">결과 처리</param>
	protected virtual void RequestPresent(string strUUID, System.Action<WEBRESULT> lpResultProc)
	{
		m_strRequestTarget = strUUID;
		NetworkManager.Instance.PresentKakaoFriend(m_strRequestTarget, lpResultProc);
	}

    public void PrevPage()
    {
        if (m_rPageInfo.iCurrent > 1)
        {
            RequestList(m_rPageInfo.iCurrent-1);
        }  
    }

    /// <summary>
    /// With current 2 of total 3, page 3 is requested. With 3 of 3, or 0 of 0 after a failed load,
    /// nothing is requested. The shown page changes only when the reply updates m_rPageInfo.
    /// </summary>
    public void NextPage()
    {
        if (m_rPageInfo.iCurrent < m_rPageInfo.iTotal)
        {
            RequestList(m_rPageInfo.iCurrent+1);
        }  
    }

    public virtual void OnConfirmResult(ConfirmDlg.CONFIRMRESULT pResult)
	{
	}

#region INNER_TYPE_MODE
	/// <summary>
	/// Payload for MsgActionConfirm. Subclasses fill lRequestID from KakaoFriendsData.FindUserID,
	/// and OnConfirmResult maps the dialog's lNortifyID back with FindUUID.
	/// </summary>
	public struct CONFIRMREQUESTPARAM
	{
		public long lRequestID;
		public FriendsListItem.MODE eMode;
		public string strMessage;
		public string strMsgTitle;
		public string strWarning;

		public CONFIRMREQUESTPARAM(long lRequestIDPrm = 0, FriendsListItem.MODE eModePrm = FriendsListItem.MODE.NONE,
			string strMessagePrm = null, string strMsgTitlePrm = null, string strWarningPrm = null) 
        {
            this.lRequestID = lRequestIDPrm;
			this.eMode = eModePrm;
            this.strMessage = strMessagePrm;
            this.strMsgTitle = strMsgTitlePrm;
            this.strWarning = strWarningPrm;
        }
	}

	/// <summary>
	/// Payload for MsgActionResult: success flag, item mode, and the text and title to show.
	/// </summary>
	public struct ACTIONRESULTPARAM
	{
		public bool bSuccess;
		public FriendsListItem.MODE eMode;
		public string strMessage;
		public string strMsgTitle;

		public ACTIONRESULTPARAM(bool bSuccessPrm = false, FriendsListItem.MODE eModePrm = FriendsListItem.MODE.NONE,
			string strMessagePrm = null, string strMsgTitlePrm = null) 
        {
            this.bSuccess = bSuccessPrm;
			this.eMode = eModePrm;
            this.strMessage = strMessagePrm;
			this.strMsgTitle = strMsgTitlePrm;
        }
	}
	#endregion
}
