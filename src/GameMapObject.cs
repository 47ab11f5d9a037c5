/*
 * Keeps a map object's display name in the current language, reloading LocaleManager text on
 * enable and on language change, then notifying GameUIScene.
 */
using UnityEngine;

public class GameMapObject : MonoBehaviour {
	[SerializeField] int m_iTextID;
	[SerializeField] private string m_strName = string.Empty;
	private LANGUAGE m_eCurrrentLanguage = LANGUAGE.NONE;

	public string strName
	{
		get
		{
			return m_strName;
		}
	}
	void OnEnable()
	{
		Apply ();
	}
	void Apply()
	{
		// The NONE start value makes the first enable load the text.
		if (m_eCurrrentLanguage == LocaleManager.Instance.eCurrentLanguage)
						return;
		if (m_iTextID > 0) {
			m_strName = LocaleManager.Instance.Text (m_iTextID);
				
		}
		m_eCurrrentLanguage = LocaleManager.Instance.eCurrentLanguage;
	}
	void MsgChangeLanguage()
	{
		Apply ();
		GameUIScene.Instance.OnChangeMapNameLanguage ();
		
	}
}
