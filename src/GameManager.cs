using System;
using System.Collections.Generic;
using SharpBag.Math;
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////
//
// 작성용도 : 게임 규칙과 공용 상태 ( 현재 영웅, 유저 스탯, 코스튬/세트 보너스, 보조장비, 버프, 광고 보상, 수치 표기 )
//
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// The game's rules and its shared state. Everything is static: the screens read the current
/// mode, the buff timers and multipliers, the treasure stats and the game constants from here, and
/// call the rules for heroes, costumes, set bonuses, accessories and ad rewards.
/// </summary>
public static class GameManager
{
	#region # 상수 ( 게임 규칙 )

	// 일반 스테이지
	public const int		MONSTERMAX				= 5;	// enemies in one day, one per battle point
	public const int		NORMAL_MONSTERMAX		= 10;	// monster pool before day 1501
	public const int		DOPPLE_MONSTERMAX		= 10;	// pool from day 1501
	public const int		SUPER_MONSTERMAX		= 20;	// pool from day 4501 (InGameScene wraps it at DOPPLE + SUPER)
	public const int		NORMAL_BOSSMAX			= 5;	// the three boss blocks fill InGameScene.BossMonster[15]
	public const int		DOPPLE_BOSSMAX			= 5;
	public const int		SUPER_BOSSMAX			= 5;
	public const int		BOSS_INTERVAL			= 10;	// every 10th day ends with a boss

	// 스페셜 TV
	public const int		SPECIALRMAX				= 20;	// stages of one special round (the cut bar fills 0.05 a stage)
	public const int		SPECIALMAXCOUNT			= 15;	// free entries that can be stored (a new account starts full: GlobalData.StartData)
	public const int		SPECIALCHARGE			= 600;	// seconds to charge one free entry
	public const int		SPECIALJEWEL			= 30;	// jewels for an instant entry
	public const int		SPECIALTIME				= 60;	// seconds of rest between broadcasts
	public const int		AUTOENTERTIME			= 10;	// countdown before an automatic re-entry (its label shows only the last five seconds)

	// 레이드
	public const int		iRaidModeNum			= 2;	// NORMAL and SPECIAL
	public const int		iRaidStageNumPerMode	= 5;	// grades of one mode; UserRaidInfo is mode-major
	public const int		RAIDRESETPERDAY			= 3;	// resets a day (UserRaidReset keeps count + 1)
	public const int		RAIDRESETCOST			= 100;	// jewels for one reset
	public const int		RAIDTIME				= 60;	// seconds of a raid fight
	public const int		RAIDGETTICKET			= 10;	// a ticket may drop every 10th day
	public const int		RAIDTICKETPER			= 30;	// chance in percent of that drop
	public const int		OPEN_RAID_NORMAL_CLASS	= 1;	// class needed for the raids (grade 1 is classes 0-2: DataReader.RaidOpenLevel)
	public const int		OPEN_RAID_SPECIAL_CLASS	= 2;	// class needed for the special raids, also within grade 1
	public const int		OPEN_TOWER_MODE_CLASS	= 8;	// class needed for the tower mode
	public const int		iTowerModeSeason		= 1;	// a newer number clears the saved tower progress
	public const int		iDefaultTowerWeapon		= 1;	// weapon shown in the tower before any upgrade image

	// 버프 / 무료 보상
	public const int		ITEMBUFFTIME			= 1800;	// seconds of one shop buff
	public const float		CFCOOLTIME				= 600f;	// seconds between two free ad rewards of one kind
	public const int		iFreeCFLimit			= 10;	// free ad rewards a day
	public const float		fAttackSpeedDef			= 1.0f;	// attack animation speed at stat 1

	// 펫
	public const int		PETRESETTIME			= 3600;	// seconds until the pet shop list renews by itself
	public const int		PETRESETVALUE			= 50;	// jewels for renewing it at once
	public const int		iNumPetEquipSlotBase	= 3;	// pets equipped without an extension
	public const int		iNumPetEquipSlotExtend	= 2;	// pets added by the slot extension
	public const int		iTotalPetEquipSlot		= iNumPetEquipSlotBase + iNumPetEquipSlotExtend;
	public const int		iNumPetShortKey			= 3;	// pet shortcut keys
	public const int		iPetSlotExtendCost		= 100;	// fan letters for one extension
	public const int		iPetSlotExtendDay		= 30;

	// 코스튬 / 보조장비
	public const int		iNumCostumeShortKey		= 3;	// costume shortcut keys (sprites Arm_Set_02..04)
	public const int		iNumAccessorySlotExtend	= 2;	// accessory slots 1 and 2 beside the base slot 0
	public const int		iAccessarySlotExtendCost	= 100;	// honor for one extension
	public const int		iAccessarySlotExtendDay		= 30;
	public const int		COSTUMESETBONUSDAYS		= 7;	// days a purchased set-complete bonus lasts
	public const float		SHAREDCOSTUMEDISCOUNT	= 0.8f;	// price rate of an item another owned hero already has

	// 미션 보상 종류 ( IndemnityType )
	public const int		AIRDROP_JEWEL			= 1;
	public const int		AIRDROP_SLATE			= 2;
	public const int		AIRDROP_HONORCOIN		= 3;

	// 시즌
	public const int		MINSEASONDAYS			= 100;	// days a season lasts at least, before the jump skill
	public const int		iAutoProceedTicketMax	= 10;

	#endregion	// # 상수

	#region # 중첩 타입

	/// <summary>
	/// Which pet the mercenary story popup tells about (MercenaryStoryPopup.MERCENARY_STORY has the
	/// same numbers): PetObject stores the pet type, so type 1 is the free pet.
	/// </summary>
	public enum GetPetType
	{
		NONE,
		FREE,
	}

	/// <summary>
	/// tState seen by the quest list: None is the plain main screen.
	/// </summary>
	public enum TutorialState
	{
		None = 0,
	}

	/// <summary>
	/// The main screen's state (tState). The screens set it with MainTapState and compare it with
	/// their own enums (MainTapState, TechType, State, TvState, TutorialState); all of them name the
	/// plain screen 0, so a value equals any enum value of the same number.
	/// </summary>
	public struct TapState
	{
		int m_iValue;

		public static implicit operator TapState(Enum eValue)
		{
			TapState rState;
			rState.m_iValue = Convert.ToInt32(eValue);
			return rState;
		}

		public static bool operator ==(TapState a, TapState b) { return a.m_iValue == b.m_iValue; }
		public static bool operator !=(TapState a, TapState b) { return a.m_iValue != b.m_iValue; }
		public override bool Equals(object obj) { return obj is TapState && ((TapState)obj).m_iValue == m_iValue; }
		public override int GetHashCode() { return m_iValue; }
	}

	/// <summary>
	/// One accessory slot's effect (g_aACInfluence[slot]).
	/// </summary>
	public class ACInfluence
	{
		public ACRate mValue = 1.0m;
	}

