/*
 * Lazily created singleton that lasts across scene loads and bridges to an Android Java Facebook
 * connector. Instance finds an existing handler or builds a new GameObject for one. Awake then
 * looks up UnityPlayer, its current activity and the connector, and stores them in fields. The
 * public methods forward events and purchases as static calls on the connector, and do nothing
 * while the connector is null.
 */
using UnityEngine;

public class RALRITECFacebookHandler : MonoBehaviour {
    static private RALRITECFacebookHandler _Instance = null;

    static public RALRITECFacebookHandler Instance {
        get {
            if (_Instance == null) Launch();
            return _Instance;
        }
    }

    static public void Launch() {
        // An existing handler in the scene is reused before a new object is created.
        // DontDestroyOnLoad keeps the created object alive across scene loads.
        _Instance = GameObject.FindObjectOfType(typeof(RALRITECFacebookHandler)) as RALRITECFacebookHandler;
        if (_Instance== null) {
            Debug.Log("##### Facebook - Generate event handler object!!!");
            GameObject lpRALRITECFacebookObject = new GameObject("FacebookObject");
            if (lpRALRITECFacebookObject) {
                _Instance = lpRALRITECFacebookObject.AddComponent<RALRITECFacebookHandler>();
                if (_Instance) DontDestroyOnLoad(lpRALRITECFacebookObject);
            }
        }
    }
    
    AndroidJavaObject unityPlayerClass = null;
    AndroidJavaObject currentActivity = null;
    AndroidJavaObject FacebookManager = null;

    void Awake()
    {
        InitPlugIn();
    }

    /// <summary>
    /// Returns true only when every lookup succeeds. Awake ignores the return value, so the notify
    /// methods guard on FacebookManager instead.
    /// </summary>
    bool InitPlugIn() {
        AndroidJNI.AttachCurrentThread();
        unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (unityPlayerClass != null) {
            Debug.Log("Success to find com.unity3d.player.UnityPlayer");
            currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

            if (currentActivity != null) {
                Debug.Log("Success to find currentActivity");

                string strClass = "com.briravio.htv.FacebookConnector";
                Debug.Log("Try to find " + strClass);

                FacebookManager = new AndroidJavaObject(strClass);
                if (FacebookManager  != null) {
                    Debug.Log("Success to find " + strClass);
                    return true;
                }
            }
        }
        return false;
    }

    public void EnableAppEventDebug() {
        if (FacebookManager != null) {
            FacebookManager.CallStatic("EnableAppEventDebug");
        }
    }

    public void NotifyEvent(string strInAppActivity) {
        if (FacebookManager != null) {
            FacebookManager.CallStatic("LogEvent", strInAppActivity);
        }
    }

    /// <summary>
    /// The price and currency are passed unchanged to the connector's static LogPurchase.
    /// </summary>
    public void NotifyInAppPurchae(double price, string currency) {
        Debug.Log("##### Facebook - NotifyInAppPurchae()");

        if (FacebookManager != null) {
            FacebookManager.CallStatic("LogPurchase", price, currency);
        }
    }
}
