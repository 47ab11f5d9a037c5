using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using SharpBag.Math;

public class DataManager : MonoBehaviour
{
	public GameMapObject[]	MapObjList	= new GameMapObject[15];
	public GameMapObject	SpecialMapObj;
	public GameMapObject	RaidMapObj;

	public GameObject		pStartPoint;
	public GameObject		pEndPoint;
	public GameObject		pEndPoint2;
	public GameObject		eStartPoint;
	public GameObject		PetPos;
	public GameObject		TreasurePoint;
	public GameObject[]		pBattlePoint	= new GameObject[5];
	public GameObject[]		eBattlePoint	= new GameObject[5];


	//async Loading Server Data
	//====================================================================================================
#region void LOADING_SERVER_DATA() *****************************************************


	private static DataManager _Instance;
	public static DataManager Instance
	{
		get
		{
			if(_Instance == null) _Instance = FindObjectOfType(typeof(DataManager)) as DataManager;
			return	_Instance;
		}
	}


	private static float		s_fSaveTerm		= 150.0f;
	public static float			fSaveTerm
	{
		get { return s_fSaveTerm; }
	}

	
	private static float		s_fSaveTime		= fSaveTerm;


    IEnumerator Start ()
    {
        Debug.LogWarning("DataManager.Start()");

        #if UNITY_WP8
        #else
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        #endif


        #if !UNITY_IOS && ( UNITY_ANDROID || UNITY_BLACKBERRY || UNITY_WP8 )
        // Vungle - 동영상 광고 상태 초기화
        // - 게임이 비정상적으로 종료되어 플래그 상태가 변경 안된 상태에서 시작되는 경우
        if(RALRITECVungleHandler.Instance.IsRunning) RALRITECVungleHandler.Instance.FinishVideoAd();
        #endif



        if(!DataReader.Instance.mDataLoaded)
        {
            StartCoroutine(DataReader.Instance.CoSetData());
            while(!DataReader.Instance.mDataLoaded) yield return null;
        }




        UserData.Instance.StartData();  // 여기서 애드센스 데이터를 초기화해줌.
        GameManager.GMInit();           // 하단에서 KEY_UPGRADE를 체크 해주기 때문에 데이터 초기화 전에 호출해주어야 함.


        NetworkManager.Instance.ApplyLoadedData(true);
        ApplyLoadData();
        MissionManager.OnGameStarted();
        PetBaseCountCheck();
        DataReader.Instance.SetTreasureList();
        GameManager.SetUserStat();

		// 의상 고유효과 체크
		GameManager.SetCostumeSet(GameManager.lpCurrentHero.eCurrentCostumeSet);
		if( InGameScene.Instance )	InGameScene.Instance.OnChangeCostumeSetBonusInfo();



        if(GPSManager.Instance.CheckLogin())
        {
            GPSManager.Instance.SetLeaderBoard(GPSManager.BOARDTYPE.SEASON_LEVEL);
            GPSManager.Instance.SetLeaderBoard(GPSManager.BOARDTYPE.TOTAL_LEVEL);
            GPSManager.Instance.SetLeaderBoard(GPSManager.BOARDTYPE.HIGHD_DAYS);
            GPSManager.Instance.SetLeaderBoard(GPSManager.BOARDTYPE.TOTAL_SEASON);
        }

        // Push
        Pushwoosh.Instance.enabled = UserData.GameData.PushEnable;

        // 일일 레이드 입장 초기화
        string day = string.Format("{0:0000}{1:00}{2:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        int TimeDays = int.Parse(day);
        
        // KEY_UPGRADE 체크
        if(TimeDays > UserData.GameData.UserMissionODay)
        {
            UserData.GameData.UserMissionODay = TimeDays;
            UserData.GameData.UserRaidLevel = DataReader.Instance.RaidOpenLevel();
            for(int i = 0; i < UserData.GameData.aUserRaidLevel.Length; ++i)
                UserData.GameData.aUserRaidLevel[i] = UserData.GameData.UserRaidLevel;
            for(int i = 0; i < UserData.GameData.UserRaidInfo.Count; ++i)
            {
                UserData.GameData.UserRaidInfo[i].isClear   = false;
                UserData.GameData.UserRaidInfo[i].RaidGauge = "0";
            }
            UserData.GameData.UserRaidReset  = GameManager.RAIDRESETPERDAY + 1;

            // 예전에 데이터 망해 있는 유저들
            if(UserData.GameData.UserRaidTicket <= 0)
                UserData.GameData.UserRaidTicket = 1;
        }

        // 상자이벤트용으로 선언
        GameManager.iAutoUpgradeTreasureSaveValue = UserData.GameData.iAutoUpgradeTreasure;

        // 로그인시각 저장
        UserData.GameData.LogInTime = DateTime.UtcNow;
        GameManager.LogInTime = UserData.GameData.LogInTime;
    }

    // 펫 슬롯 초과 체크 함수 추가
    public int PetBaseCountCheck()
    {
        int  iEquipCount = 0;
        for(int i = 0; i < UserData.GameData.UserPetInfo.Count; ++i)
        {
            if(UserData.GameData.UserPetInfo[i].PetEquip && UserData.GameData.UserPetInfo[i].scExtend == 0) iEquipCount++;
            if(iEquipCount > GameManager.iNumPetEquipSlotBase && UserData.GameData.UserPetInfo[i].scExtend == 0) UserData.GameData.UserPetInfo[i].PetEquip = false;
        }
        return  iEquipCount;
    }

	public bool CheckPetGroupSetting(List<int> aPetList)
	{
		int		ID;
		for(int i = 0; i < UserData.GameData.UserPetInfo.Count; i++)
		{
			ID = i + 1;
			if(UserData.GameData.UserPetInfo[i].PetEquip)
			{
				if(aPetList.Contains(ID) == false)
					return	false;
			}
			else
			{
				if(aPetList.Contains(ID) == true)
					return	false;
			}
		}
		return	true;
	}


	// 상태 복구시 코스튬 능력치 반영
	public void	InitCostumeValue(decimal mBonusRate)
	{
		if(GameManager.lpCurrentHero.eHero == HERO.BARBARIAN)
		{
			for(int i = 0; i < GameManager.lpCurrentHero.aCostumeEquipInfo.Count - 3; ++i)
			{
				if(GameManager.lpCurrentHero.aCostumeEquipInfo[i].Category == (int)CostumeSet.COSTUME)
					continue;

				UserData.GameData.UserAbility[i] += DataReader.Instance.CostumeDataDic[GameManager.lpCurrentHero.aCostumeEquipInfo[i].ID].Value00 * 0.01m;
			}
		}
		else
		{
			// 영웅별 세트 코스튬 초기화
			if( GameManager.lpCurrentHero.aCostumeEquipInfo[0].Category != (int)CostumeSet.COSTUMESET_CATEGORY_MAX )	// 개별 구매일 경우 세트 능력 제외
			{
				CostumeSetExData	pExData = DataReader.Instance.FindCostumeSetEx( GameManager.lpCurrentHero.aCostumeEquipInfo[0].ID );
				for(int i = 0; i < (int)USERABIL.MAX; i++)
					UserData.GameData.UserAbility[i] += pExData.aiAbility[i] * 0.01m;
			}
		}

		// 코스튬 능력치 일괄 보정
		UserData.GameData.UserAbility[(int)USERABIL.DAMAGE]	*= mBonusRate;
		UserData.GameData.UserAbility[(int)USERABIL.CDMG]	*= mBonusRate;

		GameManager.MOVESPEED = InGameScene.CalcPlayerSpeed();

		// 보조장비 능력치 반영
		ApplyAccessaryInfluence();
	}


	// 보조장비 능력치 반영 ( 획득 능력치 반영은 건보에서 수행 )
	private void	ApplyAccessaryInfluence()
	{
		for(int i = 0;  i < 3;  ++i)
		{
			int         iAccessoryIndex = 5 + i;
			if(GameManager.lpCurrentHero.aCostumeEquipInfo[iAccessoryIndex].ID != 0)
			{
				GameManager.SetAccessoryValue(GameManager.lpCurrentHero.aCostumeEquipInfo[iAccessoryIndex].ID,
					GameManager.lpCurrentHero.aCostumeEquipInfo[iAccessoryIndex].scExtend);
			}
		}
	}


	// 코스튬 능력치 초기화 ( 들어간 정보 빼기 )
	public void	ResetCostumeValue(Hero lpHero)
	{
		// 특정의상 일치 여부 확인
		bool		bFullSuit = true;
		for(int iIndex = 0; iIndex < UserData.GameData.UserAbility.Count; ++iIndex)
		{
			if(lpHero.aCostumeEquipInfo[0].Category != (int)CostumeSet.COSTUME &&
			   lpHero.aCostumeEquipInfo[0].Category != (int)CostumeSet.COSTUMESET_CATEGORY_MAX &&
			   lpHero.aCostumeEquipInfo[0].Category != lpHero.aCostumeEquipInfo[iIndex].Category)
			{
				bFullSuit = false;
				break;
			}
			else if( lpHero.aCostumeEquipInfo[0].Category == (int)CostumeSet.COSTUME ||
					 lpHero.aCostumeEquipInfo[0].Category == (int)CostumeSet.COSTUMESET_CATEGORY_MAX )
			{
				bFullSuit = false;
				break;
			}
		}

		if(bFullSuit == true)
		{
			lpHero.eCurrentCostumeSet = (CostumeSet)lpHero.aCostumeEquipInfo[0].Category;
			if( lpHero.eCurrentCostumeSet < CostumeSet.COSTUMESET_CATEGORY_MAX )
				lpHero.eCurrentCostumeSet = lpHero.eCurrentCostumeSet - 1;
		}
		else
		{
			lpHero.eCurrentCostumeSet = CostumeSet.NONE;
		}

        GameUIScene.Instance.BroadcastMessage("MsgChangeEquip", SHORTKEY.COSTUME, SendMessageOptions.DontRequireReceiver);
		if( !lpHero.HasCostumeSetEffect(CostumeSet.ADDHP) )
		{
			// 치킨 세트를 사용하지 않는 경우 회복버튼 제거
			if(GameUIScene.Instance.SkillAction3.activeSelf == true)
				GameUIScene.Instance.SkillAction3.SetActive(false);
		}

		if( !lpHero.HasCostumeSetEffect(CostumeSet.ADDATKSPD) )
		{
			// 마늘 세트를 사용하지 않는 경우 타격수 표시 제거
			if(InGameScene.Instance.CntLabel.gameObject.activeSelf == true)
			{
				InGameScene.Instance.CntLabel.gameObject.SetActive(false);
				InGameScene.Instance.CntLabelBack.gameObject.SetActive(false);
			}
		}
		else
		{
			// 마늘 세트를 사용하는 경우에는 타격수 표시
			if(InGameScene.Instance.CntLabel.gameObject.activeSelf == false)
			{
				InGameScene.Instance.CntLabel.gameObject.SetActive(true);
				InGameScene.Instance.CntLabelBack.gameObject.SetActive(true);
			}
		}

		// 의상 고유효과 체크
		GameManager.SetCostumeSet(lpHero.eCurrentCostumeSet);
		if( InGameScene.Instance )	InGameScene.Instance.OnChangeCostumeSetBonusInfo();
	}


	// 코스튬 능력치 초기화 ( 들어간 정보 빼기 )
	public void	ResetCostumeValue(HERO eHero)
	{
		Hero		lpHero = GameManager.FindHero(eHero);
		ResetCostumeValue(lpHero);
	}


	// 코스튬 능력치 초기화 ( 들어간 정보 빼기 )
	public void	ResetCostumeValue()
	{
		ResetCostumeValue( GameManager.lpCurrentHero );
	}


	// 의상 세트 발동 여부 확인
	public bool	CheckCostumeSet(int iSetID)
	{
        for(int i = 0; i < GameManager.lpCurrentHero.aCostumeEquipInfo.Count; i++)
        {
            if((int)GameManager.lpCurrentHero.aCostumeEquipInfo[i].Type >= 5) continue;
            if(GameManager.lpCurrentHero.aCostumeEquipInfo[i].Category != iSetID) return false;
        }
        return true;
	}


	// 펫 단축키 리스트
	public List<int> ShortKeyListOfPet(int iPetType)
	{
		List<int>					lstTargetKey = new List<int>();

		foreach(UserData.EquipShortKey lpData in UserData.GameData.aUserPetShortKey)
		{
			if(lpData != null && lpData.aEquipID.Contains(iPetType))
				lstTargetKey.Add(lpData.iKey);
		}
		return	lstTargetKey;
	}


    // 그래픽 옵션 적용 함수
    public void ApplyGraphicOption()
    {
        bool    bHigh   = (UserData.GameData.iGraphic != 3);

        for(int i = 0; i < MapObjList.Length; ++i)
        {
            if(MapObjList[i] == null) continue;

            Terrain[]   aTerrainList    = MapObjList[i].GetComponentsInChildren<Terrain>(true);
            for(int n = 0; n < aTerrainList.Length; ++n)
                aTerrainList[n].drawTreesAndFoliage = bHigh;

            ParticleSystem[]    aPSList     = MapObjList[i].GetComponentsInChildren<ParticleSystem>(true);
            for(int n = 0; n < aPSList.Length; ++n)
            {
                if(bHigh)   aPSList[n].Play();
                else        aPSList[n].Stop();

                aPSList[n].gameObject.SetActive(bHigh);
            }
        }

        if(SpecialMapObj)
        {
            Terrain[]   aTerrainList    = SpecialMapObj.GetComponentsInChildren<Terrain>(true);
            for(int n = 0; n < aTerrainList.Length; ++n)
                aTerrainList[n].drawTreesAndFoliage = bHigh;

            ParticleSystem[]    aPSList     = SpecialMapObj.GetComponentsInChildren<ParticleSystem>(true);
            for(int n = 0; n < aPSList.Length; ++n)
            {
                if(bHigh)   aPSList[n].Play();
                else        aPSList[n].Stop();

                aPSList[n].gameObject.SetActive(bHigh);
            }
        }

        if(RaidMapObj)
        {
            Terrain[]   aTerrainList    = RaidMapObj.GetComponentsInChildren<Terrain>(true);
            for(int n = 0; n < aTerrainList.Length; ++n)
                aTerrainList[n].drawTreesAndFoliage = bHigh;

            ParticleSystem[]    aPSList     = RaidMapObj.GetComponentsInChildren<ParticleSystem>(true);
            for(int n = 0; n < aPSList.Length; ++n)
            {
                if(bHigh)   aPSList[n].Play();
                else        aPSList[n].Stop();

                aPSList[n].gameObject.SetActive(bHigh);
            }
        }
    }


    public void Update()
    {
		if(GameManager.mainScene != MainScene.Title)
		{
			s_fSaveTime -= Time.deltaTime;
			if(s_fSaveTime <= 0.0f  &&  InGameScene.Instance.NOWSTATE != GameState.END)
			{
				SaveUserData(SAVEPOINT.TIME, false, true);
				ResetSaveTime();
			}
		}
    }


	public static void	ResetSaveTime()
	{
		s_fSaveTime = fSaveTerm;
	}


	// Max능력 일경우 재인스팩터
	public AutoWeaponUpgradeJewelCost rAutoWeaponUpgradeJewelCost = new AutoWeaponUpgradeJewelCost();
	[System.Serializable]
	public class AutoWeaponUpgradeJewelCost
	{
		public int	iUpgrade	= 0;
		public int	iOn			= 50;
		public int	iOff		= 50;
		public int  iSeasonOff  = 50;
	}
	public int iCostumeSetBonusCost = 500;
	public float  GetFilmPer  = 1.0f;
	public float  GetGoldFilmPer = 1.0f;
	public float  GetSeasonFilmPer = 1.0f;
	public float  DamagePer  = 1.0f;
	public float  CriDamagePer = 1.0f;
	public float  QuestGoldPer= 1.0f;
	public float  GetGoldPer= 1.0f;
	public float  DamagePlusPer = 1.0f;
	public float  CriticalPer= 1.0f;
	public float  AttackSpdPer= 1.0f;
	public float  WeaponBuyPer= 1.0f;
	public float  QuestTimePer= 1.0f;
	public float  SpecialTimePer= 1.0f;
	public float  TreasureTimePer= 1.0f;
	public void	ReInspector()
	{
		GetFilmPer  = decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.FILM]);
		GetGoldFilmPer = decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.GOLD_FILM]);
		GetSeasonFilmPer = decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.SEASON_FILM]);
		DamagePer  = decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.DAMAGE]);
		CriDamagePer = decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.CDMG]);
		QuestGoldPer= decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.QUESTGOLD]);
		GetGoldPer= decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.COIN]);
		DamagePlusPer = decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.DMGADD]);
		CriticalPer= decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.CRITICAL]);
		AttackSpdPer= decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.ATTACK]);
		WeaponBuyPer= decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.BUY_WEAPON]);
		QuestTimePer= decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.QUEST_TIME]);
		SpecialTimePer= decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.GOLD_TIME]);
		TreasureTimePer= decimal.ToSingle(GameManager.UserStat[(int)USERSTAT.TREASURE_TIME]);
	}
