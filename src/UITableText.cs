/*
 * Fills its UILabel with the text-table entry for its table ID. It refreshes on Awake, OnEnable, a
 * table-ID change or MsgChangeLanguage. A refresh is skipped while the manager's language equals
 * the last one applied, so ChangeText clears that record to force the new ID through.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UILabel))]
public class UITableText : MonoBehaviour
{
	private UILabel m_lpLabel = null;
	
	[SerializeField]
	private int m_iTableID = 0;

    private LANGUAGE m_eCurrrentLanguage = LANGUAGE.NONE;

    public UILabel lpLable
    {
        get
        {
            if (m_lpLabel == null)
            {
                m_lpLabel = GetComponent<UILabel>();
            }
            return m_lpLabel;
        }
    }

    void Awake()
    {
        Apply();
    }

    void OnEnable()
    {
        Apply();
    }

	public void ChangeText(Int32 iTableID)
	{
		if (m_iTableID != iTableID)
		{
			m_eCurrrentLanguage = LANGUAGE.NONE;
            m_iTableID = iTableID;
			Apply();
		}
	}

    private void MsgChangeLanguage()
    {
        Apply();
    }

    private void Apply()
    {
        if (m_eCurrrentLanguage == LocaleManager.Instance.eCurrentLanguage)
            return;

        // A table ID of 0 or less leaves the label text unchanged, though the language is still
        // recorded.
        if (m_iTableID > 0)
        {
            lpLable.text = LocaleManager.Instance.Text(m_iTableID);
        }

        m_eCurrrentLanguage = LocaleManager.Instance.eCurrentLanguage;
    }
}
