// The battle, the treasure box and the offline earnings, as the player runs them.
using System;
using SharpBag.Math;
using Xunit;
using static GameRun;

public class BattleTests
{
	const string SCENE = GameRun.SCENE;
	const string POPUP = GameRun.POPUP;
	const string INGAME = GameRun.INGAME;

	// Runs the battle until the shown object lists strWanted; returns what was shown then.
	static string WaitFor(GameRun run, string strShow, string strWanted, float fMax)
	{
		string s = "";
		for (float f = 0; f < fMax && !s.Contains(strWanted); f += 0.25f)
			s = run.Do("wait 0.25", "show " + strShow);
		return s;
	}

	[Fact]
	public void RoundStartsWithReadyThenKillsRaiseCoinExpAndLevel()
	{
		GameRun run = ToMainScreen(strThen: "wait 0");
		Has(run.Do("wait 0.1", "show " + INGAME + "/Ready"), "Ready [ready]");
		Has(run.Do("wait 0.8", "show " + INGAME + "/Ready"), "Start [start]");
		Has(run.Do("wait 0.1", "show " + INGAME + "/UI/Time"), "Time \"Map 1 day 1\"");

		// The hero walks up and hits: the enemy's HP label falls and damage numbers come from the pool.
		string s = WaitFor(run, INGAME + "/Fonts/Damage", "DamageFont(Clone)", 5);
		Has(s, "0 [1]");
		Assert.Equal(GameState.Battle, InGameScene.Instance.NOWSTATE);
		Assert.Equal(CharacterAnimator.AnimatorState.Attack, InGameScene.Instance.PlayerAni.AniState);
		Assert.Equal(10, FontManager.Instance.DamageFontList.Count);
		Assert.True(InGameScene.Instance.EnemyHp < InGameScene.Instance.EnemyMainMaxHP);

		// Kills pay coin and exp; a full exp bar raises the level.
		s = run.Do("wait 8", "show " + INGAME + "/Hud");
		Assert.True(InGameScene.Instance.UserCoin > (BigDecimal)20);
		Assert.True(UserData.GameData.Level > 1);
		Has(s, "Coin\n    Icon [coin_icon]\n    Label \"" + GameManager.ChangeMoney(InGameScene.Instance.UserCoin.ToString()) + "\"");
		Has(s, "Level \"Lv." + UserData.GameData.Level + "\"");
	}

	[Fact]
	public void BossComesOnItsDayAndItsFallAdvancesTheDay()
	{
		GameRun run = GameRun.ToMainScreen();
		GameManager.ATKPOWER = 1000f;			// as the attack and move buffs give them
		GameManager.MOVESPEED = 4f;
		InGameScene.Instance.TotalDays = 9;		// the day a save at day 9 is on

		string s = WaitFor(run, "World/eStartPoint", "Boss_0(Clone)", 40);
		Has(s, "Boss_0(Clone)");
		Has(run.Do("show " + INGAME + "/UI/Time"), "Time \"Map 1 day 10\"");
		Assert.Equal(InGameScene.Instance.EnemyMaxIndex - 1, InGameScene.Instance.EnemyIndex);

		s = WaitFor(run, INGAME + "/UI/Time", "day 11", 10);
		Has(s, "Time \"Map 1 day 11\"");
		Has(run.Do("show " + INGAME + "/Hud/MostDays"), "MostDays \"11\"");
		Assert.Equal(11, UserData.GameData.UserHighDays);
	}

	// Runs the battle for fMax seconds; each enemy that comes meanwhile first shows its full HP.
	static void NewEnemiesShowFullHp(GameRun run, float fMax)
	{
		UnityEngine.GameObject lpEnemy = InGameScene.Instance.EnemyObject;
		for (float f = 0; f < fMax; f += 0.25f)
		{
			string s = run.Do("wait 0.25", "show " + INGAME + "/Hud/EnemyHp/Label");
			if (InGameScene.Instance.EnemyObject != lpEnemy)
				Assert.Matches("Label \"([0-9,]+)/\\1\"", s);
			lpEnemy = InGameScene.Instance.EnemyObject;
		}
	}

