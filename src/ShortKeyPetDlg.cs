/*
 * Pet variant of the shortcut panel, reading the user's pet shortcut keys instead of hero
 * costumes. Each icon gets its slot's key as its click code and turns on when the slot is not
 * empty. Its sprites switch by whether the slot's equip ID array passes the pet group check. It
 * refreshes on enable, after init, and on change messages that name PET.
 */
using UnityEngine;

public class ShortKeyPetDlg : ShortKeyDlg {

    void OnEnable()
    {
        OnChangeShortKey(SHORTKEY.PET);
    }

    protected override void InitCode()
    {
        // Icon i reads aUserPetShortKey[i], so that array must be at least as long as m_alpItem.
        for (int i = 0; i < m_alpItem.Length; ++i)
            m_alpItem[i].Init(UserData.GameData.aUserPetShortKey[i].iKey, OnItemClickProc);

        OnChangeShortKey(SHORTKEY.PET);
    }

    protected override void OnChangeShortKey(SHORTKEY eTarget)
    {
        if (eTarget == SHORTKEY.PET)
        {
            for (int i = 0; i < m_alpItem.Length; ++i)
            {
                UIOnOff lpOnOff = m_alpItem[i].GetComponent<UIOnOff>();
                if (lpOnOff)
                    lpOnOff.ChangeState(UserData.GameData.aUserPetShortKey[i].IsEmpty(0) == false);
            }

            ApplyEquip();
        }
    }

    protected override void OnChangeEquip(SHORTKEY eTarget)
    {
        if (eTarget == SHORTKEY.PET)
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
                // The whole aEquipID array is checked, unlike the costume panel's first entry;
                // sprite state 1 when the check passes, 0 otherwise.
                int iChange = DataManager.Instance.CheckPetGroupSetting(UserData.GameData.aUserPetShortKey[i].aEquipID) ? 1 : 0;
                for (int j = 0; j < alpChange.Length; ++j)
                {
                    alpChange[j].Change(iChange);
                }
            }
        }
    }
}
