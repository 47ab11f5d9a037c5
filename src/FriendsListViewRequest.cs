/*
 * Present list view, following the invite view's flow but with mode 1 and REQUEST items. Choosing
 * an item confirms through the notify target, or sends the present directly without one.
 * PresentKakaoFriendResultProc builds the result text and adds one line per positive reward amount
 * in the reply's ATTACH data. List and present retries share m_iRetryCount, which each handled
 * reply resets.
 */
using UnityEngine;

public class FriendsListViewRequest : FriendsListView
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

		// The reply to this first page arrives in OnRecievFriendsList.
		RequestList(1);
    }

	protected override void RequestList(int iPage)
    {
        base.RequestList(iPage);
		// Mode 1 is both the request value and the eAppRegister filter passed to ParseWebData; the
		// two are kept equal.
		NetworkManager.Instance.RequestKakaoFriendsList(1, m_iRequestPage, 0, 0, OnRecievFriendsList);
    }

    void OnRecievFriendsList(WEBRESULT pResult)
    {
        if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
        {
			ParsingResult rParse = ParseWebData(1, pResult);

            if (rParse == null)
            {
                if (mNortifyTarget)
                {
                    mNortifyTarget.SendMessage("MsgChangeMessage", "[FF0000]친구목록요청에 실패했습니다.\n잠시후 다시 시도해 주세요.[-]");
                }
                return;
            }

			//친구 목록을 생성한다.
			int iCount = rParse.iTotalCount > 0 ? GenerateList(rParse.lpaFreindsList, FriendsListItem.MODE.REQUEST) : 0;

            // iCount counts bound items, not COUNT. If every entry fails the mode filter, iCount
            // is 0 and the empty text shows even though COUNT is positive.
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
                    mNortifyTarget.SendMessage("MsgChangeMessage", (m_iRequestPage == 1) ? "용사방송을 하는 친구가 없습니다." : "더 이상 해당하는 친구가 없습니다.");
                }
            }

			// iTotal is the server's TOTAL_PAGE; these values bound PrevPage and NextPage.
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
                    // With a limit of 2, failures 1 and 2 resend m_iRequestPage, and failure 3
                    // hides the list, shows the locale error text and posts 0/0 paging.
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
    /// Handles REQUEST-mode items only. The dialog names the friend by nickname, and the present is
    /// sent after confirmation, or at once without a notify target.
    /// </summary>
    void MsgAction(FriendsListItem pSender)
    {
		if (pSender.eMode != FriendsListItem.MODE.REQUEST)
            return;

		if (pSender.rData == null) return;
		if (pSender.rData.lpKakaoData == null) return;

		if ( mNortifyTarget )
		{
			CONFIRMREQUESTPARAM rParam = new CONFIRMREQUESTPARAM();
			rParam.lRequestID = KakaoFriendsData.FindUserID(pSender.rData.lpKakaoData.strUUID);
			rParam.strMessage = string.Format("[07DEFD]{0}[-]님에게 선물을 보냅니다.", pSender.rData.lpKakaoData.strNicName);
			rParam.strWarning = "카카오톡으로 메세지를 보냅니다.";
			rParam.strMsgTitle = "선물보내기";
			mNortifyTarget.SendMessage("MsgActionConfirm", rParam);
		}
        else
		{
			RequestPresent(pSender.rData.lpKakaoData.strUUID, PresentKakaoFriendResultProc);
		}
		return;
    }

	/// <summary>
	/// As in the invite handler, DATA.RESULT decides success, a default text stands in for a
	/// missing ERROR, and exceptions count as a disconnect.
	/// </summary>
	private void PresentKakaoFriendResultProc(WEBRESULT pResult)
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
						System.Text.StringBuilder strmsg = new System.Text.StringBuilder();
						strmsg.AppendFormat("선물을 보냈습니다.");

						// Rewards are listed only when ATTACH exists and
						// GameAttach.CheckAmountChange accepts the parsed amounts. A blank line
						// then follows the header.
						if (jsonData.HasField("ATTACH"))
						{
							decimal[] decList = WebServerInfo.ParsingAttach(jsonData["ATTACH"]);
							if (GameAttach.CheckAmountChange(decList))
							{
								strmsg.Append("\n");
								// The index is cast to GAMEATTACH to pick the format, so entry i
								// uses type i's format, and zero or negative amounts are skipped.
								// Amounts {0, 5} add one line showing 5 in type 1's format.
								for (int iCount = 0; iCount < decList.Length; ++iCount)
								{
									if (decList[iCount] > 0)
									{
										strmsg.Append("\n");
										strmsg.AppendFormat( GameAttach.CountForm((GAMEATTACH)iCount), decList[iCount]);
									}
								}
							}
						}

						mNortifyTarget.SendMessage("MsgActionResult", new ACTIONRESULTPARAM(true, FriendsListItem.MODE.INVITE, strmsg.ToString(), "선물하기"));
					}
				}
				else
				{
					if ( mNortifyTarget )
					{
						string strMessage = jsonData.HasField("ERROR") ? jsonData["ERROR"].str : "선물을 보내는 중에 문제가 생겨\n 보내지 못했습니다.";
						mNortifyTarget.SendMessage("MsgActionResult", new ACTIONRESULTPARAM(false, FriendsListItem.MODE.INVITE, strMessage, "선물하기"));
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
                    // Past the limit this reports a disconnect; otherwise it resends the present
                    // to the stored target.
                    if (++m_iRetryCount > WebServerInfo.iRetryLimit)
                    {
                        GameSceneHelper.OnWebDisconnect(true);
                    }
                    else
                    {
						RequestPresent(m_strRequestTarget, PresentKakaoFriendResultProc);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// An OK result maps lNortifyID back to a UUID and sends the present. Any other result, or an
    /// ID with no UUID, sends nothing.
    /// </summary>
    public override void OnConfirmResult(ConfirmDlg.CONFIRMRESULT pResult)
    {
        if (pResult.eResult == ConfirmDlg.CONFIRM.OK)
        {
			string strUUID = KakaoFriendsData.FindUUID(pResult.lNortifyID);
			if ( !string.IsNullOrEmpty(strUUID) )
			{
				RequestPresent(strUUID, PresentKakaoFriendResultProc);
			}
        }
    }
}
