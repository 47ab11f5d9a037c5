/*
 * Runs the static tower-mode weapon upgrade logic. Damage and six resource costs are compounded
 * per upgrade level from the data row and cached in static fields. The caches are refreshed only
 * after a successful upgrade. Upgrade checks the level cap, then every cost, deducts all costs,
 * and then rolls the success chance. NumLimit and NeedClass derive the cap from the player's class
 * in steps of 5.
 */
using UnityEngine;
using SharpBag.Math;

public class TowerWeaponManger
{
    /// <summary>
    /// Pairs the amount an upgrade requires with the amount the player holds, for one resource.
    /// </summary>
    public struct COST
    {
        public int iNeed;
        public int iHave;

        public COST(int iNeedParam = 0, int iHaveParam = 0)
        {
            iNeed = iNeedParam;
            iHave = iHaveParam;
        }
    }

    /// <summary>
    /// Zero means not yet computed. A computed damage of zero is therefore recalculated on every
    /// call.
    /// </summary>
    private static BigDecimal m_mDamage = 0;
    /// <summary>
    /// Stays null until CheckCost, CostValue or Upgrade first needs it. Its indices follow the
    /// COSTTYPE values.
    /// </summary>
    private static int[] m_aUpgradeCost = null;

    public static BigDecimal CalcDamage(BigDecimal mBasicDamage, int iUpgrade)
	{
        BigDecimal mReturn = 0;
		TowerUpgradeData lpData = DataReader.Instance.FindTowerUpgradeData(0, iUpgrade);
		if (lpData == null)
		{
			mReturn = mBasicDamage;
		}
		else
		{
			mReturn = mBasicDamage;
			// Each step adds fIncrease times the running total. For example, base 100 with
			// fIncrease 0.1 and iUpgrade 2 gives 110, then 121.
			for (int i = 0; i < iUpgrade; ++i)
			{
                mReturn += mReturn * lpData.fIncrease;
			}
		}

		return mReturn;
	}

    public static BigDecimal Damage(BigDecimal mBasicDamage)
    {
        // Once cached, later calls return the same value whatever mBasicDamage is passed, until
        // Upgrade recalculates it.
        if (m_mDamage == (BigDecimal)0)
        {
            m_mDamage = CalcDamage(mBasicDamage, UserData.GameData.iTowerModeWeaponUpgrade);
        }

        return m_mDamage;
    }

    public static int[] CalcCost(int iUpgrade)
    {
        // MAX 기준이 따로 존재하지 않기 떄문에 TowerUpgradeData.Count를 사용하지 않고 아래와 같이 처리
        int[] aReturn = new int[6];
        // Without a data row, every cost stays 0, so every cost check passes.
        TowerUpgradeData lpData = DataReader.Instance.FindTowerUpgradeData(0, iUpgrade);
        if (lpData == null)
        {
            for (int i = 0; i < aReturn.Length; ++i)
            {
                aReturn[i] = 0;
            }
        }
        else
        {
            float fValue = 0;
            for (int i = 0; i < aReturn.Length; ++i)
            {
                fValue = lpData.aCost[i].fStart;
                for (int j = 0; j < iUpgrade; ++j)
                {
                    // Each cost compounds from its own start value. For example, fStart 50 with
                    // fIncrease 0.2 over 3 steps gives 60, 72, 86.4, which truncates to 86.
                    fValue += fValue * lpData.aCost[i].fIncrease;
                }
                aReturn[i] = (int)fValue;
            }
        }

        return aReturn;
    }
    public static bool CheckCost(TowerUpgradeData.COSTTYPE eCostType)
    {
        if (m_aUpgradeCost == null)
            m_aUpgradeCost = CalcCost(UserData.GameData.iTowerModeWeaponUpgrade);

        int iHave = 0;
        switch (eCostType)
        {
            case TowerUpgradeData.COSTTYPE.HEART: iHave = UserData.GameData.UserJewel; break;
            case TowerUpgradeData.COSTTYPE.GIFTICON: iHave = UserData.GameData.SpecialCoin; break;
            case TowerUpgradeData.COSTTYPE.ATKSTONE: iHave = UserData.GameData.UserAtkStone; break;
            case TowerUpgradeData.COSTTYPE.HPSTONE: iHave = UserData.GameData.UserHpStone; break;
            case TowerUpgradeData.COSTTYPE.DEFSTONE: iHave = UserData.GameData.UserDefStone; break;
            case TowerUpgradeData.COSTTYPE.HONOR: iHave = UserData.GameData.UserHonor;  break;
        }

        // The enum value indexes the six-element array, so COSTTYPE values must fall in 0–5. A
        // type not listed in the switch compares against 0 held.
        return m_aUpgradeCost[(int)eCostType] <= iHave;
    }

