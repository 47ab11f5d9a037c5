// Quests, weapons and treasures, as the player runs them from the main screen.
using SharpBag.Math;
using Xunit;
using static GameRun;

public class QuestWeaponTreasureTests
{
	const string INGAME = GameRun.INGAME;
	const string POPUP = GameRun.POPUP;
	const string WEAPON = INGAME + "/Lists/Weapon";
	const string TREASURE = INGAME + "/Lists/Treasure/ScrollView/Center/";

	// Coin as the battle brings it, taken in the way the game takes it in.
	static void GiveCoin(BigDecimal mCoin, bool bSet = false)
	{
		InGameScene.Instance.UserCoin = (bSet ? 0 : InGameScene.Instance.UserCoin) + mCoin;
		InGameScene.Instance.ReTextLabel();
	}

	[Fact]
	public void WeaponGoesUpLevelByLevelAndMovesOnAfterFive()
	{
		GameRun run = GameRun.ToMainScreen();
		string strRow = WEAPON + "/ScrollView/Center/2000/Info";
		WeaponData lpFirst = DataReader.Instance.WeaponDataDic[1];

		// 10 coins do not buy the first level: the button stays grey and nothing is spent.
		GiveCoin(10, true);
		string strShown = run.Do("click " + strRow + "/Btn", "show " + strRow);
		Assert.Contains("BtnImage [Common_02]", strShown);
		Assert.True(InGameScene.Instance.UserCoin >= (BigDecimal)10);
		Assert.Equal(0, UserData.GameData.UserWeaponLevel);

		GiveCoin(100000);
		BigDecimal mBefore = InGameScene.Instance.UserCoin;
		BigDecimal mSpent = 0;
		for (int i = 0; i < 5; i++)
		{
			mSpent += lpFirst.info[i].BigCost;
			BigDecimal mAttack = InGameScene.Instance.PlayerDamage;
			strShown = run.Do("click " + strRow + "/Btn", "show " + strRow);
			// Each level, and the next weapon that the fifth buys, raises the hero's attack.
			Assert.True(InGameScene.Instance.PlayerDamage > mAttack);
			if (i < 4)
			{
				Assert.Contains("Level \"Lv. " + (i + 1) + "\"", strShown);
				Assert.Contains("Attack \"" + GameManager.ChangeMoney(lpFirst.info[i + 1].BigDamage.ToString()) + "\"", strShown);
				Assert.Contains("Money \"" + GameManager.ChangeMoney(lpFirst.info[i + 1].BigCost.ToString()) + "\"", strShown);
			}
		}
		Assert.Contains("Level \"Lv. 5\"", strShown);
		Assert.Contains("Money \"MAX\"", strShown);
		Assert.Equal(2, UserData.GameData.UserWeaponIndex);
		Assert.Equal(0, UserData.GameData.UserWeaponLevel);
		// The battle may bring a few coins meanwhile.
		Assert.InRange(InGameScene.Instance.UserCoin - (mBefore - mSpent), (BigDecimal)0, (BigDecimal)100);

		// The panel of the weapon in hand buys every level the coins cover, and the next weapon.
		strShown = run.Do("show " + WEAPON + "/Now");
		Assert.Contains("Name \"Iron Sword\"", strShown);
		Assert.Contains("Upgrade \"Lv.0 ▶ Lv.5\"", strShown);
		strShown = run.Do("click " + WEAPON + "/Now/Btn", "show " + WEAPON + "/Now");
		Assert.Equal(3, UserData.GameData.UserWeaponIndex);
		Assert.Contains("Name \"Steel Sword\"", strShown);
	}