#endregion


	// 데이터 저장 루틴
	//====================================================================================================
#region void SAVE_DATA() ***************************************************************

	public static void SaveUserData(SAVEPOINT eSavePoint, bool bForce = false, bool bApplyPlayData = true, bool bFlush = true, System.Action<WEBRESULT> lpResultProc = null)
	{
		if(NetworkManager.Instance.bDuplicateLogin == true)
			return;


		if(bApplyPlayData == true)
		{
			UserData.Instance.SavingData();
		}


		bool		bTryWaiting = false;
		if(lpResultProc != null)		bTryWaiting = NetworkManager.Instance.SaveGameData(eSavePoint, bForce, lpResultProc, false);
		else							bTryWaiting = NetworkManager.Instance.SaveGameData(eSavePoint, bForce, false);
	}

	public static void OnWebServerSaveUserDataResultOnQuit(WEBRESULT pResult)
	{
		if(pResult.eResult == WEBRESULT.CODE.SUCCESS)	// 저장 성공
		{
			GameSceneHelper.QuitApplication(0);
		}
		else
		{
			switch(pResult.eResult)
			{
				case WEBRESULT.CODE.DUPLICATE_LOGIN :
				case WEBRESULT.CODE.WRONG_DATA :
				case WEBRESULT.CODE.ALREDY_ANOTHER_DEVICE_SAVE :
					PopupControl.Instance.SystemConfirmPopup();
					SystemConfirmPopup.Instance.ChangeMode(SystemConfirmPopup.MODE.CONFIRMSAVE);
				break;

				case WEBRESULT.CODE.NEED_UPDATE :
						GameSceneHelper.OnNeedUpdate();
				break;

				case WEBRESULT.CODE.BLOCKED_ACCOUNT :
						GameSceneHelper.OnBlockedAccount();
				break;

				case WEBRESULT.CODE.WRONG_ACCOUNT :
				case WEBRESULT.CODE.WRONG_TOKEN :
						GameSceneHelper.OnAccountError();
				break;

				default :
						GameSceneHelper.OnWebDisconnect();
				break;
			}
		}
	}

	public static void LoadUserData()
	{
		GameSaveData.ResetPrevSize(WebServerInfo.strGUID);
		NetworkManager.Instance.Logout(false);
		Application.LoadLevel(0);
	}

	public static void SaveUserDataToPlayerPrefs(bool bApplyPlayData)
	{
        if(bApplyPlayData == true)
        {
			UserData.Instance.SavingData();
        }

		// 데이터 연산
		BinaryFormatter formatter = new BinaryFormatter();
		MemoryStream data = new MemoryStream();
		Hashtable SaveList = new Hashtable();
		SaveList.Add("UserGameData", UserData.GameData);
		formatter.Serialize(data, SaveList);

		// 데이터 저장
		PlayerPrefs.SetInt("GameDataVer", 1);
		PlayerPrefs.SetString("GameData", Convert.ToBase64String(data.GetBuffer()));
		PlayerPrefs.Save();
	}

	public static bool LoadUserDataFromPlayerPrefs()
	{
		int		iVersion = PlayerPrefs.GetInt("GameDataVer", 0);
		string	sValue = PlayerPrefs.GetString("GameData");
		bool	result = !string.IsNullOrEmpty(sValue);

		if(result == true)
		{
			// 데이터 로드
			BinaryFormatter	Decodeformatter = new BinaryFormatter();
			Decodeformatter.Binder = new SaveDataBinder();
			MemoryStream	Decodedata = new MemoryStream(Convert.FromBase64String(sValue));
			Hashtable	LoadList = new Hashtable();
			LoadList = (Hashtable)Decodeformatter.Deserialize(Decodedata);

			// 로드된 데이터가 있다면 ...
			foreach(DictionaryEntry Key in LoadList)
			{
				if(Key.Key.ToString() == "UserGameData")
				{
					UserData.GameData = (UserData.DriveData)Key.Value;
					UserData.OnAfterUserDataLoad();
				}
			}
		}
		else
		{
			UserData.GameData.UserNowHighDays = 1;
		}
		return	result;
	}

	public static void ClearUserData()
	{
		if(PlayerPrefs.HasKey("GameData"))
			PlayerPrefs.DeleteKey("GameData");
	}

	public static void ApplyLoadData(bool bToolMode = false)
	{
        for(int i = 0; i < UserData.GameData.UserPetInfo.Count; ++i)
        {
            if(!UserData.GameData.UserPetInfo[i].PetBuy) UserData.GameData.UserPetInfo[i].PetLevel = 0;
        }

		if(UserData.GameData.UserPetInfo.Count < DataReader.Instance.PetDataList.Count)
		{
			for(int i= UserData.GameData.UserPetInfo.Count; i < DataReader.Instance.PetDataList.Count;i++)
			{
				UserData.UserPet pPet = new UserData.UserPet();
				UserData.GameData.UserPetInfo.Add(pPet);
			}
		}

		if(UserData.GameData.UserCostumeInfo2 == null)
		{
			UserData.GameData.UserCostumeInfo2 = new List<UserData.UserCostume>();

			for(int i = 0; i < 8; ++i)
			{
				UserData.UserCostume item = new UserData.UserCostume();
				item.ID     = 9000 + i;
				item.Type   = (int)(ITEM_TYPE)(1 + i);
				item.Category   = (int)CostumeSet.COSTUME;
				item.CostumeEquip   = true;
				UserData.GameData.UserCostumeInfo2.Add(item);
			}
		}

		if(UserData.GameData.UserCostumeBuyInfo == null)
		{
			UserData.GameData.UserCostumeBuyInfo = new List<UserData.UserCostume>();

			for(int i = 0; i < 6; ++i)
			{
				UserData.UserCostume item = new UserData.UserCostume();
				item.ID     = 9000 + i;
				item.Type   = (int)(ITEM_TYPE)(1 + i);
				item.Category   = (int)CostumeSet.COSTUME;
				item.CostumeEquip   = true;
				UserData.GameData.UserCostumeBuyInfo.Add(item);
			}
		}

		if(UserData.GameData.aCostumeSetBonus == null)
		{
			UserData.GameData.aCostumeSetBonus = new List<UserData.CostumeSetBonus>();
		}

		if( !bToolMode )
		{
			for(int i = 0; i < UserData.GameData.UserCostumeBuyInfo.Count; i++)
				GameManager.CheckCostumeSetBonus( UserData.GameData.UserCostumeBuyInfo[i].Category );
		}


		if(UserData.GameData.UserNowHighDays == 1)
			UserData.GameData.UserNowHighDays = UserData.GameData.UserTotalDays;

		if(UserData.GameData.PetShopID == null)
			UserData.GameData.PetShopID = new List<int>();

		if(UserData.GameData.UserAbility == null)
		{
			UserData.GameData.UserAbility = new List<decimal>();

			for(int i = 0; i < 5; ++i)
				UserData.GameData.UserAbility.Add(1.0m);
		}

		if(UserData.GameData.UserSMissionInfo.Count < DataReader.Instance.SpecialMissionDataList.Count)
		{
			for(int i= UserData.GameData.UserSMissionInfo.Count; i < DataReader.Instance.SpecialMissionDataList.Count;i++)
			{
				UserData.UserSpecialMission pMission = new UserData.UserSpecialMission();
				pMission.ID = 20000 + i;
				pMission.isReward = false;
				UserData.GameData.UserSMissionInfo.Add(pMission);
			}
		}

		if(UserData.GameData.UsetQuestInfo.Count < DataReader.Instance.QwestDataList.Count)
		{
			for(int i= UserData.GameData.UsetQuestInfo.Count; i < DataReader.Instance.QwestDataList.Count;i++)
			{
				UserData.UserQuest pQuer = new UserData.UserQuest();
				UserData.GameData.UsetQuestInfo.Add(pQuer);
			}
		}

		if(UserData.GameData.UserPackageInfo == null)
		{
			UserData.GameData.UserPackageInfo = new List<int>();
		}

		if(UserData.GameData.UserRaidLevel == 0)
		{
			UserData.GameData.UserRaidLevel = 1;
			UserData.GameData.UserRaidTicket = 1;
			UserData.GameData.UserRaidReset  = GameManager.RAIDRESETPERDAY + 1;
			UserData.GameData.UserAtkStone   = 0;
			UserData.GameData.UserDefStone   = 0;
			UserData.GameData.UserHpStone    = 0;
		}
		if(UserData.GameData.aUserRaidLevel == null || UserData.GameData.aUserRaidLevel.Length < GameManager.iRaidModeNum)
		{
			int[]       aRaidLevels = new int[GameManager.iRaidModeNum];
			int         iLimitCount = 0;
			if(UserData.GameData.aUserRaidLevel != null)
			{
				for(; iLimitCount < UserData.GameData.aUserRaidLevel.Length; ++iLimitCount)
					aRaidLevels[iLimitCount] = UserData.GameData.aUserRaidLevel[iLimitCount];
			}
			for(; iLimitCount < aRaidLevels.Length; ++iLimitCount)
				aRaidLevels[iLimitCount] = UserData.GameData.UserRaidLevel;

			UserData.GameData.aUserRaidLevel    = aRaidLevels;
		}
		if(UserData.GameData.UserRaidReset == 0)
		{
			UserData.GameData.UserRaidReset = GameManager.RAIDRESETPERDAY + 1;
		}
		if(UserData.GameData.UserRaidInfo == null)
		{
			UserData.GameData.UserRaidInfo = new List<UserData.RaidGrade>();
		}
		if(UserData.GameData.UserRaidInfo.Count < DataReader.Instance.RaidDataList.Count)
		{
			for(int i= UserData.GameData.UserRaidInfo.Count; i < DataReader.Instance.RaidDataList.Count;i++)
			{
				UserData.RaidGrade pMission = new UserData.RaidGrade();
				pMission.isClear    = false;
				pMission.RaidGauge  = "0";
				UserData.GameData.UserRaidInfo.Add(pMission);
			}
		}

        if(UserData.GameData.CostumeUpgrade == null) UserData.GameData.CostumeUpgrade = new Dictionary<int, UserData.CostumeUpgradeList>();
        if(UserData.GameData.CostumeUpgrade.Count < DataReader.Instance.CostumeDataList.Count)
        {
            for(int i = UserData.GameData.CostumeUpgrade.Count; i < DataReader.Instance.CostumeDataList.Count; ++i)
            {
                CostumePartData pCostume = DataReader.Instance.CostumeDataList[i];
                UserData.CostumeUpgradeList pUpgrade = new UserData.CostumeUpgradeList();
                pUpgrade.ID     = pCostume.ID;
                pUpgrade.Class  = pCostume.Class;
                pUpgrade.Level  = 0;
                UserData.GameData.CostumeUpgrade.Add(pUpgrade.ID, pUpgrade);
            }
        }

		if(UserData.GameData.LimitedPackage == null) UserData.GameData.LimitedPackage = new Dictionary<int, UserData.LimitedShopItem>();
		if(UserData.GameData.LimitedCashItem == null) UserData.GameData.LimitedCashItem = new Dictionary<int, UserData.LimitedShopItem>();

		UserData.OnAfterUserDataLoad(bToolMode);
	}

	// 구글드라이브 Save Data Call Function
	public void		DriveSaveData()
	{
		// [2015/01/14 12:35:00] - UserGameData Update First
		UserData.Instance.SavingData();

		// GPGS Save
		// 데이터 연산
		BinaryFormatter formatter = new BinaryFormatter();
		MemoryStream data = new MemoryStream();
		Hashtable SaveList = new Hashtable();
		SaveList.Add("UserGameData", UserData.GameData);
		formatter.Serialize(data, SaveList);

		// call
		GPSManager.Instance.SetSaveData(data.GetBuffer());
	}

	// 구글드라이브 Load Data Call Function
	public void		DriveLoadData(byte[] Data)
	{
		// 데이터 로드
		BinaryFormatter	Decodeformatter = new BinaryFormatter();
		Decodeformatter.Binder = new SaveDataBinder();
		MemoryStream	Decodedata = new MemoryStream(Data);
		Hashtable	LoadList = new Hashtable();

		// Hashtable
		LoadList = (Hashtable) Decodeformatter.Deserialize(Decodedata);

		// 로드된 데이터가 있다면 ...
		foreach(DictionaryEntry Key in LoadList)
		{
			if(Key.Key.ToString() == "UserGameData")
			{
				UserData.GameData = (UserData.DriveData) Key.Value;
			}
		}

		// Serialize
		UserData.OnAfterUserDataLoad();

		// Local Save
		SaveUserDataToPlayerPrefs(false);

		if( OptionPopup.Instance )
		{
			OptionPopup.Instance.DataBackImage.gameObject.SetActive(false);
			OptionPopup.Instance.DataText.gameObject.SetActive(false);
		}

		NetworkManager.Instance.Logout(false);
		Application.LoadLevel(0);
	}

    /// <summary>
    /// 클린하게 데이터를 초기화 해준다.
    /// </summary>
	public void		ClientDataInit()
	{
		ClearUserData();
	}
