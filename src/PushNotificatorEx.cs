/*
 * Registers the device for push notifications once per instance. Instance finds the component or
 * creates a persistent GameObject for it, and Start calls Init. Init sets the app codes,
 * subscribes three handlers, starts registration and sets m_bStarted so later calls return at
 * once. bRegistering stays true until the success or failure handler runs; on success the token is
 * reduced to its part after the last colon.
 */
using System;
using UnityEngine;
 
 

public class PushNotificatorEx : MonoBehaviour {
	
	private static PushNotificatorEx _Instance = null;
	public static PushNotificatorEx Instance
	{
	    get
	    {
			if ( _Instance == null )
			{
				_Instance = FindObjectOfType(typeof(PushNotificatorEx)) as PushNotificatorEx;
				if ( _Instance == null )
				{
					GameObject go = new GameObject("PushNotificatorObj");
					if(go)
					{
						_Instance = go.AddComponent<PushNotificatorEx>();
						DontDestroyOnLoad ( go );
					}
				}
			}

			return _Instance;
	    }
	}

	private bool m_bStarted = false;
	public bool bStarted { get{ return m_bStarted; } }
	/// <summary>
	/// Starts true, so callers checking before Init also see registration as pending.
	/// </summary>
	private bool m_bRegistering = true;
	public bool bRegistering { get{ return m_bRegistering; } }
	
	public string strHWID
	{
		get { return Pushwoosh.Instance.HWID; }
	}
	
	protected string m_strPushToken = string.Empty;
	public string strPushToken
	{
		get { return m_strPushToken; }
	}
	
	public void Init ()
	{
		if ( bStarted ) 
			return;
			
        Pushwoosh.ApplicationCode = "PUSHWOOSH_APP_CODE";
        Pushwoosh.GcmProjectNumber = "GCM_PROJECT_NUMBER";
	 
		Pushwoosh.Instance.OnRegisteredForPushNotifications += OnRegisteredForPushNotifications;        	
        Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += OnFailedToRegisteredForPushNotifications;
        Pushwoosh.Instance.OnPushNotificationsReceived += OnPushNotificationsReceived;
            
		m_bRegistering = true;
        Pushwoosh.Instance.RegisterForPushNotifications();

		m_bStarted = true;
	}
	
	void Start()
	{
		Init();
	}

    private void OnRegisteredForPushNotifications(string token)
	{
		m_bRegistering = false;
		
		m_strPushToken = ParsingPushToken ( token );

 
        Debug.Log("Success to register to push notifications.");
	}

	private void OnFailedToRegisteredForPushNotifications(string error)
	{
		m_bRegistering = false;
        Debug.Log("Error ocurred while registering to push notifications: \n" + error);
	}

	private void OnPushNotificationsReceived(string payload)
	{
        Debug.Log("Received push notificaiton: \n" + payload);
	}
	
	private string ParsingPushToken( string strOrg )
	{
		// Example: "a:b:c" gives "c"; a token with no colon is returned whole.
		string[] aToken = strOrg.Split ( ':' );
		if ( aToken.Length > 0 )
		{
			return aToken[ aToken.Length - 1 ];
		}
		
		return string.Empty;
	}
	

}
