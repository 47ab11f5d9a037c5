/// <summary>
/// Bulletin popup.
/// </summary>
using UnityEngine;

public class BulletinPopup : MonoBehaviour {
	private static BulletinPopup _Instance;

	/// <summary>
	/// Tab values double as indexes into m_alpListView and m_alpTabBtn; NUM is the count, not a
	/// tab.
	/// </summary>
	public enum TAB {
		NOTICE = 0,
		MAIL,
		NUM,
	}

	[SerializeField] private	UIOnOff		m_lpStateUI;
	[SerializeField] private	GameObject	m_lpCloseBtn;

	[SerializeField] private	UILabel		m_lpMessage;

	/// <summary>
	/// Starts at NOTICE, the enum default of 0, so the notice list shows first.
	/// </summary>
	private						TAB			m_eCurrentTab;
	
	[SerializeField] private	GameObject[]	m_alpListView	= new GameObject[2];
	[SerializeField] private	UITabButton[]	m_alpTabBtn		= new UITabButton[2];

	public static BulletinPopup Instance {
		get {
			if(_Instance == null) {
				_Instance = FindObjectOfType<BulletinPopup>();
			}
			return _Instance;
		}
	}

	private void Awake() {		
		// Every list view starts hidden, and ApplyTab in Start then shows only the selected one.
		for (int i = 0; i < m_alpListView.Length; i++) {	m_alpListView[i].SetActive (false);	}
	}

	void OnEnable() {
	}

	private void Start() {
		if (m_lpCloseBtn) {	UIEventListener.Get(m_lpCloseBtn).onClick = OnExitClick;	}
		for (int i = 0; i < m_alpTabBtn.Length; i++) {
			if (m_alpTabBtn[i]) {
				// Each button gets its array index as its code, which OnTabClick casts back to
				// TAB.
				m_alpTabBtn[i].Init (i, OnTabClick);
				m_alpTabBtn[i].OnChangeSelect ((int)m_eCurrentTab);
			}
		}

		ApplyTab ();
	}

	private void OnClose() {
		if(_Instance == this) {
			_Instance = null;
		}
	}

	private void MsgClose() {
		OnClose();
	}

	private void OnExitClick(GameObject obj) {
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		PopupControl.Instance.PopupDestroy();
	}

	private void ApplyTab(){
		for (int i = 0; i < m_alpTabBtn.Length; i++) {
			if (m_alpTabBtn[i]) {	m_alpTabBtn[i].OnChangeSelect((int)m_eCurrentTab);	}
		}
		for (int i = 0; i < m_alpListView.Length; i++) {
			if (m_alpListView[i]) {	m_alpListView[i].SetActive ((int)m_eCurrentTab == i);	}
		}
		// The state UI follows whether the MAIL view (index 1) is showing, so m_alpListView needs
		// at least two entries.
		m_lpStateUI.ChangeState (m_alpListView [1].activeInHierarchy);
	}
	
	private void OnTabClick(int iCode){
		// Clicking the tab already selected does nothing.
		if ((int)m_eCurrentTab != iCode) {
			m_eCurrentTab = (TAB)iCode;
			ApplyTab ();
		}		
	}
}
