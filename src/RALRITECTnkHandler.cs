using UnityEngine;
using System;

// @brief  : Tnk와 통신을 담당하는 컴포넌트
public class RALRITECTnkHandler : TnkAd.EventHandler 
{
    private static RALRITECTnkHandler _Instance = null;
    
    public static RALRITECTnkHandler Instance
    {
        get
        {
            if ( _Instance == null )
            {
                _Instance = UnityEngine.Object.FindObjectOfType(typeof(RALRITECTnkHandler)) as RALRITECTnkHandler;
                if (_Instance == null)
                {
                    Debug.Log("##### TNKAd - Generate event handler object!!!");
                    GameObject gameObject = new GameObject();
                    if( gameObject )
                    {
                        _Instance = gameObject.AddComponent<RALRITECTnkHandler>();
                        if(_Instance)
                        {
                            // AddComponent has already run Awake, so the object name is set again
                            // here. Plugin calls pass base.name for their callbacks.
                            _Instance.handlerName = "TNKAdObject";
                            gameObject.name = _Instance.handlerName;
                        }
                    }
                }
            }
            return _Instance;
        }
    }

    public bool showInterstitial            = true;
    
    static string m_strVideoAdLogicName     = "ADMovie";

    int m_iVideoAward                       = 0;

    bool m_bRunOfferWall                    = false;
    public bool IsRunning                   { get { return (m_iVideoAward > 0) || m_bRunOfferWall; } }
    
    void Awake()
    {
        // Plugin requests pass base.name as the callback target, so the object name must match
        // handlerName.
        gameObject.name = handlerName;
        DontDestroyOnLoad(gameObject);

        InitPlugIn();
    }
    
    void InitPlugIn()
    {
        TnkAd.Plugin.Instance.initInstance();
        // must call at after initInstance( );
        TnkAd.Plugin.Instance.showVideoCloseButton(false);
    }
    
    // @brief    : 사용자 정보 갱신
    // @param    : 게임 중 고유하게 정해진 사용자의 식별 문자열
    // return    : void.
    public void AssignUserID(string strUserName)
    {
        TnkAd.Plugin.Instance.setUserName(strUserName);
        CheckPoint();
    }

    // @brief : Video광고를 종료하여 리워드가 주어지는 간격의 결과를 가져오기 위해 호출해야한다.
    // @param : BriraVio에서 정의된 리워드 타입을 파라미터로 넘겨준다.
    // return : BriraVio 코드 체계상 Video광고를 종료하여 리워드를 지급해야하는 정상상태인지를 응답한다. (불린형)
    public bool StartVideoAd(int iAwardType)
    {
        if(iAwardType <= 0)
            return false;

        if(m_iVideoAward > 0)
            return false;

        m_iVideoAward   = iAwardType;

        // If no video is loaded yet, a load is requested and onLoad shows it. Either way the
        // reward stays pending and true is returned.
        if(!TnkAd.Plugin.Instance.hasVideoAd(m_strVideoAdLogicName))
            TnkAd.Plugin.Instance.prepareVideoAdOnce(m_strVideoAdLogicName, base.name);
        else
            TnkAd.Plugin.Instance.showVideoAd(m_strVideoAdLogicName);

        return true;
    }

    // @brief : Video광고를 정시 종료하여 리워드가 주어지는 간격의 결과를 강제 종료 시킨다.
    // return : void.
    public void FinishVideoAd()
    {
        if(m_iVideoAward > 0)
            m_iVideoAward = 0;
    }

    // @brief    : 사용자 포인트 조회에 대한 결과를 수신하기 위해 호출해야 한다.
    // return    : void.
    public void CheckPoint()
    {
        // The answer arrives in onReturnQueryPoint.
        TnkAd.Plugin.Instance.queryPoint(base.name);
    }

