using UnityEngine;
using System;

public class MailChecker : MonoBehaviour {
	[SerializeField]
	GameObject m_lpNewMailIndivator = null;
	[SerializeField]
	float m_fRequestTerm = 150f;
	[SerializeField]
	float m_fRequestDelay = 70f;

	bool m_bFirstCall = true;
	// Use this for initialization
	void Start () {
		m_bFirstCall = true;
		RequestMailList();
	}
	
	// 메일 리스트를 획득해 옵니다.
	void RequestMailList()
	{
		NetworkManager.Instance.RequestMailList(1, 0, new Action<WEBRESULT>(OnAcquireMailList));
	}

	void OnAcquireMailList(WEBRESULT pResult)
	{
		OnReciveMailList(pResult);
		CancelInvoke("RequestMailList");
		// After the first reply the next request waits m_fRequestDelay; m_bFirstCall is never
		// cleared here, so later rounds use the same delay.
		Invoke("RequestMailList",m_bFirstCall? m_fRequestDelay:m_fRequestTerm);
	}

	// 받은 데이타를 처리.
	void OnReciveMailList(WEBRESULT pResult)
	{
		if(pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			if(m_lpNewMailIndivator)
			{
				// 새로운 메일이 존재.
				if(((int)pResult.lpJson["DATA"]["UNREAD"].GetNumberValue()) > 0)
				{
					m_lpNewMailIndivator.SetActive(true);
				}
				else
				{
					m_lpNewMailIndivator.SetActive(false);
				}
			}

			// bAttachApplied keeps the same result from granting attachments twice when it is
			// handled again through MsgReciveMailList.
			if(!pResult.bAttachApplied)
			{
				JSONObject lpAttach = pResult.lpJson["DATA"]["ATTACH"];
				if(lpAttach != null)
				{
					// 자동 획득 처리
					pResult.bAttachApplied = DataManager.Instance.ApplyAttach(lpAttach, ! pResult.bAttachApplied);
				}
			}
		}
		else if(pResult.eResult == WEBRESULT.CODE.NOT_BEGINNER || pResult.eResult == WEBRESULT.CODE.ALREDY_RECIEVE)
		{
			//초보자 획득 상자 처리
			UserData.GameData.FirstJoin = false;
		}
		else if(pResult.eResult == WEBRESULT.CODE.NEED_UPDATE)
		{
			GameSceneHelper.OnNeedUpdate(true);
		}
		else if(pResult.eResult == WEBRESULT.CODE.BLOCKED_ACCOUNT)
		{
			GameSceneHelper.OnBlockedAccount();
			
		}
		else if(pResult.eResult == WEBRESULT.CODE.WRONG_ACCOUNT || pResult.eResult == WEBRESULT.CODE.WRONG_TOKEN)
		{
			// 로그인 다시 시도.
			GameSceneHelper.OnAccountError(true);
		}
	}

	/// <summary>
	/// Asks for the list now; its reply replaces the polling request already scheduled by
	/// Invoke.
	/// </summary>
	void MsgMailChanged()
	{
		RequestMailList();
	}


	void MsgReciveMailList(WEBRESULT pResult)
	{
		OnReciveMailList(pResult);
	}
}
