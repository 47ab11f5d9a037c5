// Costumes, cloaks, heroes and class, PD skills, as the player runs them.
using Xunit;
using static GameRun;

/// <summary>
/// Each test drives the game's UI by object path through GameRun. It checks the text that run.Do
/// returns for the shown objects, then checks the coins, gems and hero data that the clicks change
/// in UserData and GameManager.
/// </summary>
public class CostumeHeroSkillTests
{
	/// <summary>
	/// These are local copies of the GameRun roots, so the paths below can be built from constants.
	/// </summary>
	const string POPUP = GameRun.POPUP;
	const string INGAME = GameRun.INGAME;
	const string COSTUME = INGAME + "/UI/Lists/Costume";
	const string HEROPOINT = "World/pStartPoint/HeroPoint";

	/// <summary>
	/// Starts at the main screen and opens the costume list through the weapon tab's costume
	/// button; each test that starts here begins on the Head tab.
	/// </summary>
	static GameRun ToCostumes()
	{
		GameRun run = GameRun.ToMainScreen();
		run.Do("click " + INGAME + "/UI/Tabs/Weapon", "wait 0.1", "click " + INGAME + "/Lists/Weapon/CostumeBtn", "wait 0.1");
		return run;
	}

	/// <summary>
	/// Builds the path to one costume row, such as COSTUME/Parts/Head/ScrollView/Center/9010.
	/// </summary>
	static string Row(string strTab, int iID)
	{
		return COSTUME + "/Parts/" + strTab + "/ScrollView/Center/" + iID;
	}

	/// <summary>
	/// Opens the tab, clicks the row's button and confirms both popups. The popup is shown before
	/// each OK, so the returned text holds the purchase question that callers check, such as "Buy
	/// Knight Helm for 100?".
	/// </summary>
	static string Buy(GameRun run, string strTab, int iID)
	{
		return run.Do("click " + COSTUME + "/Tabs/" + strTab, "wait 0.1", "click " + Row(strTab, iID) + "/Btn", "wait 0.1",
			"show " + POPUP, "click " + POPUP + "/BasePopup/OK", "wait 0.1", "show " + POPUP, "click " + POPUP + "/ResultPopup/OK", "wait 0.1");
	}

	[Fact]
	public void BuyEquipAndUpgradeACostumePart()
	{
		GameRun run = ToCostumes();
		// With no gift coins, the click on an unowned row goes straight to a ResultPopup and no
		// BasePopup confirm is clicked.
		string s = run.Do("click " + Row("Head", 9010) + "/Btn", "wait 0.1", "show " + POPUP, "click " + POPUP + "/ResultPopup/OK", "wait 0.1");
		Has(s, "Not enough gift coins.");
		Assert.Equal(0, UserData.GameData.SpecialCoin);

		UserData.GameData.SpecialCoin = 250;
		s = Buy(run, "Head", 9010);
		Has(s, "Buy Knight Helm for 100?");
		// The helm costs 100, so 250 - 100 leaves 150.
		Assert.Equal(150, UserData.GameData.SpecialCoin);
		// A second click on a row that is already owned equips it rather than buying it again.
		s = run.Do("click " + Row("Head", 9010) + "/Btn", "wait 0.1", "show " + Row("Head", 9010), "show " + HEROPOINT, "show " + COSTUME + "/Preview");
		Has(s, "Equip \"Equipped\"");
		Assert.Contains("Head02", s.Substring(0, s.IndexOf("Preview")));
		Assert.Contains("Head02", s.Substring(s.IndexOf("Preview")));
		Assert.DoesNotContain("Head01", s);

		// Upgrading a level costs jewels and attack stones; too few jewels are refused.
		UserData.GameData.UserAtkStone = 5;
		s = run.Do("click " + Row("Head", 9010) + "/UpBtn", "wait 0.1", "click " + POPUP + "/CostumeUpgradePopup/LvUp", "wait 0.1", "show " + POPUP);
		Has(s, "Label \"Not enough gems to upgrade.\"");
		// A refused upgrade takes no attack stones.
		Assert.Equal(5, UserData.GameData.UserAtkStone);
		UserData.GameData.UserJewel = 30;
		s = run.Do("click " + POPUP + "/ResultPopup/OK", "wait 0.1", "click " + POPUP + "/CostumeUpgradePopup/LvUp", "wait 0.1", "show " + POPUP);
		Has(s, "Level \"+1\"");
		// One level takes 20 gems and 2 attack stones: 30 - 20 = 10, and 5 - 2 = 3.
		Assert.Equal(10, UserData.GameData.UserJewel);
		Assert.Equal(3, UserData.GameData.UserAtkStone);
		Assert.Equal(1, GameManager.lpCurrentHero.aCostumeUpgrade[9010].Level);
	}