	/// <summary>
	/// An accessory's effect value. The game uses it on float buffs (ATKPOWER *= value), on ints
	/// (num * value), in decimal sums (1.0m - value) and on BigDecimal amounts, so it converts to
	/// each of them.
	/// </summary>
	public struct ACRate
	{
		decimal m_mValue;

		public static implicit operator ACRate(decimal mValue)
		{
			ACRate rRate;
			rRate.m_mValue = mValue;
			return rRate;
		}

		public static implicit operator decimal(ACRate rRate) { return rRate.m_mValue; }
		public static implicit operator BigDecimal(ACRate rRate) { return (BigDecimal)rRate.m_mValue; }
		public static float operator *(float fValue, ACRate rRate) { return fValue * (float)rRate.m_mValue; }
	}

	#endregion	// # 중첩 타입

	#region # 공용 상태

	public static MainScene			mainScene		= MainScene.Title;
	public static Popup				popup			= Popup.None;
	public static TvState			TVSCENE			= TvState.MainTv;
	public static int				STVSCENE		= SpecialTvState.None;
	public static TapState			tState			= MainTapState.None;
	public static SPECIALTVQUIT		eSpecialTVQuit	= SPECIALTVQUIT.NONE;
	public static GetPetType		GETPETSTATE		= GetPetType.NONE;
	public static bool				ISPAUSE			= false;
	public static bool				isEnemyIndex	= false;	// the saved mid-day enemy index was used
	public static bool				isGetCoin		= false;	// the attendance coin was taken this run
	public static bool				SPECIALCHARGEING = false;	// a free special entry is charging
	public static DateTime			LogInTime		= DateTime.UtcNow;

	// 버프 남은 시간 ( 초 ) 과 배율
	public static int				PLUSATTACKTIME	= 0;
	public static int				PLUSMOVETIME	= 0;
	public static int				PLUSGOLDTIME	= 0;
	public static int				PLUSEXPTIME		= 0;
	public static int				PETEXPTIME		= 0;
	public static float				ATKPOWER		= 1.0f;
	public static float				GETCOIN			= 1.0f;
	public static float				GETEXP			= 1.0f;
	public static float				PETEXP			= 1.0f;
	public static float				MOVESPEED		= 1.0f;

	/// <summary>
	/// Speed divisor of the move tweens: the player's move speed.
	/// </summary>
	public static float CurrentMoveSpeed
	{
		get { return MOVESPEED; }
	}

	// 유물(보물) 스탯, 인덱스는 USERSTAT / Artifact
	public static decimal[]			UserStat		= new decimal[16];

	// 의상 세트 효과 수치, 인덱스는 세트 효과 ( CostumeSet.ADDATKDMG .. ADDMOVSPD )
	public static int[]				SETVALUE0		= new int[6];	// chance in percent, or the hit count of ADDATKSPD
	public static float[]			SETVALUE1		= new float[6];	// the effect's power
	public static BigDecimal		COSTUMEUPGRADEBONUS	= (BigDecimal)1.0m;	// set-complete bonus on damage

	// 보조장비 슬롯별 효과
	public static ACInfluence[]		g_aACInfluence	= NewACInfluence();
	static int[]					m_aiACCategory	= new int[1 + iNumAccessorySlotExtend];
	static int[]					m_aiACPercent	= new int[1 + iNumAccessorySlotExtend];
	static int[]					m_aiAC7Count	= new int[1 + iNumAccessorySlotExtend];

	public static int				iMinSeasonDays	= MINSEASONDAYS;
	public static int				iAutoUpgradeTreasureSaveValue = -1;

	/// <summary>
	/// The treasure that is upgraded automatically, -1 for none. It is the value that is saved.
	/// </summary>
	public static int iAutoUpgradeTreasure
	{
		get { return iAutoUpgradeTreasureSaveValue; }
	}

	static List<Hero>				m_aHeroList		= new List<Hero>();

	static ACInfluence[] NewACInfluence()
	{
		ACInfluence[] aList = new ACInfluence[1 + iNumAccessorySlotExtend];
		for (int i = 0; i < aList.Length; ++i)
			aList[i] = new ACInfluence();
		return aList;
	}

	/// <summary>
	/// Resets the state of one play before the save is applied: main mode, no pause, no buffs.
	/// </summary>
	public static void GMInit()
	{
		TVSCENE				= TvState.MainTv;
		STVSCENE			= SpecialTvState.None;
		tState				= MainTapState.None;
		eSpecialTVQuit		= SPECIALTVQUIT.NONE;
		GETPETSTATE			= GetPetType.NONE;
		ISPAUSE				= false;
		isEnemyIndex		= false;
		SPECIALCHARGEING	= false;

		ATKPOWER	= 1.0f;
		GETCOIN		= 1.0f;
		GETEXP		= 1.0f;
		PETEXP		= 1.0f;
		MOVESPEED	= 1.0f;

		for (int i = 0; i < g_aACInfluence.Length; ++i)
		{
			g_aACInfluence[i].mValue = 1.0m;
			m_aiACCategory[i] = 0;
			m_aiACPercent[i] = 0;
			m_aiAC7Count[i] = 0;
		}

		DefalutStat();
		SetCostumeSet(CostumeSet.NONE);
		COSTUMEUPGRADEBONUS = (BigDecimal)1.0m;
		m_bCompleteBonusApplied = false;
	}

	#endregion	// # 공용 상태

	#region # 수치 표기

	/// <summary>
	/// Short display of a money value: below 1000 the whole number; above, the leading group with
	/// one decimal and a unit letter for each 1000 step: A = 10^3, B = 10^6 ... Z = 10^78, then AA,
	/// AB ... For example "999" gives "999", "12345" gives "12.3A", "1200000" gives "1.2B". The
	/// decimals are cut, not rounded, and a leading minus is kept.
	/// </summary>
	public static string ChangeMoney(string strMoney)
	{
		string strSign;
		string strInt = IntegerDigits(strMoney, out strSign);
		int iGrade = (strInt.Length - 1) / 3;
		if (iGrade == 0)
			return strSign + strInt;

		int iHead = strInt.Length - iGrade * 3;
		string strResult = strInt.Substring(0, iHead);
		if (strInt[iHead] != '0')
			strResult += "." + strInt[iHead];

		return strSign + strResult + UnitName(iGrade);
	}

	/// <summary>
	/// The unit step of a money value as ChangeMoney shows it: 0 below 1000, 1 for A, 2 for B...
	/// </summary>
	public static int NowGrade(string strMoney)
	{
		string strSign;
		return (IntegerDigits(strMoney, out strSign).Length - 1) / 3;
	}

