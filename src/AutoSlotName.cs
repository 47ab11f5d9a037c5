/*
 * Fills the attached label with a localized slot name: a numbered format when the slot number is
 * above zero, and a fixed text otherwise. Apply runs on awake, on enable and on the
 * language-change message. It rewrites the label only when the language differs from the one last
 * applied.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class AutoSlotName : MonoBehaviour
{
	// member var
	private UILabel m_lpLabel;
	[SerializeField]
	private int m_iSlotNo;
	
	private LANGUAGE m_eCurrrentLanguage = LANGUAGE.NONE;

	public UILabel lpLable
	{
		get
		{
			if (m_lpLabel == null)
				m_lpLabel = this.GetComponent<UILabel>();

			return m_lpLabel;
		}
	}

	// member func
	private void Awake()
	{
		Apply();
	}
	
	private void OnEnable()
	{
		Apply();
	}

	private void MsgChangeLanguage()
	{
		Apply();
	}

	private void Apply()
	{
		// m_eCurrrentLanguage starts at NONE, so the first call writes the text. Later calls skip
		// until the language changes.
		if (m_eCurrrentLanguage == LocaleManager.Instance.eCurrentLanguage)
		{
			return;
		}

		if (m_iSlotNo > 0)
		{
			lpLable.text = string.Format(LocaleManager.Instance.Text(1765), m_iSlotNo);
		}
		else
		{
			lpLable.text = LocaleManager.Instance.Text(1764);
		}

		m_eCurrrentLanguage = LocaleManager.Instance.eCurrentLanguage;
	}
}
