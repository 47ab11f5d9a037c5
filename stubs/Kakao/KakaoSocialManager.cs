// Stand-in for the game's Kakao sign-in manager KakaoSocialManager (the Kakao SDK is not here):
// the player is signed in to a local account (LOCAL_ACCOUNT_ID, else "local-player") whose token
// is a fixed local string; friends lists are fetched by the game itself from the game server, so
// nothing of them is here. The message-block dialog shows nothing.
using System;

public class KakaoSocialManager
{
	// Days the server keeps the data of an unlinked account (0: not kept).
	public static float fUnlinkDataRetentionPeriod = 0f;

	static KakaoSocialManager s_lpInstance;
	public static KakaoSocialManager Instance
	{
		get
		{
			if (s_lpInstance == null)
				s_lpInstance = new KakaoSocialManager();
			return s_lpInstance;
		}
	}

	public string strToken { get; private set; }

	KakaoSocialManager()
	{
		string strID = Environment.GetEnvironmentVariable("LOCAL_ACCOUNT_ID");
		strToken = "local-kakao-token-" + (string.IsNullOrEmpty(strID) ? "local-player" : strID);
	}

	public void OpenMessageBlockDialog()
	{
	}

	public static implicit operator bool(KakaoSocialManager lpManager)
	{
		return (object)lpManager != null;
	}
}
