/*
 * Connects the game to the IGAWorks Android plugins through one component that persists across
 * scenes and is created on first use of Instance. The plugins are initialized in Awake. The
 * interstitial ad is built and the tracking session opened in Start, so video requests made before
 * Start are refused. A positive m_iVideoAward marks one pending rewarded view, and closing the
 * interstitial hands that value to GameManager. Purchase records queue in m_aPurchase and are sent
 * only while m_bSession is true. Pausing closes the session, and resuming reopens it and flushes
 * the queue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq; 
using IgaworksUnityAOS;
using IgawDisplayAd;
using IgawDisplayAd.Interstitial;
using IgawDisplayAd.Common;

public class RALRITECIgawHandler : UnityEngine.MonoBehaviour
{
    private static RALRITECIgawHandler _Instance = null;
    
    public static RALRITECIgawHandler Instance
    {
        get
        {
            // Reading Instance goes through Launch, so it can still return null if the component
            // could not be added.
            if ( _Instance == null ) Launch();
            return _Instance;
        }
    }

    private string INTERSTITIAL_SPOTKEY     = "YOUR_INTERSTITIAL_SPOT_KEY";
    
    static string m_strVideoAdLogicName     = "ADMovie";

    Interstitial m_lpInterstitialAd         = null;

    /// <summary>
    /// Award type of the video in progress. Zero means none is pending, and StartVideoAd refuses a
    /// new request while it is positive.
    /// </summary>
    int m_iVideoAward                       = 0;

    bool m_bRunOfferWall                    = false;
    /// <summary>
    /// After LaunchOfferWall the offerwall part stays true, because no code here sets
    /// m_bRunOfferWall back to false.
    /// </summary>
    public bool IsRunning                   { get { return (m_iVideoAward > 0) || m_bRunOfferWall; } }

    /// <summary>
    /// Gates SendPurchase. It is true only between startSession and endSession.
    /// </summary>
    bool m_bSession                         = false;

    List<IgaworksUnityPluginAOS.Adbrix.PurchaseItemModel> m_aPurchase     = new List<IgaworksUnityPluginAOS.Adbrix.PurchaseItemModel>();

    public static void Launch()
    {
        // Reuses a handler already in the scene before creating a new object, so only one handler
        // exists when Launch is the only creator.
        _Instance = UnityEngine.Object.FindObjectOfType(typeof(RALRITECIgawHandler)) as RALRITECIgawHandler;
        if ( _Instance == null )
        {
            Debug.Log("##### IGAWorks - Generate event handler object!!!");
            GameObject gameObject = new GameObject("IgawObject");
            if ( gameObject )
            {
                 _Instance = gameObject.AddComponent<RALRITECIgawHandler>();
                if(_Instance)
                {
                    DontDestroyOnLoad(gameObject);
                }
            }
        }
    }

    void Awake()
    {
        InitPlugIn();
    }

    void InitPlugIn()
    {       
        // The IGAWorks plugin is initialized and the application started before the display ad
        // plugin is initialized. All of this runs in Awake, ahead of the interstitial created in
        // Start.
        IgaworksUnityPluginAOS.InitPlugin();

        IgaworksUnityPluginAOS.Common.startApplication();

        IgawDisplayAd.IgawDisplayAdPlugin.init();
    }
    
    // @brief : On initialized that script
    void Start()
    {
        m_lpInterstitialAd = new Interstitial(INTERSTITIAL_SPOTKEY);
        if (m_lpInterstitialAd != null)
        {
            // 광고 정상 수신
            m_lpInterstitialAd.OnInterstitialReceiveSuccess += OnInterstitialReceiveSuccess;
            // 광고 수신 실패
            m_lpInterstitialAd.OnInterstitialReceiveFailed  += OnInterstitialReceiveFailed;
            // 광고 창 종료
            m_lpInterstitialAd.OnInterstitialClosed         += OnInterstitialClosed;
        }

		IgaworksUnityPluginAOS.Common.startSession();
        // Set only after startSession returns, so SendPurchase cannot run ahead of the session.
        m_bSession = true;
    }
    
    void OnDestroy()
    {
        // Detaching the handlers keeps the plugin's interstitial from calling back into a
        // destroyed component.
        if (m_lpInterstitialAd != null)
        {
            // 광고 정상 수신
            m_lpInterstitialAd.OnInterstitialReceiveSuccess -= OnInterstitialReceiveSuccess;
            // 광고 수신 실패
            m_lpInterstitialAd.OnInterstitialReceiveFailed  -= OnInterstitialReceiveFailed;
            // 광고 창 종료
            m_lpInterstitialAd.OnInterstitialClosed         -= OnInterstitialClosed;
        }

        IgawDisplayAdPlugin.destroy();
    }

    public void AssignUserID(string strUserName)
    {
        IgaworksUnityPluginAOS.Common.setUserId(strUserName);
    }

    #region VideoAd

    // @brief : Video광고를 종료하여 리워드가 주어지는 간격의 결과를 가져오기 위해 호출해야한다.
    // @param : BriraVio에서 정의된 리워드 타입을 파라미터로 넘겨준다.
    // return : BriraVio 코드 체계상 Video광고를 종료하여 리워드를 지급해야하는 정상상태인지를 응답한다. (불린형)
    public bool StartVideoAd(int iAwardType)
    {

        // Returns false if Start has not yet created the ad, if the award type is zero or
        // negative, or if a view is already pending. For example, StartVideoAd(3) stores 3 and
        // shows the ad, and a second call returns false until a close, a failure or FinishVideoAd
        // resets the award to 0.
        if(m_lpInterstitialAd == null)
            return false;

        if(iAwardType <= 0)
            return false;

        if(m_iVideoAward > 0)
            return false;

        m_iVideoAward   = iAwardType;

        m_lpInterstitialAd.showInterstitialAd();

        return true;
    }

    // @brief : Video광고를 정시 종료하여 리워드가 주어지는 간격의 결과를 강제 종료 시킨다.
    // return : void.
    public void FinishVideoAd()
    {
        // Clearing the award means a later close passes 0 to GameManager.ProvideVideoAdReward.
        if(m_iVideoAward > 0)
            m_iVideoAward = 0;
    }

    #endregion

    #region AppListAd

    public void CheckPoint()
    {

    }

    #endregion

    #region OFW

    // @brief : 수익형 오퍼월을 띄운다.
    // @param : 노출될 제목을 전달해준다.
    // return : void.
    public void LaunchOfferWall(string strTitle)
    {
        IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
		m_bRunOfferWall = true;
    }
    
    #endregion

    #region IGAW

    void OnApplicationFocus(bool hasFocus)
    {
		if( hasFocus )
            CheckPoint();
    }

    void OnApplicationPause(bool pauseStatus)
    {
		if (pauseStatus)
		{
            Debug.Log("##### IGAWorks - go to Background");

            // The flag is dropped before endSession, so purchases reported while in the background
            // stay queued.
            m_bSession = false;

	        IgaworksUnityPluginAOS.Common.endSession();
		}
		else
		{
            Debug.Log("##### IGAWorks - go to Foreground");

	        IgaworksUnityPluginAOS.Common.startSession();
            m_bSession = true;

            // Sends purchases queued while the session was closed, now that m_bSession is true
            // again.
            SendPurchase();

            CheckPoint();
		}
    }
    
    // @brief : 광고 정상 수신
    void OnInterstitialReceiveSuccess(System.Object sender, System.EventArgs args)
    {
    }

    // @brief : 광고 수신 실패
    void OnInterstitialReceiveFailed(System.Object sender, ErrorResult errorResult)
    {
        // The error code is printed before the message, because the format uses index 2 before
        // index 1.
        Debug.Log(string.Format("##### IGAWorks - TnkAd.Listener OnInterstitialReceiveFailed({0}, {2}:{1})", sender.ToString(), errorResult.errorMessage, errorResult.errorCode));

        // A failed load drops the pending award, so no reward is given and StartVideoAd can be
        // called again.
        if(m_iVideoAward > 0)
            m_iVideoAward = 0;
    }

    // @brief : 광고 창 종료
    void OnInterstitialClosed(System.Object sender, System.EventArgs args)
    {
        // The stored award, or 0 if none is pending, goes to GameManager. It is then reset so the
        // next StartVideoAd is accepted.
        Debug.Log(string.Format("##### IGAWorks - TnkAd.Listener OnInterstitialClosed({0}, {1})", sender.ToString(), args.ToString()));

        // Reward Item
        GameManager.ProvideVideoAdReward(m_iVideoAward);
        m_iVideoAward = 0;
    }

    public void NotifyEvent(string strInAppActivity)
    {
        IgaworksUnityPluginAOS.Adbrix.retention(strInAppActivity);
    }

    public void NotifyEvent(string strInAppActivity, string strSubActivity)
    {
        IgaworksUnityPluginAOS.Adbrix.retention(strInAppActivity, strSubActivity);
    }

    public void NotifyInAppPurchae(string orderID, string productID, string productName, double price, int quantity, string currency, string category)
    {
        Debug.Log("##### IGAWorks - NotifyInAppPurchae()");

        // Each purchase is queued first and then sent at once if possible. Otherwise it waits for
        // the next resume.
        IgaworksUnityPluginAOS.Adbrix.PurchaseItemModel item = new IgaworksUnityPluginAOS.Adbrix.PurchaseItemModel(orderID, productID, productName, price, quantity, currency, category);
        m_aPurchase.Add(item);

        SendPurchase();
    }
    
    // @brief : 플레이어 이벤트
    public void FirstTimeExperience(string strInAppActivity)
    {
        Debug.Log(string.Format("##### IGAWorks - FirstTimeExperience({0})", strInAppActivity));
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(strInAppActivity);
    }
    
    // @brief : 플레이어 첫 이벤트
    public void FirstTimeExperience(string strInAppActivity, string strSubActivity)
    {
        Debug.Log(string.Format("##### IGAWorks - FirstTimeExperience({0}, {1})", strInAppActivity, strSubActivity));
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(strInAppActivity, strSubActivity);
    }
    
    void SendPurchase()
    {
        // An empty queue or a closed session leaves the list untouched. Otherwise the whole list
        // goes in one purchase call. For example, two purchases queued while paused are sent as
        // one call with 2 items on resume.
        if( !m_bSession ) 
        {
            return;
        }
        if( m_aPurchase.Count <= 0 ) 
        {
            return;
        }

        IgaworksUnityPluginAOS.Adbrix.purchase( m_aPurchase );
        Debug.Log(string.Format("##### IGAWorks - SendPurchase() : {0} item(s)", m_aPurchase.Count));

        // Cleared only after a successful hand-off, so each record is passed to the plugin once.
        m_aPurchase.Clear();
    }

    #endregion
}
