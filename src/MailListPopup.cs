/*
 * MailData holds one mail: ID, send time, read state, title and 16 attachment amounts, and can be
 * built from a server JSON entry. MailListPopup asks the server for one page of mail at a time,
 * fills a fixed pool of MailListItem rows and updates the count and page labels. Rows and MailView
 * report clicks by SendMessage to named Msg methods here, which pass receive and delete requests
 * to DataManager. MsgMailChanged, MsgMailRead and MsgMailDelete refetch the current page.
 * m_iNextPage holds the page being requested; m_iCurrentPage takes that value only when a
 * successful reply arrives.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class MailData
{
	public int iMailID;

	public DateTime rSendTime = default(DateTime);

	public MAILSTATE eState;

	public string strTitle = string.Empty;

	public decimal[] amAttach = new decimal[16];

	public MailData()
	{
		iMailID = 0;
		rSendTime = default(DateTime);
		eState = MAILSTATE.NONE;
		strTitle = string.Empty;
		for (int i = 0; i < amAttach.Length; i++)
		{
			amAttach[i] = default(decimal);
		}
	}

	public MailData(int iMailIDParam, DateTime rSendTimeParam = default(DateTime), MAILSTATE eStateParam = MAILSTATE.NONE, string strTitleParam = "", decimal[] amAttachParam = null)
	{
		iMailID = iMailIDParam;
		rSendTime = rSendTimeParam;
		eState = eStateParam;
		strTitle = strTitleParam;
		// The array reference is stored as given, so with the default argument amAttach is null
		// instead of 16 slots.
		amAttach = amAttachParam;
	}

	public MailData(JSONObject lpJson)
	{
		iMailID = (int)lpJson["ID"].GetNumberValue();
		// With AssumeUniversal a DATE string lacking an offset is read as UTC; InitData converts
		// it to local time for display.
		rSendTime = DateTime.Parse(lpJson["DATE"].str, null, DateTimeStyles.AssumeUniversal);
		// Only a READ value of exactly 1 gives READ; any other number gives UNREAD. This
		// constructor never sets RECEIVE.
		eState = ((lpJson["READ"].GetNumberValue() != 1.0) ? MAILSTATE.UNREAD : MAILSTATE.READ);
		strTitle = lpJson["TEXT"].str;
		JSONObject attachJson = lpJson["ATTACH"];
		WebServerInfo.ParsingAttach(attachJson, amAttach);
	}
}
public class MailListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel m_lpInfoText;
	[SerializeField]
	private UILabel m_lpDateText;
	[SerializeField]
	private GameObject m_lpReadBtn;
	[SerializeField]
	private GameObject m_lpReceiveBtn;
	[SerializeField]
	private GameObject m_lpDeleteBtn;
	private MailData m_lpData;

	protected GameObject m_lpNortifyTarget;
	public GameObject mNortifyTarget
	{
		get
		{
			return m_lpNortifyTarget;
		}
		set
		{
			m_lpNortifyTarget = value;
		}
	}

	/// <summary>
	/// A null argument clears and hides the row; MakeList uses this for unused slots. For a mail,
	/// Receive is enabled until it reaches RECEIVE and Delete only after, so a mail must be
	/// received before it can be deleted.
	/// </summary>
	public void InitData(MailData pData)
	{
		m_lpData = pData;
		if (m_lpData != null)
		{
			m_lpInfoText.text = m_lpData.strTitle;
			// For example, a UTC time of 03:05:09 shown at UTC+9 reads "yyyy-MM-dd 12:05:09".
			m_lpDateText.text = m_lpData.rSendTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
			UIButtonState.OnOffButton(m_lpReadBtn, true, OnReadClick);
			if (m_lpData.eState != MAILSTATE.RECEIVE)
			{
				UIButtonState.OnOffButton(m_lpReceiveBtn, true, OnReceiveClick);
				UIButtonState.OnOffButton(m_lpDeleteBtn, false, OnDeleteClick);
			}
			else
			{
				UIButtonState.OnOffButton(m_lpReceiveBtn, false, OnReceiveClick);
				UIButtonState.OnOffButton(m_lpDeleteBtn, true, OnDeleteClick);
			}
			base.gameObject.SetActive(true);
			return;
		}
		UIButtonState.OnOffButton(m_lpReadBtn, false, OnReadClick);
		UIButtonState.OnOffButton(m_lpReceiveBtn, false, OnReceiveClick);
		UIButtonState.OnOffButton(m_lpDeleteBtn, false, OnDeleteClick);
		m_lpInfoText.text = string.Empty;
		m_lpDateText.text = string.Empty;
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Each click handler does nothing without data or a notify target, which Awake of
	/// MailListPopup supplies.
	/// </summary>
	private void OnReadClick(GameObject obj)
	{
		if (m_lpData != null && (bool)mNortifyTarget)
		{
			mNortifyTarget.SendMessage("MsgMailView", m_lpData);
		}
	}

	private void OnReceiveClick(GameObject obj)
	{
		if (m_lpData != null && (bool)mNortifyTarget)
		{
			mNortifyTarget.SendMessage("MsgRequestReceive", m_lpData);
		}
	}

	private void OnDeleteClick(GameObject obj)
	{
		if (m_lpData != null && (bool)mNortifyTarget)
		{
			mNortifyTarget.SendMessage("MsgRequestDelete", m_lpData);
		}
	}
}
public class MailListPopup : MonoBehaviour
{
	private static MailListPopup _Instance;
	[SerializeField]
	private MailListItem[] m_alpItem = new MailListItem[0];
	[SerializeField]
	private GameObject m_lpListParent;
	[SerializeField]
	private GameObject m_lpCloseBtn;
	[SerializeField]
	private GameObject m_lpPrevPageBtn;
	[SerializeField]
	private GameObject m_lpNextPageBtn;
	[SerializeField]
	private GameObject m_lpAllReceiveBtn;
	[SerializeField]
	private GameObject m_lpAllDeleteBtn;
	[SerializeField]
	private UILabel m_lpMessage;
	[SerializeField]
	private UILabel m_lpMailCount;
	[SerializeField]
	private UILabel m_lpPageCount;
	[SerializeField]
	private MailView m_lpMailView;
	[SerializeField]
	private MessageDlg m_lpMesageDlg;
	/// <summary>
	/// Pages count from 1; m_iCurrentPage starts at 0, so Start asks for page 1.
	/// </summary>
	private int m_iCurrentPage;
	private int m_iNextPage;
	private int m_iNumPage;
	private int m_iNumMail;
	private int m_iNumUnreadMail;
	private int m_iRetryCount;

	public static MailListPopup Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(MailListPopup)) as MailListPopup;
			}
			return _Instance;
		}
	}

	/// <summary>
	/// Every row and the mail view get this object as notify target so their SendMessage calls
	/// reach the Msg methods here.
	/// </summary>
	private void Awake()
	{
		for (int i = 0; i < m_alpItem.Length; i++)
		{
			if ((bool)m_alpItem[i])
			{
				m_alpItem[i].mNortifyTarget = base.gameObject;
			}
		}
		if ((bool)m_lpMailView)
		{
			m_lpMailView.mNortifyTarget = base.gameObject;
		}
	}

	private void OnEnable()
	{
		if ((bool)m_lpMailView)
		{
			m_lpMailView.gameObject.SetActive(false);
		}
		if ((bool)m_lpMesageDlg)
		{
			m_lpMesageDlg.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Until the first reply, the list is hidden, text 74 is shown and both paging buttons are off.
	/// </summary>
	private void Start()
	{
		if ((bool)m_lpListParent)
		{
			m_lpListParent.SetActive(false);
		}
		if ((bool)m_lpMessage)
		{
			m_lpMessage.gameObject.SetActive(true);
			m_lpMessage.text = LocaleManager.Instance.Text(74);
		}
		if ((bool)m_lpCloseBtn)
		{
			UIEventListener.Get(m_lpCloseBtn).onClick = OnExitClick;
		}
		UIButtonState.OnOffButton(m_lpPrevPageBtn, false, OnPrevClick);
		UIButtonState.OnOffButton(m_lpNextPageBtn, false, OnNextClick);
		m_iNextPage = m_iCurrentPage + 1;
		NetworkManager.Instance.RequestMailList(m_iNextPage, 1, OnReceiveList);
	}

	private void OnClose()
	{
		if (_Instance == this)
		{
			_Instance = null;
		}
	}

	private void MsgClose()
	{
		OnClose();
	}

	private void OnExitClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		PopupControl.Instance.PopupDestroy();
	}

	/// <summary>
	/// Paging only sets m_iNextPage and sends a request; the shown page changes in OnReceiveList.
	/// </summary>
	private void OnPrevClick(GameObject obj)
	{
		if (m_iCurrentPage > 1)
		{
			m_iNextPage = m_iCurrentPage - 1;
			NetworkManager.Instance.RequestMailList(m_iNextPage, 1, OnReceiveList);
		}
	}

	private void OnNextClick(GameObject obj)
	{
		if (m_iCurrentPage < m_iNumPage)
		{
			m_iNextPage = m_iCurrentPage + 1;
			NetworkManager.Instance.RequestMailList(m_iNextPage, 1, OnReceiveList);
		}
	}

	/// <summary>
	/// Both bulk buttons pass 0 to DataManager instead of a MailData.
	/// </summary>
	private void OnAllReceiveClick(GameObject obj)
	{
		DataManager.Instance.RequestMailReceive(0);
	}

	private void OnAllDeleteClick(GameObject obj)
	{
		DataManager.Instance.RequestMailDelete(0);
	}

	protected void OnReceiveList(WEBRESULT pResult)
	{
		if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			m_iNumMail = (int)pResult.lpJson["DATA"]["COUNT"].GetNumberValue();
			m_iNumUnreadMail = (int)pResult.lpJson["DATA"]["UNREAD"].GetNumberValue();
			m_iNumPage = (int)pResult.lpJson["DATA"]["PAGE"].GetNumberValue();
			// The counts are read before the rows are built, so they are set even when the page
			// comes back empty.
			int num = MakeList(ref pResult.lpJson);
			if (num > 0)
			{
				m_lpMessage.gameObject.SetActive(false);
				m_lpListParent.SetActive(true);
				// Five or fewer rows fit without scrolling, so dragging is turned off. It is turned
				// back on for a longer page.
				if (num <= 5)
				{
					for (int i = 0; i < m_alpItem.Length; i++)
					{
						if ((bool)m_alpItem[i])
						{
							m_alpItem[i].GetComponent<UIDragScrollView>().enabled = false;
						}
					}
				}
				else
				{
					for (int i = 0; i < m_alpItem.Length; i++)
					{
						if ((bool)m_alpItem[i])
						{
							m_alpItem[i].GetComponent<UIDragScrollView>().enabled = true;
						}
					}
				}
				// The spring panel is aimed at the origin and the scroll view reset so each new
				// page starts at the top.
				if (m_lpListParent.GetComponent<SpringPanel>() != null)
				{
					m_lpListParent.GetComponent<SpringPanel>().enabled = true;
					m_lpListParent.GetComponent<SpringPanel>().target = new Vector3(0f, 0f, 0f);
				}
				m_lpListParent.GetComponent<UIScrollView>().ResetPosition();
				UIButtonState.OnOffButton(m_lpAllReceiveBtn, true, OnAllReceiveClick);
				UIButtonState.OnOffButton(m_lpAllDeleteBtn, true, OnAllDeleteClick);
				// bAttachApplied makes sure attachments carried in a reply are applied only once;
				// its result is stored back on the reply.
				if (!pResult.bAttachApplied)
				{
					JSONObject jSONObject = pResult.lpJson["DATA"]["ATTACH"];
					if (jSONObject != null)
					{
						pResult.bAttachApplied = DataManager.Instance.ApplyAttach(jSONObject, !pResult.bAttachApplied);
					}
				}
			}
			else
			{
				ClearList();
				m_lpMessage.gameObject.SetActive(true);
				// Text 89 means page 1 itself was empty; text 90 is for an empty later page.
				if (m_iNextPage == 1)
				{
					m_lpMessage.text = LocaleManager.Instance.Text(89);
				}
				else
				{
					m_lpMessage.text = LocaleManager.Instance.Text(90);
				}
			}
			// For example, on page 2 of 3, Next requests 3; after success the current page is 3
			// and Next turns off since 3 < 3 is false.
			m_iCurrentPage = m_iNextPage;
			UIButtonState.OnOffButton(m_lpPrevPageBtn, m_iCurrentPage > 1, OnPrevClick);
			UIButtonState.OnOffButton(m_lpNextPageBtn, m_iCurrentPage < m_iNumPage, OnNextClick);
			if ((bool)MenuControl.Instance)
			{
				MenuControl.Instance.gameObject.BroadcastMessage("MsgReciveMailList", pResult, SendMessageOptions.DontRequireReceiver);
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
			default:
				// Other errors retry the same page. With a limit of 3 the fourth failure stops,
				// zeroes the counts, hides the rows and shows text 91.
				if (++m_iRetryCount > WebServerInfo.iRetryLimit)
				{
					m_iNumMail = 0;
					m_iNumUnreadMail = 0;
					m_iNumPage = 0;
					ClearList();
					m_lpMessage.gameObject.SetActive(true);
					m_lpMessage.text = LocaleManager.Instance.Text(91);
					UIButtonState.OnOffButton(m_lpPrevPageBtn, false, OnPrevClick);
					UIButtonState.OnOffButton(m_lpNextPageBtn, false, OnNextClick);
				}
				else
				{
					NetworkManager.Instance.RequestMailList(m_iNextPage, 1, OnReceiveList);
				}
				break;
			}
		}
		// Both labels refresh after every reply, errors included; text 92 takes total and unread
		// counts, text 93 takes current and total pages.
		m_lpMailCount.text = string.Format(LocaleManager.Instance.Text(92), m_iNumMail.ToString(), m_iNumUnreadMail.ToString());
		m_lpPageCount.text = string.Format(LocaleManager.Instance.Text(93), m_iCurrentPage.ToString(), m_iNumPage.ToString());
	}

	/// <summary>
	/// Rows fill in order, skipping null mails, until the pool ends or a null slot is met; the
	/// remaining slots are cleared. With 7 mails and 5 rows, 5 are shown, the other 2 are dropped
	/// and 5 is returned.
	/// </summary>
	private int MakeList(ref JSONObject lpJson)
	{
		int num = 0;
		foreach (MailData item in ParsingListData(lpJson))
		{
			if (item != null)
			{
				if (num >= m_alpItem.Length)
				{
					break;
				}
				if (m_alpItem[num] == null)
				{
					break;
				}
				m_alpItem[num].InitData(item);
				num++;
			}
		}
		int result = num;
		for (; num < m_alpItem.Length; num++)
		{
			if ((bool)m_alpItem[num])
			{
				m_alpItem[num].InitData(null);
			}
		}
		return result;
	}

	private void ClearList()
	{
		for (int i = 0; i < m_alpItem.Length; i++)
		{
			if (!(m_alpItem[i] == null))
			{
				m_alpItem[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// If any entry fails to parse, the error is logged and the whole list is emptied, so the page
	/// shows as empty.
	/// </summary>
	private List<MailData> ParsingListData(JSONObject pDataSource)
	{
		List<MailData> list = new List<MailData>();
		List<JSONObject> list2 = pDataSource["DATA"]["MAIL"].list;
		try
		{
			foreach (JSONObject item in list2)
			{
				MailData item2 = new MailData(item);
				list.Add(item2);
			}
			return list;
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message);
			list.Clear();
			return list;
		}
	}

	/// <summary>
	/// m_iNextPage is set to the shown page so the refreshed reply keeps the user where they were.
	/// </summary>
	private void CheckMailList()
	{
		m_iNextPage = m_iCurrentPage;
		NetworkManager.Instance.RequestMailList(m_iNextPage, 1, OnReceiveList);
	}

	/// <summary>
	/// The list is refreshed whatever the result; codes outside the switch show nothing more.
	/// </summary>
	private void OnMailRead(WEBRESULT pResult)
	{
		CheckMailList();
		if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			if ((bool)m_lpMesageDlg)
			{
				m_lpMesageDlg.ChangeMessage(string.Empty, LocaleManager.Instance.Text(1755));
			}
			return;
		}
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

	private void OnMailDelete(WEBRESULT pResult)
	{
		CheckMailList();
		if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			int num;
			try
			{
				// If REMOVED is missing or unreadable, the exception is swallowed and no message
				// appears.
				num = (int)pResult.lpJson["DATA"]["REMOVED"].GetNumberValue();
				if ((bool)m_lpMesageDlg)
				{
					m_lpMesageDlg.ChangeMessage(string.Empty, string.Format(LocaleManager.Instance.Text(1756), num));
				}
			}
			catch
			{
				num = 0;
			}
			return;
		}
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

	private void MsgMailView(MailData lpData)
	{
		if (lpData != null && (bool)m_lpMailView)
		{
			m_lpMailView.InitData(lpData);
		}
	}

	private void MsgRequestReceive(MailData lpData)
	{
		if (lpData != null)
		{
			// A mail already received gets text 1757 instead of a new request.
			if (lpData.eState == MAILSTATE.RECEIVE)
			{
				if ((bool)m_lpMesageDlg)
				{
					m_lpMesageDlg.ChangeMessage(string.Empty, LocaleManager.Instance.Text(1757));
				}
			}
			else
			{
				DataManager.Instance.RequestMailReceive(lpData);
			}
		}
	}

	private void MsgRequestDelete(MailData lpData)
	{
		if (lpData != null)
		{
			// Only received mail may be deleted; any other state shows text 1758.
			if (lpData.eState != MAILSTATE.RECEIVE)
			{
				if ((bool)m_lpMesageDlg)
				{
					m_lpMesageDlg.ChangeMessage(string.Empty, LocaleManager.Instance.Text(1758));
				}
			}
			else
			{
				DataManager.Instance.RequestMailDelete(lpData);
			}
		}
	}

	private void MsgMailChanged()
	{
		CheckMailList();
	}

	private void MsgMailRead(WEBRESULT pResult)
	{
		OnMailRead(pResult);
	}

	private void MsgMailDelete(WEBRESULT pResult)
	{
		OnMailDelete(pResult);
	}
}
