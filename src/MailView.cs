/*
 * Shows one MailData in a detail panel: InitData fills the text, buttons and attachment icons and
 * then shows the panel, and given null it clears and hides itself. Receive is offered only for
 * mail not yet in RECEIVE state and Delete only for mail in it. Clicks are not handled here; they
 * go by SendMessage to mNortifyTarget as MsgRequestReceive or MsgRequestDelete, carrying the mail
 * last passed to InitData.
 */
using UnityEngine;

public class MailView : MonoBehaviour
{
	[SerializeField] private GameObject m_lpCloseBtn;
	[SerializeField] private UILabel m_lpTitleText;
	[SerializeField] private UILabel m_lpMessageText;
	[SerializeField] private GameObject m_lpReceiveBtn;
	[SerializeField] private GameObject m_lpDeleteBtn;
	[SerializeField] private IconCount[] m_alpIconCount;

	MailData m_lpData;

	/// <summary>
	/// Set by the owner; while it is unset, Receive and Delete clicks do nothing.
	/// </summary>
	protected GameObject m_lpNortifyTarget;
	public GameObject mNortifyTarget
	{
		get { return m_lpNortifyTarget; }
		set { m_lpNortifyTarget = value; }
	}

	public void InitData(MailData pData)
	{
		m_lpData = pData;

		if(m_lpData != null) 
		{
			// 件名表示しません。
			m_lpTitleText.text = string.Empty;

			// 本文表示する。
			m_lpMessageText.text = m_lpData.strTitle;

			if(m_lpData.eState != MAILSTATE.RECEIVE) 
			{
				UIButtonState.OnOffButton(m_lpReceiveBtn, true, OnReceiveClick);
				UIButtonState.OnOffButton(m_lpDeleteBtn, false, OnDeleteClick);
			}
			else
			{
				UIButtonState.OnOffButton(m_lpReceiveBtn, false, OnReceiveClick);
				UIButtonState.OnOffButton(m_lpDeleteBtn, true, OnDeleteClick);
			}
		}
		else
		{
			UIButtonState.OnOffButton(m_lpReceiveBtn, false, OnReceiveClick);
			UIButtonState.OnOffButton(m_lpDeleteBtn, false, OnDeleteClick);

			// クリアする
			m_lpMessageText.text = string.Empty;

			gameObject.SetActive(false);
			return;
		}

		// メールアタッチ
		int j = 0;
		// Icon names follow the GAMEATTACH order, and amAttach uses the same indices, so index i
		// picks both the amount and the icon passed to IconCount.Init.
		string[] strItemImgPath = new string[16]
		{
			"coin_icon",				// GAMEATTACH.COIN = 0
			"jewel_icon",				// GAMEATTACH.JEWEL 
			"slate_icon",				// GAMEATTACH.SLATE
			"fanletter_icon",			// GAMEATTACH.FANCARD
			"upgrade_stone_01",			// GAMEATTACH.UP_B
			"upgrade_stone_02",			// GAMEATTACH.UP_S
			"upgrade_stone_03",			// GAMEATTACH.UP_G
			"raid_key",					// GAMEATTACH.KEY_CARD
			"Tower_HonorCoin02",		// GAMEATTACH.TOWER_POINT
			"anger_icon",				// GAMEATTACH.ANGERGAUGE
			"weapon_icon_on",			// GAMEATTACH.WEAPON_POINT
			"exp_icon",					// GAMEATTACH.COMMAND_ENHANCE
			"anger_icon",				// GAMEATTACH.COMMAND_ANGERGUAGE
			"anger_icon",				// GAMEATTACH.COMMAND_MOUNT_ANGERGUAGE
			"buff_06",					// GAMEATTACH.COMMAND_MOUNT_CRITICAL
			"buff_07"					// GAMEATTACH.COMMAND_MOUNT_COMBO
		}; 

		// Only positive amounts get an icon, packed from slot 0. For example amounts at indices 0
		// and 3 fill slots 0 and 1, and once the slots run out the remaining amounts are not
		// shown.
		for(int i = 0; i < m_lpData.amAttach.Length; ++i) 
		{
			if(m_lpData.amAttach[i] <= 0) continue;

			m_alpIconCount[j].Init(strItemImgPath, i, GameAttach.CountForm((GAMEATTACH)i, m_lpData.amAttach[i]));
			m_alpIconCount[j].gameObject.SetActive(true);

			if(++j >= m_alpIconCount.Length) break;
		}

		// Slots from j onward are hidden so icons from a previously shown mail do not stay
		// visible.
		for(int i = j; i < m_alpIconCount.Length; ++i) 
		{
			m_alpIconCount[i].gameObject.SetActive(false);
		}

		gameObject.SetActive(true);
	}

	// Use this for initialization
	void Start () 
	{
		if(m_lpCloseBtn) 
		{
			UIEventListener.Get(m_lpCloseBtn).onClick = OnExitClick;
		}
	}

	void OnExitClick(GameObject obj)
	{
		// 効果音実行
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		gameObject.SetActive(false);
	}

	void OnReceiveClick(GameObject obj)
	{
		if(m_lpData == null) return;

		if(mNortifyTarget) 
			mNortifyTarget.SendMessage ("MsgRequestReceive", m_lpData, SendMessageOptions.RequireReceiver);
	}

	void OnDeleteClick(GameObject obj)
	{
		if(m_lpData == null) return;

		if(mNortifyTarget) 
			mNortifyTarget.SendMessage ("MsgRequestDelete", m_lpData, SendMessageOptions.RequireReceiver);
	}
}