	/// <summary>
	/// The whole-number digits of a plain or exponent number text, without leading zeros.
	/// </summary>
	static string IntegerDigits(string strMoney, out string strSign)
	{
		strSign = string.Empty;
		string strValue = (strMoney == null) ? string.Empty : strMoney.Trim();
		if (strValue.IndexOf('E') >= 0 || strValue.IndexOf('e') >= 0)
			strValue = BigDecimal.ParseExponent(strValue).ToString();

		if (strValue.StartsWith("-"))
		{
			strSign = "-";
			strValue = strValue.Substring(1);
		}

		int iDot = strValue.IndexOf('.');
		if (iDot >= 0)
			strValue = strValue.Substring(0, iDot);

		strValue = strValue.TrimStart('0');
		if (strValue.Length == 0)
		{
			strSign = string.Empty;
			return "0";
		}
		return strValue;
	}

	static string UnitName(int iGrade)
	{
		if (iGrade <= 26)
			return ((char)('A' + iGrade - 1)).ToString();

		int iIndex = iGrade - 27;
		return ((char)('A' + (iIndex / 26) % 26)).ToString() + (char)('A' + iIndex % 26);
	}

	#endregion	// # 수치 표기

	#region # 시간

	/// <summary>
	/// Time left until a UTC limit; negative once it has passed.
	/// </summary>
	public static TimeSpan CalcRemainUtcTime(DateTime rLimitUtcTime)
	{
		return rLimitUtcTime - DateTime.UtcNow;
	}

	/// <summary>
	/// End of a period of whole days: the start plus the days, run on to the next midnight. For
	/// example 30 days from 5 March 14:00 ends at 5 April 00:00.
	/// </summary>
	public static DateTime FindDaysTarget(DateTime rStart, int iDays)
	{
		return ToMidnight(rStart.AddDays(iDays));
	}

	/// <summary>
	/// End of a period given in seconds (a day or more), run on to the next midnight as
	/// FindDaysTarget does.
	/// </summary>
	public static DateTime FindSecondsTarget(DateTime rStart, double dbSeconds)
	{
		return ToMidnight(rStart.AddSeconds(dbSeconds));
	}

	static DateTime ToMidnight(DateTime rTime)
	{
		return (rTime.TimeOfDay == TimeSpan.Zero) ? rTime : rTime.Date.AddDays(1);
	}

	/// <summary>
	/// A season can end only after MINSEASONDAYS days past the day the jump skill starts it at.
	/// </summary>
	public static void DetermineMinSeasonDays()
	{
		iMinSeasonDays = MINSEASONDAYS + UserData.GameData.iSeasonSkillJumpDays;
	}

	#endregion	// # 시간

	#region # 영웅

	/// <summary>
	/// The hero the player plays: the owned hero named by the save's eCurrentHero.
	/// </summary>
	public static Hero lpCurrentHero
	{
		get { return FindHero(UserData.GameData.eCurrentHero); }
	}

	/// <summary>
	/// The owned hero of that id, or null when the player does not own it.
	/// </summary>
	public static Hero FindHero(HERO eHero)
	{
		if (m_aHeroList.Count == 0)
			InitHeroList();

		for (int i = 0; i < m_aHeroList.Count; ++i)
		{
			if (m_aHeroList[i].eHero == eHero)
				return m_aHeroList[i];
		}
		return null;
	}

	public static void InitHeroList()
	{
		InitHeroList(false);
	}

	/// <summary>
	/// Builds one Hero per owned hero: the basic male hero reads the save directly (HeroOrg), the
	/// others keep their equipment in their HeroExInfo (HeroEx). Without bReset the list is kept when
	/// it already matches the owned heroes. A kept hero keeps its model; bReset makes new extended
	/// heroes, for a save that was just loaded.
	/// </summary>
	public static void InitHeroList(bool bReset)
	{
		List<HERO> aOwned = UserData.GameData.aOwnedHeroList;
		if (aOwned == null)
			return;

		if (!bReset && m_aHeroList.Count == aOwned.Count)
		{
			bool bSame = true;
			for (int i = 0; i < aOwned.Count; ++i)
			{
				if (m_aHeroList[i].eHero != aOwned[i])
					bSame = false;
			}
			if (bSame)
				return;
		}

		List<Hero> aOldList = m_aHeroList;
		m_aHeroList = new List<Hero>();
		for (int i = 0; i < aOwned.Count; ++i)
		{
			Hero lpHero = null;
			for (int n = 0; n < aOldList.Count; ++n)
			{
				if (aOldList[n].eHero == aOwned[i] && (!bReset || aOldList[n] is HeroOrg))
					lpHero = aOldList[n];
			}

			if (lpHero == null)
				lpHero = (aOwned[i] == HERO.BASICMALE) ? (Hero)new HeroOrg() : new HeroEx(FindHeroExInfo(aOwned[i]));

			m_aHeroList.Add(lpHero);
		}
	}

	/// <summary>
	/// The saved equipment of an extended hero; made and saved when missing.
	/// </summary>
	static HeroExInfo FindHeroExInfo(HERO eHero)
	{
		if (UserData.GameData.aHeroExInfoList == null)
			UserData.GameData.aHeroExInfoList = new List<HeroExInfo>();

		foreach (HeroExInfo lpInfo in UserData.GameData.aHeroExInfoList)
		{
			if (lpInfo.eHero == eHero)
				return lpInfo;
		}

		HeroExInfo lpNew = new HeroExInfo(eHero);
		UserData.GameData.aHeroExInfoList.Add(lpNew);
		return lpNew;
	}

	/// <summary>
	/// Buys a hero with the costs of its table row (the ones the purchase popup shows). Nothing is
	/// spent unless every cost can be paid.
	/// </summary>
	public static void PurchaseHero(HERO eHero)
	{
		if (eHero == HERO.NONE || FindHero(eHero) != null)
			return;

		HeroData lpData = DataReader.Instance.FindHero(eHero);
		if (lpData == null)
			return;

		for (int i = 0; i < lpData.raPurchaseCost.Length; ++i)
		{
			Cost lpCost = lpData.raPurchaseCost[i];
			if (lpCost != null && (int)lpCost.fStart > 0 && !DataManager.Instance.TryUseUserGameResource(lpCost.eType, (int)lpCost.fStart, false))
			{
				Debug.Log("PurchaseHero : not enough " + lpCost.eType);
				return;
			}
		}
		for (int i = 0; i < lpData.raPurchaseCost.Length; ++i)
		{
			Cost lpCost = lpData.raPurchaseCost[i];
			if (lpCost != null && (int)lpCost.fStart > 0)
				DataManager.Instance.TryUseUserGameResource(lpCost.eType, (int)lpCost.fStart, true);
		}

		UserData.GameData.aOwnedHeroList.Add(eHero);
		m_aHeroList.Add(new HeroEx(FindHeroExInfo(eHero)));

		if (InGameScene.Instance)
			InGameScene.Instance.ReTextLabel();
		if (MenuControl.Instance)
			MenuControl.Instance.BroadcastMessage("MsgAddHero", eHero, SendMessageOptions.DontRequireReceiver);

		DataManager.SaveUserData(SAVEPOINT.MYHERO, false, true);
	}

