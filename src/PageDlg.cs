/*
 * Shows a "current/total" page label and enables previous and next buttons for paging. Each setter
 * stores the new page info and redraws only when something changed. Button clicks do not change
 * the page here; they are forwarded as MsgPrevPage or MsgNextPage messages to mNortifyTarget,
 * which is expected to work out the new page and call back.
 */
using UnityEngine;

public class PageDlg : MonoBehaviour
{
    [SerializeField]
    UILabel m_lpPageText = null;

    [SerializeField]
    GameObject m_lpPrevButton = null;

    [SerializeField]
    GameObject m_lpNextButton = null;

    protected GameObject m_lpNortifyTarget = null;

    // page data.
    string m_strPageTextForma = "{0}/{1}";
    /// <summary>
    /// Starts at 0/0, so both buttons are off until a total is set.
    /// </summary>
    PAGEINFO m_rPage = new PAGEINFO(0, 0);

    public GameObject mNortifyTarget
    {
        get { return m_lpNortifyTarget; }
        set { m_lpNortifyTarget = value; }
    }

    void Start()
    {
        ApplyState();
    }

    public void ChangeTortalPage(int iVal)
    {
        // An unchanged value returns early, which skips the redraw.
        if (m_rPage.iTotal == iVal)
            return;

        m_rPage.iTotal = iVal;
        ApplyState();
    }

    public void ChangeCurrentPage(int iVal)
    {
        if (m_rPage.iCurrent == iVal)
            return;

        m_rPage.iCurrent = iVal;
        ApplyState();
    }

    public void Chage(PAGEINFO pValue)
    {
        // Redraws only when PAGEINFO.Change reports true.
        if (m_rPage.Change(pValue) == false)
            return;

        ApplyState();
    }

    void ApplyState()
    {
        if (m_lpPageText)
            m_lpPageText.text = string.Format(m_strPageTextForma, m_rPage.iCurrent, m_rPage.iTotal);

        if (m_lpPrevButton)
        {
            // Prev is on from page 2 upward and Next while current is below total; for example,
            // 1/5 enables only Next and 5/5 enables only Prev.
            UIButtonState.OnOffButton(m_lpPrevButton,
            m_rPage.iCurrent > 1, 
            OnClickPrev, null);
        }

        if (m_lpNextButton)
        {
            UIButtonState.OnOffButton(m_lpNextButton,
            m_rPage.iCurrent < m_rPage.iTotal, 
            OnClickNext, null);
        }
    }

    void OnClickPrev(GameObject pSender)
    {
        // With no target assigned, clicks do nothing; DontRequireReceiver avoids an error when the
        // target has no handler.
        if( mNortifyTarget )
            mNortifyTarget.SendMessage("MsgPrevPage", SendMessageOptions.DontRequireReceiver);
    }

    void OnClickNext(GameObject pSender)
    {
        if (mNortifyTarget)
            mNortifyTarget.SendMessage("MsgNextPage", SendMessageOptions.DontRequireReceiver);
    }
}