	[Fact]
	public void EnemiesAfterTheTimedSaveComeAtTheirOwnFullHp()
	{
		// 200 s of play take in the save made every 150 s.
		GameRun run = ToMainScreen();
		NewEnemiesShowFullHp(run, 200);

		// The same save during a special TV broadcast.
		run.Do("click " + INGAME + "/UI/Tabs/Treasure", "wait 1", "click " + INGAME + "/Lists/Treasure/SpecialTVObject", "wait 1",
			"click " + INGAME + "/Lists/Special/FreeEntrance", "wait 1.5");
		DataManager.SaveUserData(SAVEPOINT.TIME, false, true);
		NewEnemiesShowFullHp(run, 10);
	}

	[Fact]
	public void HeroDeathSendsTheRoundBackADayWithFullHp()
	{
		GameRun run = GameRun.ToMainScreen();
		InGameScene.Instance.TotalDays = 5;
		UserData.GameData.Hp = "1";				// the next enemy hit takes the last HP

		string s = WaitFor(run, INGAME + "/Hud", "NGIcon [ng_icon]", 10);
		Has(s, "NGExp\n    Label \"2\"");
		Assert.True(UserData.GameData.NGState);
		Assert.Equal(4, InGameScene.Instance.TotalDays);
		s = run.Do("wait 1", "show " + INGAME + "/UI/Time", "show " + INGAME + "/Hud/Char/HpLabel");
		Has(s, "Time \"Map 1 day 4\"");
		string strMax = GameManager.ChangeMoney(UserData.Instance.UserHP(UserData.GameData.Level, false).ToString());
		Assert.Matches("HpLabel \"[0-9,]+/" + strMax + "\"", s);
		// A failed day pays no coin until the hero passes the enemy that beat him.
		BigDecimal mCoin = InGameScene.Instance.UserCoin;
		run.Do("wait 2");
		Assert.Equal(mCoin, InGameScene.Instance.UserCoin);
	}

	[Fact]
	public void HealButtonShowsOnAKillWithTheRecoverySetAndATapRefillsHp()
	{
		GameRun run = GameRun.ToMainScreen();
		UserData.GameData.UserCostumeSet = (CostumeSet)3;	// a set with the recovery effect, always rolling
		GameManager.SETVALUE0[(int)CostumeSet.ADDHP] = 100;

		string s = WaitFor(run, INGAME + "/UI/Skills", "Heal", 20);
		Has(s, "Image [skill_heal]");
		UserData.GameData.Hp = "5";
		s = run.Do("click " + INGAME + "/UI/Skills/Heal/box", "wait 0.1", "show " + INGAME + "/UI/Skills", "show " + INGAME + "/Hud/Char/HpLabel");
		Assert.DoesNotContain("Heal", s);
		string strMax = GameManager.ChangeMoney(UserData.Instance.UserHP(UserData.GameData.Level, false).ToString());
		Has(s, "HpLabel \"" + strMax + "/" + strMax + "\"");
	}

	[Fact]
	public void MedalBoxShowsWithinDaysAndATapGivesFilmOrJewels()
	{
		GameRun run = GameRun.ToMainScreen();
		GameManager.ATKPOWER = 1000f;			// as the attack and move buffs give them
		GameManager.MOVESPEED = 4f;
		GameManager.ChangeAutoUpgradeTreasure(-1);	// no film goes to the first treasure by itself
		Assert.Equal(5000, DataReader.Instance.TreasureDataList[1].Probability);

		string s = WaitFor(run, "World/TreasurePoint", "RareTreasure", 60);
		Has(s, "RareTreasure");
		BigDecimal mFilm = InGameScene.Instance.UserFilm;
		int iJewel = UserData.GameData.UserJewel;
		// A tap beside the box opens nothing.
		Has(run.Do("click " + INGAME + "/Hud/Coin/Icon", "show World/TreasurePoint"), "RareTreasure");
		Assert.Equal(iJewel, UserData.GameData.UserJewel);

		s = run.Do("click World/TreasurePoint/RareTreasure", "wait 0.1", "show World/TreasurePoint", "show " + INGAME + "/Hud");
		Assert.DoesNotContain("RareTreasure", s);
		// 70 in 101 give the film (doubled while the film x2 buff runs), the rest the jewels.
		if (DataReader.Instance.TreasureIndex == 0)
		{
			Assert.Equal(mFilm + (UserData.GameData.rSlateX2LimitUtcTime.Ticks > 0 ? 10 : 5), InGameScene.Instance.UserFilm);
			Has(s, "Film\n    Label \"" + GameManager.ChangeMoney(InGameScene.Instance.UserFilm.ToString()) + "\"");
		}
		else
		{
			Assert.Equal(iJewel + 5, UserData.GameData.UserJewel);
			Has(s, "Jewel\n    Label \"" + UserData.GameData.UserJewel.ToString("N0") + "\"");
		}
	}

