/*
 * Shows one of several localized texts on its UILabel. The text is chosen by ID from an inspector
 * list that maps each ID to a text-table ID, which is read through the locale manager. Start and
 * Change apply the ID; an ID with no entry, or whose table text is empty, disables the label
 * instead. MsgChangeLanguage redraws only when the manager's language differs from the one last
 * applied.
 */
using UnityEngine;
using System;

[RequireComponent( typeof( UILabel ) )]
public class UILabelChange : MonoBehaviour
{
	[Serializable]
	public class UILabelText
	{
        public Int32 iID = 0;
        public Int32 iTableID = 0;
		public String strText = String.Empty;
	}

	private UILabel m_lpLabel = null;

	[SerializeField]
	private int m_iTextID = 0;
    [SerializeField]
    private UILabelText[] m_aText = new UILabelText[0];

	private Int32 m_iCurrentText = -1;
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

    public void Change(int iTextID)
	{
		m_iTextID = iTextID;
		ApplyText();
	}

	void Start()
	{
		ApplyText();
	}

	private void ApplyText()
	{
		// A repeat of the last applied ID is skipped; the -1 start value lets the first apply
		// through.
		if( m_iTextID == m_iCurrentText )
			return;

        String strText = FindText(m_iTextID);
        if (!String.IsNullOrEmpty(strText))
		{
			lpLable.text = strText;
            lpLable.enabled = true;
		}
		else
		{
			lpLable.enabled = false;
		}

		m_iCurrentText = m_iTextID;
        // The language is recorded so that a later MsgChangeLanguage in the same language does
        // nothing.
        m_eCurrrentLanguage = LocaleManager.Instance.eCurrentLanguage;
	}

    private String FindText(Int32 iID)
    {
		for( Int32 i=0; i<m_aText.Length; ++i )
		{
			if( m_aText[i] == null )
				continue;

			// The first matching entry wins if IDs repeat.
			if( iID == m_aText[i].iID )
				return LocaleManager.Instance.Text( m_aText[i].iTableID );
		}

        return String.Empty;
    }

    private void MsgChangeLanguage()
    {
        Apply();
    }

    private void Apply()
    {
        if (m_eCurrrentLanguage == LocaleManager.Instance.eCurrentLanguage)
            return;


        // Clears the shown ID so ApplyText redraws the same ID in the new language.
        m_iCurrentText = -1;
        ApplyText();
    }
}
