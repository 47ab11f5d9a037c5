// Stand-in for the game's Google Play games services wrapper GPSManager (Google Play is not here):
// signs the player in to a local account (id and nickname from the LOCAL_ACCOUNT_ID /
// LOCAL_ACCOUNT_NAME environment variables, else "local-player" / "Player") and reports success to
// the Init callback at once; achievements and leaderboards keep what is sent, and their screens
// print it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GPSManager
{
	public enum ACHIEVEMENT
	{
		STAGE1000, STAGE2000, STAGE3000, STAGE4000, STAGE5000,
		SEASONS10, SEASONS100, SEASONS1000, SEASONS10000,
		ACTOR10, ACTOR50, ACTOR100, ACTOR200
	}

	public enum BOARDTYPE { SEASON_LEVEL, TOTAL_LEVEL, HIGHD_DAYS, TOTAL_SEASON }

	public enum LEADERBOARD { NORMALSTAGE, SPECIALSTAGE, RAIDSTAGE, TOWERSTAGE, ACTORCLASS }

	static GPSManager s_lpInstance;
	public static GPSManager Instance
	{
		get
		{
			if (s_lpInstance == null)
				s_lpInstance = new GPSManager();
			return s_lpInstance;
		}
	}

	bool m_bLogIn;

	// What the game sent: best progress per achievement (1.0 = unlocked), best score per
	// leaderboard.
	public readonly Dictionary<ACHIEVEMENT, double> Achievements = new Dictionary<ACHIEVEMENT, double>();
	public readonly Dictionary<LEADERBOARD, long> Scores = new Dictionary<LEADERBOARD, long>();

	static string Setting(string strName, string strDefault)
	{
		string strValue = Environment.GetEnvironmentVariable(strName);
		return string.IsNullOrEmpty(strValue) ? strDefault : strValue;
	}

	public void Init()
	{
		Init(null);
	}

	public void Init(Action<bool> lpResult)
	{
		m_bLogIn = true;
		Debug.Log("GPSManager: signed in to the local account " + GetUserID());
		if (lpResult != null)
			lpResult(true);
	}

	public bool CheckLogin()
	{
		return m_bLogIn;
	}

	public void Logout()
	{
		m_bLogIn = false;
	}

	public string GetUserID()
	{
		return m_bLogIn ? Setting("LOCAL_ACCOUNT_ID", "local-player") : string.Empty;
	}

	public string GetUserNick()
	{
		return m_bLogIn ? Setting("LOCAL_ACCOUNT_NAME", "Player") : string.Empty;
	}

	public string GetUserEMail()
	{
		return string.Empty;
	}

	public void ReportAchievement(ACHIEVEMENT eAchievement, double dProgress)
	{
		double dOld;
		if (!Achievements.TryGetValue(eAchievement, out dOld) || dProgress > dOld)
			Achievements[eAchievement] = Math.Min(dProgress, 1.0);
	}

	public void ReportLeaderboard(LEADERBOARD eBoard, long lScore)
	{
		long lOld;
		if (!Scores.TryGetValue(eBoard, out lOld) || lScore > lOld)
			Scores[eBoard] = lScore;
	}

	public void SetLeaderBoard(BOARDTYPE eType)
	{
	}

	public void SetSaveData(byte[] aData)
	{
	}

	// The screens list what the game reported, one line each.
	public void ShowAchievementsUI()
	{
		foreach (KeyValuePair<ACHIEVEMENT, double> lpPair in Achievements)
			Debug.Log("GPSManager: achievement " + lpPair.Key + " " + (lpPair.Value * 100).ToString("0.##") + "%");
	}

	public void ShowLeaderboardUI()
	{
		foreach (KeyValuePair<LEADERBOARD, long> lpPair in Scores)
			Debug.Log("GPSManager: leaderboard " + lpPair.Key + " " + lpPair.Value);
	}
}
