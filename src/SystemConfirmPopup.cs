/*
 * Confirmation popup with three modes: quit, save, and a notice about an unprocessed purchase.
 * ChangeMode sets the message texts for the mode. Start calls ChangeMode again with the stored
 * mode, so a mode set before Start is still displayed. OK closes the popup and then acts by mode,
 * Cancel closes and quits the app in every mode except quit, and Exit only closes.
 */
using UnityEngine;

using static Define;

public class SystemConfirmPopup : MonoBehaviour 
{
    public static SystemConfirmPopup Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = FindObjectOfType(typeof(SystemConfirmPopup)) as SystemConfirmPopup;

            return _Instance;
        }
    }
    public enum MODE 
    {
        CONFIRMQUIT,
        CONFIRMSAVE,
        CONFIRMPUCHASEERROR
    }

    [SerializeField] private GameObject OkBtn = null;
    [SerializeField] private GameObject CancelBtn = null;
    [SerializeField] private GameObject ExitBtn = null;
	[SerializeField] private UILabel m_lpTilte = null;
	[SerializeField] private UILabel m_lpMainMessage = null;
	[SerializeField] private UILabel m_lpSubMessage = null;

    private static SystemConfirmPopup _Instance;

    /// <summary>
    /// If ChangeMode is never called, this keeps the default CONFIRMQUIT, the enum's first value.
    /// </summary>
    private MODE m_eMode;

    void OnClose()
    {
        if (_Instance == this)
            _Instance = null;
    }
    void MsgClose()
    {
        OnClose();
    }
    public void ChangeMode(MODE eMode)
    {
        m_eMode = eMode;
        switch (m_eMode)
        {
            case MODE.CONFIRMQUIT:
			
				if( m_lpMainMessage ) {
					//	<종료하시겠습니까?>
					m_lpMainMessage.text = LocaleManager.Instance.Text( 52 );
				}//if( m_lpMainMessage )
				// Quit mode has no sub message, so the label is hidden rather than left with old
				// text.
				if( m_lpSubMessage ) {
					m_lpSubMessage.gameObject.SetActive( false );
				}//if( m_lpSubMessage )

                break;
            case MODE.CONFIRMSAVE:
			
				if( m_lpMainMessage ) {
					//	<저장하시겠습니까?>
					m_lpMainMessage.text = LocaleManager.Instance.Text( 54 );
				}//if( m_lpMainMessage )
				if( m_lpSubMessage ) {
					//	<(새 기종에서만 복구 가능)>
					m_lpSubMessage.text = LocaleManager.Instance.Text( 55 );
					m_lpSubMessage.gameObject.SetActive( true );
				}//if( m_lpSubMessage )

                break;
            case MODE.CONFIRMPUCHASEERROR:
			
				if( m_lpMainMessage ) {
					//	<구매 未처리건 발생!>
					m_lpMainMessage.text = LocaleManager.Instance.Text( 56 );
				}//if( m_lpMainMessage )
				if( m_lpSubMessage ) {
					//	<메일함에서 확인해 주세요.>
					m_lpSubMessage.text = LocaleManager.Instance.Text( 57 );
					m_lpSubMessage.gameObject.SetActive( true );
				}//if( m_lpSubMessage )

                break;
        }
    }
    void Start()
    {
        ChangeMode(m_eMode);

        UIEventListener.Get(OkBtn).onClick = OkClick;
        UIEventListener.Get(CancelBtn).onClick = CancelClick;
        UIEventListener.Get(ExitBtn).onClick = ExitClick;
    }
    public void OkClick ( GameObject obj )
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        // The popup is destroyed before the mode's action runs.
        PopupControl.Instance.PopupDestroy();
        switch (m_eMode)
        {
			case MODE.CONFIRMQUIT:
				// In the in-game scene, quitting goes through a save with the quit result
				// callback; in other scenes the app quits at once.
				if(GameManager.mainScene == MainScene.InGame)
					DataManager.SaveUserData(SAVEPOINT.QUIT, false, true, true, DataManager.OnWebServerSaveUserDataResultOnQuit);
				 else
                 {
                     GameSceneHelper.QuitApplication();
                 }
                break;
            case MODE.CONFIRMSAVE:
                // Same call as the in-game quit, except that the second argument is true.
                DataManager.SaveUserData(SAVEPOINT.QUIT, true, true, true, DataManager.OnWebServerSaveUserDataResultOnQuit);
                break;
            case MODE.CONFIRMPUCHASEERROR:
                GameSceneHelper.OpenMail();
                break;
        }
    }
    public void CancelClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        PopupControl.Instance.PopupDestroy();

        // Cancelling the save or purchase notice still quits the application; cancelling quit mode
        // only closes the popup.
        if(m_eMode != MODE.CONFIRMQUIT)
        {
            GameSceneHelper.QuitApplication();
        }
    }
    public void ExitClick ( GameObject obj )
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        PopupControl.Instance.PopupDestroy();
    }
}
