/*
 * Moves a player's save state between the live UserData.DriveData record and three serializable
 * snapshots: ManagedData for the web JSON values, GlobalData for the bulk of progress, and
 * LocalData for device settings. BuildSaveData fills all three from UserData.GameData, and
 * ApplyData writes them back. ManagedData travels as JSON, either inside a Base64 blob that also
 * carries the nickname and device identifiers or as a parsed web reply. GlobalData is serialized
 * with BinaryFormatter inside a Hashtable tagged with a version and exchanged as Base64, while
 * LocalData lives in PlayerPrefs. After a load, OnLoadVersion1/2 patch collections that older
 * saves lack, and static helpers check the Base64 size and a per-GUID byte count kept in
 * PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Security.Cryptography;

using UnityEngine;


/*
 * - Version 2
 * - 이벤트 옷 데이터 추가.
 * 
 * - Version 1
 * - 펫, 장신구, 옷, 업적 아이템이 추가됨.
 */

public class GameSaveData
{
	// Web Data Put
	[System.Serializable]
	public class ManagedData
	{
		/// <summary>
		/// Small set of level, day-count, currency and stone values exchanged with the web as JSON
		/// through AddManagedDataToJson and ParsingManagedData; the field defaults (Level,
		/// UserSeasonCount and BestLevel of 1, the rest 0 or empty) stay in place for any JSON
		/// section a reply lacks.
		/// </summary>
		public int Level		= 1;
		public int Class;
		public int UserSeasonCount = 1;

		public int BestLevel	= 1;
		
		public int UserTotalDays;			// 누적 입장
		public int UserHighDays;			// 최고 입장		
		
		public int UserJewel;				// 유료재화(하트)
		/// <summary>
		/// The slate amount is a string, not an int; it is written to the JSON as a string field
		/// and read back with GetStringValue.
		/// </summary>
		public string UserFilm = string.Empty;				// 유료재화(슬레이트)
		public int SpecialCoin;				// 기프티콘
		
		public int UserRaidTicket;			// 레이드 티켓
		public int UserHonor;				// 명예
		
		// [ 계승 reidx ]
		public int UserAtkStone;			// 대현자의 공격재
		public int UserDefStone;			// 대현자의 방어재
		public int UserHpStone;				// 대현자의 체력재

		/// <summary>
		/// Used by ParsingManagedData and by the GameSaveData field initializer; leaves every field
		/// at its declared default.
		/// </summary>
		public ManagedData()
		{
		}

		public ManagedData( UserData.DriveData pUserData )
		{
			GetFrom( pUserData );
		}
		
		/// <summary>
		/// Copies every field of this class out of the drive record. SetTo is its exact mirror, so
		/// a field added here needs a matching line there, and in the JSON helpers if it should
		/// reach the web.
		/// </summary>
		public void GetFrom( UserData.DriveData pUserData )
		{
			Level				= pUserData.Level;
			Class				= pUserData.Class;
			UserJewel			= pUserData.UserJewel;
			UserFilm			= pUserData.UserFilm;
			SpecialCoin			= pUserData.SpecialCoin;
			
			UserTotalDays		= pUserData.UserTotalDays;
			UserHighDays		= pUserData.UserHighDays;
			
			UserSeasonCount		= pUserData.UserSeasonCount;
			BestLevel			= pUserData.BestLevel;
			UserRaidTicket		= pUserData.UserRaidTicket;
			UserHonor			= pUserData.UserHonor;
			
			UserAtkStone		= pUserData.UserAtkStone;
			UserDefStone		= pUserData.UserDefStone;
			UserHpStone			= pUserData.UserHpStone;
		}
		
		/// <summary>
		/// ManagedData 에 있는 정보를 UserData.DriveData 로 전송함.
		/// </summary>
		public void SetTo( UserData.DriveData pUserData )
		{
			pUserData.Level				= Level;
			pUserData.Class				= Class;
			pUserData.UserJewel			= UserJewel;
			pUserData.UserFilm			= UserFilm;
			pUserData.SpecialCoin		= SpecialCoin;
			
			pUserData.UserTotalDays		= UserTotalDays;
			pUserData.UserHighDays		= UserHighDays;
			
			pUserData.UserSeasonCount	= UserSeasonCount;
			pUserData.BestLevel			= BestLevel;
			pUserData.UserRaidTicket	= UserRaidTicket;
			pUserData.UserHonor			= UserHonor;
			
			pUserData.UserAtkStone		= UserAtkStone;
			pUserData.UserDefStone		= UserDefStone;
			pUserData.UserHpStone		= UserHpStone;
		}
    }
	
	// Web Data Put
	[System.Serializable]
	public class GlobalData
	{
		// - 최초 생성시
		public bool FirstJoin			= true;
		/// <summary>
		/// Bulk save snapshot: progress, timers, shop, mission, costume, pet, raid and hero state.
		/// It is serialized whole by BinaryFormatter, which does not run constructors or field
		/// initializers when deserializing, so the initializers here give no guarantee for a loaded
		/// object; OnLoadVersion1/2 and the Check helpers therefore test collections for null and
		/// re-create them.
		/// </summary>
		public int Review				= 0;
		public string Advertising		= string.Empty;
		
		public int TotalLevel			= 1;
		/// <summary>
		/// Hp, SpecialHp, Exp and AccumulateExp hold numbers as strings, starting at "0"; StartData
		/// resets them to the same text.
		/// </summary>
		public string Hp				= "0";
		public string SpecialHp			= "0";
		public string Exp				= "0";
		public string AccumulateExp		= "0";	// Marge 통합시 통합된 누적 경험치가 저장됨
		
		public string UserCoin			= string.Empty;
		public string UserAccumulateCoin= string.Empty;	// Marge 통합시 통합된 누적 코인량이 저장됨
		public int iAutoProceedTicket	= 0;
		
		public int UserNowHighDays;
		public int UserAccumulateDays;		// Marge 통합시 통합된 누적 층수가 저장됨
		/// <summary>
		/// GetFrom and SetTo both pass this through ToUniversalTime, as they do LogOutTime,
		/// LogInTime and rPrevDate; a value whose Kind is Local or Unspecified is treated as local
		/// time and shifted to UTC, while a Utc value is unchanged.
		/// </summary>
		public DateTime rSeasonStartTime;	// 로그아웃 진행할 때만 UTC Time으로 저장
		public double dSeasonSpand;
		public int iSeasonSkillJumpDays;
		public int UserDaysIndex;
		public string UserIndexHP		= string.Empty;
		public string UserSpecialHP		= string.Empty;
		
		public int UserWeaponIndex;
		public int UserWeaponLevel;
		public bool bAutoWeaponUpgrade;		// 자동 강화
		public DateTime rAutoWeaponePurchaseLimitUtcTime;
		
		public float FreeCoinTime;
		public float FreeJewelTime;
		public float FreeGifticonTime;
		public int iFreeGainCount		= 0;
		public int FreeSpecialCharging;
		
		public int BuffMoveTime;
		public int BuffAtkTime;
		public int BuffCoinTime;
		public int BuffExpTime;
		public DateTime rExpX2LimitUtcTime;
		public DateTime rSlateX2LimitUtcTime;

		public int PlusMoveTime;
		public int PlusAtkTime;
		public int PlusCoinTime;
		public int PlusExpTime;
		public int PetExpTime;
		
		public int UserMissionODay;
		public int UserMissionCDay;
		
		public int SpecialOpen;
		public int SpecialDistance;
		public int SpecialCount;
		public bool bAutoGainSpecialReward;
		
		/// <summary>
		/// Filled with CopyFrom instead of being reassigned, so this instance and the one in the
		/// drive record both have to be non-null during GetFrom and SetTo; OnLoadVersion2
		/// re-creates it when a load left it null.
		/// </summary>
		public TowerModeClearInfo rTowerClear	= new TowerModeClearInfo();
		public int iTowerModeSeason		= 0;
		public bool bAutoTowerModeBegin	= false;
		public int iTowerModeWeaponUpgrade	= 0;
		public bool isDopple;
		
		public DateTime LogOutTime;
		public DateTime LogInTime;
		
		public DateTime rPrevDate;
		
		public bool FirstList;
		public int PetShopTime;
		public List<int> PetShopID		= new List<int>();
		
		public int iAutoSeasonDays		= 0;
		public int iAutoSeasonMult		= 1;	// 자동 수련 사이클 배수
		public bool bAutoSeasonRestart	= false;
		public bool bAutoQuestProceed	= false;
		
		public float NG_EXP				= 1.0f;
		public bool NGState;
		public int NGIndex;

		public int AttendanceIndex;
		public string AttendanceDay		= string.Empty;
		
		// 보물상자 자동강화 옵션 추가
		public int iAutoUpgradeTreasure	= 0;
		