    public static COST CostValue(TowerUpgradeData.COSTTYPE eCostType)
    {
        if (m_aUpgradeCost == null)
            m_aUpgradeCost = CalcCost(UserData.GameData.iTowerModeWeaponUpgrade);

        int iHave = 0;
        switch (eCostType)
        {
            case TowerUpgradeData.COSTTYPE.HEART: iHave = UserData.GameData.UserJewel; break;
            case TowerUpgradeData.COSTTYPE.GIFTICON: iHave = UserData.GameData.SpecialCoin; break;
            case TowerUpgradeData.COSTTYPE.ATKSTONE: iHave = UserData.GameData.UserAtkStone; break;
            case TowerUpgradeData.COSTTYPE.HPSTONE: iHave = UserData.GameData.UserHpStone; break;
            case TowerUpgradeData.COSTTYPE.DEFSTONE: iHave = UserData.GameData.UserDefStone; break;
            case TowerUpgradeData.COSTTYPE.HONOR: iHave = UserData.GameData.UserHonor; break;
        }

        return new COST(m_aUpgradeCost[(int)eCostType], iHave);
    }

    public static int NumLimit()
    {
        TowerUpgradeData lpData = DataReader.Instance.FindTowerUpgradeData(0, UserData.GameData.iTowerModeWeaponUpgrade);
        if (lpData == null)
        {
            // -2 means there is no data row, and -1 means the class is at or past the last class
            // entry but one. CheckNumLimit treats both as no limit.
            return -2;
        }
        else
        {
            if (UserData.GameData.Class < DataReader.Instance.ClassDataList.Count - 1)
            {
                // For example, class 12 gives index 2, so the limit is twice iNumPerLevel. Classes
                // 0–4 give a limit of 0, so no upgrade is allowed.
                int iIndex = UserData.GameData.Class / 5;
                return lpData.iNumPerLevel * iIndex;
            }
            else
            {
                return -1;
            }
        }
    }

    public static int NeedClass()
    {
        TowerUpgradeData lpData = DataReader.Instance.FindTowerUpgradeData(0, UserData.GameData.iTowerModeWeaponUpgrade);
        if (lpData == null)
        {
            return -2;
        }
        else
        {
            if (UserData.GameData.Class < DataReader.Instance.ClassDataList.Count - 1)
            {
                // Returns the next multiple of 5 above the current class. For example, both 10 and
                // 12 give 15.
                return ((UserData.GameData.Class / 5) + 1) * 5;
            }
            else
            {
                return -1;
            }
        }
    }

    public static bool CheckNumLimit()
    {
        int iNumLimit = NumLimit();
        if (iNumLimit < 0)
        {
            return true;
        }

        return UserData.GameData.iTowerModeWeaponUpgrade < iNumLimit;
    }

    public static float RateVal(int iUpgrade)
    {
        TowerUpgradeData lpData = DataReader.Instance.FindTowerUpgradeData(0, UserData.GameData.iTowerModeWeaponUpgrade);
        if (lpData == null)
        {
            return 100f;
        }
        else
        {
            // Below level 100 the success rate is 100 minus the level, so level 30 gives 70
            // percent. From 100 up, it is (1/fProbabilityFacor)^level percent, floored at
            // float.Epsilon so it never reaches zero.
            if (iUpgrade < 100){
                return 100-iUpgrade;
            }

            float fResult = Mathf.Pow(1f / lpData.fProbabilityFacor, iUpgrade);
            if (fResult < float.Epsilon)
            {
                fResult = float.Epsilon;
            }

            return fResult * 100f;
        }
    }
    public static bool CheckProbability()
    {
        float fRate = RateVal(UserData.GameData.iTowerModeWeaponUpgrade);

        // The float Random.Range includes both ends, so a rate of 100 always passes.
        return Random.Range(0f, 100f) <= fRate;
    }

