/*
 * Runs a single persistent network manager that chains sign-in steps through callbacks and reports
 * the final outcome once, through the RESULT callback stored by LogIn. A Google Play Games sign-in
 * through GPSManager leads to a web server login through WebServerManager. That login then either
 * uploads local PlayerPrefs data or downloads server data. A Kakao token path joins the same chain
 * after the server registers the token. Login records are kept per ID source, and the current
 * source picks the record that the save and request methods pass to the web server. A
 * duplicate-login flag, set by several failure results, blocks saves until Logout.
 */
#define DEF_WEBCONNECT

using UnityEngine;
using System.Collections.Generic;
using System;


public class NetworkManager : MonoBehaviour
{
	/// <summary>
	/// ALREDY_ANOTHER_DEVICE_SAVE is an alias of ALREADY_DATA, so the two compare equal, and
	/// WRONG_DATA takes the next value after them.
	/// </summary>
	public enum RESULT : int
	{
		SUCCESS,
		NEEDUPDATE,
		UNKNOWN,
		CONNECTFAIL,
		WRONG_ACCOUNT,
		GPGFAIL,
		KAKAOFAIL,
		DUPLICATE_LOGIN,
		BLOCKED_ACCOUNT,
		ALREADY_DATA,
		ALREDY_ANOTHER_DEVICE_SAVE = ALREADY_DATA,
		WRONG_DATA,
	};

	/// <summary>
	/// m_eLogIn becomes TRYING in LogIn and ON once the web login or account creation succeeds. It
	/// drops back to TRYING when a later step fails, and becomes OFF in Logout.
	/// </summary>
	public enum STATE : int
	{
		OFF,
		ON,
		TRYING
	};


	private NetworkManager.STATE m_eLogIn = STATE.OFF;
	private NetworkManager.STATE m_eLoadData = STATE.OFF;

	/// <summary>
	/// Set only by LogIn; every later step of the chain reports its outcome through this delegate.
	/// </summary>
	private Action<RESULT> m_lpResultProc;

	/// <summary>
	/// Chosen when a social login succeeds; GetOwnerLogIn returns the record stored under this
	/// source.
	/// </summary>
	private PlayerLogIn.IDSOURCE m_eCurrentIDSource;
	private WebServerManager m_lpWebServerManager;

	/// <summary>
	/// Set by duplicate-login results and by another-device-save results after an earlier save
	/// succeeded. While it is true, every SaveGameData overload returns false without sending
	/// anything, and only Logout clears it.
	/// </summary>
	private bool m_bDuplicateLogin = false;




	/// <summary>
	/// Holds at most one login record per ID source, because SetOwerLogIn replaces an existing
	/// entry.
	/// </summary>
	private SortedList<PlayerLogIn.IDSOURCE, PlayerLogIn> m_arOwner = new SortedList<PlayerLogIn.IDSOURCE, PlayerLogIn>();


	private static NetworkManager m_rInstance = null;
	/// <summary>
	/// Reuses a NetworkManager already in the scene. Otherwise it creates a new GameObject, adds
	/// the component and runs Initialize so that mWebServer is set before first use.
	/// </summary>
	public static NetworkManager Instance
	{
		get
		{
			if (m_rInstance == null)
			{
				m_rInstance = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;
				if (m_rInstance == null)
				{
					GameObject lpObj = new GameObject("NetworkManagerObj");
					if (lpObj)
					{
						m_rInstance = lpObj.AddComponent<NetworkManager>();
						// Keeps the manager and its WebServerManager alive across scene loads.
						DontDestroyOnLoad(lpObj);
						m_rInstance.Initialize();
					}
				}
			}
			return m_rInstance;
		}
	}

	/// <summary>
	/// TRYING makes bLogIn and bLogOff both false.
	/// </summary>
	public bool bLogIn
	{
		get { return m_eLogIn == STATE.ON; }
	}

	public bool bLogOff
	{
		get { return m_eLogIn == STATE.OFF; }
	}

	public bool bLoadData
	{
		get { return m_eLoadData == STATE.ON; }
	}


