/*
 * Sends the game's web server requests as Unity coroutines and owns a WebDataExchange component
 * that performs save and load. Public request methods choose a command code and may build a JSON
 * payload, which is ASCII-encoded and then Base64-encoded. They then start CoRequestProc or
 * CoRequestPostProc. Those coroutines wait briefly for a push token, send through WWW, and turn
 * the reply into a WEBRESULT for the caller's callback. Four error codes set a lock flag that
 * makes most request methods return without sending until LogIn or RegistKakaoToken clears it.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class WebServerManager : MonoBehaviour
{
    #region Data Member   
    public bool bLogIn { get { return m_bLogIn; } }
    public bool bLock { get { return m_bLock; } }
    bool m_bLogIn = false;
    bool m_bLock = false;
    /// <summary>
    /// Static, so the first instance's Awake creates the exchange and later instances reuse it
    /// instead of adding their own.
    /// </summary>
    static WebDataExchange m_lpDataManger = null;
    /// <summary>
    /// False until a data exchange exists.
    /// </summary>
    public bool isSaveSucceed { get { return m_lpDataManger ? m_lpDataManger.isSaveSucceed : false; } }
    #endregion

    #region MonoBehaviour Event   
    void Awake()
    {
        InitDataManager();
    }
    #endregion

    #region Init Method   
    void InitDataManager()
    {
        // Unity's object truth test also treats a destroyed component as missing, so a new one is
        // added in that case.
        if (!m_lpDataManger) m_lpDataManger = gameObject.AddComponent<WebDataExchange>();
    }
    #endregion

    #region Check Method
    public bool CheckDuplicateLogIn(WEBRESULT.CODE eResult)
    {
        // A conflict with a save from another device counts as a duplicate login only while the
        // exchange reports a successful save.
        return eResult == WEBRESULT.CODE.DUPLICATE_LOGIN || (eResult == WEBRESULT.CODE.ALREDY_ANOTHER_DEVICE_SAVE && isSaveSucceed);
    }
    #endregion

    #region Lock Method
    /// <summary>
    /// Sets the flag that guarded request methods check. LogIn and RegistKakaoToken clear it by
    /// writing the field directly.
    /// </summary>
    public void Lock(bool bLock)
    {
        m_bLock = bLock;
    }

    /// <summary>
    /// Locks data inside the exchange, independent of m_bLock.
    /// </summary>
    public void LockData(bool bLock)
    {
        m_lpDataManger.LockData(bLock);
    }
    #endregion

    #region Basic
    IEnumerator CoRequestProc(string strCmd, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc, string strBase64Data = null, RequestResultProc lpReqResultProc = null)
    {
        // An empty login ID ends the coroutine without sending anything or calling lpResultProc,
        // so the caller gets no callback at all.
        if (string.IsNullOrEmpty(pSocialLogIn.strLoginID)) yield break;
        
        // pushkey 취득 요청 대기
        float wait = 5.0f;
        // Unscaled time lets the wait count down even when timeScale is 0. Example: at 60 fps each
        // frame removes about 0.0167 s, so after roughly 300 frames the request is sent without a
        // token.
        while (string.IsNullOrEmpty(Pushwoosh.Instance.PushToken) && wait > 0.0f)
        {
            yield return null;
            wait -= Time.unscaledDeltaTime;
        }
        
        // The command, login details and optional Base64 payload all go into the URL string that
        // WebServerInfo builds.
        string send = WebServerInfo.MakeRequestString(strCmd, pSocialLogIn, strBase64Data);
        WWW www = new WWW(send);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            // Transport errors skip parsing, and the result carries CONNECT_FAIL with no JSON.
            if (lpResultProc != null) lpResultProc(new WEBRESULT(WEBRESULT.CODE.CONNECT_FAIL, 0, strCmd, null, null, null, null, null, false));
            yield break;
        }

        // A null lpReqResultProc falls back to OnRequestResult, so passing OnRequestResult
        // explicitly behaves the same as passing null.
        WEBRESULT res = lpReqResultProc != null ? lpReqResultProc(strCmd, www.text) : OnRequestResult(strCmd, www.text);
        if (lpResultProc != null) lpResultProc(res);
    }

    /// <summary>
    /// Same flow as CoRequestProc, except the aPostData entries go into a POST form body while the
    /// URL still carries the command. aPostData must not be null.
    /// </summary>
    IEnumerator CoRequestPostProc(string strCmd, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc, POSTDATAPARAM[] aPostData, string strBase64Data = null, RequestResultProc lpReqResultProc = null)
    {
        if (string.IsNullOrEmpty(pSocialLogIn.strLoginID)) yield break;

        // pushkey 취득 요청 대기
        float wait = 5.0f;
        while (string.IsNullOrEmpty(Pushwoosh.Instance.PushToken) && wait > 0.0f)
        {
            yield return null;
            wait -= Time.unscaledDeltaTime;
        }
        
        string send = WebServerInfo.MakeRequestString(strCmd, pSocialLogIn, strBase64Data);
        WWWForm postdata = new WWWForm();
        for (int i = 0; i < aPostData.Length; ++i) postdata.AddField(aPostData[i].strField, aPostData[i].strValue);
        WWW www = new WWW(send, postdata);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (lpResultProc != null) lpResultProc(new WEBRESULT(WEBRESULT.CODE.CONNECT_FAIL, 0, strCmd, null, null, null, null, null, false));
            yield break;
        }

        WEBRESULT res = lpReqResultProc != null ? lpReqResultProc(strCmd, www.text) : OnRequestResult(strCmd, www.text);
        if (lpResultProc != null) lpResultProc(res);
    }

    /// <summary>
    /// Reads RESULT as a number and casts it to a code. Unparsable text or a missing RESULT lands
    /// in the catch block and becomes UNKNOWN with null JSON. The elapsed time is reported as 0.
    /// </summary>
    WEBRESULT OnRequestResult(string strCmd, string strWWWText)
    {
        int iElapseTime = 0;
        JSONObject lpJson;
        WEBRESULT.CODE eResult;

        try 
        { 
            lpJson = new JSONObject(strWWWText);
            eResult = (WEBRESULT.CODE)(int)lpJson["RESULT"].n;
        }
        catch (Exception e)
        {
            lpJson = null;
            eResult = WEBRESULT.CODE.UNKNOWN;
            Debug.Log(e.Message);
        }
        
        // These four codes lock the manager, so later guarded requests return silently until the
        // lock is cleared.
        switch (eResult)
        {
            case WEBRESULT.CODE.WRONG_ACCOUNT:
            case WEBRESULT.CODE.WRONG_TOKEN:
            case WEBRESULT.CODE.BLOCKED_ACCOUNT:
            case WEBRESULT.CODE.NEED_UPDATE:
                Lock(true);
                break;
        }
        return new WEBRESULT(eResult, iElapseTime, strCmd, lpJson, null, null, null, null, false);
    }
    #endregion

    #region LogIn Method
    /// <summary>
    /// The lock is cleared first so that this login and the requests after it are not refused. The
    /// login reply is parsed by OnLogInResult.
    /// </summary>
    public void LogIn(PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        m_bLock = false;
        m_lpDataManger.Reset(); // 세이브, 로드 멈춤
        StartCoroutine(CoRequestProc("A1", pSocialLogIn, lpResultProc, null, OnLogInResult));
    }

    /// <summary>
    /// Parses like OnRequestResult, but on SUCCESS it stores DATA.GUID and DATA.TOKEN for later
    /// requests. Any failure, including a missing DATA object, lands in the catch block and clears
    /// both to empty.
    /// </summary>
    WEBRESULT OnLogInResult(string strCmd, string strWWWText)
    {
        int iElapseTime = 0;
        JSONObject lpJson;
        WEBRESULT.CODE eResult;

        try
        {
            lpJson = new JSONObject(strWWWText);
            eResult = (WEBRESULT.CODE)(int)lpJson["RESULT"].n;

            if (eResult == WEBRESULT.CODE.SUCCESS)
            {
                JSONObject lpData = lpJson["DATA"];
                WebServerInfo.SetLogInInfo(lpData["GUID"].str, lpData["TOKEN"].str);
            }
        }
        catch
        {
            lpJson = null;
            eResult = WEBRESULT.CODE.UNKNOWN;
            WebServerInfo.SetLogInInfo(string.Empty, string.Empty);
        }

        switch (eResult)
        {
            case WEBRESULT.CODE.WRONG_ACCOUNT:
            case WEBRESULT.CODE.WRONG_TOKEN:
            case WEBRESULT.CODE.BLOCKED_ACCOUNT:
            case WEBRESULT.CODE.NEED_UPDATE:
                Lock(true);
                break;
        }
        return new WEBRESULT(eResult, iElapseTime, strCmd, lpJson, null, null, null, null, false);
    }

    /// <summary>
    /// Clears only the login flag. The stored GUID and token are left as they are.
    /// </summary>
    public void Logout()
    {
        m_bLogIn = false;
    }
    #endregion

    #region Kakao
    /// <summary>
    /// Sends the Kakao access token as command K1 inside a Base64 JSON payload, with a default
    /// PlayerLogIn. Like LogIn, it clears the lock and resets the exchange first.
    /// </summary>
    public void RegistKakaoToken(string strToken, Action<WEBRESULT> lpResultProc)
    {
        m_bLock = false;
        m_lpDataManger.Reset();     // 세이브, 로드 멈춤

        JSONObject jsonData = new JSONObject();
        jsonData.AddField("ACCESS_TOKEN", strToken);
        StartCoroutine(CoRequestProc("K1", new PlayerLogIn(), lpResultProc, Convert.ToBase64String(Encoding.ASCII.GetBytes(jsonData.ToString())), OnRequestResult));
    }
    #endregion

    #region Account Method
    public void CreateAccount(PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;
        StartCoroutine(CoRequestProc("A2", pSocialLogIn, lpResultProc, null));
    }
    #endregion

    #region SaveLoad Method
    /// <summary>
    /// The result goes through OnSaveResult, which applies the lock codes and then calls
    /// lpResultProc. Returns false when locked, and otherwise whatever StartDataSave returns.
    /// </summary>
    public bool SaveUserData(SAVEPOINT eSavePoint, int iForce, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc, bool bClearBuff)
    {
        if (bLock) return false;
        return m_lpDataManger.StartDataSave(eSavePoint, iForce, pSocialLogIn, OnSaveResult, lpResultProc, bClearBuff);
    }

    /// <summary>
    /// This overload hands the callback straight to the exchange, so OnSaveResult and its locking
    /// do not run for it.
    /// </summary>
    public bool SaveUserData(GameSaveData pData, SAVEPOINT eSavePoint, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc, object pResultProcParam)
    {
        if (bLock) return false;
        return m_lpDataManger.StartDataSave(pData, eSavePoint, pSocialLogIn, lpResultProc, pResultProcParam);
    }

    public void OnSaveResult(WEBRESULT pResult)
    {
        switch (pResult.eResult)
        {
            case WEBRESULT.CODE.WRONG_ACCOUNT:
            case WEBRESULT.CODE.WRONG_TOKEN:
            case WEBRESULT.CODE.BLOCKED_ACCOUNT:
            case WEBRESULT.CODE.NEED_UPDATE:
                Lock(true);
                break;
        }
        // pExtraData must hold the Action<WEBRESULT> passed to the save or load call, because any
        // other type makes this cast throw.
        if (pResult.pExtraData != null)
        {
            Action<WEBRESULT> lpResultProc = (Action<WEBRESULT>)pResult.pExtraData;
            lpResultProc(pResult);
        }
    }

    public void ApplyLoadedData(bool bClearBuff)
    {
        m_lpDataManger.ApplyLoadedData(bClearBuff);
    }

    public void LoadUserData(PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;

        // If the exchange is already busy, the load request is dropped and lpResultProc is never
        // called.
        if (!m_lpDataManger.bWorking) m_lpDataManger.StartDataLoad(pSocialLogIn, OnLoadResult, lpResultProc);
    }
    public void OnLoadResult(WEBRESULT pResult)
    {
        switch (pResult.eResult)
        {
            case WEBRESULT.CODE.WRONG_ACCOUNT:
            case WEBRESULT.CODE.WRONG_TOKEN:
            case WEBRESULT.CODE.BLOCKED_ACCOUNT:
            case WEBRESULT.CODE.NEED_UPDATE:
                Lock(true);
                break;
        }
        if (pResult.pExtraData != null)
        {
            Action<WEBRESULT> lpResultProc = (Action<WEBRESULT>)pResult.pExtraData;
            lpResultProc(pResult);
        }
    }

    public void RequestSaveBackupList(SAVEFILETYPE eType, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;
        // RECOVER requests with G4, and every other type uses G5.
        string strCommand = eType == SAVEFILETYPE.RECOVER ? "G4" : "G5";
        StartCoroutine(CoRequestProc(strCommand, pSocialLogIn, lpResultProc, null));
    }

    public void LoadGlobalData(string strDataURL, Action<WEBRESULT> lpResultProc, object lpEtcData)
    {
        if (bLock) return;

        GameSaveData.ResetPrevSize(WebServerInfo.strGUID);
        m_lpDataManger.StartLoadGlobalData(strDataURL, lpResultProc, lpEtcData);
    }
    #endregion

    #region Store Method
    public void RequestStoreList(PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;
        StartCoroutine(CoRequestProc("P1", pSocialLogIn, lpResultProc, null));
    }

    public void RequestStorePayload(string strPID, string strProductCode, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;

        JSONObject jsonData = new JSONObject();
        jsonData.AddField("PID", strPID);
        jsonData.AddField("PRODUCT_CODE", strProductCode);
        WebServerInfo.AddEssentialData(ref jsonData, pSocialLogIn.strNick);
        // Non-ASCII characters in payload values become '?' under ASCII encoding. A null parser
        // means OnRequestResult handles the reply.
        StartCoroutine(CoRequestProc("P2", pSocialLogIn, lpResultProc, Convert.ToBase64String(Encoding.ASCII.GetBytes(jsonData.ToString())), null));
    }

    public void RequestPurchaseVerification(string[] aData, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;

        // aData needs at least two entries: index 0 is sent as SIG and index 1 as RECEIPT, both as
        // POST fields rather than in the URL.
        POSTDATAPARAM[] lpPostData = new POSTDATAPARAM[2] { 
            new POSTDATAPARAM("SIG", aData[0]), 
            new POSTDATAPARAM("RECEIPT", aData[1]) };
        
        StartCoroutine(CoRequestPostProc("P3", pSocialLogIn, lpResultProc, lpPostData, null));
    }

    public void RequestProvidePurchased(string strPID, string strOrderID, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;

        JSONObject jsonData = new JSONObject();
        jsonData.AddField("PID", strPID);
        jsonData.AddField("ORDER_ID", strOrderID);
        WebServerInfo.AddEssentialData(ref jsonData, pSocialLogIn.strNick);
        StartCoroutine(CoRequestProc("P4", pSocialLogIn, lpResultProc, Convert.ToBase64String(Encoding.ASCII.GetBytes(jsonData.ToString())), null));
    }
    #endregion

    #region Coupon Method
    public void RequestUsingCoupon(string strCode, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;

        JSONObject jsonData = new JSONObject();
        jsonData.AddField("CODE", strCode);
        WebServerInfo.AddEssentialData(ref jsonData, pSocialLogIn.strNick);
        StartCoroutine(CoRequestProc("C1", pSocialLogIn, lpResultProc, Convert.ToBase64String(Encoding.ASCII.GetBytes(jsonData.ToString())), null));
    }

    public void RequestBeginnerGift(PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;
        StartCoroutine(CoRequestProc("C2", pSocialLogIn, lpResultProc, null, null));
    }
    #endregion

    #region Mail Method
    public void RequestMailList(int iPage, int iFilter, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;

        JSONObject jsonData = new JSONObject();
        // PAGE is sent only for positive pages, while READ always carries the filter.
        if (iPage > 0) jsonData.AddField("PAGE", iPage);
        jsonData.AddField("READ", iFilter);
        WebServerInfo.AddEssentialData(ref jsonData, pSocialLogIn.strNick);
        StartCoroutine(CoRequestProc("M1", pSocialLogIn, lpResultProc, Convert.ToBase64String(Encoding.ASCII.GetBytes(jsonData.ToString())), null));
    }

    public void MailRead(int iMailID, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;

        JSONObject jsonData = new JSONObject();
        jsonData.AddField("ID", iMailID);
        WebServerInfo.AddEssentialData(ref jsonData, pSocialLogIn.strNick);
        StartCoroutine(CoRequestProc("M2", pSocialLogIn, lpResultProc, Convert.ToBase64String(Encoding.ASCII.GetBytes(jsonData.ToString())), null));
    }

    public void MailDelete(int iMailID, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;

        JSONObject jsonData = new JSONObject();
        jsonData.AddField("ID", iMailID);
        WebServerInfo.AddEssentialData(ref jsonData, pSocialLogIn.strNick);
        StartCoroutine(CoRequestProc("M3", pSocialLogIn, lpResultProc, Convert.ToBase64String(Encoding.ASCII.GetBytes(jsonData.ToString())), null));
    }
    #endregion

    #region RankingBoard Method
    public void RequestRankingList(int iCategory, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;
        // The category picks the command; for example, 3 sends R3. A category of zero or below
        // sends nothing and never calls back.
        if (iCategory <= 0) return;
        StartCoroutine(CoRequestProc("R" + iCategory.ToString(), pSocialLogIn, lpResultProc, null, null));
    }
    #endregion

    #region Notice Method
    public void RequestNoticeList(PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
       if (bLock) return;
       StartCoroutine(CoRequestProc("N1", pSocialLogIn, lpResultProc, null, null));
    }

    public void RequestNoticePresent(string strAttrib, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;

        JSONObject jsonData = new JSONObject();
        jsonData.AddField("ATTRIB", strAttrib);
        WebServerInfo.AddEssentialData(ref jsonData, pSocialLogIn.strNick);
        StartCoroutine(CoRequestProc("N2", pSocialLogIn, lpResultProc, Convert.ToBase64String(Encoding.ASCII.GetBytes(jsonData.ToString())), null));
    }
    #endregion

    #region Kakao
    // 카카오 친구 목록
    public void RequestKakaoFriendsList(int iFilter, int iPage, int iTargetCode, int iOrder, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        if (bLock) return;

        JSONObject jsonData = new JSONObject();
        jsonData.AddField("FILTER", iFilter);
        // As with the mail list, PAGE is left out when it is not positive.
        if (iPage > 0) jsonData.AddField("PAGE", iPage);
        jsonData.AddField("TARGET", iTargetCode);
        jsonData.AddField("ORDER", iOrder);
        WebServerInfo.AddEssentialData(ref jsonData, pSocialLogIn.strNick);
        StartCoroutine(CoRequestProc("K6", pSocialLogIn, lpResultProc, Convert.ToBase64String(Encoding.ASCII.GetBytes(jsonData.ToString())), null));
    }

    // 카카오 친구 초대하기
    public void InviteKakaoFriend(string strUUID, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        // Unlike the other requests, the Kakao invite, present, message-block and unlink calls do
        // not check the lock flag.
        JSONObject jsonData = new JSONObject();
        jsonData.AddField("UUID", strUUID);
        WebServerInfo.AddEssentialData(ref jsonData, pSocialLogIn.strNick);
        StartCoroutine(CoRequestProc("K8", pSocialLogIn, lpResultProc, Convert.ToBase64String(Encoding.ASCII.GetBytes(jsonData.ToString())), null));
    }

    // 카카오 친구 선물보내기
    public void PresentKakaoFriend(string strUUID, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        JSONObject jsonData = new JSONObject();
        jsonData.AddField("UUID", strUUID); 
        WebServerInfo.AddEssentialData(ref jsonData, pSocialLogIn.strNick);
        StartCoroutine(CoRequestProc("KC", pSocialLogIn, lpResultProc, Convert.ToBase64String(Encoding.ASCII.GetBytes(jsonData.ToString())), null));
    }

    // 카카오 메시지 수신 동의 및 철회
    public void RequestKakaoMsgBlock(int iCommand, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        JSONObject jsonData = new JSONObject();
        jsonData.AddField("DENY", iCommand); 
        WebServerInfo.AddEssentialData(ref jsonData, pSocialLogIn.strNick);
        StartCoroutine(CoRequestProc("KH", pSocialLogIn, lpResultProc, Convert.ToBase64String(Encoding.ASCII.GetBytes(jsonData.ToString())), null));
    }

    // 카카오 게임 탈퇴
    public void RequestKakaoUnlink(bool bReuse, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc)
    {
        JSONObject jsonData = new JSONObject();
        // The bool is sent as 1 or 0.
        jsonData.AddField("REUSE", bReuse ? 1 : 0);
        WebServerInfo.AddEssentialData(ref jsonData, pSocialLogIn.strNick);
        StartCoroutine(CoRequestProc("KG", pSocialLogIn, lpResultProc, Convert.ToBase64String(Encoding.ASCII.GetBytes(jsonData.ToString())), null));
    }
    #endregion
}
