/*
 * Accessory slot extension dialog. On enable it fills the comment, button and cost text, and its
 * timer shows the remaining extension time each second. A purchase checks honor against the cost,
 * then asks through the confirm dialog, or extends at once if none is set. MsgExtendAccessorySlot
 * restarts the timer after an extension.
 */
using UnityEngine;
using System;
using System.Collections;

public class ExtendSlotDlgAccessary : ExtendSlotDlg
{
    /* - MonoBehaviour */

    /* - ExtendSlotDlg */

    protected override void OnOnEnable()
    {
        if (m_lpCommentText)
            m_lpCommentText.text = string.Format(LocaleManager.Instance.Text(1727), GameManager.iNumAccessorySlotExtend);

        // A nonzero limit time picks button text 1723; zero picks 1722.
        if (UserData.GameData.rUserAccessaryExtendLimitUtcTime.Ticks > 0)
        {
            if (m_lpPurchaseButtonText)
                m_lpPurchaseButtonText.text = LocaleManager.Instance.Text(1723);
        }
        else if (m_lpPurchaseButtonText)
            m_lpPurchaseButtonText.text = LocaleManager.Instance.Text(1722);

        if (m_lpCostText)
            m_lpCostText.text = GameManager.iAccessarySlotExtendCost.ToString();

        // The base call comes last so the texts are set before the timer starts.
        base.OnOnEnable();
    }

    protected override IEnumerator CoUpdateTimerProc()
    {
        if (null != m_lpTimerText)
        {   
            // Loops while a limit time is stored; a past limit shows 00:00:00 until the value
            // becomes zero.
            while (UserData.GameData.rUserAccessaryExtendLimitUtcTime.Ticks > 0)
            {
                TimeSpan remain = GameManager.CalcRemainUtcTime(UserData.GameData.rUserAccessaryExtendLimitUtcTime);
                if (remain.Ticks > 0)
                {
                    int remaindays = (int)remain.TotalDays;
                    // A day or more shows whole days plus one, e.g. 2.5 days left shows 3. Under a
                    // day it shows hh:mm:ss such as 05:07:09.
                    if (remaindays > 0)
                        m_lpTimerText.text = string.Format(LocaleManager.Instance.Text(211), (remaindays + 1));
                    else
                        m_lpTimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remain.Hours, remain.Minutes, remain.Seconds);
                }
                else
                    m_lpTimerText.text = "00:00:00";

                yield return new WaitForSeconds(1.0f);
            }

            //0인 상태 유지
            m_lpTimerText.text = "00:00:00";
        }

        // Clearing the handle lets MsgExtendAccessorySlot start a fresh timer later.
        m_lpCoUpdateTimerProc = null;
    }

    protected override void OnClickPurchase(GameObject pGameObject)
    {
        if (UserData.GameData.UserHonor < GameManager.iAccessarySlotExtendCost)
        {
            PopupControl.Instance.BasePopup();
            BasePopup.Instance.SetInfo(BasePopup.TYPE.HONOR_FAIL);
        }
        else
        {
            if (m_lpConfirmDlg)
            {
                // Template 1724 or 1725 is chosen by whether a limit time is stored, and it
                // receives the day count and cost.
                string s = string.Format(UserData.GameData.rUserAccessaryExtendLimitUtcTime.Ticks > 0 ? LocaleManager.Instance.Text(1724) : LocaleManager.Instance.Text(1725), GameManager.iAccessarySlotExtendDay, GameManager.iAccessarySlotExtendCost);
                // Notify id 0 is the only id MsgConfirmResult acts on.
                m_lpConfirmDlg.ChangeMessage(0, LocaleManager.Instance.Text(1720), s, string.Format(LocaleManager.Instance.Text(1726), GameManager.iAccessarySlotExtendCost), true);
            }
            else
            {
                // Without a confirm dialog the extension is bought immediately.
                DataManager.Instance.ExpandAccessarySlot(GameManager.iAccessarySlotExtendDay);
            }
        }
    }

    protected override void MsgConfirmResult(ConfirmDlg.CONFIRMRESULT pResult)
    {
        if (pResult.lNortifyID == 0 && ConfirmDlg.CONFIRM.OK == pResult.eResult)
        {
            DataManager.Instance.ExpandAccessarySlot(GameManager.iAccessarySlotExtendDay);
        }
    }

    void MsgExtendAccessorySlot()
    {
        // Does nothing if the timer is still running.
        StartUpdateTimer();
    }

    void MsgExtendAccessorySlotFinish()
    {
    }
}
