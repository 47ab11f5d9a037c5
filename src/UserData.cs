/*
 * Holds the player's whole save state in one static DriveData object and manages it through a
 * scene singleton. StartData fills every field with new-game defaults, sizing the per-item lists
 * from the DataReader tables. OnAfterUserDataLoad brings a loaded DriveData in line with the
 * current tables by padding lists, resetting unused items and merging missions. SavingData copies
 * live values from InGameScene, QuestTimeManager and GameManager back into it. Both the new-game
 * and load paths end by filling in the skill and hero lists. UserHP derives hit points from level
 * data, class, artifacts, cloaks, costume upgrades and hero factors, and the nested serializable
 * classes are the records stored inside DriveData.
 */
using System.Collections.Generic;
using UnityEngine;
using SharpBag.Math;
using System;
using Random = UnityEngine.Random;

public class UserData : MonoBehaviour {
    /// <summary>
    /// Cached scene instance. It is filled lazily by the Instance getter, not by this component's
    /// own lifecycle.
    /// </summary>
    private static UserData _Instance;

    /// <summary>
    /// The single shared save record. It is static, so every caller reads and writes the same
    /// object, and replacing it swaps the whole save state at once.
    /// </summary>
    public static DriveData GameData = new DriveData();

    /// <summary>
    /// Looks up the UserData component in the loaded scene on first use and caches it. Unity's
    /// overloaded null check also treats a destroyed component as null, so a fresh lookup follows.
    /// If no UserData exists in the scene, this returns null, and CheckHeroList relies on that to
    /// skip its hero-info pass.
    /// </summary>
    public static UserData Instance {
        get {
            if (_Instance == null)
                _Instance = FindObjectOfType(typeof (UserData)) as UserData;

            return _Instance;
        }
    }

