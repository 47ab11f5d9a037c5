// Options, save and backups, season, quit, review, tutorial and stories:
// each driven from the player's start as the player taps it.
using System;
using System.Net.Http;
using System.Reflection;
using System.Text;
using SharpBag.Math;
using Xunit;
using static GameRun;
using EngineHost = UnityEngine.EngineHost;

public class OptionSaveSeasonTests
{
	const string POPUP = GameRun.POPUP;
	const string INGAME = GameRun.INGAME;
	const string OPTION = POPUP + "/OptionPopup";
	const string TAP_POPUP = "click " + POPUP + "/", TAP_OPTION = "click " + OPTION + "/", TAP_INGAME = "click " + INGAME + "/";

	// A first start to the main screen; the tutorial opens there and is closed with its Exit.
	static GameRun Start()
	{
		GameRun run = ToMainScreen();
		run.Do(TAP_POPUP + "TutorialPopup/Exit", "wait 0.1", TAP_INGAME + "UI/Menu", "wait 0.1");
		return run;
	}

	[Fact]
	public void OptionsChangeAndAreKeptAcrossARestart()
	{
		GameRun run = Start();
		string strShown = run.Do(TAP_OPTION + "BgSound", TAP_OPTION + "EffectSound", TAP_OPTION + "Graphic",
			TAP_OPTION + "Push", "show " + OPTION);
		Has(strShown, "[bg_sound_off]", "[effect_sound_off]", "[push_icon_off]", "\"Graphics: Low\"");
		run.Do(TAP_OPTION + "Exit", "wait 0.1", "key Escape", "wait 0.1", TAP_POPUP + "SystemConfirmPopup/OK", "wait 1");
		Assert.True(EngineHost.QuitRequested);

		GameRun second = run.StartAgain();
		strShown = second.Do(TAP_INGAME + "UI/Menu", "wait 0.1", "show " + OPTION);
		Has(strShown, "[bg_sound_off]", "[effect_sound_off]", "[push_icon_off]", "\"Graphics: Low\"");
		Assert.Equal(0f, UserData.GameData.BG_SOUND);
	}

	[Fact]
	public void LanguageSwitchRedrawsShownTextsAndAccountPopupsOpenAndClose()
	{
		GameRun run = Start();
		string strShown = run.Do(TAP_OPTION + "AutoSeason", "wait 0.1", TAP_OPTION + "Language", "wait 0.1",
			TAP_OPTION + "LanguageOptionPopupObj(Clone)/Japanese", "wait 0.5", "show " + OPTION, "show " + INGAME + "/Hud/Season");
		Has(strShown, "\"[JP] Graphics: Best\"", "Name \"日本語\"", "\"[JP] Season 1\"", "State \"[JP] Off\"");
		Assert.Equal(LANGUAGE.JP, LocaleManager.Instance.eCurrentLanguage);
		run.Do(TAP_OPTION + "LanguageOptionPopupObj(Clone)/English", "wait 0.5", TAP_OPTION + "LanguageOptionPopupObj(Clone)/Exit");

		Assert.Contains("CreditPopup", run.Do(TAP_OPTION + "Credits", "wait 0.1", "show " + POPUP));
		Assert.DoesNotContain("CreditPopup", run.Do(TAP_POPUP + "CreditPopup/Exit", "wait 0.1", "show " + POPUP));

		run.Do(TAP_INGAME + "UI/Menu", "wait 0.1", TAP_OPTION + "Social", "wait 0.1");
		strShown = run.Do(TAP_POPUP + "GooglePopup/Logout", "show " + POPUP + "/GooglePopup/ConfirmDlg");
		Assert.Contains("\"Log out now?\"", strShown);
		strShown = run.Do(TAP_POPUP + "GooglePopup/ConfirmDlg/OK", "wait 10", "show " + GameRun.SCENE);
		Assert.Contains("Title", strShown);
		Assert.DoesNotContain("InGame", strShown);
	}

