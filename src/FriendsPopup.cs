/*
 * A popup with four friend tabs (game, accept, request, invite). The tabs share one list parent,
 * one item prefab and one item list, all given to each tab's list view in Awake. Choosing a tab
 * re-marks every tab button and asks that tab's view to rebuild its list. The page and confirm
 * dialogs have this object as their notify target, and the Msg* handlers receive their
 * notifications and the list views' notifications, passing them on to the dialogs or the current
 * view. The popup also requests the Kakao message-block setting over the network, retrying generic
 * failures up to a limit, and shows the returned DENY value on a check button.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendsPopup : MonoBehaviour
{
	// Singleton //////////////////////
	private static FriendsPopup _Instance;	
	public static FriendsPopup Instance
	{
		get{
			// The instance is looked up once with FindObjectOfType and cached until OnClose clears
			// it, so a later call returns the same popup without searching again.
			if (_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(FriendsPopup)) as FriendsPopup;
			}
			return _Instance;
		}
	}
	///////////////////////////////////

	////////////////////////////////////////////////////////////////////////////////////////////////////
	// UI

	////////////////////////////////////////
	public enum TAB
	{
		GAME		= 0,
		ACCEPT	= 1,
		REQUEST	= 2,
		INVITE	= 3,
		NUM 		= 4,
	}

	// 리스트 부모 오브젝트
	[SerializeField] GameObject m_lpListParent = null;
	// 리스트에서 사용할 아이템의 원본 (FriendsListItem 컴포넌트를 가지고 있는 오브젝트)
	[SerializeField] UnityEngine.Object m_lpItemPrefab = null;
	[SerializeField] UIOnOff		m_lpStateUI;
	// 닫기 버튼 오브젝트
	[SerializeField] GameObject m_lpCloseBtn = null;
	// 페이지 버튼
	[SerializeField] PageDlg m_lpPage = null;
	// 메세지에 표시할 카카오톡 메세지 허용/차단 버튼
	[SerializeField] UICheckButton m_lpAllowKakaoMsg = null;
	// 메세지 표시
	[SerializeField] UILabel	m_lpMessage = null;
	// 에러 메세지 박스
	[SerializeField] MessageDlg m_lpMesageDlg = null;
	// 확인 메세지 박스
	[SerializeField] ConfirmDlg m_lpConfirmDlg = null;
	////////////////////////////////////////

	// 생성된 전체 아이템 목록
	private List<FriendsListItem> m_aItemList = new List<FriendsListItem>();

	// 표시중인 탭에 할당된 리스트
	private FriendsListView[] m_alpListView = new FriendsListView[(int)TAB.NUM];

	// 탭 버튼 UI
	[SerializeField] UITabButton[] m_alpTabBtn = new UITabButton[(int)TAB.NUM];

	/// <summary>
	/// Starts on REQUEST, so Awake's OnTabClick((int)TAB.REQUEST) matches the current tab and
	/// returns at once; the first list build happens in Start through ApplyTab.
	/// </summary>
	private TAB m_eCurrentTab = TAB.REQUEST;
	////////////////////////////////////////////////////////////////////////////////////////////////////

	void Awake()
	{
		// All four views are components on the same list parent object; a missing component leaves
		// a null slot, which the Init loop below skips.
		m_alpListView[(int)TAB.GAME]		= m_lpListParent.GetComponent<FriendsListViewGame>();
		m_alpListView[(int)TAB.ACCEPT]	= m_lpListParent.GetComponent<FriendsListViewAccept>();
		m_alpListView[(int)TAB.REQUEST]= m_lpListParent.GetComponent<FriendsListViewRequest>();
		m_alpListView[(int)TAB.INVITE]	= m_lpListParent.GetComponent<FriendsListViewInvite>();

		// One control data object carries the shared item list, prefab and parent to every view,
		// so all tabs create into and reuse m_aItemList, which MsgThumnailDownloaded later walks.
		FriendsListViewControlData lpDefine = new FriendsListViewControlData();	// 생성자
		{
			lpDefine.lpaItemList	= m_aItemList;
			lpDefine.lpItemPrefab	= m_lpItemPrefab;
			lpDefine.lpListParent	= m_lpListParent;
		}

		for (int i = 0; i < m_alpListView.Length; ++i)
		{
			if (m_alpListView[i] == null)
				continue;

			m_alpListView[i].Init(ref lpDefine, gameObject);
		}

		// Page button presses come back to MsgPrevPage and MsgNextPage on this object.
		if (m_lpPage)
			m_lpPage.mNortifyTarget = gameObject;

		OnTabClick((int)m_eCurrentTab);
	}

	void OnEnable()
	{
		if (m_lpMesageDlg)
			m_lpMesageDlg.gameObject.SetActive(false);

		if (m_lpConfirmDlg)
		{
			// Confirm results come back to MsgConfirmResult; the dialog and the message box start
			// hidden on every enable.
			m_lpConfirmDlg.mNortifyTarget = gameObject;
			m_lpConfirmDlg.gameObject.SetActive(false);
		}

		if (m_lpAllowKakaoMsg)
			m_lpAllowKakaoMsg.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start()
	{
		if (m_lpCloseBtn)
			UIEventListener.Get(m_lpCloseBtn).onClick = OnExitClick;

		for (int i = 0; i < m_alpTabBtn.Length; ++i)
		{
			if (m_alpTabBtn[i])
			{
				// Each button gets its array index as its code, so the int passed to OnTabClick
				// casts straight to TAB.
				m_alpTabBtn[i].Init(i, OnTabClick);
				m_alpTabBtn[i].OnChangeSelect((int)m_eCurrentTab);
			}
		}

		// On the first run this is the call that builds the starting tab's list, because the
		// OnTabClick in Awake does nothing.
		ApplyTab();
	}

	void OnClose()
	{
		// The singleton is cleared only when it points at this popup, so closing a different
		// instance leaves the cached one alone.
		if (_Instance == this)
		{
			_Instance = null;
		}
	}

	void MsgClose()
	{
		OnClose();
	}

	void OnExitClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		PopupControl.Instance.PopupDestroy();
	}

	void ApplyTab()
	{
		for (int i = 0; i < m_alpTabBtn.Length; ++i)
		{
			if (m_alpTabBtn[i])
			{
				m_alpTabBtn[i].OnChangeSelect((int)m_eCurrentTab);
			}
		}

		// The view for the selected tab rebuilds its list from the shared item pool.
		m_alpListView[(int)m_eCurrentTab].RunList();
	}

	void OnTabClick(int iCode)
	{
		// Clicking the tab already shown does nothing, so the list is not rebuilt.
		if (m_eCurrentTab == (TAB)iCode)
			return;

		m_eCurrentTab = (TAB)iCode;

		ApplyTab();
	}

	/// <summary>
	/// The last requested mode is kept so a retry resends the same request.
	/// </summary>
	private KAKAOMSGBLK m_eCurrentKakaoMshBlocReq = KAKAOMSGBLK.NONE;
	void RequestKakaoMsgBlock(KAKAOMSGBLK eRequest)
	{
		m_eCurrentKakaoMshBlocReq = eRequest;
		NetworkManager.Instance.RequestKakaoMsgBlock((int)m_eCurrentKakaoMshBlocReq, OnKakaoMsgBlockResult);
	}

	int m_iRetryCount = 0;
	void OnKakaoMsgBlockResult(WEBRESULT pResult)
	{
		if (pResult.eResult != WEBRESULT.CODE.SUCCESS)
		{
			// 실패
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
				// Failures without a dedicated handler count toward the limit; if iRetryLimit were
				// 3, failures 1 to 3 resend the request and the 4th resets the count to 0 and
				// reports a disconnect.
				++m_iRetryCount;

				if (m_iRetryCount > WebServerInfo.iRetryLimit)
				{
					m_iRetryCount = 0;
					GameSceneHelper.OnWebDisconnect();
				}
				else
				{
					RequestKakaoMsgBlock(m_eCurrentKakaoMshBlocReq);
				}
				break;
			}
		}
		else
		{
			try
			{
				// 성공
				if (m_lpAllowKakaoMsg)
				{
					// The check button is on unless DENY equals BLOCK; a missing DATA or DENY
					// entry that throws falls into the catch, which is treated like a lost
					// connection.
					JSONObject lpData = pResult.lpJson["DATA"];
					int eVal	= (int)lpData.GetNumberValue("DENY");
					m_lpAllowKakaoMsg.ChangeState((KAKAOMSGBLK)eVal != KAKAOMSGBLK.BLOCK);
				}					

				// A success resets the retry count so later requests get the full number of
				// retries.
				m_iRetryCount = 0;
			}
			catch (System.Exception e)
			{
				Debug.LogErrorFormat("<Color=red>{0}</Color>", e.Message);

				m_iRetryCount = 0;
				GameSceneHelper.OnWebDisconnect();
			}
		}
	}
	void MsgChangeMessage(string strMsg)
	{
		if (!m_lpMessage)
			return;

		// The label is hidden for a null or empty message and shown otherwise.
		m_lpMessage.gameObject.SetActive(!string.IsNullOrEmpty(strMsg));
		m_lpMessage.text = strMsg;
	}

	void MsgChangePage(PAGEINFO pParam)
	{
		if (m_lpPage)
			m_lpPage.Chage(pParam);
	}

	void MsgPrevPage()
	{
		if (m_alpListView[(int)m_eCurrentTab])
			m_alpListView[(int)m_eCurrentTab].PrevPage();
	}

	void MsgNextPage()
	{
		if (m_alpListView[(int)m_eCurrentTab])
			m_alpListView[(int)m_eCurrentTab].NextPage();
	}

	void MsgThumnailDownloaded(KAKAOTHUMBNAIL pParam)
	{
		// Every created item gets the downloaded thumbnail, not only the ones on the current tab.
		for (int i = 0; i < m_aItemList.Count; ++i)
		{
			if (m_aItemList[i])
				m_aItemList[i].OnThumbnailDownloaded(pParam);
		}
	}

	void MsgActionResult(FriendsListView.ACTIONRESULTPARAM pParam)
	{
		if (m_lpMesageDlg)
		{
			m_lpMesageDlg.ChangeMessage(pParam.strMsgTitle, pParam.strMessage);
		}
	}

	void MsgActionConfirm(FriendsListView.CONFIRMREQUESTPARAM pParam)
	{
		if (m_lpConfirmDlg)
		{
			m_lpConfirmDlg.ChangeMessage(pParam.lRequestID, pParam.strMsgTitle, pParam.strMessage, pParam.strWarning);
			// The message box is hidden while a confirm is shown, so only one dialog is visible.
			if (m_lpMesageDlg)
				m_lpMesageDlg.gameObject.SetActive(false);
		}
	}

	void MsgConfirmResult(ConfirmDlg.CONFIRMRESULT pResult)
	{
		// The confirm answer goes to the tab shown now, which is expected to be the tab that
		// asked.
		if (m_alpListView[(int)m_eCurrentTab])
			m_alpListView[(int)m_eCurrentTab].OnConfirmResult(pResult);
	}

	void MsgKakaoMsgAllowBtnClick()
	{
		if (KakaoSocialManager.Instance)
			KakaoSocialManager.Instance.OpenMessageBlockDialog();
	}

	/// <summary>
	/// On resume the setting is requested again with NONE to refresh the button, but only when the
	/// button exists.
	/// </summary>
	void MsgMainActivityResume()
	{
		// 메세지 설정 변경 처리
		if (m_lpAllowKakaoMsg)
			RequestKakaoMsgBlock(KAKAOMSGBLK.NONE);
	}
}
