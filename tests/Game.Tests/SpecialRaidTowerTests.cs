// Special TV mode, raids and the raid shop, tower mode, as the player runs them from
// the main screen. A test may set the class, tickets or a saved progress through UserData first.
using Soomla.Store;
using Xunit;

public class SpecialRaidTowerTests
{
	const string POPUP = GameRun.POPUP;
	const string UI = GameRun.INGAME + "/UI";
	const string LISTS = GameRun.INGAME + "/Lists";
	const string SPECIAL = LISTS + "/Special";
	const string RAIDPOPUP = POPUP + "/RaidOpenPopup";
	const string TOWER = LISTS + "/Tower";

	/// <summary>
	/// Opens the treasure tab and taps its SpecialTV object, so each special test starts in the
	/// special TV lobby.
	/// </summary>
	static GameRun ToSpecialLobby()
	{
		GameRun run = GameRun.ToMainScreen();
		run.Do("click " + UI + "/Tabs/Treasure", "wait 1", "click " + LISTS + "/Treasure/SpecialTVObject", "wait 1");
		return run;
	}

	[Fact]
	public void SpecialTvFreeEntryClearsTheWaveForItsRewardAndTheMissionPays()
	{
		GameRun run = ToSpecialLobby();
		string strLobby = run.Do("show " + SPECIAL);
		// A fresh save shows 15 free entries and a mission asking for 20 m, with none of it run
		// yet.
		Assert.Contains("Count \"Free 15\"", strLobby);
		Assert.Contains("Explain \"Run 20 m in the special stage.\"", strLobby);
		Assert.Contains("Value \"0 / 20\"", strLobby);
		// the last stretch of the first wave is left from an earlier broadcast
		UserData.GameData.SpecialDistance = 19;

		// With 19 m already run, one free entry is enough to pass 20 m. The free entries drop from
		// 15 to 14, and the entry count goes to 1.
		string strPlay = run.Do("click " + SPECIAL + "/FreeEntrance", "wait 15", "show " + SPECIAL);
		Assert.Equal(14, UserData.GameData.SpecialOpen);
		Assert.Equal(1, UserData.GameData.SpecialCount);
		Assert.True(UserData.GameData.SpecialDistance >= 20);
		Assert.Equal("2", InGameScene.Instance.UserFilm.ToString());	// Indemnity of row 10019
		Assert.Contains("Value \"20 / 20\"", strPlay);
		Assert.Contains("Value \"1 / 3\"", strPlay);

		// Btn0 on mission row 20001 claims its reward. This gives 5 gift coins, marks
		// UserSMissionInfo[1] as rewarded, and updates the fan-letter label in the HUD to 5.
		run.Do("click " + SPECIAL + "/ScrollView/Center/20001/Btn0", "wait 0.5");
		Assert.Equal(5, UserData.GameData.SpecialCoin);
		Assert.True(UserData.GameData.UserSMissionInfo[1].isReward);
		Assert.Contains("Label \"5\"", run.Do("show " + GameRun.INGAME + "/Hud/FanLetter"));
	}

	[Fact]
	public void SpecialTvInstantEntryWithoutGemsIsRefusedAndBackLeaves()
	{
		GameRun run = ToSpecialLobby();
		// A fresh save has too few gems for instant entry, so a ResultPopup opens and nothing
		// changes: the free entries stay at 15, the count stays at 0, and the special scene stays
		// in the lobby.
		string strShown = run.Do("click " + SPECIAL + "/InstantEntrance", "wait 0.5", "show " + POPUP);
		Assert.Contains("ResultPopup", strShown);
		Assert.Equal(15, UserData.GameData.SpecialOpen);
		Assert.Equal(0, UserData.GameData.SpecialCount);
		Assert.Equal(SpecialTvState.lobby, GameManager.STVSCENE);

		// Back leaves the special lobby and returns to the main TV, so the dump of the lists no
		// longer holds the special panel's FreeEntrance.
		string strMain = run.Do("click " + POPUP + "/ResultPopup/OK", "wait 0.5", "click " + SPECIAL + "/Back", "wait 2", "show " + LISTS);
		Assert.Equal(TvState.MainTv, GameManager.TVSCENE);
		Assert.DoesNotContain("FreeEntrance", strMain);
	}

