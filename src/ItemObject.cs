/*
 * Drives one shop card. UISet fills its labels from an ItemData row and picks one of two modes by
 * PriceType. Types 100, 101 and 102 are free rewards gated by a cooldown: a per-second coroutine
 * shows the countdown, and BtnClick claims the reward through a video ad. Any other type is a
 * jewel purchase: BtnClick opens a confirm popup, and BuyResult later charges jewels and grants
 * coins or a buff. The countdown coroutines, StartUpdateTime, StopUpdateTime and
 * ApplyFreeGainLimitState share m_bTimerRunning and the stored enumerator, and each coroutine
 * hands over to ApplyFreeGainLimitState when it ends.
 */
using UnityEngine;
using System.Collections;
using BestHTTP.JSON;
using System.Collections.Generic;
using SharpBag.Math;

public class ItemObject : MonoBehaviour
{
    //객체에 따른 Index
    public int ObjectIndex = 0;

    /// <summary>
    /// Copy of Data.PriceType, kept so that BtnClick, OnCFResult and ApplyFreeGainLimitState can
    /// tell free reward cards (100 to 102) from paid ones after UISet returns.
    /// </summary>
    protected int m_iPriceType;


    //오브젝트의 정보를 가지고있는 곳.
    public GameObject Btn;

    public UILabel ItemName;
    public UILabel ItemDesc;

    public UILabel ItemMoney;
    public UILabel ItemText;

    public UISprite BtnIcon;
    public UISprite BtnImage;
    public UISprite ItemImage;

	// 무료 보석,전투식량,기프티콘 보상용 코루틴 컨트롤
	protected bool m_bTimerRunning = false;
	/// <summary>
	/// The running coroutine instance. Non-null means a countdown is active: StartUpdateTime then
	/// refuses a second start, and StopUpdateTime needs this same instance to stop it. Each
	/// coroutine clears it when it finishes.
	/// </summary>
	protected System.Collections.IEnumerator m_lpCoUpdateTimeTextProcEnumerator = null;

	public delegate System.Collections.IEnumerator COUPDATETIMETEXT();	// coroutine delegate type define
	/// <summary>
	/// Which countdown to run, chosen in UISet by price type (jewel, coin or gifticon timer). It
	/// stays null for paid cards, so StartUpdateTime does nothing for them.
	/// </summary>
	protected COUPDATETIMETEXT m_lpCoUpdateTimeTextProc = null;

