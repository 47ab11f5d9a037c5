/*
 * Builds a scrollable list of server notices, one reusable row per notice, and opens a NoticeView
 * popup when a row's read button is pressed. Start shows a localized waiting message and requests
 * the list. OnReceiveList fills or reuses rows through MakeList, which hides any surplus rows, and
 * shows a localized empty message when nothing arrives. NoticeListItem forwards read clicks here
 * through SendMessage, and NoticeView's buttons report back the same way. The popup opens without
 * the stop button, and attachment requests go through DataManager.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// One row of the list. It keeps a notice, shows its title and send time, and sends MsgNoticeView
/// with that notice to mNortifyTarget when read is pressed.
/// </summary>
public class NoticeListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel m_lpInfoText = null;
	
	[SerializeField]
	private UILabel m_lpDateText = null;

	[SerializeField]
	private GameObject m_lpReadBtn = null;
	
	
	private NoticeData m_lpData;
	
	protected GameObject m_lpNortifyTarget = null;
	public GameObject mNortifyTarget
	{
		get { return m_lpNortifyTarget; }
		set { m_lpNortifyTarget = value; }
	}

	/// <summary>
	/// Passing null clears the labels, turns the read button off and hides the row. MakeList uses
	/// this to hide leftover rows without destroying them.
	/// </summary>
	public void InitData(NoticeData pData)
	{
		m_lpData = pData;
		if (m_lpData != null)
		{
			m_lpInfoText.text = m_lpData.strTitle;
			// The send time is shown in the device's local time zone.
			m_lpDateText.text = m_lpData.rSendTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
			UIButtonState.OnOffButton(m_lpReadBtn, true, OnReadClick, null);
			this.gameObject.SetActive(true);
		}
		else
		{
			UIButtonState.OnOffButton(m_lpReadBtn, false, OnReadClick, null);
			m_lpInfoText.text = string.Empty;
			m_lpDateText.text = string.Empty;
			this.gameObject.SetActive(false);
		}
	}

	private void OnReadClick(GameObject obj)
	{
		if (m_lpData == null)
		{
			return;
		}
		if (m_lpNortifyTarget)
		{
			m_lpNortifyTarget.SendMessage("MsgNoticeView", m_lpData);
		}
	}
}

public class NoticeListView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_lpListParent = null;
	
	[SerializeField]
	private Object m_lpItemPrefab = null;

    [SerializeField]
    private UILabel m_lpMessage = null;
	
	[SerializeField]
	private NoticeView m_lpNoticeViewPrefab = null;
	private NoticeView m_lpNoticeView = null;

	[SerializeField]
	private MessageDlg m_lpMesageDlg = null;
	
	private int m_iRetryCount = 0;
	
	/// <summary>
	/// Pool of rows kept across list refreshes. Index i holds the row for the i-th non-null notice,
	/// and a slot stays null when creating its row failed.
	/// </summary>
	private List<NoticeListItem> m_alpItem = new List<NoticeListItem>();
	
	[SerializeField]
	private Vector3 m_vNoticeViewOffset = Vector3.zero;
    // Use this for initialization
    void Awake()
    {
        if (!m_lpListParent)
        {
            m_lpListParent = this.gameObject;
        }
		// Deactivating the template keeps it from showing; each copy made in MakeList is activated
		// explicitly.
		if (m_lpItemPrefab)
		{
			((GameObject)m_lpItemPrefab).SetActive(false);
		}
    }

	void OnEnable()
	{
		if (m_lpMesageDlg)
		{
			m_lpMesageDlg.gameObject.SetActive(false);
		}
	}
	
	void Start()
	{
		// The list stays hidden behind the waiting message until MakeList finds at least one
		// notice.
		if (m_lpListParent)
		{
			m_lpListParent.SetActive(false);
		}
		if (m_lpMessage)
		{
			m_lpMessage.gameObject.SetActive(true);
			m_lpMessage.text = LocaleManager.Instance.Text(74);
		}
		NetworkManager.Instance.RequestNoticeList(OnReceiveList);
	}
	
	protected void OnReceiveList(WEBRESULT pResult)
	{
		if(pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			int iListCount = MakeList(ref pResult.lpJson);
			if(iListCount > 0)
			{
                m_lpMessage.gameObject.SetActive(false);
                // Drag-to-scroll on the rows is enabled only when there are more than five
                // notices; with five or fewer the rows stay fixed.
                for (int i = 0; i < m_alpItem.Count; ++i)
                {
					if (m_alpItem[i])
					{
						m_alpItem[i].GetComponent<UIDragScrollView>().enabled = (iListCount > 5);
					}
                }
                // Springs the panel back to its origin and resets the scroll view, so a refreshed
                // list starts at its top.
                SpringPanel lpSpring = base.gameObject.GetComponent<SpringPanel>();
                if (lpSpring != null)
                {
                    lpSpring.enabled = true;
                    lpSpring.target = new Vector3(0f, 0f, 0f);
                }
				m_lpListParent.GetComponent<UIScrollView>().ResetPosition();
			}
			else
            {
                ClearList();
                m_lpMessage.text = LocaleManager.Instance.Text(75);
			}
		}
		else
		{
			// Unlike in NoticeBoard, update and account errors here leave the waiting message on
			// screen and are not retried.
			switch(pResult.eResult)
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
					if((++m_iRetryCount) > WebServerInfo.iRetryLimit)
					{
						ClearList();
                        m_lpMessage.text = LocaleManager.Instance.Text(75);
					}
					else
					{
						NetworkManager.Instance.RequestNoticeList(OnReceiveList);
					}
					break;
			}
		}
	}
	
	/// <summary>
	/// Returns how many rows were filled, not how many entries were parsed: null entries are
	/// skipped, and a failed row creation stops the loop early. With a pool of 6 rows and 3
	/// notices, rows 0 to 2 are reused, rows 3 to 5 get InitData(null) and are hidden, and 3 is
	/// returned.
	/// </summary>
	private int MakeList(ref JSONObject lpJson)
	{
		int iNextIndex = 0;
		List<NoticeData> alpData = ParsingListData(lpJson);
		if (alpData.Count > 0)
		{
			m_lpListParent.SetActive(true);
		}
		bool bCreate = false;
		for (int i = 0; i < alpData.Count; ++i)
		{
			NoticeData lpData = alpData[i];
			if (lpData == null) { continue; }
			// Grows the pool by one slot so that index iNextIndex exists before a row is created
			// in it.
			if (iNextIndex >= m_alpItem.Count)
			{
				m_alpItem.Add(null);
			}
			if (m_alpItem[iNextIndex] == null)
			{
				if (m_lpItemPrefab == null)
				{
					break;
				}
				GameObject lpItem = NGUITools.AddChild(m_lpListParent, (GameObject)m_lpItemPrefab);
				if (!lpItem) { break; }
				lpItem.SetActive(true);
				m_alpItem[iNextIndex] = lpItem.GetComponent<NoticeListItem>();
				if (!m_alpItem[iNextIndex]) { break; }
				bCreate = true;
			}
			m_alpItem[iNextIndex].InitData(lpData);
            m_alpItem[iNextIndex].mNortifyTarget = base.gameObject;
			++iNextIndex;
		}
		// The grid and panel are laid out again only when new rows were added; reused rows keep
		// their places.
		if (bCreate)
		{
			UIGrid lpGrid = m_lpListParent.GetComponent<UIGrid>();
			UIPanel lpPanel = m_lpListParent.GetComponent<UIPanel>();
			lpGrid.Reposition();
			lpPanel.Refresh();
		}
		int iCount = iNextIndex;
		for (; iNextIndex < m_alpItem.Count; ++iNextIndex)
		{
			if (m_alpItem[iNextIndex])
			{
				m_alpItem[iNextIndex].InitData(null);
			}
		}
		return iCount;
	}
	
	/// <summary>
	/// Only hides rows. They stay in the pool for the next refresh.
	/// </summary>
	private void ClearList()
	{
		for (int i = 0; i < m_alpItem.Count; ++i)
		{
			if (m_alpItem[i] == null) { continue; }
			m_alpItem[i].gameObject.SetActive(false);
		}
	}
	
	private List<NoticeData> ParsingListData(JSONObject pDataSource)
	{
		List<NoticeData> alpResult = new List<NoticeData>();
		try
		{
			List<JSONObject> alpSource = pDataSource["DATA"]["LIST"].list;
			string strGUID = pDataSource["DATA"]["GUID"].str;
			foreach (JSONObject lpJson in alpSource)
			{
				NoticeData lpData = new NoticeData(lpJson);
				alpResult.Add(lpData);
			}
		}
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogError(e.Message);
			alpResult.Clear();
		}

		return alpResult;
	}
	
	/// <summary>
	/// On success, closes the popup before showing the result dialog. Failures other than update
	/// and account errors are ignored and not retried.
	/// </summary>
	private void OnResultNoticeAttrib(WEBRESULT pResult)
	{
		if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			if (m_lpNoticeView)
			{
				m_lpNoticeView.gameObject.SetActive(false);
			}

			if(pResult.lpJson["DATA"].HasField("ATTACH") == true)
			{
				if (m_lpMesageDlg)
				{
					m_lpMesageDlg.ChangeMessage(string.Empty, LocaleManager.Instance.Text(61), true);
				}
			}
			else if (m_lpMesageDlg)
			{
				m_lpMesageDlg.ChangeMessage(string.Empty, LocaleManager.Instance.Text(1757), true);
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
			}
		}
	}
	
	/// <summary>
	/// Reached by SendMessage from a NoticeListItem. The popup is created once and reused. It opens
	/// with bNextExist and bShowStop false, so it shows a single notice without the stop button.
	/// </summary>
	private void MsgNoticeView(NoticeData lpData)
	{
		if (lpData == null) { return; }
		if (!m_lpNoticeView)
		{
			if (!m_lpNoticeViewPrefab) { return; }
			GameObject lpInstance = NGUITools.AddChild(this.gameObject, m_lpNoticeViewPrefab.gameObject);
			if (!lpInstance) { return; }
			m_lpNoticeView = lpInstance.GetComponent<NoticeView>();
			if (!m_lpNoticeView)
			{
				NGUITools.Destroy(lpInstance);
				return;
			}
			NGUITools.SetLayer(lpInstance, this.gameObject.layer);

			lpInstance.transform.localPosition += m_vNoticeViewOffset;
			m_lpNoticeView.mNortifyTarget = this.gameObject;
		}
		m_lpNoticeView.InitData(lpData, false, false);
		m_lpNoticeView.gameObject.SetActive(true);
	}
	
	private void MsgNoticeViewOKClick(NoticeView pSender)
	{
		pSender.gameObject.SetActive(false);
	}
	
	private void MsgNoticeViewExitClik(NoticeView pSender)
	{
		pSender.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Does nothing, because MsgNoticeView passes bShowStop false and the stop button stays hidden
	/// in this view.
	/// </summary>
	private void MsgNoticeViewStopClik(NoticeView pSender)
	{
	}
	
	/// <summary>
	/// Unlike NoticeBoard, this sends the present request through DataManager without a callback.
	/// </summary>
	private void MsgNoticeViewAttribClik(NoticeView pSender)
	{
		if (pSender.lpData != null && !string.IsNullOrEmpty(pSender.lpData.strAttrib))
		{
			DataManager.Instance.RequestNoticePresent(pSender.lpData.strAttrib);
		}
	}

	/// <summary>
	/// Message-name entry point that hands a present result on to OnResultNoticeAttrib.
	/// </summary>
	void MsgResultNoticeAttrib(WEBRESULT pResult)
	{
		OnResultNoticeAttrib(pResult);
	}
}
