/*
 * Serializable default loadout for a HeroEx. Initialize sets the hero kind and appends starting
 * costume entries, purchase entries, shortcut keys, and zero-level upgrade records built from
 * DataReader's costume and cloak tables. The field initializers already create every list and
 * dictionary, so the null checks never fire from the constructors. A second Initialize call
 * appends a second copy of each list, and any repeated dictionary key throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HeroExInfo
{
    public HeroExInfo()
    {
        Initialize(HERO.BASICMALE);
    }

    public HeroExInfo(HERO eHeroParam)
    {
        Initialize(eHeroParam);
    }

    public void Initialize(HERO eHeroParam)
    {
        eHero = eHeroParam;

        if (aUserCostumeEquipInfo == null)
            aUserCostumeEquipInfo = new List<UserData.UserCostume>();
        UserData.UserCostume data;
        // Five equipped entries with Type 1 to 5 and the same ID and Category. Together with the
        // three Type 6 entries below, the list grows by eight.
        for (int i = 0; i < 5; ++i)
        {            
            data = new UserData.UserCostume();
            data.ID = 40000;
            data.Type = 1 + i;
            data.Category = 1001;
            data.CostumeEquip = true; 
            aUserCostumeEquipInfo.Add(data);
        }
        data = new UserData.UserCostume();
        data.ID = 9005;
        data.Type = 6;
        data.Category = 0;
        data.CostumeEquip = false;
        data.scExtend = 0;
        aUserCostumeEquipInfo.Add(data);

        // Two more Type 6 entries with ID 0 and scExtend 1 and 2, following the scExtend 0 entry
        // above.
        for (int i = 0; i < 2; ++i)
        {
            data = new UserData.UserCostume();
            data.ID = 0;
            data.Type = 6;
            data.Category = 0;
            data.CostumeEquip = false;
            data.scExtend = (sbyte)(i + 1);
            aUserCostumeEquipInfo.Add(data);
        }

        if (aUserCostumeBuyInfo == null)
            aUserCostumeBuyInfo = new List<UserData.UserCostume>();
        // The loop runs once, adding a single Type 1000 entry before the Type 6 entry.
        for (int i = 0; i < 1; ++i)
        {
            data = new UserData.UserCostume();
            data.ID = 40000;
            data.Type = 1000;
            data.Category = 1001;
            data.CostumeEquip = true;
            aUserCostumeBuyInfo.Add(data);
        }
        data = new UserData.UserCostume();
        data.ID = 9005;
        data.Type = 6;
        data.Category = 0;
        data.CostumeEquip = false;
        data.scExtend = 0;
        aUserCostumeBuyInfo.Add(data);

        if (aCostumeShortKey == null)
            aCostumeShortKey = new List<UserData.EquipShortKey>();
        // One key per GameManager.iNumCostumeShortKey, numbered from 1, each holding one equip ID
        // of 0.
        for (int i = 0; i < GameManager.iNumCostumeShortKey; ++i)
        {
            UserData.EquipShortKey shortKey = new UserData.EquipShortKey();
            shortKey.iKey = i + 1;
            shortKey.iNumEquip = 1;
            for (int j = 0; j < shortKey.iNumEquip; ++j)
            {
                shortKey.aEquipID.Add(0);
            }
            aCostumeShortKey.Add(shortKey);
        }

        if (aCostumeUpgrade == null)
            aCostumeUpgrade = new Dictionary<int, UserData.CostumeUpgradeList>();
        // Reads DataReader.Instance without a check, so it must exist before any HeroExInfo is
        // built. Set IDs and the IDs of Type 6 costume parts share one dictionary, so they must
        // not overlap, or Add throws ArgumentException.
        for (int i = 0; i < DataReader.Instance.aCostumeSetExList.Count; ++i)
        {
            UserData.CostumeUpgradeList data1 = new UserData.CostumeUpgradeList();
            data1.ID = DataReader.Instance.aCostumeSetExList[i].iID;
            data1.Class = 0;
            data1.Level = 0;
            aCostumeUpgrade.Add(data1.ID, data1);
        }
        for (int i = 0; i < DataReader.Instance.CostumeDataList.Count; ++i)
        {
            CostumePartData lpData = DataReader.Instance.CostumeDataList[i];
            if (lpData.Type != 6)
                continue;

            UserData.CostumeUpgradeList data1 = new UserData.CostumeUpgradeList();
            data1.ID = lpData.ID;
            // Type 6 parts keep their table Class, while set entries start at Class 0; every level
            // starts at 0.
            data1.Class = lpData.Class;
            data1.Level = 0;
            aCostumeUpgrade.Add(data1.ID, data1);
        }

        if (aUserCloakInfo == null)
            aUserCloakInfo = new List<UserData.UserCloak>();
        if (aUserCloakBuyInfo == null)
            aUserCloakBuyInfo = new List<UserData.UserCloak>();
        // Each cloak row gets one new UserCloak that is added to both the owned list and the
        // bought list, so both grow by one entry per row.
        for (int i = 0; i < DataReader.Instance.CloakDataList.Count; ++i)
        {
            UserData.UserCloak Cloakdata;
            Cloakdata = new UserData.UserCloak();
            aUserCloakInfo.Add(Cloakdata);
            aUserCloakBuyInfo.Add(Cloakdata);
        }

        if (aCloakUpgrade == null)
            aCloakUpgrade = new Dictionary<int, UserData.CloakUpgradeList>();
        // Upgrade records are keyed by cloak ID, so cloak IDs must be unique in CloakDataList.
        for (int i = 0; i < DataReader.Instance.CloakDataList.Count; ++i)
        {
            UserData.CloakUpgradeList data1 = new UserData.CloakUpgradeList();
            data1.ID = DataReader.Instance.CloakDataList[i].ID;
            data1.Category = DataReader.Instance.CloakDataList[i].Category;
            data1.Level = 0;
            aCloakUpgrade.Add(data1.ID, data1);
        }
    }

    public HERO eHero;
    public CostumeSet eUserCostumeSet;
    public List<UserData.UserCostume> aUserCostumeEquipInfo = new List<UserData.UserCostume>();
    public List<UserData.UserCostume> aUserCostumeBuyInfo = new List<UserData.UserCostume>();
    public List<UserData.CostumeSetBonus> aCostumeSetBonus = new List<UserData.CostumeSetBonus>();
    public List<UserData.EquipShortKey> aCostumeShortKey = new List<UserData.EquipShortKey>();
    public Dictionary<int, UserData.CostumeUpgradeList> aCostumeUpgrade = new Dictionary<int, UserData.CostumeUpgradeList>();
    public List<UserData.UserCloak> aUserCloakInfo = new List<UserData.UserCloak>();
    public List<UserData.UserCloak> aUserCloakBuyInfo = new List<UserData.UserCloak>();
    public Dictionary<int, UserData.CloakUpgradeList> aCloakUpgrade = new Dictionary<int, UserData.CloakUpgradeList>();
}
