/*
 * Hero whose costume, cloak and set data live in its own HeroExInfo instead of shared user data,
 * and every collection property forwards to that object. The base constructor first runs
 * Initialize for BASICMALE. Each HeroEx constructor then calls Initialize again with the
 * HeroExInfo, which reloads the stat factors for that info's hero and only then stores m_lpInfo.
 */
using SharpBag.Math;
using System.Collections.Generic;
using UnityEngine;

public class HeroEx : Hero
{
    public HeroEx()
    {
        Initialize(new HeroExInfo());
    }

    public HeroEx(HERO eHeroParm)
    {
        Initialize(new HeroExInfo(eHeroParm));
    }

    public HeroEx(HeroExInfo lpInfo)
    {
        Initialize(lpInfo);
    }

    public override List<UserData.UserCostume> aCostumeEquipInfo
    {
        get { return m_lpInfo.aUserCostumeEquipInfo; }
    }

    public override List<UserData.UserCostume> aCostumeBuyInfo
    {
        get { return m_lpInfo.aUserCostumeBuyInfo; }
    }

    public override List<UserData.CostumeSetBonus> aCostumeSetBonus
    {
        get { return m_lpInfo.aCostumeSetBonus; }
    }

    public override List<UserData.EquipShortKey> aCostumeShortKey
    {
        get { return m_lpInfo.aCostumeShortKey; }
    }

    public override Dictionary<int, UserData.CostumeUpgradeList> aCostumeUpgrade
    {
        get { return m_lpInfo.aCostumeUpgrade; }
    }

    public override List<UserData.UserCloak> aCloakEquipInfo
    {
        get { return m_lpInfo.aUserCloakInfo; }
    }

    public override List<UserData.UserCloak> aCloakBuyInfo
    {
        get { return m_lpInfo.aUserCloakBuyInfo; }
    }

    public override Dictionary<int, UserData.CloakUpgradeList> aCloakUpgrade
    {
        get { return m_lpInfo.aCloakUpgrade; }
    }

    public override CostumeSet eCurrentCostumeSet
    {
        get { return m_lpInfo.eUserCostumeSet; }
        set { m_lpInfo.eUserCostumeSet = value; }
    }

    public override CostumeSet eCurrentCostumeSetEffect
    {
        get { return CostumeSet.NONE; }
    }

    protected virtual void Initialize(HeroExInfo lpInfo)
    {
        base.Initialize(lpInfo.eHero);
        m_lpInfo = lpInfo;
    }

    public override bool HasCostumeSetEffect(CostumeSet eSetEffect)
    {
        // Relies on enum order. When NONE is asked, only the HEROEXBAS set counts; for any other
        // argument, any set ordered after HEROEXBAS counts, whichever one was asked for.
        if (eSetEffect == CostumeSet.NONE)
            return eCurrentCostumeSet == CostumeSet.HEROEXBAS;
        else
            return eCurrentCostumeSet > CostumeSet.HEROEXBAS;
    }

    protected HeroExInfo      m_lpInfo;
}