    public static int Upgrade(BigDecimal mBasicDamage)
	{
		int iResult = -1;
        // The caches are filled before the checks, so the costs compared and deducted match the
        // current level.
        if (m_mDamage == (BigDecimal)0)
			m_mDamage = CalcDamage(mBasicDamage, UserData.GameData.iTowerModeWeaponUpgrade);
        if (m_aUpgradeCost == null)
			m_aUpgradeCost = CalcCost(UserData.GameData.iTowerModeWeaponUpgrade);

		if (CheckNumLimit() == false)
		{
			return iResult;
		}
		
		if (m_aUpgradeCost[(int)TowerUpgradeData.COSTTYPE.HEART] > UserData.GameData.UserJewel)
		{
			return iResult;
		}
		
		if (m_aUpgradeCost[(int)TowerUpgradeData.COSTTYPE.GIFTICON] > UserData.GameData.SpecialCoin)
		{
			return iResult;
		}
		
		if (m_aUpgradeCost[(int)TowerUpgradeData.COSTTYPE.ATKSTONE] > UserData.GameData.UserAtkStone)
		{
			return iResult;
		}
		
		if (m_aUpgradeCost[(int)TowerUpgradeData.COSTTYPE.HPSTONE] > UserData.GameData.UserHpStone)
		{
			return iResult;
		}
		
		if (m_aUpgradeCost[(int)TowerUpgradeData.COSTTYPE.DEFSTONE] > UserData.GameData.UserDefStone)
		{
			return iResult;
		}

		if (m_aUpgradeCost[(int)TowerUpgradeData.COSTTYPE.HONOR] > UserData.GameData.UserHonor)
		{
			return iResult;
		}
		
		// All costs are deducted before the roll, so a failed roll (return 0) still spends them.
		// The result is -1 when blocked, 0 on a failed roll and 1 on success.
		UserData.GameData.UserJewel -= m_aUpgradeCost[(int)TowerUpgradeData.COSTTYPE.HEART];
		UserData.GameData.SpecialCoin -= m_aUpgradeCost[(int)TowerUpgradeData.COSTTYPE.GIFTICON];
		UserData.GameData.UserAtkStone -= m_aUpgradeCost[(int)TowerUpgradeData.COSTTYPE.ATKSTONE];
		UserData.GameData.UserHpStone -= m_aUpgradeCost[(int)TowerUpgradeData.COSTTYPE.HPSTONE];
		UserData.GameData.UserDefStone -= m_aUpgradeCost[(int)TowerUpgradeData.COSTTYPE.DEFSTONE];
		UserData.GameData.UserHonor -= m_aUpgradeCost[(int)TowerUpgradeData.COSTTYPE.HONOR];
		
		if (CheckProbability() == false)
		{
			return 0;
		}
		else
		{
			UserData.GameData.iTowerModeWeaponUpgrade++;					// +1 업
			m_mDamage = CalcDamage(mBasicDamage, UserData.GameData.iTowerModeWeaponUpgrade);							// 데미지 다시 식 계산
			m_aUpgradeCost = CalcCost(UserData.GameData.iTowerModeWeaponUpgrade);	// 업그레이드 비용 다시 식 계산

			iResult = 1;
		}
		
		// Only a successful upgrade reaches these refreshes, since a failed roll returns earlier.
		if (null != InGameScene.Instance)
		{
			InGameScene.Instance.ReTextLabel();			// 열매 정보 갱신
		}

        if (null != CharInfoSc.Instance)
        {
            CharInfoSc.Instance.SetStone();
        }

		return iResult;
	}
}
