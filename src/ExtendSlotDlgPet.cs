/*
 * Pet slot extension dialog. On enable it fills the comment, button and cost text, and its timer
 * shows the remaining pet extension time each second. A purchase checks special coin against the
 * cost, then asks through the confirm dialog, or extends at once if none is set. MsgExtendPetSlot
 * restarts the timer after an extension.
 */
using UnityEngine;
using System;
using System.Collections;

public class ExtendSlotDlgPet : ExtendSlotDlg
{
    /* - MonoBehaviour */

    /* - ExtendSlotDlg */

    protected override void OnOnEnable()
    {
        if (m_lpCommentText)
            m_lpCommentText.text = string.Format(LocaleManager.Instance.Text(1728), GameManager.iNumPetEquipSlotExtend);

        // A nonzero pet limit time picks button text 1723; zero picks 1722.
        if (UserData.GameData.rUserPetExtendLimitUtcTime.Ticks > 0)
        {
            if (m_lpPurchaseButtonText)
                m_lpPurchaseButtonText.text = LocaleManager.Instance.Text(1723);
        }
        else if (m_lpPurchaseButtonText)
            m_lpPurchaseButtonText.text = LocaleManager.Instance.Text(1722);

        if (m_lpCostText)
            m_lpCostText.text = GameManager.iPetSlotExtendCost.ToString();

        // The base call comes last so the texts are set before the timer starts.
        base.OnOnEnable();
    }

    protected override IEnumerator CoUpdateTimerProc()
    {
        if (null != m_lpTimerText)
        {
            // Loops while a pet limit time is stored; a past limit shows 00:00:00 until the value
            // becomes zero.
            while (UserData.GameData.rUserPetExtendLimitUtcTime.Ticks > 0)
            {
                TimeSpan remain = GameManager.CalcRemainUtcTime(UserData.GameData.rUserPetExtendLimitUtcTime);
                if (remain.Ticks > 0)
                {
                    int remaindays = (int)remain.TotalDays;
                    // A day or more shows whole days plus one, e.g. 1.2 days left shows 2. Under a
                    // day it shows hh:mm:ss.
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

        // Clearing the handle lets MsgExtendPetSlot start a fresh timer later.
        m_lpCoUpdateTimerProc = null;
    }

    protected override void OnClickPurchase(GameObject pGameObject)
    {
        // Paid in special coin; too little opens the gifticon failure popup instead.
        if (UserData.GameData.SpecialCoin < GameManager.iPetSlotExtendCost)
        {
            PopupControl.Instance.BasePopup();
            BasePopup.Instance.SetInfo(BasePopup.TYPE.GIFTICON_FAIL);
        }
        else
        {
            if (m_lpConfirmDlg)
            {
                // The template receives the day count and iNumPetEquipSlotExtend, and is chosen by
                // whether a pet limit time is stored.
                string s = string.Format(UserData.GameData.rUserPetExtendLimitUtcTime.Ticks > 0 ? LocaleManager.Instance.Text(1724) : LocaleManager.Instance.Text(1725), GameManager.iPetSlotExtendDay, GameManager.iNumPetEquipSlotExtend);
                m_lpConfirmDlg.ChangeMessage(0, LocaleManager.Instance.Text(1720), s, string.Format(LocaleManager.Instance.Text(1761), GameManager.iPetSlotExtendCost), true);
            }
            else
            {
                // Without a confirm dialog the pet extension is bought immediately.
                DataManager.Instance.ExpandPetSlot(GameManager.iPetSlotExtendDay);
            }
        }
    }

    protected override void MsgConfirmResult(ConfirmDlg.CONFIRMRESULT pResult)
    {
        if (pResult.lNortifyID == 0 && ConfirmDlg.CONFIRM.OK == pResult.eResult)
        {
            // Only notify id 0 with OK extends the pet slots.
            DataManager.Instance.ExpandPetSlot(GameManager.iPetSlotExtendDay);
        }
    }

    void MsgExtendPetSlot()
    {
        // Does nothing if the timer is still running.
        StartUpdateTimer();
    }

    void MsgExtendPetSlotFinish()
    {
    }
}