	[Fact]
	public void AutoWeaponUpgradeNeedsATicketThenSpendsTheCoinsAsTheyCome()
	{
		GameRun run = GameRun.ToMainScreen();
		string strShown = run.Do("click " + INGAME + "/UI/AutoWeapon", "wait 0.1", "show " + POPUP);
		Assert.Contains("No auto tickets left.", strShown);
		Assert.False(UserData.GameData.bAutoWeaponUpgrade);

		UserData.GameData.iAutoProceedTicket = 1;
		strShown = run.Do("click " + POPUP + "/BasePopup/Cancel", "wait 0.1", "click " + INGAME + "/UI/AutoWeapon", "wait 0.1", "show " + POPUP);
		Assert.Contains("Auto tickets 0/10", strShown);
		Assert.True(UserData.GameData.bAutoWeaponUpgrade);

		GiveCoin(1000);
		Assert.True(UserData.GameData.UserWeaponIndex > 1);
		Assert.True(InGameScene.Instance.UserCoin < DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].info[UserData.GameData.UserWeaponLevel].BigCost);
	}

	[Fact]
	public void TreasuresAreBoughtWithFilmOrGemsAndRaiseTheHerosStats()
	{
		GameRun run = GameRun.ToMainScreen();
		run.Do("click " + INGAME + "/UI/Tabs/Treasure", "wait 0.1");
		// A new game upgrades the first treasure by itself; the player turns that off first.
		run.Do("click " + TREASURE + "300/AutoUpgrade");
		Assert.Equal(-1, GameManager.iAutoUpgradeTreasure);

		// No film: the film treasure's button is grey and a tap spends nothing.
		string strShown = run.Do("click " + TREASURE + "312/Btn", "show " + TREASURE + "312");
		Assert.Contains("BtnImage [Common_02]", strShown);
		Assert.Contains("Level \"Lv. 0\"", strShown);

		InGameScene.Instance.UserFilm = 100;
		InGameScene.Instance.ReTextLabel();
		string strHp = run.Do("show " + INGAME + "/Hud/Char/HpLabel");
		strShown = run.Do("click " + TREASURE + "312/Btn", "click " + TREASURE + "312/Btn", "show " + TREASURE + "312");
		Assert.Contains("Level \"Lv. 2\"", strShown);
		Assert.Contains("Stat \"4%\"", strShown);
		Assert.Equal((BigDecimal)(100 - 30 - 30), InGameScene.Instance.UserFilm);
		Assert.Equal(1.04m, GameManager.UserStat[12]);
		Assert.NotEqual(strHp, run.Do("show " + INGAME + "/Hud/Char/HpLabel"));

		// Gem treasures ask first; OK takes the gems.
		UserData.GameData.UserJewel = 60;
		InGameScene.Instance.ReTextLabel();
		strShown = run.Do("click " + TREASURE + "315/Btn", "wait 0.1", "show " + POPUP + "/BasePopup/Label");
		Assert.Contains("Upgrade Scepter for 50?", strShown);
		strShown = run.Do("click " + POPUP + "/BasePopup/OK", "wait 0.1", "show " + TREASURE + "315");
		Assert.Contains("Level \"Lv. 1\"", strShown);
		Assert.Equal(10, UserData.GameData.UserJewel);
		Assert.Equal(1.1m, GameManager.UserStat[15]);
		// 10 gems left: the gem treasure is refused.
		Assert.Contains("BtnImage [Common_02]", run.Do("show " + TREASURE + "315"));

		// Auto upgrade of another treasure spends the film that is left.
		strShown = run.Do("click " + TREASURE + "301/AutoUpgrade", "wait 1", "show " + TREASURE + "301");
		Assert.Equal(1, GameManager.iAutoUpgradeTreasure);
		Assert.True(UserData.GameData.UserTreasureInfo[1].TreasureLevel >= 3);
		Assert.Contains("Level \"Lv. " + UserData.GameData.UserTreasureInfo[1].TreasureLevel + "\"", strShown);
		Assert.True(InGameScene.Instance.UserFilm < DataReader.Instance.ArtifactDataList[1].BuyPrice);
	}

	[Fact]
	public void BoughtTreasuresKeepTheirStatPriceAndTheAttackOverARestart()
	{
		GameRun run = GameRun.ToMainScreen();
		run.Do("click " + INGAME + "/UI/Tabs/Treasure", "wait 0.1", "click " + TREASURE + "300/AutoUpgrade");
		// Film and gems for two levels of 303 and 315, as the battle and the mail bring them.
		InGameScene.Instance.UserFilm = 20;
		UserData.GameData.UserJewel = 100;
		InGameScene.Instance.ReTextLabel();
		for (int i = 0; i < 2; i++)
			run.Do("click " + TREASURE + "303/Btn", "click " + TREASURE + "315/Btn", "wait 0.1", "click " + POPUP + "/BasePopup/OK", "wait 0.1");
		string[] astrShow = { "show " + TREASURE + "303/Stat", "show " + TREASURE + "303/Btn/Money", "show " + TREASURE + "315/Stat",
			"show " + TREASURE + "315/Btn/Money", "click " + INGAME + "/UI/Tabs/Weapon", "wait 0.1", "click " + WEAPON + "/CostumeBtn", "wait 0.1",
			"show " + INGAME + "/UI/Lists/Costume/CharInfo/Stats/Attack" };
		string strBefore = run.Do(astrShow);
		Has(strBefore, "Stat \"10%\"\nMoney \"20\"\nStat \"15%\"\nMoney \"70\"");
		// 304 as a save holds it at level 99: its next level crosses the first 100-level tier.
		UserData.GameData.UserTreasureInfo[4].TreasureLevel = 99;
		UserData.GameData.UserTreasureInfo[4].TreasureBuy = true;
		GameRun second = QuitAndStartAgain(run);
		second.Do("click " + INGAME + "/UI/Tabs/Treasure", "wait 0.1");
		Assert.Equal(strBefore, second.Do(astrShow));

		InGameScene.Instance.UserFilm = 10000;
		string strTier = second.Do("click " + INGAME + "/UI/Lists/Costume/Back", "wait 0.1", "click " + INGAME + "/UI/Tabs/Treasure", "wait 0.1",
			"click " + TREASURE + "304/Btn", "wait 0.1", "show " + TREASURE + "304/Stat");
		Assert.Contains("Stat \"550%\"", strTier);
		GameRun third = QuitAndStartAgain(second);
		Assert.Equal(strTier, third.Do("click " + INGAME + "/UI/Tabs/Treasure", "wait 0.1", "show " + TREASURE + "304/Stat"));
	}

	static GameRun QuitAndStartAgain(GameRun run)
	{
		for (int i = 0; i < 6 && !run.Do("show " + POPUP).Contains("SystemConfirmPopup"); ++i)
			run.Do("key Escape", "wait 0.5");
		run.Do("click " + POPUP + "/SystemConfirmPopup/OK", "wait 1");
		return run.StartAgain();
	}

	// The quest tab, its rows and the auto-quest button of the options are switched off by the
	// code (GameUIScene.Awake, SetListActive, OptionPopup.Start); quests run only for a save that
	// holds auto quest proceed. Here it is set as such a save holds it.
	[Fact]
	public void AutoQuestProceedBuysQuestsAsCoinAllowsAndTheirTimersPay()
	{
		GameRun run = GameRun.ToMainScreen();
		Assert.Equal(DataReader.Instance.QwestDataDic.Count, QuestList.Instance.ObjectList.Count);
		UserData.GameData.bAutoQuestProceed = true;
		GiveCoin(10, true);
		// 10 coins do not buy the first quest (25): nothing is bought or spent.
		Assert.False(UserData.GameData.UsetQuestInfo[0].QuestBuy);
		Assert.Equal((BigDecimal)10, InGameScene.Instance.UserCoin);

		GiveCoin(40);
		Assert.True(UserData.GameData.UsetQuestInfo[0].QuestBuy);
		Assert.Equal(1, UserData.GameData.UsetQuestInfo[0].QuestLevel);
		Assert.False(UserData.GameData.UsetQuestInfo[1].QuestBuy);
		Assert.Equal((BigDecimal)25, InGameScene.Instance.UserCoin);

		// The first quest takes 2 s and pays 5 coins each time its timer fills.
		run.Do("wait 2.2");
		Assert.True(InGameScene.Instance.UserCoin >= (BigDecimal)30);
		Assert.Equal("00:00:02", QuestList.Instance.ObjectList[0].GetComponent<QuestObject>().QuestTime.text);

		// Enough coin: the second quest is bought and the first one is bought as automatic.
		BigDecimal mBefore = InGameScene.Instance.UserCoin;
		GiveCoin(1000);
		Assert.True(UserData.GameData.UsetQuestInfo[1].QuestBuy);
		Assert.True(UserData.GameData.UsetQuestInfo[0].QuestAble);
		Assert.Equal(mBefore + 1000 - 200 - 500, InGameScene.Instance.UserCoin);
		run.Do("wait 3.1");
		Assert.True(InGameScene.Instance.UserCoin >= mBefore + 300 + 5 + 30);
	}
}
