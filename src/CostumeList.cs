/*
 * Runs a costume shop screen with one tab per costume slot plus a set tab, and shows a preview
 * model for the hero being browsed. OnEnable caches each tab's scroll view and grid, loads the
 * preview models and the equipped-item panel, then opens a tab through TapClick. TapClick calls
 * SetListAble to show that tab's panel and SetUIList to fill its grid. m_ePreviewHero and
 * m_eTapState are shared state: changing the previewed hero runs ApplyPreviewHeroState, which
 * picks which tabs stay usable and may move the current tab. Message handlers refresh the built
 * lists when the shortcut key, language or hero changes.
 */
using UnityEngine;
using System.Collections.Generic;
using Xft;

public class CostumeList : MonoBehaviour
{
	/// <summary>
	/// Slot indices. They index PartsList, TapParts, CreateObj and the per-tab arrays, so their
	/// order must match those inspector arrays. NUM is 8; the aliases below share values with real
	/// slots (NUMSETPART is 5, SHORTKEY is 6) and are not extra tabs.
	/// </summary>
	public enum CostumeMenu {
		HEAD			= 0,	//헬멧
		BODY,		 			//상의
		PANT,		 			//하의
		HAND,					//장갑
		FOOT,		 			//신발
		ACCESSARY,				//악세사리
		CLOAK,					//망토
		SET,					//세트
		NUM,
		ACSR = ACCESSARY,
		CLOK = CLOAK,
		NUMSETPART = ACCESSARY,
		SHORTKEY = CLOAK,
	}

	/// <summary>
	/// Links a hero value to its preview model in the scene, so FindHeroObject can look the model
	/// up.
	/// </summary>
	[System.Serializable]
	public class HeroPreviewObject
	{
		public HERO eHero;
		public GameObject lpObject;
	}

