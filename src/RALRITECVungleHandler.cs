/*
 * Wraps the Vungle SDK in a component that persists across scenes and is created on first use of
 * Instance. It registers the ad events and plays one video at a time, recording its award type in
 * m_iVideoAward. When the finish event reports a completed view, that award is passed to
 * GameManager. Pause and resume are forwarded to the SDK.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RALRITECVungleHandler : UnityEngine.MonoBehaviour
{
    private static RALRITECVungleHandler _Instance = null;
    
    public static RALRITECVungleHandler Instance
    {
        get
        {
            if ( _Instance == null )
            {
                _Instance = UnityEngine.Object.FindObjectOfType(typeof(RALRITECVungleHandler)) as RALRITECVungleHandler;
                if (_Instance == null)
                {
                    Debug.Log("##### Vungle - Generate event handler object!!!");
                    GameObject gameObject = new GameObject("VungleAdObject");
                    if( gameObject )
                    {
                        _Instance = gameObject.AddComponent<RALRITECVungleHandler>();
                        if(_Instance)
                        {
                        }
                    }
                }
            }
            return _Instance;
        }
    }
    
    /// <summary>
    /// Serialized guard that keeps Vungle.init from running more than once for this component.
    /// </summary>
    [SerializeField]
    bool m_bInit            = false;

    bool m_bReayToPlay      = false;

    string m_strAndroidID  = "YOUR_VUNGLE_ANDROID_APP_ID";
    
    int m_iVideoAward       = 0;
    private string m_strUserName = string.Empty;

    public bool IsRunning               { get { return (m_iVideoAward > 0); } }


    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        InitPlugIn();
    }


    void InitPlugIn()
    {
        if(m_bInit)
            return;

        // One application id is passed for each platform, in the order Android, iOS, Windows.
        Vungle.init(m_strAndroidID, "BraveManTV_iOS", "BraveManTV_Windows");

        Vungle.adPlayableEvent          += OnADPlay;
        Vungle.onAdStartedEvent         += OnADStart;
        Vungle.onAdFinishedEvent        += OnADFinish;

        m_bInit = true;
    }

    // @brief    : 사용자 정보 갱신
    // @param    : 게임 중 고유하게 정해진 사용자의 식별 문자열
    // return    : void.
    public void AssignUserID(string strUserName)
    {
        m_strUserName = strUserName;
    }


    // @brief  : Video광고를 종료하여 리워드가 주어지는 간격의 결과를 가져오기 위해 호출해야한다.
    // @param  : BriraVio에서 정의된 리워드 타입을 파라미터로 넘겨준다.
    // return  : BriraVio 코드 체계상 Video광고를 종료하여 리워드를 지급해야하는 정상상태인지를 응답한다. (불린형)
    public bool StartVideoAd(int iAwardType)
    {
        // Refuses the request when the SDK reports no ad available, the award type is zero or
        // negative, or a video is already pending.
        if( !Vungle.isAdvertAvailable() ) 
            return false;

        if(iAwardType <= 0)
            return false;

        if(m_iVideoAward > 0)
            return false;

        // If AssignUserID was never called, the user tag falls back to NetworkManager.FormID and
        // that value is kept for later plays.
        if(string.IsNullOrEmpty(m_strUserName))
            m_strUserName = NetworkManager.FormID();

        Dictionary<string, object> options = new Dictionary<string, object>();
        options["incentivized"] = false;
        options["userTag"] = m_strUserName;
            
        // The award is stored only after every check passes, just before playback is requested.
        m_iVideoAward   = iAwardType;

        Vungle.playAdWithOptions(options);

        return true;
    }

    // @brief : Video광고를 정시 종료하여 리워드가 주어지는 간격의 결과를 강제 종료 시킨다.
    // return : void.
    public void FinishVideoAd()
    {
        if(m_iVideoAward > 0)
            m_iVideoAward = 0;
    }


    /// <summary>
    /// Keeps the SDK's playback state in step with the application's pause and resume.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus)
            Vungle.onPause();
        else
            Vungle.onResume();
    }

    void OnEnable()
    {
        Vungle.adPlayableEvent          += OnADPlay;
        Vungle.onAdStartedEvent         += OnADStart;
        Vungle.onAdFinishedEvent        += OnADFinish;
    }

    void OnDisable()
    {
        // Detaches the handlers so a disabled or destroyed component gets no ad events.
        Vungle.adPlayableEvent          -= OnADPlay;
        Vungle.onAdStartedEvent         -= OnADStart;
        Vungle.onAdFinishedEvent        -= OnADFinish;
    }

    void OnADPlay(bool bReady)      
    {
        m_bReayToPlay = bReady;
    }

    void OnADStart()                
    {
    }

    void OnADFinish(AdFinishedEventArgs pResult)   
    {
        // Only a view started by StartVideoAd is handled. For example, after StartVideoAd(2) a
        // view closed early gives no reward, yet the award still returns to 0 so a new request is
        // accepted.
        if(m_iVideoAward > 0)
        {
            if(pResult.IsCompletedView)
            {
                // Reward Item
                GameManager.ProvideVideoAdReward(m_iVideoAward);
            }
            m_iVideoAward = 0;
        }
    }


}
