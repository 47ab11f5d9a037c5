/*
 * Holds a friend's data and drives one row of a friends list. FriendsData copies the nickname and
 * message permission from a KakaoFriendsData record. FriendsListItem.InitData takes a mode and
 * that data, then fills the labels and sets the buttons for the mode, or hides the row when the
 * data is null. Clicks are forwarded by SendMessage to mNortifyTarget with the item itself.
 * FriendsListViewControlData groups the item list, its parent and the prefab used to create rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//###################################################
public class FriendsData
{
	public string strUserID = string.Empty;
	public string strNick = string.Empty;
	public bool bMsgDisable = false;
	public KakaoFriendsData lpKakaoData = null;

	public FriendsData()
	{
		this.strUserID = string.Empty;
		this.strNick = string.Empty;
		this.bMsgDisable = false;
		this.lpKakaoData = null;
	}
	
	public FriendsData(KakaoFriendsData pKakaoData)
	{
		this.strNick = pKakaoData.strNicName;
		// Permission is stored inverted, so bMsgDisable is true when the record disallows
		// messages; strUserID keeps its initializer value.
		this.bMsgDisable = !pKakaoData.bAllowedMsg;
		this.lpKakaoData = pKakaoData;
	}
}

//###################################################
public class FriendsListItem : MonoBehaviour 
{
	public enum MODE
	{
		NONE = -1,
		GAME,
		ACCEPT,
		REQUEST,
		INVITE,
	};

	//-------------------------------------------
	[SerializeField]
	private UILabel		m_lpNicknameText;
	[SerializeField]
	private UILabel		m_lpInfoText;
	[SerializeField]
	private GameObject	m_lpInfoBtn;
	[SerializeField]
	private GameObject	m_lpActionBtn	= null;
	private UILabel		m_lpActionBtnLabel;

	[SerializeField]
	private GameObject	m_lpDeleteBtn;
	[SerializeField]
	private UITexture	m_lpThumnali;

	//-------------------------------------------
	private MODE		m_eMode	= MODE.NONE;
	public MODE eMode
	{
		get { return m_eMode; }
	}

	//-------------------------------------------
	private FriendsData m_lpData;
	public FriendsData rData
	{
		get { return m_lpData; }
	}
	protected GameObject m_lpNortifyTarget;
	public GameObject mNortifyTarget
	{
		get { return m_lpNortifyTarget; }
		set { m_lpNortifyTarget = value; }
	}

	//-------------------------------------------
	public void InitData(MODE eMode, FriendsData pData)
	{
		// Caches the action button's label before ApplyButton needs it.
		this.FindBtnLabel();

		this.m_eMode = eMode;
		this.m_lpData = pData;
		if(this.m_lpData != null)
		{
			this.m_lpNicknameText.text = this.m_lpData.strNick;
			this.m_lpInfoText.text = InfoText();
			if(m_lpThumnali)
			{
			}
			this.gameObject.SetActive(true);

			ApplyButton();
		}
		else
		{
			this.m_lpNicknameText.text = string.Empty;
			this.m_lpInfoText.text = string.Empty;
			this.gameObject.SetActive(false);
		}
	}

	private void FindBtnLabel()
	{
		// Looks the label up only once, taking the first UILabel under the action button.
		if(!m_lpActionBtnLabel && m_lpActionBtn)
		{
			UILabel[] aList = m_lpActionBtn.GetComponentsInChildren<UILabel>();
			if(aList.Length > 0)
				m_lpActionBtnLabel = aList[0];
		}
	}

	/// <summary>
	/// GAME and ACCEPT leave the text empty before the OS suffix. REQUEST and INVITE show the
	/// relation, or a fixed notice when messages are disallowed. It always reads lpKakaoData, so
	/// the data must have one.
	/// </summary>
	private string InfoText()
	{
		string strInfo = string.Empty;
		switch(m_eMode)
		{
		case MODE.GAME: {} break;
		case MODE.ACCEPT: {} break;
		case MODE.REQUEST:
			{
				strInfo = m_lpData.lpKakaoData.bAllowedMsg ? KakaoFriendsData.RelationString(m_lpData.lpKakaoData.eRelation) : "선물받기를 원하지 않는 친구입니다.";
			} break;
		case MODE.INVITE:
			{
				strInfo = m_lpData.lpKakaoData.bAllowedMsg ? KakaoFriendsData.RelationString(m_lpData.lpKakaoData.eRelation) : "초대받기를 원하지 않는 친구입니다.";
			} break;
		}
		strInfo += string.Format(" ({0})", m_lpData.lpKakaoData.strTalkOS.ToUpper());
		return strInfo;
	}
	
	/// <summary>
	/// GAME and ACCEPT keep the delete button. REQUEST and INVITE hide it and make the action
	/// button depend on the friend's message setting.
	/// </summary>
	private void ApplyButton()
	{
		switch(m_eMode)
		{
		case MODE.GAME:
			{
				if(m_lpActionBtnLabel)
				{
					m_lpActionBtnLabel.text = LocaleManager.Instance.Text(70);
				}

				if(m_lpDeleteBtn)
				{
					m_lpDeleteBtn.SetActive(true);
				}
			} break;

		case MODE.ACCEPT:
			{
				if(m_lpActionBtnLabel)
				{
					m_lpActionBtnLabel.text = LocaleManager.Instance.Text(71);
				}

				if(m_lpDeleteBtn)
				{
					m_lpDeleteBtn.SetActive(true);
				}
			} break;

		case MODE.REQUEST:
			{
				if(m_lpActionBtnLabel)
				{
					m_lpActionBtnLabel.text = LocaleManager.Instance.Text(70);
				}

				if(m_lpDeleteBtn)
				{
					m_lpDeleteBtn.SetActive(false);
				}

				ApplyEnableMsg();
			} break;

		case MODE.INVITE:
			{
				if(m_lpActionBtnLabel)
				{
					m_lpActionBtnLabel.text = LocaleManager.Instance.Text(73);
				}

				if(m_lpDeleteBtn)
				{
					m_lpDeleteBtn.SetActive(false);
				}
				
				ApplyEnableMsg();
			} break;
		}
	}

	private void ApplyEnableMsg()
	{
		if(m_lpActionBtn)
		{
			m_lpActionBtn.SendMessage("MsgOnOff", !m_lpData.bMsgDisable);
			// Binds OnActionClick only when messages are allowed, so the button sent the off state
			// has no handler.
			UIEventListener.Get(m_lpActionBtn).onClick = m_lpData.bMsgDisable ? null : (OnActionClick);
		}
	}

	//-------------------------------------------
	void OnInfoClick(GameObject obj)
	{
		if(m_lpData == null)
			return;
	}
	
	void OnActionClick(GameObject obj)
	{
		if(m_lpData == null)
			return;

		// With no notify target set, the click is dropped.
		if(mNortifyTarget)
		{
			mNortifyTarget.SendMessage("MsgAction", this);
		}
	}
	
	void OnDeleteClick(GameObject obj)
	{
		if(m_lpData == null)
			return;

		if(mNortifyTarget)
		{
			mNortifyTarget.SendMessage("MsgRequestDelete", this);
		}
	}

	//-------------------------------------------
	public void OnThumbnailDownloaded(KAKAOTHUMBNAIL pParam)
	{
		// Thumbnails arrive for many users, and only the one whose ID matches this row's friend is
		// applied.
		if((m_lpData.lpKakaoData != null) && (pParam.lUserID == m_lpData.lpKakaoData.lUserID) && m_lpThumnali)
		{
			m_lpThumnali.mainTexture = pParam.lpThumbnailImg;
		}
	}
}

//###################################################
public class FriendsListViewControlData
{
	public List<FriendsListItem> lpaItemList;
	public GameObject lpListParent;
	public UnityEngine.Object lpItemPrefab;
}
