/*
 * On enable and on MsgChangeLanguage, sets its UISprite to a base name plus a language suffix. For
 * example, base "title_" in Korean gives "title_kr". Any language other than Korean or Japanese
 * uses "en".
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UISprite))]
public class UISpriteLocalizer : MonoBehaviour
{
	[SerializeField]
	private String m_strSpriteNameMain = String.Empty;

	private UISprite m_lpTilteImg = null;

	public UISprite lpTilteImg
    {
        get
        {
			// The UISprite is fetched once and then cached.
			if (m_lpTilteImg == null)
            {
				m_lpTilteImg = GetComponent<UISprite>();
            }
			return m_lpTilteImg;
        }
    }

    void OnEnable()
    {
        Apply();
    }

    void Apply()
    {
		// An empty base name leaves the sprite untouched.
		if (!String.IsNullOrEmpty(m_strSpriteNameMain))
        {
			lpTilteImg.spriteName = m_strSpriteNameMain + SpriteCode();
        }
    }

    String SpriteCode()
    {
        String strCode = "en";

        LANGUAGE eLang = LocaleManager.Instance.eCurrentLanguage;
        switch (eLang)
        {
            case LANGUAGE.KR: { strCode = "kr"; break; }
            case LANGUAGE.JP: { strCode = "jp"; break; }
        }
        return strCode;
    }

    void MsgChangeLanguage()
    {
        Apply();
    }
}
