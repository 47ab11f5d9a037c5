/*
 * Reusable confirmation dialog: ChangeMessage fills the title, the message and an optional warning
 * and remembers a caller-chosen ID, and the OK or Cancel button sends that ID with the choice to
 * the notify target via SendMessage("MsgConfirmResult") before hiding the dialog.
 */
using UnityEngine;

public class ConfirmDlg : MonoBehaviour
{
    public enum CONFIRM
    {
        /// <summary>
        /// CLOSE is the first member, so a default CONFIRMRESULT carries CLOSE and ID 0.
        /// </summary>
        CLOSE,
        OK,
        CANCEL,
    }

    public struct CONFIRMRESULT
    {
        public long lNortifyID;
        public CONFIRM eResult;

        public CONFIRMRESULT( long lNortifyIDPrm = 0, CONFIRM eResultPrm = CONFIRM.CLOSE )
        {
            lNortifyID = lNortifyIDPrm;
            eResult = eResultPrm;
        }
    }

    [SerializeField]
    private UILabel m_lpTitle = null;
    [SerializeField]
    private UILabel m_lpMessage = null;
    [SerializeField]
    private UILabel m_lpWarning = null;
    [SerializeField]
    private GameObject m_lpOKBtn = null;
    [SerializeField]
    private GameObject m_lpCancelBtn = null;

    [SerializeField]
    protected GameObject m_lpNortifyTarget = null;
    /// <summary>
    /// Echoed back in every result so the receiver can tell which request was answered; it holds
    /// its value until the next ChangeMessage.
    /// </summary>
    protected long m_lNortifyID = 0;

    public GameObject mNortifyTarget
    {
        get { return m_lpNortifyTarget; }
        set { m_lpNortifyTarget = value; }
    }

    public void ChangeMessage(long lNortifyID, string strTitle, string strMessage, string strWaring = null, bool bActivate = true)
    {
        m_lNortifyID = lNortifyID;

        m_lpTitle.text = strTitle;
        m_lpMessage.text = strMessage;

        // The warning label is visible only for a non-null, non-empty warning, and its text is set
        // only then, so a hidden label keeps its old text.
        m_lpWarning.gameObject.SetActive(!string.IsNullOrEmpty(strWaring));

        if (m_lpWarning.gameObject.activeSelf)
        {
            m_lpWarning.text = strWaring;
        }

        // Passing bActivate as false updates the content without showing the dialog.
        gameObject.SetActive(bActivate);
    }

    private void Start()
    {
        // Either button may be unassigned; a missing button simply gets no handler.
        if (m_lpOKBtn)
        {
            UIEventListener.Get(m_lpOKBtn).onClick = OnOKButtonClick;
        }
        
        if (m_lpCancelBtn)
        {
            UIEventListener.Get(m_lpCancelBtn).onClick = OnCancelButtonClick;
        }
    }

    private void OnOKButtonClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        // Without a notify target, the click only plays the sound and hides the dialog.
        if (mNortifyTarget)
        {
            CONFIRMRESULT strmMessage = new CONFIRMRESULT(m_lNortifyID, CONFIRM.OK);
            mNortifyTarget.SendMessage("MsgConfirmResult", strmMessage);
        }
        gameObject.SetActive(false);
    }

    private void OnCancelButtonClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        if (mNortifyTarget)
        {
            CONFIRMRESULT strmMessage = new CONFIRMRESULT(m_lNortifyID, CONFIRM.CANCEL);
            mNortifyTarget.SendMessage("MsgConfirmResult", strmMessage);
        }
        gameObject.SetActive(false);
    }
}