		//보물상자
		public List<UserData.UserQuest> UsetQuestInfo			= new List<UserData.UserQuest>();
		public List<UserData.UserTreasure> UserTreasureInfo		= new List<UserData.UserTreasure>();
		//펫
		public int UserPetShopTime;
		public List<UserData.UserPet> UserPetInfo				= new List<UserData.UserPet>();
		public List<UserData.EquipShortKey> aUserPetShortKey	= new List<UserData.EquipShortKey>();
		public DateTime rUserPetExtendLimitUtcTime;				// 펫 슬롯을 확장하는 종료 시간
		//코스튬
		public List<UserData.UserCostume> UserCostumeInfo			= new List<UserData.UserCostume>();		// 레이더 착용중인 코스튬
		public List<UserData.UserCostume> UserCostumeInfo2			= new List<UserData.UserCostume>();		// 에린 착용중인 코스튬
		public List<UserData.UserCostume> UserCostumeBuyInfo		= new List<UserData.UserCostume>();//구입한 코스튬 목록
		public List<UserData.CostumeSetBonus> aCostumeSetBonus		= new List<UserData.CostumeSetBonus>();//1회성 세트아이템 보상 여부
		public List<UserData.EquipShortKey> aCostumeShortKey		= new List<UserData.EquipShortKey>();//코스튬 단축키
		public DateTime rUserAccessaryExtendLimitUtcTime;			// 장신구 슬롯을 확장하는 종료 시간
		/// <summary>
		/// Keyed by costume ID; StartData puts one level-0 entry here for each row of
		/// DataReader.Instance.CostumeDataList.
		/// </summary>
		public Dictionary<int ,UserData.CostumeUpgradeList> CostumeUpgrade	= new Dictionary<int, UserData.CostumeUpgradeList>();//코스튬의 상세 업그레이드 정보 부여되지 않은것은 업그레이드 정보는 0
		//망토
		public List<UserData.UserCloak> UserCloakInfo				= new List<UserData.UserCloak>();//코스튬 착용 상태
		public List<UserData.UserCloak> UserCloakBuyInfo			= new List<UserData.UserCloak>();//구입한 코스튬 목록
		public Dictionary<int ,UserData.CloakUpgradeList> CloakUpgrade	= new Dictionary<int, UserData.CloakUpgradeList>();//망토의 상세 업그레이드 정보 부여되지 않은것은 업그레이드 정보는 0
		
		public CostumeSet UserCostumeSet;
			
		public List<UserData.UserSpecialMission> UserSMissionInfo		= new List<UserData.UserSpecialMission>();
		
		public List<UserData.AdList> AdListInfo						= new List<UserData.AdList>();

		/// <summary>
		/// StartData creates exactly five entries of 1.0m; reading a higher index requires the list
		/// to be grown first.
		/// </summary>
		public List<decimal> UserAbility							= new List<decimal>();
		
		// 구매완료된 상품의 목록
		// 일회성 상품들을 구매하면 일회성 상품들의 id(마지막자리 1)가 들어감
		public List<int> UserPackageInfo							= new List<int>();

		//레이드 :: 서버에 저장됨.
		public int UserRaidLevel		= 1;
		/// <summary>
		/// Length is taken from GameManager.iRaidModeNum when the object is constructed; GetFrom
		/// and SetTo pass the array reference across, and StartData does not rebuild it.
		/// </summary>
		public int[] aUserRaidLevel		= new int[ GameManager.iRaidModeNum ];
		public string UserRaidGauge		= "0";
		public int UserRaidReset		= GameManager.RAIDRESETPERDAY+ 1;
		
		public List<UserData.RaidGrade> UserRaidInfo				= new List<UserData.RaidGrade>();
		public List<UserData.UserMission> UserMissionDay			= new List<UserData.UserMission>();
		public List<UserData.UserMission> UserMissionWeek			= new List<UserData.UserMission>();
		public List<UserData.UserMission> UserMissionContinue		= new List<UserData.UserMission>();
		
		public int iKeepAttendanceCount;
		public int iSeasonPerDay;
		public int iSeasonPerWeek;
		public int iSeasonOverDays;
		
		/// <summary>
		/// Per-TvState counters for day, week and continuous periods; StartData leaves these six
		/// dictionaries as they are, so a new profile built on a fresh GlobalData starts with them
		/// empty.
		/// </summary>
		public Dictionary<TvState, int> StageTryDay					= new Dictionary<TvState, int>();
		public Dictionary<TvState, int> StageTryWeek				= new Dictionary<TvState, int>();
		public Dictionary<TvState, int> StageTryContinue			= new Dictionary<TvState, int>();
		
		public Dictionary<TvState, int> StageClearDay				= new Dictionary<TvState, int>();
		public Dictionary<TvState, int> StageClearWeek				= new Dictionary<TvState, int>();
		public Dictionary<TvState, int> StageClearContinue			= new Dictionary<TvState, int>();
		
		/// <summary>
		/// Seven entries from the initializer; GetFrom and SetTo exchange the array reference
		/// rather than its contents.
		/// </summary>
		public bool[] aLoginCheckWeek								= new bool[7];

		//쿠폰코드
		public List<string> CouponCodeList							= new List<string>();
		
		public Dictionary<int, UserData.LimitedShopItem> LimitedPackage	= new Dictionary<int, UserData.LimitedShopItem>();
		
		public Dictionary<int, UserData.LimitedShopItem> LimitedCashItem	= new Dictionary<int, UserData.LimitedShopItem>();

		public List<PDSkillInfo> aPDSkillInfoList					= new List<PDSkillInfo>();
		
		//  - ver 2.00
		public List<HERO> aOwnedHeroList	= new List<HERO>();
		/// <summary>
		/// Holds the enum default after construction; CheckHeroList sets it to BASICMALE only when
		/// it also adds that hero to an empty owned list.
		/// </summary>
		public HERO	eCurrentHero;			// 외형
		public List<HeroExInfo> aHeroExInfoList		= new List<HeroExInfo>();
		
		/// <summary>
		/// The list was just created empty, so this always seeds aOwnedHeroList with BASICMALE;
		/// unlike CheckHeroList, eCurrentHero is not changed here.
		/// </summary>
		public GlobalData()
		{
			if ( aOwnedHeroList.Count <= 0 )
				aOwnedHeroList.Add( HERO.BASICMALE );
		}

		/// <summary>
		/// Does not seed the hero list as the parameterless constructor does; GetFrom replaces
		/// aOwnedHeroList with the drive record's list anyway.
		/// </summary>
		public GlobalData( UserData.DriveData pUserData )
		{
			GetFrom( pUserData );
		}
		