	[Fact]
	public void CompleteASetSaveItOnAShortKeyAndSwitchWithIt()
	{
		GameRun run = ToCostumes();
		UserData.GameData.SpecialCoin = 500;
		string[] astrTab = { "Head", "Body", "Pants", "Hand", "Foot" };
		for (int i = 0; i < 5; ++i)
		{
			// Buys and equips IDs 9010 to 9014, one on each tab; the five together use all 500
			// coins.
			Buy(run, astrTab[i], 9010 + i);
			run.Do("click " + Row(astrTab[i], 9010 + i) + "/Btn", "wait 0.1");
		}
		Assert.Equal(0, UserData.GameData.SpecialCoin);
		string s = run.Do("show " + COSTUME + "/CharInfo");
		// Carriage returns are removed so that the indented child line matches the "\n" in the
		// expected text.
		Assert.Contains("Set\n    Label \"Set bonus +10%\"", s.Replace("\r", ""));
		Has(s, "Item [costume_foot_2]");

		// The basic suit (category 1) goes on key 1, then the key worn from the main screen.
		s = run.Do("click " + Row("Foot", 9004) + "/ShortKey", "wait 0.1", "click " + Row("Foot", 9004) + "/AssignShortKey/1", "wait 0.1", "show " + Row("Foot", 9004));
		Has(s, "No [Arm_Set_02]");
		// Slot 0 of the short-key array is key 1.
		Assert.Equal(1, GameManager.lpCurrentHero.aCostumeShortKey[0].aEquipID[0]);
		// The bar shows key 1 set but not worn, then worn.
		s = run.Do("click " + COSTUME + "/Back", "wait 0.1", "show " + HEROPOINT, "show " + INGAME + "/UI/ShortKeyCostume/1");
		// Before the key is pressed, the hero still wears the bought Head02, and key 1 shows as
		// assigned with the set marker.
		Has(s, "Head02", "Key [costumekey_1]", "Set [costumekey_set]");
		s = run.Do("click " + INGAME + "/UI/ShortKeyCostume/1", "wait 0.1", "show " + HEROPOINT, "show " + INGAME + "/UI/ShortKeyCostume/1");
		Has(s, "Head01", "Key [costumekey_1_on]");
		Assert.DoesNotContain("Head02", s);
	}

