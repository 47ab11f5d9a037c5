/*
 * Shows one selectable button of a message dialog: Init stores a return code, picks a background
 * sprite and sets the label and result callback, and Start hooks this object's click so each click
 * passes the stored code to that callback.
 */
using UnityEngine;
using System;

public class MessageButton : MonoBehaviour {
	[SerializeField]
	private UISprite						 m_lpBG;
	[SerializeField]
	private UILabel							 m_lpMessage;
	private int								 m_iReturnCode;
	private Action<int>						 m_lpResultFunc;
	public int iReturnCode { get { return m_iReturnCode; } }

	public struct INIT {
		public int iReturnCode;
		public int iBGNo;
		public string strMessage;
		public INIT(int iReturnCodeParam, int iBGNoParam, string strMessageParam) {
			iReturnCode = iReturnCodeParam;
			iBGNo		= iBGNoParam;
			strMessage	= strMessageParam;
		}
	}

	public void Init(MessageButton.INIT pInit, Action<int> lpResultFunc) {
		Init(pInit.iReturnCode, pInit.iBGNo, pInit.strMessage, lpResultFunc);
	}
	public void Init(int iReturnCode, int iBGNo, string strMessage, Action<int> lpResultFunc) {
		m_iReturnCode = iReturnCode;
		if (m_lpBG) {
			// Clamps the background number before building the sprite name, e.g. -3 gives
			// "Common_01", 5 gives "Common_05" and 20 gives "Common_14".
			if (iBGNo <= 0) {
				iBGNo = 1;
			}else if (iBGNo >= 13) {
				iBGNo = 14;
			}
			m_lpBG.spriteName = "Common_" + iBGNo.ToString("D2");
		}
		if (m_lpMessage) {
			m_lpMessage.text = strMessage;
		}
		m_lpResultFunc = lpResultFunc;
	}

	// Use this for initialization
	void Start () {
		UIEventListener.Get(this.gameObject).onClick = OnClickMsg;
	}
	
	private void OnClickMsg(GameObject obj) {
		if (m_lpResultFunc != null) {
			m_lpResultFunc(m_iReturnCode);
		}
	}
}