    /// <summary>
    /// Must run before the card is used, because it sets ObjectIndex and m_iPriceType, which the
    /// click, purchase and timer methods read. Free types hide the price and icon, show ItemText
    /// and start the countdown; paid types show the formatted price and hook the click handler.
    /// </summary>
    public void UISet(ItemData Data)
    {
        ObjectIndex = Data.ID - 6000;
        m_iPriceType = Data.PriceType;

        ItemName.text   = LocaleManager.Instance.Text(Data.iName);
        ItemImage.spriteName = Data.UI_Image;

        if (Data.PriceType == 100)    
        {
            // The localized description receives the advert jewel range as its {0} and {1}
            // placeholders.
            ItemDesc.text = string.Format(LocaleManager.Instance.Text(Data.iContent), ADREWARD.JEWEL_MIN, ADREWARD.JEWEL_MAX);

            BtnIcon.gameObject.SetActive(false);
            ItemMoney.gameObject.SetActive(false);
            ItemText.gameObject.SetActive(true);

            // init coroutine
            m_lpCoUpdateTimeTextProc = JewelTimerText;
			// If a countdown is already running for this card, this call returns without
			// restarting it.
			StartUpdateTime();
        }
        else if (Data.PriceType == 101)
        {
            BtnIcon.gameObject.SetActive(false);
            ItemMoney.gameObject.SetActive(false);
            ItemText.gameObject.SetActive(true);

            // init coroutine
            m_lpCoUpdateTimeTextProc = CoinTimerText;
            m_lpCoUpdateTimeTextProc = CoinTimerText;
 			StartUpdateTime();
			
        }
        else if (Data.PriceType == 102)
        {
            ItemDesc.text = string.Format(LocaleManager.Instance.Text(Data.iContent), ADREWARD.GIFTICON_MIN, ADREWARD.GIFTICON_MAX);
            
            BtnIcon.gameObject.SetActive(false);
            ItemMoney.gameObject.SetActive(false);
            ItemText.gameObject.SetActive(true);

            // init coroutine
            m_lpCoUpdateTimeTextProc = GifticonTimerText;
			StartUpdateTime();
             
        }
        else
        {
            if (ObjectIndex == 2)   //골드
            {
                // N0 adds group separators and drops decimals, so 12000 shows as 12,000 under an
                // English culture.
                ItemMoney.text = Data.Price.ToString("N0");
                BtnIcon.gameObject.SetActive(true);
                ItemMoney.gameObject.SetActive(true);
                ItemText.gameObject.SetActive(false);

                // {0} is the coin amount this pack grants, the same GetSecondCoin2 value that
                // BuyResult adds, passed through ChangeMoney for display.
                ItemDesc.text = string.Format(LocaleManager.Instance.Text(Data.iContent), GameManager.ChangeMoney(ItemList.Instance.GetSecondCoin2.ToString()));
            }
            else if (ObjectIndex == 3)
            {
                ItemMoney.text = Data.Price.ToString("N0");
                BtnIcon.gameObject.SetActive(true);
                ItemMoney.gameObject.SetActive(true);
                ItemText.gameObject.SetActive(false);

                ItemDesc.text = string.Format(LocaleManager.Instance.Text(Data.iContent), GameManager.ChangeMoney(ItemList.Instance.GetSecondCoin3.ToString()));
            }
            else if (ObjectIndex == 6 || ObjectIndex == 7)      //특수3,특수4
            {
                ItemMoney.text = Data.Price.ToString("N0");

                BtnIcon.gameObject.SetActive(true);
                ItemMoney.gameObject.SetActive(true);
                ItemText.gameObject.SetActive(false);

                // {0} is Value0 plus (Class divided by Value1) times Value2. For example, Value0
                // 10, Class 20, Value1 10 and Value2 3 give 10 + 2 × 3 = 16.
                ItemDesc.text = string.Format(LocaleManager.Instance.Text(Data.iContent),
                    (Data.Value0 + (UserData.GameData.Class / (int)Data.Value1) * Data.Value2));
            }
            else
            {
                ItemMoney.text = Data.Price.ToString("N0");

                BtnIcon.gameObject.SetActive(true);
                ItemMoney.gameObject.SetActive(true);
                ItemText.gameObject.SetActive(false);

                ItemDesc.text = string.Format(LocaleManager.Instance.Text(Data.iContent), Data.Value0);
            }

            // Only paid cards get their click handler here. Free cards have theirs set or cleared
            // by SetBtnAble from the countdown and limit logic.
            UIEventListener.Get(Btn).onClick = BtnClick;
        }
    }

