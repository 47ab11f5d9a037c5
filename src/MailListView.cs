/*
 * Shows one page of mail at a time in a fixed set of list item slots, asking the server for each
 * page through NetworkManager.RequestMailList with OnReceiveList as the callback. m_iNextPage
 * holds the page being requested and becomes m_iCurrentPage only when a successful response
 * arrives, so the page buttons and labels follow what is on screen. The slots and the MailView
 * detail panel get this object as their notify target, and MailView sends MsgRequestReceive and
 * MsgRequestDelete to it by name. Read and delete results arrive as MsgMailRead and MsgMailDelete,
 * and each of them reloads the current page.
 */
using UnityEngine;

public class MailListView : MonoBehaviour
{
	[SerializeField] private GameObject m_lpListParent;
	[SerializeField] private GameObject m_lpCloseBtn;
	[SerializeField] private GameObject m_lpPrevPageBtn;
	[SerializeField] private GameObject m_lpNextPageBtn;
	[SerializeField] private GameObject m_lpAllReceiveBtn;
	[SerializeField] private GameObject m_lpAllDeleteBtn;
	[SerializeField] private UILabel m_lpMessage;
	[SerializeField] private UILabel m_lpMailCount;
	[SerializeField] private UILabel m_lpPageCount;
	/// <summary>
	/// Fixed slot pool: a page never shows more mails than there are slots, and unused slots are
	/// reset with InitData(null).
	/// </summary>
	[SerializeField] private MailListItem[] m_alpItem = new MailListItem[0];
	[SerializeField] private MailView m_lpMailView;
	[SerializeField] private MessageDlg m_lpMesageDlg;

	int m_iCurrentPage;
	/// <summary>
	/// Page number sent with the last list request; a failed request leaves m_iCurrentPage
	/// unchanged and a retry asks for this same page again.
	/// </summary>
	int m_iNextPage;
	/// <summary>
	/// Total page count reported by the server; OnNextClick will not request past it.
	/// </summary>
	int m_iNumPage;
	int m_iNumMail;
	int m_iNumUnreadMail;
	/// <summary>
	/// Counts failures that are not account or update errors; once it exceeds
	/// WebServerInfo.iRetryLimit, retries stop and the list shows the failure text.
	/// </summary>
	int m_iRetryCount;

	private void Awake()
	{
		// Slots and the detail view call back into this object by message name, so they need it as
		// their target before any click can arrive.
		for(int i = 0; i < m_alpItem.Length; ++i)
		{
			if(m_alpItem[i]) 
				m_alpItem[i].mNortifyTarget = gameObject;
		}
		if(m_lpMailView) 
			m_lpMailView.mNortifyTarget = gameObject;
	}

	void OnEnable()
	{
		if(m_lpMailView) m_lpMailView.gameObject.SetActive( false );
		if(m_lpMesageDlg) m_lpMesageDlg.gameObject.SetActive( false );
	}

	// Use this for initialization
	void Start () 
	{
		if(m_lpListParent) 
			m_lpListParent.SetActive( false );
		if(m_lpMessage) 
		{
			m_lpMessage.gameObject.SetActive( true );

			m_lpMessage.text = LocaleManager.Instance.Text(74);	
		}

		// 이전페이지
		UIButtonState.OnOffButton(m_lpPrevPageBtn, false, OnPrevClick);
		// 다음페이지
		UIButtonState.OnOffButton(m_lpNextPageBtn, false, OnNextClick);

		// m_iCurrentPage starts at 0, so the first request is for page 1; both page buttons stay
		// off until the response sets them.
		m_iNextPage = m_iCurrentPage + 1;
		NetworkManager.Instance.RequestMailList (m_iNextPage, 1, OnReceiveList);
	}

	void OnPrevClick(GameObject obj)
	{
		if(m_iCurrentPage > 1) 
		{
			m_iNextPage = m_iCurrentPage - 1;
			NetworkManager.Instance.RequestMailList (m_iNextPage, 1, OnReceiveList);
		}
	}