	public static string FormID()
	{
		return WebServerInfo.FormID();
	}

	public WebServerManager mWebServer
	{
		get { return m_lpWebServerManager; }
	}


	public bool bDuplicateLogin
	{
		get { return m_bDuplicateLogin; }
	}






	/// <summary>
	/// Returns null before any social login has chosen a source, or when that source has no record.
	/// </summary>
	public PlayerLogIn GetOwnerLogIn()
	{
		if (m_eCurrentIDSource != PlayerLogIn.IDSOURCE.NONE &&
			m_arOwner.ContainsKey(m_eCurrentIDSource))
			return m_arOwner[m_eCurrentIDSource];

		return null;
	}

	public PlayerLogIn GetOwnerLogIn(PlayerLogIn.IDSOURCE eSource)
	{
		if (m_arOwner.ContainsKey(eSource))
			return m_arOwner[eSource];

		return null;
	}

	/// <summary>
	/// Creates and registers a placeholder record with empty strings and the name "NoName", so
	/// later lookups for that source return the same object.
	/// </summary>
	public PlayerLogIn GetOwnerLogInSafe(PlayerLogIn.IDSOURCE eSource)
	{
		var lpLogIn = GetOwnerLogIn(eSource);
		if (lpLogIn == null)
		{
			lpLogIn = new PlayerLogIn("", eSource, "NoName", "");
			SetOwerLogIn(lpLogIn);
		}
		return lpLogIn;
	}

	public SortedList<PlayerLogIn.IDSOURCE, PlayerLogIn> GetOwnerLogInList()
	{
		return m_arOwner;
	}

	public void SetOwerLogIn(PlayerLogIn pPlayerLogIn)
	{
		if (m_arOwner.ContainsKey(pPlayerLogIn.eIDSource))
			m_arOwner[pPlayerLogIn.eIDSource] = pPlayerLogIn;
		else
			m_arOwner.Add(pPlayerLogIn.eIDSource, pPlayerLogIn);
	}


	/// <summary>
	/// Reuses a WebServerManager on the same GameObject or adds one; every mWebServer call depends
	/// on this having run.
	/// </summary>
	void FindWebServerManager()
	{
		WebServerManager lpWebServerManager = this.gameObject.GetComponent<WebServerManager>();
		if (!lpWebServerManager)
		{
			lpWebServerManager = this.gameObject.AddComponent<WebServerManager>();
		}

		m_lpWebServerManager = lpWebServerManager;
	}

	public void Initialize()
	{
		FindWebServerManager();
	}


	#region 소셜 로그인 후 게임서버 연동

	/// <summary>
	/// Entry point of the login chain. When GPS is already signed in, the chain continues
	/// synchronously inside this call; otherwise it resumes in the callback given to
	/// GPSManager.Init.
	/// </summary>
	public void LogIn(Action<RESULT> lpResultProc)
	{
		Debug.Log("NetworkManager.LogIn() start");

		m_lpResultProc = lpResultProc;
		m_eLogIn = STATE.TRYING;

		if (!GPSManager.Instance.CheckLogin())
		{
			Debug.Log("GPS log in.");
			GPSManager.Instance.Init(new Action<bool>(OnGPSLogInResult));
		}
		else
		{
			OnGPSLogInResult(true);
		}
	}

	/// <summary>
	/// The web logout runs when the state is ON or TRYING. The social logout is optional, and the
	/// duplicate flag is cleared in every case.
	/// </summary>
	public void Logout(bool bSocialLogout)
	{
		if (!bLogOff)
		{
			m_eLogIn = STATE.OFF;
			if (bLoadData)
				m_eLoadData = STATE.OFF;

			mWebServer.Logout();
		}

		if (bSocialLogout && GPSManager.Instance.CheckLogin())
		{
			GPSManager.Instance.Logout();
		}

		m_bDuplicateLogin = false;
	}


