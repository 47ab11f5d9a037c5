// Mail, friends, ranking and notices, as the player runs them against
// the game-server stand-in.
using System;
using System.IO;
using Xunit;

/// <summary>
/// xUnit builds a new instance of this class for each test and calls Dispose after it, so the nick
/// set by Start never outlives the test that set it.
/// </summary>
public class MailFriendRankingTests : IDisposable
{
	const string SCENE = GameRun.SCENE;
	const string POPUP = GameRun.POPUP;
	const string INGAME = GameRun.INGAME;
	/// <summary>
	/// Every "click" and "show" path below starts from one of these roots; the Player resolves each
	/// path against the scene tree as printed by "show".
	/// </summary>
	const string BOARD = SCENE + "/Title/NoticeBoard(Clone)";
	const string MAIL = POPUP + "/BulletinPopup/Mail";
	const string FRIENDS = POPUP + "/FriendsPopup";
	const string RANKING = POPUP + "/RankingPopup";

	// The nicks named here are not left to the other test classes.
	public void Dispose() => Environment.SetEnvironmentVariable("LOCAL_ACCOUNT_NAME", null);

	// A start under that nick, on the title or (bToMain) through it to the main screen.
	static GameRun Start(string strNick, string strAccount = null, string strPrefs = null, bool bToMain = true)
	{
		// The nick has to be in the environment before the GameRun is built, because its
		// constructor starts the player at once.
		Environment.SetEnvironmentVariable("LOCAL_ACCOUNT_NAME", strNick);
		// ToMainScreen waits 10 s, passes the title and story popup, then waits 3 s more. A bare
		// GameRun has not even waited for its title, so callers given bToMain false add their own
		// "wait 10".
		return bToMain ? GameRun.ToMainScreen(strAccount, strPrefs) : new GameRun(strAccount, strPrefs);
	}
	/// <summary>
	/// Opens the bulletin popup, switches to its Mail tab and prints the mail page. Do takes
	/// params, so passing this array runs the five commands in order.
	/// </summary>
	static string[] OpenMail = { "click " + INGAME + "/UI/Mail", "wait 1", "click " + POPUP + "/BulletinPopup/Tabs/Mail", "wait 1", "show " + MAIL };

	/// <summary>
	/// Counts overlapping matches: the search restarts one character after the last hit, so "aa" is
	/// found twice in "aaa". It returns 0 when strPart is absent, since IndexOf then gives -1 and
	/// the loop never runs.
	/// </summary>
	static int Count(string strText, string strPart)
	{
		int iCount = 0;
		for (int i = strText.IndexOf(strPart); i >= 0; i = strText.IndexOf(strPart, i + 1))
			iCount++;
		return iCount;
	}

	[Fact]
	public void NoticePresentOnTheTitleIsGivenOnce()
	{
		GameRun run = Start("Nora", bToMain: false);
		string strFirst = run.Do("wait 10", "show " + BOARD);
		Assert.Contains("Title \"Welcome\"", strFirst);
		Assert.Contains("Label \"Next\"", strFirst);

		string strEvent = run.Do("click " + BOARD + "/NoticeView(Clone)/OK", "show " + BOARD);
		Assert.Contains("Title \"Event\"", strEvent);
		Assert.Matches("Present\\n\\s+Label \"Get 10 hearts\"", strEvent);

		// The first tap on Present sends the gift to the mailbox. The second tap, after the dialog
		// is closed, must be refused.
		Assert.Contains("Received! Check your mail.", run.Do("click " + BOARD + "/NoticeView(Clone)/Present", "wait 1", "show " + BOARD + "/MessageDlg"));
		Assert.Contains("Already received.", run.Do("click " + BOARD + "/MessageDlg/OK", "click " + BOARD + "/NoticeView(Clone)/Present", "wait 1", "show " + BOARD + "/MessageDlg"));

		run.Do("click " + BOARD + "/MessageDlg/OK", "click " + BOARD + "/NoticeView(Clone)/OK");
		run.Do(GameRun.TITLE_TO_MAIN);
		run.Do("wait 3");
		string strMail = run.Do(OpenMail);
		// Two taps on Present still leave a single present mail, which ties the title's refusal to
		// what the server stored.
		Assert.Equal(1, Count(strMail, "Info \"Notice present\""));
		int iJewel = UserData.GameData.UserJewel;
		run.Do("click " + MAIL + "/ReceiveAll", "wait 1");
		Assert.Equal(iJewel + 60, UserData.GameData.UserJewel);
	}