	[Fact]
	public void RaidGradeOneOpensAtTheFirstClassAndItsStonesBuyAPDSkillLevel()
	{
		GameRun run = GameRun.ToMainScreen();
		UserData.GameData.Class = 1;	// the first class-up
		UserData.GameData.UserRaidInfo[0].RaidGauge = "4990";	// earlier tries today nearly filled grade 1
		// The raid popup is opened and its Token button tapped before OK. The confirm text names a
		// cost of one key, so the 0 keys asserted after entry mean the new save held exactly one.
		string strOpen = run.Do("click " + UI + "/Mode/Raid", "wait 0.5", "click " + RAIDPOPUP + "/Token", "wait 0.5", "show " + RAIDPOPUP);
		Assert.Contains("Text \"Enter with 1 keys\"", strOpen);
		// Only the part of the dump before Grade_2 is searched for Rock2, so whatever Grade_2 and
		// the later grades show cannot fail this check.
		Assert.DoesNotContain("Rock2", strOpen.Split("Grade_2")[0]);

		string strRaid = run.Do("click " + RAIDPOPUP + "/Confirm/OK", "wait 1", "show " + LISTS + "/Raid");
		Assert.Equal(TvState.RaidTv, GameManager.TVSCENE);
		Assert.Equal(0, UserData.GameData.UserRaidTicket);
		Assert.Contains("Level \"Lv.1\"", strRaid);

		// Because the gauge starts at 4990, four seconds of play are enough for grade 1 to be
		// cleared and the result popup to show the honor now held.
		string strResult = run.Do("wait 4", "show " + POPUP);
		Assert.True(UserData.GameData.UserRaidInfo[0].isClear);
		Assert.Contains("Honor \"" + UserData.GameData.UserHonor + "\"", strResult);
		// The stone count is read here, before the PD skill purchase, so the purchase can be
		// checked to take exactly one stone.
		int iStone = UserData.GameData.UserAtkStone;
		Assert.True(iStone >= 1);

		// The stone paid buys the first level of a PD skill.
		InGameScene.Instance.UserCoin = new SharpBag.Math.BigDecimal(1000);
		string strRow = LISTS + "/PDSkill/ScrollView/Center/AWAKEN";
		// The result popup is closed and the PDSkill tab is opened. Its AWAKEN row is then bought
		// with the 1000 coins set just above plus one attack stone, which brings the row to Lv.1.
		string strSkill = run.Do("click " + POPUP + "/RaidResultPopup/Close", "wait 2", "click " + UI + "/Tabs/PDSkill", "wait 0.1",
			"click " + strRow + "/Btn", "wait 0.1", "show " + strRow);
		Assert.Contains("m_lpLevel \"Lv.1\"", strSkill);
		Assert.Equal(iStone - 1, UserData.GameData.UserAtkStone);
	}

	[Fact]
	public void RaidIsRefusedBelowItsClassAndWithoutTicketsAndResetsCostGems()
	{
		GameRun run = GameRun.ToMainScreen();
		// Below class 1, tapping the raid mode gives only a ResultPopup naming the class needed,
		// and the raid popup never opens.
		Assert.Contains("Label \"Needs class 1\"", run.Do("click " + UI + "/Mode/Raid", "wait 0.5", "show " + POPUP));
		Assert.DoesNotContain("RaidOpenPopup", run.Do("show " + POPUP));

		UserData.GameData.Class = GameManager.OPEN_RAID_NORMAL_CLASS;
		UserData.GameData.UserRaidTicket = 0;
		UserData.GameData.UserJewel = 100;
		// At the class that opens the normal raid, the Special tab still asks for class 2. The 100
		// gems are set so that the later checks can show that a refused entry spends none and that
		// a reset costs all of them.
		string strSpecial = run.Do("click " + POPUP + "/ResultPopup/OK", "click " + UI + "/Mode/Raid", "wait 0.5", "click " + RAIDPOPUP + "/Tabs/Special",
			"wait 0.5", "show " + POPUP);
		Assert.Contains("Label \"Needs class 2\"", strSpecial);
		// The Confirm panel is dumped before its OK is tapped, so the refusal text comes from the
		// confirm dialog. The TV scene and the gems that follow show that the OK changes neither.
		string strNoKey = run.Do("click " + POPUP + "/ResultPopup/OK", "click " + RAIDPOPUP + "/Token",
			"show " + RAIDPOPUP + "/Confirm", "click " + RAIDPOPUP + "/Confirm/OK", "wait 1");
		Assert.Contains("Text \"Not enough keys.\"", strNoKey);
		Assert.Equal(TvState.MainTv, GameManager.TVSCENE);
		Assert.Equal(100, UserData.GameData.UserJewel);

		// The grade is marked cleared first so that the reset has something to undo, as the
		// isClear check at the end shows.
		UserData.GameData.UserRaidInfo[0].isClear = true;
		// One reset takes the 100 gems, clears grade 1 and shows Resets 2/3. The next attempt,
		// with 0 gems, is refused.
		string strReset = run.Do("click " + RAIDPOPUP + "/Reset", "show " + RAIDPOPUP + "/Confirm", "click " + RAIDPOPUP + "/Confirm/OK", "show " + RAIDPOPUP + "/ResetCount");
		Assert.Contains("Text \"Reset for 100 gems\"", strReset);
		Assert.Contains("ResetCount \"Resets 2/3\"", strReset);
		Assert.Equal(0, UserData.GameData.UserJewel);
		Assert.False(UserData.GameData.UserRaidInfo[0].isClear);

		string strNoGem = run.Do("click " + RAIDPOPUP + "/Reset", "show " + RAIDPOPUP + "/Confirm", "click " + RAIDPOPUP + "/Confirm/OK");
		Assert.Contains("Text \"Not enough gems.\"", strNoGem);
		Assert.Equal(3, UserData.GameData.UserRaidReset);
	}