	[Fact]
	public void ExtendAccessorySlotsAndWearASecondAccessory()
	{
		GameRun run = ToCostumes();
		string s = run.Do("click " + COSTUME + "/ExtendSlot/Buy", "wait 0.1", "show " + POPUP, "click " + POPUP + "/BasePopup/Cancel", "wait 0.1");
		Has(s, "BasePopup");
		// Cancelling the confirm leaves the extension time at zero ticks.
		Assert.Equal(0, UserData.GameData.rUserAccessaryExtendLimitUtcTime.Ticks);

		UserData.GameData.UserHonor = 100;
		UserData.GameData.SpecialCoin = 100;
		s = run.Do("click " + COSTUME + "/ExtendSlot/Buy", "wait 0.1", "show " + COSTUME + "/CharInfo/Slots/6");
		// Slot 6 no longer shows the Stop marker once the extension is bought, and the 100 honor
		// is used up.
		Assert.DoesNotContain("Stop", s);
		Assert.Equal(0, UserData.GameData.UserHonor);
		Buy(run, "Accessary", 9015);
		s = run.Do("click " + Row("Accessary", 9015) + "/Btn", "wait 0.1", "click " + Row("Accessary", 9015) + "/AssignSlot/1", "wait 0.1",
			"show " + COSTUME + "/CharInfo/Slots");
		Has(s, "Item [costume_acc_2]");
		// Both accessories are equipped at once: 9005 and the new 9015 in slot 1.
		Assert.Equal(CostumeState.Equip, GameManager.GetCostumeInfo(9005, global::HERO.BASICMALE));
		Assert.Equal(CostumeState.Equip, GameManager.GetCostumeInfo(9015, global::HERO.BASICMALE));
	}

	[Fact]
	public void BuyEquipAndUpgradeACloak()
	{
		GameRun run = ToCostumes();
		string strRow = Row("Cloak", 8001);
		string s = run.Do("click " + COSTUME + "/Tabs/Cloak", "wait 0.1", "show " + COSTUME + "/Parts/Cloak");
		Has(s, "8002");
		// The class-gated cloak 8002 is listed with its class requirement while 8001 can be
		// bought.
		Has(s, "Label \"Needs class 1\"");

		UserData.GameData.SpecialCoin = 120;
		s = run.Do("click " + strRow + "/Btn", "wait 0.1", "click " + POPUP + "/BasePopup/OK", "wait 0.1", "click " + POPUP + "/ResultPopup/OK", "wait 0.1",
			"click " + strRow + "/Btn", "wait 0.1", "show " + strRow);
		Has(s, "EquipLabel \"Equipped\"");
		// The cloak costs 100 coins: 120 - 100 = 20.
		Assert.Equal(20, UserData.GameData.SpecialCoin);
		Assert.True(GameManager.lpCurrentHero.aCloakEquipInfo[0].CloakEquip);

		s = run.Do("click " + strRow + "/UpBtn", "wait 0.1", "click " + POPUP + "/CloakUpgradePopup/LvUp", "wait 0.1", "show " + POPUP);
		Has(s, "Not enough gems.");
		UserData.GameData.UserJewel = 5;
		s = run.Do("click " + POPUP + "/ResultPopup/OK", "wait 0.1", "click " + POPUP + "/CloakUpgradePopup/LvUp", "wait 0.1", "show " + POPUP);
		Has(s, "Level \"Lv.2\"");
		// Cloak level 2 costs 10 gift coins and 5 gems here: 20 - 10 = 10, and 5 - 5 = 0.
		Assert.Equal(10, UserData.GameData.SpecialCoin);
		Assert.Equal(0, UserData.GameData.UserJewel);
	}

