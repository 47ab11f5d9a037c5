/*
 * Auto-closing dialog that also shows a countdown and reports a result code through a callback.
 * ChangeMessage stores the callback and the code to report on timeout, sets one time format per
 * state and then launches through the base class. Each frame OnActRun writes the remaining time,
 * and when the dialog reaches HIDE it passes the timeout code to the callback; button presses send
 * their own codes to the same callback.
 */
using System;
using UnityEngine;

public class MessageAutoCloseTimerDlg : MessageAutoCloseDlg
{
    public enum TIMEOUTPUT
    {
        SECOND,
        HOUR
    }

    [SerializeField] private MessageButton m_lpMessageBtn;
    [SerializeField] private UILabel m_lpTimeText;
    [SerializeField] private UIBarButton m_lpCancelObj;

    private Action<int> m_lpResultFunc;
    private int m_iTimeOverReturnCode;
    /// <summary>
    /// One format per STATE value (HIDE, VIEW, CLOSE), picked by the current state; missing or
    /// empty entries become empty strings.
    /// </summary>
    private string[] m_strTimeMsgForm = new string[3];
    private TIMEOUTPUT m_eOutput = TIMEOUTPUT.HOUR;

    #region public method
    public virtual void ChangeMessage(string strMessage, string[] strTimeMsgForm, Vector3 vPos, MessageButton.INIT pMsgBtnInit, Action<int> lpResultFunc, int iTimeOverReturnCode, bool bCancelEnable = false, float[] afTerm = null, bool bTimeReset = true, TIMEOUTPUT eOutput = TIMEOUTPUT.SECOND)
    {
        // A call with a lower timeout code than the current one is ignored, and an equal code is
        // ignored unless bTimeReset is set; for example while code 2 is showing, a later call with
        // code 1 is dropped.
        if (iTimeOverReturnCode < m_iTimeOverReturnCode) return;
        if (!bTimeReset && iTimeOverReturnCode == m_iTimeOverReturnCode) return;

        m_lpResultFunc = lpResultFunc;
        m_iTimeOverReturnCode = iTimeOverReturnCode;

        if (m_lpMessageBtn) m_lpMessageBtn.Init(pMsgBtnInit, OnBtnClick);

        if (strTimeMsgForm != null)
        {
            for (int i = 0; i < m_strTimeMsgForm.Length; ++i)
            {
                if (i >= strTimeMsgForm.Length || string.IsNullOrEmpty(strTimeMsgForm[i])) m_strTimeMsgForm[i] = string.Empty;
                else m_strTimeMsgForm[i] = strTimeMsgForm[i];
            }
        }
        else
        {
            for (int i = 0; i < m_strTimeMsgForm.Length; ++i) m_strTimeMsgForm[i] = string.Empty;
        }

        m_eOutput = eOutput;

        if (afTerm != null) ChangeTerms(afTerm);

        // Resolves to the base overload taking a Vector3, which sets the text and launches the
        // dialog.
        ChangeMessage(strMessage, vPos);

        if (m_lpCancelObj)
        {
            m_lpCancelObj.Init(new UIBarButton.UIAction[] { new UIBarButton.UIAction(OnCancelClick) });
            m_lpCancelObj.gameObject.SetActive(bCancelEnable);
        }
    }

    public string SecondsToString(int iSeconds)
    {
        TimeSpan t = new TimeSpan(0, 0, iSeconds);
        // TotalHours keeps hours past 24; for example 90061 seconds gives 25:01:01.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)t.TotalHours, t.Minutes, t.Seconds);
    }
    #endregion

    #region override method
    protected override int OnActRun()
    {
        base.OnActRun();

        if (m_lpTimeText)
        {
            // The time shown is truncated to whole seconds, and during CLOSE it counts down the
            // fade term, not the view term.
            m_lpTimeText.text = string.Format(m_strTimeMsgForm[(int)m_eState],
                                              m_eOutput == TIMEOUTPUT.HOUR ? SecondsToString((int)m_fActTime) : ((int)m_fActTime).ToString());
        }

        // The base call sets HIDE, so the timeout code reaches the callback on the frame the fade
        // ends.
        if (m_eState == STATE.HIDE) OnBtnClick(m_iTimeOverReturnCode);

        return 0;
    }
    #endregion

    #region private, protected method
    private void OnBtnClick(int iCode)
    {
        if (m_lpResultFunc != null) m_lpResultFunc(iCode);
    }

    private void OnCancelClick()
    {
        PopupControl.Instance.CloseTimerMessage();
    }
    #endregion
}
