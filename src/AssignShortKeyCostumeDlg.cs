/*
 * Shows the current hero's costume shortcut slots and marks each one whose first equipped ID
 * equals the category given to Init. InitCode runs at start and again on every enable, so the
 * marks follow the hero's shortcuts each time the dialog is shown.
 */
using UnityEngine;
using System;

public class AssignShortKeyCostumeDlg : SelectIconDlg
{
	// member var
	protected int m_iSettingCategory;
    protected override void OnStart()
    {
		InitCode();

        base.OnStart();
    }	

	public void Init(int iSettingPet, Action<int> lpItemClickProc)
	{
		m_iSettingCategory = iSettingPet;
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
			m_alpItem[i].Init(GameManager.lpCurrentHero.aCostumeShortKey[i].iKey,
				OnItemClickProc);

			UIOnOff lpOnOff = m_alpItem[i].GetComponent<UIOnOff>();
			if (lpOnOff)
			{
				lpOnOff.ChangeState(true);
			}

			// Sprite variant 0 marks a shortcut whose first slot already holds the set category,
			// and 1 marks any other. The loop indexes aCostumeShortKey by item index, so the hero
			// needs at least as many costume shortcuts as there are items.
			int iChange = (GameManager.lpCurrentHero.aCostumeShortKey[i].aEquipID[0] == m_iSettingCategory) ? 0 : 1;
			UISpriteChange[] alpSprite = m_alpItem[i].GetComponentsInChildren<UISpriteChange>();
			for (int j = 0; j < alpSprite.Length; ++j)
			{
				alpSprite[j].Change(iChange);
			}
		}
	}
	
	protected void OnChangeShortKey(SHORTKEY eTarget)
	{
	}
	
	private void MsgChangeShortKey(SHORTKEY eTarget)
	{
		OnChangeShortKey(eTarget);
	}
}
