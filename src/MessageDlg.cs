/*
 * Simple notice dialog whose title and text are set by ChangeMessage; Awake and Start forward to
 * virtual hooks so subclasses can extend setup, and the default button handler only hides the
 * dialog.
 */
using UnityEngine;

public class MessageDlg : MonoBehaviour {
	#region inspector field.
	[SerializeField]
	protected UILabel m_lpTitle;
	[SerializeField]
	protected UILabel m_lpMessage;
	[SerializeField]
	protected GameObject m_lpBtn;
	#endregion

	#region public method.
	public virtual void ChangeMessage(string strTitle, string strMessage, bool bActivate = true) {
		if (m_lpTitle) {
			// A null title shows as empty text, while the message is assigned as given.
			m_lpTitle.text = (strTitle != null) ? strTitle : string.Empty;
		}
		if (m_lpMessage) {
			m_lpMessage.text = strMessage;
		}
		gameObject.SetActive(bActivate);
	}
	#endregion

	#region Monobehaviour method
	void Awake() {
		OnAwake();
	}
	protected virtual void OnAwake() {
		
	}
	// Use this for initialization
	void Start () {
		OnOnStart();
	}
	protected virtual void OnOnStart() {
		if (m_lpBtn) {
			UIEventListener.Get(m_lpBtn).onClick = OnButtonClick;
		}
	}
	protected virtual void OnButtonClick(GameObject obj) {
		this.gameObject.SetActive(false);
	}
	#endregion
}
