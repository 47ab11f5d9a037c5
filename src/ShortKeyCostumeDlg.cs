/*
 * Costume variant of the shortcut panel. Each icon is bound to the current hero's costume shortcut
 * at the same index and turned on or off by whether that slot is empty. Its sprites are also
 * switched by whether the slot's first equipped ID forms a costume set. It refreshes on enable,
 * after init, and on change messages that name COSTUME.
 */
using UnityEngine;

public class ShortKeyCostumeDlg : ShortKeyDlg
{
    void OnEnable()
    {
        OnChangeShortKey(SHORTKEY.COSTUME);
    }

    protected override void InitCode()
    {
        // Icon i reads aCostumeShortKey[i], so the hero's array must be at least as long as
        // m_alpItem.
        for (int i=0; i<m_alpItem.Length; ++i )
            m_alpItem[i].Init(GameManager.lpCurrentHero.aCostumeShortKey[i].iKey, OnItemClickProc);

        OnChangeShortKey(SHORTKEY.COSTUME);
    }

    protected override void OnChangeShortKey(SHORTKEY eTarget)
    {
        if (eTarget == SHORTKEY.COSTUME)
        {
            for (int i=0; i<m_alpItem.Length; ++i)
            {
                UIOnOff lpOnOff = m_alpItem[i].GetComponent<UIOnOff>();
                if (lpOnOff)
                    lpOnOff.ChangeState( GameManager.lpCurrentHero.aCostumeShortKey[i].IsEmpty(0) == false );
            }

            ApplyEquip();
        }
    }

    protected override void OnChangeEquip(SHORTKEY eTarget)
    {
        if (eTarget == SHORTKEY.COSTUME)
        {
            ApplyEquip();
        }
    }

    protected void ApplyEquip()
    {
        for (int i = 0; i < m_alpItem.Length; ++i)
        {
            UISpriteChange[] alpChange = m_alpItem[i].GetComponentsInChildren<UISpriteChange>(true);
            if (alpChange.Length > 0)
            {
                // Only aEquipID[0] is checked; sprite state 1 when CheckCostumeSet passes,
                // otherwise 0, applied to every UISpriteChange under the icon, inactive ones
                // included.
                int iChange = DataManager.Instance.CheckCostumeSet(GameManager.lpCurrentHero.aCostumeShortKey[i].aEquipID[0]) ? 1 : 0;
                for (int j = 0; j < alpChange.Length; ++j)
                {
                    alpChange[j].Change(iChange);
                }
            }
        }
    }
}