		/// <summary>
		/// Value fields are copied; collection fields are assigned directly, with no per-element
		/// copy in this method, and rTowerClear is filled through CopyFrom. SetTo mirrors this
		/// field for field, so a new field belongs in both.
		/// </summary>
		public void GetFrom( UserData.DriveData pUserData )
		{
			FirstJoin			= pUserData.FirstJoin;
			
			Review				= pUserData.Review;
			Advertising			= pUserData.Advertising;
			
			TotalLevel			= pUserData.TotalLevel;
			Hp					= pUserData.Hp;
			SpecialHp			= pUserData.SpecialHp;
			Exp					= pUserData.Exp;
			AccumulateExp		= pUserData.AccumulateExp;
			
			UserCoin			= pUserData.UserCoin;
			UserAccumulateCoin	= pUserData.UserAccumulateCoin;
			iAutoProceedTicket	= pUserData.iAutoProceedTicket;
			
			UserNowHighDays		= pUserData.UserNowHighDays;
			UserAccumulateDays	= pUserData.UserAccumulateDays;
			rSeasonStartTime	= pUserData.rSeasonStartTime.ToUniversalTime();
			dSeasonSpand		= pUserData.dSeasonSpand;
			iSeasonSkillJumpDays= pUserData.iSeasonSkillJumpDays;
			UserDaysIndex		= pUserData.UserDaysIndex;
			UserIndexHP			= pUserData.UserIndexHP;
			UserSpecialHP		= pUserData.UserSpecialHP;
			
			UserWeaponIndex		= pUserData.UserWeaponIndex;
			UserWeaponLevel		= pUserData.UserWeaponLevel;
			bAutoWeaponUpgrade	= pUserData.bAutoWeaponUpgrade;
			rAutoWeaponePurchaseLimitUtcTime	= pUserData.rAutoWeaponePurchaseLimitUtcTime;
			
			FreeCoinTime		= pUserData.FreeCoinTime;
			FreeJewelTime		= pUserData.FreeJewelTime;
			FreeGifticonTime	= pUserData.FreeGifticonTime;
			iFreeGainCount		= pUserData.iFreeGainCount;
			FreeSpecialCharging	= pUserData.FreeSpecialCharging;
			
			BuffMoveTime		= pUserData.BuffMoveTime;
			BuffAtkTime			= pUserData.BuffAtkTime;
			BuffCoinTime		= pUserData.BuffCoinTime;
			BuffExpTime			= pUserData.BuffExpTime;
			rExpX2LimitUtcTime	= pUserData.rExpX2LimitUtcTime;
			rSlateX2LimitUtcTime= pUserData.rSlateX2LimitUtcTime;
			PlusMoveTime		= pUserData.PlusMoveTime;
			PlusAtkTime			= pUserData.PlusAtkTime;
			PlusCoinTime		= pUserData.PlusCoinTime;
			PlusExpTime			= pUserData.PlusExpTime;
			PetExpTime			= pUserData.PetExpTime;
			
			UserMissionODay		= pUserData.UserMissionODay;
			UserMissionCDay		= pUserData.UserMissionCDay;
			
			SpecialOpen			= pUserData.SpecialOpen;
			SpecialDistance		= pUserData.SpecialDistance;
			SpecialCount		= pUserData.SpecialCount;
			bAutoGainSpecialReward	= pUserData.bAutoGainSpecialReward;
			rTowerClear.CopyFrom( pUserData.rTowerClear );
			iTowerModeSeason	= pUserData.iTowerModeSeason;
			bAutoTowerModeBegin	= pUserData.bAutoTowerModeBegin;
			iTowerModeWeaponUpgrade	= pUserData.iTowerModeWeaponUpgrade;
			isDopple			= pUserData.isDopple;
			
			LogOutTime			= pUserData.LogOutTime.ToUniversalTime();
			LogInTime			= pUserData.LogInTime.ToUniversalTime();
			
			rPrevDate			= pUserData.rPrevDate.ToUniversalTime();
			
			FirstList			= pUserData.FirstList;
			PetShopTime			= pUserData.PetShopTime;
			PetShopID			= pUserData.PetShopID;

			iAutoSeasonDays		= pUserData.iAutoSeasonDays;
			iAutoSeasonMult		= pUserData.iAutoSeasonMult;
			bAutoSeasonRestart	= pUserData.bAutoSeasonRestart;
			bAutoQuestProceed	= pUserData.bAutoQuestProceed;
			
			NG_EXP				= pUserData.NG_EXP;
			NGState				= pUserData.NGState;
			NGIndex				= pUserData.NGIndex;

			UserRaidLevel		= pUserData.UserRaidLevel;
			aUserRaidLevel		= pUserData.aUserRaidLevel;
			UserRaidGauge		= pUserData.UserRaidGauge;
			UserRaidReset		= pUserData.UserRaidReset;
			
			CouponCodeList		= pUserData.CouponCodeList;

			AttendanceIndex		= pUserData.AttendanceIndex;
			AttendanceDay		= pUserData.AttendanceDay;
			UsetQuestInfo		= pUserData.UsetQuestInfo;
			UserTreasureInfo	= pUserData.UserTreasureInfo;
			iAutoUpgradeTreasure= pUserData.iAutoUpgradeTreasure;
			
			UserPetInfo				= pUserData.UserPetInfo;
			aUserPetShortKey		= pUserData.aUserPetShortKey;
			rUserPetExtendLimitUtcTime	= pUserData.rUserPetExtendLimitUtcTime;
			
			UserCostumeInfo		= pUserData.UserCostumeInfo;
			UserCostumeInfo2	= pUserData.UserCostumeInfo2;
			UserCostumeBuyInfo	= pUserData.UserCostumeBuyInfo;
			aCostumeSetBonus	= pUserData.aCostumeSetBonus;
			aCostumeShortKey	= pUserData.aCostumeShortKey;
			rUserAccessaryExtendLimitUtcTime	= pUserData.rUserAccessaryExtendLimitUtcTime;
			CostumeUpgrade		= pUserData.CostumeUpgrade;
			
			UserCloakInfo		= pUserData.UserCloakInfo;
			UserCloakBuyInfo	= pUserData.UserCloakBuyInfo;
			CloakUpgrade		= pUserData.CloakUpgrade;
			
			UserCostumeSet		= pUserData.UserCostumeSet;
				
			UserSMissionInfo	= pUserData.UserSMissionInfo;

			UserPetShopTime		= pUserData.UserPetShopTime;
			
			AdListInfo			= pUserData.AdListInfo;

			UserAbility			= pUserData.UserAbility;
			
			UserPackageInfo		= pUserData.UserPackageInfo;

			UserRaidInfo		= pUserData.UserRaidInfo;
			UserMissionDay		= pUserData.UserMissionDay;
			UserMissionWeek		= pUserData.UserMissionWeek;
			UserMissionContinue	= pUserData.UserMissionContinue;
			
			iKeepAttendanceCount	= pUserData.iKeepAttendanceCount;
			iSeasonPerDay		= pUserData.iSeasonPerDay;
			iSeasonPerWeek		= pUserData.iSeasonPerWeek;
			iSeasonOverDays		= pUserData.iSeasonOverDays;
			
			StageTryDay			= pUserData.StageTryDay;
			StageTryWeek		= pUserData.StageTryWeek;
			StageTryContinue	= pUserData.StageTryContinue;
			
			StageClearDay		= pUserData.StageClearDay;
			StageClearWeek		= pUserData.StageClearWeek;
			StageClearContinue	= pUserData.StageClearContinue;
			
			aLoginCheckWeek		= pUserData.aLoginCheckWeek;
			
			LimitedPackage		= pUserData.LimitedPackage;
			LimitedCashItem		= pUserData.LimitedCashItem;
			
			aPDSkillInfoList	= pUserData.aPDSkillInfoList;
			aOwnedHeroList		= pUserData.aOwnedHeroList;
			
			eCurrentHero		= pUserData.eCurrentHero;
			aHeroExInfoList		= pUserData.aHeroExInfoList;
		}

