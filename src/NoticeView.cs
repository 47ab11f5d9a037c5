/*
 * Holds one notice parsed from server JSON and shows it in a popup whose buttons report to a
 * listener. InitData fills in the title, the message and an optional attachment button. It also
 * sets the OK label according to whether more notices follow, and shows or hides the stop button.
 * Each button plays a click sound and sends a named message, carrying this view, to
 * mNortifyTarget. That target decides whether to hide the popup or show the next notice.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class NoticeData
{
	public int iNoticeID = 0;
	public DateTime rSendTime = new DateTime();
	public string strTitle = string.Empty;
	public string strMessage = string.Empty;
	public string strAttrib = string.Empty;

	public NoticeData()
	{
		iNoticeID = 0;
		rSendTime = new DateTime();
		strTitle = string.Empty;
		strMessage = string.Empty;
	}

	public NoticeData(int iNoticeIDParam, DateTime rSendTimeParam = new DateTime(), MAILSTATE eStateParam = MAILSTATE.NONE, string strTitleParam = "", string strMessageParam = "")
	{
		iNoticeID = iNoticeIDParam;
		rSendTime = rSendTimeParam;
		strTitle = strTitleParam;
		strMessage = strMessageParam;
	}

	/// <summary>
	/// The DATE string is read as UTC when it names no zone. ATTRIB is optional; when it is absent,
	/// strAttrib stays empty and NoticeView hides the attachment button.
	/// </summary>
	public NoticeData(JSONObject lpJson)
	{
		iNoticeID = (int)lpJson["ID"].GetNumberValue();
		rSendTime = DateTime.Parse(lpJson["DATE"].str, null, System.Globalization.DateTimeStyles.AssumeUniversal);
		strTitle = lpJson["TITLE"].str;
		strMessage = lpJson["CONTENT"].str;
		if (lpJson.HasField("ATTRIB") == true) { strAttrib = lpJson["ATTRIB"].str; }
	}
}

public class NoticeView : MonoBehaviour
{
	[SerializeField]
	private GameObject m_lpCloseBtn = null;

	[SerializeField]
	private UILabelButton m_lpOkBtn = null;

	[SerializeField]
	private UILabelButton m_lpStopBtn = null;

	[SerializeField]
	private UILabel m_lpTitleText = null;

	[SerializeField]
	private UILabel m_lpMessageText = null;

	[SerializeField]
	private UILabelButton m_lpAttribButton = null;

	[SerializeField]
	private GameObject m_lpListParent = null;

	private NoticeData m_lpData;
	public NoticeData lpData
	{
		get { return m_lpData; }
	}

	protected GameObject m_lpNortifyTarget = null;
	public GameObject mNortifyTarget
	{
		get { return m_lpNortifyTarget; }
		set { m_lpNortifyTarget = value; }
	}


	/// <summary>
	/// Callers reuse one instance for several notices, so each call replaces the attachment and
	/// stop handlers rather than adding to them. Null data blanks the message and deactivates the
	/// popup, but the button labels are still updated.
	/// </summary>
	public void InitData(NoticeData pData, bool bNextExist, bool bShowStop)
	{
		m_lpData = pData;
		if (m_lpData != null)
		{
			m_lpTitleText.text = m_lpData.strTitle;
			m_lpMessageText.text = m_lpData.strMessage;
			ResizeContentCollider();
			if (!string.IsNullOrEmpty(m_lpData.strAttrib))
			{
				// The attachment button's label is the ATTRIB value itself, and its owner later
				// sends that same value to the server.
				m_lpAttribButton.ChangeLabel(m_lpData.strAttrib);
				m_lpAttribButton.lpRoot.SetActive(true);
				UIEventListener.Get(m_lpAttribButton.lpRoot).onClick = OnAttribClick;
			}
			else
			{
				m_lpAttribButton.lpRoot.SetActive(false);
				UIEventListener.Get(m_lpAttribButton.lpRoot).onClick = null;
			}
		}
		else
		{
			m_lpMessageText.text = string.Empty;
			this.gameObject.SetActive(false);
		}
		if (m_lpOkBtn)
		{
			// Uses one localized label when another notice follows and another for the last one.
			m_lpOkBtn.ChangeLabel(bNextExist ? LocaleManager.Instance.Text(10) : LocaleManager.Instance.Text(7));
		}
		if (m_lpStopBtn)
		{
			m_lpStopBtn.gameObject.SetActive(bShowStop);
			UIEventListener.Get(m_lpStopBtn.gameObject).onClick = bShowStop ? OnStopClick : (UIEventListener.VoidDelegate)null;
		}
	}

	void onEnable()
	{
		ResizeContentCollider();
	}

	// Use this for initialization
	void Start()
	{
		// The OK and close handlers are bound once here because they do not depend on which notice
		// is shown.
		if (m_lpOkBtn)
		{
			UIEventListener.Get(m_lpOkBtn.gameObject).onClick = OnOkClick;
		}
		if (m_lpCloseBtn)
		{
			UIEventListener.Get(m_lpCloseBtn).onClick = OnExitClick;
		}
	}

	void OnOkClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		if (m_lpNortifyTarget)
		{
			m_lpNortifyTarget.SendMessage("MsgNoticeViewOKClick", this);
		}
	}

	void OnExitClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		if (m_lpNortifyTarget)
		{
			m_lpNortifyTarget.SendMessage("MsgNoticeViewExitClik", this);
		}
	}
	void OnStopClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		if (m_lpNortifyTarget)
		{
			m_lpNortifyTarget.SendMessage("MsgNoticeViewStopClik", this);
		}
	}

	void OnAttribClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		if (m_lpNortifyTarget)
		{
			m_lpNortifyTarget.SendMessage("MsgNoticeViewAttribClik", this);
		}
	}

	/// <summary>
	/// Rebuilds the message label's collider for its new size, scrolls back to the top, and enables
	/// dragging only when the text is taller than the panel's visible area. A 400-high view with a
	/// 650-high label enables dragging. A 300-high label disables it on every UIDragScrollView
	/// under the list, inactive ones included.
	/// </summary>
	private void ResizeContentCollider()
	{
		NGUITools.AddWidgetCollider(m_lpMessageText.gameObject, true);
		
		UIScrollView lpScrollView = m_lpListParent ? m_lpListParent.GetComponent<UIScrollView>() : null;
		if (lpScrollView)
		{
			lpScrollView.SetDragAmount(0f, 0f, false);
			lpScrollView.UpdateScrollbars(true);
			bool bDrag = lpScrollView.GetComponent<UIPanel>().GetViewSize().y < m_lpMessageText.localSize.y;
			UIDragScrollView[] alpDragScroll = m_lpListParent.GetComponentsInChildren<UIDragScrollView>(true);
			for (int i = 0; i < alpDragScroll.Length; ++i)
			{
				alpDragScroll[i].enabled = bDrag;
			}
		}
	}
}
