/*
 * Lets the player enter a coupon code and send it to the server, then swaps the input panel for a
 * result panel with a localized message. The reply is routed by its code. Success and the four
 * coupon errors show a message, and account and update codes are handed to GameSceneHelper. Any
 * other code resends the same request until the retry limit is passed.
 */
using UnityEngine;

public class CouponPopup : MonoBehaviour {

	private static CouponPopup _Instance;
	public static CouponPopup Instance
	{ get 
		{
			if(_Instance == null)
				_Instance = FindObjectOfType(typeof(CouponPopup)) as CouponPopup;
			return _Instance;
		}
	}

	private int m_iRetryCount;	//재시도 횟수

	public GameObject OkBtn = null;
	public GameObject ExitBtn = null;
	public UIInput Input = null;

	public GameObject Popup = null;
	public GameObject Result = null;
	public GameObject ResultOkBtn = null;
	public UILabel ResultLabel = null;


	#region public method
	void Start()
	{

		UIEventListener.Get(this.OkBtn).onClick = OkClick;
		UIEventListener.Get(this.ExitBtn).onClick = ExitClick;
		UIEventListener.Get(this.ResultOkBtn).onClick = ResultOkBtnClick;
	}
	void OnClose()
	{
		if(_Instance == this)
		{
			_Instance = null;
		}
	}
	
	void MsgClose()
	{
		this.OnClose();
	}
	#endregion
	#region private method
	public void OkClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		NetworkManager.Instance.RequestUsingCoupon(Input.value, OnResultUsingCoupon);
		// Each new submission starts the retry count at zero.
		m_iRetryCount = 0;
	}
	public void ExitClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		PopupControl.Instance.PopupDestroy();
	}

	private void OnResultUsingCoupon(WEBRESULT pResult)
	{
		if(pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			this.Input.value = string.Empty;
			this.ResultPopup(LocaleManager.Instance.Text(61));
			GameSceneHelper.OnWebSuccess();
		}
		else
		{
			switch(pResult.eResult)
			{
				case WEBRESULT.CODE.COUPON_WRONG:		ResultPopup(LocaleManager.Instance.Text(62)); break;
				case WEBRESULT.CODE.COUPON_USED:		ResultPopup(LocaleManager.Instance.Text(63)); break;
				case WEBRESULT.CODE.COUPON_EXPIRED:		ResultPopup(LocaleManager.Instance.Text(64)); break;
				case WEBRESULT.CODE.COUPON_LIMIT_COUNT:	ResultPopup(LocaleManager.Instance.Text(65)); break;

				case WEBRESULT.CODE.NEED_UPDATE :
					GameSceneHelper.OnNeedUpdate();
					break;
				
				case WEBRESULT.CODE.BLOCKED_ACCOUNT :
					GameSceneHelper.OnBlockedAccount();
					break;
				
				case WEBRESULT.CODE.WRONG_ACCOUNT :
				case WEBRESULT.CODE.WRONG_TOKEN :
					GameSceneHelper.OnAccountError();
					break;
				default :
					// The count is raised before the comparison, so a limit of 3 allows three
					// resends and the fourth failure disconnects.
					if(++m_iRetryCount > WebServerInfo.iRetryLimit)
					{
						GameSceneHelper.OnWebDisconnect();
						
					}
					else
					{
						// Resends whatever the input field holds at this moment.
						NetworkManager.Instance.RequestUsingCoupon(Input.value, OnResultUsingCoupon);
					}
					break;
			}
		}
	}

	/// <summary>
	/// Hides the input panel and shows the result panel; ResultOkBtnClick swaps them back.
	/// </summary>
	private void ResultPopup(string strMessage)
	{
		this.Popup.SetActive(false);
		this.Result.SetActive(true);
		this.ResultLabel.text = strMessage;
	}

	private void ResultOkBtnClick(GameObject obj)
	{
		this.Popup.SetActive(true);
		this.Result.SetActive(false);
	}	
	#endregion
}