	// A first start left with today's attendance taken and the advert ticked away (as the popups of an
	// earlier start leave them), quest 1 in auto mode or not; then a start an hour later.
	static GameRun StartAgainAfterAnHour(bool bAutoQuest, out BigDecimal mSaved, out BigDecimal mRate)
	{
		GameRun first = ToMainScreen();
		first.Do("click " + POPUP + "/TutorialPopup/Exit", "wait 0.1");
		Assert.True(UserData.GameData.Tutorial);
		if (bAutoQuest)
		{
			// Quest 1 bought and in auto mode, as a save with auto quest proceed holds it.
			UserData.GameData.bAutoQuestProceed = true;
			InGameScene.Instance.UserCoin += 1000;
			InGameScene.Instance.ReTextLabel();
			Assert.True(UserData.GameData.UsetQuestInfo[0].QuestAble);
			UserData.GameData.bAutoQuestProceed = false;
		}
		GameManager.ChangeAutoUpgradeTreasure(-1);	// no treasure changes the quest times on the next start
		UserData.GameData.AttendanceDay = UserData.GameData.Advertising = DateTime.Now.ToString("yyyyMMdd");
		mSaved = InGameScene.Instance.UserCoin;
		first.Do("key Escape", "wait 0.1", "click " + POPUP + "/SystemConfirmPopup/OK", "wait 1");

		GameRun second = first.StartAgain(false);
		second.Do("wait 10");
		UserData.GameData.LogOutTime = UserData.GameData.LogOutTime.AddHours(-1);
		mRate = DataReader.Instance.GetSecondCoin2();	// coin a second of the quests in auto mode
		return second;
	}

	[Fact]
	public void OfflineEarningsPayTheAutoQuestsForTheTimeAwayOnTheNextStart()
	{
		BigDecimal mSaved, mRate;
		GameRun run = StartAgainAfterAnHour(true, out mSaved, out mRate);
		Assert.True(mRate > 0);
		string s = run.Do("click " + SCENE + "/Title/NoticeBoard(Clone)/NoticeView(Clone)/Stop", "wait 3", "show " + POPUP);
		BigDecimal mPaid = mRate * (BigDecimal)3600;
		Has(s, "GetCoinPopup\n    Label \"" + string.Format(LocaleManager.Instance.Text(81), GameManager.ChangeMoney(mPaid.ToString())) + "\"");
		Assert.True(InGameScene.Instance.UserCoin >= mSaved + mPaid);
		s = run.Do("click " + POPUP + "/GetCoinPopup/OkBtn", "wait 0.1", "show " + POPUP, "show " + INGAME + "/Hud/Coin");
		Assert.DoesNotContain("GetCoinPopup", s);
		Has(s, "Label \"" + GameManager.ChangeMoney(InGameScene.Instance.UserCoin.ToString()) + "\"");
	}

	[Fact]
	public void OfflineEarningsWithoutAutoQuestsPayNothing()
	{
		BigDecimal mSaved, mRate;
		GameRun run = StartAgainAfterAnHour(false, out mSaved, out mRate);
		Assert.Equal((BigDecimal)0, mRate);
		string s = run.Do("click " + SCENE + "/Title/NoticeBoard(Clone)/NoticeView(Clone)/Stop", "wait 0.5", "show " + POPUP);
		Has(s, "GetCoinPopup\n    Label \"" + LocaleManager.Instance.Text(80) + "\"");
		Assert.True(InGameScene.Instance.UserCoin < mSaved + 100);	// at most a kill's coin
	}
}