	[Fact]
	public void RaidRunOutOfTimeIsEnteredAgainOnceForOneKey()
	{
		GameRun run = GameRun.ToMainScreen();
		UserData.GameData.Class = GameManager.OPEN_RAID_NORMAL_CLASS;
		UserData.GameData.UserRaidTicket = 3;
		// Entering with three keys spends one, which leaves two.
		run.Do("click " + UI + "/Mode/Raid", "wait 0.5", "click " + RAIDPOPUP + "/Token", "click " + RAIDPOPUP + "/Confirm/OK", "wait 1");
		Assert.Equal(TvState.RaidTv, GameManager.TVSCENE);
		Assert.Equal(2, UserData.GameData.UserRaidTicket);

		// time runs out with grade 1 not cleared, and the result counts down to enter again
		Assert.Contains("RaidResultPopup", run.Do("wait 62", "show " + POPUP));
		Assert.False(UserData.GameData.UserRaidInfo[0].isClear);
		// After the result's countdown the raid starts again without a tap. The TV scene stays on
		// the raid and a second key is spent, leaving 1.
		run.Do("wait 11");
		Assert.Equal(TvState.RaidTv, GameManager.TVSCENE);
		Assert.Equal(1, UserData.GameData.UserRaidTicket);
	}

	[Fact]
	public void RaidShopListsItsPacksAndAPaidPurchaseIsDeliveredByMail()
	{
		// Initialized is static and is reset through reflection. This makes the store of this
		// GameRun set itself up anew, even though earlier tests in the process set it already.
		typeof(SoomlaStore).GetProperty("Initialized").SetValue(null, false);
		GameRun run = GameRun.ToMainScreen();
		string strShop = run.Do("click " + UI + "/Tabs/Weapon", "wait 1", "click " + LISTS + "/Weapon/CostumeBtn", "wait 1",
			"click " + UI + "/Lists/Costume/RaidShop", "wait 2", "show " + POPUP);
		Assert.Contains("Price \"₩1,100\"", strShop);
		Assert.Contains("Price \"₩3,300\"", strShop);
		int iTicket = UserData.GameData.UserRaidTicket;

		// This flag lets the next purchase through, so tapping key pack 402 is paid. The pack then
		// shows up as a purchase in the mailbox.
		SoomlaStore.TestNextPurchaseSucceeds = true;
		run.Do("click " + POPUP + "/RaidShopPopup/Keys/402/Btn", "wait 2");
		Assert.Contains("Purchase raidpack02", run.Mailbox());
		Assert.Equal(iTicket, UserData.GameData.UserRaidTicket);	// the keys wait in the mailbox
	}


