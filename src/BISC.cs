/*
 * Runs the boot scene. Awake hides the tie-up logo and version objects, starts locale and the
 * three tracking handlers, and shows only element 1 of m_aCI. Start waits while a full-screen
 * movie flagged by MsgStartFullScreenMovie plays, hides the dialogs, and makes sure a VersionCheck
 * exists that points back at this object. It then polls m_eVersionCheck until MsgVersionCheck sets
 * it. A passing check leads to LogIn, whose result picks a dialog, and each dialog is given the
 * name of a Msg method below to receive its answer. Success loads scene 1 asynchronously, and most
 * refusals end in GameSceneHelper.QuitApplication.
 */
using System.Collections;
using UnityEngine;

public class BISC : MonoBehaviour
{
    /// <summary>
    /// CHEKING stands for "no answer yet"; CoWaitVecrsionCheck polls until MsgVersionCheck
    /// replaces it.
    /// </summary>
    private VersionCheck.RES m_eVersionCheck = VersionCheck.RES.CHEKING;
    /// <summary>
    /// Shows progress text for the version check, login and scene load; every use is guarded, so it
    /// may be left unassigned.
    /// </summary>
    public UILabel m_lpMessageText = null;
    /// <summary>
    /// Single-answer dialog; if it is unassigned in the Inspector, Start looks one up in the scene
    /// and hides it.
    /// </summary>
    public TempMsgBox m_lpTempMsgBox = null;
    /// <summary>
    /// Multi-button dialog used only for the save-data choice; Start finds and hides it the same
    /// way as m_lpTempMsgBox.
    /// </summary>
    public MessageButtonDlgBox m_lpMsgBtnDlg = null;

    [SerializeField] private GameObject m_lpAgeRequirementsView = null;
    [SerializeField] private GameObject m_lpTieupLogo = null;
    [SerializeField] private GameObject m_lpVersion = null;
    [SerializeField] private GameObject[] m_aCI = new GameObject[0];
    /// <summary>
    /// True between MsgStartFullScreenMovie and MsgStopFullScreenMovie from sender BISC001; Start
    /// does not go on while it is set.
    /// </summary>
    private bool m_bTieupLogoRunning = false;

    private void Awake()
    {
        if (m_lpTieupLogo)
            m_lpTieupLogo.SetActive(false);

        LocaleManager.Instantiate(false);
        int iSelect = 0;

        if (m_lpVersion)
            m_lpVersion.SetActive(false);

        RALRITECIgawHandler.Launch();
        RALRITECGoogleAnalyticsHandler.Launch();
        RALRITECFacebookHandler.Launch();
        iSelect = 1;

        // Activates only the entry whose index equals iSelect (1) and deactivates the rest. Null
        // entries are skipped, and with fewer than two entries none is shown.
        for (int i = 0; i < m_aCI.Length; i++)
        {
            if (m_aCI[i])
                m_aCI[i].SetActive(iSelect == i);
        }
    }

    private IEnumerator Start()
    {
        PushNotificatorEx.Instance.Init();

        // Start is a coroutine, so it can yield one frame at a time until the logo movie reports
        // that it has stopped.
        while (m_bTieupLogoRunning)
            yield return null;

        if (!m_lpTempMsgBox)
            m_lpTempMsgBox = FindObjectOfType<TempMsgBox>();

        if (m_lpTempMsgBox)
            m_lpTempMsgBox.gameObject.SetActive(false);

        if (!m_lpMsgBtnDlg)
            m_lpMsgBtnDlg = FindObjectOfType<MessageButtonDlgBox>();

        if (m_lpMsgBtnDlg)
            m_lpMsgBtnDlg.gameObject.SetActive(false);

        if (DataReader.Instance.mDataLoaded)
            DataReader.Instance.Init();

        // Reuses a VersionCheck already in the scene, otherwise adds one to this object.
        VersionCheck checker = FindObjectOfType<VersionCheck>();

        if (checker == null)
            checker = gameObject.AddComponent<VersionCheck>();

        if (checker != null)
        {
            // Points the checker at this object, where MsgVersionCheck stores the result that
            // CoWaitVecrsionCheck polls for.
            checker.mNortifyTarget = this.gameObject;
            StartCoroutine(CoWaitVecrsionCheck());
        }
        else
            Invoke("Log", 2f);
    }

