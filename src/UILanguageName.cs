/*
 * Labels a language with its native name, taken from a fixed array indexed by the LANGUAGE value.
 * With no language set, it shows the manager's current one. Optionally, it sets a UIColorChange to
 * 1 when its language is current or unset, and to 0 otherwise. It can also retitle itself to the
 * current language whenever MsgChangeLanguage arrives.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UILanguageName : MonoBehaviour
{
    [SerializeField]
    private bool m_bApplyCurrentLanuage = false;
    [SerializeField]
    private bool m_bOutputCurrentLanguage = false;
    [SerializeField]
    private LANGUAGE m_eLanguage = LANGUAGE.NONE;

    public LANGUAGE eLanguage { get { return m_eLanguage; } }

    /// <summary>
    /// The order of these names must match the LANGUAGE values cast to int.
    /// </summary>
    private static string[] s_astrName = new string[]
	{
		"한국어",
		"English",
		"日本語"
	};

    void Awake()
    {
        LANGUAGE eLang = m_eLanguage;

		if (eLang == LANGUAGE.NONE)
            eLang = LocaleManager.Instance.eCurrentLanguage;

        gameObject.GetComponent<UILabel>().text = s_astrName[(int)eLang];
    }

    void Start()
    {
        if (m_bApplyCurrentLanuage)
            ApplyCurrentLanuage();
    }

    private void ApplyCurrentLanuage()
    {
        UIColorChange lpTarget = gameObject.GetComponent<UIColorChange>();
        if (lpTarget)
        {
            int iValue = (m_eLanguage == LANGUAGE.NONE) ? 1 : (m_eLanguage == LocaleManager.Instance.eCurrentLanguage) ? 1 : 0;
            lpTarget.Change(iValue);
        }
    }

    private void MsgChangeLanguage()
    {
        if (m_bApplyCurrentLanuage)
            ApplyCurrentLanuage();

        if (m_bOutputCurrentLanguage)
            gameObject.GetComponent<UILabel>().text = s_astrName[(int)LocaleManager.Instance.eCurrentLanguage];
    }
}