    /// <summary>
    /// Resets GameData to a new game. DataReader must already be loaded, because the quest,
    /// treasure, pet, costume, cloak, mission, special-mission and raid lists get one entry per
    /// table row. The skill and hero lists are not cleared here. The check calls at the end only
    /// add what is missing.
    /// </summary>
    public void StartData() {
        GameData.FirstJoin = true;
        GameData.Review = 0;
        GameData.AdvertisingIndex = 0;
        GameData.Advertising = string.Empty;
        GameData.Level = 1;
        GameData.TotalLevel = 1;
        GameData.BestLevel = 1;
        GameData.Hp = "0";
        GameData.SpecialHp = "0";
        GameData.Exp = "0";
        GameData.AccumulateExp = "0";
        GameData.Class = 0;
        GameData.UserCoin = "10";
        GameData.UserAccumulateCoin = "10";
        GameData.iAutoProceedTicket = 0;
        GameData.UserSeasonCount = 1;
        GameData.rSeasonStartTime = DateTime.MinValue;
        GameData.dSeasonSpand = 0.0f;
        GameData.UserJewel = 0;
        GameData.UserFilm = "0";
        GameData.UserTotalDays = 1;
        GameData.UserNowHighDays = 1;
        GameData.UserAccumulateDays = 1;
        GameData.UserHighDays = 1;
        GameData.UserDaysIndex = 0;
        GameData.UserIndexHP = "0";
        GameData.UserSpecialHP = "0";
        GameData.bAutoUpgrade = false;
        GameData.UserWeaponIndex = 1;
        GameData.UserWeaponLevel = 0;
        GameData.bAutoWeaponUpgrade = false;
        GameData.rAutoWeaponePurchaseLimitUtcTime = DateTime.MinValue;
        GameData.FreeCoinTime = 0;
        GameData.FreeJewelTime = 0;
        GameData.FreeGifticonTime = 0;
        GameData.iFreeGainCount = 0;
        GameData.FreeSpecialCharging = 0;
        GameData.BuffMoveTime = 0;
        GameData.BuffAtkTime = 0;
        GameData.BuffCoinTime = 0;
        GameData.BuffExpTime = 0;
        GameData.rExpX2LimitUtcTime = DateTime.MinValue;
        GameData.rSlateX2LimitUtcTime = DateTime.MinValue;
        GameData.PlusMoveTime = 0;
        GameData.PlusAtkTime = 0;
        GameData.PlusCoinTime = 0;
        GameData.PlusExpTime = 0;
        GameData.PetExpTime = 0;
        GameData.UserMissionODay = 0;
        GameData.UserMissionCDay = 0;
        // A new player starts with special mode open at its maximum count, and SavingData compares
        // SpecialCount against the same maximum.
        GameData.SpecialOpen = GameManager.SPECIALMAXCOUNT;
        GameData.SpecialDistance = 0;
        GameData.SpecialCount = 0;
        GameData.SpecialCoin = 0;
        GameData.bAutoGainSpecialReward = false;
        GameData.rTowerClear = new TowerModeClearInfo();
        GameData.iTowerModeSeason = 0;
        GameData.bAutoTowerModeBegin = false;
        GameData.iTowerModeWeaponUpgrade = 0;
        GameData.iAutoSeasonDays = 0;
        GameData.iAutoSeasonMult = 1;
        GameData.bAutoSeasonRestart = false;
        GameData.bAutoQuestProceed = false;
        GameData.BG_SOUND = 1.0f;
        GameData.EFFECT_SOUND = 1.0f;
        GameData.HelpState = true;
        GameData.AttendanceIndex = 0;
        GameData.AttendanceDay = string.Empty;
        GameData.LogOutTime = DateTime.MinValue;
        GameData.LogInTime  = DateTime.MinValue;
        GameData.rPrevDate = DateTime.MinValue;
        GameData.FirstList = false;
        GameData.PetShopTime = 0;
        GameData.PetShopID = new List<int>();
        GameData.Graphic = true;
        GameData.iGraphic = 0;
        GameData.Tutorial = false;
        GameData.NG_EXP = 1.0f;
        GameData.NGState = false;
        GameData.NGIndex = 0;
        GameData.isDopple = false;
        GameData.PushEnable = true;
        //RAID MODE
        GameData.UserRaidLevel = 1;
        // One raid level per raid mode, each starting at 1. The array length follows
        // GameManager.iRaidModeNum at the time of the call.
        GameData.aUserRaidLevel = new int[GameManager.iRaidModeNum];
        for (int i = 0; i < GameManager.iRaidModeNum; i++)
        {
            GameData.aUserRaidLevel[i] = 1;
        }
        GameData.UserRaidTicket = 1; //유저 레이드 티켓
        GameData.UserRaidGauge = "0";
        GameData.UserRaidReset = GameManager.RAIDRESETPERDAY + 1; //GameManager에 총 횟수 별도
        GameData.UserAtkStone = 0;
        GameData.UserDefStone = 0;
        GameData.UserHpStone = 0;

        GameData.CouponCodeList = new List<string>();

        // Entries are matched to quest table rows by position, so quest i in the table uses
        // UsetQuestInfo[i]. SavingData walks this list by the same index.
        GameData.UsetQuestInfo = new List<UserQuest>();
        for (int i = 0; i < DataReader.Instance.QwestDataList.Count; i++)
        {
            UserQuest _Qwest = new UserQuest();
            GameData.UsetQuestInfo.Add(_Qwest);
        }

        GameData.UserTreasureInfo = new List<UserTreasure>();
        for (int i = 0; i < DataReader.Instance.ArtifactDataList.Count; i++)
        {
            UserTreasure _Treasure = new UserTreasure();
            GameData.UserTreasureInfo.Add(_Treasure);
        }
        GameData.iAutoUpgradeTreasure = 0;

        GameData.UserPetInfo = new List<UserPet>();
        for (int i = 0; i < DataReader.Instance.PetDataList.Count; i++)
        {
            UserPet _Pet = new UserPet();
            GameData.UserPetInfo.Add(_Pet);
        }
        GameData.rUserPetExtendLimitUtcTime = DateTime.MinValue;

        //user pet shortkey.
        GameData.aUserPetShortKey = new List<EquipShortKey>();
        // Each pet shortcut gets a 1-based key and a row of zeros, one per base equip slot. Zero
        // marks an empty slot, which is also what OnAfterUserDataLoad writes when it clears a pet.
        for (int i = 0; i < GameManager.iNumPetShortKey; i++)
        {
            EquipShortKey _eshorttemp = new EquipShortKey();
            _eshorttemp.iKey = i + 1;
            _eshorttemp.iNumEquip = GameManager.iNumPetEquipSlotBase;

            for (int j = 0; j < _eshorttemp.iNumEquip; j++)
            {
                _eshorttemp.aEquipID.Add(0);
            }
            GameData.aUserPetShortKey.Add(_eshorttemp);
        }

        //infinite costume part 2.
        GameData.UserCostumeInfo2 = new List<UserCostume>();
        // Six default costumes, one per type: IDs 9000 to 9005 with types 1 to 6, all in category
        // 1 and equipped. OnAfterUserDataLoad depends on this pairing when it maps a type back to
        // its default ID as 9000 + (Type - 1).
        for (int i = 0; i < 6; i++)
        {
            UserCostume _Costume = new UserCostume();

            _Costume.ID = 9000 + i;
            _Costume.Type = 1 + i;
            _Costume.Category = 1;
            _Costume.CostumeEquip = true;

            GameData.UserCostumeInfo2.Add(_Costume);
        }

        // Two empty accessory slots follow the six defaults. Each has type 6 and no item (ID 0),
        // with scExtend 1 and 2, giving a list of 8 entries.
        for (int i = 0; i < 2; i++)
        {
            UserCostume _Costume = new UserCostume();

            _Costume.ID = 0;
            _Costume.Type = 6;
            _Costume.Category = 0;
            _Costume.CostumeEquip = false;
            _Costume.scExtend = (sbyte)(i + 1);

            GameData.UserCostumeInfo2.Add(_Costume);
        }

        // The purchase list starts with its own copies of the six defaults, not the same objects
        // as UserCostumeInfo2, so changing one list does not change the other.
        GameData.UserCostumeBuyInfo = new List<UserCostume>();
        for (int i = 0; i < 6; i++)
        {
            UserCostume _Costume = new UserCostume();

            _Costume.ID = 9000 + i;
            _Costume.Type = 1 + i;
            _Costume.Category = 1;
            _Costume.CostumeEquip = true;

            GameData.UserCostumeBuyInfo.Add(_Costume);
        }

        GameData.rUserAccessaryExtendLimitUtcTime = DateTime.MinValue;
        GameData.aCostumeShortKey = new List<EquipShortKey>();
        // Costume shortcuts hold a single equip slot each. Keys are 1-based like the pet
        // shortcuts.
        for (int i = 0; i < GameManager.iNumCostumeShortKey; i++)
        {
            EquipShortKey _eshorttemp = new EquipShortKey();
            _eshorttemp.iKey = i + 1;
            _eshorttemp.iNumEquip = 1; //이거 2 되면서 UI 크기 문제 생김

            for (int j = 0; j < _eshorttemp.iNumEquip; j++)
            {
                _eshorttemp.aEquipID.Add(0);
            }
            GameData.aCostumeShortKey.Add(_eshorttemp);
        }

        // One upgrade record per costume table row, keyed by costume ID, starting at level 0.
        // Dictionary.Add throws if the table repeats an ID.
        GameData.CostumeUpgrade = new Dictionary<int, CostumeUpgradeList>();
        for(int i = 0; i < DataReader.Instance.CostumeDataList.Count; i++)
        {
            CostumeUpgradeList _CostumeUpgrade = new CostumeUpgradeList();
            _CostumeUpgrade.ID = DataReader.Instance.CostumeDataList[i].ID;
            _CostumeUpgrade.Class = DataReader.Instance.CostumeDataList[i].Class;
            _CostumeUpgrade.Level = 0;

            GameData.CostumeUpgrade.Add(_CostumeUpgrade.ID, _CostumeUpgrade);
        }


        GameData.UserCloakInfo = new List<UserCloak>();
        GameData.UserCloakBuyInfo = new List<UserCloak>();
        // The same UserCloak object is added to both lists at each index, so edits through
        // UserCloakInfo[i] are visible through UserCloakBuyInfo[i].
        for(int i = 0; i < DataReader.Instance.CloakDataList.Count; i++)
        {
            UserCloak _Cloak = new UserCloak();
            GameData.UserCloakInfo.Add(_Cloak);
            GameData.UserCloakBuyInfo.Add(_Cloak);
           
        }

        GameData.CloakUpgrade = new Dictionary<int, CloakUpgradeList>();
        for (int i = 0; i < DataReader.Instance.CloakDataList.Count; i++)
        {
            CloakUpgradeList _CloakUpgrade = new CloakUpgradeList();
            _CloakUpgrade.ID = DataReader.Instance.CloakDataList[i].ID;
            _CloakUpgrade.Category = DataReader.Instance.CloakDataList[i].Category;
            _CloakUpgrade.Level = 0;

            GameData.CloakUpgrade.Add(_CloakUpgrade.ID, _CloakUpgrade);
        }

        // Day, week and continuous mission lists copy Index and Type from their table rows and
        // start incomplete and unclaimed. CheckMissionData later matches on Index and compares
        // Type.
        GameData.UserMissionDay = new List<UserMission>();
        for(int i = 0; i < DataReader.Instance.MissionDayList.Count; i++)
        {
            UserMission _MissionDay = new UserMission();
            _MissionDay.Index = DataReader.Instance.MissionDayList[i].Index;
            _MissionDay.Type = DataReader.Instance.MissionDayList[i].Type;
            _MissionDay.Complete = false;
            _MissionDay.Receive = false;

            GameData.UserMissionDay.Add(_MissionDay);
        }

        GameData.UserMissionWeek = new List<UserMission>();
        for (int i = 0; i < DataReader.Instance.MissionWeekList.Count; i++)
        {
            UserMission _MissionWeek = new UserMission();
            _MissionWeek.Index = DataReader.Instance.MissionWeekList[i].Index;
            _MissionWeek.Type = DataReader.Instance.MissionWeekList[i].Type;
            _MissionWeek.Complete = false;
            _MissionWeek.Receive = false;

            GameData.UserMissionWeek.Add(_MissionWeek);
        }

        GameData.UserMissionContinue = new List<UserMission>();
        for (int i = 0; i < DataReader.Instance.MissionContinueList.Count; i++)
        {
            UserMission _MissionContinue = new UserMission();
            _MissionContinue.Index = DataReader.Instance.MissionContinueList[i].Index;
            _MissionContinue.Type = DataReader.Instance.MissionContinueList[i].Type;
            _MissionContinue.Complete = false;
            _MissionContinue.Receive = false;

            GameData.UserMissionContinue.Add(_MissionContinue);
        }

        GameData.UserSMissionInfo = new List<UserSpecialMission>();
        for(int i = 0; i < DataReader.Instance.SpecialMissionDataList.Count; ++i)
        {
            UserSpecialMission _SMission = new UserSpecialMission();
            // Special mission IDs are numbered from 20000 by table position. For example, the
            // third row gets 20002.
            _SMission.ID = 20000 + i;
            _SMission.isReward = false;
            GameData.UserSMissionInfo.Add(_SMission);
        }

        GameData.UserPetShopTime = 0;

        GameData.AdListInfo = new List<AdList>();
        GameData.UserCostumeSet = CostumeSet.NONE;

        GameData.UserAbility = new List<decimal>();
        // Five ability multipliers, each 1.0, since decimal(10, 0, 0, false, 1) is 10 with one
        // decimal place. UserHP reads the HitPoint slot as a multiplier on hit points.
        for(int i = 0; i < 5; i++)
            GameData.UserAbility.Add(new decimal(10, 0, 0, false, 1));

        GameData.UserPackageInfo = new List<int>();

        GameData.UserRaidInfo = new List<RaidGrade>();
        for (int i = 0; i < DataReader.Instance.RaidDataList.Count; i++)
        {
            RaidGrade _RGrade = new RaidGrade();
            _RGrade.isClear = false;
            _RGrade.RaidGauge = "0";
            GameData.UserRaidInfo.Add(_RGrade);
        }


        GameData.iKeepAttendanceCount = 0;
        GameData.iSeasonPerDay = 0;
        GameData.iSeasonPerWeek = 0;
        GameData.iSeasonOverDays = 0;
        GameData.StageClearDay = new Dictionary<TvState, int>();
        GameData.StageClearWeek = new Dictionary<TvState, int>();
        GameData.StageClearContinue = new Dictionary<TvState, int>();

        GameData.aLoginCheckWeek = new bool[7];
        GameData.LimitedPackage = new Dictionary<int, LimitedShopItem>();
        GameData.LimitedCashItem = new Dictionary<int, LimitedShopItem>();

        // These calls depend on the lists built above. CheckHeroList may call
        // GameManager.InitHeroList, and the GameManager calls run last so they see the finished
        // defaults.
        CheckPDSkillList();

        CheckHeroList();

        SetBigData();

        GameManager.DefalutStat();
        GameManager.DetermineMinSeasonDays();
    }

