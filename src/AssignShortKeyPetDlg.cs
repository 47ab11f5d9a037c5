/*
 * Lays out pet shortcut icons in groups of GameManager.iNumPetShortKey. Group 0 covers the base
 * equip slots of every shortcut, and each later group covers one extra slot. CheckState scores
 * each shortcut against the pet given to Init: 1 if the pet is already there, 0 if a slot is
 * empty, -1 if the slots are full. InitCode uses that score to choose the click handler, on/off
 * state and sprite variant, and it reruns at start and on each enable.
 */
using System;
using UnityEngine;

public class AssignShortKeyPetDlg : SelectIconDlg
{
	// member var
	protected int m_iSettingPet;

    protected override void OnStart()
    {
        InitCode();

        base.OnStart();
    }	

	public void Init(int iSettingPet, Action<int> lpItemClickProc)
	{
		m_iSettingPet = iSettingPet;

		AssignClickProc(lpItemClickProc);		
	}	
	
    private void OnEnable()
    {
        InitCode();
    }

	protected void InitCode()
	{
		for (int i = 0; i < m_alpItem.Length; ++i)
		{
			// Item i maps to shortcut i % N in group i / N. For example, with N = 4, item 6 is
			// shortcut 2 in group 1, and its key gets +1000.
			int iGroup = i / GameManager.iNumPetShortKey;
			int iIndex = i % GameManager.iNumPetShortKey;
			int iState = CheckState(iGroup, UserData.GameData.aUserPetShortKey[iIndex]);
			// In group 0 a full shortcut (state -1) gets no click handler. Items in later groups
			// are always clickable.
			m_alpItem[i].Init(UserData.GameData.aUserPetShortKey[iIndex].iKey + (1000 * iGroup),
				(iGroup != 0 || iState >= 0) ? OnItemClickProc : null);

			if (iGroup == 0)
			{
				m_alpItem[i].OnOff(iState >= 0, false);

				// In group 0, sprite 1 marks a shortcut that has room but does not hold the pet.
				// In later groups, sprite 0 marks the slot that already holds it.
				int iChange = (iState == 0) ? 1 : 0;
				UISpriteChange[] alpSprite = m_alpItem[i].GetComponentsInChildren<UISpriteChange>();
				for (int j = 0; j < alpSprite.Length; ++j)
				{
					alpSprite[j].Change(iChange);
				}
			}
			else
			{
				m_alpItem[i].OnOff(true, true);

				int iChange = (iState > 0) ? 0 : 1;
				UISpriteChange[] alpSprite = m_alpItem[i].GetComponentsInChildren<UISpriteChange>();
				for (int j = 0; j < alpSprite.Length; ++j)
				{
					alpSprite[j].Change(iChange);
				}
			}
		}
	}
	
	protected int CheckState(int iSlot, UserData.EquipShortKey pShortKey)
	{
		bool bFindEmpty = false;

		// A match in any base slot returns 1 at once, even if an empty slot was seen first.
		if (iSlot == 0)
		{
			for (int i = 0; i < GameManager.iNumPetEquipSlotBase; ++i)
			{
				if (pShortKey.aEquipID[i] == m_iSettingPet)
				{
					return 1;
				}
				else if (pShortKey.aEquipID[i] == 0)
				{
					bFindEmpty = true;
				}
			}
		}
		else
		{
			// Group iSlot (1 or more) reads the single slot just after the base ones. For example,
			// with 3 base slots, iSlot 1 reads index 3.
			int iCurrentSetting = pShortKey.aEquipID[GameManager.iNumPetEquipSlotBase + iSlot - 1];
			if (iCurrentSetting == m_iSettingPet)
			{
				return 1;
			}
			else if(iCurrentSetting == 0)
			{
				bFindEmpty = true;
			}
		}

		return bFindEmpty ? 0 : -1;
	}

	protected void OnChangeShortKey(SHORTKEY eTarget)
	{
	}
	
	private void MsgChangeShortKey(SHORTKEY eTarget)
	{
		OnChangeShortKey(eTarget);
	}
}