    void Update()
    {
        // The back key, which Unity reports as Escape on Android, opens a quit confirmation unless
        // the box is already showing; the answer goes to MsgQuitApplication.
        if (Input.GetKeyDown(KeyCode.Escape) && !m_lpTempMsgBox.gameObject.activeInHierarchy)
        {
            m_lpTempMsgBox.Init(LocaleManager.Instance.Text(1799), this.gameObject, "MsgQuitApplication");
            m_lpTempMsgBox.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Entry point to the scene load, reached from LogIn when already logged in or from a
    /// successful OnLogInResult.
    /// </summary>
    private void Move()
    {
        StartCoroutine(CoLoadGameScene());
    }

    private IEnumerator CoLoadGameScene()
    {
        if (m_lpMessageText)
            m_lpMessageText.gameObject.SetActive(true);

        //LoadLevelAsync 로 loading 을 하면
        AsyncOperation async = Application.LoadLevelAsync(1);
        //allowSceneActivation은 false로 넣어야 0.9 이상으로 못넘어감.
        async.allowSceneActivation = false;

        // Progress is shown with 10 added, so 0.0 reads 10% and 0.85 reads 95%. With activation
        // held back, the loop ends once progress reaches 0.9.
        while (async.progress < 0.9f)
        {
            if (m_lpMessageText)
                m_lpMessageText.text = ((int)(async.progress * 100) + 10).ToString() + "%";

            yield return null;
        }

        if (m_lpMessageText)
            m_lpMessageText.text = "100%";

        // A short wait lets the 100% label be drawn before the scene is allowed to activate.
        yield return new WaitForSeconds(0.01f);

        async.allowSceneActivation = true;

        Debug.Log("!!!!!!!! Unity Scene Change !!!!!!!!");

        // Keeps the coroutine running until the new scene has finished loading.
        while (!async.isDone)
        {
            yield return null;
        }
    }

    private IEnumerator CoWaitVecrsionCheck()
    {
        Debug.Log("Start version check.");

        if (m_lpMessageText)
        {
            m_lpMessageText.gameObject.SetActive(true);
            m_lpMessageText.text = "Check version...";
        }

        // Polls once per frame. Any result other than RUNOK is treated as needing an update.
        while (m_eVersionCheck == VersionCheck.RES.CHEKING)
            yield return null;

        if (m_eVersionCheck == VersionCheck.RES.RUNOK)
            LogIn();
        else
            UpdateApplication();
    }

    /// <summary>
    /// Asks the user to update. With no dialog, SendMessage calls MsgUpdateApplication(true)
    /// directly on this object, which opens the update URL and quits.
    /// </summary>
    private void UpdateApplication()
    {
        if (m_lpTempMsgBox)
        {
            m_lpTempMsgBox.Init(LocaleManager.Instance.Text(222), this.gameObject, "MsgUpdateApplication");
            m_lpTempMsgBox.gameObject.SetActive(true);
        }
        else
            SendMessage("MsgUpdateApplication", true);
    }

    private void MsgVersionCheck(VersionCheck.RES eRes)
    {
        m_eVersionCheck = eRes;
    }

    /// <summary>
    /// Quits whatever the answer; only OK opens VersionCheck.UpdateURL first.
    /// </summary>
    private void MsgUpdateApplication(bool bOK)
    {
        if (bOK)
        {
            string url = VersionCheck.UpdateURL();
            Application.OpenURL(url);
        }

        GameSceneHelper.QuitApplication();
    }

    /// <summary>
    /// Skips the network login when NetworkManager already reports a session and goes straight to
    /// the scene load; otherwise OnLogInResult receives the outcome. MsgRetryLogIn also calls this
    /// method again.
    /// </summary>
    private void LogIn()
    {
        Debug.Log("Check log in.");

        if (m_lpMessageText)
        {
            m_lpMessageText.gameObject.SetActive(true);
            m_lpMessageText.text = "Log in...";
        }

        if (!NetworkManager.Instance.bLogIn)
            NetworkManager.Instance.LogIn(OnLogInResult);
        else
            Move();
    }

    private void OnLogInResult(NetworkManager.RESULT eResult)
    {
        if (eResult == NetworkManager.RESULT.SUCCESS)
        {
            // Records a first-time-experience event named Login before loading the game scene.
            RALRITECIgawHandler.Instance.FirstTimeExperience("Login");
            Move();
        }
        else if (eResult == NetworkManager.RESULT.ALREDY_ANOTHER_DEVICE_SAVE)
        {
            // The device's save conflicts with one on the server. The three buttons carry
            // SERVERSAVESELECT values as ids, and the chosen id reaches MsgSelectSaveData.
            if (m_lpMsgBtnDlg)
            {
                MessageButton.INIT[] aInit;
                aInit = new MessageButton.INIT[]
                {
                    new MessageButton.INIT( (int)SERVERSAVESELECT.REPLACE, 10, LocaleManager.Instance.Text(217)),
                    new MessageButton.INIT( (int)SERVERSAVESELECT.RESERVE, 10, LocaleManager.Instance.Text(218)),
                    new MessageButton.INIT( (int)SERVERSAVESELECT.NOTSELECT, 11, LocaleManager.Instance.Text(219)),
                };

                m_lpMsgBtnDlg.Init(LocaleManager.Instance.Text(220), aInit, this.gameObject, "MsgSelectSaveData");
                m_lpMsgBtnDlg.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogWarning(string.Format("<Color=yellow>OnLogInResult({0}) : No Msg Btn Dlg</Color>", eResult));
                GameSceneHelper.QuitApplication();
            }
        }
        else if (m_lpTempMsgBox)
        {
            // All remaining results need the single-answer box. Blocked accounts and forced
            // updates end in a quit after the answer, while GPGFAIL, KAKAOFAIL and any other
            // failure offer a retry through MsgRetryLogIn.
            if (eResult == NetworkManager.RESULT.BLOCKED_ACCOUNT)
            {
                m_lpTempMsgBox.Init(LocaleManager.Instance.Text(221), this.gameObject, "MsgBlockMail", TempMsgBox.BTNMODE.OKCANCEL);
                m_lpTempMsgBox.gameObject.SetActive(true);
            }
            else if(eResult == NetworkManager.RESULT.NEEDUPDATE)
            {
                m_lpTempMsgBox.Init(LocaleManager.Instance.Text(222), this.gameObject, "MsgUpdateApplication", TempMsgBox.BTNMODE.OKCANCEL);
                m_lpTempMsgBox.gameObject.SetActive(true);
            }
            else if (eResult == NetworkManager.RESULT.GPGFAIL)
            {
                m_lpTempMsgBox.Init(LocaleManager.Instance.Text(223), this.gameObject, "MsgRetryLogIn", TempMsgBox.BTNMODE.RETRYQUIT);
                m_lpTempMsgBox.gameObject.SetActive(true);
            }
            else if (eResult == NetworkManager.RESULT.KAKAOFAIL)
            {
                m_lpTempMsgBox.Init(LocaleManager.Instance.Text(224), this.gameObject, "MsgRetryLogIn", TempMsgBox.BTNMODE.RETRYQUIT);
                m_lpTempMsgBox.gameObject.SetActive(true);
            }
            else
            {
                m_lpTempMsgBox.Init(LocaleManager.Instance.Text(225), this.gameObject, "MsgRetryLogIn", TempMsgBox.BTNMODE.RETRYQUIT);
                m_lpTempMsgBox.gameObject.SetActive(true);
            }
        }
        else
        {
            // With no dialog to report the failure, the app logs a warning and quits.
            Debug.LogWarning(string.Format("<Color=yellow>OnLogInResult({0}) : No Temp Msg Box</Color>", eResult));
            GameSceneHelper.QuitApplication();
        }
    }

    private void MsgRetryLogIn(bool bOK)
    {
        // False quits. True waits 0.1 seconds and runs LogIn again, which restores the "Log in..."
        // text and repeats the network call.
        if (!bOK)
        {
            GameSceneHelper.QuitApplication();
            return;
        }

        Invoke("LogIn", 0.1f);
    }

    private void MsgBlockMail(bool bOK)
    {
        // OK opens a mailto link through the operating system; the app quits either way.
        if (bOK)
        {
            string url = "mailto:support@mail.example?subject=EmailSubject&body=Message:";

            Debug.Log("Mail URL : " + url);

            Application.OpenURL(url);
        }

        GameSceneHelper.QuitApplication();
    }

    private void MsgSelectSaveData(int iSelect)
    {
        // REPLACE and RESERVE hand the choice to NetworkManager without calling Move here;
        // NOTSELECT quits, and any other id is ignored.
        switch ((SERVERSAVESELECT)iSelect)
        {
            case SERVERSAVESELECT.REPLACE:
                NetworkManager.Instance.LogInSaveDeviceData(true);
                break;
            case SERVERSAVESELECT.RESERVE:
                NetworkManager.Instance.LogInLoadServerData();
                break;
            case SERVERSAVESELECT.NOTSELECT:
                GameSceneHelper.QuitApplication();
                break;
        }
    }

    private void MsgQuitApplication(bool bOk)
    {
        if(bOk)
            GameSceneHelper.QuitApplication();
    }

    /// <summary>
    /// Only sender BISC001 changes the flag; movie messages from other senders are ignored.
    /// </summary>
    private void MsgStartFullScreenMovie(int iSenderID)
    {
        if (iSenderID == (int)MESSAGEFLOWCODERDEFINE.BISC001)
            m_bTieupLogoRunning = true;
    }

    private void MsgStopFullScreenMovie(int iSenderID)
    {
        if (iSenderID == (int)MESSAGEFLOWCODERDEFINE.BISC001)
            m_bTieupLogoRunning = false;
    }
}