	[Fact]
	public void ClassUpThenBuyASecondHeroThatKeepsItsOwnCostume()
	{
		GameRun run = ToCostumes();
		UserData.GameData.SpecialCoin = 100;
		Buy(run, "Head", 9010);
		run.Do("click " + Row("Head", 9010) + "/Btn", "wait 0.1");
		string s = run.Do("click " + COSTUME + "/Woman", "wait 0.1", "click " + COSTUME + "/BuyHero", "wait 0.1", "show " + POPUP, "click " + POPUP + "/ResultPopup/OK", "wait 0.1");
		// The second hero cannot be bought at class 0.
		Has(s, "Needs class 1");

		UserData.GameData.Level = 5;
		UserData.GameData.UserJewel = 550;
		UserData.GameData.Gifticon = 1;
		UserData.GameData.UserAtkStone = 10;
		s = run.Do("click " + COSTUME + "/Back", "wait 0.1", "click " + INGAME + "/UI/Tabs/Pet", "wait 0.1", "click " + INGAME + "/Lists/Pet/m_lpHeroClassView/m_lpUpgradeBtn", "wait 0.1",
			"click " + POPUP + "/BasePopup/OK", "wait 0.1", "show " + POPUP, "click " + POPUP + "/ResultPopup/OK", "wait 0.1", "show " + INGAME + "/Lists/Pet/m_lpHeroClassView");
		Assert.Equal(1, UserData.GameData.Class);
		// Class 1 costs 50 gems: 550 - 50 = 500.
		Assert.Equal(500, UserData.GameData.UserJewel);
		Has(s, "m_lpLevelLabel \"Lv.1\"");

		s = run.Do("click " + INGAME + "/UI/Tabs/Weapon", "wait 0.1", "click " + INGAME + "/Lists/Weapon/CostumeBtn", "wait 0.1", "click " + COSTUME + "/Woman", "wait 0.1",
			"click " + COSTUME + "/BuyHero", "wait 0.1", "show " + POPUP, "click " + POPUP + "/HeroPurchasePopup/OK", "wait 0.1", "show " + HEROPOINT);
		// The hero price popup shows 500, the exact gems left, so the purchase brings UserJewel to
		// 0.
		Has(s, "Count \"500\"");
		Assert.Equal(global::HERO.BASICFEMALE, UserData.GameData.eCurrentHero);
		Assert.Equal(0, UserData.GameData.UserJewel);
		// The new hero starts in the basic suit, not in the Head02 bought for the male hero.
		Has(s, "SuitBasic");
		s = run.Do("show " + COSTUME + "/Parts/Set", "click " + Row("Set", 40000) + "/UpBtn", "wait 0.1", "show " + POPUP);
		Has(s, "Name \"Red suit\"");
		Has(s, "CostumeSetExUpgradePopup", "HP \"HP +22%\"");
		run.Do("click " + POPUP + "/CostumeSetExUpgradePopup/Exit", "wait 0.1");

		s = run.Do("click " + COSTUME + "/Man", "wait 0.1", "show " + HEROPOINT);
		Assert.Equal(global::HERO.BASICMALE, UserData.GameData.eCurrentHero);
		// Switching back to the male hero restores his own equipped Head02.
		Has(s, "Head02");
	}

	[Fact]
	public void LearnAndUpgradeAPDSkillThatRaisesBattleDamage()
	{
		GameRun run = GameRun.ToMainScreen();
		string strRow = INGAME + "/Lists/PDSkill/ScrollView/Center/AWAKEN";
		string s = run.Do("click " + INGAME + "/UI/Tabs/PDSkill", "wait 0.1", "click " + strRow + "/Btn", "wait 0.1", "show " + strRow);
		// With no coins the learn click leaves the skill at level 0 and the button on the
		// Common_02 background.
		Has(s, "m_lpLevel \"Lv.0\"");
		Has(s, "m_lpBtnBG [Common_02]");

		InGameScene.Instance.UserCoin = new SharpBag.Math.BigDecimal(3000);
		UserData.GameData.UserAtkStone = 3;
		SharpBag.Math.BigDecimal mBefore = InGameScene.Instance.PlayerDamage;
		s = run.Do("click " + INGAME + "/UI/Tabs/Weapon", "wait 0.1", "click " + INGAME + "/UI/Tabs/PDSkill", "wait 0.1",
			"click " + strRow + "/Btn", "wait 0.1", "click " + strRow + "/Btn", "wait 0.1", "show " + strRow);
		Has(s, "m_lpLevel \"Lv.2\"");
		Has(s, "m_lpStat \"Now: +10%\"");
		// Two levels take one attack stone each (3 - 1 - 1 = 1), and more than 2000 of the 3000
		// coins.
		Assert.Equal(1, UserData.GameData.UserAtkStone);
		Assert.True(InGameScene.Instance.UserCoin < new SharpBag.Math.BigDecimal(1000));
		Assert.True(InGameScene.Instance.PlayerDamage > mBefore);
	}
}