	[Fact]
	public void MailboxPagesOpensReceivesOnceAndEmpties()
	{
		GameRun run = Start("Mia", bToMain: false);
		run.Do("wait 10", "click " + BOARD + "/NoticeView(Clone)/OK", "click " + BOARD + "/NoticeView(Clone)/Present", "wait 1");
		run.Do(GameRun.TITLE_TO_MAIN);
		run.Do("wait 3");
		// The coupon goes in through the game's request directly, with its reply ignored. The
		// "wait 1" that follows lets the reply land and the mail button show its New icon.
		NetworkManager.Instance.RequestUsingCoupon("WELCOME", r => { });
		Assert.Contains("New [new_icon]", run.Do("wait 1", "show " + INGAME + "/UI/Mail"));

		string strPage1 = run.Do(OpenMail);
		// Three mails (coupon, welcome gift, notice present) fill two pages, with the notice
		// present alone on page 2.
		Assert.Contains("Count \"Mail 3 (unread 3)\"", strPage1);
		Assert.Contains("Page \"Page 1/2\"", strPage1);
		Assert.Contains("Info \"Coupon WELCOME\"", strPage1);
		Assert.Contains("Info \"Welcome gift for new players\"", strPage1);
		string strPage2 = run.Do("click " + MAIL + "/Next", "wait 1", "show " + MAIL);
		Assert.Contains("Page \"Page 2/2\"", strPage2);
		Assert.Contains("Info \"Notice present\"", strPage2);
		// Going back to page 1 makes List/1 name the welcome gift again, which the next steps open
		// and receive.
		run.Do("click " + MAIL + "/Prev", "wait 1");

		string strView = run.Do("click " + MAIL + "/List/1/Read", "show " + MAIL + "/MailView");
		Assert.Contains("Message \"Welcome gift for new players\"", strView);
		Assert.Matches("Icon \\[jewel_icon\\]\n\\s+Count \"50 gems\"", strView);
		Assert.Contains("Icon [raid_key]", strView);

		int iJewel = UserData.GameData.UserJewel, iKey = UserData.GameData.UserRaidTicket;
		string strGot = run.Do("click " + MAIL + "/MailView/Receive", "wait 1", "show " + MAIL);
		Assert.Contains("Message \"Mail received.\"", strGot);
		Assert.Contains("Count \"Mail 3 (unread 2)\"", strGot);
		Assert.Equal(iJewel + 50, UserData.GameData.UserJewel);
		Assert.Equal(iKey + 1, UserData.GameData.UserRaidTicket);

		// A received mail offers no second receive; receive-all gives the other two only.
		run.Do("click " + MAIL + "/MessageDlg/OK", "click " + MAIL + "/MailView/Receive", "click " + MAIL + "/List/1/Receive", "wait 1");
		// The jewel count is unchanged, so neither the view's Receive nor the list row's Receive
		// paid a second time.
		Assert.Equal(iJewel + 50, UserData.GameData.UserJewel);
		run.Do("click " + MAIL + "/ReceiveAll", "wait 1");
		// Receive-all pays the coupon and the notice present together, so only a lower bound is
		// checked here.
		Assert.True(UserData.GameData.UserJewel >= iJewel + 60);
		Assert.DoesNotContain("New", run.Do("show " + INGAME + "/UI/Mail"));

		// DeleteAll removes all three mails, received or not.
		Assert.Contains("Message \"3 mails deleted.\"", run.Do("click " + MAIL + "/DeleteAll", "wait 1", "show " + MAIL + "/MessageDlg"));
		// The page reloads empty with the popup still open, and says so.
		Assert.Contains("Message \"Your mailbox is empty.\"", run.Do("click " + MAIL + "/MessageDlg/OK", "wait 1", "show " + MAIL));
		run.Do("click " + POPUP + "/BulletinPopup/Close", "wait 1");
		// Reopening from scratch must show the same empty message and zero counts as the reload
		// did.
		string strEmpty = run.Do(OpenMail);
		Assert.Contains("Message \"Your mailbox is empty.\"", strEmpty);
		Assert.Contains("Count \"Mail 0 (unread 0)\"", strEmpty);
	}

