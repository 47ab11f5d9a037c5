/*
 * Shows a random localized game tip on a label on a timer. A coroutine started in Start waits
 * three seconds, then repeatedly shows a tip for ten seconds and clears it for a random gap. The
 * index of the tip on screen is kept so that a language change can translate it again.
 */
using UnityEngine;
using System.Collections;

// --------------------------------------------------
// 게임 팁
// --------------------------------------------------
public class HelpSc : MonoBehaviour {

	// --------------------------------------------------
	// 인스턴스
	// --------------------------------------------------
	private static HelpSc _Instance;
	public static HelpSc Instance
	{
		get
		{
			if(_Instance == null)
			{
				// Cached after the first scene search; it stays null, and the next access searches
				// again, if no HelpSc exists.
				_Instance = FindObjectOfType(typeof(HelpSc)) as HelpSc;
			}
			return _Instance;
		}
	}
	// --------------------------------------------------
	[SerializeField] private UILabel Label;
	// --------------------------------------------------
	private int m_iTextIdx = -1;
	// --------------------------------------------------
	public bool bEnable
	{
		get
		{
			return Label.gameObject.activeSelf;
		}
		set
		{
			Label.gameObject.SetActive(value);
		}
	}

	// --------------------------------------------------
	void Start () {

		// 처음에 활성화 정보 변경
		Instance.Label.gameObject.SetActive(UserData.GameData.HelpState);

		// 팁 표시 코루틴
		StartCoroutine(SetInfo());
	}

	// --------------------------------------------------
	IEnumerator SetInfo()
	{
		yield return new WaitForSeconds(3.0f);

		while(true)
		{
			// The int overload of Random.Range excludes the upper bound, so the index falls inside
			// the list.
			m_iTextIdx = Random.Range(0, DataReader.Instance.HelpDataList.Count);

			Label.text = LocaleManager.Instance.Text(DataReader.Instance.HelpDataList[m_iTextIdx].iHelp);

			yield return new WaitForSeconds(10.0f);

			// -1 marks that no tip is on screen, which MsgChangeLanguage checks before reading the
			// list.
			m_iTextIdx = -1;
			Label.text = string.Empty;

			float time = Random.Range(0.5f, 3.0f);
			yield return new WaitForSeconds(time);
		}
	}
	
	void LabelMoveEnd()
	{
		SetInfo();
	}

	// -------------------------
	// 언어 변경
	// -------------------------
	void MsgChangeLanguage()
	{
		if(m_iTextIdx < 0)
		{
			return;
		}

		Label.text = LocaleManager.Instance.Text(DataReader.Instance.HelpDataList[m_iTextIdx].iHelp);
	}
}
