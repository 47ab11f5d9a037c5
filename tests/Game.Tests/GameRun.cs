// Starts the game as the player does, against the game-server stand-in running in this process,
// and runs the player's commands. Every test shares the one engine, so tests run one at a time.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameRun
{
	static string s_strServerURL;

	public Player lpPlayer = new Player();
	public StringWriter lpOut = new StringWriter();
	string m_strAccount, m_strPrefsPath;

	// A fresh game: new PlayerPrefs and a new local account unless they are named.
	public GameRun(string strAccount = null, string strPrefsPath = null)
	{
		m_strAccount = strAccount ?? Guid.NewGuid().ToString("N");
		m_strPrefsPath = strPrefsPath ?? Path.GetTempFileName() + ".json";
		StartServer();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", s_strServerURL);
		Environment.SetEnvironmentVariable("CROSSSHOCK_URL", s_strServerURL);
		Environment.SetEnvironmentVariable("LOCAL_ACCOUNT_ID", m_strAccount);
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", m_strPrefsPath);
		lpPlayer.lpOut = lpOut;
		lpPlayer.Start();
	}

	// The same account started again on the same device (after the game quit): on the title, or
	// (bToMain) past the day's notice to the main screen.
	public GameRun StartAgain(bool bToMain = true)
	{
		GameRun run = new GameRun(m_strAccount, m_strPrefsPath);
		if (bToMain)
			run.Do("wait 10", "click " + SCENE + "/Title/NoticeBoard(Clone)/NoticeView(Clone)/Stop", "wait 3");
		return run;
	}

	public const string SCENE = "UI Root/Camera/Anchor/00_Scene";
	public const string POPUP = "UI Root/Camera/Anchor/01_Popup";
	public const string INGAME = SCENE + "/InGame";

	// From the title through the story popup to the main screen.
	public static readonly string[] TITLE_TO_MAIN = { "click " + SCENE + "/Title/Touch", "wait 1", "click " + POPUP + "/MainStoryPopup/Exit" };

	// A start taken through the title and the story popup to the main screen (a first start unless the
	// account and prefs of an earlier one are named), then strThen ("wait 3": the battle is running).
	public static GameRun ToMainScreen(string strAccount = null, string strPrefs = null, string strThen = "wait 3")
	{
		GameRun run = new GameRun(strAccount, strPrefs);
		run.Do("wait 10");
		run.Do(TITLE_TO_MAIN);
		run.Do(strThen);
		return run;
	}

	// What was shown holds every part.
	public static void Has(string strShown, params string[] astrPart)
	{
		foreach (string strPart in astrPart)
			Assert.Contains(strPart, strShown);
	}

	// Runs the commands and returns what they printed.
	public string Do(params string[] astrLines)
	{
		lpOut.GetStringBuilder().Clear();
		foreach (string strLine in astrLines)
			lpPlayer.Execute(strLine);
		return lpOut.ToString();
	}

	// The whole mailbox as the server lists it (M1), read through the game's own request.
	public string Mailbox()
	{
		string strMail = null;
		NetworkManager.Instance.RequestMailList(1, 1, r => strMail = r.lpJson.ToString());
		Do("wait 0.1");
		return strMail;
	}

	static void StartServer()
	{
		if (s_strServerURL != null)
			return;

		TcpListener lpPortFinder = new TcpListener(IPAddress.Loopback, 0);
		lpPortFinder.Start();
		int iPort = ((IPEndPoint)lpPortFinder.LocalEndpoint).Port;
		lpPortFinder.Stop();

		MethodInfo lpMain = Assembly.Load("GameServer").EntryPoint;
		Thread lpThread = new Thread(() => lpMain.Invoke(null, new object[] { new string[] { "--port", iPort.ToString() } }));
		lpThread.IsBackground = true;
		lpThread.Start();
		GameServer.s_bTestReceipts = true;	// the billing stand-in's test purchases pass its receipt check
		s_strServerURL = "http://127.0.0.1:" + iPort;
		Thread.Sleep(500);
	}
}