	/// <summary>
	/// Starts the web login only if the web server is not logged in yet; if it already is, no
	/// result is reported. Any failure is reported as GPGFAIL, including one from the Kakao path.
	/// </summary>
	void OnSocialLogInResult(bool bSuccess, PlayerLogIn pLogIn = null)
	{
		if (bSuccess)
		{
			if (!mWebServer.bLogIn)
			{
				// Set before the web login so that the later save or load step sends this source's
				// record.
				m_eCurrentIDSource = pLogIn.eIDSource;
				mWebServer.LogIn(pLogIn, new Action<WEBRESULT>(OnWebServerLogInResult));
			}
		}
		else
		{
			m_lpResultProc(RESULT.GPGFAIL);
		}
	}


	/// <summary>
	/// On success it makes sure a GOOGLE record exists and updates it; on failure it passes a null
	/// record on.
	/// </summary>
	void OnGPSLogInResult(bool bSuccess)
    {
        PlayerLogIn lpPlayerLogIn = null;

        if (bSuccess)
        {
            Debug.Log("GPG Log In Success");

            lpPlayerLogIn = GetOwnerLogInSafe(PlayerLogIn.IDSOURCE.GOOGLE);
            lpPlayerLogIn.OnSuccessGPSLogIn();
        }
        else
        {
            Debug.Log("GPG Log In Fail");
        }

        OnSocialLogInResult(bSuccess, lpPlayerLogIn);
    }

	#region 카카오

	/// <summary>
	/// An empty token falls back to the token held by KakaoSocialManager. An exception while
	/// registering it turns into failure and ends in GPGFAIL.
	/// </summary>
	void OnKakaoLogInResult(bool bSuccess, string strToken)
	{
		if (bSuccess)
		{
			Debug.Log("Kakao Log In Success");

			try
			{
				if (string.IsNullOrEmpty(strToken))
					strToken = KakaoSocialManager.Instance.strToken;

				mWebServer.RegistKakaoToken(strToken, new Action<WEBRESULT>(OnRegistKakaoTokenResult));
				// On this path the chain continues in OnRegistKakaoTokenResult.
				return;
			}
			catch
			{
				bSuccess = false;
			}
		}
		else
		{
			Debug.Log("Kakao Log In Fail");
		}

		OnSocialLogInResult(bSuccess, null);
	}

	/// <summary>
	/// Reads DATA.ID and DATA.NICKNAME from the reply. A missing field or an ID of 0 or below is
	/// rewritten as WRONG_DATA, which DefaultWebFailedFunc reports as UNKNOWN because it has no
	/// case for that code.
	/// </summary>
	void OnRegistKakaoTokenResult(WEBRESULT pResult)
	{
		PlayerLogIn lpPlayerLogIn = null;
		bool bSuccess = pResult.eResult == WEBRESULT.CODE.SUCCESS;
		if (bSuccess)
		{
			try
			{
				JSONObject jData = pResult.lpJson["DATA"];
				var iID = (int)jData.GetNumberValue("ID");
				var szName = jData["NICKNAME"].str;

				if (iID > 0)
				{
					lpPlayerLogIn = GetOwnerLogInSafe(PlayerLogIn.IDSOURCE.KAKAO);
					lpPlayerLogIn.OnSuccessKakaoLogIn(iID, szName);
				}
				else
				{
					pResult.eResult = WEBRESULT.CODE.WRONG_DATA;
					// On this path the failure is reported here only, so the callback fires once.
					DefaultWebFailedFunc(pResult);
					bSuccess = false;
				}
			}
			catch
			{
				pResult.eResult = WEBRESULT.CODE.WRONG_DATA;
				DefaultWebFailedFunc(pResult);
				bSuccess = false;
			}
		}
		else
		{
			DefaultWebFailedFunc(pResult);
		}

		// Only a successful registration moves on to the web login; every failure has already been
		// reported above.
		if (bSuccess)
			OnSocialLogInResult(bSuccess, lpPlayerLogIn);
	}


	void OnKakaoUnlinkResult()
	{
		//	처리할 필요 없음.
	}

	#endregion

