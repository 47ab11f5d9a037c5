/*
 * Single OK popup reached lazily through Instance: Message fills the main label, shows the warning
 * label only when a warning is given, and stores a callback that OkClick calls with 0 before
 * asking PopupControl to destroy the popup.
 */
using UnityEngine;
using System;

public class MessagePopup : MonoBehaviour
{
	static MessagePopup _Instance;
	public static MessagePopup Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(MessagePopup)) as MessagePopup;
			}
			return _Instance;
		}
	}
	public UILabel Label;
	public UILabel WarningLabel;
	public GameObject OkBtn;
	private bool BtnTouch;
	private Action<int> m_lpResultProc;

	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(OkBtn).onClick = this.OkClick;
	}

	void OnClose()
	{
		// Clears the cache only when it points at this object, so a different cached popup is
		// kept.
		if (_Instance == this) { _Instance = null; }
	}


	void MsgClose()			{	OnClose();	}

	public void Message(string strMsg, string strWarnig, Action<int> lpResultProc)
	{
		Label.text = strMsg;
		if (string.IsNullOrEmpty(strWarnig)) {
			WarningLabel.gameObject.SetActive(false);
		}else{
			WarningLabel.text = strWarnig;
			WarningLabel.gameObject.SetActive(true);
		}
		m_lpResultProc = lpResultProc;
	}

	public void OkClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj,SoundManagerSc.SoundType.BUTTON);
		if (m_lpResultProc != null) {
			m_lpResultProc(0);
		}
		PopupControl.Instance.PopupDestroy();
	}
}