		/// <summary>
		/// Writes every field back into the drive record in the same order as GetFrom; the four
		/// DateTime fields converted there are converted to UTC again here, and rTowerClear is
		/// copied into the record's existing object.
		/// </summary>
		public void SetTo( UserData.DriveData pUserData )
		{
			pUserData.FirstJoin			= FirstJoin;
			
			pUserData.Review			= Review;
			pUserData.Advertising		= Advertising;
			
			pUserData.TotalLevel		= TotalLevel;
			pUserData.Hp				= Hp;
			pUserData.SpecialHp			= SpecialHp;
			pUserData.Exp				= Exp;
			pUserData.AccumulateExp		= AccumulateExp;
			
			pUserData.UserCoin			= UserCoin;
			pUserData.UserAccumulateCoin= UserAccumulateCoin;
			pUserData.iAutoProceedTicket= iAutoProceedTicket;
			
			pUserData.UserNowHighDays	= UserNowHighDays;
			pUserData.UserAccumulateDays	= UserAccumulateDays;
			pUserData.rSeasonStartTime	= rSeasonStartTime.ToUniversalTime();
			pUserData.dSeasonSpand		= dSeasonSpand;
			pUserData.iSeasonSkillJumpDays= iSeasonSkillJumpDays;
			pUserData.UserDaysIndex		= UserDaysIndex;
			pUserData.UserIndexHP		= UserIndexHP;
			pUserData.UserSpecialHP		= UserSpecialHP;
			
			pUserData.UserWeaponIndex	= UserWeaponIndex;
			pUserData.UserWeaponLevel	= UserWeaponLevel;
			pUserData.bAutoWeaponUpgrade= bAutoWeaponUpgrade;
			pUserData.rAutoWeaponePurchaseLimitUtcTime	= rAutoWeaponePurchaseLimitUtcTime;
			
			pUserData.FreeCoinTime		= FreeCoinTime;
			pUserData.FreeJewelTime		= FreeJewelTime;
			pUserData.FreeGifticonTime	= FreeGifticonTime;
			pUserData.iFreeGainCount	= iFreeGainCount;
			pUserData.FreeSpecialCharging	= FreeSpecialCharging;
			
			pUserData.BuffMoveTime		= BuffMoveTime;
			pUserData.BuffAtkTime		= BuffAtkTime;
			pUserData.BuffCoinTime		= BuffCoinTime;
			pUserData.BuffExpTime		= BuffExpTime;
			pUserData.rExpX2LimitUtcTime= rExpX2LimitUtcTime;
			pUserData.rSlateX2LimitUtcTime = rSlateX2LimitUtcTime;
			pUserData.PlusMoveTime		= PlusMoveTime;
			pUserData.PlusAtkTime		= PlusAtkTime;
			pUserData.PlusCoinTime		= PlusCoinTime;
			pUserData.PlusExpTime		= PlusExpTime;
			pUserData.PetExpTime		= PetExpTime;
			
			pUserData.UserMissionODay	= UserMissionODay;
			pUserData.UserMissionCDay	= UserMissionCDay;
			
			pUserData.SpecialOpen		= SpecialOpen;
			pUserData.SpecialDistance	= SpecialDistance;
			pUserData.SpecialCount		= SpecialCount;
			pUserData.bAutoGainSpecialReward	= bAutoGainSpecialReward;
			pUserData.rTowerClear.CopyFrom( rTowerClear );
			pUserData.iTowerModeSeason	= iTowerModeSeason;
			pUserData.bAutoTowerModeBegin	= bAutoTowerModeBegin;
			pUserData.iTowerModeWeaponUpgrade	= iTowerModeWeaponUpgrade;
			pUserData.isDopple			= isDopple;
			
			pUserData.LogOutTime		= LogOutTime.ToUniversalTime();
			pUserData.LogInTime			= LogInTime.ToUniversalTime();
			
			pUserData.rPrevDate			= rPrevDate.ToUniversalTime();
			
			pUserData.FirstList			= FirstList;
			pUserData.PetShopTime		= PetShopTime;
			pUserData.PetShopID			= PetShopID;

			pUserData.iAutoSeasonDays	= iAutoSeasonDays;
			pUserData.iAutoSeasonMult	= iAutoSeasonMult;
			pUserData.bAutoSeasonRestart	= bAutoSeasonRestart;
			pUserData.bAutoQuestProceed	= bAutoQuestProceed;
			
			pUserData.NG_EXP			= NG_EXP;
			pUserData.NGState			= NGState;
			pUserData.NGIndex			= NGIndex;

			pUserData.UserRaidLevel		= UserRaidLevel;
			pUserData.aUserRaidLevel	= aUserRaidLevel;
			pUserData.UserRaidGauge		= UserRaidGauge;
			pUserData.UserRaidReset		= UserRaidReset;
			
			pUserData.CouponCodeList	= CouponCodeList;
	
			pUserData.AttendanceIndex	= AttendanceIndex;
			pUserData.AttendanceDay		= AttendanceDay;
			pUserData.UsetQuestInfo		= UsetQuestInfo;
			pUserData.UserTreasureInfo	= UserTreasureInfo;
			pUserData.iAutoUpgradeTreasure	= iAutoUpgradeTreasure;
			
			pUserData.UserPetInfo			= UserPetInfo;
			pUserData.aUserPetShortKey	= aUserPetShortKey;
			pUserData.rUserPetExtendLimitUtcTime	= rUserPetExtendLimitUtcTime;
			
			pUserData.UserCostumeInfo	= UserCostumeInfo;
			pUserData.UserCostumeInfo2	= UserCostumeInfo2;
			pUserData.UserCostumeBuyInfo= UserCostumeBuyInfo;
			pUserData.aCostumeSetBonus	= aCostumeSetBonus;
			pUserData.aCostumeShortKey	= aCostumeShortKey;
			pUserData.rUserAccessaryExtendLimitUtcTime	= rUserAccessaryExtendLimitUtcTime;
			pUserData.CostumeUpgrade	= CostumeUpgrade;
			
			pUserData.UserCloakInfo		= UserCloakInfo;
			pUserData.UserCloakBuyInfo	= UserCloakBuyInfo;
			pUserData.CloakUpgrade		= CloakUpgrade;
			
			pUserData.UserCostumeSet	= UserCostumeSet;
			
			pUserData.UserSMissionInfo	= UserSMissionInfo;
			
			pUserData.UserPetShopTime	= UserPetShopTime;
			
			pUserData.AdListInfo		= AdListInfo;
			
			pUserData.UserAbility		= UserAbility;
			
			pUserData.UserPackageInfo	= UserPackageInfo;
			
			pUserData.UserRaidInfo		= UserRaidInfo;
			pUserData.UserMissionDay	= UserMissionDay;
			pUserData.UserMissionWeek	= UserMissionWeek;
			pUserData.UserMissionContinue	= UserMissionContinue;
			
			pUserData.iKeepAttendanceCount	= iKeepAttendanceCount;
			pUserData.iSeasonPerDay		= iSeasonPerDay;
			pUserData.iSeasonPerWeek	= iSeasonPerWeek;
			pUserData.iSeasonOverDays	= iSeasonOverDays;

			pUserData.StageTryDay		= StageTryDay;
			pUserData.StageTryWeek		= StageTryWeek;
			pUserData.StageTryContinue	= StageTryContinue;
			
			pUserData.StageClearDay		= StageClearDay;
			pUserData.StageClearWeek	= StageClearWeek;
			pUserData.StageClearContinue= StageClearContinue;
			
			pUserData.aLoginCheckWeek	= aLoginCheckWeek;
			
			pUserData.LimitedPackage	= LimitedPackage;
			pUserData.LimitedCashItem	= LimitedCashItem;
			
			pUserData.aPDSkillInfoList	= aPDSkillInfoList;
			
			pUserData.aOwnedHeroList	= aOwnedHeroList;
			
			pUserData.eCurrentHero		= eCurrentHero;
			pUserData.aHeroExInfoList	= aHeroExInfoList;
		}
	
