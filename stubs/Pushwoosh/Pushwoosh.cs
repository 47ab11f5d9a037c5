// Stand-in for the Pushwoosh push-notification SDK (no push service here): the device id and the
// push token exist at once (a local token of fixed form, made once from this machine), and
// registering reports that token through OnRegisteredForPushNotifications; no push ever arrives.
using System;
using System.Security.Cryptography;
using System.Text;

public class Pushwoosh
{
	public static string ApplicationCode;
	public static string GcmProjectNumber;

	static Pushwoosh s_lpInstance;
	public static Pushwoosh Instance
	{
		get
		{
			if (s_lpInstance == null)
				s_lpInstance = new Pushwoosh();
			return s_lpInstance;
		}
	}

	public event Action<string> OnRegisteredForPushNotifications;
	public event Action<string> OnFailedToRegisteredForPushNotifications;
	public event Action<string> OnPushNotificationsReceived;

	// Whether the player lets pushes through (kept only).
	public bool enabled = true;
	public string HWID { get; private set; }
	public string PushToken { get; private set; }

	Pushwoosh()
	{
		HWID = Hex("device:" + Environment.MachineName + "/" + Environment.UserName);
		PushToken = "local:" + Hex("push:" + HWID);
	}

	static string Hex(string strText)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(strText))).ToLowerInvariant();
	}

	public void RegisterForPushNotifications()
	{
		if (OnRegisteredForPushNotifications != null)
			OnRegisteredForPushNotifications(PushToken);
	}
}
