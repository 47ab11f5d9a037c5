// The host example: Unity's part of starting and showing the game. It builds scene 0 on the
// engine stand-in, then runs frames as the typed commands say (see README, "The player").
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class Player
{
	public TextWriter lpOut = Console.Out;

	public static int Main(string[] args)
	{
		TextReader lpIn = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Player lpPlayer = new Player();
		lpPlayer.Start();
		string strLine;
		while ((strLine = lpIn.ReadLine()) != null)
		{
			if (!lpPlayer.Execute(strLine))
				break;
		}
		lpPlayer.Stop();
		return 0;
	}

	public void Start()
	{
		EngineHost.Reset();
		EngineHost.LoadLevel(0);
		EngineHost.Frame();
	}

	public void Stop()
	{
		PlayerPrefs.Save();
	}

	// Runs one command; false once the player should end.
	public bool Execute(string strLine)
	{
		strLine = strLine.Trim();
		if (strLine.Length == 0 || strLine.StartsWith("#"))
			return true;

		string[] astrWords = strLine.Split(new char[] { ' ' }, 2);
		string strArg = astrWords.Length > 1 ? astrWords[1].Trim() : string.Empty;
		switch (astrWords[0])
		{
		case "wait":
			EngineHost.Run(float.Parse(strArg, System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "click":
			Click(strArg);
			break;
		case "type":
			Type(strArg);
			break;
		case "pause":
			// The app leaves the foreground and comes back, as the device tells every object.
			EngineHost.SendToAll("OnApplicationFocus", false);
			EngineHost.SendToAll("OnApplicationPause", true);
			EngineHost.Frame();
			EngineHost.SendToAll("OnApplicationPause", false);
			EngineHost.SendToAll("OnApplicationFocus", true);
			EngineHost.Frame();
			break;
		case "key":
			EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), strArg));
			EngineHost.Frame();
			break;
		case "show":
			Show(strArg);
			break;
		case "quit":
			return false;
		default:
			lpOut.WriteLine("? " + strLine);
			break;
		}
		return !EngineHost.QuitRequested;
	}

	private GameObject Find(string strPath)
	{
		GameObject lpObj = EngineHost.FindPath(strPath);
		if (lpObj == null)
			lpOut.WriteLine("no active object at " + strPath);
		return lpObj;
	}

	// A tap as NGUI delivers it: press and the frame that sees the button go down, then release,
	// click and one more frame (a click never lands in the frame of its own press).
	private void Click(string strPath)
	{
		GameObject lpObj = Find(strPath);
		if (lpObj == null)
			return;

		EngineHost.SetClickTarget(lpObj);
		lpObj.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		EngineHost.Frame();
		lpObj.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		lpObj.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineHost.Frame();
	}

	private void Type(string strArg)
	{
		// The path may hold spaces ("UI Root/..."): it is the longest leading part that names an object.
		int iSplit = strArg.Length;
		while (iSplit > 0 && EngineHost.FindPath(strArg.Substring(0, iSplit)) == null)
			iSplit = strArg.LastIndexOf(' ', iSplit - 1);
		string[] astrWords = iSplit > 0 && iSplit < strArg.Length ? new[] { strArg.Substring(0, iSplit), strArg.Substring(iSplit + 1) } : new[] { strArg };
		GameObject lpObj = Find(astrWords[0]);
		if (lpObj == null)
			return;

		UIInput lpInput = lpObj.GetComponent<UIInput>();
		lpInput.value = astrWords.Length > 1 ? astrWords[1] : string.Empty;
		EngineHost.Frame();
	}

	private void Show(string strPath)
	{
		if (strPath.Length == 0)
		{
			foreach (GameObject lpRoot in EngineHost.Roots)
				ShowTree(lpRoot.transform, 0);
			return;
		}

		GameObject lpObj = Find(strPath);
		if (lpObj != null)
			ShowTree(lpObj.transform, 0);
	}

	private void ShowTree(Transform lpTrans, int iDepth)
	{
		if (!lpTrans.gameObject.activeInHierarchy)
			return;

		StringBuilder sb = new StringBuilder();
		sb.Append(' ', iDepth * 2).Append(lpTrans.name);
		UILabel lpLabel = lpTrans.GetComponent<UILabel>();
		if (lpLabel != null)
			sb.Append(" \"").Append(lpLabel.text).Append('"');
		UIInput lpInput = lpTrans.GetComponent<UIInput>();
		if (lpInput != null)
			sb.Append(" \"").Append(lpInput.value).Append('"');
		UISprite lpSprite = lpTrans.GetComponent<UISprite>();
		if (lpSprite != null)
			sb.Append(" [").Append(lpSprite.spriteName).Append(']');
		lpOut.WriteLine(sb.ToString());

		for (int i = 0; i < lpTrans.childCount; ++i)
			ShowTree(lpTrans.GetChild(i), iDepth + 1);
	}
}