    /// <summary>
    /// Plays the click sound first. A free card starts a video ad only when that reward's cooldown
    /// counter is zero or less and neither of the other two providers reports IsRunning: jewel ads
    /// go through adsManagerSc with 1, and coin and gifticon ads go through the Vungle handler with
    /// 2 or 3. A paid card opens the item-shop popup for ObjectIndex instead of buying directly.
    /// </summary>
    public void BtnClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        if (m_iPriceType == 100)      //특수 보상
        {
           if(UserData.GameData.FreeJewelTime <= 0)
           {
                Debug.Log("Show video ADs!!! - 1(Jewel)");
                // Logged on every attempt that passes the cooldown check, even when a running
                // provider then blocks the ad.
                RALRITECIgawHandler.Instance.FirstTimeExperience("ShowVideoADs");
                if (!RALRITECVungleHandler.Instance.IsRunning && !RALRITECTnkHandler.Instance.IsRunning)
                {
                    adsManagerSc.Instance.StartVideoAd(1);
                }
           }
        }
        else if (m_iPriceType == 101)      //특수 보상
		{
			if(UserData.GameData.FreeCoinTime <= 0)
			{
				Debug.Log("Show video ADs!!! - 2(Gold)");
				RALRITECIgawHandler.Instance.FirstTimeExperience("ShowVideoADs");
				if (!RALRITECTnkHandler.Instance.IsRunning && !adsManagerSc.Instance.IsRunning)
				{
					RALRITECVungleHandler.Instance.StartVideoAd(2);
				}
			}
		}
        else if (m_iPriceType == 102)      //특수 보상
        {
            if(UserData.GameData.FreeGifticonTime <= 0)
            {
                Debug.Log("Show video ADs!!! - 3(Gifticon)");
                RALRITECIgawHandler.Instance.FirstTimeExperience("ShowVideoADs");
                if (!RALRITECTnkHandler.Instance.IsRunning && !adsManagerSc.Instance.IsRunning)
                {
                    RALRITECVungleHandler.Instance.StartVideoAd(3);
                }
            }
        }
        else
        {
            PopupControl.Instance.BasePopup();
            BasePopup.Instance.SetInfo(BasePopup.TYPE.ITEM_SHOP, ObjectIndex);
        }
    }

    /// <summary>
    /// Opens the result popup first and then fills it. If jewels are below
    /// ItemDataList[ObjectIndex].Price it shows PRICE_FAIL and changes nothing. Otherwise it shows
    /// COMPLETE, deducts the price and shows a floating jewel number. Indexes 2 and 3 then add
    /// coins, 4 to 7 each start a buff timer and effect, and any other index only pays. ReTextLabel
    /// refreshes the in-game counters at the end.
    /// </summary>
    public void BuyResult()
    {   
        if(ObjectIndex == 2 || ObjectIndex == 3)
        {
            PopupControl.Instance.ResultPopup(); 

            // Equal counts as enough: 300 jewels buy a 300-jewel item and leave 0.
            if (UserData.GameData.UserJewel < DataReader.Instance.ItemDataList[ObjectIndex].Price)//보석이 부족.
            {
                ResultPopup.Instance.SetInfo(ResultPopup.TYPE.PRICE_FAIL);
                return;
            }
            else
            {
                ResultPopup.Instance.SetInfo(ResultPopup.TYPE.COMPLETE);

                UserData.GameData.UserJewel -= DataReader.Instance.ItemDataList[ObjectIndex].Price;
                FontManager.Instance.CreateFont(FONTTYPE.PVE_JEWEL, 5, DataReader.Instance.ItemDataList[ObjectIndex].Price.ToString(),true);

                if (ObjectIndex == 2)//coin
                {
                    // Adds the GetSecondCoin2 amount that the description quotes.
                    InGameScene.Instance.UserCoin += ItemList.Instance.GetSecondCoin2;
                    FontManager.Instance.CreateFont(FONTTYPE.PVE_COIN, 3, ItemList.Instance.GetSecondCoin2.ToString(),true);
                }
                else if (ObjectIndex == 3)
                {
                    InGameScene.Instance.UserCoin += ItemList.Instance.GetSecondCoin3;
                    FontManager.Instance.CreateFont(FONTTYPE.PVE_COIN, 3, ItemList.Instance.GetSecondCoin3.ToString(),true);
                }

                InGameScene.Instance.ReTextLabel();
            }
        }
        else 
        {
            PopupControl.Instance.ResultPopup();

            if (UserData.GameData.UserJewel < DataReader.Instance.ItemDataList[ObjectIndex].Price)//보석이 부족.
            {
                ResultPopup.Instance.SetInfo(ResultPopup.TYPE.PRICE_FAIL);
                return;
            }
            else
            {
                ResultPopup.Instance.SetInfo(ResultPopup.TYPE.COMPLETE);

                UserData.GameData.UserJewel -= DataReader.Instance.ItemDataList[ObjectIndex].Price;
                FontManager.Instance.CreateFont(FONTTYPE.PVE_JEWEL, 5, DataReader.Instance.ItemDataList[ObjectIndex].Price.ToString(),true);
                // Buff cards: each index maps to its own BuffTimeStart slot and effect, all using
                // the shared ITEMBUFFTIME. Indexes 2 and 3 never reach this point because the
                // outer branch takes them.
                if (ObjectIndex == 4)
                {
                    GameUIScene.Instance.BuffTimeStart(1, false, GameManager.ITEMBUFFTIME);
                    EffectManagerSc.Instance.SpeedEffect();
                }
                else if (ObjectIndex == 5)
                {
                    GameUIScene.Instance.BuffTimeStart(2, false, GameManager.ITEMBUFFTIME);
                    EffectManagerSc.Instance.CoinEffect();
                }
                else if(ObjectIndex ==6)
                {
                    GameUIScene.Instance.BuffTimeStart(0, false, GameManager.ITEMBUFFTIME);
                    EffectManagerSc.Instance.AttackEffect();
                }
                else if(ObjectIndex == 7)
                {
                    GameUIScene.Instance.BuffTimeStart(6, false, GameManager.ITEMBUFFTIME);
                    EffectManagerSc.Instance.ExpEffect();
                }

                InGameScene.Instance.ReTextLabel();
            }
        }
    }

    /// <summary>
    /// Looks up the child named BtnImage on every call, so the button must keep that child name.
    /// True shows Common_01 and hooks BtnClick; false shows Common_02 and removes the handler, so
    /// clicks do nothing.
    /// </summary>
    public void SetBtnAble(bool isCheck)
    {
        if (isCheck)
        {
            Btn.transform.FindChild("BtnImage").GetComponent<UISprite>().spriteName = "Common_01";
            UIEventListener.Get(Btn).onClick = BtnClick;
        }
        else
        {
            Btn.transform.FindChild("BtnImage").GetComponent<UISprite>().spriteName = "Common_02";
            UIEventListener.Get(Btn).onClick = null;
        }
    }

    // update time text
    private IEnumerator JewelTimerText()
    {
        // Counts down while FreeJewelTime stays at or below CFCOOLTIME, updating the remaining
        // time once a second; CFCOOLTIME 600 with FreeJewelTime 150 shows 00:07:30. This loop only
        // reads the value, so it ends when other code moves it past CFCOOLTIME. A value of zero or
        // less skips the countdown entirely.
        if (UserData.GameData.FreeJewelTime > 0)
        {
            m_bTimerRunning = true;
            // The button stays disabled for the whole countdown; ApplyFreeGainLimitState turns it
            // back on afterwards if the gain limit allows.
            SetBtnAble(false);
            Debug.Log("TimerText Play : " + UserData.GameData.FreeJewelTime + " | " + GameManager.CFCOOLTIME);

			while (UserData.GameData.FreeJewelTime <= GameManager.CFCOOLTIME)
            {
                ItemText.text = SetCoolTime((int)GameManager.CFCOOLTIME - (int)UserData.GameData.FreeJewelTime);
                yield return new WaitForSeconds(1.0f);
            }
        }
        // Both must be cleared before ApplyFreeGainLimitState runs. That method returns early
        // while m_bTimerRunning is set, and StartUpdateTime refuses to start while the enumerator
        // is non-null.
        m_bTimerRunning = false;
        m_lpCoUpdateTimeTextProcEnumerator = null;
        ApplyFreeGainLimitState();
    }

	private IEnumerator CoinTimerText()
    {
        // Same countdown as JewelTimerText, driven by FreeCoinTime.
        if (UserData.GameData.FreeCoinTime > 0)
		{
            m_bTimerRunning = true;
            SetBtnAble(false);
            Debug.Log("TimerText Play : " + UserData.GameData.FreeCoinTime + " | " + GameManager.CFCOOLTIME);
            while (UserData.GameData.FreeCoinTime <= GameManager.CFCOOLTIME)
			{
				ItemText.text = SetCoolTime((int)GameManager.CFCOOLTIME - (int)UserData.GameData.FreeCoinTime);
				yield return new WaitForSeconds(1.0f);
			}
		}
        m_bTimerRunning = false;
        m_lpCoUpdateTimeTextProcEnumerator = null;
        ApplyFreeGainLimitState();
    }

	private IEnumerator GifticonTimerText()
    {
        // Same countdown as JewelTimerText, driven by FreeGifticonTime.
        if (UserData.GameData.FreeGifticonTime > 0)
		{
            m_bTimerRunning = true;
			SetBtnAble(false);

			Debug.Log("TimerText Play : " + UserData.GameData.FreeGifticonTime + " | " + GameManager.CFCOOLTIME);

            while (UserData.GameData.FreeGifticonTime <= GameManager.CFCOOLTIME)
            {
				ItemText.text = SetCoolTime((int)GameManager.CFCOOLTIME - (int)UserData.GameData.FreeGifticonTime);
				yield return new WaitForSeconds(1.0f);
			}
		}
        m_bTimerRunning = false;
        m_lpCoUpdateTimeTextProcEnumerator = null;
        ApplyFreeGainLimitState();
    }

	//----------------------------------------------------------------------------

    public void StartUpdateTime()
    {
		//----------------------------------------------------------------
		// update time coroutine running
		//----------------------------------------------------------------
        if(m_lpCoUpdateTimeTextProcEnumerator != null)
        {
			return;
        }
		//----------------------------------------------------------------

		//----------------------------------------------------------------
		// check
		//----------------------------------------------------------------
		if(m_lpCoUpdateTimeTextProc == null)
		{
			// Paid cards have no delegate, so for them the call ends here and does nothing.
			return;
		}
		//----------------------------------------------------------------

		m_lpCoUpdateTimeTextProcEnumerator = m_lpCoUpdateTimeTextProc();
		// The enumerator is stored before StartCoroutine so that StopUpdateTime can pass the same
		// instance to StopCoroutine.
		StartCoroutine(m_lpCoUpdateTimeTextProcEnumerator);
    }

    public void StopUpdateTime()
    {
        //----------------------------------------------------------------
        // update time coroutine stop
        //----------------------------------------------------------------
        if(m_lpCoUpdateTimeTextProcEnumerator == null)
        {
            return;
        }
        //----------------------------------------------------------------

        StopCoroutine(m_lpCoUpdateTimeTextProcEnumerator);
        m_lpCoUpdateTimeTextProcEnumerator = null;
    }

    public string SetCoolTime(int TimeValue)
    {
        // Builds HH:MM:SS from the TimeSpan's Hours, Minutes and Seconds parts, so 3725 gives
        // 01:02:05. Whole days are not part of the output, so 90000 seconds shows 01:00:00.
        System.TimeSpan Time = System.TimeSpan.FromSeconds(TimeValue);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", Time.Hours, Time.Minutes, Time.Seconds);
    }

	//==================================================================
	// free cash(coin) acquisition event
	//==================================================================
	public void OnCFResult(int iPriceType)
	{
        // Only the card whose price type matches the reward just gained restarts its countdown;
        // the others ignore the event. If a countdown is already running, the start request is
        // dropped.
        if(iPriceType == m_iPriceType)
        {
            // start
            StartUpdateTime();
        }
	}
	//==================================================================
		

	//==================================================================
	// free cash(coin) acquisition limit check
	//==================================================================
	public void ApplyFreeGainLimitState()
	{
        // Paid cards (price type below 100) have no free-gain state to show.
        if(m_iPriceType < 100)
        {
            return;
        }
		// timer is running.
		if(m_bTimerRunning == true)
		{
			return;
		}
		//----------------------------------------------------------------

		//----------------------------------------------------------------
		// free cash(coin) acquisition limit
		//----------------------------------------------------------------
		bool bAble = (UserData.GameData.iFreeGainCount < GameManager.iFreeCFLimit);
		// Free gains stay allowed while iFreeGainCount is below iFreeCFLimit: 2 of 3 allows one
		// more, and 3 of 3 shows text 178 instead. The array entry is picked by m_iPriceType minus
		// 100, so only price types 100 to 102 have an entry.
		int[ ] iaText = new int[ ]
		{
			15,		// jewel icon text
			25,		// coin icon text
			14,     // Gifticon icon text
		};
		if(bAble == true)
		{
			// Text 177 receives the used count, the limit and the localized text picked from
			// iaText as {0}, {1} and {2}.
			ItemText.text = string.Format(LocaleManager.Instance.Text(177), UserData.GameData.iFreeGainCount, GameManager.iFreeCFLimit,
				LocaleManager.Instance.Text(iaText[m_iPriceType-100]));
		}
		else
		{
			// free cash(coin) acquisition limit text
			ItemText.text = LocaleManager.Instance.Text(178);
		}

		//----------------------------------------------------------------

		//----------------------------------------------------------------
		// change button
		//----------------------------------------------------------------
		SetBtnAble(bAble);
		//----------------------------------------------------------------
	}
	//==================================================================

    private void MsgChangeRoundGetMoney()
    {
        // Refreshes the two coin-pack descriptions with the current GetSecondCoin2 or
        // GetSecondCoin3 amount. It rebuilds the item ID as ObjectIndex plus 6000 to fetch the
        // template. Other cards are left as they are.
        if (ObjectIndex == 2)   //골드
        {
            ItemData Data = DataReader.Instance.GetItemData(ObjectIndex + 6000);
            ItemDesc.text = string.Format(LocaleManager.Instance.Text(Data.iContent), GameManager.ChangeMoney(ItemList.Instance.GetSecondCoin2.ToString()));
        }
        else if (ObjectIndex == 3)
        {
            ItemData Data = DataReader.Instance.GetItemData(ObjectIndex + 6000);
            ItemDesc.text = string.Format(LocaleManager.Instance.Text(Data.iContent), GameManager.ChangeMoney(ItemList.Instance.GetSecondCoin3.ToString()));
        }
    }
}