		// - 최초 데이터 
		public void StartData()
		{
			// Resets the snapshot to a brand-new profile. Most per-content lists are sized from
			// DataReader.Instance tables, so game data has to be loaded before this runs. Fields
			// not assigned below, such as the stage try and clear counters and aLoginCheckWeek,
			// keep their current values.
			FirstJoin = true;
			
			Review = 0;
			Advertising = string.Empty;
			
			TotalLevel = 1;
			Hp = "0";
			SpecialHp = "0";
			Exp		= "0";
			AccumulateExp = "0";
			
			// A new profile starts with "10" in both the current and the accumulated coin strings.
			UserCoin = "10";
			UserAccumulateCoin = "10";
			
			rSeasonStartTime	= DateTime.MinValue;
			dSeasonSpand		= 0;	// 시점 기준이 계정 정보 생성 후 몇초인가임
			
			UserNowHighDays = 1;
			UserAccumulateDays = 1;
			UserDaysIndex = 0;
			UserIndexHP	= "0";
			UserSpecialHP	= "0";
			
			UserWeaponIndex = 1;
			UserWeaponLevel = 0;
			bAutoWeaponUpgrade = false;
			rAutoWeaponePurchaseLimitUtcTime	= DateTime.MinValue;
			
			FreeCoinTime = 0.0f;
			FreeJewelTime = 0.0f;
			FreeSpecialCharging = 0;
			
			BuffMoveTime = 0;
			BuffAtkTime = 0;
			BuffCoinTime = 0;
			BuffExpTime = 0;
			
			PlusMoveTime = 0;
			PlusAtkTime = 0;
			PlusCoinTime = 0;
			PlusExpTime = 0;
			
			UserMissionODay = 0;
			UserMissionCDay = 0;
			
			SpecialOpen = 15;
			SpecialDistance = 0;
			SpecialCount = 0;
			bAutoGainSpecialReward = false;
			rTowerClear = new TowerModeClearInfo();
			
			AttendanceIndex = 0;
			AttendanceDay = string.Empty;
			
			LogOutTime = DateTime.MinValue;
			LogInTime = DateTime.MinValue;
			
			FirstList = false;
			PetShopTime = 0;
			PetShopID = new List<int>();

			iAutoSeasonDays	= 0;
			iAutoSeasonMult	= 1;
			bAutoSeasonRestart = false;
			bAutoQuestProceed = false;
			
			NG_EXP = 1.0f;
			NGState = false;
			NGIndex = 0;
			
			isDopple = false;
			
			UserRaidLevel	= 1;
			UserRaidGauge	= "0";
			UserRaidReset	= 3;

			//쿠폰코드
			CouponCodeList		= new List<string>();
			
			//보물도감
			UsetQuestInfo		= new List<UserData.UserQuest>();
			// One default UserQuest per row of QwestDataList, so the list length equals the
			// table's row count; the same pattern sizes the treasure, pet, cloak, mission and raid
			// lists below.
			for( int i = 0; i < DataReader.Instance.QwestDataList.Count; i++ )
			{
				UserData.UserQuest iuserQuest = new UserData.UserQuest();
				UsetQuestInfo.Add( iuserQuest );
			}
			UserTreasureInfo	= new List<UserData.UserTreasure>();
			for( int i = 0; i < DataReader.Instance.ArtifactDataList.Count; i++ )
			{
				UserData.UserTreasure iuserTreasure = new UserData.UserTreasure();
				UserTreasureInfo.Add( iuserTreasure );
			}
			
			//펫 초기화
			UserPetInfo			= new List<UserData.UserPet>();
			for( int i = 0; i < DataReader.Instance.PetDataList.Count; i++ )
			{
				UserData.UserPet iuserPet		= new UserData.UserPet();
				UserPetInfo.Add( iuserPet );
			}
			
			aUserPetShortKey	= new List<UserData.EquipShortKey>();
			// Creates GameManager.iNumPetShortKey presets numbered from 1, each with
			// GameManager.iNumPetEquipSlotBase empty slots holding ID 0. Example: with 3 keys and
			// 2 base slots the result is keys 1, 2 and 3, each holding [0, 0].
			for( int i = 0; i< GameManager.iNumPetShortKey; i++ )
			{
				UserData.EquipShortKey tempShortKey = new UserData.EquipShortKey();
				tempShortKey.iKey = i+1;
				tempShortKey.iNumEquip = GameManager.iNumPetEquipSlotBase;
				
				for( int j = 0; j < tempShortKey.iNumEquip; j++ )
					tempShortKey.aEquipID.Add( 0 );
					
				aUserPetShortKey.Add( tempShortKey );
			}
			
			//코스튬 초기화 (무조건 레이더의 경우는 마스크를 사용함)
			//망토는 On/Off 형식 여부가 아니라 슬롯에 끼우냐 빼냐의 형식임
			UserCostumeInfo2	= new List<UserData.UserCostume>();
			// Builds eight entries for UserCostumeInfo2: six equipped costumes with IDs
			// eCOSTUME_CONST.ERIN + 0..5 and Types 1..6, then, in the next loop, two empty Type 6
			// slots with ID 0 and scExtend 1 and 2. OnLoadVersion1 treats a list of exactly six
			// entries as one missing these extension slots.
			for( int i = 0; i < 6; i ++ )
			{
				UserData.UserCostume costumeinfo		= new UserData.UserCostume();
				costumeinfo.ID							= (int)eCOSTUME_CONST.ERIN + i;
				costumeinfo.Type						= i + 1;
				costumeinfo.Category					= (int)eSHOP_CATEGORY.COSTUME;
				costumeinfo.CostumeEquip				= true;
				UserCostumeInfo2.Add( costumeinfo );
			}
			
			for( int i = 0; i < 2; i ++ )
			{
				UserData.UserCostume costumeinfo		= new UserData.UserCostume();
				costumeinfo.ID							= 0;
				costumeinfo.Type						= 6;
				costumeinfo.Category					= 0;
				costumeinfo.CostumeEquip				= false;
				costumeinfo.scExtend					= (sbyte)( i + 1 );
				UserCostumeInfo2.Add( costumeinfo );
			}
			
			UserCostumeBuyInfo	= new List<UserData.UserCostume>();
			// The same six starting costumes are recorded as bought, as objects separate from
			// those in UserCostumeInfo2.
			for( int i = 0; i < 6; i ++ )
			{
				UserData.UserCostume costumeBuyinfo = new UserData.UserCostume();
				costumeBuyinfo.ID						= (int)eCOSTUME_CONST.ERIN + i;
				costumeBuyinfo.Type						= i + 1;
				costumeBuyinfo.Category					= (int)eSHOP_CATEGORY.COSTUME;
				costumeBuyinfo.CostumeEquip				= true;
				UserCostumeBuyInfo.Add( costumeBuyinfo );
			}
			
			aCostumeShortKey	= new List<UserData.EquipShortKey>();
			// Each costume preset holds a single slot with ID 0.
			for( int i = 0; i< GameManager.iNumCostumeShortKey; i++ )
			{
				UserData.EquipShortKey tempShortKey	= new UserData.EquipShortKey();
				tempShortKey.iKey					= i+1;
				tempShortKey.iNumEquip				= 1;
				
				for( int j = 0; j < tempShortKey.iNumEquip; j++ )
					tempShortKey.aEquipID.Add( 0 );
					
				aCostumeShortKey.Add( tempShortKey );
			}
			
			CostumeUpgrade	= new Dictionary<int, UserData.CostumeUpgradeList>();
			// Dictionary.Add throws ArgumentException if CostumeDataList lists the same ID twice.
			for( int i = 0; i < DataReader.Instance.CostumeDataList.Count; i++ )
			{
				UserData.CostumeUpgradeList costumeUpgradeInfo = new UserData.CostumeUpgradeList();
				costumeUpgradeInfo.ID	= DataReader.Instance.CostumeDataList[i].ID;
				costumeUpgradeInfo.Class= DataReader.Instance.CostumeDataList[i].Class;
				costumeUpgradeInfo.Level= 0;
				CostumeUpgrade.Add( costumeUpgradeInfo.ID, costumeUpgradeInfo );
			}
	
			UserCloakInfo		= new List<UserData.UserCloak>();
			UserCloakBuyInfo	= new List<UserData.UserCloak>();

			//망토
			for( int i = 0; i < DataReader.Instance.CloakDataList.Count; i++ )
			{
				// One UserCloak object per cloak row goes into both UserCloakInfo and
				// UserCloakBuyInfo, so the two lists share each element.
				UserData.UserCloak cloakInfo = new UserData.UserCloak();
				UserCloakInfo.Add( cloakInfo );
				UserCloakBuyInfo.Add( cloakInfo );
			}
			
			CloakUpgrade	= new Dictionary<int, UserData.CloakUpgradeList>();
			// Keyed by cloak ID at level 0; a repeated ID in CloakDataList would make Add throw.
			for( int i = 0; i < DataReader.Instance.CloakDataList.Count; i++ )
			{
				UserData.CloakUpgradeList cloakupgradeInfo = new UserData.CloakUpgradeList();
				cloakupgradeInfo.ID			= DataReader.Instance.CloakDataList[i].ID;
				cloakupgradeInfo.Category	= DataReader.Instance.CloakDataList[i].Category;
				cloakupgradeInfo.Level		= 0;
				CloakUpgrade.Add( cloakupgradeInfo.ID , cloakupgradeInfo );
			}
			
			// New! 일일미션 저장 방식
			UserMissionDay	= new List<UserData.UserMission>();
			// Each day mission copies Index and Type from its table row and starts neither
			// complete nor received; the week and continuous loops below do the same for their
			// tables.
			for( int i = 0; i < DataReader.Instance.MissionDayList.Count; i++ )
			{
				UserData.UserMission dayBuff		= new UserData.UserMission();
				dayBuff.Index						= DataReader.Instance.MissionDayList[i].Index;
				dayBuff.Type						= DataReader.Instance.MissionDayList[i].Type;
				dayBuff.Complete					= false;
				dayBuff.Receive						= false;
				UserMissionDay.Add( dayBuff );
			}

			// New! 주간미션 저장 방식
			UserMissionWeek						= new List<UserData.UserMission>();
			for( int i = 0; i < DataReader.Instance.MissionWeekList.Count; i++ )
			{
				UserData.UserMission weekBuff				= new UserData.UserMission();
				weekBuff.Index						= DataReader.Instance.MissionWeekList[i].Index;
				weekBuff.Type						= DataReader.Instance.MissionWeekList[i].Type;
				weekBuff.Complete					= false;
				weekBuff.Receive					= false;
				UserMissionWeek.Add( weekBuff );
			}

			UserMissionContinue	= new List<UserData.UserMission>();
			for( int i = 0; i < DataReader.Instance.MissionContinueList.Count; i++ )
			{
				UserData.UserMission continueBuff		= new UserData.UserMission();
				continueBuff.Index						= DataReader.Instance.MissionContinueList[i].Index;
				continueBuff.Type						= DataReader.Instance.MissionContinueList[i].Type;
				continueBuff.Complete					= false;
				continueBuff.Receive					= false;
				UserMissionContinue.Add( continueBuff );
			}

			//스페셜 미션
			UserSMissionInfo	= new List<UserData.UserSpecialMission>();
			for( int i = 0; i < DataReader.Instance.SpecialMissionDataList.Count; i++ )
			{
				UserData.UserSpecialMission iSpecialMission = new UserData.UserSpecialMission();
				// IDs are eDATA_INDEX_CONST.MISSION_SPECIAL plus the row position, so row 0 gets
				// MISSION_SPECIAL itself and row 3 gets MISSION_SPECIAL + 3.
				iSpecialMission.ID				= (int)eDATA_INDEX_CONST.MISSION_SPECIAL + i;
				iSpecialMission.isReward		= false;
				UserSMissionInfo.Add( iSpecialMission );
			}

			//코스튬 세트 ( 아무것도 장착하고 있지 않은 상태 )
			UserCostumeSet		= CostumeSet.NONE;
			
			UserPetShopTime		= 0;
			
			AdListInfo			= new List<UserData.AdList>();

			// 계승 리딕스 추가 시 꼭 데이터 어레이 5칸 이상으로 늘리기
			UserAbility			= new List<decimal>();	//계승
			for( int i = 0; i < 5; i++ )
			{
				UserAbility.Add ( 1.0m );	//계승
			}
			
			UserPackageInfo		= new List<int>();
			
			UserRaidInfo		= new List<UserData.RaidGrade>();
			// One uncleared grade with gauge "0" per raid table row.
			for( int i = 0; i < DataReader.Instance.RaidDataList.Count; i++ )
			{
				UserData.RaidGrade grade= new UserData.RaidGrade();
				grade.isClear			= false;
				grade.RaidGauge			= "0";
				UserRaidInfo.Add( grade );
			}
			
			LimitedPackage	= new Dictionary<int, UserData.LimitedShopItem>();
			LimitedCashItem	= new Dictionary<int, UserData.LimitedShopItem>();
			// These two checks run on lists that StartData does not clear, so existing entries in
			// aPDSkillInfoList and aOwnedHeroList are kept and only missing ones are added.
			CheckPDSkillList();
			
			CheckHeroList();
		}
		
		/// <summary>
		/// Makes sure aPDSkillInfoList holds an entry for every PDSKILL value from EDITTECH up to,
		/// but not including, COUNT. For each value it scans the list linearly and appends new
		/// PDSkillInfo(value) only when none matches; existing entries and their order are kept,
		/// and duplicates already present are not removed. Example: a list holding only EDITTECH
		/// gains one entry for each later value, in enum order.
		/// </summary>
		void CheckPDSkillList()
		{
			if ( aPDSkillInfoList == null )
				aPDSkillInfoList = new List<PDSkillInfo>();
				
			PDSkillInfo chkPDSkillInfo;
			
			for ( PDSKILL iPD = PDSKILL.EDITTECH; iPD < PDSKILL.COUNT; ++ iPD )
			{
				chkPDSkillInfo =	null;
				
				for ( int i = 0 ; i < aPDSkillInfoList.Count ; ++ i )
				{
					if ( iPD == aPDSkillInfoList[i].eSkill )
					{
						chkPDSkillInfo = aPDSkillInfoList[i];
						break;
					}
				}
				
				if ( chkPDSkillInfo == null )
					aPDSkillInfoList.Add( new PDSkillInfo( iPD ) );
			}
		}

