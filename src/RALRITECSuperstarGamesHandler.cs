/*
 * Wraps the IndieStar Android plugin in a persistent component created on first use of Instance.
 * It runs one popup at a time, either an interstitial or a more-games list. The caller's callback
 * is stored in m_lpOnPopupCloseProc and run once when the plugin reports the close through
 * OnPopupClose.
 */
using UnityEngine;
using IndieStarUnity;

public class RALRITECSuperstarGamesHandler : UnityEngine.MonoBehaviour
{
    private static RALRITECSuperstarGamesHandler _Instance = null;
    
    public static  RALRITECSuperstarGamesHandler Instance
    {
        get
        {
            if ( _Instance == null ) Launch();
            return _Instance;
        }
    }

    private System.Action   m_lpOnPopupCloseProc        = null;

    private string          m_strAppID                  = "YOUR_INDIESTAR_APP_ID";

    public static void Launch()
    {
        _Instance = UnityEngine.Object.FindObjectOfType(typeof(RALRITECSuperstarGamesHandler)) as RALRITECSuperstarGamesHandler;
        if ( _Instance == null )
        {
            Debug.Log("##### SuperstarGames - Generate event handler object!!!");
            GameObject gameObject = new GameObject("SuperstarGamesObject");
            if ( gameObject )
            {
                // The IndieStar component is added before the handler, because the handler's Awake
                // immediately calls IndieStarForAOS.instance.
                gameObject.AddComponent<IndieStarUnity.IndieStarForAOS>();
                _Instance = gameObject.AddComponent<RALRITECSuperstarGamesHandler>();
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

    bool InitPlugIn()
    {
        IndieStarForAOS.instance.StartIndieStar(m_strAppID, "com.briravio.htv");
                    
        // The close is delivered by GameObject name and method name. Renaming OnPopupClose or this
        // object would stop the callback from arriving.
        IndieStarForAOS.instance.RegisterPopupCloseHandler(this.name, "OnPopupClose");

        return false;
    }
    
    public void InterstitialPopup(System.Action lpResultProc)
    {
        // A stored callback doubles as the busy flag. A second request while a popup is open is
        // dropped, and its callback never runs.
        if(m_lpOnPopupCloseProc != null)
            return;
                    
        m_lpOnPopupCloseProc = lpResultProc;
        IndieStarForAOS.instance.PopupOnIndieStar();
    }

    public void Offerwall(System.Action lpResultProc)
    {
        if(m_lpOnPopupCloseProc != null)
            return;
                    
        m_lpOnPopupCloseProc = lpResultProc;
        IndieStarForAOS.instance.MoreGameSimpleOnIndieStar();

    }


    void OnPopupClose()
    {
        if(m_lpOnPopupCloseProc == null)
            return;

        // The field is cleared before the call, so the callback itself may open another popup.
        var lpResultProc = m_lpOnPopupCloseProc;
        m_lpOnPopupCloseProc = null;
        lpResultProc();
    }

}
