/*
 * Runs the game's saves and loads against a web server through Unity coroutines. WebServerInfo
 * builds every request URL from a command code, the stored login and a Base64 JSON payload.
 * WebDataExchange turns the current game state into two uploads, "G2" for global data and "A3" for
 * managed data, and gathers both results before calling the caller's callback once. A load sends
 * "G3", then downloads the global data from the URL in the reply and fills a GameSaveData buffer.
 * Only one save or load runs at a time per instance (m_bWorking), and a static lock blocks new
 * saves on every instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.Runtime.InteropServices;

/// <summary>
/// Save points are sent to the server by name in DBG_POINT and handed back to the caller in
/// WEBRESULT.pEtcData.
/// </summary>
public enum SAVEPOINT
{ NONE, START_STAGE, SHOP, MYHERO, FRIEND, COMMUNITY, CONTINUE, TITLE, GIVEUP, GRAVE, TREASURE, GACHA, KILLED,
  VIEWAD, QUIT, PURCHASE, COSTUME, TIME, RECEIVEMAIL, USERFORCE, CLASS, PAUSE, FLOOR, LEVEL, OLDUSER, TIMER, LOGOUT, PET, TOWER };

public struct WEBRESULT
{
    /// <summary>
    /// Negative codes come from this client, and positive codes come from the RESULT field of a
    /// server reply. A reply whose RESULT is not listed here is kept as its raw int.
    /// </summary>
    public enum CODE
    {
        WRONG_DATA = -4,
        CONNECT_FAIL = -3,
        LOCK_WORK = -2,
        UNKNOWN = -1,
        NONE = 0,
        SUCCESS = 1,
        NEED_UPDATE = 2,
        WRONG_ACCOUNT = 1000,
        WRONG_TOKEN = 1001,
        BLOCKED_ACCOUNT = 1002,
        DUPLICATE_LOGIN = 1003,
        VERIFICATION_FAIL = 2000,
        MISSING_REQUIRED = 2001,
        TIME_NOT_MATCH = 2002,
        GCM_ERROR = 3000,
        NOT_DATA_GAME = 3001,
        NOT_INFO_SEASON = 3002,
        NOT_INFO_LEVEL = 3003,
        NOT_INFO_FLOOR = 3004,
        NOT_INFO_CLASS = 3005,
        NOT_INFO_MAX_LEVEL = 3006,
        NOT_INFO_MAX_FLOOR = 3007,
        NOT_DATA_ITEM = 3008,
        NO_SIGNATURE = 4000,
        NO_RECEIPT = 4001,
        WRONG_SIGNATURE = 4002,
        NO_PID = 4003,
        NO_PRODUCT_CODE = 4004,
        NO_ORDER_ID = 4005,
        DUPLICATE_PURCHASE_1 = 4006,
        DUPLICATE_PURCHASE_2 = 4007,
        WRONG_PAYLOAD = 4008,
        WRONG_RECIEPT = 4009,
        FAIL_TO_SAVE = 5000,
        NO_SAVE_DATA = 5001,
        ALREDY_ANOTHER_DEVICE_SAVE = 5002,
        COUPON_WRONG = 6001,
        COUPON_USED = 6002,
        COUPON_LIMIT_COUNT = 6003,
        COUPON_EXPIRED = 6004,
        NOT_BEGINNER = 6010,
        ALREDY_RECIEVE = 6011,

        /// <summary>
        /// Has the same value as ALREDY_ANOTHER_DEVICE_SAVE, so a reply of 5002 matches both names.
        /// </summary>
        ALREADY_DATA = 5002
    };

    public CODE eResult;
    /// <summary>
    /// Means different things by path. In saves it holds the index of the failing DATA slot (0
    /// MANAGE, 1 GLOBAL), and it is 0 on success. In loads, 1 marks a new user with no global data.
    /// </summary>
    public int iExCode;
    public string strCmd;
    public JSONObject lpJson;
    public string strBase64;
    public PlayerLogIn pPlayerLogIn;
    /// <summary>
    /// Holds the object the caller gave when starting the save or load, returned unchanged.
    /// </summary>
    public object pExtraData;
    /// <summary>
    /// Saves put the SAVEPOINT here as a boxed enum.
    /// </summary>
    public object pEtcData;
    public bool bAttachApplied;

    public WEBRESULT(CODE eResultParam, int iExCodeParam=0, string strCmdParam = "", JSONObject lpJsonParam = null, string strBase64Param = null, PlayerLogIn pPlayerLogInParam = null, object pExtraDataParam = null, object pEtcDataParam = null, bool bAttachAppliedPrm = false)
    {
        eResult = eResultParam;
        iExCode = iExCodeParam;
        strCmd = strCmdParam;
        lpJson = lpJsonParam;
        strBase64 = strBase64Param;
        pPlayerLogIn = pPlayerLogInParam;
        pExtraData = pExtraDataParam;
        pEtcData = pEtcDataParam;
        bAttachApplied = bAttachAppliedPrm;
	}
}

public struct POSTDATAPARAM
{
    public POSTDATAPARAM(string strFieldParam, string strValueParam = "")
    {
        // Null arguments become empty strings. A default-constructed struct still has null fields,
        // because it skips this constructor.
        strField = (strFieldParam == null) ? string.Empty : strFieldParam;
        strValue = (strValueParam == null) ? string.Empty : strValueParam;
    }

    public string strField;
    public string strValue;
}

public class WebServerInfo
{
    static int s_iServerVersion = 144;
    static int s_iRetryLimit = 5;

    static public int iRetryLimit { get { return s_iRetryLimit; } }

    /// <summary>
    /// Set only by an "A1" request. FormID reads it later to pick its prefix.
    /// </summary>
    static PlayerLogIn.IDSOURCE s_eIDSource = PlayerLogIn.IDSOURCE.NONE;
    
    static string m_strGUID = string.Empty;
	static string m_strToken = string.Empty;
    /// <summary>
    /// Falls back to the fixed host when the GAME_SERVER_URL environment variable is not set.
    /// </summary>
    static string s_strWebServerURL = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://gameserver.example";

	static public string strGUID
	{
		get {return m_strGUID;}
	}
	static public string strToken
	{
		get {return m_strToken;}
	}

    static public void SetLogInInfo(string strGUID, string strToken)
    {
        m_strGUID = strGUID;
        m_strToken = strToken;
    }

    static public string FormID()
    {
        // Uses the stored id source's numeric value as an index into four prefixes. A value
        // outside 0 to 3 throws IndexOutOfRangeException.
        return new string[]{"_", "G", "F", "K"}[(int)s_eIDSource] + strGUID;
    }

    /// <summary>
    /// Only the "A1" command sends the social login id, chosen by its source. Every other command
    /// sends the stored GUID and TOKEN instead. All requests then get the same version, time,
    /// locale and DATA fields. pScialLogIn must be non-null for "A1", or when strBase64Data is
    /// null.
    /// </summary>
    static public string MakeRequestString(string strCommand, PlayerLogIn pScialLogIn, string strBase64Data = null)
    {
        string strLang = LanguageCode(LocaleManager.Instance.eCurrentLanguage);
        string strPlatform = "1";

        int ictime = GetCurrentUnixTimeStamp();

        StringBuilder lpSb = new StringBuilder();
        // The first parameter comes after "/?&". Parameter values are added as they are, without
        // URL escaping.
        lpSb.Append(string.Format("{0}/?", s_strWebServerURL));
        lpSb.Append("&PRG="); lpSb.Append(strCommand);
        if ("A1".CompareTo(strCommand)==0)
        {
            if (pScialLogIn.eIDSource == PlayerLogIn.IDSOURCE.GOOGLE)
            {
                lpSb.Append("&GID="); lpSb.Append(pScialLogIn.strLoginID);
            }
            else if(pScialLogIn.eIDSource == PlayerLogIn.IDSOURCE.FACEBOOK)
            {
                lpSb.Append("&FID="); lpSb.Append(pScialLogIn.strLoginID);
            }
            else if(pScialLogIn.eIDSource == PlayerLogIn.IDSOURCE.KAKAO)
            {
                lpSb.Append("&KID="); lpSb.Append(pScialLogIn.strLoginID);
            }

            // Remembers the source of the last "A1" login. FormID depends on it.
            s_eIDSource = pScialLogIn.eIDSource;
        }
        else
        {
            lpSb.Append("&GUID="); lpSb.Append(m_strGUID);
            lpSb.Append("&TOKEN="); lpSb.Append(m_strToken);
        }
        lpSb.Append("&VERSION="); lpSb.Append(s_iServerVersion.ToString());
        lpSb.Append("&TIME="); lpSb.Append(ictime.ToString());
        lpSb.Append("&LANG="); lpSb.Append(strLang);
        lpSb.Append("&CHARACTER="); lpSb.Append(strPlatform);
        // Appends the TimeSpan offset in its default text form, for example "09:00:00" for UTC+9.
        lpSb.Append("&TIMEZONE="); lpSb.Append(System.TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
        // Appends the bool as "True" or "False".
        lpSb.Append("&DST="); lpSb.Append(System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now));
        lpSb.Append("&DATA="); 
        if (strBase64Data != null)
        {
            lpSb.Append(strBase64Data);
        }
        else
        {
            // With no payload given, DATA holds the Base64 of the NICK, UDID and GCM JSON.
            lpSb.Append(DefaultData(pScialLogIn.strNick));
        }
        
        return lpSb.ToString();
    }

    static public int GetCurrentUnixTimeStamp()
    {
        DateTime unixBaseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Whole seconds since the epoch, truncated to int. For example, 1.5 seconds past a second
        // boundary gives that second.
        return (int)(DateTime.UtcNow - unixBaseTime).TotalSeconds;
    }

    static public string DefaultData(string strNick)
    {
        JSONObject lpJsonData = new JSONObject();
        WebServerInfo.AddEssentialData(ref lpJsonData, strNick);

        // Encodes as ASCII, so any character outside ASCII, such as a non-Latin nickname, becomes
        // '?' before Base64.
        byte[] buff = System.Text.Encoding.ASCII.GetBytes(lpJsonData.ToString());

        return Convert.ToBase64String(buff);
    }

    static public void AddEssentialData(ref JSONObject pJson, string strNick)
    {
        pJson.AddField("NICK", strNick);
        pJson.AddField("UDID", PushNotificatorEx.Instance.strHWID);
        pJson.AddField("GCM", PushNotificatorEx.Instance.strPushToken);
    }

    /// <summary>
    /// Fills a 16-slot array of reward amounts, reusing alpBuff when given, which then needs at
    /// least 16 elements. A missing field gives 0, and a null JSON zeroes the whole buffer. The
    /// slot order does not follow the field order: R goes to 4, B to 5, G to 6, SLATEx2 to 14 and
    /// EXPx2 to 15.
    /// </summary>
    static public decimal[] ParsingAttach(JSONObject lpAttachJson, decimal[] alpBuff = null)
    {
        if (alpBuff == null)
        {
            alpBuff = new decimal[16];
        }

        if (lpAttachJson != null)
        {
            alpBuff[0] = (lpAttachJson.HasField("COIN")) ? lpAttachJson["COIN"].GetDecimalValue() : 0;
            alpBuff[1] = (lpAttachJson.HasField("HEART")) ? lpAttachJson.GetDecimalValue("HEART") : 0;
            alpBuff[2] = (lpAttachJson.HasField("SLATE")) ? lpAttachJson.GetDecimalValue("SLATE") : 0;
            alpBuff[3] = (lpAttachJson.HasField("GIFTCON")) ? lpAttachJson.GetDecimalValue("GIFTCON") : 0;

            alpBuff[4] = (lpAttachJson.HasField("R")) ? lpAttachJson.GetDecimalValue("R") : 0;
            alpBuff[6] = (lpAttachJson.HasField("G")) ? lpAttachJson.GetDecimalValue("G") : 0;
            alpBuff[5] = (lpAttachJson.HasField("B")) ? lpAttachJson.GetDecimalValue("B") : 0;
            alpBuff[7] = (lpAttachJson.HasField("KEY")) ? lpAttachJson.GetDecimalValue("KEY") : 0;
            alpBuff[8] = (lpAttachJson.HasField("HONOR")) ? lpAttachJson.GetDecimalValue("HONOR") : 0;

            alpBuff[9] = (lpAttachJson.HasField("BUFF")) ? lpAttachJson.GetDecimalValue("BUFF") : 0;
            alpBuff[10] = (lpAttachJson.HasField("AUTO")) ? lpAttachJson.GetDecimalValue("AUTO") : 0;
            alpBuff[11] = (lpAttachJson.HasField("PASSION")) ? lpAttachJson.GetDecimalValue("PASSION") : 0;

            alpBuff[12] = (lpAttachJson.HasField("SHOPBUFF")) ? lpAttachJson.GetDecimalValue("SHOPBUFF") : 0;
            alpBuff[13] = (lpAttachJson.HasField("SHOPAUTO")) ? lpAttachJson.GetDecimalValue("SHOPAUTO") : 0;

            alpBuff[15] = (lpAttachJson.HasField("EXPx2")) ? lpAttachJson.GetDecimalValue("EXPx2") : 0;
            alpBuff[14] = (lpAttachJson.HasField("SLATEx2")) ? lpAttachJson.GetDecimalValue("SLATEx2") : 0;
        }
        else
        {
            for (int i = 0; i < alpBuff.Length; ++i)
            {
                alpBuff[i] = 0;
            }
        }

        

        return alpBuff;
    }

    static public string LanguageCode(LANGUAGE eLanguge)
    {
        // Only KR and JP have codes of their own. Every other language is sent as "EN".
        switch (eLanguge)
        {
            case LANGUAGE.KR:
                return "KR";

            case LANGUAGE.JP:
                return "JP";

            default:
                return "EN";
        }
    }
}

public class WebDataExchange : MonoBehaviour
{
    /// <summary>
    /// Indexes m_eResult: MANAGE is slot 0 and GLOBAL is slot 1. NUM sizes the array.
    /// </summary>
    enum DATA{MANAGE, GLOBAL, NUM};

	Action<WEBRESULT> m_lpResultProc;
    object m_lpResultProcParam;

    bool m_bWorking = false;
    /// <summary>
    /// Holds the per-slot result of the save in progress. NONE means that slot has not answered
    /// yet.
    /// </summary>
    WEBRESULT.CODE[] m_eResult = new WEBRESULT.CODE[(int)DATA.NUM];

    /// <summary>
    /// Buffer that a load fills and a save builds from. It lives until ClearBuff, or until
    /// ApplyLoadedData(true).
    /// </summary>
    GameSaveData m_lpLoadeGameData;

    /// <summary>
    /// Static, so LockData on any instance blocks StartDataSave on every instance.
    /// </summary>
    static bool m_bDataLock = false;

    /// <summary>
    /// Counts completed successful saves since the last Reset. While it is zero, the first
    /// StartDataSave overload forces a full save.
    /// </summary>
    int m_iSaveCount = 0;

    public bool bWorking
    {
        get{return m_bWorking;}
    }

    public static bool bLocking
    {
        get{return m_bDataLock;}
    }

    public int iSaveCount
    {
        get{return m_iSaveCount;}
    }

    public bool isSaveSucceed
    {
        get{return m_iSaveCount > 0;}
    }

	void Awake()
	{
        ClearResult();
	}

    /// <summary>
    /// StopAllCoroutines cancels any running request, so its callback never fires. The static data
    /// lock is also released for all instances.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();
        ClearBuff();
        ClearResult();
        LockData(false);
        m_iSaveCount = 0;
        m_bWorking = false;
    }

    void ClearResult()
    {
        for (int i = 0; i < m_eResult.Length; ++i)
        {
            m_eResult[i] = WEBRESULT.CODE.NONE;
        }
    }

    public void ApplyLoadedData(bool bClearBuff)
    {
        if (m_lpLoadeGameData != null)
        {
            // Applies the buffered data to the game. Nothing happens when no load or save has
            // filled the buffer.
            m_lpLoadeGameData.ApplyData(false);

            if (bClearBuff)
            {
                ClearBuff();
            }
        }
    }

    public void ClearBuff()
    {
        if (m_lpLoadeGameData != null)
        {
            m_lpLoadeGameData = null;
        }
    }

    public void LockData(bool bLock)
    {
        m_bDataLock = bLock;
    }

    /// <summary>
    /// Returns false without calling back when data is locked or another operation is running.
    /// Otherwise the callback fires later with the combined result. The snapshot is taken from the
    /// current game state and written locally before any upload.
    /// </summary>
    public bool StartDataSave(SAVEPOINT eSavePoint, int iForce, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc, object pResultProcParam, bool bClearBuff)
    {
        if (m_bDataLock)
        {
            return false;
        }

        if (m_bWorking)
        {
            return false;
        }

        m_bWorking = true;

        m_lpResultProc = lpResultProc;
        m_lpResultProcParam = pResultProcParam;

        if (m_lpLoadeGameData == null)
        {
            m_lpLoadeGameData = new GameSaveData();
        }

        m_lpLoadeGameData.BuildSaveData();
        m_lpLoadeGameData.SaveLocalData(false);
        // The save point is stamped after BuildSaveData. The coroutine reads it back through
        // pSaveData.eSavePoint when it reports results.
        m_lpLoadeGameData.eSavePoint = eSavePoint;

        ClearResult();

        // The first save after a Reset always runs in forced mode, so both uploads are sent and
        // awaited together.
        if (m_iSaveCount == 0)
        {
            iForce = 1;
        }

        StartCoroutine(CoSaveGlobalData(iForce, eSavePoint, pSocialLogIn, m_lpLoadeGameData));

        // The coroutine already holds its own reference to the data, so dropping the buffer here
        // does not stop the upload.
        if (bClearBuff)
        {
            ClearBuff();
        }

        return true;
    }

    /// <summary>
    /// Saves data the caller supplies. Force is fixed at 2, so both uploads run in parallel.
    /// pData.eSavePoint is not set here, so the callback reports whatever save point pData already
    /// holds, while the server gets eSavePoint.
    /// </summary>
    public bool StartDataSave(GameSaveData pData, SAVEPOINT eSavePoint, PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc, object pResultProcParam)
    {
        if (m_bDataLock)
        {
            return false;
        }

        if (m_bWorking)
        {
            return false;
        }

        m_bWorking = true;

        m_lpResultProc = lpResultProc;
        m_lpResultProcParam = pResultProcParam;

        ClearResult();

        StartCoroutine(CoSaveGlobalData(2, eSavePoint, pSocialLogIn, pData));

        return true;
    }

    /// <summary>
    /// Does not check m_bWorking or the lock. It is meant to run inside a save that is already in
    /// progress.
    /// </summary>
    public void SendManagedData(int iForce, PlayerLogIn pSocialLogIn, GameSaveData pSaveData)
    {
        StartCoroutine(CoSaveManagedData(iForce, pSocialLogIn, pSaveData));
    }

    /// <summary>
    /// With iForce above zero, this waits until both slots are filled. It then reports the last
    /// failing slot in scan order, so when both fail, GLOBAL wins with index 1. For example, MANAGE
    /// SUCCESS arrives first and returns early, then GLOBAL CONNECT_FAIL gives CONNECT_FAIL with
    /// index 1. With iForce of zero or below, the steps run in sequence instead.
    /// </summary>
    void OnFinishSave(DATA eData, WEBRESULT.CODE eResult, string strCmd, SAVEPOINT eSavePoint, int iForce, PlayerLogIn pSocialLogIn, GameSaveData lpSaveData)
    {
        m_eResult[(int)eData] = eResult;

        //전부 기다리던 경우. 전부 기다리거나 한개라도 에러가 있는 경우 처리
        if (iForce > 0)
        {
            WEBRESULT.CODE eLastFail = WEBRESULT.CODE.SUCCESS;
            int iFailIndex = 0;

            for (int i = 0; i < m_eResult.Length; ++i)
            {
                if (m_eResult[i] == WEBRESULT.CODE.NONE)
                {
                    return;
                }
                else if (m_eResult[i] != WEBRESULT.CODE.SUCCESS)
                {
                    eLastFail = m_eResult[i];
                    iFailIndex = i;
                }
            }
            m_bWorking = false;

            if (eLastFail == WEBRESULT.CODE.SUCCESS)
            {
                m_iSaveCount++;
            }

            WEBRESULT ret;
            ret = new WEBRESULT(eLastFail, iFailIndex, strCmd, pPlayerLogInParam:pSocialLogIn, pExtraDataParam:m_lpResultProcParam, pEtcDataParam:eSavePoint);

            m_lpResultProc(ret);
        }
        else
        {
            // In sequential mode, a successful global upload starts the managed upload. The
            // callback then waits for that upload's result.
            if (eResult == WEBRESULT.CODE.SUCCESS && eData == DATA.GLOBAL)
            {
                SendManagedData(iForce, pSocialLogIn, lpSaveData);
                return;
            }

            WEBRESULT.CODE eLastFail = eResult;
            int iFailIndex = (int)eData;

            m_bWorking = false;

            if (eLastFail == WEBRESULT.CODE.SUCCESS)
            {
                m_iSaveCount++;
            }

            WEBRESULT ret = new WEBRESULT(eLastFail, iFailIndex, strCmd, pPlayerLogInParam: pSocialLogIn, pExtraDataParam: m_lpResultProcParam, pEtcDataParam: eSavePoint);

            m_lpResultProc(ret);
        }
    }

    /// <summary>
    /// Uploads the managed data stream as command "A3". Every outcome, including a connection
    /// failure, goes through OnFinishSave under the MANAGE slot.
    /// </summary>
    IEnumerator CoSaveManagedData(int iForce, PlayerLogIn pSocialLogIn, GameSaveData pSaveData)
    {
        // An empty login ID ends the coroutine and reports WRONG_ACCOUNT.
        if (string.IsNullOrEmpty(pSocialLogIn.strLoginID))
        {
            OnFinishSave(DATA.MANAGE, WEBRESULT.CODE.WRONG_ACCOUNT, "A3", pSaveData.eSavePoint, iForce, pSocialLogIn, pSaveData);
            yield break;
        }

        // Waits up to about five seconds of real time for a push token. Because it uses unscaled
        // time, the wait still ends while the game is paused. After that it sends anyway.
        float wait = 5.0f;
        while (string.IsNullOrEmpty(Pushwoosh.Instance.PushToken) && wait > 0)
        {
            yield return null;
            wait -= Time.unscaledDeltaTime;
        }

        string savedata = pSaveData.GetManagedDataStream(pSocialLogIn.strNick);

        string send = WebServerInfo.MakeRequestString("A3", pSocialLogIn, savedata);
        WWW lpServer = new WWW(send);
        yield return lpServer;

        if (!string.IsNullOrEmpty(lpServer.error))
        {
            Debug.LogError(lpServer.error);
            OnFinishSave(DATA.MANAGE, WEBRESULT.CODE.CONNECT_FAIL, "A3", pSaveData.eSavePoint, iForce, pSocialLogIn, pSaveData);
            yield break;
        }

        JSONObject lpJson = new JSONObject(lpServer.text);
        // A reply without RESULT maps to -1, which is UNKNOWN.
        WEBRESULT.CODE eResult = (WEBRESULT.CODE)((lpJson["RESULT"] != null) ? (int)lpJson["RESULT"].n : -1);

        OnFinishSave(DATA.MANAGE, eResult, "A3", pSaveData.eSavePoint, iForce, pSocialLogIn, pSaveData);
    }

    IEnumerator CoSaveGlobalData(int iForce, SAVEPOINT eSavePoint, PlayerLogIn pSocialLogIn, GameSaveData pSaveData)
    {
        // WRONG_ACCOUNT is written into the MANAGE slot first, so forced mode sees both slots
        // filled and calls back once.
        if (string.IsNullOrEmpty(pSocialLogIn.strLoginID))
        {
            m_eResult[(int)DATA.MANAGE] = WEBRESULT.CODE.WRONG_ACCOUNT;
            OnFinishSave(DATA.GLOBAL, WEBRESULT.CODE.WRONG_ACCOUNT, "G2", eSavePoint, iForce, pSocialLogIn, pSaveData);
            yield break;
        }


        float wait = 5.0f;
        while (string.IsNullOrEmpty(Pushwoosh.Instance.PushToken) && wait > 0)
        {
            yield return null;
            wait -= Time.unscaledDeltaTime;
        }

        string savedata = pSaveData.GetGlobalDataStream();

        // Bad data fills both slots in turn. In forced mode, the first call only records GLOBAL
        // and the second call finishes the pair.
        if (!GameSaveData.VerifyGlobalData(savedata, true, true))
        {
            Debug.LogError(string.Format("<Color=red>Wrong global data : {0}</Color>", (savedata != null) ? savedata.Length.ToString() : "null")); 
            OnFinishSave(DATA.GLOBAL, WEBRESULT.CODE.WRONG_DATA, "A3", pSaveData.eSavePoint, iForce, pSocialLogIn, pSaveData);
            OnFinishSave(DATA.MANAGE, WEBRESULT.CODE.WRONG_DATA, "A3", pSaveData.eSavePoint, iForce, pSocialLogIn, pSaveData);
            yield break;
        }

        // In forced mode the managed upload starts before the global request, and both run in
        // parallel. Otherwise it waits for global success in OnFinishSave.
        if (iForce > 0)
        {
            //Manage Data
            SendManagedData(iForce, pSocialLogIn, pSaveData);
        }

        //Global Data
        WWWForm postdata = new WWWForm();
        // The save file goes in the POST body. The metadata goes in the DATA query parameter.
        postdata.AddField("SAVEFILE", savedata);

        string send = WebServerInfo.MakeRequestString("G2", pSocialLogIn, MakeGlobalDataParam(pSocialLogIn.strNick, iForce, savedata.Length, eSavePoint));
        WWW lpServer = new WWW(send, postdata);
        yield return lpServer;

        if (!string.IsNullOrEmpty(lpServer.error))
        {
            Debug.LogError("G2 ==> "+lpServer.error);
            OnFinishSave(DATA.GLOBAL, WEBRESULT.CODE.CONNECT_FAIL, "G2", pSaveData.eSavePoint, iForce, pSocialLogIn, pSaveData);
        }
        else
        {
            JSONObject lpJson = new JSONObject(lpServer.text);
            WEBRESULT.CODE eResult = (WEBRESULT.CODE)((lpJson["RESULT"] != null) ? (int)lpJson["RESULT"].n : -1);

            OnFinishSave(DATA.GLOBAL, eResult, "G2", pSaveData.eSavePoint, iForce, pSocialLogIn, pSaveData);
        }
    }

    /// <summary>
    /// Returns the Base64 of a JSON object with NICK, UDID, GCM, FORCE, the save string's length as
    /// DBG_FSIZE, and the save point name as DBG_POINT.
    /// </summary>
    static public string MakeGlobalDataParam(string strNick, int iForce, int iDataSize, SAVEPOINT eSavePoint)
    {
        JSONObject lpParam = new JSONObject();
        WebServerInfo.AddEssentialData(ref lpParam, strNick);
        lpParam.AddField("FORCE", iForce);
        lpParam.AddField("DBG_FSIZE", iDataSize);
        lpParam.AddField("DBG_POINT", eSavePoint.ToString());

        return Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(lpParam.ToString()));
    }

    /// <summary>
    /// Unlike saves, loading ignores the data lock and only refuses while busy.
    /// </summary>
    public bool StartDataLoad(PlayerLogIn pSocialLogIn, Action<WEBRESULT> lpResultProc, object pResultProcParam)
	{
		if (m_bWorking)
		{
			return false;
		}

        m_bWorking = true;

		m_lpResultProc = lpResultProc;
        m_lpResultProcParam = pResultProcParam;

        ClearResult();

        StartCoroutine(CoLoadWebData(pSocialLogIn, pResultProcParam));

		return true;
	}

    /// <summary>
    /// On success, parses the managed part from the whole G3 reply. It then parses the downloaded
    /// global text, or builds fresh global data when iExCode is 1. Local data is loaded last. The
    /// callback gets the reply JSON and the global text whatever the result.
    /// </summary>
    void OnFinishLoad(WEBRESULT.CODE eResult, int iExCode, string strCmd, JSONObject pManageData, string strGloablData, PlayerLogIn pSocialLogIn)
    {
        if (eResult == WEBRESULT.CODE.SUCCESS)
        {
            if (m_lpLoadeGameData == null)
            { 
                m_lpLoadeGameData = new GameSaveData();
            }

            m_lpLoadeGameData.ParsingManagedDataFromWeb(pManageData);

            if (iExCode == 0)
            {
                m_lpLoadeGameData.ParsingGlobalDataFromWeb(strGloablData);
            }
            else
            {
                m_lpLoadeGameData.GenerateNewUserGlobalData();
            }
            m_lpLoadeGameData.LoadLocalData(false);
        }

        m_bWorking = false;

        WEBRESULT ret = new WEBRESULT(eResult, iExCode, strCmd, pManageData, strGloablData, pSocialLogIn, pExtraDataParam: m_lpResultProcParam);

        m_lpResultProc(ret);
    }

    /// <summary>
    /// Loads in two steps. G3 returns either NEW=true, meaning a new user with an empty global
    /// string, or a URL. A second request downloads the global data from that URL.
    /// </summary>
    IEnumerator CoLoadWebData(PlayerLogIn pSocialLogIn, object pResultProcParam)
    {
        if (string.IsNullOrEmpty(pSocialLogIn.strLoginID))
        {
            OnFinishLoad(WEBRESULT.CODE.WRONG_ACCOUNT, 0, "G3", null, null, pSocialLogIn);
            yield break;
        }
    

        float wait = 5.0f;
        while (string.IsNullOrEmpty(Pushwoosh.Instance.PushToken) && wait > 0)
        {
            yield return null;
            wait -= Time.unscaledDeltaTime;
        }

        string send = WebServerInfo.MakeRequestString("G3", pSocialLogIn);
        WWW lpServer = new WWW(send);
        yield return lpServer;

        if (!string.IsNullOrEmpty(lpServer.error))
        {
            Debug.LogError(lpServer.error);
            OnFinishLoad(WEBRESULT.CODE.CONNECT_FAIL, 0, "G3", null, null, pSocialLogIn);
        }
        else
        {
            int excode = 0;
            JSONObject lpJson = new JSONObject(lpServer.text);
            JSONObject lpDataJson;
            string strGloablData = string.Empty;
            // As in the save path, a reply without RESULT maps to UNKNOWN (-1).
            WEBRESULT.CODE eResult = (WEBRESULT.CODE)((lpJson["RESULT"] != null) ? (int)lpJson["RESULT"].n : -1);
            if (eResult == WEBRESULT.CODE.SUCCESS)
            {
                lpDataJson = lpJson["DATA"];
                if (lpDataJson != null)
                {
                    if (lpDataJson.HasField("NEW") && lpDataJson.GetBoolValue("NEW"))
                    {
                        excode = 1;
                    }
                    else
                    {
                        // A DATA object without NEW=true must carry a URL field.
                        string dataurl = lpDataJson["URL"].str;

                        lpServer = new WWW(dataurl);
                        yield return lpServer;

                        if (!string.IsNullOrEmpty(lpServer.error))
                        {
                            Debug.LogError(lpServer.error);
                            OnFinishLoad(WEBRESULT.CODE.CONNECT_FAIL, 0, "G3", null, null, pSocialLogIn);
                            yield break;
                        }

                        strGloablData = string.Copy(lpServer.text);
                    }
                }
                else
                {
                    // A SUCCESS reply without DATA is reported as UNKNOWN, so nothing gets parsed.
                    eResult = WEBRESULT.CODE.UNKNOWN;
                }
            }

            OnFinishLoad(eResult, excode, "G3", lpJson, strGloablData, pSocialLogIn);
        }
    }

    /// <summary>
    /// Runs outside m_bWorking, so it can overlap a save or a load.
    /// </summary>
    public void StartLoadGlobalData(string strDataURL, Action<WEBRESULT> lpResultProc, object lpEtcData)
    {
        StartCoroutine(CoLoadGlobalData(strDataURL, lpResultProc, lpEtcData));
    }

    IEnumerator CoLoadGlobalData(string strDataURL, Action<WEBRESULT> lpResultProc, object lpEtcData)
    {
        // An empty URL ends the coroutine without calling the callback.
        if (string.IsNullOrEmpty(strDataURL))
        {
            yield break;
        }

        WEBRESULT ret = new WEBRESULT();

        WWW lpServer = new WWW(strDataURL);

        yield return lpServer;

        if (lpServer.error != null)
        {
            ret.eResult = WEBRESULT.CODE.CONNECT_FAIL;
            if (lpResultProc != null)
            {
                lpResultProc(ret);
            }

            yield break;
        }

        if (lpResultProc != null)
        {
            ret.eResult = WEBRESULT.CODE.SUCCESS;
            // lpEtcData is cast to JSONObject. A non-null value of another type throws
            // InvalidCastException. The downloaded text is returned in strBase64.
            ret.lpJson = (JSONObject)lpEtcData;
            ret.strBase64 = lpServer.text;

            lpResultProc(ret);
        }
    }
}