#endregion







	// Utillity
	//====================================================================================================
#region void UTILLITY() *****************************************************

	public BigDecimal		UserGameResource(GAMEATTACH eType)
	{
		switch(eType)
		{
			case GAMEATTACH.COIN :		return	InGameScene.Instance.UserCoin;     
			case GAMEATTACH.HEART :		return	UserData.GameData.UserJewel;       
			case GAMEATTACH.SLATE :		return	InGameScene.Instance.UserFilm;     
			case GAMEATTACH.GIFTICON :	return	UserData.GameData.SpecialCoin;     
			case GAMEATTACH.ATKSTONE :	return	UserData.GameData.UserAtkStone;    
			case GAMEATTACH.DEFSTONE :	return	UserData.GameData.UserDefStone;    
			case GAMEATTACH.HPSTONE :	return	UserData.GameData.UserHpStone;     
			case GAMEATTACH.KEY :		return	UserData.GameData.UserRaidTicket;  
			case GAMEATTACH.HONOR :		return	UserData.GameData.UserHonor;       
		}
		return	(BigDecimal)0m;
	}

	// 게임내 자원 소모 확인/실행
	public bool				TryUseUserGameResource(GAMEATTACH eType, BigDecimal mValue, bool bApply)
	{
		switch(eType)
		{
			case GAMEATTACH.COIN :
				if(InGameScene.Instance.UserCoin < mValue)	return	false;		// 재화 부족이면 실패
				if(bApply == true)	InGameScene.Instance.UserCoin -= mValue;
			break;

			case GAMEATTACH.HEART :
				if(UserData.GameData.UserJewel < mValue)	return	false;		// 재화 부족이면 실패
				if(bApply == true)	UserData.GameData.UserJewel -= (int)mValue;
			break;

			case GAMEATTACH.SLATE :
				if(InGameScene.Instance.UserFilm < mValue)	return	false;		// 재화 부족이면 실패
				if(bApply == true)	InGameScene.Instance.UserFilm -= mValue;
			break;

			case GAMEATTACH.GIFTICON :
				if(UserData.GameData.SpecialCoin < mValue)	return	false;		// 재화 부족이면 실패
				if(bApply == true)	UserData.GameData.SpecialCoin -= (int)mValue;
			break;

			case GAMEATTACH.ATKSTONE :
				if(UserData.GameData.UserAtkStone < mValue)	return	false;		// 재화 부족이면 실패
				if(bApply == true)	UserData.GameData.UserAtkStone -= (int)mValue;
			break;

			case GAMEATTACH.DEFSTONE :
				if(UserData.GameData.UserDefStone < mValue)	return	false;		// 재화 부족이면 실패
				if(bApply == true)	UserData.GameData.UserDefStone -= (int)mValue;
			break;

			case GAMEATTACH.HPSTONE :
				if(UserData.GameData.UserHpStone < mValue)	return	false;		// 재화 부족이면 실패
				if(bApply == true)	UserData.GameData.UserHpStone -= (int)mValue;
			break;

			case GAMEATTACH.KEY :
				if(UserData.GameData.UserRaidTicket < mValue)	return	false;		// 재화 부족이면 실패
				if(bApply == true)	UserData.GameData.UserRaidTicket -= (int)mValue;
			break;

			case GAMEATTACH.HONOR :
				if(UserData.GameData.UserHonor < mValue)	return	false;		// 재화 부족이면 실패
				if(bApply == true)	UserData.GameData.UserHonor -= (int)mValue;
			break;

			default :
				return	false;		// 잘못된 타입이면 실패
		}
		return	true;
	}

	// 우편 첨부 적용
	public bool				ApplyAttach(JSONObject lpAttachJson, bool bSaveData)
	{
		if(lpAttachJson == null)	return	false;		// 적용할 목록이 없으면 실패

		decimal[]	aiAttach = WebServerInfo.ParsingAttach( lpAttachJson );

		// 보상 받아도 되는 상태인지 검사
		if( GameAttach.CheckAmountChange( aiAttach ) == false )		return	false;


		InGameScene.Instance.UserCoin		+= aiAttach[ (int)GAMEATTACH.COIN ];
		UserData.GameData.UserJewel			+= (int)aiAttach[ (int)GAMEATTACH.HEART ];
		InGameScene.Instance.UserFilm		+= aiAttach[ (int)GAMEATTACH.SLATE ];
		UserData.GameData.SpecialCoin		+= (int)aiAttach[ (int)GAMEATTACH.GIFTICON ];
		UserData.GameData.UserAtkStone		+= (int)aiAttach[ (int)GAMEATTACH.ATKSTONE ];
		UserData.GameData.UserDefStone		+= (int)aiAttach[ (int)GAMEATTACH.DEFSTONE ];
		UserData.GameData.UserHpStone		+= (int)aiAttach[ (int)GAMEATTACH.HPSTONE ];
		UserData.GameData.UserRaidTicket	+= (int)aiAttach[ (int)GAMEATTACH.KEY ];
		UserData.GameData.UserHonor			+= (int)aiAttach[ (int)GAMEATTACH.HONOR ];

		InGameScene.Instance.ReTextLabel();
		GameUIScene.Instance.RaidTicketSet();
		if( CharInfoSc.Instance )	CharInfoSc.Instance.SetStone();

		double		dbTime;
		TimeSpan	rTotalSpan	= TimeSpan.Zero;
        dbTime  = (double)aiAttach[(int)GAMEATTACH.AUTO_WEAPON_BUY_TIME];
        if(dbTime > 0.0)
            rTotalSpan  += TimeSpan.FromSeconds(dbTime);

		dbTime	= (int)aiAttach[(int)GAMEATTACH.AUTO_BUFF_DAYS];
		if(dbTime > 0.0)
		{
			if(dbTime < 86400.0)
				rTotalSpan	+= TimeSpan.FromSeconds(dbTime);
			else
			{
				DateTime	dtNextTime	= GameManager.FindSecondsTarget(DateTime.Now, dbTime);
				rTotalSpan				+= dtNextTime - DateTime.Now;
			}
		}

        if(rTotalSpan.TotalSeconds > 0.0)
        {
            GameUIScene.Instance.BuffTimeStart(BUFFICON.SPEED, false, (int)rTotalSpan.TotalSeconds);
            GameUIScene.Instance.BuffTimeStart(BUFFICON.WEAPON, false, (int)rTotalSpan.TotalSeconds);
            GameUIScene.Instance.BuffTimeStart(BUFFICON.DAMAGE, false, (int)rTotalSpan.TotalSeconds);
            GameUIScene.Instance.BuffTimeStart(BUFFICON.GIFTICON, false, (int)rTotalSpan.TotalSeconds);
        }

		dbTime	= (int)aiAttach[(int)GAMEATTACH.AUTO_WEAPON_BUY_DAYS];
		if(dbTime > 0.0)
		{
			DateTime	dtNextTime	= GameManager.FindSecondsTarget(DateTime.Now, dbTime);
			rTotalSpan				= dtNextTime - DateTime.Now;
			if(rTotalSpan.TotalSeconds > 0.0)
			{
				GameUIScene.Instance.BuffTimeStart(BUFFICON.GIFTICON, false, (int)rTotalSpan.TotalSeconds);
			}
		}

		rTotalSpan	= TimeSpan.Zero;
		dbTime	= (double)aiAttach[(int)GAMEATTACH.AUTO_WEAPON_BUY_TIME_MIN];
		if(dbTime > 0.0)
			rTotalSpan	+= TimeSpan.FromSeconds(dbTime);

		dbTime	= (double)aiAttach[(int)GAMEATTACH.AUTO_WEAPON_BUY_SCND];
		if(dbTime > 0.0)
		{
			if(dbTime < 86400.0)
				rTotalSpan	+= TimeSpan.FromSeconds(dbTime);
			else
			{
				DateTime	dtNextTime	= GameManager.FindSecondsTarget(DateTime.Now, dbTime);
				rTotalSpan				+= dtNextTime - DateTime.Now;
			}
		}

		if(rTotalSpan.TotalSeconds > 0.0)
		{
			if(UserData.GameData.rAutoWeaponePurchaseLimitUtcTime.Ticks <= 0)
				UserData.GameData.rAutoWeaponePurchaseLimitUtcTime = DateTime.UtcNow;

			UserData.GameData.rAutoWeaponePurchaseLimitUtcTime += rTotalSpan;

			if( InGameScene.Instance )	InGameScene.Instance.StartAutoWeaponPurchase();
		}

		rTotalSpan	= TimeSpan.Zero;
		dbTime	= (double)aiAttach[(int)GAMEATTACH.BOOST_EXP_DAYS];
		if(dbTime > 0.0)
		{
			if(dbTime < 86400.0)
				rTotalSpan	+= TimeSpan.FromSeconds(dbTime);
			else
			{
				DateTime	dtNextTime	= GameManager.FindSecondsTarget(DateTime.Now, dbTime);
				rTotalSpan				+= dtNextTime - DateTime.Now;
			}
		}

		if(rTotalSpan.TotalSeconds > 0.0)
		{
			if(UserData.GameData.rExpX2LimitUtcTime.Ticks <= 0)
				UserData.GameData.rExpX2LimitUtcTime = DateTime.UtcNow;

			UserData.GameData.rExpX2LimitUtcTime += rTotalSpan;

			if( InGameScene.Instance )	InGameScene.Instance.StartCheckExpX2();
		}

		rTotalSpan	= TimeSpan.Zero;
		dbTime	= (double)aiAttach[(int)GAMEATTACH.BOOST_GOLD_FILM_DAYS];
		if(dbTime > 0.0)
		{
			if(dbTime < 86400.0)
				rTotalSpan	+= TimeSpan.FromSeconds(dbTime);
			else
			{
				DateTime	dtNextTime	= GameManager.FindSecondsTarget(DateTime.Now, dbTime);
				rTotalSpan				+= dtNextTime - DateTime.Now;
			}
		}

		if(rTotalSpan.TotalSeconds > 0.0)
		{
			if(UserData.GameData.rSlateX2LimitUtcTime.Ticks <= 0)
				UserData.GameData.rSlateX2LimitUtcTime = DateTime.UtcNow;

			UserData.GameData.rSlateX2LimitUtcTime += rTotalSpan;

			if( InGameScene.Instance )	InGameScene.Instance.StartCheckSlateX2();
		}

		if(bSaveData == true)
			SaveUserData(SAVEPOINT.RECEIVEMAIL, false, true);

		return	true;
	}

	public void	ExpandPetSlot(int iDays)
	{
		// 충전 결투 상점에서 구매 -> 이쪽 함수 타지 않는다.
		if(UserData.GameData.SpecialCoin < GameManager.iPetSlotExtendCost)
		{
			PopupControl.Instance.BasePopup();
			BasePopup.Instance.SetInfo(BasePopup.TYPE.GIFTICON_FAIL);
			return;
		}

		if(UserData.GameData.rUserPetExtendLimitUtcTime.Ticks > 0)
		{
			DateTime	dtLocalTime = UserData.GameData.rUserPetExtendLimitUtcTime.ToLocalTime();
			UserData.GameData.rUserPetExtendLimitUtcTime = GameManager.FindDaysTarget(dtLocalTime, iDays).ToUniversalTime();
		}
		else
		{
			UserData.GameData.rUserPetExtendLimitUtcTime = GameManager.FindDaysTarget(DateTime.Now, iDays).ToUniversalTime();
			
			if( InGameScene.Instance )
			{
				InGameScene.Instance.StartCheckPetExtend();
				InGameScene.Instance.SetPet();
			}

			if( PetList.Instance )
				PetList.Instance.BroadcastMessage("MsgExtendPetSlot", SendMessageOptions.DontRequireReceiver);
		}

		UserData.GameData.SpecialCoin	-= GameManager.iPetSlotExtendCost;

		InGameScene.Instance.ReTextLabel();
	}

	// 펫 슬롯 확장이 완료된 시점에 호출
	public void OnFinishExpandPetSlot()
	{
		// 연장을 1달 -> 3일 남은 상태에서 한 경우 초기화 해줌.
        if( InGameScene.Instance )  InGameScene.Instance.SetPet();

		if( CostumeList.Instance )
			CostumeList.Instance.BroadcastMessage("MsgExtendPetSlotFinish", SendMessageOptions.DontRequireReceiver);
	}

	// 보조장비 슬롯 확장
	public void ExpandAccessarySlot(int iDays)
	{
		// 명예  보조장비 상점에서 구매 -> 이쪽 함수 타지 않는다.
		if(UserData.GameData.UserHonor < GameManager.iAccessarySlotExtendCost)
		{
			PopupControl.Instance.BasePopup();
			BasePopup.Instance.SetInfo(BasePopup.TYPE.HONOR_FAIL);
			return;
		}

		if(UserData.GameData.rUserAccessaryExtendLimitUtcTime.Ticks > 0)
		{
			DateTime dtLocalTime = UserData.GameData.rUserAccessaryExtendLimitUtcTime.ToLocalTime();
			UserData.GameData.rUserAccessaryExtendLimitUtcTime = GameManager.FindDaysTarget(dtLocalTime, iDays).ToUniversalTime();
		}
		else
		{
			UserData.GameData.rUserAccessaryExtendLimitUtcTime = GameManager.FindDaysTarget(DateTime.Now, iDays).ToUniversalTime();
			
			if( InGameScene.Instance )			InGameScene.Instance.StartCheckAccessaryExtend();
			ApplyAccessaryInfluence();
			if( CostumeList.Instance )			CostumeList.Instance.BroadcastMessage("MsgExtendAccessorySlot", SendMessageOptions.DontRequireReceiver);
		}

		UserData.GameData.UserHonor	-= GameManager.iAccessarySlotExtendCost;

		InGameScene.Instance.ReTextLabel();
	}

	// 보조장비 슬릇 확장이 완료된 시점에 호출
	public void OnFinishExpandAccessarySlot()
	{
		ApplyAccessaryInfluence();
		if( CostumeList.Instance )
			CostumeList.Instance.BroadcastMessage("MsgExtendAccessorySlotFinish", SendMessageOptions.DontRequireReceiver);
	}

	public void	InvokeSaveResult(float fDelay)
	{
		PopupControl.Instance.PopupDestroy2();
		Invoke("SaveResult", fDelay);
	}

	public void SaveResult()
	{
		bool		bTryWaiting = NetworkManager.Instance.SaveGameData(SAVEPOINT.USERFORCE, false, OnWebServerSaveUserDataResult, true);
	}

	public void	OnWebServerSaveUserDataResult( WEBRESULT pResult )
	{
		if( pResult.eResult == WEBRESULT.CODE.SUCCESS )	// 저장 성공
		{
			OptionPopup.Instance.DataBackImage.gameObject.SetActive(false);
			OptionPopup.Instance.DataText.gameObject.SetActive(false);

			InGameScene.Instance.UpdateSaveTime();
            GameSceneHelper.OnWebSuccess();
		}
		else
		{
			switch( pResult.eResult )
			{
				case WEBRESULT.CODE.DUPLICATE_LOGIN :
						PopupControl.Instance.BasePopup();
						BasePopup.Instance.SetInfo(BasePopup.TYPE.DUPLICATE_LOGIN);
				break;

				case WEBRESULT.CODE.ALREDY_ANOTHER_DEVICE_SAVE :

						if(NetworkManager.Instance.mWebServer.isSaveSucceed == true)
						{
							PopupControl.Instance.BasePopup();
							BasePopup.Instance.SetInfo(BasePopup.TYPE.DUPLICATE_LOGIN);
						}
						else
						{
							// 강제저장 시도
							DataManager.SaveUserData( (SAVEPOINT)(int)pResult.pEtcData , true, true, true, OnWebServerSaveUserDataResult );
						}
				break;

				case WEBRESULT.CODE.NEED_UPDATE :
						GameSceneHelper.OnNeedUpdate();
				break;

				case WEBRESULT.CODE.BLOCKED_ACCOUNT :
						GameSceneHelper.OnBlockedAccount();
				break;

				case WEBRESULT.CODE.WRONG_ACCOUNT :
				case WEBRESULT.CODE.WRONG_TOKEN :
						GameSceneHelper.OnAccountError();
				break;

				default :
						GameSceneHelper.OnWebSaveError();
				break;
			}
		}
	}