	void OnNextClick(GameObject obj)
	{
		if(m_iCurrentPage < m_iNumPage) 
		{
			m_iNextPage = m_iCurrentPage + 1;
			NetworkManager.Instance.RequestMailList (m_iNextPage, 1, OnReceiveList);
		}
	}

	void OnAllReceiveClick(GameObject obj)
	{
		DataManager.Instance.RequestMailReceive (0);
	}

	void OnAllDeleteClick(GameObject obj)
	{
		DataManager.Instance.RequestMailDelete (0);
	}

	protected void OnReceiveList(WEBRESULT pResult)
	{
		if (pResult.eResult == WEBRESULT.CODE.SUCCESS) 
		{
			// Totals come from the response before the page is built, so the count labels at the
			// end of the method show server values even when the page is empty.
			m_iNumMail 		= (int)pResult.lpJson["DATA"]["COUNT"].GetNumberValue();
			m_iNumUnreadMail = (int)pResult.lpJson["DATA"]["UNREAD"].GetNumberValue();
			m_iNumPage	 	= (int)pResult.lpJson["DATA"]["PAGE"].GetNumberValue();

			int iCount = MakeList(ref pResult.lpJson);
			if (iCount > 0) 
			{
				m_lpMessage.gameObject.SetActive(false);
				m_lpListParent.SetActive(true);

				for (int i = 0; i < m_alpItem.Length; ++i) 
				{
					// Drag scrolling is switched on only when more than five slots are filled; for
					// example 6 mails make the list draggable and 5 do not.
					if (m_alpItem[i]) m_alpItem[i].GetComponent<UIDragScrollView>().enabled = iCount > 5;
				}

				// The spring target and ResetPosition move the scroll view back to its start, so a
				// new page does not open at the old page's scroll offset.
				SpringPanel lpSpring = gameObject.GetComponent<SpringPanel>();
				if (lpSpring != null) 
				{
					lpSpring.enabled = true;
					lpSpring.target = new Vector3(0f, 0f, 0f);
				}
				m_lpListParent.GetComponent<UIScrollView>().ResetPosition();

				// 전체받기
				UIButtonState.OnOffButton(m_lpAllReceiveBtn, true, OnAllReceiveClick);
				// 전체삭제
				UIButtonState.OnOffButton(m_lpAllDeleteBtn, true, OnAllDeleteClick);

				// メール知らせアタッチ
				if(!pResult.bAttachApplied) 
				{
					// The result records whether its ATTACH data was applied, so handling the same
					// result object again does not apply the attachments a second time.
					JSONObject sAttach = pResult.lpJson["DATA"]["ATTACH"];
					if(sAttach != null)
					{
						pResult.bAttachApplied = DataManager.Instance.ApplyAttach(sAttach, !pResult.bAttachApplied);
					}
				}
			} 
			else 
			{
				ClearList();
				m_lpListParent.SetActive(false);
				m_lpMessage.gameObject.SetActive(true);

				// The empty-list text depends on whether the requested page was the first one.
				if (m_iNextPage == 1) 
				{
					m_lpMessage.text = LocaleManager.Instance.Text(89);
				}
				else
				{
					m_lpMessage.text = LocaleManager.Instance.Text(90);
				}
			}

			// The page becomes current even when it came back empty, and the buttons are worked
			// out from it; for example page 3 of 3 turns Prev on and Next off.
			m_iCurrentPage = m_iNextPage;
			// 이전페이지
			UIButtonState.OnOffButton(m_lpPrevPageBtn, m_iCurrentPage > 1, OnPrevClick);
			// 다음페이지
			UIButtonState.OnOffButton(m_lpNextPageBtn, m_iCurrentPage < m_iNumPage, OnNextClick);

			if (MenuControl.Instance) 
				MenuControl.Instance.gameObject.BroadcastMessage("MsgReciveMailList", pResult, SendMessageOptions.DontRequireReceiver);
		} 
		else 
		{
			switch (pResult.eResult) 
			{
			case WEBRESULT.CODE.NEED_UPDATE:
				GameSceneHelper.OnNeedUpdate();
				break;
			case WEBRESULT.CODE.BLOCKED_ACCOUNT:
				GameSceneHelper.OnBlockedAccount();
				break;
			case WEBRESULT.CODE.WRONG_ACCOUNT:
			case WEBRESULT.CODE.WRONG_TOKEN:
				GameSceneHelper.OnAccountError();
				break;
			default:
				// The same page is requested again until the count passes the limit; then the
				// totals are zeroed, the slots hidden and both page buttons turned off.
				if (++m_iRetryCount > WebServerInfo.iRetryLimit) 
				{
					m_iNumMail = 0;
					m_iNumUnreadMail = 0;
					m_iNumPage = 0;
					ClearList();
					m_lpMessage.gameObject.SetActive(true);

					// メール情報収集に失敗しました
					m_lpMessage.text = LocaleManager.Instance.Text(91);

					UIButtonState.OnOffButton(m_lpPrevPageBtn, false, OnPrevClick);
					UIButtonState.OnOffButton(m_lpNextPageBtn, false, OnNextClick);
				} 
				else 
				{
					NetworkManager.Instance.RequestMailList (m_iNextPage, 1, OnReceiveList);
				}
				break;
			}
		}

		// メール数：
		m_lpMailCount.text = string.Format(LocaleManager.Instance.Text(92), m_iNumMail.ToString(), m_iNumUnreadMail.ToString());
		// Pg.
		m_lpPageCount.text = string.Format(LocaleManager.Instance.Text(93), m_iCurrentPage.ToString(), m_iNumPage.ToString());
	}

