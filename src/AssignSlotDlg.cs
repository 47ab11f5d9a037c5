/*
 * Shows slot icons keyed by their index. When expansion is off, only slot 0 stays visible and
 * clickable. Until Init sets expansion, the default false applies, and InitCode reapplies the rule
 * at start and on each enable.
 */
using System;

public class AssignSlotDlg : SelectIconDlg
{
	// member var
	private bool m_bEnableExpend;

    protected override void OnStart()
    {
		InitCode();

        base.OnStart();
    }	

	public void Init(bool bEnableExpend, Action<int> lpItemClickProc)
	{
		m_bEnableExpend = bEnableExpend;

		AssignClickProc(lpItemClickProc);		
	}		

	public void OnOffSlot(sbyte scSlot, bool bOn)
	{
		OnOffIcon(scSlot, bOn);
	}
	
	private void OnEnable()
	{
		InitCode();
	}

	protected void InitCode()
	{
		for (int i = 0; i < m_alpItem.Length; ++i)
		{
			bool bEnable = (m_bEnableExpend == true || i == 0);
			m_alpItem[i].Init(i, bEnable ? OnItemClickProc : null);
			m_alpItem[i].gameObject.SetActive(bEnable);
		}
    }
}
