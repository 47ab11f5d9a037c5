/*
 * Raid shop popup that loads the store list and then fills one of four item grids for each tab.
 * Awake maps tab types 1 to 4 onto the four grids. Start wires the tab and exit buttons and starts
 * a coroutine that waits for CashStoreScriptsOnline to report ready before it opens the first tab.
 * Each tab click hides every grid, builds that tab's item objects the first time they are needed,
 * caches them in m_aObjList, and then shows and repositions the chosen grid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaidShopPopup : MonoBehaviour 
{
	private static RaidShopPopup _Instance = null;
	public static RaidShopPopup Instance
	{
		get
		{
			// Found by scene search on first access and cleared again in OnClose, so a later popup
			// instance is found afresh.
			if(_Instance == null)
				_Instance = FindObjectOfType(typeof(RaidShopPopup)) as RaidShopPopup;
			return _Instance;
		}
	}

	public GameObject CreateObj;

	/// <summary>
	/// TapBtn and TapBtnImage are indexed 0 to 3 in the same order as tab types 1 to 4.
	/// </summary>
	public GameObject[] TapBtn = new GameObject[4];
	public UISprite[] TapBtnImage = new UISprite[4];
	public UIGrid KObjGrid;
	public UIGrid AObjGrid;
	public UIGrid DObjGrid;
	public UIGrid HObjGrid;

	[SerializeField]
	private UILabel m_lpMessage;

	/// <summary>
	/// Both dictionaries are keyed by tab type 1 to 4; m_aObjList caches the spawned shop objects
	/// per type, so a tab is rebuilt only while its cached list is empty.
	/// </summary>
	public Dictionary<int, UIGrid> m_aObjGrid = new Dictionary<int, UIGrid>();
	public Dictionary<int, List<GameObject>> m_aObjList = new Dictionary<int, List<GameObject>>();

	public GameObject ExitBtn;
	
	private System.Collections.IEnumerator m_lpCoGenerateObjecList = null;

	void Awake()
	{
		m_aObjGrid.Add(1, KObjGrid);
		m_aObjGrid.Add(2, AObjGrid);
		m_aObjGrid.Add(3, DObjGrid);
		m_aObjGrid.Add(4, HObjGrid);

		if(m_lpMessage)
			m_lpMessage.gameObject.SetActive(false);
	}
	// Use this for initialization
	void Start () 
	{
		for(int i = 0; i < TapBtn.Length; i++)
		{
			UIEventListener.Get(TapBtn[i]).onClick = TopClick;
		}
		
		UIEventListener.Get (ExitBtn).onClick = ExitBtnClick;

		// This guard keeps the load coroutine from being started twice.
		if( this.m_lpCoGenerateObjecList==null )
		{
			m_lpCoGenerateObjecList = this.CoGenerateObjecList();
			StartCoroutine( this.m_lpCoGenerateObjecList );
		}
	}
	
	void OnClose()
	{
		if (_Instance == this)
			_Instance = null;
	}
	
	void MsgClose()
	{
		OnClose();
	}
	
	private System.Collections.IEnumerator CoGenerateObjecList()
	{
		if(m_lpMessage)
		{
			m_lpMessage.text = LocaleManager.Instance.Text (199);//데이터 로드중입니다.
			m_lpMessage.gameObject.SetActive(true);
		}

		CashStoreScriptsOnline.Instance.CheckStoreList();
		// Polls once per frame until the store list is ready; on failure with a message label
		// present, it shows text 200 and stops without building any tab.
		while(CashStoreScriptsOnline.Instance.bReady == false)
		{
			if(CashStoreScriptsOnline.Instance.bFail && m_lpMessage)
			{
				m_lpMessage.text = LocaleManager.Instance.Text(200);//데이터 가져오기 실패
				m_lpMessage.gameObject.SetActive(true);
				yield break;
			}

			yield return null;
		}
			
		if(m_lpMessage)
		{
			m_lpMessage.gameObject.SetActive(false);
			m_lpMessage.text = string.Empty;
		}
			
		SetInfo();
	}

	void SetInfo()
	{
		TopClick(TapBtn[0]);
	}

	void TopClick(GameObject obj)
	{
		// Tabs are told apart by GameObject name: Btn00 to Btn03 map to types 1 to 4, and any
		// other name does nothing.
		if(obj.name == "Btn00")
		{
			SetObjectList(1);
			SetTopBtnImage(1);
		}
		if(obj.name == "Btn01")
		{
			SetObjectList(2);
			SetTopBtnImage(2);
		}
		if(obj.name == "Btn02")
		{
			SetObjectList(3);
			SetTopBtnImage(3);
		}
		if(obj.name == "Btn03")
		{
			SetObjectList(4);
			SetTopBtnImage(4);
		}
	}

	void SetTopBtnImage(int iType)
	{
		// Only the selected tab gets its highlighted sprite; for example, type 3 gives Common_06,
		// Common_07, Common_04 and Common_08 across the four buttons.
		if(iType == 1)
		{
			TapBtnImage[0].spriteName = "Common_03";
		}
		else
		{
			TapBtnImage[0].spriteName = "Common_06";
		}
		
		if(iType == 2)
		{
			TapBtnImage[1].spriteName = "Common_04";
		}
		else
		{
			TapBtnImage[1].spriteName = "Common_07";
		}
		
		if(iType == 3)
		{
			TapBtnImage[2].spriteName = "Common_04";
		}
		else
		{
			TapBtnImage[2].spriteName = "Common_07";
		}

		if(iType == 4)
		{
			TapBtnImage[3].spriteName = "Common_05";
		}
		else
		{
			TapBtnImage[3].spriteName = "Common_08";
		}
	}

	void SetGridOff()
	{
		KObjGrid.gameObject.SetActive(false);
		AObjGrid.gameObject.SetActive(false);
		DObjGrid.gameObject.SetActive(false);
		HObjGrid.gameObject.SetActive(false);
	}

	void SetObjectList(int iType)
	{
		SetGridOff();
		UIGrid lpGrid = m_aObjGrid[iType];
		if(!m_aObjList.ContainsKey(iType))
			m_aObjList[iType] = new List<GameObject>();
		List<GameObject> aObjList = m_aObjList[iType];
		// The list is built only while the cached list is empty, so a tab whose goods are all
		// hidden or rejected queries the store again on every click.
		if(aObjList.Count <= 0)
		{
			GameObject tt;
			// Uses shop code 'R' with the tab type as a digit character, so type 3 becomes '3'.
			List<GoodsData> aGoodsData = CashStoreScriptsOnline.Instance.GoodsListByShop('R', (char)('0' + iType));
			for(int i = 0; i < aGoodsData.Count; i++)
			{
				if(!aGoodsData[i].bDisplay)
					continue;

				tt = NGUITools.AddChild(lpGrid.gameObject, CreateObj);
		
				// Objects whose RaidShopObject rejects the goods are destroyed and left out of the
				// cache; kept objects are named by their table ID.
				if(!tt.GetComponent<RaidShopObject>().SetInfo(aGoodsData[i]))
				{
					NGUITools.Destroy(tt);
					continue;
				}

				tt.name = aGoodsData[i].iTableID.ToString();
				tt.SetActive(true);
				
				aObjList.Add(tt);
			}
		}

		// Reposition runs on every switch so the grid lays out the children that were added or
		// reactivated.
		lpGrid.gameObject.SetActive(true);
		lpGrid.repositionNow = true;
		lpGrid.Reposition ();
	}

	void ExitBtnClick(GameObject obj)
	{
		PopupControl.Instance.PopupDestroy();
	}
}