	/// <summary>
	/// Fills slots in order from the parsed mails, skipping null entries and stopping at the first
	/// missing slot or when the slots run out. Every slot after the last filled one gets
	/// InitData(null). For example 7 mails and 5 slots fill 5 and return 5; 0 mails return 0 and
	/// OnReceiveList shows the empty text.
	/// </summary>
	int MakeList(ref JSONObject lpJson)
	{
		int iIndex = 0;

		var alpData = ParsingListData(lpJson);
		{
			foreach(MailData lpData in alpData)
			{
				if(lpData == null) continue;
				if(iIndex >= m_alpItem.Length) break;

				if(m_alpItem[iIndex] == null) break;

				m_alpItem[iIndex].InitData( lpData );

				++iIndex;
			}
		}

		int iCount = iIndex;

		for(;iIndex < m_alpItem.Length; ++iIndex)
		{
			if(m_alpItem[iIndex]) m_alpItem[iIndex].InitData( null );
		}
			
		return iCount;
	}

	void ClearList ()
	{
		for (int i = 0; i < m_alpItem.Length; ++i) 
		{
			if (m_alpItem[i] == null) continue;

			m_alpItem[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Builds a MailData for each child of DATA.MAIL. If any child throws, including a null child
	/// list in the foreach, the whole list is discarded and an empty one is returned, so the page
	/// counts as empty.
	/// </summary>
	System.Collections.Generic.List<MailData> ParsingListData(JSONObject pDataSource)
	{
		var alpList = new System.Collections.Generic.List<MailData> ();
		var alpChildList = pDataSource["DATA"]["MAIL"].list;

		try
		{
			{
				foreach(JSONObject lpChild in alpChildList)
				{
					var lpData = new MailData(lpChild);
					alpList.Add( lpData );
				}
			}
		}
		catch(System.Exception e) 
		{
			Debug.LogError(e.Message);
			alpList.Clear();
		}

		return alpList;
	}

	/// <summary>
	/// Asks again for the page already shown, so the list refreshes in place after a change.
	/// </summary>
	void CheckMailList()
	{
		m_iNextPage = m_iCurrentPage;
		NetworkManager.Instance.RequestMailList (m_iNextPage, 1, OnReceiveList);
	}

	void OnMailRead(WEBRESULT pResult)
	{
		// The refresh is requested before the result is checked, so the list reloads whether or
		// not the read succeeded; failure codes other than the three account and update cases show
		// nothing here.
		CheckMailList();

		if(pResult.eResult == WEBRESULT.CODE.SUCCESS) 
		{
			if(m_lpMesageDlg) 
			{
				m_lpMesageDlg.ChangeMessage(string.Empty, LocaleManager.Instance.Text(1755));
			}
		}
		else
		{
			switch (pResult.eResult) 
			{
			case WEBRESULT.CODE.NEED_UPDATE:
				GameSceneHelper.OnNeedUpdate();
				break;
			case WEBRESULT.CODE.BLOCKED_ACCOUNT:
				GameSceneHelper.OnBlockedAccount();
				break;
			case WEBRESULT.CODE.WRONG_ACCOUNT:
			case WEBRESULT.CODE.WRONG_TOKEN:
				GameSceneHelper.OnAccountError();
				break;
			}
		}
	}

	void OnMailDelete(WEBRESULT pResult)
	{
		CheckMailList();

		if(pResult.eResult == WEBRESULT.CODE.SUCCESS) 
		{
			int iRemoved;
			try
			{
				// If reading REMOVED or formatting the text throws, no message is shown and the
				// refresh already requested still runs.
				iRemoved = (int)pResult.lpJson["DATA"]["REMOVED"].GetNumberValue();

				if(m_lpMesageDlg) 
				{
					// ０個のメールを消去しました。
					m_lpMesageDlg.ChangeMessage(string.Empty, string.Format(LocaleManager.Instance.Text(1756), iRemoved));
				}
			}
			catch 
			{
				iRemoved = 0;
			}
		}
		else
		{
			switch (pResult.eResult) 
			{
			case WEBRESULT.CODE.NEED_UPDATE:
				GameSceneHelper.OnNeedUpdate();
				break;
			case WEBRESULT.CODE.BLOCKED_ACCOUNT:
				GameSceneHelper.OnBlockedAccount();
				break;
			case WEBRESULT.CODE.WRONG_ACCOUNT:
			case WEBRESULT.CODE.WRONG_TOKEN:
				GameSceneHelper.OnAccountError();
				break;
			}
		}
	}

	void MsgMailView(MailData lpData)
	{
		if(lpData == null) return;
		if(!m_lpMailView) return;

		m_lpMailView.InitData( lpData );
	}

	void MsgRequestReceive(MailData lpData)
	{
		if(lpData == null) return;

		// Mail already in RECEIVE state is not requested again; the dialog shows a notice instead.
		if(lpData.eState == MAILSTATE.RECEIVE) 
		{
			if(m_lpMesageDlg) 
			{
				m_lpMesageDlg.ChangeMessage(string.Empty, LocaleManager.Instance.Text(1757));
			}
			return;
		}

		DataManager.Instance.RequestMailReceive (lpData);
	}

	void MsgRequestDelete(MailData lpData)
	{
		if(lpData == null) return;

		// Deletion is requested only for mail in RECEIVE state; any other mail gets a notice and
		// no request.
		if(lpData.eState != MAILSTATE.RECEIVE) 
		{
			if(m_lpMesageDlg) 
			{
				m_lpMesageDlg.ChangeMessage(string.Empty, LocaleManager.Instance.Text(1758));
			}
			return;
		}

		DataManager.Instance.RequestMailDelete (lpData);
	}

	void MsgMailChanged()
	{
		CheckMailList();
	}

	void MsgMailRead(WEBRESULT pResult)
	{
		OnMailRead (pResult);
	}

	void MsgMailDelete(WEBRESULT pResult)
	{
		OnMailDelete (pResult);
	}
}
