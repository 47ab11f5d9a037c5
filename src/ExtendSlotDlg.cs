/*
 * Base for dialogs that buy a timed slot extension. On enable it points the optional confirm
 * dialog at this object, hides it and starts a timer coroutine; on disable it stops the timer;
 * Start binds the purchase button. Subclasses override these hooks, the timer body and the click,
 * and the base timer only clears its handle.
 */
using UnityEngine;
using System.Collections;

public class ExtendSlotDlg : MonoBehaviour
{
    [SerializeField]
    protected UILabel       m_lpCommentText;
    [SerializeField]
    protected UILabel       m_lpTimerText;
    [SerializeField]
    protected GameObject    m_lpPurchaseButton;
    [SerializeField]
    protected UILabel       m_lpPurchaseButtonText;
    [SerializeField]
    protected UILabel       m_lpCostText;
    [SerializeField]
    protected ConfirmDlg    m_lpConfirmDlg;

    /// <summary>
    /// Non-null while a timer runs. Every timer body must null it when it ends, or StartUpdateTimer
    /// will not start another.
    /// </summary>
    protected IEnumerator   m_lpCoUpdateTimerProc;

    /* - MonoBehaviour */

    void OnEnable()
    {
        OnOnEnable();
    }

    protected virtual void OnOnEnable()
    {
        if (m_lpConfirmDlg)
        {
            m_lpConfirmDlg.mNortifyTarget = gameObject;
            m_lpConfirmDlg.gameObject.SetActive(false);
        }

        StartUpdateTimer();
    }

    void OnDisable()
    {
        OnOnDisable();
    }

    protected virtual void OnOnDisable()
    {
        StopUpdateTimer();
    }

    // Use this for initialization
	void Start()
    {
        OnStart();	
	}

    protected virtual void OnStart()
    {
        if (m_lpPurchaseButton)
            UIEventListener.Get(m_lpPurchaseButton).onClick = OnClickPurchase;
    }

    /* - member method */

    protected virtual IEnumerator CoUpdateTimerProc()
    {
        // Clears the handle before ending so a later start is not blocked.
        m_lpCoUpdateTimerProc = null;
        yield break;
    }

    protected virtual void StartUpdateTimer()
    {
        // Ignored while a timer is already running.
        if (null != m_lpCoUpdateTimerProc)
            return;

        m_lpCoUpdateTimerProc = this.CoUpdateTimerProc();
        StartCoroutine(m_lpCoUpdateTimerProc);
    }

    protected virtual void StopUpdateTimer()
    {
        if (null == m_lpCoUpdateTimerProc)
            return;

        StopCoroutine(m_lpCoUpdateTimerProc);
        m_lpCoUpdateTimerProc = null;
    }

    protected virtual void OnClickPurchase(GameObject pGameObject)
    {
    }

    /* confirmdlg categoryid 0 */
    protected virtual void MsgConfirmResult(ConfirmDlg.CONFIRMRESULT pResult)
    {
        // Only notify id 0 with OK extends the accessory slots, for the configured day count.
        if (pResult.lNortifyID == 0 && ConfirmDlg.CONFIRM.OK == pResult.eResult)
        {
            DataManager.Instance.ExpandAccessarySlot(GameManager.iAccessarySlotExtendDay);
        }
    }

    protected virtual void MsgChangeLanguage()
    {
        // Reruns the enable setup to refresh localized text, which also hides the confirm dialog
        // again.
        OnOnEnable();
    }
}