	[Fact]
	public void TowerStagesRunFromBeginToTheResultAndOnToTheNextStage()
	{
		GameRun run = GameRun.ToMainScreen();
		// Below OPEN_TOWER_MODE_CLASS the tower gives only a popup saying class 8 is needed. The
		// class and 50 keys are then set so the tower opens.
		Assert.Contains("Label \"Needs class 8\"", run.Do("click " + UI + "/Mode/Tower", "wait 0.5", "show " + POPUP));
		UserData.GameData.Class = GameManager.OPEN_TOWER_MODE_CLASS;
		UserData.GameData.UserRaidTicket = 50;

		// Keys 20/50 shows the stage cost against the keys held. Only the part of the dump before
		// Upgrade is searched for Lock.
		string strBegin = run.Do("click " + POPUP + "/ResultPopup/OK", "click " + UI + "/Mode/Tower", "wait 1", "show " + TOWER);
		Assert.True(TowerMode.Instance.IsReady());
		Assert.Contains("Label \"Keys 20/50\"", strBegin);
		Assert.DoesNotContain("Lock", strBegin.Split("Upgrade")[0]);

		// Begin spends 20 of the 50 keys, and 30 seconds of waiting bring stage 1 to a winning
		// result. The exact counts of 1 gem and 5 honor rest on the fresh save's starting counts.
		string strFirst = run.Do("click " + TOWER + "/Begin", "wait 1", "show " + TOWER + "/Tower", "wait 30", "show " + TOWER + "/Result");
		Assert.Equal(30, UserData.GameData.UserRaidTicket);
		Assert.Contains("Stage \"LEVEL 1\"", strFirst);
		Assert.Contains("Win [tower_win]", strFirst);
		Assert.Equal(1, UserData.GameData.rTowerClear.iStage);
		Assert.Equal(1, UserData.GameData.UserJewel);
		Assert.Equal(5, UserData.GameData.UserHonor);

		// Stage 2 spends another 20 keys, going from 30 to 10, and its clear raises the saved
		// stage to 2.
		string strSecond = run.Do("click " + TOWER + "/Result/Close", "click " + TOWER + "/Begin", "wait 35", "show " + TOWER);
		Assert.Contains("Stage \"LEVEL 2\"", strSecond);
		Assert.Equal(2, UserData.GameData.rTowerClear.iStage);
		Assert.Contains("Label \"Keys 20/10\"", strSecond);

		// With 10 keys against a cost of 20, Begin leaves the tower ready instead of playing, and
		// no key is spent.
		run.Do("click " + TOWER + "/Result/Close", "click " + TOWER + "/Begin", "wait 1");
		Assert.True(TowerMode.Instance.IsReady());	// too few keys: the stage does not start
		Assert.Equal(10, UserData.GameData.UserRaidTicket);
	}

	[Fact]
	public void TowerWithEveryStageClearedPlaysTheLastStageAgain()
	{
		GameRun run = GameRun.ToMainScreen();
		UserData.GameData.Class = GameManager.OPEN_TOWER_MODE_CLASS;
		UserData.GameData.UserRaidTicket = 20;
		UserData.GameData.rTowerClear.iStage = DataReader.Instance.FindLastTowerStage();	// every floor was cleared before

		// Keys 20/0 shows that the replay of the last stage took all 20 keys.
		string strPlay = run.Do("click " + UI + "/Mode/Tower", "wait 1", "click " + TOWER + "/Begin", "wait 1", "show " + TOWER);
		Assert.True(TowerMode.Instance.IsPlaying());
		Assert.Equal(UserData.GameData.rTowerClear.iStage, TowerMode.Instance.iStage);	// the top floor plays again
		Assert.Contains("Label \"Keys 20/0\"", strPlay);
	}

	[Fact]
	public void TowerWeaponUpgradeSpendsItsCostAndIsRefusedWhenShort()
	{
		GameRun run = GameRun.ToMainScreen();
		UserData.GameData.Class = GameManager.OPEN_TOWER_MODE_CLASS;
		// The first tap, with no stones, leaves the weapon at level 0. The panel shows a 100% rate
		// and marks the held stones red against the 5 needed.
		string strDlg = run.Do("click " + UI + "/Mode/Tower", "wait 1", "click " + TOWER + "/Upgrade/Button", "wait 1", "show " + TOWER + "/Upgrade");
		Assert.Equal(0, UserData.GameData.iTowerModeWeaponUpgrade);
		Assert.Contains("Rate \"100%\"", strDlg);
		Assert.Contains("AtkStone \"[FF0000]5/0[-]\"", strDlg);

		UserData.GameData.UserAtkStone = UserData.GameData.UserHpStone = UserData.GameData.UserDefStone = 6;
		UserData.GameData.UserHonor = 10;
		// With 6 of each stone and 10 honor, one upgrade takes 5 attack stones, leaving 1, and all
		// 10 honor. The weapon goes to +1 and the rate falls to 99%.
		string strUp = run.Do("click " + TOWER + "/Upgrade/Button", "wait 2", "show " + TOWER + "/Upgrade");
		Assert.Equal(1, UserData.GameData.iTowerModeWeaponUpgrade);
		Assert.Equal(1, UserData.GameData.UserAtkStone);
		Assert.Equal(0, UserData.GameData.UserHonor);
		Assert.Contains("Level \"[07DEFD]+1[-]\"", strUp);
		Assert.Contains("Rate \"99%\"", strUp);
	}
}