	[Fact]
	public void FriendsListGiftInviteAndUnlink()
	{
		// Anna gets a fixed account and prefs file so she can start again later as the same player
		// and read her mail.
		string strAnna = "anna-" + Guid.NewGuid().ToString("N"), strPrefs = Path.GetTempFileName() + ".json";
		// Carl and Anna each start up to the title, which makes them known to the server before
		// Ben opens his list.
		Start("Carl", null, null, false).Do("wait 10");
		Start("Anna", strAnna, strPrefs, false).Do("wait 10");
		GameRun ben = Start("Ben");
		// GameUIScene hides the friends button at once (Awake); this is what its FriendsClick opens.
		PopupControl.Instance.FriendsPopup();
		string strList = ben.Do("wait 1", "show " + FRIENDS);
		Assert.Matches("Request\\n\\s+On \\[tab_on\\]", strList);
		Assert.Contains("Nick \"Anna\"", strList);
		Assert.Contains("Label \"Send gift\"", strList);
		Assert.True(Count(strList, "FriendsListItem(Clone)") >= 2);

		// The path resolves to the first FriendsListItem(Clone). The confirmation naming Anna
		// shows which friend that is.
		string strConfirm = ben.Do("click " + FRIENDS + "/List/FriendsListItem(Clone)/Action", "show " + FRIENDS + "/ConfirmDlg");
		Assert.Contains("Anna", strConfirm);
		// A gift costs the sender nothing checked here and sends 1 gem. A second gift to the same
		// friend on the same day is refused.
		Assert.Contains("1 gems", ben.Do("click " + FRIENDS + "/ConfirmDlg/OK", "wait 1", "show " + FRIENDS + "/MessageDlg"));
		Assert.Contains("Already sent a gift to this friend today.", ben.Do("click " + FRIENDS + "/MessageDlg/OK",
			"click " + FRIENDS + "/List/FriendsListItem(Clone)/Action", "click " + FRIENDS + "/ConfirmDlg/OK", "wait 1", "show " + FRIENDS + "/MessageDlg"));

		string strInvite = ben.Do("click " + FRIENDS + "/MessageDlg/OK", "click " + FRIENDS + "/Tabs/Invite", "wait 1", "show " + FRIENDS + "/List");
		Assert.Contains("Nick \"Alice\"", strInvite);
		Assert.Contains("Nick \"Bob\"", strInvite);
		// Inviting from the Invite tab acts on its first row, and the resulting message names
		// Alice.
		Assert.Contains("Alice", ben.Do("click " + FRIENDS + "/List/FriendsListItem(Clone)/Action", "click " + FRIENDS + "/ConfirmDlg/OK", "wait 1", "show " + FRIENDS + "/MessageDlg"));

		// Nothing opens the account popup either; unlinking ends the game.
		PopupControl.Instance.KakaoPopup();
		string strUnlink = ben.Do("wait 1", "click " + POPUP + "/KakaoPopup/Unlink", "show " + POPUP + "/KakaoPopup/ConfirmDlg");
		Assert.Contains("Leave the game", strUnlink);
		ben.Do("click " + POPUP + "/KakaoPopup/ConfirmDlg/OK", "wait 1");
		// Confirming the unlink asks the engine to quit, and the test reads that request directly.
		Assert.True(UnityEngine.EngineHost.QuitRequested);

		// Anna gets Ben's gift in her mailbox, once.
		GameRun anna = Start("Anna", strAnna, strPrefs);
		// Anna's restart goes through the title to the main screen and the mailbox opens on page
		// 1.
		string strMail = anna.Do(OpenMail);
		Assert.Equal(1, Count(strMail, "Info \"Gift from Ben\""));
		// The gift is row 1 of the list, so Receive on List/1 takes it and pays exactly 1 jewel.
		Assert.Matches("1\n\\s+Info \"Gift from Ben\"", strMail);
		int iJewel = UserData.GameData.UserJewel;
		anna.Do("click " + MAIL + "/List/1/Receive", "wait 1");
		Assert.Equal(iJewel + 1, UserData.GameData.UserJewel);
	}

	[Fact]
	public void RankingListsEveryoneWithTheOwnRowMarked()
	{
		GameRun other = Start("Olga");
		other.Do(OpenMail);
		other.Do("click " + MAIL + "/ReceiveAll", "wait 1");
		GameRun run = Start("Rita");
		run.Do(OpenMail);
		run.Do("click " + MAIL + "/ReceiveAll", "wait 1", "click " + POPUP + "/BulletinPopup/Close", "wait 1");
		// The ranking opens from the options menu on the all-time tab.
		string strAll = run.Do("click " + INGAME + "/UI/Menu", "wait 1", "click " + POPUP + "/OptionPopup/Rank", "wait 1", "show " + RANKING);
		Assert.Matches("AllTime\\n\\s+On \\[tab_on\\]", strAll);
		Assert.True(Count(strAll, "RankingItem(Clone)") >= 2);
		Assert.Contains("Nick \"Olga\"", strAll);
		Assert.Equal(1, Count(strAll, "Mine [my_rank]"));
		// The marked row must be Rita's own: her nick, a numeric score and the marker appear in
		// that order.
		Assert.Matches("Nick \"Rita\"\n\\s+Score \"\\d+\"\n\\s+Mine \\[my_rank\\]", strAll);

		// The weekly period lists the other player too and again marks exactly one row as her own.
		string strWeekly = run.Do("click " + RANKING + "/Period/Weekly", "wait 1", "show " + RANKING);
		Assert.Matches("Weekly\\n\\s+On \\[tab_on\\]", strWeekly);
		Assert.Contains("Nick \"Olga\"", strWeekly);
		Assert.Equal(1, Count(strWeekly, "Mine [my_rank]"));
		Assert.Matches("Level\\n\\s+On \\[tab_on\\]", run.Do("click " + RANKING + "/Tabs/Level", "wait 1", "show " + RANKING + "/Tabs"));
	}

	[Fact]
	public void NoticesAreSkippedForTheRestOfThatDayOnly()
	{
		// A stop time of now skips notices for today. A stop time of yesterday no longer counts,
		// so the skip ends with the day it was set.
		NoticeBoard.UpdateStopTime(DateTime.Now);
		Assert.True(NoticeBoard.IsStopTime());
		NoticeBoard.UpdateStopTime(DateTime.Now.AddDays(-1));
		Assert.False(NoticeBoard.IsStopTime());
	}
}