	static BigDecimal SetCoin(string strTimes)
	{
		// a quest's cost from the data, multiplied past decimal's range
		BigDecimal rCoin = DataReader.Instance.QwestDataList[1].BuyCost * BigDecimal.ParseExponent(strTimes);
		InGameScene.Instance.UserCoin = rCoin;
		return rCoin;
	}

	[Fact]
	public void SavesOnDemandAndRestoringTheOlderOfTwoBackupsBringsThatGameBack()
	{
		GameRun run = Start();
		BigDecimal rFirst = SetCoin("123456789012345678901234567890123.25");
		Assert.Contains("\"Saving...\"", run.Do(TAP_OPTION + "Save", "wait 0.1", TAP_POPUP + "BasePopup/OK", "show " + OPTION + "/DataText"));
		Assert.DoesNotContain("DataText", run.Do("wait 2", "show " + OPTION));
		string strSaved = UserData.GameData.UserCoin;    // what went into the save (a kill may have added a little)
		Assert.StartsWith(rFirst.ToString().Substring(0, 25), strSaved);

		// play on and save again, then restore the older backup (the second row): the first saved game comes back
		SetCoin("7");
		run.Do(TAP_OPTION + "Save", "wait 0.1", TAP_POPUP + "BasePopup/OK", "wait 2");
		string strShown = run.Do(TAP_OPTION + "Recover", "wait 2", "show " + POPUP);
		Assert.Contains("SaveBackupListItem(Clone)", strShown);
		Assert.DoesNotContain("Loading...", strShown);
		Assert.Contains("Label", run.Do(TAP_POPUP + "SaveBackupListPopup/List/SaveBackupListItem(Clone)#2/Load", "wait 0.1", "show " + POPUP + "/BasePopup"));
		run.Do(TAP_POPUP + "BasePopup/OK", "wait 10");
		Assert.Equal(strSaved, UserData.GameData.UserCoin);
		Assert.Equal(strSaved, BigDecimal.ParseExponent(strSaved).ToString());
		strShown = run.Do("click " + GameRun.SCENE + "/Title/NoticeBoard(Clone)/NoticeView(Clone)/Stop", "wait 1", "show " + INGAME + "/Hud/Coin");
		Assert.Contains("\"" + GameManager.ChangeMoney(strSaved) + "\"", strShown);
	}