    /// <summary>
    /// Adds a PDSkillInfo for every PDSKILL value from EDITTECH up to, but not including, MAXSKILL
    /// that is not yet in the list. Existing entries and their progress are kept and none are
    /// removed. The loop assumes the enum values between those two bounds are consecutive.
    /// </summary>
    static void CheckPDSkillList()
    {
        if (GameData.aPDSkillInfoList == null)
        {
            GameData.aPDSkillInfoList = new List<PDSkillInfo>();
        }

        PDSkillInfo _PDSkillInfo;
        for(PDSKILL _Skill = PDSKILL.EDITTECH; _Skill < PDSKILL.MAXSKILL; _Skill++)
        {
            _PDSkillInfo = FindPDSkill(_Skill);
            if (_PDSkillInfo == null)
                GameData.aPDSkillInfoList.Add(new PDSkillInfo(_Skill));
        }

    }

    /// <summary>
    /// Linear search by skill. It returns the first matching entry, or null when the skill has no
    /// record yet.
    /// </summary>
    static public PDSkillInfo FindPDSkill(PDSKILL eSkill)
    {
        for (int i = 0; i < GameData.aPDSkillInfoList.Count; i++)
        {
            if (eSkill == GameData.aPDSkillInfoList[i].eSkill)
            {
                return GameData.aPDSkillInfoList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Makes sure the player owns at least one hero. An empty owned list gets BASICMALE, which also
    /// becomes the current hero. Extra info is added for owned heroes that lack it, but only when a
    /// UserData instance is in the scene, and the loop starts at index 1, so the first owned hero
    /// is never given an entry here. bToolMode skips GameManager.InitHeroList.
    /// </summary>
    static void CheckHeroList(bool bToolMode = false)
    {
        if (GameData.aOwnedHeroList == null)
        {
            GameData.aOwnedHeroList = new List<HERO>();
        }

        if (GameData.aOwnedHeroList.Count <= 0)
        {
            GameData.aOwnedHeroList.Add(HERO.BASICMALE);
            GameData.eCurrentHero = HERO.BASICMALE;
        }

        if (GameData.aHeroExInfoList == null)
        {
            GameData.aHeroExInfoList = new List<HeroExInfo>();
        }

        if(Instance)
        {
            for (int i = 1; i < GameData.aOwnedHeroList.Count; i++)
            {
                if (Instance.FindHeroExData(GameData.aOwnedHeroList[i]) == null)
                {
                    GameData.aHeroExInfoList.Add(new HeroExInfo(GameData.aOwnedHeroList[i]));
                }
            }
        }

        if(!bToolMode)
            GameManager.InitHeroList(true);
    }

    /// <summary>
    /// Linear search of the owned hero list; returns true on the first match.
    /// </summary>
    public bool IsOwnedHero(HERO eHero)
    {
        for (int i = 0; i < GameData.aOwnedHeroList.Count; i++)
        {
            if (eHero == GameData.aOwnedHeroList[i])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first extra-info record for the hero, or null if none exists. CheckHeroList uses
    /// the null result to decide what to add.
    /// </summary>
    public HeroExInfo FindHeroExData(HERO eHero)
    {
        for(int i = 0; i < GameData.aHeroExInfoList.Count; i++)
        {
            if(eHero == GameData.aHeroExInfoList[i].eHero)
            {
                return GameData.aHeroExInfoList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Builds hit points as levelHp × (1 + classBonus), then scales by ability, cloaks, awakening
    /// and the hero factor in turn. In special and tower scenes, level 1 data is used instead of
    /// the level argument. Example: with levelHp 1000 and classBonus 10, the base is 11000. A
    /// HitPoint ability of 1.0 with no costume upgrade keeps it at 11000, and a Lranian cloak value
    /// of 20 after GetCloakValue raises it to 13200.
    /// </summary>
    public BigDecimal UserHP(int level, bool bApplyModeBonus)
    {
        LevelData _LevelData = null;
        float _fClassHp = 0;

        if ((GameManager.TVSCENE == TvState.SpecialTv) || (GameManager.TVSCENE == TvState.TowerTv))
        {
            _LevelData = DataReader.Instance.LevelDataDic[1]; //삼 가닥의 검 타이쿤 제작자의 고려에 따라 버프 딜리트.

            ClassData _ClassData = DataReader.Instance.ClassDataDic[GameData.Class];

            // With the Krishna artifact bought, the class bonus becomes (stat − 1) × class Hp,
            // using 1 if class Hp is not positive. For example, stat 1.5 with class Hp 20 gives
            // 0.5 × 100 × 0.2 = 10. Without the artifact, the raw class Hp is used.
            if (GameData.UserTreasureInfo[(int)Artifact.Krishna].TreasureBuy)
                _fClassHp = (float)(GameManager.UserStat[(int)Artifact.Krishna] - (decimal)1) * 100 * ((_ClassData.Hp > 0 ? _ClassData.Hp : 1)/ 100.0f);
            else
                _fClassHp = _ClassData.Hp;

        }
        else
        {
            _LevelData = DataReader.Instance.LevelDataDic[level];

            ClassData _ClassData = DataReader.Instance.ClassDataDic[GameData.Class];

            if (GameData.UserTreasureInfo[(int)Artifact.Krishna].TreasureBuy)
                _fClassHp = (float)(GameManager.UserStat[(int)Artifact.Krishna] - (decimal)1) * 100 * ((_ClassData.Hp > 0 ? _ClassData.Hp : 1) / 100.0f);
            else
                _fClassHp = _ClassData.Hp;
        }

        float _fTemp = _fClassHp;

        // The Nguyen artifact multiplies only the class bonus, not the level base. An equipped
        // Spirit cloak with a positive value adds to that multiplier. With no bonus (fTemp 0),
        // this step has no effect.
        if (GameData.UserTreasureInfo[(int)Artifact.Nguyen].TreasureBuy)
        {
            UserCloak _Cloak = GameManager.lpCurrentHero.aCloakEquipInfo[(int)CloakCategory.Spirit];
            if (_Cloak.CloakEquip)
            {
                if (_Cloak.Value > 0)
                {
                    decimal temp1 = _Cloak.Value;
                    decimal max = GameManager.GetCloakValue(temp1, "7");

                    decimal temp2 = GameManager.UserStat[(int)Artifact.Nguyen] - (decimal)1;
                    // new decimal(1, 0, 0, false, 2) is 0.01. The cloak value, after
                    // GetCloakValue, therefore adds (stat - 1) * value percent on top of the
                    // Nguyen stat.
                    decimal _TempFinal = temp2 * max * new decimal(1, 0, 0, false, 2);

                    _fTemp *= (float)GameManager.UserStat[(int)Artifact.Nguyen] + (float)_TempFinal;
                }
                else
                {
                    _fTemp *= (float)GameManager.UserStat[(int)Artifact.Nguyen];
                }
            }
            else
            {
                _fTemp *= (float)GameManager.UserStat[(int)Artifact.Nguyen];
            }
        }


        BigDecimal _LevelHp = BigDecimal.ParseExponent(_LevelData.HP);
        // HpBonus is the level Hp scaled by the class bonus, so the sum is levelHp × (1 + fTemp).
        // A class bonus of 0 leaves plain level Hp.
        BigDecimal HpBonus = _LevelHp * new BigDecimal(_fTemp);

        BigDecimal _FinalRes =  _LevelHp + HpBonus;

        // Multiplies by the HitPoint ability plus the right-glove costume upgrade value as a
        // percentage. For example, ability 1.0 and upgrade 5 give a factor of 1.05.
        BigDecimal AbilityBonus = _FinalRes * (BigDecimal)(GameData.UserAbility[(int)UserAbility.HitPoint] + (decimal)GameManager.CostumeUpgradeValue(GameManager.lpCurrentHero.aCostumeEquipInfo[(int)CostumeParts.RIGHTGLOVE].ID, ABILITYTYPE.HITPOINT, GameData.eCurrentHero) * new decimal(1, 0, 0, false, 2));

      
        
        UserCloak c = GameManager.lpCurrentHero.aCloakEquipInfo[(int)CloakCategory.Lranian];
        // Each equipped cloak with a positive value adds its GetCloakValue result as a percentage
        // of the running total. The Lranian and SpectacularSword bonuses compound, so two 10%
        // bonuses give 1.1 × 1.1 = 1.21.
        if (c.CloakEquip && c.Value > 0)
        {
            decimal temp1 = c.Value;
            decimal temp = GameManager.GetCloakValue(temp1, "2");
            BigDecimal LranianBonus = AbilityBonus * (BigDecimal)temp * (BigDecimal)new decimal(1, 0, 0, false, 2);

            AbilityBonus = AbilityBonus + LranianBonus;
        }

        UserCloak d = GameManager.lpCurrentHero.aCloakEquipInfo[(int)CloakCategory.SpectacularSword];
        if (d.CloakEquip && d.Value > 0)
        {
            decimal temp1 = d.Value;
            decimal tempvalue = GameManager.GetCloakValue(temp1, "10");
            BigDecimal SpecBonus = AbilityBonus * (BigDecimal)tempvalue * (BigDecimal)new decimal(1, 0, 0, false, 2);

            AbilityBonus = AbilityBonus + SpecBonus;
        }

        // The awakening skill stat is treated as a percentage, so 30 multiplies by 1.3. The hero's
        // own HITPOINT factor is applied last.
        AbilityBonus *= new BigDecimal(1 + PDSkillHelper.StatValue(PDSKILL.AWAKEN, 0, GameManager.lpCurrentHero.eHero, 0) * 0.01f);

        AbilityBonus *= new BigDecimal(GameManager.lpCurrentHero.StatFactor(HEROABILITY.HITPOINT));

        return AbilityBonus;

    }

    public void SetBigData()
    {

    }

    /// <summary>
    /// Copies live game state into GameData ahead of a save. It does nothing when no InGameScene
    /// exists, so calling it outside gameplay leaves GameData as it is.
    /// </summary>
    public void SavingData() {
        if (InGameScene.Instance == null) {
            return;
        }
        GameData.UserTotalDays = InGameScene.Instance.TotalDays;
        GameData.UserDaysIndex = InGameScene.Instance.EnemyIndex;
        // An enemy index of 5 or more moves on to the next day. For example, day 12 at index 5 is
        // stored as day 13, index 0.
        if(GameData.UserDaysIndex >= 5) {
            GameData.UserDaysIndex = 0;
            GameData.UserTotalDays++;
        }

        GameData.UserCoin = InGameScene.Instance.UserCoin.ToString();
        BigDecimal sumCoin = BigDecimal.ParseExponent(GameData.UserAccumulateCoin);
        sumCoin += InGameScene.Instance.UserCoin;
        GameData.UserAccumulateCoin = sumCoin.ToString();
        GameData.UserFilm = InGameScene.Instance.UserFilm.ToString();

        // Only the current scene's enemy Hp is stored. The main scene writes UserIndexHP, the
        // special scene writes UserSpecialHP, and other scenes write neither.
        if(GameManager.TVSCENE == TvState.MainTv) {
            GameData.UserIndexHP = InGameScene.Instance.EnemyHp.ToString();
        }
        else if(GameManager.TVSCENE == TvState.SpecialTv) {
            GameData.UserSpecialHP = InGameScene.Instance.SpecialEnemyHp.ToString();
        }

        // Quest timers are copied only when the timer count matches the quest list, since both are
        // indexed by position. A cooldown equal to its full term is stored as 0, and negative
        // values are clamped to 0.
        if (GameData.UsetQuestInfo.Count == QuestTimeManager.Instance.iTimerCount)
        {
            for (int i = 0; i < GameData.UsetQuestInfo.Count; i++)
            {
                if (QuestTimeManager.Instance.CoolTime(i) == QuestTimeManager.Instance.CoolTerm(i))
                {
                    GameData.UsetQuestInfo[i].QuestTime = 0;
                }
                else
                {
                    GameData.UsetQuestInfo[i].QuestTime = QuestTimeManager.Instance.CoolTime(i);

                    if (GameData.UsetQuestInfo[i].QuestTime < 0)
                        GameData.UsetQuestInfo[i].QuestTime = 0;
                }
            }
        }

        GameData.iAutoUpgradeTreasure = GameManager.iAutoUpgradeTreasureSaveValue;

        GameData.PlusMoveTime = GameManager.PLUSMOVETIME;
        GameData.PlusAtkTime = GameManager.PLUSATTACKTIME;
        GameData.PlusCoinTime = GameManager.PLUSGOLDTIME;
        GameData.PlusExpTime = GameManager.PLUSEXPTIME;
        GameData.PetExpTime = GameManager.PETEXPTIME;

        // The special charging timer is saved only while the special count is below or otherwise
        // differs from its maximum. At the maximum, the stored value stays unchanged.
        if (GameData.SpecialCount != GameManager.SPECIALMAXCOUNT)
            GameData.FreeSpecialCharging = GameUIScene.Instance.iSpecialChargingTimeValue;

        // Logout time is stored as local time, while the previous mission check date is converted
        // to UTC.
        GameData.LogOutTime = DateTime.Now;
        GameData.rPrevDate = MissionManager.rPrevCheckDate.ToUniversalTime();

    }

    /// <summary>
    /// Brings a deserialized GameData in line with the current tables. It pads lists that are
    /// shorter than their tables, clears pets and costumes whose table data is marked unused, and
    /// merges mission lists. It finishes with the same skill and hero checks as StartData.
    /// bToolMode is passed through to skip hero list setup.
    /// </summary>
    public static void OnAfterUserDataLoad(bool bToolMode = false)
    {
        GameManager.DetermineMinSeasonDays();

        // The NG experience multiplier is capped at 25. Lower values are kept as they are.
        if (GameData.NG_EXP > 25f)
        {
            GameData.NG_EXP = 25f;   
        }

        // A missing or non-positive season-over count is rebuilt as one less than the season
        // count, so season 4 gives 3.
        if(GameData.iSeasonOverDays <= 0)
        {
            GameData.iSeasonOverDays = GameData.UserSeasonCount - 1;
        }

        if (GameData.UserTreasureInfo == null)
        {
            GameData.UserTreasureInfo = new List<UserTreasure>();
        }

        // Appends empty treasure records until the list matches the artifact table. Existing
        // records keep their positions, which UserHP indexes by the Artifact enum.
        for (int i = GameData.UserTreasureInfo.Count; i < DataReader.Instance.ArtifactDataList.Count; i++)
        {
            GameData.UserTreasureInfo.Add(new UserTreasure());
        }

        //configure pet status when save file version is lowered. (8.8.7_162_0 -> 8.8.7_126_1, for beta)
        for (int i = 0; i < GameData.UserPetInfo.Count; i++)
        {
            // A pet whose table data is marked unused is unequipped. Its level and purchase state
            // are kept.
            if(!DataReader.Instance.GetPetData(i,1).bUse)
            {
                GameData.UserPetInfo[i].PetEquip = false;
            }
            
        }

        //user pet shortkey for pets.
        if (GameData.aUserPetShortKey == null)
        {
            GameData.aUserPetShortKey = new List<EquipShortKey>();
            for (int i = 0; i < GameManager.iNumPetShortKey; i++)
            {
                EquipShortKey _eshorttemp = new EquipShortKey();
                _eshorttemp.iKey = i + 1;
                // A rebuilt pet shortcut list uses the total slot count, while StartData uses the
                // base count. The padding loop below brings any shorter list up to the total
                // either way.
                _eshorttemp.iNumEquip = GameManager.iTotalPetEquipSlot;

                for (int j = 0; j < _eshorttemp.iNumEquip; j++)
                {
                    _eshorttemp.aEquipID.Add(0);
                }
                GameData.aUserPetShortKey.Add(_eshorttemp);
            }
        }

        //counting pets basic and extended (based on user purchase count)
        for (int i = 0; i < GameManager.iNumPetShortKey; i++)
        {
            // Indexes the first iNumPetShortKey entries directly, so the loaded list must have at
            // least that many shortcuts.
            EquipShortKey _short = GameData.aUserPetShortKey[i];

            if(_short.aEquipID.Count < GameManager.iTotalPetEquipSlot)
            {
                _short.iNumEquip = GameManager.iTotalPetEquipSlot;

                for(int j = _short.aEquipID.Count; j < _short.iNumEquip; j++)
                {
                    _short.aEquipID.Add(0);
                }
            }

            //remove pet if not exist this version.
            for (int j = 0; j < _short.aEquipID.Count; j++)
            {
                // Slots pointing at a pet that can no longer be used are cleared to the empty
                // value 0.
                if ((_short.aEquipID[j] > 0) && (!DataReader.Instance.PetCanUse(_short.aEquipID[j])))
                {
                    _short.aEquipID[j] = 0;
                }
            }

            
        }

        //user costume part 2 version added. lets add new bunch of costumes to final list.
        if(GameData.UserCostumeInfo2.Count == 6)
        {
            //add accessory extended slots.
            for (int i = 0; i < GameManager.iNumAccessorySlotExtend; i++)
            {
                UserCostume _Costume = new UserCostume();

                _Costume.ID = 0;
                _Costume.Type = 6;
                _Costume.Category = 0;
                _Costume.CostumeEquip = false;
                _Costume.scExtend = (sbyte)(i + 1);

                GameData.UserCostumeInfo2.Add(_Costume);
            }
        }

        //mark 'not use' item to 'false'
        for (int i = 0; i < GameData.UserCostumeInfo2.Count; i++)
        {
            UserCostume _costume = GameData.UserCostumeInfo2[i];

            CostumePartData _costumepartdata;
            // Costume IDs missing from the table are left untouched. Only IDs found and marked
            // unused are replaced.
            if (DataReader.Instance.CostumeDataDic.TryGetValue(_costume.ID, out _costumepartdata))
            {
                //var exsists.
                if (_costumepartdata.bUse == false)
                {
                    int _id_before = _costume.ID;

                    // An unused item in an accessory slot empties the slot. Any other unused item
                    // falls back to its type's default, 9000 + (Type − 1), so type 3 becomes 9002.
                    if (_costume.scExtend > 0)
                    {
                        //insert as empty slot for accessory.
                        _costume.ID = 0;
                        _costume.Category = 0;
                        _costume.CostumeEquip = false;
                    }
                    else
                    {
                        _costume.ID = 9000 + (_costume.Type - 1);
                        _costume.Category = 1;
                    }


                    // Keeps the purchase list in step with the swap. The entry with the
                    // replacement ID is marked equipped with the slot's extend index, and the
                    // entry with the removed ID is unequipped with scExtend 0.
                    for (int j = 0; j < GameData.UserCostumeBuyInfo.Count; j++)
                    {
                        UserCostume _costumepurchase = GameData.UserCostumeBuyInfo[j];

                        if (_costumepurchase.ID == _costume.ID)
                        {
                            _costumepurchase.CostumeEquip = true;
                            _costumepurchase.scExtend = _costume.scExtend;
                        }

                        if (_costumepurchase.ID == _id_before)
                        {
                            _costumepurchase.CostumeEquip = false;
                            _costumepurchase.scExtend = 0;
                        }
                    }

                }
            }
        }

        //user costume shortkey.
        if (GameData.aCostumeShortKey == null)
        {
            GameData.aCostumeShortKey = new List<EquipShortKey>();
            for (int i = 0; i < GameManager.iNumCostumeShortKey; i++)
            {
                EquipShortKey _eshorttemp = new EquipShortKey();
                _eshorttemp.iKey = i + 1;
                // Rebuilt costume shortcuts use one slot each, the same as StartData.
                _eshorttemp.iNumEquip = 1;

                for (int j = 0; j < _eshorttemp.iNumEquip; j++)
                {
                    _eshorttemp.aEquipID.Add(0);
                }
                GameData.aCostumeShortKey.Add(_eshorttemp);
            }
        }

        if(GameData.UserCloakInfo == null)
        {
            GameData.UserCloakInfo = new List<UserCloak>();
        }

        if (GameData.UserCloakInfo.Count < DataReader.Instance.CloakDataList.Count)
        {

            for(int i = GameData.UserCloakInfo.Count; i < DataReader.Instance.CloakDataList.Count; i++)
            {
                UserCloak _Cloak = new UserCloak();
                GameData.UserCloakInfo.Add(_Cloak);
            }

        }

        if (GameData.UserCloakBuyInfo == null)
        {
            GameData.UserCloakBuyInfo = new List<UserCloak>();
        }

        if (GameData.UserCloakBuyInfo.Count < DataReader.Instance.CloakDataList.Count)
        {

            for (int i = GameData.UserCloakBuyInfo.Count; i < DataReader.Instance.CloakDataList.Count; i++)
            {
                UserCloak _Cloak = new UserCloak();
                // New buy-info entries reuse the UserCloakInfo objects at the same index, keeping
                // the shared-object pairing that StartData sets up.
                GameData.UserCloakBuyInfo.Add(GameData.UserCloakInfo[i]);
            }

        }

        if(GameData.CloakUpgrade == null)
        {
            GameData.CloakUpgrade = new Dictionary<int,CloakUpgradeList>();
        }

        // Adds upgrade records for table rows from the current count onward. This assumes the
        // existing entries cover the first rows of the cloak table.
        if(GameData.CloakUpgrade.Count < DataReader.Instance.CloakDataList.Count)
        {
            for(int i = GameData.CloakUpgrade.Count; i < DataReader.Instance.CloakDataList.Count; i++)
            {
                CloakUpgradeList _CloakUpgrade = new CloakUpgradeList();
                _CloakUpgrade.ID = DataReader.Instance.CloakDataList[i].ID;
                _CloakUpgrade.Category = DataReader.Instance.CloakDataList[i].Category;
                _CloakUpgrade.Level = 0;

                GameData.CloakUpgrade.Add(_CloakUpgrade.ID, _CloakUpgrade);
            }
        }

        if(GameData.rTowerClear == null)
            GameData.rTowerClear = new TowerModeClearInfo();
      
        // A stored tower season older than the game's current season clears tower progress and
        // records the new season number.
        if(GameData.iTowerModeSeason < GameManager.iTowerModeSeason)
        {
            GameData.rTowerClear = new TowerModeClearInfo();
            GameData.iTowerModeSeason = GameManager.iTowerModeSeason;
        }

        if(GameData.UserMissionDay == null)
        {
            GameData.UserMissionDay = new List<UserMission>();
        }
        CheckMissionData(GameData.UserMissionDay, DataReader.Instance.MissionDayList);

        if (GameData.UserMissionWeek == null)
        {
            GameData.UserMissionWeek = new List<UserMission>();
        }
        CheckMissionData(GameData.UserMissionWeek, DataReader.Instance.MissionWeekList);

        if (GameData.UserMissionContinue == null)
        {
            GameData.UserMissionContinue = new List<UserMission>();
        }
        CheckMissionData(GameData.UserMissionContinue, DataReader.Instance.MissionContinueList);


        CheckPDSkillList();

        CheckHeroList(bToolMode);
    }

    /// <summary>
    /// Merges one mission list with its table by Index. A matching entry whose Type changed is
    /// reset to incomplete and unclaimed, and a table row with no match is appended. User entries
    /// with no table row are kept, and duplicate Index values match only their first occurrence.
    /// </summary>
    static void CheckMissionData(List<UserMission> pUserData, List<MissionData> pTableData)
    {
        UserMission _UserMission;
        MissionData _TableData;
        for(int i =0; i < pTableData.Count; i++)
        {
            _TableData = pTableData[i];

            int j;
            for(j=0; j < pUserData.Count; j++)
            {
                _UserMission = pUserData[j];

                if (_UserMission.Index == _TableData.Index)
                {
                    if (_UserMission.Type != _TableData.Type)
                    {
                        _UserMission.Type = _TableData.Type;
                        _UserMission.Complete = false;
                        _UserMission.Receive = false;
                    }
                    break;
                }
            }

            // j reaching the end of the list means the inner loop found no matching Index.
            if (j == pUserData.Count)
            {
                _UserMission = new UserMission();
                _UserMission.Index = _TableData.Index;
                _UserMission.Type = _TableData.Type;
                _UserMission.Complete = false;
                _UserMission.Receive = false;
                pUserData.Add(_UserMission);
            }
        }
    }

    [Serializable]
    public class DriveData {

        public bool FirstJoin = true;

        public int Review = 0;

        public int AdvertisingIndex = 0;

        public string Advertising = string.Empty;

        public int Level = 1;

        public int TotalLevel = 1;        

        public int BestLevel = 1;
       
        /// <summary>
        /// Hp, Exp, coin, film and raid gauge values are kept as strings. SavingData writes them
        /// with ToString, and coin totals are read back with BigDecimal.ParseExponent, so they can
        /// hold values larger than the built-in numeric types.
        /// </summary>
        public string Hp = "0";
        
        public string SpecialHp = "0";
        
        public string Exp = "0";

        public string AccumulateExp = "0";
        
        public int Class = 0;

        public string UserCoin = string.Empty;

        public string UserAccumulateCoin = string.Empty;
        
        /// <summary>
        /// Alias for SpecialCoin; reading or writing it reads or writes that field.
        /// </summary>
        public int Gifticon
        {
            get { return this.SpecialCoin; }
            set
            {
                this.SpecialCoin = value;
            }
        }

        public int iAutoProceedTicket = 0;

        public string UserFilm = string.Empty;
        
        public int UserSeasonCount = 1;

        public int iKeepAttendanceCount = 0;

        public int iSeasonPerDay = 0;
        public int iSeasonPerWeek = 0;

        public int iSeasonOverDays = 0;

        public int iSeasonSkillJumpDays = 0;

        public DateTime rSeasonStartTime = DateTime.MinValue;

        public double dSeasonSpand = 0;

        public int UserJewel = 0;

        public int UserHonor = 0;

        public int UserTotalDays = 1;

        public int UserNowHighDays = 1;

        public int UserAccumulateDays = 1;

        public int UserHighDays = 1;

        public int UserDaysIndex = 0;

        public string UserIndexHP = string.Empty;

        public string UserSpecialHP = string.Empty;

        public bool bAutoUpgrade = false;

        public int UserWeaponIndex = 1;

        public int UserWeaponLevel = 0;

        public bool bAutoWeaponUpgrade = false;

        public DateTime rAutoWeaponePurchaseLimitUtcTime = DateTime.MinValue;

        public float FreeCoinTime = 0;

        public float FreeJewelTime = 0;

        public float FreeGifticonTime = 0;

        public int iFreeGainCount = 0;

        public int FreeSpecialCharging = 0;

        public int BuffMoveTime = 0;

        public int BuffAtkTime = 0;

        public int BuffCoinTime = 0;

        public int BuffExpTime = 0;

        public DateTime rExpX2LimitUtcTime = DateTime.MinValue;

        public DateTime rSlateX2LimitUtcTime = DateTime.MinValue;

        public int PlusMoveTime = 0;

        public int PlusAtkTime = 0;

        public int PlusCoinTime = 0;

        public int PlusExpTime = 0;

        public int PetExpTime = 0;

        public int UserMissionODay = 0;

        public int UserMissionCDay = 0;

        public int SpecialOpen = 0;

        public int SpecialDistance = 0;

        public int SpecialCount = 0;

        public int SpecialCoin = 0;

        public bool bAutoGainSpecialReward = false;

        public string UserRaidGauge = "0";

        /// <summary>
        /// Starts one above the per-day raid reset constant, the same value StartData assigns.
        /// </summary>
        public int UserRaidReset = GameManager.RAIDRESETPERDAY + 1;

        public TowerModeClearInfo rTowerClear = new TowerModeClearInfo();

        public int iTowerModeSeason = 0;

        public bool bAutoTowerModeBegin = false;

        public int iTowerModeWeaponUpgrade = 0;

        public int iAutoSeasonDays = 0;

        public int iAutoSeasonMult = 1;

        public bool bAutoSeasonRestart = false;

        public bool bAutoQuestProceed = false;

        public float BG_SOUND = 1.0f;

        public float EFFECT_SOUND = 1.0f;

        public bool HelpState = true;

        public int AttendanceIndex = 0;

        public string AttendanceDay = string.Empty;

        public DateTime LogOutTime = DateTime.MinValue;

        public DateTime LogInTime = DateTime.MinValue;

        public DateTime rPrevDate = DateTime.MinValue;

        public bool FirstList = false;

        public int PetShopTime = 0;

        public bool isDopple = false;

        public List<int> PetShopID = new List<int>();

        public bool Graphic = true;

        public int iGraphic = 2;

        public bool Tutorial = false;

        public float NG_EXP = 1.0f;

        public bool NGState = false;

        public int NGIndex = 0;

        public bool PushEnable = true;

        public List<string> CouponCodeList = new List<string>();

        public List<UserQuest> UsetQuestInfo = new List<UserQuest>();

        public List<UserTreasure> UserTreasureInfo = new List<UserTreasure>();

        public int iAutoUpgradeTreasure = 0;

        //레이드 모드
        public int UserRaidLevel = 1;
        /// <summary>
        /// Sized from GameManager.iRaidModeNum when the record is constructed. StartData replaces
        /// it with an array of the same length filled with 1.
        /// </summary>
        public int[] aUserRaidLevel = new int[GameManager.iRaidModeNum];
        public int UserRaidTicket = 1; //유저 레이드 티켓
        public int UserAtkStone = 0;
        public int UserDefStone = 0;
        public int UserHpStone = 0;

        //펫 시스템
        public List<UserPet> UserPetInfo = new List<UserPet>();

        public List<EquipShortKey> aUserPetShortKey = new List<EquipShortKey>();

        public DateTime rUserPetExtendLimitUtcTime = DateTime.MinValue;

        //무한 코스튬
        public List<UserCostume> UserCostumeInfo = new List<UserCostume>();
        /// <summary>
        /// Default costumes first, then accessory slots. OnAfterUserDataLoad checks for a count of
        /// exactly six to detect a list without accessory slots.
        /// </summary>
        public List<UserCostume> UserCostumeInfo2 = new List<UserCostume>();
        public List<UserCostume> UserCostumeBuyInfo = new List<UserCostume>();
        public List<CostumeSetBonus> aCostumeSetBonus = new List<CostumeSetBonus>();
        public List<EquipShortKey> aCostumeShortKey = new List<EquipShortKey>();
        public DateTime rUserAccessaryExtendLimitUtcTime = DateTime.MinValue;
        public Dictionary<int, CostumeUpgradeList> CostumeUpgrade = new Dictionary<int, CostumeUpgradeList>();

        //클럭메이커
        public List<UserCloak> UserCloakInfo = new List<UserCloak>(); //use

        /// <summary>
        /// In lists built by StartData or padded on load, the entries are the same objects as in
        /// UserCloakInfo at matching indexes.
        /// </summary>
        public List<UserCloak> UserCloakBuyInfo = new List<UserCloak>();

        public Dictionary<int, CloakUpgradeList> CloakUpgrade = new Dictionary<int, CloakUpgradeList>(); //use

        //특수임무
        public List<UserSpecialMission> UserSMissionInfo = new List<UserSpecialMission>(); 

        //미션
        public List<UserMission> UserMissionDay = new List<UserMission>();
        public List<UserMission> UserMissionWeek = new List<UserMission>();
        public List<UserMission> UserMissionContinue = new List<UserMission>();

        public Dictionary<TvState, int> StageTryDay = new Dictionary<TvState, int>();
        public Dictionary<TvState, int> StageTryWeek = new Dictionary<TvState, int>();
        public Dictionary<TvState, int> StageTryContinue = new Dictionary<TvState, int>();

        public Dictionary<TvState, int> StageClearDay = new Dictionary<TvState, int>();
        public Dictionary<TvState, int> StageClearWeek = new Dictionary<TvState, int>();
        public Dictionary<TvState, int> StageClearContinue = new Dictionary<TvState, int>();

        public bool[] aLoginCheckWeek = new bool[7];

        //mshop get time
        public int UserPetShopTime = 0;

        public List<AdList> AdListInfo = new List<AdList>();

        public CostumeSet UserCostumeSet = CostumeSet.NONE; //use

        /// <summary>
        /// Ability multipliers indexed by the UserAbility enum. StartData fills five entries of
        /// 1.0.
        /// </summary>
        public List<decimal> UserAbility = new List<decimal>();

        public Dictionary<int, LimitedShopItem> LimitedPackage = new Dictionary<int, LimitedShopItem>();
        public Dictionary<int, LimitedShopItem> LimitedCashItem = new Dictionary<int, LimitedShopItem>();

        public List<int> UserPackageInfo = new List<int>();

        public List<RaidGrade> UserRaidInfo = new List<RaidGrade>();

        public List<PDSkillInfo> aPDSkillInfoList = new List<PDSkillInfo>();

        /// <summary>
        /// OnAfterUserDataLoad and StartData keep this list non-empty through CheckHeroList, so a
        /// hero is always present after either path.
        /// </summary>
        public List<HERO> aOwnedHeroList = new List<HERO>(); //use!

        public List<HeroExInfo> aHeroExInfoList = new List<HeroExInfo>();

        public HERO eCurrentHero = HERO.BASICMALE;
    }

    [Serializable]
    public class UserQuest {
        /// <summary>
        /// Remaining cooldown saved by SavingData. Zero means no cooldown is pending.
        /// </summary>
        public float QuestTime;

        public int QuestLevel;

        public bool QuestAble;

        public bool QuestBuy;
    }

    [Serializable]
    public class UserTreasure {
        public int TreasureLevel;

        public bool TreasureBuy;

        public bool TreasureMax;
    }

    [Serializable]
    public class UserPet {
        public int PetLevel;

        public string PetName;

        public bool PetBuy;

        public bool PetMax;

        public bool PetEquip;

        public sbyte scExtend;
    }

    [Serializable]
    public class UserCostume {
        public int ID;
        
        public int Type;

        public int Category;

        public bool CostumeEquip;

        //20181017 to plan 2. if 0 not extended, if extended index+1 (sbyte only for, sudden someone back to great hero server version)
        public sbyte scExtend;
    }

    [Serializable]
    public class UserCloak {
        public int ID;

        public int Type;

        public int Category;

        public bool CloakBuy;

        public bool CloakEquip;

        /// <summary>
        /// Raw cloak value passed to GameManager.GetCloakValue by UserHP. Zero or less disables
        /// that cloak's bonus.
        /// </summary>
        public int Value;
    }

    [Serializable]
    public class CloakUpgradeList {

        public int ID;

        public int Category;

        public int Level;
    }

    [Serializable]
    public class UserSpecialMission {
        public int ID;

        public bool isReward;
    }

    [Serializable]
    public class AdList {
        public int ID;
    }

    [Serializable]
    public class LimitedShopItem {
        public int iID = 0;

        public DateTime rLastBuyTime = new DateTime();

        public int iCount = 0;

        /// <summary>
        /// Records how often a limited shop item was bought and when it was last bought. The count
        /// defaults to 0.
        /// </summary>
        public LimitedShopItem(int iIDParam, DateTime pLastBuyTime, int iCountParam = 0)
        {
            iID = iIDParam;
            rLastBuyTime = pLastBuyTime;
            iCount = iCountParam;
        }
    }

    [Serializable]
    public class CostumeUpgradeList {
        public int ID;

        public int Class;

        public int Level;
    }

    [Serializable]
    public class CostumeSetBonus {

        public int iCategory = 0;

        public sbyte sbStatus = 0;

        public DateTime rPurchaseUtcTime = new DateTime();

        /// <summary>
        /// Starts with DateTime.MinValue as the purchase time. The other constructor takes the time
        /// from the caller and only reads it, even though it is passed by reference.
        /// </summary>
        public CostumeSetBonus(int iCategoryParam, sbyte sbStatusParam = 0)
        {
            iCategory = iCategoryParam;
            sbStatus = sbStatusParam;
            rPurchaseUtcTime = DateTime.MinValue;
        }

        public CostumeSetBonus(int iCategoryParam, sbyte sbStatusParam, ref DateTime rTime)
        {
            iCategory = iCategoryParam;
            sbStatus = sbStatusParam;
            rPurchaseUtcTime = rTime;
        }
    }

    [Serializable]
    public class UserMission {
        public int Index;

        public int Type;

        public bool Complete;

        public bool Receive;
    }

    [Serializable]
    public class RaidGrade {
        public bool isClear;

        public string RaidGauge = "0";
    }

    [Serializable]
    public class EquipShortKey {
        public int iKey = 0;

        public int iNumEquip = 0;

        public List<int> aEquipID = new List<int>();

        /// <summary>
        /// Copies key and slot count, and creates a new list for the equip IDs so the copy and the
        /// source do not share one list.
        /// </summary>
        public void CloneFrom(EquipShortKey pTarget)
        {
            iKey = pTarget.iKey;

            iNumEquip = pTarget.iNumEquip;

            aEquipID = new List<int>(pTarget.aEquipID);            
        }

        /// <summary>
        /// True when every slot equals the given empty value, and also true when there are no
        /// slots. With 0 as the empty value, a shortcut holding only zeros counts as empty.
        /// </summary>
        public bool IsEmpty(int iEmptyValue)
        {
            for(int i = 0; i < aEquipID.Count; i++)
            {
                if (aEquipID[i] != iEmptyValue)
                    return false;
            }

            return true;
        }


    }
}
