/*
 * Static helpers that show error, update and purchase popups and end the session. Timed popups get
 * OnErrorQuit or OnResultNeedUpdate as a callback, along with a QuitCode value. OnErrorQuit stores
 * that code and then either quits or loads scene 2. A shared lock is set by the timed update and
 * account-error paths. While it is set, the guarded handlers return early, so that timed popup is
 * not replaced.
 */
using UnityEngine;

public class GameSceneHelper : MonoBehaviour
{
    enum QuitCode : int
    {
        NORMAL,
        WEB_DISCONECT,
		/// <summary>
		/// Shares value 1 with WEB_DISCONECT, so OnErrorQuit stores the same code for a save
		/// failure and a disconnect.
		/// </summary>
		WEB_SAVE_FAIL = WEB_DISCONECT,
        ACCOUNT_ERROR,
        NEED_UPDATE,

    }

	/// <summary>
	/// Set only by the timed OnNeedUpdate and OnAccountError paths. While it is true,
	/// OnWebDisconnect, OnNeedUpdate, OnAccountError, OnWebSaveError and OnWebSuccess return at
	/// once.
	/// </summary>
	static bool m_bTimerLock=false;


    static int s_iQuitCode=0;

    public static int iQuitCode
    {
        get { return s_iQuitCode; }
    }

    public static void GoUpgrade()
    {
        string url = VersionCheck.UpdateURL();

        Application.OpenURL(url);
        // Quits right after opening the store URL, with the default code 0.
        QuitApplication();
    }

	public static void OpenMail()
	{
		string url = "mailto:support@gamestudio.example?subject=EmailSubject&body=Message:";
		Debug.Log ("Mail URL : " + url);
		Application.OpenURL (url);
	}

    public static void QuitApplication(int iCode = 0)
    {
        Debug.Log("Quit code = " + iCode);
        Application.Quit();
    }

    public static void OnResultNeedUpdate(int iSelect)
    {
        GoUpgrade();
    }

    public static void OnErrorQuit(int iQuitCodeParam )
    {
        s_iQuitCode = iQuitCodeParam;

        // Code 0 quits. Any other code, such as 2 for ACCOUNT_ERROR, loads scene index 2 instead
        // of quitting.
        if (iQuitCode == (int)QuitCode.NORMAL)
            QuitApplication((int)QuitCode.NORMAL);
        else
		{
			Application.LoadLevel(2);
		}
    }

    public static void OnWebDisconnect( bool bTimer = true )
    {
		if (m_bTimerLock == true)
						return;
		// Unlike the update and account paths, this timed popup does not set the lock, so a later
		// OnNeedUpdate or OnAccountError can still replace it.
		if(bTimer == true)
		{
		   PopupControl.Instance.TimerMessage("서버와 연결이 안되고 있습니다.\n게임을 종료합니다.", new string[] { "", "{0} 후 종료", "종료중" }, Vector3.zero, new MessageButton.INIT(0, 10, "즉시종료"), OnErrorQuit, (int)QuitCode.WEB_DISCONECT, true, new float[] { 0.0f, 0.05f }, false, MessageAutoCloseTimerDlg.TIMEOUTPUT.HOUR);
		}
		else
		{
			PopupControl.Instance.BasePopup();
			BasePopup.Instance.SetInfo(BasePopup.TYPE.WEB_DISCONECT);
		}

    }

    public static void OnNeedUpdate( bool bTimer = true )
    {
		if (m_bTimerLock == true)
						return;

		if ( bTimer == true ) {
		
			m_bTimerLock= true;
			// Its callback is OnResultNeedUpdate, which ignores the selection and opens the store
			// and quits.
			PopupControl.Instance.TimerMessage("새버전이 나왔습니다.\n 앱을 종료하고 마켓으로 이동합니다.", new string[]{"", "{0}초 후 이동", "마켓으로 이동"}, Vector3.zero, new MessageButton.INIT(0, 10, "즉시이동"), OnResultNeedUpdate, (int)QuitCode.NEED_UPDATE, false, new float[] {10.0f, 0.5f}, true, MessageAutoCloseTimerDlg.TIMEOUTPUT.SECOND );
			}
		else
		{
			PopupControl.Instance.BasePopup();
			BasePopup.Instance.SetInfo(BasePopup.TYPE.NEED_UPDATE);
		}

    }

    public static void OnAccountError(bool bTimer=true)
    {
		if (m_bTimerLock == true)
						return;

		if ( bTimer == true ) {
				m_bTimerLock = true;
				PopupControl.Instance.TimerMessage ("계정정보가 잘못되어\n종료합니다.", new string[]{"", "{0}초 후 종료", "종료중"}, Vector3.zero, new MessageButton.INIT (0, 10, "즉시종료"), OnErrorQuit, (int)QuitCode.ACCOUNT_ERROR, false, new float[]{10.0f, 0.5f}, true, MessageAutoCloseTimerDlg.TIMEOUTPUT.SECOND);
		} else {
			PopupControl.Instance.MessagePopup();
			MessagePopup.Instance.Message("계정정보가 잘못되어\n종료합니다.", null, QuitApplication);
		}
        
    }

    public static void OnBlockedAccount()
    {
        PopupControl.Instance.BasePopup();
        BasePopup.Instance.SetInfo(BasePopup.TYPE.BLOCKED_ACCOUNT);
    }

	public static void OnPurchaseReadyError()
	{
		PopupControl.Instance.MessagePopup();
		MessagePopup.Instance.Message("문제가 발생하여\n결제를 진행할 수 없습니다.", null, null);

	}

	public static void OnPurchasingError()
	{
		PopupControl.Instance.SystemConfirmPopup();
		SystemConfirmPopup.Instance.ChangeMode (SystemConfirmPopup.MODE.CONFIRMPUCHASEERROR);
	}

	public static void OnWebSaveError( bool bTimer = true )
	{
		if (m_bTimerLock == true)
				return;
		if (bTimer == true) {
						PopupControl.Instance.TimerMessage ("데이터를 저장하지 못했습니다.\n통신환경을 점검해 주세요.\n게임을 종료합니다.", new string[]{"", "{0} 후 종료", "종료중"}, Vector3.zero, new MessageButton.INIT (0, 10, "즉시종료"), OnErrorQuit, (int)QuitCode.WEB_SAVE_FAIL, true, new float[]{0.0f, 0.05f}, false, MessageAutoCloseTimerDlg.TIMEOUTPUT.HOUR);
				} else {
						// Opens the base popup only when it is not already the current one, then
						// sets its info.
						if (GameManager.popup != Popup.BasePopup)
								PopupControl.Instance.BasePopup ();
						BasePopup.Instance.SetInfo (BasePopup.TYPE.WEB_SAVE_FAIL);
				}

	}

	public static void OnWebSuccess()
	{
		if (m_bTimerLock == true)
						return;

		// Closes a pending timed message after a successful request; skipped when
		// PopupControl.Instance is null.
		if (PopupControl.Instance != null)
			PopupControl.Instance.CloseTimerMessage ();
	}
}