	/// <summary>
	/// Makes an owned hero the current one: its model replaces the old one on the field, its
	/// costume set effects and set-complete bonuses apply, and the screens get MsgChangeHero.
	/// </summary>
	public static void ChangeHero(HERO eHero)
	{
		Hero lpNewHero = FindHero(eHero);
		if (lpNewHero == null)
			return;

		Hero lpOldHero = lpCurrentHero;
		UserData.GameData.eCurrentHero = eHero;

		if (lpOldHero != lpNewHero && InGameScene.Instance)
		{
			if (lpOldHero != null && lpOldHero.lpHeroObject)
				lpOldHero.lpHeroObject.SetActive(false);

			InGameScene.Instance.PlayerSetting(lpNewHero, false);
			if (lpNewHero.lpHeroObject)
				lpNewHero.lpHeroObject.SetActive(true);
		}

		if (DataManager.Instance && GameUIScene.Instance && InGameScene.Instance)
			DataManager.Instance.ResetCostumeValue(lpNewHero);
		else
			SetCostumeSet(lpNewHero.eCurrentCostumeSet);

		ApplyCostumeSetCompleteBonus();
		MOVESPEED = InGameScene.CalcPlayerSpeed();
		if (InGameScene.Instance)
			InGameScene.Instance.SetPlayerDamage();

		if (MenuControl.Instance)
			MenuControl.Instance.BroadcastMessage("MsgChangeHero", eHero, SendMessageOptions.DontRequireReceiver);

		DataManager.SaveUserData(SAVEPOINT.MYHERO, false, true);
	}

	/// <summary>
	/// Folder of a hero's model and costume parts under Resources, e.g. "Prefab/Character/BASICMALE/".
	/// </summary>
	public static string GetCharacterPrefabPath(HERO eHero)
	{
		return "Prefab/Character/" + eHero.ToString() + "/";
	}

	#endregion	// # 영웅

	#region # 모델

	static readonly string[] s_astrCostumeSlot = { string.Empty, "Head", "Body", "Pants" };

	/// <summary>
	/// The first object of that name under pRoot, searched depth first; null if none.
	/// </summary>
	public static GameObject GetChildObject(GameObject pRoot, string strName)
	{
		return pRoot.FindChildByName(strName);
	}

	/// <summary>
	/// Dresses one body slot of a hero model (1 head, 2 body, 3 pants; other types have no mesh):
	/// the slot object ("Head", "Body", "Pants") gets the part of that prefab name, loaded from the
	/// hero's folder, in place of the part it wore. A part that has no prefab is kept as an empty
	/// object of that name.
	/// </summary>
	public static void ChangeCostume(GameObject pHeroObject, HERO eHero, int iType, string strPrefabName)
	{
		if (!pHeroObject || iType < 1 || iType >= s_astrCostumeSlot.Length || string.IsNullOrEmpty(strPrefabName))
			return;

		GameObject lpSlot = GetChildObject(pHeroObject, s_astrCostumeSlot[iType]);
		if (!lpSlot)
			return;

		bool bWorn = false;
		Transform lpSlotTrans = lpSlot.transform;
		for (int i = lpSlotTrans.childCount - 1; i >= 0; --i)
		{
			GameObject lpPart = lpSlotTrans.GetChild(i).gameObject;
			if (!bWorn && lpPart.name == strPrefabName)
				bWorn = true;
			else
				UnityEngine.Object.Destroy(lpPart);
		}
		if (bWorn)
			return;

		GameObject lpPrefab = Resources.Load(GetCharacterPrefabPath(eHero) + strPrefabName, typeof(GameObject)) as GameObject;
		GameObject lpNewPart = lpPrefab ? NGUITools.AddChild(lpSlot, lpPrefab) : NGUITools.AddChild(lpSlot);
		lpNewPart.name = strPrefabName;
	}

	/// <summary>
	/// Dresses a hero model in what the hero wears: an owned hero's equipment, or the default
	/// equipment of a hero the player does not own.
	/// </summary>
	public static void SetStartCostume(GameObject pHeroObject, HERO eHero)
	{
		Hero lpHero = FindHero(eHero);
		if (lpHero == null)
			lpHero = new HeroEx(eHero);
		if (lpHero.aCostumeEquipInfo == null)
			return;

		foreach (UserData.UserCostume lpCostume in lpHero.aCostumeEquipInfo)
		{
			if (lpCostume.Type < 1 || lpCostume.Type > 3 || lpCostume.ID == 0)
				continue;

			string strPrefabName = CostumePrefabName(lpCostume.ID);
			if (strPrefabName != null)
				ChangeCostume(pHeroObject, eHero, lpCostume.Type, strPrefabName);
		}
	}

	static string CostumePrefabName(int iID)
	{
		if (iID < 40000)
		{
			CostumePartData lpPart;
			return DataReader.Instance.CostumeDataDic.TryGetValue(iID, out lpPart) ? lpPart.PrefabName : null;
		}

		CostumeSetExData lpSet = DataReader.Instance.FindCostumeSetEx(iID);
		return (lpSet != null) ? lpSet.strPrefabName : null;
	}