    // @brief : 수익형 오퍼월을 띄운다.
    // @param : 노출될 제목을 전달해준다.
    // return : void.
    public void LaunchOfferWall(string strTitle)
    {
        TnkAd.Plugin.Instance.popupAdList(strTitle, base.name);
        m_bRunOfferWall = true;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if(hasFocus)
            CheckPoint();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus) 
            CheckPoint();
    }
        
    public override void onReturnQueryPoint(int point)
    {
        Debug.Log("##### TNKAd - onReturnQueryPoint " + point.ToString());

        // 포인트 조회에 대한 응답을 처리한다.
        int iSpent = GameManager.ProvideOffferWalllAdReward(1, point);
        // The amount the game reports as used is withdrawn through purchaseItem. For example, with
        // point 50 and iSpent 30, purchaseItem(30). With 0, nothing is withdrawn.
        if(iSpent > 0)
            TnkAd.Plugin.Instance.purchaseItem(iSpent, "Heart Stone", base.name);
    }

    public override void onReturnWithdrawPoints(int point) 
    {
        Debug.Log("##### TNKAd - onReturnWithdrawPoints " + point.ToString());
    }

    public override void onReturnPurchaseItem(long curPoint, long seqId) 
    {
        Debug.Log("##### TNKAd - onReturnPurchaseItem point = " + curPoint.ToString());
        Debug.Log("##### TNKAd - onReturnPurchaseItem seqId = " + seqId.ToString());
    }

    public override void onReturnQueryPublishState(int state)
    {
        Debug.Log("##### TNKAd - onReturnQueryPublishState " + state.ToString());
    }

    public override void onClose(int type) 
    {
        Debug.Log("##### TNKAd - TnkAd.Listener onClose " + type.ToString());

        // A close of type 2 quits the application.
        if(type == 2)
        {
            Application.Quit();
        }

		if (m_bRunOfferWall) 
        {
			m_bRunOfferWall = false;
			// Re-query after the offerwall closes, so points earned there are picked up.
			CheckPoint();
		}
    }

    public override void onFailure(int errCode) 
    {
        Debug.Log("##### TNKAd - TnkAd.Listener onFailure " + errCode.ToString());

        // Reward Item
        if(m_iVideoAward > 0 )
        {
            // The type is copied before clearing, so the game is told which reward failed and a
            // new ad may start.
            int iAward  = m_iVideoAward;
            m_iVideoAward = 0;

            GameManager.OnTnkVideoAdFailed(iAward);
        }

		if (m_bRunOfferWall) 
        {
			m_bRunOfferWall = false;
		}
    }
    
    public override void onLoad()
    {
        // While a reward video is pending, a load only shows that video, never the intro or the
        // interstitial.
        if(m_iVideoAward > 0)
        {
            if(TnkAd.Plugin.Instance.hasVideoAd(m_strVideoAdLogicName))
                TnkAd.Plugin.Instance.showVideoAd(m_strVideoAdLogicName);
            return;
        }

        Debug.Log("##### TNKAd - TnkAd.Listener onLoad ");
    
        // Otherwise "intro_video" is preferred, and an interstitial is shown only when
        // showInterstitial is set.
        if(TnkAd.Plugin.Instance.hasVideoAd("intro_video"))
            TnkAd.Plugin.Instance.showVideoAd("intro_video");
        else if(showInterstitial)
            TnkAd.Plugin.Instance.showInterstitialAd();
    }

    public override void onShow()
    {
        Debug.Log("##### TNKAd - TnkAd.Listener onShow ");
    }

    // @brief    : Video광고를 종료했을 때 결과값을 수신하기 위해 호출해야 한다.
    // @param    : 건너뛰기 여부
    // return    : void.
    public override void onVideoCompleted(bool skipped)
    {
        Debug.Log (string.Format ("#### TNKAd - onVideoCompleted(Skip:{0})", skipped));

        // Reward Item
        if(!skipped)
            GameManager.ProvideVideoAdReward(m_iVideoAward);

        // Cleared whether the video was skipped or not, so a skip gives no reward and frees the
        // slot.
        m_iVideoAward = 0;

        /* Video Ad process is Finished. */
    }

}
