/*
 * Shows one equipment slot: an item sprite when costume data is given, otherwise the empty part
 * sprite, plus an optional stop mark.
 */
using UnityEngine;

public class EquipSlotIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite m_lpPart;
    [SerializeField]
    private UISprite m_lpItem;
    [SerializeField]
    private UISprite m_lpStopIcon; //!< 가방 확장확성중에 슬롯에 확장 비활성 마크를 표시한다.

    public void ChangeItem(CostumeData lpData, int iSlotCode = -1)
    {
        if (lpData != null)
        {
            m_lpItem.gameObject.SetActive(true);
            m_lpPart.gameObject.SetActive(false);
            // Categories below 1001 use the icon code as is. Higher ones add the CostumeUIInfo
            // suffix for slot codes 0 to 4 and fall back to the plain code for any other code.
            if (lpData.iCategory < 1001)
                m_lpItem.spriteName = lpData.strIconCode;
            else
            {
                if (iSlotCode >= 0 && iSlotCode < 5)
                    m_lpItem.spriteName = lpData.strIconCode + CostumeUIInfo.IconSlotCode((CostumeSlotTarget)iSlotCode);
                else
                    m_lpItem.spriteName = lpData.strIconCode;
            }
        }
        else
        {
            m_lpItem.gameObject.SetActive(false);
            m_lpPart.gameObject.SetActive(true);
        }
    }

    public void EnableInfluence(bool bOn)
    {
        // The stop mark is optional and shows only while influence is off.
        if (m_lpStopIcon)
            m_lpStopIcon.gameObject.SetActive(!bOn);
    }
}
