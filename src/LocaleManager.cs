/*
 * A persistent singleton that loads a per-language text table into an ID-to-string dictionary and
 * tells registered GameObjects when a new table is in place. The Instance getter finds or creates
 * the manager, then starts a load in the saved language, or in the system language if none is
 * saved. Loading runs as a coroutine, either in a single call or spread over frames, and static
 * fields track it so only one load runs at a time. ChangeLanguage stops a running load before
 * starting another. A finished load swaps in the table, sets the current language and sends
 * MsgTextTableLoaded to each live target.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LocaleManager : MonoBehaviour
{
	/// <summary>
	/// The line marker ends each entry in the text asset. Within an entry, the field marker
	/// separates the numeric ID from its text.
	/// </summary>
	private static string[] s_astrLineSplit = new string[] { "|<--L-->|" };
	private static string[] s_astrDataSplit = new string[] { "|<--T-->|" };
	/// <summary>
	/// These are resource file suffixes indexed by the target LANGUAGE cast to int, so their order
	/// must follow that enum.
	/// </summary>
	private static string[] s_astrLanguageCode = new string[]
	{
		"ko",
		"en",
        "jp"
	};
	private static String s_strLanguagePrefKey = "PLAYERLANGUAGE";

	private static LocaleManager _Instance = null;
	/// <summary>
	/// The running load and its target language are static, and NONE means no load is running.
	/// </summary>
	private static IEnumerator m_lpCoTableGenerateProc = null;
	private static LANGUAGE m_eGeneratingLanguage = LANGUAGE.NONE;
	/// <summary>
	/// Every this many lines, the load updates its progress and, when async, waits a frame.
	/// </summary>
	private static Int32 s_iDataCheck = 100;
	protected static Font m_lpFont = null;

	public static LocaleManager Instance
	{
		get
		{
			// A lazy first access loads synchronously. A non-async coroutine never yields, so
			// StartCoroutine runs it to the end before the getter returns.
			if (_Instance == null)
				InitInstance(false);

			return _Instance;
		}
	}

    public LANGUAGE eCurrentLanguage { get { return m_eCurrentLanguage; } }

	public static Font lpFont { get { return m_lpFont; } }

	public static bool CheckInstance()
	{
		return _Instance != null;
	}

	private int m_iDataProgress = 0;
	protected LANGUAGE m_eCurrentLanguage = LANGUAGE.NONE;
	private Dictionary<Int32, String> m_aTextTable = new Dictionary<int, string>();
	private List<GameObject> m_alpNotifyTaget = new List<GameObject>();

	void OnDestroy()
	{
		// Only the registered instance clears the static, so destroying a duplicate leaves the
		// live manager in place.
		if (_Instance == this)
		{
			_Instance = null;
		}
	}

	public static bool IsGenerating()
	{
		return m_eGeneratingLanguage != LANGUAGE.NONE;
	}

	private static void InitInstance(bool bAsync)
	{
		// 오브젝트에서 먼저 찾는다.
		_Instance = FindObjectOfType(typeof(LocaleManager)) as LocaleManager;

		if (_Instance == null)
		{
			// 없으면 오브젝트를 생성한다.
			GameObject lpObj = new GameObject("LocalManagerObj");

			if (lpObj == null)
				return;

			_Instance = lpObj.AddComponent<LocaleManager>();

			if (_Instance == null)
				return;

			DontDestroyOnLoad(lpObj);
		}

		// 생성후에 생성중이 아니면 테이블 생성을 시작한다.
		if (true == IsGenerating() == false)
		{
			_Instance.GenerateTable(bAsync);
		}
	}

	public static void Instantiate(bool bAsync)
	{
		if (_Instance == null)
		{
			InitInstance(bAsync);
		}
	}

	public String Text(int iID)
	{
		String strText;

		if( m_aTextTable.TryGetValue(iID, out strText) )
		{
			return strText;
		}

		return String.Empty;
	}

	public void GenerateTable(bool bAsync)
	{
		// This only loads while no language has been applied yet; later switches go through
		// ChangeLanguage.
		if (m_eCurrentLanguage != LANGUAGE.NONE)
			return;

		// 세이브된 옵션을 로드한다.
		LANGUAGE eLanguage = LoadLanguageOption();

		// 세이브된 옵션이 없으면 시스템 언어로 로드한다.
		if (eLanguage == LANGUAGE.NONE)
		{
			eLanguage = FindSystemLanguage();
		}

		StartGenerate(eLanguage, bAsync);
	}

	public void ChangeLanguage(LANGUAGE eTarget, bool bAsync)
	{
		// If the same target is already loading, nothing happens. If no load is running and the
		// target is already current, nothing happens. A load for a different target is stopped
		// first.
		if (m_eGeneratingLanguage == eTarget)
			return;

		if (IsGenerating() == false)
		{
			if (eTarget == m_eCurrentLanguage)
				return;
		}
		else
		{
			StopGenerate();
		}

		StartGenerate(eTarget, bAsync);
	}

	private LANGUAGE FindSystemLanguage()
	{
		// Any system language other than Korean or Japanese falls back to English.
		LANGUAGE eLang = LANGUAGE.EN;
		SystemLanguage eSystemLang = Application.systemLanguage;

        switch (eSystemLang)
		{
			case SystemLanguage.Korean:		{ eLang = LANGUAGE.KR; break; }
            case SystemLanguage.Japanese: { eLang = LANGUAGE.JP; break; }
			case SystemLanguage.English:	{ eLang = LANGUAGE.EN; break; }
		}

		return eLang;
	}

	public static LANGUAGE LoadLanguageOption()
	{
		Int32 iValue;

		try
		{
			// A missing key yields -1, which is cast to LANGUAGE unchanged. A read that throws
			// gives NONE.
			iValue = PlayerPrefs.GetInt(s_strLanguagePrefKey, -1);
		}
		catch
		{
			return LANGUAGE.NONE;
		}

		return (LANGUAGE)iValue;
	}

	public static void SaveLanguageOption(LANGUAGE eLanguage)
	{
		try
		{
			PlayerPrefs.SetInt(s_strLanguagePrefKey, (Int32)eLanguage);
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("<Color=red>Fail to save language option - {0}</Color>", e.Message));
		}
	}

	private void StartGenerate(LANGUAGE eTarget, bool bAsync)
	{
		if (m_lpCoTableGenerateProc != null)
		{
			if (m_eGeneratingLanguage == eTarget)
				return;

			StopCoroutine(m_lpCoTableGenerateProc);
		}

		m_lpCoTableGenerateProc = CoGenerateTable(eTarget, bAsync);
		StartCoroutine(m_lpCoTableGenerateProc);
	}

	private void StopGenerate()
	{
		if (m_lpCoTableGenerateProc == null)
			return;

		StopCoroutine(m_lpCoTableGenerateProc);

		// Clearing the running state makes IsGenerating false, so a later load can start.
		OnFinishGenerate();
	}

	private void OnFinishGenerate()
	{
		m_lpCoTableGenerateProc = null;
		m_eGeneratingLanguage = LANGUAGE.NONE;
	}

	private IEnumerator CoGenerateTable(LANGUAGE eTarget, bool bAsync)
	{
		Debug.Log("===== CoGenerateTable =====");

		// For example, a target that indexes "en" loads XMLData/Text_en.
		string filepath = "XMLData/Text_" + s_astrLanguageCode[(int)eTarget];
		TextAsset lpTextAset = Resources.Load(filepath) as TextAsset;

		m_eGeneratingLanguage = eTarget;
		m_iDataProgress = 0;

		// The table is built in a fresh dictionary, so Text keeps answering from the old one until
		// the swap below.
		Dictionary<Int32, String> aTextTable = new Dictionary<int, String>();
		
		if (bAsync == true)
            yield return null;

        String[] alpLineList = lpTextAset.text.Split( s_astrLineSplit, StringSplitOptions.None );
        Int32 iLineCount = alpLineList.Length;

        for (Int32 iLine = 0; iLine < iLineCount; ++iLine)
		{
			if (iLine % s_iDataCheck == 0)
			{
				m_iDataProgress = iLine * 100 / iLineCount;

				if (bAsync == true)
					yield return null;
			}

            String[] alpDataList = alpLineList[iLine].Split(s_astrDataSplit, StringSplitOptions.None);
            // Pieces without a field marker, such as an empty piece after the final line marker,
            // are skipped.
            if (alpDataList.Length < 2)
            {
				continue;
			}

            // The ID is encoded to UTF-8 and decoded as ASCII, which turns every non-ASCII byte
            // into '?'. Removing the '?' characters leaves only ASCII, so a leading byte-order
            // mark is dropped. Convert.ToInt32 still throws on non-numeric text.
            alpDataList[0] = System.Text.Encoding.ASCII.GetString(System.Text.Encoding.UTF8.GetBytes(alpDataList[0])).Replace("?", String.Empty);
            Int32 iID = System.Convert.ToInt32(alpDataList[0]);
			String strVal = alpDataList[1];

            // IDs must be unique in the file, because Dictionary.Add throws on a repeat.
            aTextTable.Add(iID, strVal);
		}

        m_aTextTable.Clear();
        m_aTextTable = aTextTable;

		m_eCurrentLanguage = eTarget;

		// The current language is set before notifying, so handlers that compare languages see the
		// new one.
		NotifyToTargets("MsgTextTableLoaded");

		OnFinishGenerate();
	}


	public void AddNotifyTarget(GameObject pTarget)
	{
		if (m_alpNotifyTaget.Contains(pTarget) == false)
		{
			m_alpNotifyTaget.Add(pTarget);
		}
	}

	public void RemoveNotifyTarget(GameObject pTarget)
	{
		if (m_alpNotifyTaget.Contains(pTarget) == true)
		{
			m_alpNotifyTaget.Remove(pTarget);
		}
	}

	private void NotifyToTargets(string methodName)
	{
		for (int i = 0; i < m_alpNotifyTaget.Count; ++i)
		{
			// Destroyed targets compare as false and are skipped, but they stay in the list.
			if (m_alpNotifyTaget[i] == false)
				continue;

			m_alpNotifyTaget[i].SendMessage(methodName);
		}
	}

	private void NotifyToTargets(string methodName, object value)
	{
		for (int i = 0; i < m_alpNotifyTaget.Count; ++i)
		{
			if (m_alpNotifyTaget[i] == false)
				continue;

			m_alpNotifyTaget[i].SendMessage(methodName, value);
		}
	}
}
