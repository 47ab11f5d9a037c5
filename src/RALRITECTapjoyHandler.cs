using UnityEngine;

public class RALRITECTapjoyHandler : UnityEngine.MonoBehaviour
{
    private static RALRITECTapjoyHandler _Instance = null;
    
    public static RALRITECTapjoyHandler Instance
    {
        get
        {
            if ( _Instance == null )
            {
                _Instance = UnityEngine.Object.FindObjectOfType(typeof(RALRITECTapjoyHandler)) as RALRITECTapjoyHandler;
                if (_Instance == null)
                {
                    Debug.Log("##### Tapjoy - Generate event handler object!!!");
                    GameObject gameObject = new GameObject("TapjoyObjects");
                    if( gameObject )
                        _Instance = gameObject.AddComponent<RALRITECTapjoyHandler>();
                }
            }
            return _Instance;
        }
    }

    AndroidJavaObject unityPlayerClass      = null;
    AndroidJavaObject currentActivity       = null;
    AndroidJavaObject TapjoyManager         = null;

    static string s_strVideoAdPlacementName    = "rewardedVideo";
    static string s_strOfferwallAdPlacementName= "offerWall";

    int m_iVideoAward                       = 0;

    bool m_bRunOfferWall                    = false;
    public bool IsRunning                   { get {return (m_iVideoAward > 0) || m_bRunOfferWall; } }

    bool m_bPointChecking                   = false;
    
    void Awake()
    {
        InitPlugIn();
    }

    bool InitPlugIn()
    {
        #if UNITY_ANDROID && !UNITY_EDITOR
        AndroidJNI.AttachCurrentThread();

        // UnityPlayer가 갖고 있는 Activity
        unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        if (unityPlayerClass != null) {
            Debug.Log("Success to find com.unity3d.player.UnityPlayer");

            currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            if (currentActivity != null)
            {
                Debug.Log("Success to find currentActivity");

                string strClassName = "com.briravio.htv.TapjoyConnetor";

                Debug.Log("Try to find " + strClassName);

                TapjoyManager      = new AndroidJavaObject(strClassName);
                if (TapjoyManager != null)
                {
                    Debug.Log("Success to find " + strClassName);
                    return true;
                }
            }
        }
        #endif
        return false;
    }
    
    void OnEnable()
    {
        InitAds();
    }
    
    public void AssignUserID(string strUserName)
    {
        #if UNITY_ANDROID && !UNITY_EDITOR
        if (TapjoyManager != null)
            TapjoyManager.CallStatic("SetUserID", strUserName);
        #endif
        CheckPoint();
    }
    
    void InitAds()
    {
        Debug.Log("##### Tapjoy - InitAds");
        #if UNITY_ANDROID && !UNITY_EDITOR
        if (TapjoyManager != null)
            TapjoyManager.CallStatic("InitOfferwall",  s_strOfferwallAdPlacementName);
        #endif
        return;
    }
    
    // @brief : Video광고를 종료하여 리워드가 주어지는 간격의 결과를 가져오기 위해 호출해야한다.
    // @param : BriraVio에서 정의된 리워드 타입을 파라미터로 넘겨준다.
    // return : BriraVio 코드 체계상 Video광고를 종료하여 리워드를 지급해야하는 정상상태인지를 응답한다. (불린형)
    public bool StartVideoAd(int iAwardType)
    {   
        #if UNITY_ANDROID && !UNITY_EDITOR
        if(TapjoyManager == null)
            return false;

        if(iAwardType <= 0)
            return false;

        if(m_iVideoAward > 0)
            return false;

        m_iVideoAward   = iAwardType;

        if (TapjoyManager != null)
        {
            bool bShowOK = TapjoyManager.CallStatic<bool>("ShowVideoAd");
            if (!bShowOK)
            {
                m_iVideoAward = 0;
                return false;
            }
        }
        #endif
        
        return true;
    }

    void OnVideoComplete()
    {
        if(m_iVideoAward > 0 )
        {
            GameManager.ProvideVideoAdReward(m_iVideoAward);
            m_iVideoAward = 0;
        }
    }

    void OnVideoError(string errorMessage)
    {
        if(m_iVideoAward > 0 )
            m_iVideoAward = 0;
    }

    // @brief : Video광고를 정시 종료하여 리워드가 주어지는 간격의 결과를 강제 종료 시킨다.
    // return : void.
    public void FinishVideoAd()
    {
        if(m_iVideoAward > 0 )
            m_iVideoAward = 0;
    }

    void MsgFinishVideoAd()
    {
        if(m_iVideoAward > 0 )
            m_iVideoAward = 0;
    }

    public void CheckPoint()
    {
        if(m_bPointChecking)
            return;

        m_bPointChecking = true;
        #if UNITY_ANDROID && !UNITY_EDITOR
        if (TapjoyManager != null)
        {
            TapjoyManager.CallStatic("RequestGetCurrencyBalance");
        }
        #endif        
    }

    void MsgGetCurrencyBalanceResponse(string strParam)
    {
        m_bPointChecking = false;

        var jPacket = new JSONObject(strParam);
        string strCurrencyName;
        int iBalance;
        try 
        {
            strCurrencyName  = jPacket["CURRENCY"].str;
            iBalance      = (int) jPacket.GetNumberValue("BALANCE");
        }
        catch 
        {
            Debug.LogError("Fail to parsing Param!!!");
            return;
        }


        OnGetCurrencyBalanceResponse(strCurrencyName, iBalance);
    }

    public void OnGetCurrencyBalanceResponse(string currencyName, int balance)  
    {
        m_bPointChecking = false;

        int iSpent = GameManager.ProvideOffferWalllAdReward(1, balance);
        if(iSpent > 0) 
        {
            #if UNITY_ANDROID && !UNITY_EDITOR
            if (TapjoyManager != null)
            {
                TapjoyManager.CallStatic("RequestSpendCurrency", balance);
            }
            #endif
        }
    }

    void MsgGetCurrencyBalanceResponseFailure(string strError)
    {
        m_bPointChecking = false;

        OnGetCurrencyBalanceResponseFailure(strError);
    }


    public void OnGetCurrencyBalanceResponseFailure(string error)  
    {
        m_bPointChecking = false;

    }

    public void LaunchOfferWall()
    {
        #if UNITY_ANDROID && !UNITY_EDITOR
        if (TapjoyManager != null)
        {
            bool bShowOK = TapjoyManager.CallStatic<bool>("ShowOfferwall");
            if (bShowOK)
            { }
        }
        #endif
    }

    void MsgStartOfferwall(string strParam)
    {
        m_bRunOfferWall =  true;
    }

    void MsgFinishOfferwall(string strParam)
    {
        m_bRunOfferWall = false;
    }


    void OnApplicationFocus(bool hasFocus)
    {
        if(hasFocus)
            CheckPoint();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Debug.Log("##### Tapjoy - go to Background");
        }
        else
        {
         
            Debug.Log("##### Tapjoy - go to Foreground");

            CheckPoint();
        }
    }
}
