/*
 * Runs the title screen: it hides the touch prompt, starts the waiting-room music and shows an
 * opening interstitial ad. When the ad closes, a coroutine waits for the network login. It then
 * shows the notice board, or goes straight to the game scene if the board cannot be created. A
 * finished message from the notice board also leads to the game scene after a short delay.
 * TouchClick sends returning players to the game scene and gives first-time players the story
 * popup and a beginner-gift request.
 */
using UnityEngine;
using System.Collections;

public class TitleScene : MonoBehaviour
{
    /// <summary>
    /// Cached instance filled lazily by the Instance getter's scene search.
    /// </summary>
    private static TitleScene _Instance;

    public static TitleScene Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = FindObjectOfType(typeof(TitleScene)) as TitleScene;

            return _Instance;
        }
    }

    [SerializeField]
    GameObject TouchObj = null;

    [SerializeField]
    UILabel m_lpRights = null;

    [SerializeField]
    UILabel TouchLabel = null;

    [SerializeField]
    UILabel VerLabel = null;

    [SerializeField]
    GameObject m_lpTieupTitle = null;

    [SerializeField]
    NoticeBoard m_lpNoticeBoardPrefab = null;

    NoticeBoard m_lpNoticeBoard = null;

    void Awake()
    {
        if (m_lpTieupTitle)
            m_lpTieupTitle.SetActive(false);

        // Tap handling starts off, so no tap can skip the ad and notice flow.
        OnOffNextScene(false);
    }

    public void Init()
    {
    }

    private void OnOffNextScene(bool bOn)
    {
        if (TouchLabel)
            TouchLabel.gameObject.SetActive(bOn);

        // The cast gives both branches of the conditional the same delegate type; null clears the
        // handler.
        UIEventListener.Get(TouchObj).onClick = bOn ? TouchClick : (UIEventListener.VoidDelegate)null;
    }

    // Use this for initialization
	public void Start ()
    {
        if (VerLabel)
        {
            VerLabel.gameObject.SetActive( false );
        }

        if (m_lpRights)
        {
            // Fixed rights text replaces whatever the label held in the prefab.
            m_lpRights.text = "@2017 SUPER STAR All Rights Reserved.";
        }

        // Clips are set up before the waiting-room music is started as a looping source.
        SoundManagerSc.SetAudioClip();
        SoundManagerSc.SetSoundSource(SoundManagerSc.SoundType.WAITING_ROOM_BGM, true, false);

        LaunchOpenAD();
    }

    public void TouchClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

        if (TouchLabel)
            TouchLabel.gameObject.SetActive(false);

        // First-time players stay on the title here; only returning players are sent on to the
        // game scene.
        if( UserData.GameData.FirstJoin )
        {
            PopupControl.Instance.MainStoryPopup();
            DataManager.Instance.RequestBeginnerGift();
        }
        else
        {
            LaunchGameScene(0.15f);
        }        

        // Clearing the handler stops a second tap from running this flow again.
        UIEventListener.Get(TouchObj).onClick = null;
    }

    void GoGameScene()
    {
        MenuControl.Instance.InGameMove();
    }

    void LaunchOpenAD()
    {
        // The notice flow continues only through OnCloseOpenAD, which is passed as the close
        // callback.
        RALRITECSuperstarGamesHandler.Instance.InterstitialPopup(OnCloseOpenAD);
        RALRITECIgawHandler.Instance.FirstTimeExperience("ShowSuperStarOpenAD");
    }

    void OnCloseOpenAD()
    {
        StartCoroutine( CoLaunchNoticeBoard() );
    }

    bool LaunchNoticeBoard()
    {
        // The board is created once from the prefab and reused on later calls.
        if (m_lpNoticeBoard == null)
        {
            if (m_lpNoticeBoardPrefab == null)
                return false;

            GameObject lpObject = NGUITools.AddChild(gameObject, m_lpNoticeBoardPrefab.gameObject);
            if (lpObject == null)
                return false;

            m_lpNoticeBoard = lpObject.GetComponent<NoticeBoard>();
            if (m_lpNoticeBoard == null)
            {
                // A spawned object without a NoticeBoard is destroyed and false is returned, so
                // the caller goes straight to the game scene.
                NGUITools.Destroy(lpObject);
                return false;
            }

            // The board's messages come back to this object through this target.
            m_lpNoticeBoard.mNortifyTarget = this.gameObject;
        }

        RALRITECIgawHandler.Instance.FirstTimeExperience("ShowNotice");
        m_lpNoticeBoard.gameObject.SetActive(true);

        return true;
    }

    IEnumerator CoLaunchNoticeBoard()
    {
        // Polls once per frame with no timeout; if login never completes, the title keeps waiting.
        while (NetworkManager.Instance.bLogIn == false)
            yield return null;

        if (LaunchNoticeBoard() == false)
        {
            LaunchGameScene(0.15f);
        }        
    }

    void MsgInitScene()
    {
        Init();
    }

    void MsgNoticeDisplayFinish(GameObject lpSender)
    {
        LaunchGameScene(0.15f);
    }

    void LaunchGameScene(float fDelay)
    {
        if (TouchLabel)
        {
            // Red NGUI markup text; the tap handler is cleared so the launch cannot be triggered
            // twice.
            TouchLabel.text = "[FF0000]Action!!![-]";
            UIEventListener.Get(TouchObj).onClick = null;
            TouchLabel.gameObject.SetActive(true);
        }

        // Invoke looks up GoGameScene by name, so renaming that method breaks the launch without a
        // compile error; callers here pass 0.15 s.
        Invoke("GoGameScene", fDelay);
    }
}
