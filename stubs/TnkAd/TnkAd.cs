// Stand-in for the Tnk ad SDK (TnkAd.Plugin, TnkAd.EventHandler; no ad network here). The plugin
// answers through the virtual callbacks of the EventHandler component on the object named by the
// handler name the game passes, as the SDK does: a video ad loads and is then watched to the end
// (onVideoCompleted(false)), an interstitial shows and closes, the offer wall opens and closes on
// the next frame, and point queries report no points.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TnkAd
{
	public class EventHandler : MonoBehaviour
	{
		public string handlerName = "TnkAdHandler";

		public virtual void onClose(int type) { }
		public virtual void onFailure(int errCode) { }
		public virtual void onLoad() { }
		public virtual void onShow() { }
		public virtual void onVideoCompleted(bool skipped) { }
		public virtual void onReturnQueryPoint(int point) { }
		public virtual void onReturnWithdrawPoints(int point) { }
		public virtual void onReturnPurchaseItem(long curPoint, long seqId) { }
		public virtual void onReturnQueryPublishState(int state) { }
	}

	public class Plugin
	{
		// Close types of onClose: the ad was simply closed.
		const int CLOSE_SIMPLE = 0;

		static Plugin s_lpInstance;
		public static Plugin Instance
		{
			get
			{
				if (s_lpInstance == null)
					s_lpInstance = new Plugin();
				return s_lpInstance;
			}
		}

		// Loaded video ads: logic name -> name of the handler object that asked for it.
		readonly Dictionary<string, string> m_aLoaded = new Dictionary<string, string>();
		string m_strLastHandler;

		static EventHandler FindHandler(string strHandlerName)
		{
			if (string.IsNullOrEmpty(strHandlerName))
				return null;
			GameObject lpObject = GameObject.Find(strHandlerName);
			return lpObject ? lpObject.GetComponent<EventHandler>() : null;
		}

		public void initInstance()
		{
		}

		public void showVideoCloseButton(bool bShow)
		{
		}

		public void setUserName(string strName)
		{
		}

		public bool hasVideoAd(string strLogicName)
		{
			return m_aLoaded.ContainsKey(strLogicName);
		}

		public void prepareVideoAdOnce(string strLogicName, string strHandlerName)
		{
			m_strLastHandler = strHandlerName;
			m_aLoaded[strLogicName] = strHandlerName;
			EventHandler lpHandler = FindHandler(strHandlerName);
			if (lpHandler)
				lpHandler.onLoad();
		}

		public void showVideoAd(string strLogicName)
		{
			string strHandlerName;
			if (!m_aLoaded.TryGetValue(strLogicName, out strHandlerName))
				return;
			m_aLoaded.Remove(strLogicName);
			EventHandler lpHandler = FindHandler(strHandlerName);
			if (!lpHandler)
				return;
			lpHandler.onShow();
			lpHandler.onVideoCompleted(false);
			lpHandler.onClose(CLOSE_SIMPLE);
		}

		public void showInterstitialAd()
		{
			EventHandler lpHandler = FindHandler(m_strLastHandler);
			if (!lpHandler)
				return;
			lpHandler.onShow();
			lpHandler.onClose(CLOSE_SIMPLE);
		}

		public void popupAdList(string strTitle, string strHandlerName)
		{
			m_strLastHandler = strHandlerName;
			EventHandler lpHandler = FindHandler(strHandlerName);
			if (lpHandler)
				lpHandler.StartCoroutine(CloseOfferWall(lpHandler));
		}

		static IEnumerator CloseOfferWall(EventHandler lpHandler)
		{
			yield return null;
			lpHandler.onClose(CLOSE_SIMPLE);
		}

		public void queryPoint(string strHandlerName)
		{
			m_strLastHandler = strHandlerName;
			EventHandler lpHandler = FindHandler(strHandlerName);
			if (lpHandler)
				lpHandler.onReturnQueryPoint(0);
		}

		public void purchaseItem(int iPoint, string strItemName, string strHandlerName)
		{
			// No points are ever earned, so nothing is bought: the balance stays 0, no sequence id.
			EventHandler lpHandler = FindHandler(strHandlerName);
			if (lpHandler)
				lpHandler.onReturnPurchaseItem(0, 0);
		}
	}
}
