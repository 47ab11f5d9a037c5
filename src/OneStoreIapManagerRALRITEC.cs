/*
 * Bridges Unity to an Android in-app payment plugin through JNI. Instance finds the component or
 * creates a persistent GameObject for it, calling Init with null callbacks when creating. Init
 * builds the Java manager from the current activity and the app ID. Payment and purchase-history
 * requests are forwarded to that Java object. The Msg methods pass results to the callbacks stored
 * by the first Init that got past the early return.
 */
using UnityEngine;
using System;

public class OneStoreIapManagerRALRITEC : MonoBehaviour {
	private static OneStoreIapManagerRALRITEC _Instance = null;
	public static OneStoreIapManagerRALRITEC Instance
	{
	    get
	    {
			if ( _Instance == null )
			{
				_Instance = FindObjectOfType(typeof(OneStoreIapManagerRALRITEC)) as OneStoreIapManagerRALRITEC;
				if ( _Instance == null )
				{
					GameObject go = new GameObject("OneStoreIapManager");
					if(go)
					{
						_Instance = go.AddComponent<OneStoreIapManagerRALRITEC>();
						if ( _Instance != null )
						{
							DontDestroyOnLoad ( go );
							_Instance.Init ( null, null );
						}
					}
				}
			}

			return _Instance;
	    }
	}
	
	private AndroidJavaObject unityPlayerClass;
	private AndroidJavaObject currentActivity;
	private AndroidJavaObject onestoreIapManager;
	
	private bool DEBUG_MODE = false;
	private Action< string > m_lpPaymentRequestReusltProc;
	private Action< string, string > m_lpCommandRequestReusltProc;
	private string m_strAppID = "ONESTORE_APP_ID";
	public string strAppID { get { return m_strAppID; } }

	private string m_strCurrentPayLoad = string.Empty;

	public bool Init ( Action< string > lpPaymentRequestReusltProc, Action< string, string > lpCommandRequestReusltProc )
	{
		Debug.Log ("<Color=cyan>OneStoreIapManagerRALRITEC Init</color>");
		
		// Once the Java manager exists, later calls return true without storing the new callbacks.
		if ( onestoreIapManager != null )
			return true;
		
		if ( string.IsNullOrEmpty ( m_strAppID ) )
		{
			Debug.LogError("<Color=red>Wrong AppID</red>");
			return false;
		}
		
		m_lpPaymentRequestReusltProc = lpPaymentRequestReusltProc;
		m_lpCommandRequestReusltProc = lpCommandRequestReusltProc;

		// Attaches the calling thread to the JVM before any Java objects are created.
		AndroidJNI.AttachCurrentThread();

		unityPlayerClass = new AndroidJavaClass( "com.unity3d.player.UnityPlayer");
		if(unityPlayerClass != null)
		{
			Debug.Log("Success to  find com.unity3d.player.UnityPlayer");
			currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
			if(currentActivity != null)
			{
				Debug.Log("Success to find currentActivity");
				onestoreIapManager = new AndroidJavaObject("com.skplanet.iap.unity.IapManager",currentActivity,m_strAppID);
				if(onestoreIapManager != null)
				{
					Debug.Log("Success to find com.skplanet.iap.unity.IapManager");
					// Returns true only if every step yields an object and InitPlugin returns
					// true; otherwise false, and any objects already created stay in the fields
					// for Clear.
					bool bInit = onestoreIapManager.Call<bool>("InitPlugin",DEBUG_MODE);
					if ( bInit == true )
					{
						return true;
					}
				}
			}
		}

		return false;
	}
	

	void OnDestroy()
	{
		Clear();
	}

	/// <summary>
	/// Disposes each Java reference that is non-null; the fields are not set to null afterwards.
	/// </summary>
	public void Clear()
	{
		if(unityPlayerClass != null)
		{
			unityPlayerClass.Dispose();
		}
		
		if(currentActivity != null)
		{
			currentActivity.Dispose();
		}

		if(onestoreIapManager != null)
		{
			onestoreIapManager.Dispose();
		}

		Debug.Log("<Color=magenta>OneStoreIapManagerRALRITEC Clear</Color>");
	}

	public void CallPaymentRequest(string strGoodsCode, string strPayLoad)
	{ 
		// Stored before the null check, so the payload is recorded even when no request is sent.
		m_strCurrentPayLoad = strPayLoad;

		if(onestoreIapManager != null)
		{
			onestoreIapManager.Call("PaymentRequest", m_strAppID, strGoodsCode, string.Empty, strPayLoad);
		}
	}

	public void MsgPurchaseComplete(string strParam)
	{
		if ( m_lpPaymentRequestReusltProc != null )
			m_lpPaymentRequestReusltProc( strParam );

	}

	/// <summary>
	/// Errors reach the same callback as successes, with an empty string, so the callback
	/// recognises failure by an empty argument.
	/// </summary>
	public void MsgPurchaseError(string strParam)
	{
		if ( m_lpPaymentRequestReusltProc != null )
			m_lpPaymentRequestReusltProc( string.Empty );
	}

	// 구매내역 요청
	public void CallCommandRequestPurchaseHistory(string strGoodsCode)
	{
		if(onestoreIapManager != null)
		{
			onestoreIapManager.Call("CommandRequest", m_strAppID, strGoodsCode, "request_purchase_history", 0);
		}
	}

	public void MsgCommandComplete(string strParam)
	{
		// The command name passed back here is the same literal CallCommandRequestPurchaseHistory
		// sends.
		if ( m_lpCommandRequestReusltProc != null )
			m_lpCommandRequestReusltProc( "request_purchase_history", strParam );
	}
}
