// Missions, achievements, attendance and coupons, run as the player does from the start.
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test starts a fresh game on the main screen, drives it with the runner's click, key, wait
/// and show commands, and checks both the shown text and the save values in UserData.GameData.
/// </summary>
public class MissionAttendanceCouponTests
{
	const string POPUP = GameRun.POPUP;
	const string INGAME = GameRun.INGAME;
	const string MISSION = POPUP + "/MissionTabPopup";
	const string ROW = MISSION + "/List/MissionObject(Clone)";

	// The date MissionManager checked last, moved back as time passing would leave it in the save.
	static void MoveCheckDateBack(int iDays)
	{
		DateTime rDate = DateTime.UtcNow.AddDays(-iDays);
		// The field is private and static, so it is set by reflection with a null target; the
		// save's rPrevDate gets the same date on the next line, so the manager's value and the
		// save's value agree when the game restarts.
		typeof(MissionManager).GetField("m_rPrevCheckDate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, rDate);
		UserData.GameData.rPrevDate = rDate;
	}

	static string Day(int iDaysBack)
	{
		// Local date as an eight-digit year, month and day string, the form compared against
		// AttendanceDay; Day(1) gives yesterday's string.
		return DateTime.Now.AddDays(-iDaysBack).ToString("yyyyMMdd");
	}

	static string Flat(string s)
	{
		// Removes the indentation after each line break, so "\n    Label" becomes "\nLabel" and a
		// multi-line expected string matches the shown tree at any depth.
		return Regex.Replace(s, @"\n +", "\n");
	}

	// Leaves the game through the back key and starts it again on the same device.
	static GameRun Restart(GameRun run)
	{
		// Escape opens the quit confirm and OK accepts it; StartAgain then returns a new run,
		// which callers must use in place of the old one.
		run.Do("key Escape", "wait 0.1", "click " + POPUP + "/SystemConfirmPopup/OK", "wait 0.1");
		return run.StartAgain();
	}

	static string OpenMissions(GameRun run, string strButton)
	{
		// Opens the mission tab, then the sub-list named by strButton, and returns the flattened
		// text of the mission popup.
		return Flat(run.Do("click " + INGAME + "/UI/Tabs/Mission", "wait 0.1", "click " + INGAME + "/Lists/Mission/" + strButton, "wait 0.1", "show " + MISSION));
	}

	[Fact]
	public void TheDailyMissionCountsTheMainPlaysAndPaysOnce()
	{
		GameRun run = GameRun.ToMainScreen();
		int iJewel = UserData.GameData.UserJewel;
		string s = OpenMissions(run, "DayMissionBtn");
		Assert.Contains("Top \"Daily missions\"", s);
		Assert.Contains("Result \"In progress\"", s);
		Assert.Contains("Play the special stage 3 times. (0/3)", s);
		run.Do("click " + ROW + "/OkBtn", "wait 0.1", "click " + MISSION + "/Close");
		// Waits in 10 s steps, at most 12 of them (120 s), and stops early once the game's daily
		// main-stage count reaches 3.
		for (int i = 0; i < 12 && MissionManager.TryCount(MissionPeriod.Day, TvState.MainTv) < 3; ++i)
			run.Do("wait 10");
		// Reaching the goal alone pays nothing; jewels change only when the row is claimed.
		Assert.Equal(iJewel, UserData.GameData.UserJewel);

		s = OpenMissions(run, "DayMissionBtn");
		// The shown count is read from the game rather than written as 3.
		Assert.Contains("Play the main stage 3 times. (" + MissionManager.TryCount(MissionPeriod.Day, TvState.MainTv) + "/3)\"\nResult \"Claim\"", s);
		s = Flat(run.Do("click " + ROW + "/OkBtn", "wait 0.1", "show " + MISSION + "/Result", "click " + MISSION + "/Result/Exit",
			"click " + ROW + "/OkBtn", "wait 0.1", "show " + ROW));
		Assert.Contains("Result\nExit\nJewel [jewel_icon]\nValue \"5\"", s);
		Assert.Contains("Result \"Done\"", s);
		Assert.Contains("Check [check]", s);
		Assert.Equal(iJewel + 5, UserData.GameData.UserJewel);
	}

	[Fact]
	public void ANewDayResetsTheDailyMissionsAndANewWeekTheWeeklyOnesToo()
	{
		GameRun run = GameRun.ToMainScreen();
		string s = OpenMissions(run, "WeekMissionBtn");
		Assert.Contains("Top \"Weekly missions\"", s);
		// The log-in of this start already counts toward the weekly goal.
		Assert.Contains("Log in on 1 days this week. (1/1)\"\nResult \"Claim\"", s);
		run.Do("click " + ROW + "/OkBtn", "wait 0.1", "click " + MISSION + "/Close", "wait 0.1");
		Assert.True(UserData.GameData.UserMissionWeek[0].Receive);
		// Marked complete by hand, so the reset after the restart can be seen.
		UserData.GameData.UserMissionDay[0].Complete = true;
		MoveCheckDateBack(1);
		run = Restart(run);
		Assert.False(UserData.GameData.UserMissionDay[0].Complete);
		// The weekly one stays paid unless yesterday was in the last week.
		Assert.Equal(!DateTime.Now.CheckChangeWeekFrom(DateTime.Today.AddDays(-1)), UserData.GameData.UserMissionWeek[0].Receive);

		UserData.GameData.UserMissionWeek[0].Receive = true;
		UserData.GameData.UserMissionDay[0].Complete = true;
		// Eight days back crosses a week boundary whatever today's weekday is.
		MoveCheckDateBack(8);
		run = Restart(run);
		Assert.False(UserData.GameData.UserMissionDay[0].Complete);
		// This week's log-in is counted anew, so the weekly mission can be claimed again.
		s = OpenMissions(run, "WeekMissionBtn");
		Assert.Contains("Log in on 1 days this week. (1/1)\"\nResult \"Claim\"", s);
		Assert.False(UserData.GameData.UserMissionWeek[0].Receive);
	}

	[Fact]
	public void OngoingMissionTabsListTheirOwnTypes()
	{
		GameRun run = GameRun.ToMainScreen();
		string s = run.Do("click " + INGAME + "/UI/Tabs/Mission", "wait 1", "click " + INGAME + "/Lists/Mission/ConMissionBtn", "wait 1", "show " + MISSION);
		Assert.Contains("Top \"Ongoing missions\"", s);
		Assert.Contains("Go beyond day 30. (" + UserData.GameData.UserHighDays + "/30)", s);
		// The ongoing tab lists no raid mission until the Raid tab is chosen.
		Assert.DoesNotContain("raid", s);
		s = run.Do("click " + MISSION + "/Tabs/Raid", "wait 1", "show " + MISSION);
		Assert.Contains("Clear the raid 20 times. (0/20)", s);
		Assert.DoesNotContain("Go beyond day", s);
		// Nothing reached: a tap pays nothing.
		int iJewel = UserData.GameData.UserJewel;
		run.Do("click " + ROW + "/OkBtn", "wait 1");
		Assert.Equal(iJewel, UserData.GameData.UserJewel);
		Assert.False(UserData.GameData.UserMissionContinue[3].Receive);
	}

	// A class-up reports the class reached to Google Play's achievements, as a share of each goal.
	[Fact]
	public void AClassUpIsReportedAsAchievementProgress()
	{
		GameRun run = GameRun.ToMainScreen();
		// Cleared so only the reports from this class-up are read below.
		GPSManager.Instance.Achievements.Clear();
		UserData.GameData.Level = 5;
		UserData.GameData.UserJewel = 50;
		UserData.GameData.Gifticon = 1;
		run.Do("click " + INGAME + "/UI/Tabs/Pet", "wait 0.1", "click " + INGAME + "/Lists/Pet/m_lpHeroClassView/m_lpUpgradeBtn", "wait 0.1",
			"click " + POPUP + "/BasePopup/OK", "wait 0.1");
		Assert.Equal(1, UserData.GameData.Class);
		// Class 1 against goals of 10 and 50 gives 1/10 = 0.1 and 1/50 = 0.02.
		Assert.Equal(0.1, GPSManager.Instance.Achievements[GPSManager.ACHIEVEMENT.ACTOR10]);
		Assert.Equal(0.02, GPSManager.Instance.Achievements[GPSManager.ACHIEVEMENT.ACTOR50]);
	}

	const string ATTEND = POPUP + "/AttendancePopup";

	// The back key on the first start's tutorial marks it seen and opens the calendar.
	[Fact]
	public void TheFirstCheckInGivesDayOneAndTheSameDayAgainGivesNothing()
	{
		GameRun run = GameRun.ToMainScreen();
		// The tutorial is listed first; the back key then moves on to the calendar, shown with day
		// 1 (10 jewels) checked and day 2 not.
		string s = Flat(run.Do("show " + POPUP, "key Escape", "wait 0.1", "show " + ATTEND));
		Assert.Contains("TutorialPopup", s);
		Assert.Contains("01\nLabel \"1\"\nCount \"10\"\nIcon [jewel_icon]\ncheck [check]\n02\nLabel \"2\"\nCount \"1\"\nIcon [fanletter_icon]\n03", s);
		// The 10 jewels are day 1's reward.
		Assert.Equal(10, UserData.GameData.UserJewel);
		Assert.Equal(1, UserData.GameData.AttendanceIndex);
		Assert.Equal(Day(0), UserData.GameData.AttendanceDay);

		// The calendar opened again from the menu on the same day: day 1 stays checked, nothing more is given.
		s = Flat(run.Do("click " + ATTEND + "/Exit", "wait 0.1", "click " + POPUP + "/AdvertisingPopup/Exit", "wait 0.1",
			"click " + INGAME + "/UI/Menu", "wait 0.1", "click " + POPUP + "/OptionPopup/Attend", "wait 0.5", "show " + ATTEND));
		Assert.Contains("Count \"10\"\nIcon [jewel_icon]\ncheck [check]\n02\nLabel \"2\"\nCount \"1\"\nIcon [fanletter_icon]\n03", s);
		Assert.Equal(10, UserData.GameData.UserJewel);
		// SpecialCoin still 0 shows day 2's reward was not given early.
		Assert.Equal(0, UserData.GameData.SpecialCoin);
		Assert.Equal(1, UserData.GameData.AttendanceIndex);
	}

	[Fact]
	public void ANewDayOpensTheCalendarAtTheStartAndGivesTheNextDay()
	{
		GameRun run = GameRun.ToMainScreen();
		// Gets past the first start's tutorial, calendar and ad popup, so the restart below shows
		// only the new day's calendar.
		run.Do("key Escape", "wait 0.1", "click " + ATTEND + "/Exit", "wait 0.1", "click " + POPUP + "/AdvertisingPopup/Exit", "wait 0.1");
		// Yesterday's check-in, as time passing leaves it in the save.
		UserData.GameData.AttendanceDay = Day(1);
		run = Restart(run);
		string s = Flat(run.Do("show " + ATTEND));
		Assert.Contains("01\nLabel \"1\"\nCount \"10\"\nIcon [jewel_icon]\ncheck [check]\n02\nLabel \"2\"\nCount \"1\"\nIcon [fanletter_icon]\ncheck [check]\n03", s);
		// Day 2's Count "1" arrives as one SpecialCoin, while jewels stay at day 1's 10.
		Assert.Equal(1, UserData.GameData.SpecialCoin);
		Assert.Equal(10, UserData.GameData.UserJewel);
		// The index moves from 1 to 2, and AttendanceDay is set back to today.
		Assert.Equal(2, UserData.GameData.AttendanceIndex);
		Assert.Equal(Day(0), UserData.GameData.AttendanceDay);
	}

	const string COUPON = POPUP + "/CouponPopup";

	string UseCoupon(GameRun run, string strCode)
	{
		// Types the code, submits it, captures the popup, then closes the result, so the next call
		// starts again from the input field.
		return run.Do("type " + COUPON + "/Popup/Input " + strCode, "click " + COUPON + "/Popup/Ok", "wait 0.1", "show " + COUPON, "click " + COUPON + "/Result/Ok");
	}

	[Fact]
	public void AValidCouponIsAcceptedOnceAndItsRewardArrivesByMail()
	{
		GameRun run = GameRun.ToMainScreen();
		run.Do("click " + INGAME + "/UI/Menu", "wait 0.1", "click " + POPUP + "/OptionPopup/Coupon", "wait 0.1");
		Assert.Contains("Check your mail.", UseCoupon(run, "welcome"));
		// The upper-case form counts as the same coupon, and the mail names it in capitals.
		Assert.Contains("This coupon was already used.", UseCoupon(run, "WELCOME"));
		Assert.Contains("Wrong coupon code.", UseCoupon(run, "NOSUCHCODE"));
		// An empty code gets the same answer as an unknown one.
		Assert.Contains("Wrong coupon code.", UseCoupon(run, ""));
		Assert.Contains("This coupon has expired.", UseCoupon(run, "OLDCOUPON"));
		string s = run.Do("click " + COUPON + "/Popup/Exit", "wait 0.1", "click " + INGAME + "/UI/Mail", "wait 0.1",
			"click " + POPUP + "/BulletinPopup/Tabs/Mail", "wait 0.1", "show " + POPUP + "/BulletinPopup/Mail");
		Assert.Contains("Info \"Coupon WELCOME\"", s);
	}
}
