// The start, as the player runs it from scene 0 against the game-server stand-in.
using Xunit;

public class StartTests
{
	const string SCENE = GameRun.SCENE;
	const string POPUP = GameRun.POPUP;

	[Fact]
	public void FirstStartGoesThroughTitleStoryAndGiftToTheMainScreen()
	{
		GameRun run = new GameRun();
		string strTitle = run.Do("wait 10", "show " + SCENE);
		Assert.Contains("Title", strTitle);
		Assert.Contains("NoticeView(Clone)", strTitle);

		string strPopup = run.Do("click " + SCENE + "/Title/Touch", "wait 1", "show " + POPUP);
		Assert.Contains("MainStoryPopup", strPopup);
		Assert.Contains("MessageAutoCloseDlgObj(Clone)", strPopup);

		string strMain = run.Do("click " + POPUP + "/MainStoryPopup/Exit", "wait 3", "show " + SCENE);
		Assert.Contains("InGame", strMain);
		Assert.DoesNotContain("Title", strMain);

		// The options' sign-out saves and logs out, and the sign-in that follows may start before
		// that save is answered (here in the same frame): it is answered all the same.
		NetworkManager.RESULT? eResult = null;
		DataManager.SaveUserData(SAVEPOINT.QUIT, false, true, true, null);
		NetworkManager.Instance.Logout(true);
		NetworkManager.Instance.LogIn(r => eResult = r);
		run.Do("wait 3");
		Assert.Equal(NetworkManager.RESULT.SUCCESS, eResult);
	}

	[Fact]
	public void SecondStartLoadsTheSaveAndGoesStraightIn()
	{
		GameRun first = GameRun.ToMainScreen();
		// Back closes the first day's popups (tutorial, calendar, ads) one by one, then asks to quit.
		for (int i = 0; i < 6 && !first.Do("show " + POPUP).Contains("SystemConfirmPopup"); ++i)
			first.Do("key Escape", "wait 0.5");
		first.Do("click " + POPUP + "/SystemConfirmPopup/OK", "wait 1");
		Assert.True(UnityEngine.EngineHost.QuitRequested);

		GameRun second = first.StartAgain(false);
		string strMain = second.Do("wait 10", "click " + SCENE + "/Title/NoticeBoard(Clone)/NoticeView(Clone)/Stop", "wait 3",
			"show " + POPUP, "show " + SCENE);
		Assert.DoesNotContain("MainStoryPopup", strMain);
		Assert.Contains("InGame", strMain);
		Assert.DoesNotContain("Title", strMain);
	}

	[Fact]
	public void BackOnTheFirstScreenAsksToQuit()
	{
		GameRun run = new GameRun();
		string strShown = run.Do("key Escape", "show UI");
		Assert.Contains("TempMsgBox", strShown);
		run.Do("click UI/TempMsgBox/OK");
		Assert.True(UnityEngine.EngineHost.QuitRequested);
	}
}