	/// <summary>
	/// On success, local PlayerPrefs data is uploaded in normal mode; with no local data, the
	/// server copy is downloaded instead.
	/// </summary>
	void OnWebServerLogInResult(WEBRESULT pResult)
	{
		if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			m_eLogIn = STATE.ON;
			if (DataManager.LoadUserDataFromPlayerPrefs())
			{
				LogInSaveDeviceData(false);
			}
			else
			{
				LogInLoadServerData();
			}
		}
		else if (pResult.eResult.Equals(WEBRESULT.CODE.ALREDY_ANOTHER_DEVICE_SAVE))
		{
			// The duplicate flag is raised only if a save already succeeded in this session.
			if (mWebServer.isSaveSucceed)
				m_bDuplicateLogin = true;

			m_lpResultProc(RESULT.ALREDY_ANOTHER_DEVICE_SAVE);
		}
		else
		{
			DefaultWebFailedFunc(pResult);
		}
	}

	void OnWebServerCreateAccountResult(WEBRESULT pResult)
	{
		if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			m_eLogIn = STATE.ON;
			// As at login, local data is uploaded to the server; no local data reports success
			// at once.
			if (DataManager.LoadUserDataFromPlayerPrefs())
			{
				LogInSaveDeviceData(false);
			}
			else
			{
				m_lpResultProc(RESULT.SUCCESS);
			}
		}
		else
		{
			// Falls back to TRYING, so bLogIn stays false after the failure.
			m_eLogIn = STATE.TRYING;
			DefaultWebFailedFunc(pResult);
		}
	}

	/// <summary>
	/// After the upload succeeds, the local copy is cleared and data counts as loaded.
	/// </summary>
	void OnWebServerSaveUserDataResultAtLogIn(WEBRESULT pResult)
	{
		if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			m_eLoadData = STATE.ON;
			DataManager.ClearUserData();
			m_lpResultProc(RESULT.SUCCESS);
		}
		else
		{
			m_eLogIn = STATE.TRYING;
			DefaultWebFailedFunc(pResult);
		}
	}

	/// <summary>
	/// Same ending as the upload path: the data counts as loaded, the local copy is cleared and
	/// SUCCESS is reported.
	/// </summary>
	void OnWebServerLoadUserDataResult(WEBRESULT pResult)
	{
		if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			m_eLoadData = STATE.ON;
			DataManager.ClearUserData();
			m_lpResultProc(RESULT.SUCCESS);
		}
		else
		{
			m_eLogIn = STATE.TRYING;
			DefaultWebFailedFunc(pResult);
		}
	}

	public void ApplyLoadedData(bool bClearBuff)
	{
		mWebServer.ApplyLoadedData(bClearBuff);
	}

	/// <summary>
	/// Saves at SAVEPOINT.OLDUSER, with bForce choosing FORCE or NORMAL mode, and passes false for
	/// clearing the buffer.
	/// </summary>
	public void LogInSaveDeviceData(bool bForce)
	{
		mWebServer.SaveUserData(SAVEPOINT.OLDUSER, (bForce ? (int)SAVEMODE.FORCE : (int)SAVEMODE.NORMAL), GetOwnerLogIn(), new Action<WEBRESULT>(OnWebServerSaveUserDataResultAtLogIn), false);
	}

	public void LogInLoadServerData()
	{
		mWebServer.LoadUserData(GetOwnerLogIn(), new Action<WEBRESULT>(OnWebServerLoadUserDataResult));
	}

	/// <summary>
	/// Returns false without a request while the duplicate flag is set; otherwise it returns
	/// whatever WebServerManager.SaveUserData returns.
	/// </summary>
	public bool SaveGameData(SAVEPOINT eSavePoint, bool bForce, Action<WEBRESULT> lpResultProc, bool bClearBuff)
	{
		if (bDuplicateLogin)
			return false;

		return mWebServer.SaveUserData(eSavePoint, (bForce ? (int)SAVEMODE.FORCE : (int)SAVEMODE.NORMAL), GetOwnerLogIn(), lpResultProc, bClearBuff);
	}

	public bool SaveGameData(GameSaveData pData, SAVEPOINT eSavePoint, Action<WEBRESULT> lpResultProc, object pResultProcParam)
	{
		if (bDuplicateLogin)
			return false;

		return mWebServer.SaveUserData(pData, eSavePoint, GetOwnerLogIn(), lpResultProc, pResultProcParam);
	}


	/// <summary>
	/// Sends the reply to the in-play handler below.
	/// </summary>
	public bool SaveGameData(SAVEPOINT eSavePoint, bool bForce, bool bClearBuff)
	{
		if (bDuplicateLogin)
			return false;

		return SaveGameData(eSavePoint, bForce, new Action<WEBRESULT>(OnWebServerSaveUserDataResultOnPlay), bClearBuff);
	}


	/// <summary>
	/// pEtcData carries the save point as an int. A TIMER or LOGOUT save resets the save time. A
	/// failure leaves an open web-disconnect popup untouched; otherwise it closes both popups and
	/// opens one chosen by the result code.
	/// </summary>
	void OnWebServerSaveUserDataResultOnPlay(WEBRESULT pResult)
	{
		if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			if ((int)pResult.pEtcData == (int)SAVEPOINT.TIMER || (int)pResult.pEtcData == (int)SAVEPOINT.LOGOUT)
			{
				// 백그라운드 저장 또는 왔다갔다 했을 경우
				DataManager.ResetSaveTime();
			}
			if (InGameScene.Instance)
				InGameScene.Instance.UpdateSaveTime();

			GameSceneHelper.OnWebSuccess();
		}
		else
		{
			if (GameManager.popup == Popup.BasePopup && BasePopup.Instance.type == BasePopup.TYPE.WEB_DISCONECT)
			{
				//세이브서버 접속 실패 중이었다면 팝업 메시지 재지정 않함
				return;
			}

			if (PopupControl.Instance)
			{
				PopupControl.Instance.PopupDestroy();
				PopupControl.Instance.PopupDestroy2();
			}

			switch (pResult.eResult)
			{
				case WEBRESULT.CODE.NEED_UPDATE:
					GameSceneHelper.OnNeedUpdate(true);
					break;
				case WEBRESULT.CODE.DUPLICATE_LOGIN:
					PopupControl.Instance.BasePopup();
					BasePopup.Instance.SetInfo(BasePopup.TYPE.DUPLICATE_LOGIN);
					break;
				case WEBRESULT.CODE.ALREDY_ANOTHER_DEVICE_SAVE:
					if (mWebServer.isSaveSucceed)
					{
						// 이전에 저장을 했었다면 클라이언트 변조
						PopupControl.Instance.BasePopup();
						BasePopup.Instance.SetInfo(BasePopup.TYPE.DUPLICATE_LOGIN);
					}
					else
					{
						//  변조는 아니고, 월드에서 나가면서 저장이 취소되어 생긴에러... backup 데이터와 함께 다시 시도.
						SaveGameData((SAVEPOINT)((int)pResult.pEtcData), true, true);
					}
					break;
				case WEBRESULT.CODE.WRONG_DATA:
					GameSceneHelper.OnWebSaveError(true);
					break;
				default:
					GameSceneHelper.OnWebDisconnect(true);
					break;
			}
		}
	}
	#endregion

	#region HTTP 프로토콜별 실행

	/// <summary>
	/// Refreshes the shown save time and raises the duplicate flag when WebServerManager reads the
	/// code as a duplicate login.
	/// </summary>
	public void DefaultSaveResultFunc(WEBRESULT pResult)
	{
		if (InGameScene.Instance)
			InGameScene.Instance.UpdateSaveTime();

		if (mWebServer.CheckDuplicateLogIn(pResult.eResult))
		{
			m_bDuplicateLogin = true;
		}
	}

	/// <summary>
	/// Maps web codes to RESULT for the login callback, and any code without its own case becomes
	/// UNKNOWN.
	/// </summary>
	public void DefaultWebFailedFunc(WEBRESULT pResult)
	{
		switch (pResult.eResult)
		{
			case WEBRESULT.CODE.CONNECT_FAIL:
				m_lpResultProc(RESULT.CONNECTFAIL);
				break;

			case WEBRESULT.CODE.WRONG_ACCOUNT:
				m_lpResultProc(RESULT.WRONG_ACCOUNT);
				break;

			case WEBRESULT.CODE.NEED_UPDATE:
				m_lpResultProc(RESULT.NEEDUPDATE);
				break;

			case WEBRESULT.CODE.BLOCKED_ACCOUNT:
				m_lpResultProc(RESULT.BLOCKED_ACCOUNT);
				break;

			case WEBRESULT.CODE.DUPLICATE_LOGIN:
				m_bDuplicateLogin = true;
				m_lpResultProc(RESULT.DUPLICATE_LOGIN);
				break;

			case WEBRESULT.CODE.ALREDY_ANOTHER_DEVICE_SAVE:
				m_lpResultProc(RESULT.ALREDY_ANOTHER_DEVICE_SAVE);
				break;

			default:
				m_lpResultProc(RESULT.UNKNOWN);
				break;
		}
	}

	/// <summary>
	/// This and the request methods below forward to WebServerManager with the current login
	/// record, which is null before a social login.
	/// </summary>
	public void RequestSaveBackupList(SAVEFILETYPE eType, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestSaveBackupList(eType, GetOwnerLogIn(), lpResultProc);
	}


	public void RequestStoreList(Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestStoreList(GetOwnerLogIn(), lpResultProc);
	}

	public void RequestStorePayload(string strPID, string strProductCode, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestStorePayload(strPID, strProductCode, GetOwnerLogIn(), lpResultProc);
	}

	public void RequestPurchaseVerification(string[] aData, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestPurchaseVerification(aData, GetOwnerLogIn(), lpResultProc);
	}

	public void RequestProvidePurchased(string strPID, string strOrderID, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestProvidePurchased(strPID, strOrderID, GetOwnerLogIn(), lpResultProc);
	}

	public void RequestUsingCoupon(string strCode, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestUsingCoupon(strCode, GetOwnerLogIn(), lpResultProc);
	}

	public void RequestBeginnerGift(Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestBeginnerGift(GetOwnerLogIn(), lpResultProc);
	}

	public void RequestMailList(int iPage, int iFilter, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestMailList(iPage, iFilter, GetOwnerLogIn(), lpResultProc);
	}

	public void MailRead(int iMailID, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.MailRead(iMailID, GetOwnerLogIn(), lpResultProc);
	}

	public void MailDelete(int iMailID, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.MailDelete(iMailID, GetOwnerLogIn(), lpResultProc);
	}

	public void RequestRankingList(int iCategory, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestRankingList(iCategory, GetOwnerLogIn(), lpResultProc);
	}

	public void RequestNoticeList(Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestNoticeList(GetOwnerLogIn(), lpResultProc);
	}

	public void RequestNoticePresent(string strAttrib, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestNoticePresent(strAttrib, GetOwnerLogIn(), lpResultProc);
	}

	//카카오톡 친구
	public void RequestKakaoFriendsList(int iFilter, int iPage, int iTargetCode, int iOrder, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestKakaoFriendsList(iFilter, iPage, iTargetCode, iOrder, GetOwnerLogIn(), lpResultProc);
	}

	public void InviteKakaoFriend(string strUUID, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.InviteKakaoFriend(strUUID, GetOwnerLogIn(), lpResultProc);
	}

	public void PresentKakaoFriend(string strUUID, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.PresentKakaoFriend(strUUID, GetOwnerLogIn(), lpResultProc);
	}

	public void RequestKakaoMsgBlock(int iCommand, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestKakaoMsgBlock(iCommand, GetOwnerLogIn(), lpResultProc);
	}

	public void RequestKakaoUnlink(bool bReuse, Action<WEBRESULT> lpResultProc)
	{
		mWebServer.RequestKakaoUnlink(bReuse, GetOwnerLogIn(), lpResultProc);
	}

	#endregion
}