#endregion








#region void SERVER_CHANG *********************************************************


	public void	BackupGlobalData( SaveBackupData pData )
	{
		NetworkManager.Instance.mWebServer.LoadGlobalData(pData.strURL, OnLoadBackupGlobalResult, pData.lpDataJson);
	}
	private void OnLoadBackupGlobalResult(WEBRESULT pResult)
	{
		if( pResult.eResult == WEBRESULT.CODE.SUCCESS )
		{
			GameSaveData		lpBackupData = new GameSaveData();
			lpBackupData.ParsingManagedDataFromWeb( pResult.lpJson );
			lpBackupData.ParsingGlobalDataFromWeb( pResult.strBase64 );

			bool	bTryWaiting = NetworkManager.Instance.SaveGameData(lpBackupData, SAVEPOINT.USERFORCE, OnResultSaveBackupData, null);
			if( bTryWaiting )	NetworkManager.Instance.mWebServer.LockData(true);
		}
		else
		{
			switch( pResult.eResult )
			{
				case WEBRESULT.CODE.NEED_UPDATE :
						GameSceneHelper.OnNeedUpdate();
				break;

				case WEBRESULT.CODE.BLOCKED_ACCOUNT :
						GameSceneHelper.OnBlockedAccount();
				break;

				case WEBRESULT.CODE.WRONG_ACCOUNT :
				case WEBRESULT.CODE.WRONG_TOKEN :
						GameSceneHelper.OnAccountError();
				break;
			}
		}
	}

	private void OnResultSaveBackupData(WEBRESULT pResult)
	{
		if( pResult.eResult == WEBRESULT.CODE.SUCCESS )
		{
			GameSceneHelper.OnWebSuccess();

			NetworkManager.Instance.Logout(false);
			Application.LoadLevel(0);
		}
		else
		{
			NetworkManager.Instance.mWebServer.LockData(false);

			switch( pResult.eResult )
			{
				case WEBRESULT.CODE.NEED_UPDATE :
						GameSceneHelper.OnNeedUpdate();
				break;

				case WEBRESULT.CODE.BLOCKED_ACCOUNT :
						GameSceneHelper.OnBlockedAccount();
				break;

				case WEBRESULT.CODE.WRONG_ACCOUNT :
				case WEBRESULT.CODE.WRONG_TOKEN :
						GameSceneHelper.OnAccountError();
				break;

				default :
						GameSceneHelper.OnWebDisconnect();
				break;
			}
		}
	}


	// 고객 센터 등록 보상 추가
	public void		RequestNoticePresent(string strAttrib)
	{
		NetworkManager.Instance.RequestNoticePresent(strAttrib, OnResultNoticePresent);
	}

	private void OnResultNoticePresent(WEBRESULT pResult)
	{
		if( pResult.eResult == WEBRESULT.CODE.SUCCESS )
		{
			if( BulletinPopup.Instance )
				BulletinPopup.Instance.BroadcastMessage("MsgResultNoticeAttrib", pResult);
		}
		else
		{
			switch( pResult.eResult )
			{
				case WEBRESULT.CODE.NOT_BEGINNER :
				case WEBRESULT.CODE.ALREDY_RECIEVE :
								// 일어나선 안 될 일이라 여너 오류도 다 묶자. [2014/11/12 11:53:41]
							UserData.GameData.FirstJoin = false;
				break;

				case WEBRESULT.CODE.NEED_UPDATE :
						GameSceneHelper.OnNeedUpdate();
				break;

				case WEBRESULT.CODE.BLOCKED_ACCOUNT :
						GameSceneHelper.OnBlockedAccount();
				break;

				case WEBRESULT.CODE.WRONG_ACCOUNT :
				case WEBRESULT.CODE.WRONG_TOKEN :
						GameSceneHelper.OnAccountError();
				break;
			}
		}
	}

	// 고객 센터 신규 사용자 보상 수령 요청 추가 [2014/10/16 18:13:24]
	public void	RequestBeginnerGift()
	{
		NetworkManager.Instance.RequestBeginnerGift(OnResultBeginnerGift);
	}

	private void OnResultBeginnerGift(WEBRESULT pResult)
	{
		if( pResult.eResult == WEBRESULT.CODE.SUCCESS )
		{
			UserData.GameData.FirstJoin = false;

			try
			{
				//{"RESULT_CODE":0,"DATA":{"NEW_USER":1,"RECEIVED":0}}
				JSONObject		lpDataJson = pResult.lpJson["DATA"];

				bool			bNewUser   = lpDataJson["NEW_USER"].GetNumberValue() == 1;
				bool			bReceived  = lpDataJson["RECEIVED"].GetNumberValue() == 0;

				if( bNewUser && bReceived)
				{
					PopupControl.Instance.ToastMessage("신규유저보상이 편지함에 도착했습니다.");
					if( MenuControl.Instance )		MenuControl.Instance.gameObject.BroadcastMessage("MsgMailChanged", SendMessageOptions.DontRequireReceiver);
				}
			}
			catch(System.Exception e)
			{
				Debug.Log(e.Message);
			}
		}
		else
		{
			switch( pResult.eResult )
			{
				case WEBRESULT.CODE.NOT_BEGINNER :
				case WEBRESULT.CODE.ALREDY_RECIEVE :
								// 일어나선 안 될 일이라 여너 오류도 다 묶자. [2014/11/12 11:53:11]
							UserData.GameData.FirstJoin = false;
				break;

				case WEBRESULT.CODE.NEED_UPDATE :
						GameSceneHelper.OnNeedUpdate();
				break;

				case WEBRESULT.CODE.BLOCKED_ACCOUNT :
						GameSceneHelper.OnBlockedAccount();
				break;

				case WEBRESULT.CODE.WRONG_ACCOUNT :
				case WEBRESULT.CODE.WRONG_TOKEN :
						GameSceneHelper.OnAccountError();
				break;

				default :
					// 기타 오류 발생시 재시도
					RequestBeginnerGift();
				break;
			}
		}
	}

    // 우편 수령 처리 부분 추가
	public void	RequestMailReceive(MailData lpData)
	{
		if(lpData == null) return;
		RequestMailReceive(lpData.iMailID);
	}

	public void	RequestMailReceive(int iMailID)
	{
		NetworkManager.Instance.MailRead(iMailID, OnResultMailReceive);
	}

	private void OnResultMailReceive(WEBRESULT pResult)
	{
		if( pResult.eResult == WEBRESULT.CODE.SUCCESS )
		{
			if( pResult.bAttachApplied == false )	// 우편함에서 읽기 버튼하여 유저 정보가 로컬에 저장 안된 경우임 [2014/10/16 18:10:20]
			{
				JSONObject		lpReceiveMailInfoJson	= pResult.lpJson["DATA"]["ATTACH"];
				if( lpReceiveMailInfoJson != null )
				{
					pResult.bAttachApplied	= ApplyAttach(lpReceiveMailInfoJson, !pResult.bAttachApplied);
				}
				else
				{
				}
			}

			if( MailListPopup.Instance )
				MailListPopup.Instance.SendMessage("MsgMailRead", pResult);

			if( BulletinPopup.Instance )
				BulletinPopup.Instance.BroadcastMessage("MsgMailRead", pResult);
		}
		else
		{
			switch( pResult.eResult )
			{
				case WEBRESULT.CODE.NOT_BEGINNER :
				case WEBRESULT.CODE.ALREDY_RECIEVE :
								// 일어나선 안 될 일이라 여너 오류도 다 묶자. [2014/11/12 11:53:56]
							UserData.GameData.FirstJoin = false;
				break;

				case WEBRESULT.CODE.NEED_UPDATE :
						GameSceneHelper.OnNeedUpdate();
				break;

				case WEBRESULT.CODE.BLOCKED_ACCOUNT :
						GameSceneHelper.OnBlockedAccount();
				break;

				case WEBRESULT.CODE.WRONG_ACCOUNT :
				case WEBRESULT.CODE.WRONG_TOKEN :
						GameSceneHelper.OnAccountError();
				break;
			}
		}
	}

    // 우편 삭제 기능 추가
	public void	RequestMailDelete(MailData lpData)
	{
		if(lpData == null) return;
		RequestMailDelete(lpData.iMailID);
	}

	public void	RequestMailDelete(int iMailID)
	{
		NetworkManager.Instance.MailDelete(iMailID, OnResultMailDelete);
	}

	private void OnResultMailDelete(WEBRESULT pResult)
	{
		if( pResult.eResult == WEBRESULT.CODE.SUCCESS )
		{
			if( MailListPopup.Instance )
				MailListPopup.Instance.SendMessage("MsgMailDelete", pResult);

			if( BulletinPopup.Instance )
				BulletinPopup.Instance.BroadcastMessage("MsgMailDelete", pResult);
		}
		else if( pResult.eResult == WEBRESULT.CODE.NEED_UPDATE )
		{
			GameSceneHelper.OnNeedUpdate();
		}
	}