	[Fact]
	public void SavesOnItsSchedule()
	{
		DataManager.ResetSaveTime();	// a timer left running by an earlier game in this process
		GameRun run = Start();
		// the timer of the 150 s term, run down to its last 8 s to keep the test short
		typeof(DataManager).GetField("s_fSaveTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 8f);
		Assert.Contains("\"No backups.\"", run.Do(TAP_OPTION + "Recover", "wait 2", "show " + POPUP));
		run.Do(TAP_POPUP + "SaveBackupListPopup/Close", "wait 7", TAP_INGAME + "UI/Menu", "wait 0.1", TAP_OPTION + "Recover", "wait 2");
		Assert.Contains("SaveBackupListItem(Clone)", run.Do("show " + POPUP));
		Assert.Equal(1f, UnityEngine.PlayerPrefs.GetFloat("LocalData_BG_SOUND", -1f));   // and locally
	}

	[Fact]
	public void LeavingTheAppSaves()
	{
		DataManager.ResetSaveTime();	// a timer left running by an earlier game in this process
		GameRun run = Start();
		Assert.Contains("\"No backups.\"", run.Do(TAP_OPTION + "Recover", "wait 2", "show " + POPUP));
		run.Do(TAP_POPUP + "SaveBackupListPopup/Close", "pause", "wait 1", TAP_INGAME + "UI/Menu", "wait 0.1", TAP_OPTION + "Recover", "wait 2");
		Assert.Contains("SaveBackupListItem(Clone)", run.Do("show " + POPUP));
	}

	[Fact]
	public void ASaveAfterAnotherDeviceSavedAsksWhichToKeep()
	{
		GameRun run = Start();
		run.Do(TAP_OPTION + "Save", "wait 0.1", TAP_POPUP + "BasePopup/OK", "wait 2");

		// another device saves the same account
		string strData = Convert.ToBase64String(Encoding.ASCII.GetBytes("{\"UDID\":\"other-device\",\"FORCE\":1}"));
		string strURL = Environment.GetEnvironmentVariable("GAME_SERVER_URL") + "/?&PRG=G2&GUID=" + WebServerInfo.strGUID
			+ "&TOKEN=" + WebServerInfo.strToken + "&DATA=" + strData;
		new HttpClient().PostAsync(strURL, new StringContent("SAVEFILE=x", Encoding.UTF8, "application/x-www-form-urlencoded")).Wait();

		string strShown = run.Do(TAP_OPTION + "Save", "wait 0.1", TAP_POPUP + "BasePopup/OK", "wait 2", "show " + POPUP);
		Assert.Contains("\"Signed in on another device.\"", strShown);
		run.Do(TAP_POPUP + "BasePopup/OK", "wait 2");
		Assert.True(EngineHost.QuitRequested);
	}

	static void SetDays(int iDays)
	{
		UserData.GameData.UserTotalDays = iDays;
		InGameScene.Instance.TotalDays = iDays;
	}

	[Fact]
	public void SeasonEndsPastTheMinimumRestartsFromDayOneAndTheReviewRewardIsGivenOnce()
	{
		GameRun run = Start();
		const string RESTART = OPTION + "/SeasonRestartOptionPopupObj(Clone)";
		Assert.Contains("Days \"150\"", run.Do(TAP_OPTION + "AutoSeason", "wait 0.1", "type " + RESTART + "/Days 150", "show " + RESTART));
		run.Do("click " + RESTART + "/Auto", "click " + RESTART + "/OK", "wait 0.1");
		Assert.True(UserData.GameData.bAutoSeasonRestart);
		Assert.Equal(Math.Max(GameManager.iMinSeasonDays, Math.Min(150, DataReader.Instance.EnemyDataList.Count + 1)), UserData.GameData.iAutoSeasonDays);
		Assert.Contains("State \"On\"", run.Do(TAP_OPTION + "AutoSeason", "wait 0.1", "show " + RESTART + "/Auto"));
		run.Do("click " + RESTART + "/Exit", TAP_OPTION + "Exit", TAP_INGAME + "UI/Tabs/Treasure", "wait 0.5");

		// before the minimum only OK shows
		string strShown = run.Do(TAP_INGAME + "Lists/Treasure/SeasonObject", "wait 0.1", "show " + POPUP);
		Assert.Contains("OK", strShown);
		Assert.DoesNotContain("End", strShown);
		Assert.Contains("\"Reach day 100 to end the season.\"", strShown);
		run.Do(TAP_POPUP + "SeasonPopup/OK", "wait 0.1");

		// past it: too few gems for the gem end is refused, nothing changes
		SetDays(120);
		UserData.GameData.UserJewel = 100;
		strShown = run.Do(TAP_INGAME + "Lists/Treasure/SeasonObject", "wait 0.1", "show " + POPUP);
		Has(strShown, "EndJewel", "Film \"Film reward: ");
		Assert.Contains("ResultPopup", run.Do(TAP_POPUP + "SeasonPopup/EndJewel", "wait 0.1", "show " + POPUP));
		Assert.Equal(120, InGameScene.Instance.TotalDays);
		Assert.Equal(100, UserData.GameData.UserJewel);

		BigDecimal rFilm = InGameScene.Instance.UserFilm;
		run.Do(TAP_POPUP + "ResultPopup/OK", "wait 0.1", TAP_INGAME + "Lists/Treasure/SeasonObject", "wait 0.1");
		strShown = run.Do(TAP_POPUP + "SeasonPopup/End", "wait 0.1", "show " + POPUP, "show " + INGAME + "/Hud/Season");
		Assert.Equal(1, InGameScene.Instance.TotalDays);
		Assert.True(InGameScene.Instance.UserFilm > rFilm);
		Has(strShown, "\"Season 2\"", "\"x1000\"");          // and the review popup opens with its reward

		run.Do(TAP_POPUP + "ReviewPopup/OK", "wait 0.1", TAP_POPUP + "ResultPopup/OK", "wait 0.1");
		Assert.Equal(1100, UserData.GameData.UserJewel);

		SetDays(120);
		strShown = run.Do(TAP_INGAME + "Lists/Treasure/SeasonObject", "wait 0.1", TAP_POPUP + "SeasonPopup/End", "wait 0.1", "show " + POPUP);
		Assert.DoesNotContain("ReviewPopup", strShown);
		Assert.Equal(1100, UserData.GameData.UserJewel);
	}

	[Fact]
	public void PastTheLastEnemyDayWithoutAutoRestartTheSeasonRestarts()
	{
		GameRun run = Start();
		GameManager.ATKPOWER = 1e30f;			// each enemy, the last day's too, falls at one hit
		GameManager.MOVESPEED = 4f;
		// a save one kill short of the last level (the level table ends first), the day before the
		// last enemy day, auto restart off: the day after the last enemy day starts the next season
		UserData.GameData.Level = DataReader.Instance.LevelDataList.Count - 1;
		UserData.GameData.Exp = DataReader.Instance.LevelDataDic[UserData.GameData.Level].Exp;
		SetDays(DataReader.Instance.EnemyDataList.Count - 1);
		Has(run.Do("wait 5.5", "show " + INGAME + "/Hud/Season", "show " + INGAME + "/UI/Time"), "\"Season 2\"", "day 1\"");
	}

	[Fact]
	public void BackAsksToQuitCancelReturnsAndOkSavesAndEnds()
	{
		GameRun run = Start();
		Assert.Contains("\"Quit the game?\"", run.Do(TAP_OPTION + "Exit", "key Escape", "wait 0.1", "show " + POPUP));
		Assert.DoesNotContain("SystemConfirmPopup", run.Do(TAP_POPUP + "SystemConfirmPopup/Cancel", "wait 0.1", "show " + POPUP));
		Assert.False(EngineHost.QuitRequested);
		run.Do("key Escape", "wait 0.1", TAP_POPUP + "SystemConfirmPopup/OK", "wait 1");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void TutorialOpensOnFirstStartPagesAndClosesAndTheStoryOpensFromTheOptions()
	{
		GameRun run = ToMainScreen();
		const string TUTORIAL = POPUP + "/TutorialPopup";
		string strShown = run.Do("show " + POPUP);
		Assert.Contains("Page \"1/5\"", strShown);
		strShown = run.Do("click " + TUTORIAL + "/Right", "click " + TUTORIAL + "/Right", "show " + TUTORIAL);
		Has(strShown, "Page \"3/5\"", "[tutorial_03]");
		for (int i = 0; i < 4; ++i) run.Do("click " + TUTORIAL + "/Right");
		Assert.Contains("Page \"5/5\"", run.Do("show " + TUTORIAL));
		Assert.Contains("Page \"4/5\"", run.Do("click " + TUTORIAL + "/Left", "show " + TUTORIAL));
		// back on the first tutorial marks it seen
		run.Do("key Escape", "wait 0.1");
		Assert.True(UserData.GameData.Tutorial);

		// the story from the options pages through and closes
		strShown = run.Do(TAP_INGAME + "UI/Menu", "wait 0.1", TAP_OPTION + "Story", "wait 0.1", "show " + POPUP);
		Assert.Contains("MainStoryPopup", strShown);
		strShown = run.Do("wait 2", TAP_POPUP + "MainStoryPopup/Next", "wait 0.1", "show " + POPUP + "/MainStoryPopup/Story");
		Assert.NotEqual("Story", strShown.Trim());     // a panel shows
		Assert.DoesNotContain("MainStoryPopup", run.Do(TAP_POPUP + "MainStoryPopup/Exit", "wait 0.1", "show " + POPUP));
	}
}
