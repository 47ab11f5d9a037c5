/*
 * Hero that reads and writes the player's own data. Every costume, cloak and set property forwards
 * to UserData.GameData, so changes made through it are global. Its constructor leaves the base
 * stat factors at BASICMALE.
 */
using SharpBag.Math;
using System.Collections.Generic;
using UnityEngine;

public class HeroOrg : Hero
{
    public HeroOrg()
    {
    }

    public override List<UserData.UserCostume> aCostumeEquipInfo
    {
        get { return UserData.GameData.UserCostumeInfo2; }
    }

    public override List<UserData.UserCostume> aCostumeBuyInfo
    {
        get { return UserData.GameData.UserCostumeBuyInfo; }
    }

    public override List<UserData.CostumeSetBonus> aCostumeSetBonus
    {
        get { return UserData.GameData.aCostumeSetBonus; }
    }

    public override List<UserData.EquipShortKey> aCostumeShortKey
    {
        get { return UserData.GameData.aCostumeShortKey; }
    }

    public override Dictionary<int, UserData.CostumeUpgradeList> aCostumeUpgrade
    {
        get { return UserData.GameData.CostumeUpgrade; }
    }

    public override List<UserData.UserCloak> aCloakEquipInfo
    {
        get { return UserData.GameData.UserCloakInfo; }
    }

    public override List<UserData.UserCloak> aCloakBuyInfo
    {
        get { return UserData.GameData.UserCloakBuyInfo; }
    }

    public override Dictionary<int, UserData.CloakUpgradeList> aCloakUpgrade
    {
        get { return UserData.GameData.CloakUpgrade; }
    }

    public override CostumeSet eCurrentCostumeSet
    {
        get { return UserData.GameData.UserCostumeSet; }
        set { UserData.GameData.UserCostumeSet = value; }
    }

    public override CostumeSet eCurrentCostumeSetEffect
    {
        // Folds the set number into the range 1 to 5: 7 gives (6 % 5) + 1 = 2, and 5 stays 5. A
        // value of 0 gives (-1 % 5) + 1 = 0, because C# keeps the sign of the remainder.
        get { return (CostumeSet)(((int)eCurrentCostumeSet - 1) % 5 + 1); }
    }

    public override bool HasCostumeSetEffect(CostumeSet eSetEffect)
    {
        // NONE matches only when no set is on; any other effect must equal the folded set.
        if (eSetEffect == CostumeSet.NONE)
            return eCurrentCostumeSet == CostumeSet.NONE;
        else
            return eCurrentCostumeSetEffect == eSetEffect;
    }
}
