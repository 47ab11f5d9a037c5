/*
 * Fills a dialog from an array of button setups, showing one pooled MessageButton per setup and
 * hiding the rest. A button click reports its return code back to OnClickButton, which plays a
 * sound, hides the dialog and then forwards the code by method name to the notify target through
 * SendMessage.
 */
using UnityEngine;

public class MessageButtonDlgBox : MonoBehaviour {
	[SerializeField]
	private MessageButton[]					 m_alpMsgBtn;
	[SerializeField]
	private UILabel							 m_lpMainMessage;
	protected bool							 BtnTouch;
	protected GameObject					 m_lpNortifyTarget;
	public GameObject						 mNortifyTarget { get { return m_lpNortifyTarget; } set { m_lpNortifyTarget = value; } }
	private string							 m_strMsgFuncName = string.Empty;

	public void Init(string strMainMsg, MessageButton.INIT[] alpMsgBtnInit, GameObject pNortifyTarget, string strMsgFuncName) {
		if (m_lpMainMessage) {
			m_lpMainMessage.text = strMainMsg;
		}
		int i;
		for (i = 0; i < alpMsgBtnInit.Length; ++i) {
			if (i >= m_alpMsgBtn.Length) { break; }
			if (m_alpMsgBtn[i] == null) { continue; }
			m_alpMsgBtn[i].Init(alpMsgBtnInit[i], OnClickButton);
			m_alpMsgBtn[i].gameObject.SetActive(true);
		}
		// Continues from where the first loop stopped, so with 2 setups and 4 buttons the buttons
		// at 2 and 3 are hidden; setups beyond the button count are dropped.
		for (; i < m_alpMsgBtn.Length; ++i) {
			if (m_alpMsgBtn[i]) {
				m_alpMsgBtn[i].gameObject.SetActive(false);
			}
		}
		m_lpNortifyTarget	= pNortifyTarget;
		m_strMsgFuncName	= strMsgFuncName;
		BtnTouch			= false;
	}

	public void OnClickButton(int iReturnCode) {
		for (int i = 0; i < m_alpMsgBtn.Length; ++i) {
			if (m_alpMsgBtn[i] && iReturnCode == m_alpMsgBtn[i].iReturnCode) {
				SoundManagerSc.EffectPlaySound(m_alpMsgBtn[i].gameObject,SoundManagerSc.SoundType.BUTTON);
				break;
			}
		}
		this.gameObject.SetActive(false);
		if (mNortifyTarget && !string.IsNullOrEmpty(m_strMsgFuncName)) {
			mNortifyTarget.SendMessage(m_strMsgFuncName, iReturnCode);
		}
	}
}
