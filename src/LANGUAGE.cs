/// <summary>
/// Text languages. The numbers index LocaleManager's language codes ("ko", "en", "jp") and
/// UILanguageName's names, and are saved in PlayerPrefs; -1 means no choice.
/// </summary>
public enum LANGUAGE
{
	NONE	= -1,
	KR		= 0,
	EN		= 1,
	JP		= 2,
};
