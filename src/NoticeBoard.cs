/*
 * Shows the server's notice list one notice at a time in a popup and then tells a listener it is
 * done. Start skips the fetch when the player has chosen to hide notices for today. Otherwise the
 * list request's callback parses the reply, and DisplayNextNotice moves m_iNextDisplay forward as
 * NoticeView reports OK clicks through SendMessage. Each path that ends the sequence, including
 * server errors and used-up retries, calls NortifyDisplayFinish, which sends
 * MsgNoticeDisplayFinish to mNortifyTarget. That target should be assigned before Start, because
 * the hide-for-today path finishes inside Start itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class NoticeBoard : MonoBehaviour
{
	[SerializeField]
	private NoticeView m_lpNoticeViewPrefab = null;
	private NoticeView m_lpNoticeView = null;

	[SerializeField]
	private MessageDlg m_lpMesageDlg = null;
	
	/// <summary>
	/// Index of the next list entry to show. Once DisplayNextNotice has run, it points one past the
	/// notice on screen.
	/// </summary>
	private int m_iNextDisplay = 0;
	/// <summary>
	/// Both server callbacks share this counter and it is never reset, so failures of the list
	/// request and of the present request count against the same WebServerInfo.iRetryLimit.
	/// </summary>
	private int m_iRetryCount = 0;
	private List<NoticeData> m_aNoticeList = new List<NoticeData>();

	protected GameObject m_lpNortifyTarget = null;
	public GameObject mNortifyTarget
	{
		get { return m_lpNortifyTarget; }
		set { m_lpNortifyTarget = value; }
	}
	
	[SerializeField]
	private Vector3 m_vNoticeViewOffset = Vector3.zero;

	/// <summary>
	/// Hides the result dialog each time the board is enabled, so a dialog left open from an
	/// earlier present request does not reappear.
	/// </summary>
	void OnEnable()
	{
		if (m_lpMesageDlg)
		{
			m_lpMesageDlg.gameObject.SetActive(false);
		}
	}
	
	// Use this for initialization
	void Start()
	{
		if (IsStopTime() == true)
		{
			NortifyDisplayFinish();
			return;
		}
		NetworkManager.Instance.RequestNoticeList(OnReceiveList);
	}
	
	/// <summary>
	/// Every branch shows a notice, sends the request again, or calls NortifyDisplayFinish, so the
	/// listener is told whenever the board gives up or finds nothing to show.
	/// </summary>
	protected void OnReceiveList(WEBRESULT pResult)
	{
		if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			int iListCount = MakeList(ref pResult.lpJson);
			if (iListCount > 0)
			{
				if (!DisplayNextNotice())
				{
					NortifyDisplayFinish();
				}
			}
			else
			{
				NortifyDisplayFinish();
			}
		}
		else
		{
			switch (pResult.eResult)
			{
			case WEBRESULT.CODE.NEED_UPDATE:
				GameSceneHelper.OnNeedUpdate(true);
				NortifyDisplayFinish();
				break;
			case WEBRESULT.CODE.BLOCKED_ACCOUNT:
				GameSceneHelper.OnBlockedAccount();
				NortifyDisplayFinish();
				break;
			case WEBRESULT.CODE.WRONG_ACCOUNT:
			case WEBRESULT.CODE.WRONG_TOKEN:
				GameSceneHelper.OnAccountError(true);
				NortifyDisplayFinish();
				break;
			default:
				// The counter is incremented before the check. With iRetryLimit 3, failures one to
				// three send the request again and the fourth ends the board, so four requests are
				// made in total.
				if ((++m_iRetryCount) > WebServerInfo.iRetryLimit)
				{
					NortifyDisplayFinish();
				}
				else
				{
					NetworkManager.Instance.RequestNoticeList(OnReceiveList);
				}
				break;
			}
		}
	}
	
	private int MakeList(ref JSONObject lpJson)
	{
		m_aNoticeList = ParsingListData(lpJson);
        m_iNextDisplay = 0;
        return m_aNoticeList.Count;
	}

	private void ClearList()
	{
        m_aNoticeList.Clear();
        m_iNextDisplay = 0;
	}

	/// <summary>
	/// If reading any entry throws, the catch empties the whole result, so one bad notice leaves
	/// the list empty rather than partly filled.
	/// </summary>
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
	/// Skips null entries and stops at the first notice that DisplayNotice accepts. It returns
	/// false when the list is used up or the view cannot be created. The second argument tells the
	/// view whether more entries follow: for three notices, indexes 0 and 1 pass true and index 2
	/// passes false.
	/// </summary>
	private bool DisplayNextNotice()
	{
		bool bResult = false;
		while (m_iNextDisplay < m_aNoticeList.Count)
		{
			if (m_aNoticeList[m_iNextDisplay] != null)
			{
				bResult = DisplayNotice(m_aNoticeList[m_iNextDisplay], m_iNextDisplay < m_aNoticeList.Count - 1);
			}
			++m_iNextDisplay;
			if (bResult)
			{
				break;
			}
		}
		return bResult;
	}

	/// <summary>
	/// Creates the popup from the prefab on first use and reuses it afterwards. A failed
	/// instantiate or a missing NoticeView component returns false, which callers treat as nothing
	/// left to show.
	/// </summary>
	private bool DisplayNotice(NoticeData lpData, bool bNextExist)
	{
		if (!m_lpNoticeView)
		{
			if (!m_lpNoticeViewPrefab) { return false; }
			GameObject lpInstance = NGUITools.AddChild(this.gameObject, m_lpNoticeViewPrefab.gameObject);
			if (!lpInstance) { return false; }
			m_lpNoticeView = lpInstance.GetComponent<NoticeView>();
			if (!m_lpNoticeView)
			{
				NGUITools.Destroy(lpInstance);
				return false;
			}
			NGUITools.SetLayer(lpInstance, this.gameObject.layer);

			lpInstance.transform.localPosition += m_vNoticeViewOffset;
			// Routes the view's button messages back to this board's Msg handlers.
			m_lpNoticeView.mNortifyTarget = this.gameObject;
		}
		m_lpNoticeView.InitData(lpData, bNextExist, true);
		return true;
	}

	private void NortifyDisplayFinish()
	{
		if (mNortifyTarget)
		{
			mNortifyTarget.SendMessage("MsgNoticeDisplayFinish", this.gameObject);
		}
	}
	
	public static void UpdateStopTime(DateTime pStopTime)
	{
		PlayerPrefs.SetString("NoticeStopTime", pStopTime.Ticks.ToString());
	}
	
	/// <summary>
	/// Reads the ticks saved by UpdateStopTime; a missing, unparsable or zero value means notices
	/// are shown. Only the local calendar day is compared, so pressing stop at 23:50 hides notices
	/// for ten minutes, and any later day shows them again.
	/// </summary>
	public static bool IsStopTime()
	{
		string strTmp = PlayerPrefs.GetString("NoticeStopTime", "0");
		long iTime;
		if (!long.TryParse(strTmp, out iTime))
		{
			iTime = 0L;
		}
		if (iTime == 0L)
		{
			return false;
		}
		DateTime rStopTime = new DateTime(iTime);
		DateTime rCurTime = DateTime.Now;
		return (rCurTime.Year == rStopTime.Year && rCurTime.Month == rStopTime.Month && rCurTime.Day == rStopTime.Day);
	}

	/// <summary>
	/// NoticeView reaches these private Msg handlers by name through SendMessage, so renaming one
	/// disconnects its button.
	/// </summary>
	private void MsgNoticeViewOKClick(NoticeView pSender)
	{
		// OK moves on to the next notice in the same view. Only after the last notice is the view
		// hidden and the listener notified.
		if (!DisplayNextNotice())
		{
			pSender.gameObject.SetActive(false);
			NortifyDisplayFinish();
		}
	}

	private void MsgNoticeViewExitClik(NoticeView pSender)
	{
		pSender.gameObject.SetActive(false);
		NortifyDisplayFinish();
	}

	private void MsgNoticeViewStopClik(NoticeView pSender)
	{
		// Saving the current time makes IsStopTime true for the rest of the current local day.
		UpdateStopTime(DateTime.Now);
		pSender.gameObject.SetActive(false);
		NortifyDisplayFinish();
	}

	/// <summary>
	/// Asks the server for the notice's attachment. The reply goes to OnResultRequestNoticePresent
	/// and neither advances nor closes the view.
	/// </summary>
	private void MsgNoticeViewAttribClik(NoticeView pSender)
	{
		if (pSender.lpData != null && !string.IsNullOrEmpty(pSender.lpData.strAttrib))
		{
			NetworkManager.Instance.RequestNoticePresent(pSender.lpData.strAttrib, OnResultRequestNoticePresent);
		}
	}
	
	protected void OnResultRequestNoticePresent(WEBRESULT pResult)
	{
		if(pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			// A reply that carries ATTACH gets one localized message and any other success gets
			// another. Either is shown only when a dialog is assigned.
			if (pResult.lpJson["DATA"].HasField("ATTACH") == true)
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
			switch(pResult.eResult)
			{
				case WEBRESULT.CODE.NEED_UPDATE:
					GameSceneHelper.OnNeedUpdate(true);
                    NortifyDisplayFinish();
					break;
				case WEBRESULT.CODE.BLOCKED_ACCOUNT:
					GameSceneHelper.OnBlockedAccount();
                    NortifyDisplayFinish();
					break;
				case WEBRESULT.CODE.WRONG_ACCOUNT:
				case WEBRESULT.CODE.WRONG_TOKEN:
					GameSceneHelper.OnAccountError(true);
                    NortifyDisplayFinish();
					break;
				default:
					if((++m_iRetryCount) > WebServerInfo.iRetryLimit)
					{
                        NortifyDisplayFinish();
					}
					else
					{
						NetworkManager.Instance.RequestNoticeList(OnReceiveList);
					}
					break;
			}
		}
	}
}