		/// <summary>
		/// Guarantees non-null hero lists and at least one owned hero. BASICMALE is added and made
		/// current only when the owned list is empty; a non-empty list leaves eCurrentHero
		/// untouched.
		/// </summary>
		void CheckHeroList()
		{
			if ( aOwnedHeroList == null )
				aOwnedHeroList = new List<HERO>();
				
			if ( aOwnedHeroList.Count <= 0 )
			{
				aOwnedHeroList.Add( HERO.BASICMALE );
				eCurrentHero = HERO.BASICMALE;
			}
			
			if ( aHeroExInfoList == null )
				aHeroExInfoList = new List<HeroExInfo>();
		}
		
		/// <summary>
		/// Upgrades a snapshot loaded from an older save in place. Each step either creates a
		/// missing collection or pads a short one and skips what is already complete, so running it
		/// twice changes nothing more. UserCostumeInfo2 has to be non-null for the costume step.
		/// </summary>
		public void OnLoadVersion1()
		{
			//펫 초기화
			if( aUserPetShortKey == null )
			{
				// A missing pet preset list is rebuilt with GameManager.iTotalPetEquipSlot slots
				// per key, not the base count StartData uses.
				aUserPetShortKey	= new List<UserData.EquipShortKey>();
				for( int i = 0; i< GameManager.iNumPetShortKey; i++ )
				{
					UserData.EquipShortKey tempShortKey = new UserData.EquipShortKey();
					tempShortKey.iKey = i+1;
					tempShortKey.iNumEquip = GameManager.iTotalPetEquipSlot;
					
					for( int j = 0; j < tempShortKey.iNumEquip; j++ )
						tempShortKey.aEquipID.Add( 0 );
						
					aUserPetShortKey.Add( tempShortKey );
				}
			}
			
			// Pads every preset's aEquipID with 0 up to GameManager.iTotalPetEquipSlot and raises
			// iNumEquip to match; a preset already that long is left alone. The loop indexes the
			// first iNumPetShortKey entries, so the list must hold at least that many or an
			// ArgumentOutOfRangeException follows. Example: 2 IDs with a total of 5 slots becomes
			// 5 IDs, the last three being 0.
			for( int i = 0; i < GameManager.iNumPetShortKey; i++ )
			{
				UserData.EquipShortKey tempKey	= aUserPetShortKey[i];
				if( tempKey.aEquipID.Count < GameManager.iTotalPetEquipSlot )
				{
					tempKey.iNumEquip = GameManager.iTotalPetEquipSlot;
					for( int j = tempKey.aEquipID.Count; j < tempKey.iNumEquip; j++ )
						tempKey.aEquipID.Add( 0 );
				}
			}
			
			//코스튬 초기화
			if( UserCostumeInfo2.Count == 6 )
			{
				for( int i = 0; i < GameManager.iNumAccessorySlotExtend; i++ )
				{
					UserData.UserCostume costumeinfo		= new UserData.UserCostume();
					costumeinfo.ID							= 0;
					costumeinfo.Type						= 6;
					costumeinfo.Category					= 0;
					costumeinfo.CostumeEquip				= false;
					costumeinfo.scExtend					= (sbyte)( i + 1 );
					UserCostumeInfo2.Add( costumeinfo );
				}
			}
				
			if( aCostumeShortKey == null )
			{
				aCostumeShortKey	= new List<UserData.EquipShortKey>();
				for( int i = 0; i< GameManager.iNumCostumeShortKey; i++ )
				{
					UserData.EquipShortKey tempShortKey	= new UserData.EquipShortKey();
					tempShortKey.iKey					= i+1;
					tempShortKey.iNumEquip				= 1;
					
					for( int j = 0; j < tempShortKey.iNumEquip; j++ )
						tempShortKey.aEquipID.Add( 0 );
						
					aCostumeShortKey.Add( tempShortKey );
				}
			}
			
			// ver Re.00A : 감시자 스킬 추가됨.
			CheckPDSkillList();
			
			// ver Re.00B : 영웅 정보 목록 추가(Class 대신 쓸 예정(2.00))
			CheckHeroList();
		}
		
		/// <summary>
		/// Applies every version 1 step first, then restores the tower clear info and brings both
		/// cloak lists and the cloak upgrade map up to the size of
		/// DataReader.Instance.CloakDataList.
		/// </summary>
		public void OnLoadVersion2()
		{
			OnLoadVersion1();
			
			if( rTowerClear == null )
			{
				rTowerClear = new TowerModeClearInfo();
			}
			
			if( UserCloakInfo == null )
			{
				UserCloakInfo = new List<UserData.UserCloak>();
			}
			if( UserCloakInfo.Count < DataReader.Instance.CloakDataList.Count )
			{
				// Appends fresh UserCloak objects from the current count up to the table size; a
				// list that is already as long or longer is kept as is.
				for( int i = UserCloakInfo.Count; i < DataReader.Instance.CloakDataList.Count; i++ )
				{
					UserData.UserCloak cloakInfo = new UserData.UserCloak();
					UserCloakInfo.Add( cloakInfo );
				}
			}
			
			if( UserCloakBuyInfo == null )
			{
				UserCloakBuyInfo = new List<UserData.UserCloak>();
			}
			if( UserCloakBuyInfo.Count < DataReader.Instance.CloakDataList.Count )
			{
				// The buy list is padded with the objects at the same indexes of UserCloakInfo,
				// which the block above has already grown, so the new entries are shared between
				// the two lists.
				for( int i = UserCloakBuyInfo.Count; i < DataReader.Instance.CloakDataList.Count; i++ )
				{
					UserData.UserCloak cloakInfo = new UserData.UserCloak();
					UserCloakBuyInfo.Add( UserCloakInfo[i] );
				}
			}
			
			if( CloakUpgrade == null )
			{
				CloakUpgrade = new Dictionary<int, UserData.CloakUpgradeList>();
			}
			if( CloakUpgrade.Count < DataReader.Instance.CloakDataList.Count )
			{
				// Padding starts at index CloakUpgrade.Count and adds table rows from there, which
				// relies on the existing keys belonging to the first rows. Example: 3 entries and
				// 5 cloak rows adds rows 3 and 4 at level 0; Add throws if one of those IDs is
				// already a key.
				for( int i = CloakUpgrade.Count; i < DataReader.Instance.CloakDataList.Count; i++ )
				{
					UserData.CloakUpgradeList cloakupgradeInfo = new UserData.CloakUpgradeList();
					cloakupgradeInfo.ID			= DataReader.Instance.CloakDataList[i].ID;
					cloakupgradeInfo.Category	= DataReader.Instance.CloakDataList[i].Category;
					cloakupgradeInfo.Level		= 0;
					CloakUpgrade.Add( cloakupgradeInfo.ID , cloakupgradeInfo );
				}
			}
		}
	}
	
	// Not Web data
	[System.Serializable]
	public class LocalData
	{
		/// <summary>
		/// Settings held only on the device; they are copied to and from the drive record and saved
		/// one key at a time in PlayerPrefs under names starting with LocalData_.
		/// </summary>
		public bool Tutorial;
		
		public float BG_SOUND = 1.0f;
		public float EFFECT_SOUND = 1.0f;
		
		public bool HelpState = true;
		
		// Graphic
		public int iGraphic = 2;
		
		public bool PushEnable = true;

		public LocalData()
		{
		}
		
		public LocalData( UserData.DriveData pUserData )
		{
			GetFrom( pUserData );
		}
		
		public void GetFrom( UserData.DriveData pUserData )
		{
			BG_SOUND		= pUserData.BG_SOUND;
			EFFECT_SOUND	= pUserData.EFFECT_SOUND;
			HelpState		= pUserData.HelpState;
			iGraphic		= pUserData.iGraphic;
			Tutorial		= pUserData.Tutorial;
			PushEnable		= pUserData.PushEnable;
		}
	
		public void SetTo( UserData.DriveData pUserData )
		{
			pUserData.BG_SOUND		= BG_SOUND;
			pUserData.EFFECT_SOUND	= EFFECT_SOUND;
			pUserData.HelpState		= HelpState;
			pUserData.iGraphic		= iGraphic;
			pUserData.Tutorial		= Tutorial;
			pUserData.PushEnable	= PushEnable;
		}
		