#endregion



	// Game Data Increase
	//====================================================================================================
#region void GAME_DATA_INCREASE() *******************************************************

	// 코인 획득
	public void UserCoinADD(BigDecimal GetCoin)
	{
		InGameScene.Instance.UserCoin += GetCoin;
		InGameScene.Instance.ReTextLabel();
	}

	// 코인 획득 증폭
	public void UserCoinMultiply(BigDecimal mMult)
	{
		InGameScene.Instance.UserCoin *= mMult;
		InGameScene.Instance.ReTextLabel();
	}

	// 결정 획득
	public void UserJewelADD(int iAmount)
	{
		UserData.GameData.UserJewel += iAmount;
		InGameScene.Instance.ReTextLabel();
	}

	// 결정 획득 증폭
	public void UserJewelMultiply(int iMult)
	{
		UserData.GameData.UserJewel *= iMult;
		InGameScene.Instance.ReTextLabel();
	}

	// 필름 획득
	public void UserFilmADD(BigDecimal mValue)
	{
		InGameScene.Instance.UserFilm += mValue;
		InGameScene.Instance.ReTextLabel();
	}

	// 필름 획득 증폭
	public void UserFilmMultiply(BigDecimal mMult)
	{
		InGameScene.Instance.UserFilm *= mMult;
		InGameScene.Instance.ReTextLabel();
	}

	public void UserAtkStoneADD()
	{
		UserData.GameData.UserAtkStone += 100;
		if( CharInfoSc.Instance )	CharInfoSc.Instance.SetStone();
	}

	public void UserDefStoneADD()
	{
		UserData.GameData.UserDefStone += 100;
		if( CharInfoSc.Instance )	CharInfoSc.Instance.SetStone();
	}

	public void UserHpStoneADD()
	{
		UserData.GameData.UserHpStone += 100;
		if( CharInfoSc.Instance )	CharInfoSc.Instance.SetStone();
	}

	public void UserSpecialCoinADD(int iAdd)
	{
		UserData.GameData.SpecialCoin += iAdd;
		InGameScene.Instance.ReTextLabel();
	}

	public void UserSpecialCoinMultiply(int iMult)
	{
		UserData.GameData.SpecialCoin *= iMult;
		InGameScene.Instance.ReTextLabel();
	}

	public void UserRaidKeyADD()
	{
		UserData.GameData.UserRaidTicket += 100;
		InGameScene.Instance.ReTextLabel();
	}

    public void UserHonorCoinADD()
    {
        UserData.GameData.UserHonor += 100;
        InGameScene.Instance.ReTextLabel();
    }

	public void UserLevelUp(int iVal)
	{
		InGameScene.Instance.LevelUp(iVal);
	}

    public void UserTotalDaysAdd(int iVal)
    {
        InGameScene.Instance.TotalDays += iVal;

        if(InGameScene.Instance.TotalDays >= DataReader.Instance.EnemyDataList.Count)
            InGameScene.Instance.TotalDays = DataReader.Instance.EnemyDataList.Count;

        MissionManager.AddStageClearCount(TvState.MainTv, iVal);
    }
