/*
 * A gifticon shop popup. Start launches a coroutine that shows a loading message, asks the online
 * store to check its list and polls every frame until the store is ready or has failed. When
 * ready, it creates one package object under Root for each displayed goods item of shop 'G',
 * destroying any whose setup fails, and lays out the grid once. The exit button closes the popup
 * unless isBtnClick is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class GifticonShopPopup : MonoBehaviour
{
	private static GifticonShopPopup _Instance;
	public UIGrid Grid;
	public GameObject Root;
	public GameObject PackageObj;
	public List<GameObject> PackageList = new List<GameObject>();
	[SerializeField]
	private UILabel m_lpMessage = null;
	public GameObject ExitBtn;

	public bool isBtnClick = false;

	/// <summary>
	/// The stored coroutine handle keeps Start from launching the list build twice.
	/// </summary>
	System.Collections.IEnumerator m_lpCoGenerateObjecList = null;


	public static GifticonShopPopup Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(GifticonShopPopup)) as GifticonShopPopup;
			}
			return _Instance;
		}
	}

	void Awake()
	{
		if (m_lpMessage)
			m_lpMessage.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start()
	{
		UIEventListener.Get(ExitBtn).onClick = ExitBtnClick;

		if (m_lpCoGenerateObjecList == null)
		{
			m_lpCoGenerateObjecList = CoGenerateObjecList();
			StartCoroutine(m_lpCoGenerateObjecList);
		}
	}

	void OnClose()
	{
		if (_Instance == this)
		{
			_Instance = null;
		}
	}

	void MsgClose()
	{
		OnClose();
	}

	System.Collections.IEnumerator CoGenerateObjecList()
	{
		if (m_lpMessage)
		{
			m_lpMessage.text = LocaleManager.Instance.Text(199);
			m_lpMessage.gameObject.SetActive(true);
		}

		CashStoreScriptsOnline.Instance.CheckStoreList();
		// Polls once per frame; on failure text 200 replaces the loading text and the coroutine
		// ends without building anything.
		while (!CashStoreScriptsOnline.Instance.bReady)
		{
			if (CashStoreScriptsOnline.Instance.bFail && m_lpMessage)
			{
				m_lpMessage.text = LocaleManager.Instance.Text(200);
				m_lpMessage.gameObject.SetActive(true);
				yield break;
			}

			yield return null;
		}

		if (m_lpMessage)
		{
			m_lpMessage.gameObject.SetActive(false);
			m_lpMessage.text = string.Empty;
		}

		SetInfo();
	}

	void SetInfo()
	{
		GameObject lpTemp;
		List<GoodsData> lpList = CashStoreScriptsOnline.Instance.GoodsListByShop('G');

		for (int i=0; i<lpList.Count; ++i)
		{
			// Goods marked not to display are skipped before any object is created.
			if (lpList[i].bDisplay == false)
				continue;

			lpTemp = NGUITools.AddChild(Root, PackageObj);
			// An entry whose SetInfo returns false is destroyed and never added to PackageList.
			if (lpTemp.GetComponent<GifticonShopObject>().SetInfo(lpList[i]) == false)
			{
				NGUITools.Destroy(lpTemp);
				continue;
			}
			// Each object is named after its goods table ID.
			lpTemp.name = lpList[i].iTableID.ToString();
			lpTemp.SetActive(true);

			// 오브젝트 리스트에 추가
			PackageList.Add(lpTemp);
		}
		// Repositioning after all children are added lays the grid out once.
		Grid.Reposition();
	}

	void ExitBtnClick(GameObject obj)
	{
		// While isBtnClick is true the exit button does nothing.
		if (isBtnClick == false)
		{
			PopupControl.Instance.PopupDestroy();
		}
	}
}