		/// <summary>
		/// Booleans are stored as 1 or 0, and PlayerPrefs.Save flushes all six keys to storage
		/// right away.
		/// </summary>
		public void SaveToPrefs()
		{
			PlayerPrefs.SetFloat( "LocalData_BG_SOUND", BG_SOUND );
			PlayerPrefs.SetFloat( "LocalData_EFFECT_SOUND", EFFECT_SOUND );
			
			PlayerPrefs.SetInt( "LocalData_HelpState", (HelpState == true ? 1 : 0 ) );
			PlayerPrefs.SetInt( "LocalData_Graphic", iGraphic );
			PlayerPrefs.SetInt( "LocalData_Tutorial", (Tutorial == true ? 1 : 0 ) );
			PlayerPrefs.SetInt( "LocalData_PushEnable", (PushEnable == true ? 1 : 0 ) );
			
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Any stored value other than 0 reads as true. The fallbacks for absent keys equal the
		/// field initializers, so a device with no saved prefs gets the same settings as a new
		/// LocalData.
		/// </summary>
		public void LoadFromPrefs()
		{
			BG_SOUND		= PlayerPrefs.GetFloat( "LocalData_BG_SOUND", 1.0f );
			EFFECT_SOUND	= PlayerPrefs.GetFloat( "LocalData_EFFECT_SOUND", 1.0f );
			
			HelpState		= ( PlayerPrefs.GetInt( "LocalData_HelpState", 1 ) == 0 ? false : true );
			iGraphic		= PlayerPrefs.GetInt( "LocalData_Graphic", 2 );
			Tutorial		= ( PlayerPrefs.GetInt( "LocalData_Tutorial", 0 ) == 0 ? false : true );
			PushEnable		= ( PlayerPrefs.GetInt( "LocalData_PushEnable", 1 ) == 0 ? false : true );
		}
	}

	public SAVEPOINT eSavePoint;
	
	#region Important Data
	/// <summary>
	/// Written as the Version entry of every serialized GlobalData; it is also the value tested by
	/// the switch in ParsingGlobalDataFromWeb(byte[]).
	/// </summary>
	public long lVersion				= 2;
	#endregion	// Important Data
	
	//  [ Global ]
	private GlobalData m_rGlobalData;
	
	// [ Managed ]
	private ManagedData m_rManagedData	= new ManagedData();
	
	// [ Local ]
	private LocalData m_rLocalData		= new LocalData();
	
	// ~~~~~~~~~~~~~~~~~~~~~ public Func ~~~~~~~~~~~~~~~~~~~~~~~~
	
	public GameSaveData()
	{
	}
	
	/// <summary>
	/// SavingData runs on the live UserData object when one exists, then all three snapshots read
	/// UserData.GameData. A GlobalData is created on first use, so the call also works before any
	/// load or new-game setup.
	/// </summary>
	public void BuildSaveData()
	{
		if ( UserData.Instance )
			UserData.Instance.SavingData();

		if (m_rGlobalData == null)
			m_rGlobalData = new GlobalData();
		
		m_rManagedData.GetFrom(UserData.GameData);
		m_rGlobalData.GetFrom(UserData.GameData);
		m_rLocalData.GetFrom(UserData.GameData);
	}
	
	/// <param name="bLocalLoad">로컬로 데이터를 다시 불러옴.<c>true</c> if b local load; otherwise, <c>false</c>.</param>
	public void ApplyData( bool bLocalLoad = false )
	{
		// With bLocalLoad set, the PlayerPrefs values replace the in-memory local settings before
		// they are written out. The three SetTo calls write disjoint sets of fields, so their
		// order does not change the result; GlobalData is skipped when none has been built, parsed
		// or generated, and those record fields keep their values.
		if (bLocalLoad)
			m_rLocalData.LoadFromPrefs();

		m_rManagedData.SetTo(UserData.GameData);
		if (m_rGlobalData != null)
			m_rGlobalData.SetTo(UserData.GameData);
		m_rLocalData.SetTo(UserData.GameData);
	}

	public string GetManagedDataStream( string strNick )
	{
		// The payload has the shape {USER:{NICK}, GAME:{...}, ITEMS:{...}}, with GAME and ITEMS
		// added by AddManagedDataToJson.
		JSONObject json				= new JSONObject();
		JSONObject user				= new JSONObject();

		user.AddField("NICK", strNick);
	    json.AddField("USER", user);
		
		// 게임 데이터 파트 추가 2015.09.09.
		AddManagedDataToJson( m_rManagedData, ref json );

		// UDID and GCM are added only when the push helper holds non-empty values, so either key
		// may be absent from the payload.
		if ( !String.IsNullOrEmpty( PushNotificatorEx.Instance.strHWID ) )
			json.AddField("UDID", PushNotificatorEx.Instance.strHWID );
 		
		if ( !String.IsNullOrEmpty( PushNotificatorEx.Instance.strPushToken ) )
			json.AddField("GCM", PushNotificatorEx.Instance.strPushToken );

		// Encoding.ASCII replaces any non-ASCII character, including one in the nickname, with '?'
		// before the bytes are Base64-encoded.
		return System.Convert.ToBase64String( System.Text.Encoding.ASCII.GetBytes( json.ToString() ) );	
	}
	
	/// <summary>
	/// Field mapping: under GAME, SEASON, LEVEL, FLOOR (UserTotalDays), CLASS, MAX_LEVEL and
	/// MAX_FLOOR (UserHighDays); under ITEMS, HEART, SLATE, GIFTCON, R, B and G for the three
	/// stones, KEY for raid tickets and COIN for honor. ParsingManagedData reads the same names, so
	/// a rename has to be made in both.
	/// </summary>
	public static void AddManagedDataToJson( ManagedData pData, ref JSONObject pJson )
	{
		JSONObject game				= new JSONObject();

		game.AddField("SEASON", pData.UserSeasonCount);
	    game.AddField("LEVEL", pData.Level);
	    game.AddField("FLOOR", pData.UserTotalDays);
	    game.AddField("CLASS", pData.Class);
	    game.AddField("MAX_LEVEL", pData.BestLevel);
	    game.AddField("MAX_FLOOR", pData.UserHighDays);
					                               
		pJson.AddField("GAME", game);
		
		JSONObject items = new JSONObject();
	    items.AddField("HEART", pData.UserJewel);
	    items.AddField("SLATE", pData.UserFilm);
	    items.AddField("GIFTCON", pData.SpecialCoin);
	    items.AddField("R", pData.UserAtkStone);
	    items.AddField("B", pData.UserDefStone);
	    items.AddField("G", pData.UserHpStone);
	    items.AddField("KEY", pData.UserRaidTicket);
	    items.AddField("COIN", pData.UserHonor);
		
		pJson.AddField("ITEMS", items);
	}
	
	/// <summary>
	/// Replaces the managed snapshot only when parsing succeeds; a null result leaves the previous
	/// values in place.
	/// </summary>
	public void ParsingManagedDataFromWeb( JSONObject pJsonData )
	{
		ManagedData data = ParsingManagedData( pJsonData );
		
		if ( data != null )
		{
			m_rManagedData = data;
		}
	}
	
	/// <summary>
	/// Returns null for null input, and also for any exception while reading, after logging the
	/// message and the raw JSON. A missing GAME or ITEMS section is not an error: its fields keep
	/// the ManagedData defaults. Numbers are cast to int, which truncates toward zero, so 12.9
	/// becomes 12.
	/// </summary>
	public static ManagedData ParsingManagedData( JSONObject pJsonData )
	{
		if ( pJsonData == null )
			return null;

		ManagedData outData = null;
		
		try
		{
			outData = new ManagedData();
			
		    JSONObject gameData	= pJsonData["GAME"];
		    
		    if ( gameData )
		    {
			    outData.UserSeasonCount	= (int)gameData["SEASON"].GetNumberValue();
			    outData.Level			= (int)gameData["LEVEL"].GetNumberValue();
			    outData.UserTotalDays	= (int)gameData["FLOOR"].GetNumberValue();
			    outData.Class			= (int)gameData["CLASS"].GetNumberValue();
			    outData.BestLevel		= (int)gameData["MAX_LEVEL"].GetNumberValue();
			    outData.UserHighDays	= (int)gameData["MAX_FLOOR"].GetNumberValue();
		    }

		    JSONObject specCurrItem = pJsonData["ITEMS"];
		    
		    if ( specCurrItem )
		    {
			    outData.UserJewel		= (int)specCurrItem.GetNumberValue( "HEART" );
			    outData.UserFilm		= specCurrItem.GetStringValue( "SLATE" );
			    outData.SpecialCoin		= (int)specCurrItem.GetNumberValue( "GIFTCON" );
			    
			    outData.UserAtkStone	= (int)specCurrItem.GetNumberValue( "R" );
			    outData.UserDefStone	= (int)specCurrItem.GetNumberValue( "B" );
			    outData.UserHpStone		= (int)specCurrItem.GetNumberValue( "G" );
			    outData.UserRaidTicket	= (int)specCurrItem.GetNumberValue( "KEY" );
			    outData.UserHonor		= (int)specCurrItem.GetNumberValue( "COIN" );
		    }
		}
		catch ( Exception ex )
		{
			outData = null;
			
			Debug.Log( string.Format("Managed data parsing error - {0}.\n{1}",
			                         ex.Message, pJsonData.ToString()));
		}

		return outData;
	}