	/// <summary>
	/// Lines a sprite up with the pixel grid: whole-pixel position and unit scale.
	/// </summary>
	public static void UISpriteSnap(GameObject pSprite)
	{
		if (!pSprite)
			return;

		Vector3 vPos = pSprite.transform.localPosition;
		pSprite.transform.localPosition = new Vector3((float)Math.Round(vPos.x), (float)Math.Round(vPos.y), vPos.z);
		pSprite.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Applies the graphic option of the save (iGraphic) to the map.
	/// </summary>
	public static void SetGraphic()
	{
		if (DataManager.Instance)
			DataManager.Instance.ApplyGraphicOption();
	}

	#endregion	// # 모델

	#region # 유저 스탯 ( 유물 )

	/// <summary>
	/// Stats with no treasure bought: multipliers at 1, the additive ones (critical damage 4,
	/// critical chance 8, special TV rest 13, treasure box chance 14) at 0.
	/// </summary>
	public static void DefalutStat()
	{
		for (int i = 0; i < UserStat.Length; ++i)
			UserStat[i] = IsAdditiveStat(i) ? 0m : 1.0m;
	}

	static bool IsAdditiveStat(int iIndex)
	{
		return iIndex == (int)USERSTAT.CDMG || iIndex == (int)USERSTAT.CRITICAL
			|| iIndex == (int)USERSTAT.GOLD_TIME || iIndex == (int)USERSTAT.TREASURE_TIME;
	}

	/// <summary>
	/// Recomputes every stat from the treasures bought and hands them to DataManager's inspector
	/// copies.
	/// </summary>
	public static void SetUserStat()
	{
		DefalutStat();
		for (int i = 0; i < UserStat.Length; ++i)
			UserStat[i] = CalcUserStat(i);

		if (DataManager.Instance)
			DataManager.Instance.ReInspector();
	}

	/// <summary>
	/// Recomputes the stat of one treasure after its level changed, and refreshes what depends on
	/// it: weapon prices (10), hit points (12, 15), damage.
	/// </summary>
	public static void ResetUserSet(int iIndex, bool bUIUpdate)
	{
		if (iIndex < 0 || iIndex >= UserStat.Length)
			return;

		UserStat[iIndex] = CalcUserStat(iIndex);
		if (DataManager.Instance)
			DataManager.Instance.ReInspector();

		if (iIndex == (int)USERSTAT.BUY_WEAPON)
			DataReader.Instance.SetWeaponList();

		if (InGameScene.Instance)
		{
			if (iIndex == (int)Artifact.Krishna || iIndex == (int)Artifact.Nguyen)
				InGameScene.Instance.UserHpUp();
			InGameScene.Instance.SetPlayerDamage();
			if (bUIUpdate)
				InGameScene.Instance.ReTextLabel();
		}
	}

	/// <summary>
	/// A treasure's stat from its LevelStat, which is in percent: multipliers 1 + LevelStat/100;
	/// the price and time cuts (10, 11) 1 - LevelStat/100; critical damage and chance and the box
	/// chance (4, 8, 14) LevelStat/100; the special TV rest (13) minus LevelStat seconds; the extra
	/// season days (2) 1 + level * increase / 100, as the treasure list shows them.
	/// </summary>
	static decimal CalcUserStat(int iIndex)
	{
		decimal mDefault = IsAdditiveStat(iIndex) ? 0m : 1.0m;
		List<UserData.UserTreasure> aInfo = UserData.GameData.UserTreasureInfo;
		List<ArtifactData> aData = DataReader.Instance.ArtifactDataList;
		if (aInfo == null || iIndex >= aInfo.Count || iIndex >= aData.Count || !aInfo[iIndex].TreasureBuy)
			return mDefault;

		decimal mPercent = (decimal)aData[iIndex].LevelStat;
		switch (iIndex)
		{
		case (int)USERSTAT.SEASON_FILM:
			return 1.0m + (decimal)aData[iIndex].LevelUpIncrease * aInfo[iIndex].TreasureLevel * 0.01m;
		case (int)USERSTAT.BUY_WEAPON:
		case (int)USERSTAT.QUEST_TIME:
			return 1.0m - mPercent * 0.01m;
		case (int)USERSTAT.CDMG:
		case (int)USERSTAT.CRITICAL:
		case (int)USERSTAT.TREASURE_TIME:
			return mPercent * 0.01m;
		case (int)USERSTAT.GOLD_TIME:
			return -mPercent;
		}
		return 1.0m + mPercent * 0.01m;
	}

	/// <summary>
	/// Sets the treasure that is upgraded automatically (-1 stops it), saves the choice and lets
	/// the field restart its upgrade loop.
	/// </summary>
	public static void ChangeAutoUpgradeTreasure(int iTreasure)
	{
		iAutoUpgradeTreasureSaveValue = iTreasure;
		UserData.GameData.iAutoUpgradeTreasure = iTreasure;

		if (InGameScene.Instance)
			InGameScene.Instance.OnChangeAutoUpgradeTreasure(iTreasure);
	}

	#endregion	// # 유저 스탯

	#region # 코스튬

	/// <summary>
	/// State of a costume part (id below 40000) or costume set (40000 and up) for a hero: NeedHero
	/// when the hero is not owned, Equip when worn, NeedEquip when bought, NeedGrade when the
	/// player's class is below the item's open class, else NeedBuy.
	/// </summary>
	public static CostumeState GetCostumeInfo(int iID, HERO eHero)
	{
		Hero lpHero = FindHero(eHero);
		if (lpHero == null)
			return CostumeState.NeedHero;

		if (lpHero.aCostumeEquipInfo != null)
		{
			foreach (UserData.UserCostume lpCostume in lpHero.aCostumeEquipInfo)
			{
				if (lpCostume.ID == iID && lpCostume.CostumeEquip)
					return CostumeState.Equip;
			}
		}

		if (HasCostume(lpHero, iID))
			return CostumeState.NeedEquip;

		CostumeData lpData = null;
		if (iID < 40000)
		{
			CostumePartData lpPart;
			if (DataReader.Instance.CostumeDataDic.TryGetValue(iID, out lpPart))
				lpData = lpPart;
		}
		else
		{
			lpData = DataReader.Instance.FindCostumeSetEx(iID);
		}

		if (lpData != null && lpData.OpenClass > UserData.GameData.Class)
			return CostumeState.NeedGrade;

		return CostumeState.NeedBuy;
	}

	static bool HasCostume(Hero lpHero, int iID)
	{
		if (lpHero.aCostumeBuyInfo == null)
			return false;

		foreach (UserData.UserCostume lpCostume in lpHero.aCostumeBuyInfo)
		{
			if (lpCostume.ID == iID)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Puts a bought item on the current hero's slot of that type (accessories, type 6, on the slot
	/// scExtend); a set (id 40000 and up, or type 1000) fills the five body slots. An id below 0
	/// takes the item off: an accessory slot is emptied, a body slot gets the hero's basic costume
	/// back. The bought list keeps the same equipped flags.
	/// </summary>
	public static void SetCostumeInfo(int iType, int iSlot, int iID, int iCategory)
	{
		Hero lpHero = lpCurrentHero;
		if (lpHero == null || lpHero.aCostumeEquipInfo == null)
			return;

		bool bSet = (iID >= 40000 || iType >= 1000);
		foreach (UserData.UserCostume lpSlot in lpHero.aCostumeEquipInfo)
		{
			bool bTarget = bSet ? (lpSlot.Type >= 1 && lpSlot.Type <= 5)
								: (lpSlot.Type == iType && (iType != 6 || lpSlot.scExtend == iSlot));
			if (!bTarget)
				continue;

			MarkBought(lpHero, lpSlot.ID, false, lpSlot.scExtend);

			if (iID >= 0)
			{
				lpSlot.ID = iID;
				lpSlot.Category = iCategory;
				lpSlot.CostumeEquip = true;
			}
			else if (lpSlot.Type == 6)
			{
				lpSlot.ID = 0;
				lpSlot.Category = 0;
				lpSlot.CostumeEquip = false;
			}
			else if (lpHero is HeroOrg)
			{
				lpSlot.ID = 9000 + (lpSlot.Type - 1);
				lpSlot.Category = (int)CostumeSet.COSTUME;
				lpSlot.CostumeEquip = true;
			}
			else
			{
				lpSlot.ID = 40000;
				lpSlot.Category = (int)CostumeSet.HEROEXBAS;
				lpSlot.CostumeEquip = true;
			}

			if (lpSlot.CostumeEquip)
				MarkBought(lpHero, lpSlot.ID, true, lpSlot.scExtend);

			if (lpSlot.Type == 6)
				SetAccessoryValue(lpSlot.ID, lpSlot.scExtend);
		}
	}

	static void MarkBought(Hero lpHero, int iID, bool bEquip, sbyte scExtend)
	{
		if (lpHero.aCostumeBuyInfo == null || iID == 0)
			return;

		foreach (UserData.UserCostume lpCostume in lpHero.aCostumeBuyInfo)
		{
			if (lpCostume.ID == iID)
			{
				lpCostume.CostumeEquip = bEquip;
				lpCostume.scExtend = scExtend;
			}
		}
	}

	/// <summary>
	/// Upgrade bonus of a costume item for a hero, from the hero's upgrade class and level; 0 for an
	/// item that cannot be upgraded.
	/// </summary>
	public static int CostumeUpgradeValue(int iID, ABILITYTYPE eType, Hero lpHero)
	{
		if (lpHero == null || lpHero.aCostumeUpgrade == null)
			return 0;

		UserData.CostumeUpgradeList lpUpgrade;
		if (!lpHero.aCostumeUpgrade.TryGetValue(iID, out lpUpgrade))
			return 0;

		return DataReader.Instance.CostumeUpgradeValue(iID, eType, lpUpgrade.Class, lpUpgrade.Level);
	}

	public static int CostumeUpgradeValue(int iID, ABILITYTYPE eType, HERO eHero)
	{
		return CostumeUpgradeValue(iID, eType, FindHero(eHero));
	}

	/// <summary>
	/// Price rate of a costume item for a hero: SHAREDCOSTUMEDISCOUNT when another owned hero has
	/// already bought the same item, else 1.
	/// </summary>
	public static float CostumeDiscountRate(int iID, HERO eHero)
	{
		foreach (Hero lpHero in m_aHeroList)
		{
			if (lpHero.eHero != eHero && HasCostume(lpHero, iID))
				return SHAREDCOSTUMEDISCOUNT;
		}
		return 1.0f;
	}

	/// <summary>
	/// Price rate of a cloak for a hero, by the same rule as CostumeDiscountRate.
	/// </summary>
	public static float CloakDiscountRate(int iID, HERO eHero)
	{
		foreach (Hero lpHero in m_aHeroList)
		{
			if (lpHero.eHero == eHero || lpHero.aCloakBuyInfo == null)
				continue;

			foreach (UserData.UserCloak lpCloak in lpHero.aCloakBuyInfo)
			{
				if (lpCloak.ID == iID && lpCloak.CloakBuy)
					return SHAREDCOSTUMEDISCOUNT;
			}
		}
		return 1.0f;
	}

	/// <summary>
	/// Effect value (percent) of a worn cloak of that category ("1".."10"), held within the highest
	/// value of that category's upgrade table.
	/// </summary>
	public static decimal GetCloakValue(decimal mValue, string strCategory)
	{
		int iCategory;
		if (!int.TryParse(strCategory, out iCategory))
			return mValue;

		int iMax = int.MinValue;
		foreach (CUpgradeData lpData in DataReader.Instance.CUpgradeDataList)
		{
			if (lpData.Category == iCategory && lpData.UpValue > iMax)
				iMax = lpData.UpValue;
		}

		return (iMax == int.MinValue) ? mValue : Math.Min(mValue, iMax);
	}

	#endregion	// # 코스튬

	#region # 의상 세트 효과 / 세트 완성 보너스

	/// <summary>
	/// Loads the numbers of a costume set's effect into SETVALUE0/SETVALUE1 at the effect's index.
	/// A basic-hero set s (below COSTUMESET_CATEGORY_MAX) has the effect ((s - 1) % 5) + 1 and reads
	/// CostumeSetData [s + 1]: iSetValue1 (chance, or hit count) and iSetValue2 (power). An
	/// extended hero's set has every effect, from its CostumeSetExData row.
	/// </summary>
	public static void SetCostumeSet(CostumeSet eSet)
	{
		for (int i = 0; i < SETVALUE0.Length; ++i)
		{
			SETVALUE0[i] = 0;
			SETVALUE1[i] = 0f;
		}

		int iSet = (int)eSet;
		if (eSet == CostumeSet.NONE || eSet == CostumeSet.HEROEXBAS || !DataReader.Instance)
			return;

		if (eSet < CostumeSet.COSTUMESET_CATEGORY_MAX)
		{
			CostumeSetData lpData;
			if (iSet < 0 || !DataReader.Instance.CostumeSetDataDic.TryGetValue(iSet + 1, out lpData))
				return;

			int iEffect = (iSet - 1) % 5 + 1;
			SETVALUE0[iEffect] = lpData.iSetValue1;
			SETVALUE1[iEffect] = lpData.iSetValue2;
		}
		else
		{
			CostumeSetExData lpEx = DataReader.Instance.FindCostumeSetExByCategory(iSet);
			if (lpEx == null)
				return;

			SETVALUE0[(int)CostumeSet.ADDATKDMG]	= (int)lpEx.fSEAtkRate;
			SETVALUE1[(int)CostumeSet.ADDATKDMG]	= lpEx.fSEAtkInc;
			SETVALUE0[(int)CostumeSet.ADDDEF]		= (int)lpEx.fSEMirrorRate;
			SETVALUE1[(int)CostumeSet.ADDDEF]		= lpEx.fSEMirrorPow;
			SETVALUE0[(int)CostumeSet.ADDHP]		= (int)lpEx.fSEHPPotionRate;
			SETVALUE0[(int)CostumeSet.ADDATKSPD]	= lpEx.iSEDeathCnt;
			SETVALUE0[(int)CostumeSet.ADDMOVSPD]	= (int)lpEx.fSEMovRate;
			SETVALUE1[(int)CostumeSet.ADDMOVSPD]	= lpEx.fSEMoveInc;
		}
	}

	/// <summary>
	/// The current hero's set-complete bonus record of a costume category, or null.
	/// </summary>
	public static UserData.CostumeSetBonus FindCostumeSetBonus(int iCategory)
	{
		return FindCostumeSetBonus(lpCurrentHero, iCategory);
	}

	static UserData.CostumeSetBonus FindCostumeSetBonus(Hero lpHero, int iCategory)
	{
		if (lpHero == null || lpHero.aCostumeSetBonus == null)
			return null;

		foreach (UserData.CostumeSetBonus lpBonus in lpHero.aCostumeSetBonus)
		{
			if (lpBonus.iCategory == iCategory)
				return lpBonus;
		}
		return null;
	}

	/// <summary>
	/// Gives every owned hero that has completed the set of a category a set-complete bonus
	/// record (status 0: ready to be bought). A basic set is complete with its 'value' parts bought
	/// (all five when 0); an extended set when it is bought. The basic categories 1 and 1001 have no
	/// bonus.
	/// </summary>
	public static void CheckCostumeSetBonus(int iCategory)
	{
		if (iCategory <= (int)CostumeSet.COSTUME || iCategory == (int)CostumeSet.HEROEXBAS || !DataReader.Instance)
			return;

		foreach (Hero lpHero in m_aHeroList)
		{
			if (lpHero.aCostumeSetBonus == null || FindCostumeSetBonus(lpHero, iCategory) != null)
				continue;

			bool bComplete = false;
			if (iCategory < (int)CostumeSet.COSTUMESET_CATEGORY_MAX)
			{
				CostumeSetData lpSet;
				if (DataReader.Instance.CostumeSetDataDic.TryGetValue(iCategory, out lpSet))
				{
					int[] aiPart = { lpSet.h_ID, lpSet.b_ID, lpSet.l_ID, lpSet.g_ID, lpSet.s_ID };
					int iParts = 0, iOwned = 0;
					foreach (int iPart in aiPart)
					{
						if (iPart == 0)
							continue;
						++iParts;
						if (HasCostume(lpHero, iPart))
							++iOwned;
					}
					int iNeed = (lpSet.value > 0) ? Math.Min(lpSet.value, iParts) : iParts;
					bComplete = (iParts > 0 && iOwned >= iNeed);
				}
			}
			else
			{
				CostumeSetExData lpEx = DataReader.Instance.FindCostumeSetExByCategory(iCategory);
				bComplete = (lpEx != null && HasCostume(lpHero, lpEx.ID));
			}

			if (bComplete)
				lpHero.aCostumeSetBonus.Add(new UserData.CostumeSetBonus(iCategory));
		}
	}

	/// <summary>
	/// Bonus (a fraction) of a completed set of that costume class: 0.05 for class 1, 0.1 for 2,
	/// 0.2 for 3.
	/// </summary>
	public static decimal CostumeSetCompleteBonusVal(int iClass)
	{
		decimal[] amBonus = { 0m, 0.05m, 0.1m, 0.2m };
		return amBonus[iClass];
	}

	/// <summary>
	/// End of a purchased bonus: COSTUMESETBONUSDAYS after the purchase.
	/// </summary>
	public static DateTime FindCostumeSetBonusLimitUtcTime(DateTime rPurchaseUtcTime)
	{
		return rPurchaseUtcTime.AddDays(COSTUMESETBONUSDAYS);
	}

	/// <summary>
	/// Damage multiplier of the current hero's running set-complete bonuses: 1 plus the bonus of
	/// each one. A set the hero is wearing gives none (its label greys out).
	/// </summary>
	public static decimal CalcCostumeSetCompleteBonus()
	{
		decimal mBonus = 1.0m;
		Hero lpHero = lpCurrentHero;
		if (lpHero == null || lpHero.aCostumeSetBonus == null)
			return mBonus;

		int iWornCategory = (lpHero.eCurrentCostumeSet != CostumeSet.NONE && lpHero.aCostumeEquipInfo != null && lpHero.aCostumeEquipInfo.Count > 0)
							? lpHero.aCostumeEquipInfo[0].Category : -1;
		foreach (UserData.CostumeSetBonus lpBonus in lpHero.aCostumeSetBonus)
		{
			if (lpBonus.sbStatus <= 0 || lpBonus.iCategory == iWornCategory)
				continue;
			if (CalcRemainUtcTime(FindCostumeSetBonusLimitUtcTime(lpBonus.rPurchaseUtcTime)).Ticks <= 0)
				continue;

			mBonus += CostumeSetCompleteBonusVal(DataReader.Instance.GetCostumeCategoryClass(lpBonus.iCategory));
		}
		return mBonus;
	}

	/// <summary>
	/// Puts the current set-complete bonus into COSTUMEUPGRADEBONUS and the player's damage.
	/// </summary>
	public static void ApplyCostumeSetCompleteBonus()
	{
		m_bCompleteBonusApplied = true;
		COSTUMEUPGRADEBONUS = (BigDecimal)CalcCostumeSetCompleteBonus();
		if (InGameScene.Instance)
			InGameScene.Instance.SetPlayerDamage();
	}

	/// <summary>
	/// Starts a bought set-complete bonus (status 1 from now). The caller takes the price.
	/// </summary>
	public static void OnPurchaseCostumeSetCompleteBonus(int iCategory, bool bApply)
	{
		UserData.CostumeSetBonus lpBonus = FindCostumeSetBonus(iCategory);
		if (lpBonus == null)
			return;

		lpBonus.sbStatus = 1;
		lpBonus.rPurchaseUtcTime = DateTime.UtcNow;
		MissionManager.OnStartCostumeSetBonusApply(iCategory);

		if (bApply)
		{
			ApplyCostumeSetCompleteBonus();
			if (InGameScene.Instance)
				InGameScene.Instance.OnChangeCostumeSetBonusInfo();
		}

		DataManager.SaveUserData(SAVEPOINT.SHOP, false, true);
	}

	static bool m_bCompleteBonusApplied = false;

	/// <summary>
	/// Run every frame: a bonus whose time is over goes back to status 0 (can be bought again), and
	/// the bonus and the screens are refreshed. The first run of a play applies the saved bonuses.
	/// </summary>
	public static void CheckCostumeSetBonusElapsed()
	{
		Hero lpHero = lpCurrentHero;
		if (lpHero == null || lpHero.aCostumeSetBonus == null)
			return;

		bool bChanged = false;
		foreach (UserData.CostumeSetBonus lpBonus in lpHero.aCostumeSetBonus)
		{
			if (lpBonus.sbStatus > 0 && CalcRemainUtcTime(FindCostumeSetBonusLimitUtcTime(lpBonus.rPurchaseUtcTime)).Ticks <= 0)
			{
				lpBonus.sbStatus = 0;
				bChanged = true;
			}
		}

		if (bChanged || !m_bCompleteBonusApplied)
		{
			ApplyCostumeSetCompleteBonus();
			if (InGameScene.Instance)
				InGameScene.Instance.OnChangeCostumeSetBonusInfo();
		}
	}

	#endregion	// # 의상 세트

	#region # 보조장비

	/// <summary>
	/// The accessory slot (0 base, 1.. extension) where the current hero wears an accessory of that
	/// category, or -1. Without bAllSlot an extension slot counts only while the extension runs.
	/// The slot's effect is refreshed from the accessory's data.
	/// </summary>
	public static sbyte AccessaryEquipSlot(int iCategory, bool bAllSlot)
	{
		Hero lpHero = lpCurrentHero;
		if (lpHero == null || lpHero.aCostumeEquipInfo == null)
			return -1;

		foreach (UserData.UserCostume lpSlot in lpHero.aCostumeEquipInfo)
		{
			if (lpSlot.Type != 6 || lpSlot.ID == 0 || !lpSlot.CostumeEquip || lpSlot.Category != iCategory)
				continue;
			if (lpSlot.scExtend < 0 || lpSlot.scExtend >= g_aACInfluence.Length)
				continue;
			if (!bAllSlot && lpSlot.scExtend > 0 && CalcRemainUtcTime(UserData.GameData.rUserAccessaryExtendLimitUtcTime).Ticks <= 0)
				continue;

			SetAccessoryValue(lpSlot.ID, lpSlot.scExtend);
			return lpSlot.scExtend;
		}
		return -1;
	}

	/// <summary>
	/// Sets a slot's effect from its accessory (Value00 is the percent p): category 3 (enemy hit
	/// points) 1 - p, category 4 (quest price cut, used as 1 - value) p, category 7 1 + p for each
	/// max-level pet (ChangeAC7Value), the others 1 + p. An empty slot has no effect.
	/// </summary>
	public static void SetAccessoryValue(int iID, sbyte scSlot)
	{
		if (scSlot < 0 || scSlot >= g_aACInfluence.Length)
			return;

		CostumePartData lpData;
		if (iID == 0 || !DataReader.Instance.CostumeDataDic.TryGetValue(iID, out lpData))
		{
			m_aiACCategory[scSlot] = 0;
			m_aiACPercent[scSlot] = 0;
		}
		else
		{
			m_aiACCategory[scSlot] = lpData.Category;
			m_aiACPercent[scSlot] = lpData.Value00;
		}
		ApplyACValue(scSlot);
	}

	/// <summary>
	/// Category 7's effect grows with the number of max-level pets equipped.
	/// </summary>
	public static void ChangeAC7Value(int iCount, sbyte scSlot)
	{
		if (scSlot < 0 || scSlot >= g_aACInfluence.Length)
			return;

		m_aiAC7Count[scSlot] = iCount;
		ApplyACValue(scSlot);
	}

	static void ApplyACValue(int iSlot)
	{
		decimal mPercent = m_aiACPercent[iSlot] * 0.01m;
		switch (m_aiACCategory[iSlot])
		{
		case 0:	g_aACInfluence[iSlot].mValue = 1.0m;									break;
		case 3:	g_aACInfluence[iSlot].mValue = 1.0m - mPercent;						break;
		case 4:	g_aACInfluence[iSlot].mValue = mPercent;								break;
		case 7:	g_aACInfluence[iSlot].mValue = 1.0m + mPercent * m_aiAC7Count[iSlot];	break;
		default: g_aACInfluence[iSlot].mValue = 1.0m + mPercent;						break;
		}
	}

	#endregion	// # 보조장비

	#region # 스킬

	/// <summary>
	/// Raises a production skill one level when it is below its maximum, open, and both costs can be
	/// paid; the costs are spent. False when nothing happened.
	/// </summary>
	public static bool UpgradePDSkill(PDSKILL eSkill)
	{
		PDSkillData lpData = DataReader.Instance.FindPDSkill(eSkill);
		PDSkillInfo lpInfo = UserData.FindPDSkill(eSkill);
		if (lpData == null || lpInfo == null || lpInfo.iLevel >= lpData.iMaxLevel || !PDSkillHelper.CheckLimit(eSkill))
			return false;

		for (int i = 0; i < lpData.raUpCost.Length; ++i)
		{
			if (lpData.raUpCost[i] != null && !DataManager.Instance.TryUseUserGameResource(lpData.raUpCost[i].eType, lpData.CalcCost(i, lpInfo.iLevel), false))
				return false;
		}
		for (int i = 0; i < lpData.raUpCost.Length; ++i)
		{
			if (lpData.raUpCost[i] != null)
				DataManager.Instance.TryUseUserGameResource(lpData.raUpCost[i].eType, lpData.CalcCost(i, lpInfo.iLevel), true);
		}

		lpInfo.iLevel++;

		if (InGameScene.Instance)
		{
			InGameScene.Instance.SetPlayerDamage();
			InGameScene.Instance.ReTextLabel();
		}
		if (MenuControl.Instance)
			MenuControl.Instance.BroadcastMessage("MsgChangeGameResource", SendMessageOptions.DontRequireReceiver);

		DataManager.SaveUserData(SAVEPOINT.SHOP, false, true);
		return true;
	}

	#endregion	// # 스킬

	#region # 광고 보상

	/// <summary>
	/// A video ad was watched to the end: kind 1 gives jewels, 2 coins, 3 gift coupons (ItemList
	/// pays them), that kind's free cooldown starts and the day's free count goes up.
	/// </summary>
	public static void ProvideVideoAdReward(int iType)
	{
		if (iType < 1 || iType > 3)
			return;

		if (iType == 1)			UserData.GameData.FreeJewelTime = 1;
		else if (iType == 2)	UserData.GameData.FreeCoinTime = 1;
		else					UserData.GameData.FreeGifticonTime = 1;

		UserData.GameData.iFreeGainCount++;
		if (GameUIScene.Instance)
			GameUIScene.Instance.CFTimeStart(iType - 1);

		if (ItemList.Instance)
		{
			ItemList.Instance.ApplyCFResult(iType);
			ItemList.Instance.OnCFResult(iType);
			ItemList.Instance.OnChangeFreeGainLimitState();
		}

		DataManager.SaveUserData(SAVEPOINT.SHOP, false, true);
	}

	/// <summary>
	/// The Tnk video ad failed: no reward, and the free-reward buttons are shown again as they are.
	/// </summary>
	public static void OnTnkVideoAdFailed(int iAward)
	{
		Debug.Log("Video ad failed, no reward : " + iAward);
		if (ItemList.Instance)
			ItemList.Instance.OnChangeFreeGainLimitState();
	}

	/// <summary>
	/// Offerwall points become jewels one for one (kind 1). Returns the points spent, which the ad
	/// handler then takes from the offerwall account; 0 when nothing was given.
	/// </summary>
	public static int ProvideOffferWalllAdReward(int iType, int iPoint)
	{
		if (iType != 1 || iPoint <= 0)
			return 0;

		UserData.GameData.UserJewel += iPoint;
		if (FontManager.Instance)
			FontManager.Instance.CreateFont(0, 5, iPoint.ToString(), true);
		if (InGameScene.Instance)
			InGameScene.Instance.ReTextLabel();

		DataManager.SaveUserData(SAVEPOINT.SHOP, false, true);
		return iPoint;
	}

	#endregion	// # 광고 보상

	/// <summary>
	/// Answer of the Kakao unlink (account withdrawal): on success the app ends, as the popup told
	/// the player; a failure goes back to the popup.
	/// </summary>
	public static void OnKakaoUninkResult(WEBRESULT pResult)
	{
		bool bSuccess = (pResult.eResult == WEBRESULT.CODE.SUCCESS);
		if (KakaoPopup.Instance)
			KakaoPopup.Instance.SendMessage("MsgKakaoUnlinkResult", bSuccess, SendMessageOptions.DontRequireReceiver);

		if (bSuccess)
			Application.Quit();
	}
}
