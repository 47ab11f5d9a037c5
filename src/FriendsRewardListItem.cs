/*
 * FriendsRewardData is a plain holder for a friend's ID, nickname, message flag and Kakao data.
 * FriendsRewardListItem shows one FriendsData in a list row: InitData sets the nickname, clears
 * the info text and shows the row, or hides the row when the data is null. Accept and delete
 * clicks pass the row's data by name-based SendMessage to the notify target.
 */
using UnityEngine;

public class FriendsRewardData
{
	public string strUserID = string.Empty;
	public string strNick = string.Empty;
	public bool bMsgDisable;
	public KakaoFriendsData lpKakaoData = null;

	public FriendsRewardData()
	{
		strUserID = string.Empty;
		strNick = string.Empty;
		bMsgDisable = false;
		lpKakaoData = null;
	}
}

public class FriendsRewardListItem : MonoBehaviour
{
	[UnityEngine.SerializeField] UILabel m_lpNicknameText;
	[UnityEngine.SerializeField] UILabel m_lpInfoText;

	// 친구정보 버튼 오브젝트
	[UnityEngine.SerializeField] GameObject m_lpInfoBtn = null;
	// 친구신청버튼 오브젝트
	[UnityEngine.SerializeField] GameObject m_lpActionBtn = null;
	/// <summary>
	/// Filled on first use by FindBtnLabel from the first UILabel under the action button.
	/// </summary>
	private UILabel m_lpActionBtnLabel = null;
	// 친구삭제버튼 오브젝트
	[UnityEngine.SerializeField] GameObject	m_lpDeleteBtn = null;

	private FriendsData m_lpData	= null;

	public enum MODE
	{
		NONE		= -1,
		GAME		= 0,
		ACCEPT	= 1,
		REQUEST	= 2,
		INVITE	= 3,
	}
	MODE m_eMode = MODE.NONE;


	// 넛지 타겟
	protected GameObject m_lpNortifyTarget;
	/// <summary>
	/// The target must have MsgRequestReceive and MsgRequestDelete methods that take a FriendsData.
	/// </summary>
	public GameObject mNortifyTarget
	{
		get { return m_lpNortifyTarget; }
		set { m_lpNortifyTarget = value; }
	}

	/// <summary>
	/// Passing null data clears both labels and deactivates the row.
	/// </summary>
	public void InitData(MODE eMode, FriendsData pData)
	{
		FindBtnLabel();

		m_eMode		= eMode;
		m_lpData	= pData;

		if (m_lpData != null)
		{
			// 닉네임
			m_lpNicknameText.text = m_lpData.strNick;
			// Info string
			m_lpInfoText.text = string.Empty;

			// 아이템 활성화
			gameObject.SetActive(true);
		}
		else
		{
			// 닉네임
			m_lpNicknameText.text = string.Empty;
			m_lpInfoText.text = string.Empty;

			// 아이템 비활성화
			gameObject.SetActive(false);
		}
	}

	void FindBtnLabel()
	{
		// The search runs only while the label is still unset and takes the first UILabel found
		// under the action button.
		if (m_lpActionBtnLabel == null && m_lpActionBtn)
		{
			UILabel[] alpLabels = m_lpActionBtn.GetComponentsInChildren<UILabel>();
			if (alpLabels.Length > 0)
				m_lpActionBtnLabel = alpLabels[0];
		}
	}

	void ApplyButton()
	{
	}

	// 친구정보 버튼 클릭
	void OnInfoClick(GameObject obj)
	{
		if (m_lpData == null)
			return;
	}

	// 친구요청 수락 클릭
	void OnReceiveClick(GameObject obj)
	{
		// Clicks on a row with no data are ignored.
		if (m_lpData == null)
			return;

		if (mNortifyTarget)
			mNortifyTarget.SendMessage("MsgRequestReceive", m_lpData);
	}

	// 친구삭제 버튼 클릭
	void OnDeleteClick(GameObject obj)
	{
		if (m_lpData == null)
			return;

		if (mNortifyTarget)
			mNortifyTarget.SendMessage("MsgRequestDelete", m_lpData);
	}
}