#endregion


	//Delegate Call
	//====================================================================================================
#region void DELEGATE_CALL() ************************************************************

	//Upgrade Function - 전직 함수
	public void UserClassUpgrade()
	{
		ClassData	lpNextClassData		= DataReader.Instance.ClassDataDic[UserData.GameData.Class + 1];

		PopupControl.Instance.ResultPopup();

		int				iNeedHeart		= UserData.GameData.Class + 1;
		if(UserData.GameData.UserJewel < lpNextClassData.BuyPrice)
		{
			ResultPopup.Instance.SetInfo( ResultPopup.TYPE.PRICE_FAIL );
			return;
		}
		if(UserData.GameData.Gifticon < iNeedHeart)
		{
			ResultPopup.Instance.SetInfo( ResultPopup.TYPE.SPECIAL_COIN_FAIL );
			return;
		}

		ResultPopup.Instance.SetInfo( ResultPopup.TYPE.COMPLETE );
		UserData.GameData.UserJewel   -= lpNextClassData.BuyPrice;
		UserData.GameData.Gifticon    -= iNeedHeart;
		InGameScene.Instance.ReTextLabel();


		//Upgrade
		UserData.GameData.Class++;
		if(UserData.GameData.Class >= DataReader.Instance.ClassDataList.Count)
			UserData.GameData.Class = DataReader.Instance.ClassDataList.Count;


        // **while upgrade, RaidOpen
        for(int i = 0; i < GameManager.iRaidModeNum; ++i)
        {
            UserData.GameData.aUserRaidLevel[i] = DataReader.Instance.RaidOpenLevel();
        }

		MissionManager.OnChangeUserClass(UserData.GameData.Class);
		MenuControl.Instance.BroadcastMessage("MsgUserClassUpgrade", UserData.GameData.Class, SendMessageOptions.DontRequireReceiver);
		InGameScene.Instance.UserClassUpSetInfo();

		SaveUserData(SAVEPOINT.CLASS, false, true);
	}

    public void AddAutoProceedTicket(int iAmount)
    {
        UserData.GameData.iAutoProceedTicket += iAmount;

        if( GameUIScene.Instance )   GameUIScene.Instance.ApplyAutoProceedTicketCount();
    }
#endregion







	//Destroy Function
	//====================================================================================================
#region void DESTROTY_FUNCTION() ********************************************************

	void	OnApplicationQuit()
	{
	}
#endregion








	//Application Plus Function
	//====================================================================================================
#region void APPLICATION_PLUS_FUNCTION() ************************************************
	// Application Pause, KeyHomeDown
	void OnApplicationPause(bool isCheck)
	{
		if(isCheck && !GameManager.ISPAUSE && GameManager.mainScene != MainScene.Title)
		{
			SaveUserData(SAVEPOINT.PAUSE, false, true);
		}
	}
#endregion
}
