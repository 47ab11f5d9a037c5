/*
 * Invite list view. RunList shows a loading message and requests page 1 in mode 2. The reply is
 * filtered by that same mode, bound as INVITE items, and reported to the notify target with page
 * info. Choosing an item asks the notify target to confirm, and OnConfirmResult then sends the
 * invite; with no target, the invite is sent directly. Failed replies are retried up to
 * WebServerInfo.iRetryLimit with the counter that list and invite requests share.
 */
using UnityEngine;

public class FriendsListViewInvite : FriendsListView
{
    public override void RunList()
    {
		if (m_lpControlData == null)
			return;
		
		if (m_lpControlData.lpListParent)
		{
			m_lpControlData.lpListParent.SetActive(false);
		}

        if (mNortifyTarget)
		{
			mNortifyTarget.SendMessage("MsgChangeMessage", "목록을 받아오고 있습니다.\n잠시만 기다려 주십시요.");
		}

       RequestList(1);
    }

	protected override void RequestList(int iPage)
    {
        base.RequestList(iPage);
		// The 2 sent here and the 2 passed to ParseWebData are kept equal, since the parser
		// discards entries whose eAppRegister differs.
		NetworkManager.Instance.RequestKakaoFriendsList(2, m_iRequestPage, 0, 0, OnRecievFriendsList);
    }

    /// <summary>
    /// A null parse shows a failure text, keeps the old list and page info, and is not retried.
    /// </summary>
    void OnRecievFriendsList(WEBRESULT pResult)
    {
        if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
        {
			ParsingResult rParse = ParseWebData(2, pResult);

            if (rParse == null)
            {
                if (mNortifyTarget)
                {
                    mNortifyTarget.SendMessage("MsgChangeMessage", "[FF0000]친구목록요청에 실패했습니다.\n잠시후 다시 시도해 주세요.[-]");
                }
                return;
            }

			//친구 목록을 생성한다.
			int iCount = rParse.iTotalCount > 0 ? GenerateList(rParse.lpaFreindsList, FriendsListItem.MODE.INVITE) : 0;

            // A zero count picks its text by page: page 1 gets the nothing-to-invite text, later
            // pages the no-more text. A non-zero count clears the message.
            if (iCount > 0) 
            {
                if (mNortifyTarget)
                {
                    mNortifyTarget.SendMessage("MsgChangeMessage", string.Empty);
                }
            }
            else
            {
                if (mNortifyTarget)
                {
                    mNortifyTarget.SendMessage("MsgChangeMessage", (m_iRequestPage == 1) ? "초대할 수 있는 친구가 없습니다." : "더 이상 해당하는 친구가 없습니다.");
                }
            }

			m_rPageInfo.iCurrent = m_iRequestPage;
			m_rPageInfo.iTotal = rParse.iTotalPage;

			if ( mNortifyTarget )
			{
				mNortifyTarget.SendMessage("MsgChangePage", m_rPageInfo);
			}
            m_iRetryCount = 0;
        }
        else
        {
            // Update, blocked-account and account or token errors go to GameSceneHelper without a
            // retry. Any other code resends the same page.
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
                    // Pre-increment: with a limit of 3, failures 1-3 resend, and the fourth clears
                    // the list and posts 0/0 paging, so PrevPage and NextPage then do nothing.
                    if ((++m_iRetryCount) > WebServerInfo.iRetryLimit)
                    {
		                ClearList();

						if ( mNortifyTarget )
						{
							mNortifyTarget.SendMessage("MsgChangeMessage", LocaleManager.Instance.Text(75));
						}
						m_rPageInfo.iCurrent = 0;
						m_rPageInfo.iTotal = 0;
						if ( mNortifyTarget )
						{
							mNortifyTarget.SendMessage("MsgChangePage", m_rPageInfo);
						}
                    }
                    else
                    {
                        RequestList(m_iRequestPage);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Ignores items that are not in INVITE mode or have no friend data. With a notify target it
    /// only asks for confirmation.
    /// </summary>
    void MsgAction(FriendsListItem pSender)
    {
		if (pSender.eMode != FriendsListItem.MODE.INVITE)
            return;

		if (pSender.rData == null) return;
		if (pSender.rData.lpKakaoData == null) return;

		if ( mNortifyTarget )
		{
			CONFIRMREQUESTPARAM rParam = new CONFIRMREQUESTPARAM();
			rParam.lRequestID = KakaoFriendsData.FindUserID(pSender.rData.lpKakaoData.strUUID);
			rParam.strMessage = string.Format("[07DEFD]{0}[-]님을 초대합니다.", pSender.rData.lpKakaoData.strNicName);
			rParam.strWarning = "카카오톡으로 메세지를 보냅니다.";
			rParam.strMsgTitle = "초대하기";
			mNortifyTarget.SendMessage("MsgActionConfirm", rParam);
		}
        else
		{
			RequestInvite(pSender.rData.lpKakaoData.strUUID, InviteKakaoFriendResultProc);
		}
		return;
    }

	/// <summary>
	/// A success code is still checked against DATA.RESULT. If that is false, the server's ERROR
	/// text is shown when present, otherwise a default text. Exceptions are logged and handled as a
	/// disconnect.
	/// </summary>
	private void InviteKakaoFriendResultProc(WEBRESULT pResult)
    {
        if( pResult.eResult == WEBRESULT.CODE.SUCCESS )
        {
			try
			{
				JSONObject jsonData = pResult.lpJson["DATA"];

				if ( jsonData.GetBoolValue("RESULT") )
				{
					if ( mNortifyTarget )
					{
						// The friend is looked up by the stored UUID among pooled items only; with
						// no match, no success message is sent.
						FriendsData lpMember = FindKakaoFriends(m_strRequestTarget);
						if ( lpMember != null )
							mNortifyTarget.SendMessage("MsgActionResult", new ACTIONRESULTPARAM(true, FriendsListItem.MODE.INVITE, string.Format("{0}님에게 초대장을 보냈습니다.", lpMember.strNick), "초대하기"));
					}
				}
				else
				{
					if ( mNortifyTarget )
					{
						string strMessage = jsonData.HasField("ERROR") ? jsonData["ERROR"].str : "초대하는 중에 문제가 생겨\n 초대하지 못했습니다.";
						mNortifyTarget.SendMessage("MsgActionResult", new ACTIONRESULTPARAM(false, FriendsListItem.MODE.INVITE, strMessage, "초대하기"));
					}
				}

				m_iRetryCount = 0;
			}
			catch (System.Exception e)
			{
				Debug.LogErrorFormat("<Color=red>{0}</Color>", e.Message);
				m_iRetryCount = 0;
                GameSceneHelper.OnWebDisconnect(true);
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
                    // Past the limit this reports a disconnect instead of clearing the list;
                    // otherwise it resends to m_strRequestTarget.
                    if (++m_iRetryCount > WebServerInfo.iRetryLimit)
                    {
                        GameSceneHelper.OnWebDisconnect(true);
                    }
                    else
                    {
						RequestInvite(m_strRequestTarget, InviteKakaoFriendResultProc);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Only an OK result sends. An lNortifyID that maps to a null or empty UUID sends nothing.
    /// </summary>
    public override void OnConfirmResult(ConfirmDlg.CONFIRMRESULT pResult)
    {
        if (pResult.eResult == ConfirmDlg.CONFIRM.OK)
        {
			string strUUID = KakaoFriendsData.FindUUID(pResult.lNortifyID);
			if ( !string.IsNullOrEmpty(strUUID) )
			{
				RequestInvite(strUUID, InviteKakaoFriendResultProc);
			}
        }
    }
}
