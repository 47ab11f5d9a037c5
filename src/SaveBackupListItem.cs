/*
 * Shows one online backup entry as a list row and passes a press of its download button on to a
 * notify target. InitData with data fills the label from the GAME section and shows the row.
 * InitData with null clears the label, removes the click handler and hides the row.
 */
using UnityEngine;

public class SaveBackupListItem : MonoBehaviour {
	[SerializeField] private GameObject m_lpDownloadBtn = null;
	[SerializeField] private UILabel m_lpInfoText = null;

	private SaveBackupData m_lpData = null;
	protected GameObject m_lpNortifyTarget = null;
	public GameObject mNortifyTarget { get { return m_lpNortifyTarget; } set { m_lpNortifyTarget = value; } }

	//			InitData
	public void InitData (SaveBackupData pData) {
		m_lpData = pData;

		if (m_lpData != null) {
			JSONObject lpGame = m_lpData.lpDataJson[ "GAME" ];
			int iSeason = (int)lpGame["SEASON"].GetNumberValue();
			int iLevel = (int)lpGame["LEVEL"].GetNumberValue();
			// For example, strInfo "A" with SEASON 3 and LEVEL 12 gives the label "A(S:3 Lv12)";
			// the casts drop any fraction.
			m_lpInfoText.text = string.Format("{0}(S:{1} Lv{2})", m_lpData.strInfo, iSeason, iLevel);
			UIEventListener.Get(m_lpDownloadBtn).onClick = OnDownloadClick;
			gameObject.SetActive(true);
		} else {
			UIEventListener.Get(m_lpDownloadBtn).onClick = null;
			m_lpInfoText.text = string.Empty;
			gameObject.SetActive(false);
		}//if(m_lpData != null) else
	}//InitData()
	//!			InitData

	///						Button
	private void OnDownloadClick (GameObject obj) {
		if (m_lpData == null) {
			return;
		}//if( m_lpData == null )

		// SendMessage calls MsgDownload by name on the target's scripts and passes this row's
		// data; with no target set, the click does nothing.
		if (mNortifyTarget) {
			mNortifyTarget.SendMessage("MsgDownload", m_lpData);
		}//if( mNortifyTarget )
	}//OnDownloadClick()
	///						Button
}