	static CostumeList _Instance ;
	/// <summary>
	/// Finds the component in the scene on first access and caches it; it stays null while no
	/// CostumeList exists.
	/// </summary>
	public static CostumeList Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = (CostumeList)FindObjectOfType(typeof(CostumeList));
			}
			return _Instance;
		}
	}

	public GameObject BackBtn;

	//커스터마이징의 탭별 명칭
	CostumeMenu m_eTapState;
	HERO m_ePreviewHero;

	public List<GameObject> PartsList = new List<GameObject>();

	//커스터마이징의 탭별로 받아온 목록
	List<GameObject>[]		m_aObjectList	= new List<GameObject>[(int)CostumeMenu.NUM];
	public List<GameObject>[] aObjectList	{get{return m_aObjectList;}}

	//각각의 목록 UI를 표시할 때 필요한 스크롤뷰, 그리드 컴포넌트
	public GameObject[] CreateObj = new GameObject[(int)CostumeMenu.NUM];
	/// <summary>
	/// Filled in OnEnable from the PartsList children, so SetUIList can only run after OnEnable.
	/// </summary>
	UIGrid[] ObjGrid = new UIGrid[(int)CostumeMenu.NUM];
	UIScrollView[] ObjScrollView = new UIScrollView[(int)CostumeMenu.NUM];

	//스킨별 팬레터(Native App) 버튼
	public GameObject[] FanletterBtn = new GameObject[(int)CostumeMenu.NUM];

	//코스튬 초기화 버튼
	public GameObject CostumeInitBtn;

	//레이드 상점 버튼
	public GameObject RaidShopBtn;

	//상점 오픈했을 때 가운데 출력되는 캐릭터
	[SerializeField]
	HeroPreviewObject[] m_aPreviewHero = new HeroPreviewObject[0];
	
	public GameObject[] TapParts = new GameObject[(int)CostumeMenu.NUM];

	/// <summary>
	/// The weapon placed on the current hero's preview model; InitHeroPreviewObject hides the old
	/// one before it attaches a new one.
	/// </summary>
	GameObject PlayerWeaponObject;
	GameObject PlayerWeaponPonit;

	[SerializeField] private GameObject m_lpManButton      = null;
	[SerializeField] private GameObject m_lpWomanButton    = null;
	[SerializeField]private GameObject m_lpBuyHeroButton = null;

	public HERO ePreviewHero { get { return m_ePreviewHero; } }
	public CostumeMenu TapState	{ get{ return m_eTapState;	} }

	/// <summary>
	/// Creates every tab's list before any OnEnable or message handler reads m_aObjectList.
	/// </summary>
	void Awake()
	{
		for (int i = 0; i < m_aObjectList.Length; i++)
		{
			m_aObjectList[i] = new List<GameObject>();
		}
	}

	// Use this for initialization
	void OnEnable () 
	{
		// Stores the parsed color in a static field on CostumeObject for its bonus display; if
		// parsing fails the old value is kept.
		Color color;
		if( Color.TryParseHexString("#3DA7FFFF", out color) )
		{
			CostumeObject.g_colorCostumeSetBonusApplied = color;
		}

		//커스터마이징의 탭별로 받아온 목록
		for (int i=0; i<(int)CostumeMenu.NUM; i++)
		{
			// Each PartsList entry must have a "ScrollView" child and a "ScrollView/Center" child
			// with these components, or this line throws.
			ObjScrollView[i] = PartsList[i].transform.FindChild("ScrollView").GetComponent<UIScrollView>();
			ObjGrid[i] = PartsList[i].transform.FindChild("ScrollView/Center").GetComponent<UIGrid>();	

			UIEventListener.Get (TapParts[i]).onClick = TapClick;			
		}

		// CharSetInfo sets m_ePreviewHero first, because UISetCharInfo and ApplyPreviewHeroState
		// both read it.
		CharSetInfo();
		UISetCharInfo();

		// Starts on HEAD. ApplyPreviewHeroState can move this to SET for a hero other than
		// BASICMALE, and TapClick then opens whichever tab remains.
		m_eTapState = CostumeMenu.HEAD;
		ApplyPreviewHeroState();
		TapClick(TapParts[(int)m_eTapState]);

		GameUIScene.Instance.OnOffShortKey(false);
		GameUIScene.Instance.WaitRoomImage.gameObject.SetActive (true);

		UIEventListener.Get(BackBtn).onClick = BackClick;
		UIEventListener.Get(CostumeInitBtn).onClick = SetShopCharCostumeInit;
		UIEventListener.Get(RaidShopBtn).onClick = RaidShopBtnClick;
		UIEventListener.Get(m_lpManButton)  .onClick = OnClickManButton;
		UIEventListener.Get(m_lpWomanButton).onClick = OnClickWomanButton;
		
		//코스튬 도움말 관리
		CharInfoSc.Instance.SetCostumeInfoHelp(false);
	}

	/// <summary>
	/// Turns every preview model back on, undoing the hiding done by ApplyPreviewHeroState.
	/// </summary>
	void OnDisable()
	{
		for(int i = 0; i < m_aPreviewHero.Length; ++i)
		{
			m_aPreviewHero[i].lpObject.SetActive(true);
		}
	}

	/// <summary>
	/// Shows or hides tabs for the previewed hero and shows only that hero's model. Returns true
	/// when it had to move the current tab. Callers then run TapClick so tab sprites and panels
	/// follow, and otherwise run only SetUIList.
	/// </summary>
	bool ApplyPreviewHeroState()
	{
		bool isChangedTab = false;

		//아직은 탭 배치 상 커스터마이징 탭, 치장물 탭 순서대로 배치되므로 탭부터 계산한 것.
		if( m_ePreviewHero == HERO.BASICMALE )
		{
			//캐릭터 커스터마이징 탭일 때
			for(int i = 0; i < (int)CostumeMenu.NUMSETPART; i++)
			{
				OnOffButton(true, TapParts[i], TapClick);
			}

			OnOffButton(false, TapParts[(int)CostumeMenu.SET], TapClick);

			if( m_eTapState == CostumeMenu.SET )
			{
				m_eTapState = CostumeMenu.HEAD;
				isChangedTab = true;
			}
		}
		else
		{
			//치장물 탭일 때
			for(int i = 0; i < (int)CostumeMenu.NUMSETPART; i++ )
			{
				OnOffButton(false, TapParts[i], TapClick);
			}
			OnOffButton(true, TapParts[(int)CostumeMenu.SET], TapClick);

			// Only tabs 0 to 4 are hidden here, so an open ACCESSARY or CLOAK tab stays open.
			if( (int)m_eTapState < (int)CostumeMenu.NUMSETPART )
			{
				m_eTapState = CostumeMenu.SET;
				isChangedTab = true;
			}
		}

		if( m_lpBuyHeroButton )
		{
			// The buy button shows only while the previewed hero is not owned.
			OnOffButton(!UserData.Instance.IsOwnedHero(m_ePreviewHero), m_lpBuyHeroButton, OnClickBuyHeroButton);
		}

		for(int i = 0; i < m_aPreviewHero.Length; ++i)
		{
			m_aPreviewHero[i].lpObject.SetActive( m_ePreviewHero == m_aPreviewHero[i].eHero );
		}

		return isChangedTab;
	}

	/// <summary>
	/// Clearing the click handler along with hiding keeps a hidden button from reacting.
	/// </summary>
	void OnOffButton(bool bOn, GameObject lpBtnObj, UIEventListener.VoidDelegate lpOnClickFunc)
	{
		UIEventListener.Get (lpBtnObj).onClick = bOn ? lpOnClickFunc : null;
		lpBtnObj.SetActive( bOn );
	}

	//탭에 따른 목록 활성화 & 목록을 이루는 프리팹 생성
	public void TapClick (GameObject obj)
	{
		int tempindex = 0;
		
		for (int i=0; i<TapParts.Length; i++)
		{			
			if (TapParts[i].gameObject.Equals(obj))
			{
				tempindex = i;
				m_eTapState = (CostumeMenu)i;
			}
		}

		SetListAble((int)m_eTapState);
		SetUIList((int)m_eTapState);

		//치장물 정보 보여주는 ui는 원래 있던 치장물 ui와 위치 겹치므로 보여주지 않겠음.
		if( m_eTapState != CostumeMenu.CLOAK )
			CharInfoSc.Instance.SetCostumeInfoHelp(false);
	}

	public void TapClick_Cloak (GameObject obj)
	{
		int tempindex = 0;
		
		for (int i=0; i<TapParts.Length; i++)
		{			
			if (TapParts[i].gameObject.Equals(obj))
			{
				tempindex = i;
				m_eTapState = (CostumeMenu)i;
			}
		}
		
		SetListAble((int)m_eTapState);
		SetUIList((int)m_eTapState);
	}

	//목록에서 벗어나는건 비활성화
	public void SetListAble(int Index)
	{
		//파일명에 쓰이는 부위별 명칭
		string[] Names = new string[(int)CostumeMenu.NUM]
		{ "helmet", "armor", "pantsarmor", "gloves", "shoes", "accessory", "cloak", "set" };

		for (int i=0; i<TapParts.Length; i++)
		{
			if (Index == i)
			{
				PartsList[i].SetActive(true);
				if (i < (int)CostumeMenu.CLOAK)
				{
					TapParts[i].transform.FindChild ("Icon").GetComponent<UISprite> ().spriteName = Names[i] + "_icon_on";
					TapParts[i].transform.FindChild ("Text").GetComponent<UISprite> ().spriteName = Names[i] + "_text_on";
				}
				else if (i == (int)CostumeMenu.CLOAK)
				{
					TapParts[i].transform.FindChild ("Icon").GetComponent<UISprite> ().spriteName = "Cl_Icon_on_";
					TapParts[i].transform.FindChild ("Text").GetComponent<UISprite> ().spriteName = "cloak_text_on";
				}
				TapParts[i].transform.FindChild ("BtnImage").GetComponent<UISprite> ().spriteName = "Common_07";
			}
			else
			{
				PartsList[i].SetActive(false);
				if (i < (int)CostumeMenu.CLOAK)
				{
					TapParts[i].transform.FindChild ("Icon").GetComponent<UISprite> ().spriteName = Names[i] + "_icon_off";
					TapParts[i].transform.FindChild ("Text").GetComponent<UISprite> ().spriteName = Names[i] + "_text_off";
				}
				else if (i == (int)CostumeMenu.CLOAK)
				{
					TapParts[i].transform.FindChild ("Icon").GetComponent<UISprite> ().spriteName = "Cl_Icon_off_";
					TapParts[i].transform.FindChild ("Text").GetComponent<UISprite> ().spriteName = "cloak_text_off";
				}

				TapParts[i].transform.FindChild ("BtnImage").GetComponent<UISprite> ().spriteName = "Common_04";								
			}
		}
	}

	//탭을 바꿨을 때 해당 탭의 리스트를 출력, 치장 정보에 들어갈 프리팹에 뿌려질 데이터
	public void SetUIList(int Type)
	{
		switch( (CostumeMenu)Type )
		{
		case CostumeMenu.HEAD:
		case CostumeMenu.BODY:
		case CostumeMenu.PANT:
		case CostumeMenu.HAND:
		case CostumeMenu.FOOT:
		case CostumeMenu.ACCESSARY:
			List<GameObject> lpaList = m_aObjectList[Type];
			if(lpaList.Count == 0)
			{
				for (int i = 0; i < lpaList.Count; i++)
				{
					NGUITools.Destroy(lpaList[i]);
				}
				lpaList.Clear();

				for(int i = 0; i < DataReader.Instance.CostumeDataList.Count; i++)
				{
					if (DataReader.Instance.CostumeDataList[i].bUse == false) continue;
					
					// Data types count from 1 while tab indices count from 0, so HEAD (0) takes
					// entries with Type 1. Only entries marked bUse with OpenState 1 get an item.
					if(DataReader.Instance.CostumeDataList[i].Type == Type + 1 &&
					   DataReader.Instance.CostumeDataList[i].OpenState == 1)
					{
						GameObject tempobj = NGUITools.AddChild(ObjGrid[Type].gameObject,CreateObj[Type]);
						tempobj.SetActive(true);
						tempobj.name = DataReader.Instance.CostumeDataList[i].ID.ToString();
						// lpaList.Count before Add gives the item its position in the list, 0 for
						// the first.
						tempobj.GetComponent<CostumeObject> ().UISet(DataReader.Instance.CostumeDataList[i],lpaList.Count);

						UIEventListener.Get (tempobj).onClick = SetPreviewCostume;
						
						lpaList.Add(tempobj);
					}
				}
			}
			else
			{
				for(int i = 0; i < lpaList.Count; i++)
				{
					lpaList[i].GetComponent<CostumeObject> ().UISet(DataReader.Instance.CostumeDataDic[int.Parse(lpaList[i].name)],i);
				}
			}
			
			// With fewer than five items, drag scrolling is turned off on each item.
			if (lpaList.Count < 5)
			{
				for (int i = 0; i < lpaList.Count; i++)
				{
					lpaList[i].GetComponent<UIDragScrollView>().enabled = false;
				}
			}
			break;



		// Cloak items get no click handler here, so clicking them does not call SetPreviewCostume.
		case CostumeMenu.CLOAK:
			lpaList = m_aObjectList[Type];
			if(lpaList.Count == 0)
			{
				for (int i = 0; i < lpaList.Count; i++)
				{
					NGUITools.Destroy(lpaList[i]);
				}
				lpaList.Clear();

				for(int i = 0; i < DataReader.Instance.CloakDataList.Count; i++)
				{
					if(DataReader.Instance.CloakDataList[i].Type == Type + 1 &&
					   DataReader.Instance.CloakDataList[i].OpenState == 1)
					{
						GameObject tempobj = NGUITools.AddChild(ObjGrid[Type].gameObject, CreateObj[Type]);
						tempobj.SetActive(true);
						tempobj.name = DataReader.Instance.CloakDataList[i].ID.ToString();
						tempobj.GetComponent<CloakObject>().UISet(DataReader.Instance.CloakDataList[i], lpaList.Count);

						lpaList.Add(tempobj);
					}
				}
			}
			else
			{
				for(int i = 0; i < lpaList.Count; i++)
				{
					lpaList[i].GetComponent<CloakObject>().UISet(DataReader.Instance.CloakDataDic[int.Parse(lpaList[i].name)],i);
				}
			}

			if (lpaList.Count < 5)
			{
				for (int i = 0; i < lpaList.Count; i++)
				{
					lpaList[i].GetComponent<UIDragScrollView>().enabled = false;
				}
			}
			break;



		case CostumeMenu.SET:
			lpaList = m_aObjectList[Type];
			if(lpaList.Count == 0)
			{
				for (int i = 0; i < lpaList.Count; i++)
				{
					NGUITools.Destroy(lpaList[i]);
				}
				lpaList.Clear();
				
				for(int i = 0; i < DataReader.Instance.aCostumeSetExList.Count; i++)
				{
					// Only set entries with iType of 1000 or more are listed.
					if(DataReader.Instance.aCostumeSetExList[i].iType >= 1000)
					{
						GameObject tempobj = NGUITools.AddChild(ObjGrid[Type].gameObject, CreateObj[Type]);
						tempobj.SetActive(true);
						tempobj.name = DataReader.Instance.aCostumeSetExList[i].iID.ToString();
						tempobj.GetComponent<CostumeSetExObject>().UISet(DataReader.Instance.aCostumeSetExList[i], lpaList.Count);

						UIEventListener.Get (tempobj).onClick = SetPreviewCostume;
						
						lpaList.Add(tempobj);
					}
				}
			}
			else
			{
				for(int i = 0; i < lpaList.Count; i++)
				{
					lpaList[i].GetComponent<CostumeSetExObject>().UISet(DataReader.Instance.FindCostumeSetEx(int.Parse(lpaList[i].name)),i);
				}
			}
			
			// The set tab turns off dragging below three items rather than five.
			if (lpaList.Count < 3)
			{
				for (int i = 0; i < lpaList.Count; i++)
				{
					lpaList[i].GetComponent<UIDragScrollView>().enabled = false;
				}
			}
			break;
		}
		
		// Turns on any SpringPanel and points it at the origin, moving a scrolled list back to its
		// start.
		if(ObjScrollView[Type].GetComponent<SpringPanel>() != null)
		{
			ObjScrollView[Type].GetComponent<SpringPanel>().enabled = true;
			ObjScrollView[Type].GetComponent<SpringPanel>().target = new Vector3(0,0,0);
		}

		ObjGrid[Type].repositionNow = true;
		ObjGrid[Type].Reposition();
	}

	/// <summary>
	/// Leaves the costume screen by resetting the main tab state, hiding the waiting room image and
	/// showing the weapon list and shortcut keys again.
	/// </summary>
	public void BackClick(GameObject obj)
	{
		GameManager.tState = MainTapState.None;
		GameUIScene.Instance.OnOffMainList(true);

		GameUIScene.Instance.WaitRoomImage.gameObject.SetActive (false);
		GameUIScene.Instance.SetListActive(GameUIScene.Menu.WEAPON);
		GameUIScene.Instance.OnOffShortKey(true);
	}

	/// <summary>
	/// Returns the model of the first entry matching eHero, skipping null entries; null if none
	/// match.
	/// </summary>
	public GameObject FindHeroObject(HERO eHero)
	{
		for(int i = 0; i < m_aPreviewHero.Length; ++i)
		{
			if(m_aPreviewHero[i] == null) continue;

			if( eHero == m_aPreviewHero[i].eHero )
				return m_aPreviewHero[i].lpObject;
		}

		return null;
	}


	//캐릭터 정보 함수
	public void CharSetInfo()
	{
		m_ePreviewHero = UserData.GameData.eCurrentHero;
		
		for(int i = 0; i < m_aPreviewHero.Length; ++i)
		{
			InitHeroPreviewObject( m_aPreviewHero[i].eHero );
		}
	}

	/// <summary>
	/// Dresses one preview model in its starting costume. Only the previewed hero also gets the
	/// player's weapon attached at its "weapon point" child.
	/// </summary>
	void InitHeroPreviewObject(HERO eHero)
	{
		GameObject heroObject = FindHeroObject(eHero);
		if( heroObject == null ) return;

		GameManager.SetStartCostume(heroObject, eHero);

		if(PlayerWeaponObject != null && eHero == m_ePreviewHero)
			PlayerWeaponObject.SetActive(false);

		if(eHero == m_ePreviewHero)
		{
			GameObject WeaponObject = null;
			// Picks the weapon data key. Index 5 at level 0 uses key 4, index 5 at level 2 uses
			// key 5, and index 1 always uses key 1.
			if(UserData.GameData.UserWeaponIndex != 1)
			{
				if (UserData.GameData.UserWeaponLevel == 0)
				{
					WeaponObject = Resources.Load("Prefab/Weapon/" + DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex - 1].DataName,
					                              typeof(GameObject)) as GameObject;
				}
				else
				{
					WeaponObject = Resources.Load("Prefab/Weapon/" + DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].DataName,
					                              typeof(GameObject)) as GameObject;
				}
			}
			else
			{
				WeaponObject = Resources.Load("Prefab/Weapon/" + DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].DataName,
				                              typeof(GameObject)) as GameObject;
			}
			
			PlayerWeaponPonit = GameManager.GetChildObject(heroObject, "weapon point");
			PlayerWeaponObject = NGUITools.AddChild (PlayerWeaponPonit, WeaponObject);
			PlayerWeaponObject.transform.localRotation = Quaternion.Euler(new Vector3(270f,180f,0f));
			PlayerWeaponObject.transform.localPosition = new Vector3(0f,0f,0f);
		
			if (PlayerWeaponObject != null)
			{
				// Hides a trail mesh found anywhere in the scene by name and stops the trail on
				// the new weapon, so the still preview weapon draws no trail.
				if (GameObject.Find("_XWeaponTrailMesh: X-WeaponTrail") != null)
				{
					GameObject.Find ("_XWeaponTrailMesh: X-WeaponTrail").SetActive(false);
				}
				
				if (PlayerWeaponObject.transform.FindChild ("X-WeaponTrail") && PlayerWeaponObject.transform.FindChild ("X-WeaponTrail").GetComponent <XWeaponTrail> ())
				{
					PlayerWeaponObject.transform.FindChild ("X-WeaponTrail").GetComponent <XWeaponTrail> ().Deactivate ();
				}
			}
		}
	}

	/// <summary>
	/// Puts the clicked item's prefab on the in-game player object. HEAD, BODY and PANT map to
	/// types 1, 2 and 3; HAND and FOOT reach the call with Type still 0.
	/// </summary>
	public void SetHeroCostume(GameObject obj)
	{
		int Type = 0;

		if ((int)TapState < (int)CostumeMenu.ACSR)
		{
			if ((int)TapState == 0) Type = 1;
			else if (TapState == CostumeMenu.BODY) Type = 2;
			else if (TapState == CostumeMenu.PANT) Type = 3;

			string tempobj = DataReader.Instance.CostumeDataDic[int.Parse(obj.name)].PrefabName;
			GameManager.ChangeCostume(InGameScene.Instance.PlayerObject, UserData.GameData.eCurrentHero, Type, tempobj);
		}
		else if (TapState == CostumeMenu.SET)
		{
			// A set uses one prefab name for all three types, 1 to 3.
			string strSetEx = DataReader.Instance.FindCostumeSetEx(int.Parse(obj.name)).strPrefabName;
			GameManager.ChangeCostume(InGameScene.Instance.PlayerObject, m_ePreviewHero, 1, strSetEx);
			GameManager.ChangeCostume(InGameScene.Instance.PlayerObject, m_ePreviewHero, 2, strSetEx);
			GameManager.ChangeCostume(InGameScene.Instance.PlayerObject, m_ePreviewHero, 3, strSetEx);
		}
	}

	/// <summary>
	/// Puts the clicked item on the preview model and opens its info panel. Only HEAD, BODY, PANT
	/// and SET react; other tabs do nothing.
	/// </summary>
	public void SetPreviewCostume(GameObject obj)
	{
		if (TapState == CostumeMenu.HEAD || TapState == CostumeMenu.BODY || TapState == CostumeMenu.PANT || TapState == CostumeMenu.SET)
		{
			int Type = 0;
			int nSelectedCostumeID = int.Parse(obj.name);
			// IDs below 40000 are read from CostumeDataDic and the rest from the set table, so an
			// ID of 40000 or more takes the set path.
			string PrefabName = (nSelectedCostumeID < 40000) ? DataReader.Instance.CostumeDataDic[nSelectedCostumeID].PrefabName : DataReader.Instance.FindCostumeSetEx(nSelectedCostumeID).strPrefabName;
			
			if ((int)TapState < (int)CostumeMenu.ACSR)
			{				
				if ((int)TapState == 0) Type = 1;
				else if (TapState == CostumeMenu.BODY) Type = 2;
				else if (TapState == CostumeMenu.PANT) Type = 3;
				
				GameManager.ChangeCostume(FindHeroObject(m_ePreviewHero), m_ePreviewHero, Type, PrefabName);

				//치장물 확인
				CostumePartData cpd = DataReader.Instance.CostumeDataDic[nSelectedCostumeID];
				CharInfoSc.Instance.SetCostumeInfoHelp(true, cpd);
				CharInfoSc.Instance.SetCategory(cpd.Category);
			}
			else if (TapState == CostumeMenu.SET)
			{
				GameManager.ChangeCostume(FindHeroObject(m_ePreviewHero), m_ePreviewHero, 1, PrefabName);
				GameManager.ChangeCostume(FindHeroObject(m_ePreviewHero), m_ePreviewHero, 2, PrefabName);
				GameManager.ChangeCostume(FindHeroObject(m_ePreviewHero), m_ePreviewHero, 3, PrefabName);
				
				//치장물 세트 확인
				CostumeSetExData cpd = DataReader.Instance.FindCostumeSetEx(nSelectedCostumeID);
				CharInfoSc.Instance.SetCostumeInfoHelp(true, cpd);
				CharInfoSc.Instance.SetCategory(cpd.Category);
			}
		}
	}

	/// <summary>
	/// Refreshes the bonus display of each item in the current tab. Items without the expected
	/// component, such as cloak items, are skipped by the null checks.
	/// </summary>
	public void ApplyCostumeSetState()
	{
		if(TapState < CostumeMenu.SET)
		{
			List<GameObject> lpaList = m_aObjectList[(int)TapState];
			foreach(GameObject lpTempObj in lpaList)
			{
				if(lpTempObj)
				{
					CostumeObject lpCostumeObj = lpTempObj.GetComponent<CostumeObject>();
					if(lpCostumeObj)
					{
						lpCostumeObj.SetCostumeInfoBonus();
					}
				}
			}
		}
		else
		{
			List<GameObject> lpaList = m_aObjectList[(int)TapState];
			foreach(GameObject lpTempObj in lpaList)
			{
				if(lpTempObj)
				{
					CostumeSetExObject lpCostumeObj = lpTempObj.GetComponent<CostumeSetExObject>();
					if(lpCostumeObj)
					{
						lpCostumeObj.SetCostumeInfoBonus();
					}
				}
			}
		}
	}

	/// <summary>
	/// Dresses the preview model back in its starting costume when the reset button is pressed.
	/// </summary>
	public void SetShopCharCostumeInit(GameObject obj)
	{
		GameManager.SetStartCostume(FindHeroObject(m_ePreviewHero), m_ePreviewHero);
	}

	/// <summary>
	/// Fills the equipped-item panel from the previewed hero's eight costume slots. A hero that is
	/// not owned gets a new Hero object, whose starting slots are shown.
	/// </summary>
	void UISetCharInfo()
	{
		bool bOwned = UserData.Instance.IsOwnedHero(ePreviewHero);
		Hero hero = (bOwned ? GameManager.FindHero(ePreviewHero) : new Hero(ePreviewHero));
		for(int i = 0; i < 8; ++i)
		{
			UserData.UserCostume lpCostumeInfo = hero.aCostumeEquipInfo[i];
			
			if(lpCostumeInfo.ID == 0) continue;

			if(lpCostumeInfo.ID < 40000)
			{
				// Example: ID 9003 in slot 3 gives offset 3, equal to the slot, so the panel gets
				// no item data; any other ID below 40000 passes its CostumePartData.
				int iOffset = lpCostumeInfo.ID - 9000;
				//치장물 대체 방어구가 아닌 치장물일 경우
				if(iOffset == i)
				{
					//치장물 이름, 옵션을 ??? Data로 세팅
					CharInfoSc.Instance.SetInfo(i - lpCostumeInfo.scExtend, lpCostumeInfo.scExtend);
				}
				else
				{
					//치장물 이름, 옵션등 세팅
					CharInfoSc.Instance.SetInfo(i - lpCostumeInfo.scExtend, lpCostumeInfo.scExtend, 
					                            DataReader.Instance.CostumeDataDic[lpCostumeInfo.ID]);
				}
			}
			else if(lpCostumeInfo.ID == 40000)
			{
				//망토 같은 애매하게 걸치는 치장물일 때
				CharInfoSc.Instance.SetInfo(7, lpCostumeInfo.scExtend);
			}
			else
			{
				//치장물 세트
				CharInfoSc.Instance.SetInfo(i - lpCostumeInfo.scExtend, lpCostumeInfo.scExtend, DataReader.Instance.FindCostumeSetEx(lpCostumeInfo.ID));
			}
		}
	}

	/// <summary>
	/// If both BASICMALE and the previewed hero are owned, the real hero is switched. Otherwise
	/// only the preview changes, and the tab is redrawn fully when ApplyPreviewHeroState moved it.
	/// </summary>
	private void OnClickManButton(GameObject obj)
	{
		if( UserData.Instance.IsOwnedHero(HERO.BASICMALE)
			&&UserData.Instance.IsOwnedHero(Instance.ePreviewHero) )
		{
			GameManager.ChangeHero(HERO.BASICMALE);
		}
		else if( m_ePreviewHero != HERO.BASICMALE )
		{
			m_ePreviewHero = HERO.BASICMALE;
			if( ApplyPreviewHeroState() )
			{
				TapClick(TapParts[(int)m_eTapState]);
			}
			else
			{
				SetUIList((int)m_eTapState);
			}
		}
	}

	/// <summary>
	/// Same as OnClickManButton, but for BASICFEMALE.
	/// </summary>
	private void OnClickWomanButton(GameObject obj)
	{
		if( UserData.Instance.IsOwnedHero(HERO.BASICFEMALE)
			&&UserData.Instance.IsOwnedHero(Instance.ePreviewHero) )
		{
			GameManager.ChangeHero(HERO.BASICFEMALE);
		}
		else if( m_ePreviewHero != HERO.BASICFEMALE)
		{
			m_ePreviewHero = HERO.BASICFEMALE;
			if( ApplyPreviewHeroState() )
			{
				TapClick(TapParts[(int)m_eTapState]);
			}
			else
			{
				SetUIList((int)m_eTapState);
			}
		}
	}

	/// <summary>
	/// Offers BASICFEMALE for sale. If the player's class is below the hero's opening class, a
	/// failure popup shows that class instead.
	/// </summary>
	private void OnClickBuyHeroButton(GameObject obj)
	{
		if( UserData.Instance.IsOwnedHero(HERO.BASICFEMALE) )    return;

		HeroData lpHero = DataReader.Instance.FindHero(HERO.BASICFEMALE);
		if(lpHero.iOpenClass > UserData.GameData.Class)
		{
			PopupControl.Instance.ResultPopup();
			ResultPopup.Instance.SetInfo(ResultPopup.TYPE.CLASS_FAIL, string.Format(LocaleManager.Instance.Text(216), lpHero.iOpenClass));
			return;
		}

		PopupControl.Instance.HeroPurchasePopup();
		HeroPurchasePopup.Instance.SetInfo(HERO.BASICFEMALE);
	}

	private void RaidShopBtnClick(GameObject obj)
	{
		PopupControl.Instance.RaidShopPopup();
	}

	/// <summary>
	/// Binds costume set iSettingCostumeSet to key iCode, or unbinds it if that key already holds
	/// it. Any other key holding the same set is cleared, so a set is bound to at most one key.
	/// Example: key A holds set 3 and the call is for key B with 3; A becomes 0 and B becomes 3.
	/// </summary>
	public void OnAssignShortKeyClick(int iCode, int iSettingCostumeSet)
	{
		bool bOwned = UserData.Instance.IsOwnedHero(ePreviewHero);
		if( !bOwned ) return;

		Hero hero = GameManager.FindHero(ePreviewHero);
		for(int i = 0; i < hero.aCostumeShortKey.Count; ++i)
		{
			UserData.EquipShortKey lpShortKey = hero.aCostumeShortKey[i];
			if(lpShortKey.iKey == iCode)
			{
				lpShortKey.aEquipID[0] = (lpShortKey.aEquipID[0] == iSettingCostumeSet) ? 0 : iSettingCostumeSet; //설정한 걸 누르면 해제/다른 버튼 누르면 설정
			}
			else
			{
				if(lpShortKey.aEquipID[0] == iSettingCostumeSet) lpShortKey.aEquipID[0] = 0; //다른 버튼에 설정 된 장비세트는 해제
			}
		}

		OnShortKeyApply();

		// Tells the scene's UI that costume shortcut keys changed; objects without a handler are
		// ignored.
		if(GameUIScene.Instance) GameUIScene.Instance.BroadcastMessage("MsgChangeShortKey", SHORTKEY.COSTUME, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Redraws the shortcut state of items in tabs 0 to 5, all of which hold CostumeObject items.
	/// </summary>
	private void OnShortKeyApply()
	{
		for(int i = 0; i < (int)CostumeMenu.CLOAK; ++i)
		{
			List<GameObject> lpaList = m_aObjectList[i];
			for(int j = 0; j < lpaList.Count; ++j)
			{
				lpaList[j].GetComponent<CostumeObject>().ApplyShortKeyState();
			}
		}
	}

	private void MsgShortKeyApply()
	{
		OnShortKeyApply();
	}

	/// <summary>
	/// Length minus 2 is 6, so this reloads text for HEAD to ACCESSARY, and the cloak list is then
	/// reloaded on its own.
	/// </summary>
	void MsgChangeLanguage()
	{
		for(int i = 0; i < m_aObjectList.Length-2; ++i)
		{
			List<GameObject> lpaList = m_aObjectList[i];
			CostumeListReset(lpaList);
		}
		CloakListReset( m_aObjectList[(int)CostumeMenu.CLOAK] );
	}

	void CostumeListReset(List<GameObject> lpaList)
	{
		for(int i = 0; i < lpaList.Count; ++i)
		{
			if(lpaList[i] == null) continue;
			
			lpaList[i].GetComponent<CostumeObject>().ApplyData();
		}
	}

	void CloakListReset(List<GameObject> lpaList)
	{
		for(int i = 0; i < lpaList.Count; ++i)
		{
			if(lpaList[i] == null) continue;
			
			lpaList[i].GetComponent<CloakObject>().ApplyData();
		}
	}

	/// <summary>
	/// Adding any hero other than BASICMALE hides the buy button and refreshes the current tab.
	/// </summary>
	void MsgAddHero(HERO eHero)
	{
		if( HERO.BASICMALE != eHero )
		{
			if(m_lpBuyHeroButton)
			{
				m_lpBuyHeroButton.SetActive(false);
			}
			
			SetUIList((int)TapState);
		}
	}

	//캐릭터 변경 메시지
	void MsgChangeHero(HERO eHero)
	{
		if(m_ePreviewHero != eHero)
		{
			m_ePreviewHero = eHero;
			if( ApplyPreviewHeroState() )
			{
				TapClick(TapParts[(int)m_eTapState]);
			}
			else
			{
				SetUIList((int)m_eTapState);
			}
		}

		UISetCharInfo();
		CharInfoSc.Instance.Init();
	}
}