	// New Game 여부는 Global 데이터의 처리 부분.
	
	public void GenerateNewUserGlobalData()
	{
		// Discards any loaded global snapshot and builds a new-profile one; StartData needs the
		// DataReader tables loaded.
		m_rGlobalData = new GlobalData();
		m_rGlobalData.StartData();
	}
	
	/// <summary>
	/// Serializes a Hashtable holding Version (lVersion) and GlobalData with BinaryFormatter.
	/// Returns null when no global snapshot exists or when serialization throws. GetBuffer returns
	/// the stream's whole internal array, whose length is its capacity, so the bytes can run past
	/// the serialized data into unused space; the Base64 length checked by VerifyGlobalData is the
	/// length of that array.
	/// </summary>
	public byte[] GetGlobalDataBinary()
	{
		if ( m_rGlobalData == null )
			return null;
		
		IFormatter rFormatter = new BinaryFormatter();
		MemoryStream rStream = new MemoryStream();

		Hashtable rDataInfo = new Hashtable();
		rDataInfo.Add("Version", lVersion);
		rDataInfo.Add("GlobalData", m_rGlobalData);

		try
		{
			rFormatter.Serialize(rStream, rDataInfo);
			
			return rStream.GetBuffer();
		}
		catch ( Exception ex )
		{
			Debug.LogError( string.Format( @"<Color=red>Fail to gloabal data serialize!</Color>
- {0}", ex.Message ) );
		}

		return null;
	}

	/// <summary>
	/// An empty string means either no data or a failure, and ParsingGlobalDataFromWeb(string)
	/// treats it as missing data.
	/// </summary>
	public string GetGlobalDataStream()
	{
		byte[] abData = GetGlobalDataBinary();
		
		if ( abData == null )
			return string.Empty;

		try
		{
			return System.Convert.ToBase64String( abData );
		}
		catch ( Exception ex )
		{
			Debug.LogError( string.Format( @"<Color=red>Fail to convert global data to base 64 string!</Color>
- {0}", ex.Message ) );
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Empty input clears the global snapshot and returns false. Otherwise the Base64 is decoded
	/// and passed to the byte overload, and a FormatException from decoding or any exception raised
	/// during deserialization is logged here and yields false.
	/// </summary>
	public bool ParsingGlobalDataFromWeb( string strBase64 )
	{
		if ( string.IsNullOrEmpty( strBase64 ) )
		{
			m_rGlobalData	= null;
			return false;
		}
		
		try
		{
			return ParsingGlobalDataFromWeb( System.Convert.FromBase64String( strBase64 ) );
		}
		catch ( Exception ex )
		{
			Debug.LogError( string.Format( @"<Color=red>Parsing Global Data Error!</Color>
- {0}", ex.Message ) );
		}
		
		return false;
	}

	/// <summary>
	/// The formatter resolves type names through SaveDataBinder. Null input clears the snapshot; a
	/// missing Version or GlobalData key logs and returns false without changing it. Exceptions
	/// from Deserialize and from the Hashtable cast are not caught here and reach the caller.
	/// </summary>
	public bool ParsingGlobalDataFromWeb( byte[] apBytes )
	{
		if (apBytes == null)
		{
			m_rGlobalData						= null;
			return false;
		}
		
		IFormatter rFormatter					= new BinaryFormatter();
		rFormatter.Binder						= new SaveDataBinder();
		MemoryStream rStream					= new MemoryStream(apBytes);
		
		Hashtable rDataInfo						= new Hashtable();
		
		rDataInfo								= (Hashtable)rFormatter.Deserialize(rStream);

		if ( !rDataInfo.ContainsKey("Version") || !rDataInfo.ContainsKey("GlobalData") )
		{
			Debug.LogError( "Wrong global web data!!!!" );
			return false;
		}
		
		// lVer is read from the data and appears in the log messages; an entry of a type other
		// than long makes this cast throw outside the try.
		long lVer								= (long)rDataInfo["Version"];

		try
		{
			// The snapshot is replaced before the upgrade runs. If the entry is not a GlobalData,
			// 'as' yields null and the upgrade call throws, which the catch turns into false with
			// m_rGlobalData left null.
			m_rGlobalData						= rDataInfo["GlobalData"] as GlobalData;

			switch ( lVersion )
			{
			// OnLoadVersion2 calls OnLoadVersion1 first, so this case includes the version 1
			// steps; case 0 applies no upgrade, and any other value logs and returns false.
			case 2:
				m_rGlobalData.OnLoadVersion2();
				break;
			
			case 1:
				m_rGlobalData.OnLoadVersion1();
				break;
			
			case 0:
				break;
			
			default:
				Debug.LogError( string.Format( @"<Color=red>Wrong gloval data version : {0}</Color>", lVer ) );
				return false;
			}
		}
		catch (Exception e)
		{
			Debug.LogError( string.Format( @"<Color=red>{0}</Color>", e.Message ) );

			return false;
		}
		
		Debug.Log( string.Format("ParsingGlobalWebData - ver.{0}.", lVer));
		
		return true;
	}
	
	/// <summary>
	/// Wraps the local settings in a Hashtable under LocalData and returns Base64 of the stream's
	/// whole buffer, as GetGlobalDataBinary does; unlike that method, exceptions are not caught.
	/// </summary>
	public string GetLocalDataStream()
	{
		IFormatter rFormatter = new BinaryFormatter();
		MemoryStream rStream = new MemoryStream();

		Hashtable rDataInfo = new Hashtable();
		rDataInfo.Add("LocalData", m_rLocalData);

		rFormatter.Serialize(rStream, rDataInfo);
		
		return System.Convert.ToBase64String( rStream.GetBuffer() );
	}

	/// <summary>
	/// Cheap size gate followed by an optional full parse. Only the four listed Base64 lengths
	/// pass; null, empty or any other length logs the length (0 for null) and fails. With
	/// bDeepCheck set, the string is parsed into a throwaway GameSaveData, so the caller's own data
	/// is left untouched.
	/// </summary>
	public static bool VerifyGlobalData( string strBase64, bool bCheckPrevSize, bool bDeepCheck = true )
	{
		if ( String.IsNullOrEmpty( strBase64 ) 
			||	strBase64.Length != 21848 &&
				strBase64.Length != 43692 && 
				strBase64.Length != 87384 && 
				strBase64.Length != 174764)
		{
			// Base 64 Size Not Match!
			Debug.LogError( string.Format( @"<Color=red>Check global data size : {0}</Color>", strBase64 == null ? 0 : strBase64.Length ) );
			
			return false;
		}
		
		if (bDeepCheck)
		{
			GameSaveData rSaveData = new GameSaveData();

			return rSaveData.ParsingGlobalDataFromWeb(strBase64);
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Full parse with no size gate, into a throwaway GameSaveData; exceptions from deserialization
	/// propagate, as they do in the byte overload.
	/// </summary>
	public static bool VerifyGlobalData( byte[] apBytes )
	{
		GameSaveData rSaveData = new GameSaveData();
		
		return rSaveData.ParsingGlobalDataFromWeb(apBytes);
	}

	#region Local

	/// <summary>
	/// With bBuildLocalData set, the settings are first refreshed from UserData.GameData; otherwise
	/// the values already held are written as they are.
	/// </summary>
	public void SaveLocalData( bool bBuildLocalData = false )
	{
		if (bBuildLocalData)
			m_rLocalData.GetFrom(UserData.GameData);
		
		m_rLocalData.SaveToPrefs();
	}
	
	/// <summary>
	/// Missing keys take their defaults; with bApply set, the loaded settings are also pushed into
	/// UserData.GameData.
	/// </summary>
	public void LoadLocalData( bool bApply = false )
	{
		m_rLocalData.LoadFromPrefs();
		
		if (bApply)
			m_rLocalData.SetTo (UserData.GameData);
	}
	#endregion // Local
	
	#region FileSize Check

	/// <summary>
	/// Tracks the largest size seen per GUID under the PlayerPrefs key "FileSize" + GUID. A smaller
	/// size returns false and changes nothing, an equal size returns true, and a larger one is
	/// stored, saved and returns true. Example: with 100 stored, size 80 gives false with iPrevSize
	/// 100, while size 120 stores 120 and gives true. A missing key counts as 0.
	/// </summary>
	public static bool CheckPrevSize( string strGUID, int iSize, out int iPrevSize )
	{
		iPrevSize				= PlayerPrefs.GetInt( "FileSize" + strGUID, 0 );

		if (iSize < iPrevSize)
			return false;
		
		if (iSize > iPrevSize)
		{
			PlayerPrefs.SetInt("FileSize" + strGUID, iSize);
			PlayerPrefs.Save();
		}
		
		return true;
	}

	/// <summary>
	/// After this, the next CheckPrevSize call for the GUID accepts any non-negative size.
	/// </summary>
	public static void ResetPrevSize( string strGUID )
	{
		PlayerPrefs.SetInt( "FileSize" + strGUID, 0 );
		PlayerPrefs.Save();
	}
	#endregion // FileSize Check
}
