/*
 * Drives real-money purchases through Soomla. Initialize subscribes this component to the store's
 * initialized, purchase and cancel events and initializes SoomlaStore with the fixed
 * CashStoreAssets catalogue. RequestBuy records the product ID and asks StoreInventory to buy it.
 * When the market reports a purchase, OnMarketPurchase compares the remembered buyID with each
 * product ID and grants the matching reward to UserData.GameData, then saves, shows a result popup
 * and unpauses the game. A cancellation clears the request, closes the popup and unpauses. The
 * onRequest flag is set in RequestBuy and cleared by either callback or by a failed BuyItem call.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Security.Cryptography;
using Soomla;
using Soomla.Store;

public class CashStoreScripts: MonoBehaviour
{
	/// <summary>
	/// Set by RequestBuy and read by OnMarketPurchase to choose the reward, so the reward follows
	/// the requested ID and not the pvi argument the event delivers. It is set to empty at the end
	/// of a completed purchase.
	/// </summary>
	private string buyID;
	/// <summary>
	/// True from RequestBuy until a purchase or cancel callback, or until a BuyItem exception, and
	/// while it is true RequestBuy does nothing.
	/// </summary>
	private bool onRequest;	//중복방지를 위함

    private         bool                    m_bInit = false;

    static CashStoreScripts _Instance = null;
    /// <summary>
    /// Resolves the component lazily: it searches the scene first, and if none is found it creates
    /// a GameObject, adds the component and calls Initialize. The result is cached in _Instance, so
    /// later reads skip the search until the object is destroyed and Unity's overloaded null check
    /// makes it compare equal to null.
    /// </summary>
    public static CashStoreScripts Instance
    {
        get
        {
            if( _Instance == null )
            {
                /// 씬에서 CashStore를 찾아서 넣는다.
                _Instance = FindObjectOfType(typeof(CashStoreScripts)) as CashStoreScripts;

                /// 씬에 없으면 동적으로 생성해 넣는다.
                if( _Instance == null )
                {
                    GameObject container = new GameObject( "CashStoreScriptsObj" );
                    if( container != null )
                    {
                        _Instance = container.AddComponent<CashStoreScripts>();
                        _Instance.Initialize();
                    }
                }
            }
            return _Instance;
        }
    }
    
    /// <summary>
    /// Calls Initialize for instances placed in the scene. SoomlaStore.Initialize inside it is
    /// skipped once the store reports it is initialized.
    /// </summary>
    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Initialize()
    {
        /// 객체 등록
        if( !m_bInit )
        {
            StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
            StoreEvents.OnMarketPurchase += OnMarketPurchase;
            StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
            m_bInit = false;
        }

        /// 실제 스토어에 등록/초기화
        if( !SoomlaStore.Initialized )
        {
            // Registers the fixed CashStoreAssets catalogue, not CashStoreAssetsOnline. It is
            // called only while SoomlaStore.Initialized is false, and Soomla then raises the
            // initialized event that OnSoomlaStoreInitialized handles.
            SoomlaStore.Initialize( new CashStoreAssets() );
        }
    }

	/// <summary>
	/// A request made while onRequest is true is dropped silently, with no log and no callback.
	/// </summary>
	public void RequestBuy( string productID )
	{
		if( !onRequest )
		{
            try
            {
                // The flag and buyID are set before BuyItem because the purchase callback reads
                // buyID to decide the reward.
                onRequest = true;

                buyID = productID;
                StoreInventory.BuyItem( buyID );
            }
            catch( Exception e )
            {
                // Only an exception thrown synchronously by BuyItem reaches here. Clearing the
                // flag lets the user try again, while buyID keeps the failed ID until the next
                // request overwrites it.
                onRequest = false;
    
                Debug.LogError("<Color=red>" + e.Message + "</Color>");
            }
		}
	}

	/// 백그라운드 서비스 시작 완료
	public void OnSoomlaStoreInitialized ()
	{
        // Runs when Soomla raises its initialized event and starts the in-app billing service in
        // the background, which OnDestroy stops.
        SoomlaStore.StartIabServiceInBg();
	}

	/// <summary>
	/// 백그라운드 서비스  중지
	/// </summary>
	void OnDestroy()
	{
        // The service is stopped and all three handlers are removed so that the static StoreEvents
        // no longer call into this destroyed component.
        SoomlaStore.StopIabServiceInBg();
		
        StoreEvents.OnSoomlaStoreInitialized -= OnSoomlaStoreInitialized;
        StoreEvents.OnMarketPurchase -= OnMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
	}

	/// <summary>
	/// 구매 후
	/// </summary>
    public void OnMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken, Dictionary<string, string> payload)
	{
        // pvi is used only in this log line, and every later step keys on buyID.
        Debug.Log("<Color=cyan>OnMarketPurchase(" + pvi.Name + ") - " + buyID + "</Color>");

        if( GifticonShopPopup.Instance != null )
        {
            GifticonShopPopup.Instance.isBtnClick = false;
        }

        // Records which group matched: 1 for heart packs, 2 for gifticon packs, 3 for packages and
        // 4 for raid packs. It stays 0 when buyID matches nothing, so no reward or result popup is
        // given, but the label refresh, save, flag reset and unpause below still run.
        int popupNum = 0;

        // Heart pack N adds ShopDataList[N-1].GetCount to UserJewel and reports that row's ID to
        // StoreList, so ShopDataList order must match the product order. For example, 900heart
        // uses index 1 and m3_24000heart uses index 7.
        if( buyID == "150heart" )
        {
            popupNum = 1;
            UserData.GameData.UserJewel += DataReader.Instance.ShopDataList[0].GetCount;
            StoreList.Instance.BuyCashItemResult(DataReader.Instance.ShopDataList[0].ID);
            
        }//181107
		else if(buyID == "900heart")
        {
            popupNum = 1;
            UserData.GameData.UserJewel += DataReader.Instance.ShopDataList[1].GetCount;
            StoreList.Instance.BuyCashItemResult(DataReader.Instance.ShopDataList[1].ID);
            
        }
        else if(buyID == "1950heart")
        {
            popupNum = 1;
            UserData.GameData.UserJewel += DataReader.Instance.ShopDataList[2].GetCount;
            StoreList.Instance.BuyCashItemResult(DataReader.Instance.ShopDataList[2].ID);
            
        }
        else if(buyID == "6300heart")
        {
            popupNum = 1;
            UserData.GameData.UserJewel += DataReader.Instance.ShopDataList[3].GetCount;
            StoreList.Instance.BuyCashItemResult(DataReader.Instance.ShopDataList[3].ID);
            
        }
        else if(buyID == "11250heart")
        {
            popupNum = 1;
            UserData.GameData.UserJewel += DataReader.Instance.ShopDataList[4].GetCount;
            StoreList.Instance.BuyCashItemResult(DataReader.Instance.ShopDataList[4].ID);
            
        }
        else if(buyID == "24000heart")
        {
            popupNum = 1;
            UserData.GameData.UserJewel += DataReader.Instance.ShopDataList[5].GetCount;
            StoreList.Instance.BuyCashItemResult(DataReader.Instance.ShopDataList[5].ID);            
        }
        else if(buyID == "m3_11250heart")
        {
            popupNum = 1;
            UserData.GameData.UserJewel += DataReader.Instance.ShopDataList[6].GetCount;
            StoreList.Instance.BuyCashItemResult(DataReader.Instance.ShopDataList[6].ID);
            
        }
        else if(buyID == "m3_24000heart")
        {
            popupNum = 1;
            UserData.GameData.UserJewel += DataReader.Instance.ShopDataList[7].GetCount;
            StoreList.Instance.BuyCashItemResult(DataReader.Instance.ShopDataList[7].ID);
            
        }
		
        // A separate if chain starts here, and again for packages and raid packs. The product IDs
        // are all distinct, so at most one branch across the four chains matches.
        if(buyID == "giftcon1")
        {
            popupNum = 2;
            // Each gifticon pack grants two amounts from the same row, GetCount to SpecialCoin and
            // GetCount2 to UserJewel, and reports nothing to StoreList.
            UserData.GameData.SpecialCoin += DataReader.Instance.GiftIconShopDataList[0].GetCount;
            UserData.GameData.UserJewel += DataReader.Instance.GiftIconShopDataList[0].GetCount2;
        }
        else if(buyID == "giftcon2")
        {
            popupNum = 2;
            UserData.GameData.SpecialCoin += DataReader.Instance.GiftIconShopDataList[1].GetCount;
            UserData.GameData.UserJewel += DataReader.Instance.GiftIconShopDataList[1].GetCount2;
        }
        else if(buyID == "giftcon3")
        {
            popupNum = 2;
            UserData.GameData.SpecialCoin += DataReader.Instance.GiftIconShopDataList[2].GetCount;
            UserData.GameData.UserJewel += DataReader.Instance.GiftIconShopDataList[2].GetCount2;
        }
        else if(buyID == "giftcon4")
        {
            popupNum = 2;
            UserData.GameData.SpecialCoin += DataReader.Instance.GiftIconShopDataList[3].GetCount;
            UserData.GameData.UserJewel += DataReader.Instance.GiftIconShopDataList[3].GetCount2;
        }
        else if(buyID == "giftcon5")
        {
            popupNum = 2;
            UserData.GameData.SpecialCoin += DataReader.Instance.GiftIconShopDataList[4].GetCount;
            UserData.GameData.UserJewel += DataReader.Instance.GiftIconShopDataList[4].GetCount2;
        }
        else if(buyID == "giftcon6")
        {
            popupNum = 2;
            UserData.GameData.SpecialCoin += DataReader.Instance.GiftIconShopDataList[5].GetCount;
            UserData.GameData.UserJewel += DataReader.Instance.GiftIconShopDataList[5].GetCount2;
        }
		
        // package01 to package03 add Package02GetCount to SpecialCoin and Package01GetCount to
        // UserJewel, then start buffs 0, 1, 2 and 6 with Package03GetCount * 60. For example, a
        // count of 30 passes 1800 to each buff.
        if(buyID == "package01")
        {
            popupNum = 3;
            UserData.GameData.SpecialCoin += DataReader.Instance.PackageDataList[0].Package02GetCount;
            UserData.GameData.UserJewel += DataReader.Instance.PackageDataList[0].Package01GetCount;
            GameUIScene.Instance.BuffTimeStart(0, false, (DataReader.Instance.PackageDataList[0].Package03GetCount * 60));
            GameUIScene.Instance.BuffTimeStart(1, false, (DataReader.Instance.PackageDataList[0].Package03GetCount * 60));
            GameUIScene.Instance.BuffTimeStart(2, false, (DataReader.Instance.PackageDataList[0].Package03GetCount * 60));
            GameUIScene.Instance.BuffTimeStart(6, false, (DataReader.Instance.PackageDataList[0].Package03GetCount * 60));

            // Reports the package row's ID to StoreList after the rewards are applied.
            StoreList.Instance.BuyPackageResult(DataReader.Instance.PackageDataList[0].ID);
        }
        else if(buyID == "package02")
        {
            popupNum = 3;
            UserData.GameData.SpecialCoin += DataReader.Instance.PackageDataList[1].Package02GetCount;
            UserData.GameData.UserJewel += DataReader.Instance.PackageDataList[1].Package01GetCount;
            GameUIScene.Instance.BuffTimeStart(0, false, (DataReader.Instance.PackageDataList[1].Package03GetCount * 60));
            GameUIScene.Instance.BuffTimeStart(1, false, (DataReader.Instance.PackageDataList[1].Package03GetCount * 60));
            GameUIScene.Instance.BuffTimeStart(2, false, (DataReader.Instance.PackageDataList[1].Package03GetCount * 60));
            GameUIScene.Instance.BuffTimeStart(6, false, (DataReader.Instance.PackageDataList[1].Package03GetCount * 60));

            StoreList.Instance.BuyPackageResult(DataReader.Instance.PackageDataList[1].ID);
        }
        else if(buyID == "package03")
        {
            popupNum = 3;	
            UserData.GameData.SpecialCoin += DataReader.Instance.PackageDataList[2].Package02GetCount;
            UserData.GameData.UserJewel += DataReader.Instance.PackageDataList[2].Package01GetCount;
            GameUIScene.Instance.BuffTimeStart(0, false, (DataReader.Instance.PackageDataList[2].Package03GetCount * 60));
            GameUIScene.Instance.BuffTimeStart(1, false, (DataReader.Instance.PackageDataList[2].Package03GetCount * 60));
            GameUIScene.Instance.BuffTimeStart(2, false, (DataReader.Instance.PackageDataList[2].Package03GetCount * 60));
            GameUIScene.Instance.BuffTimeStart(6, false, (DataReader.Instance.PackageDataList[2].Package03GetCount * 60));

            StoreList.Instance.BuyPackageResult(DataReader.Instance.PackageDataList[2].ID);
        }
        else if(buyID == "heartmonth02") // 현재는 month02 를 사용한다.
        {
            popupNum = 3;
            StoreList.Instance.BuyPackageResult(DataReader.Instance.PackageDataList[3].ID);
        }
        else if(buyID == "heartmonth01") // 현재는 month01 을 사용한다.
        {
            popupNum = 3;
            StoreList.Instance.BuyPackageResult(DataReader.Instance.PackageDataList[4].ID);
        }
        else if(buyID == "autoweapon1")
        {
            popupNum = 3;
            // Sets the limit one calendar month ahead in UTC. DateTime.AddMonths clamps the day,
            // so a purchase on 31 January gives the last day of February.
            UserData.GameData.rAutoWeaponePurchaseLimitUtcTime = System.DateTime.UtcNow.AddMonths(1);
            // StartAutoWeaponPurchase runs only when the InGameScene object exists, but the limit
            // time and the StoreList report are applied either way.
            if(InGameScene.Instance)
            {
                InGameScene.Instance.StartAutoWeaponPurchase();
            }
            StoreList.Instance.BuyPackageResult(DataReader.Instance.PackageDataList[5].ID);
        }
        else if(buyID == "4buff2week")
        {
            popupNum = 3;
                // 3600 * 24 * 14 = 1,209,600, which is fourteen days in seconds, applied to the
                // same four buffs the packages use.
                int TempTime = 3600 * 24 * 14;
            GameUIScene.Instance.BuffTimeStart(0, false, TempTime);
            GameUIScene.Instance.BuffTimeStart(1, false, TempTime);
            GameUIScene.Instance.BuffTimeStart(2, false, TempTime);
            GameUIScene.Instance.BuffTimeStart(6, false, TempTime);

            StoreList.Instance.BuyPackageResult(DataReader.Instance.PackageDataList[6].ID);
        }
        else if(buyID == "4buff1month")
        {
            popupNum = 3;
            // 3600 * 24 * 30 = 2,592,000, which is thirty days in seconds rather than a calendar
            // month.
            int TempTime = 3600 * 24 * 30;
            GameUIScene.Instance.BuffTimeStart(0, false, TempTime);
            GameUIScene.Instance.BuffTimeStart(1, false, TempTime);
            GameUIScene.Instance.BuffTimeStart(2, false, TempTime);
            GameUIScene.Instance.BuffTimeStart(6, false, TempTime);

            StoreList.Instance.BuyPackageResult(DataReader.Instance.PackageDataList[7].ID);
        }
        
        // Raid packs 1 to 3 add raid tickets, 4 to 6 attack stones, 7 to 9 defence stones and 10
        // to 12 HP stones. Each reads RaidShopDataList at its pack number minus one and then
        // refreshes the matching display.
        if(buyID == "raidpack01")
        {
            popupNum = 4;
            UserData.GameData.UserRaidTicket += DataReader.Instance.RaidShopDataList[0].GetCount;
            GameUIScene.Instance.RaidTicketSet();
        }
        else if(buyID == "raidpack02")
        {
            popupNum = 4;
            UserData.GameData.UserRaidTicket += DataReader.Instance.RaidShopDataList[1].GetCount;
            GameUIScene.Instance.RaidTicketSet();
        }
        else if(buyID == "raidpack03")
        {
            popupNum = 4;
            UserData.GameData.UserRaidTicket += DataReader.Instance.RaidShopDataList[2].GetCount;
            GameUIScene.Instance.RaidTicketSet();
        }
        else if(buyID == "raidpack04")
        {
            popupNum = 4;
            UserData.GameData.UserAtkStone += DataReader.Instance.RaidShopDataList[3].GetCount;
            CharInfoSc.Instance.SetStone();
        }
        else if(buyID == "raidpack05")
        {
            popupNum = 4;
            UserData.GameData.UserAtkStone += DataReader.Instance.RaidShopDataList[4].GetCount;
            CharInfoSc.Instance.SetStone();
        }
        else if(buyID == "raidpack06")
        {
            popupNum = 4;
            UserData.GameData.UserAtkStone += DataReader.Instance.RaidShopDataList[5].GetCount;
            CharInfoSc.Instance.SetStone();
        }
        else if(buyID == "raidpack07")
        {
            popupNum = 4;
            UserData.GameData.UserDefStone += DataReader.Instance.RaidShopDataList[6].GetCount;
            CharInfoSc.Instance.SetStone();
        }
        else if(buyID == "raidpack08")
        {
            popupNum = 4;
            UserData.GameData.UserDefStone += DataReader.Instance.RaidShopDataList[7].GetCount;
            CharInfoSc.Instance.SetStone();
        }
        else if(buyID == "raidpack09")
        {
            popupNum = 4;
            UserData.GameData.UserDefStone += DataReader.Instance.RaidShopDataList[8].GetCount;
            CharInfoSc.Instance.SetStone();
        }
        else if(buyID == "raidpack10")
        {
            popupNum = 4;
            UserData.GameData.UserHpStone += DataReader.Instance.RaidShopDataList[9].GetCount;
            CharInfoSc.Instance.SetStone();
        }
        else if(buyID == "raidpack11")
        {
            popupNum = 4;
            UserData.GameData.UserHpStone += DataReader.Instance.RaidShopDataList[10].GetCount;
            CharInfoSc.Instance.SetStone();
        }
        else if(buyID == "raidpack12")
        {
            popupNum = 4;
            UserData.GameData.UserHpStone += DataReader.Instance.RaidShopDataList[11].GetCount;
            CharInfoSc.Instance.SetStone();
        }

        // Runs after every purchase callback, whichever branch matched, including none.
        InGameScene.Instance.ReTextLabel();

        // The granted amounts are saved under SAVEPOINT.PURCHASE before any popup is shown, and
        // the three trailing flags are passed as they are.
        DataManager.SaveUserData(SAVEPOINT.PURCHASE, false, true, true);
        
        // Cleared only after the rewards are applied and saved, so a new RequestBuy cannot begin
        // while this purchase is still being granted.
        onRequest = false;

        // Heart packs and packages open ResultPopup, while gifticon and raid packs open
        // Result2Popup, and both then set ResultPopup.Instance to COMPLETE.
        if( popupNum == 1 || popupNum == 3 )
        {
            PopupControl.Instance.ResultPopup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.COMPLETE);

        }//181107

		else if( popupNum == 2 || popupNum == 4)  //  기프티콘 상점, 레이드상점에서 구입시 
        {
            PopupControl.Instance.Result2Popup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.COMPLETE);
   
        }       
        
        // The game is unpaused on both the success path and the cancel path.
        GameManager.ISPAUSE = false;

        // 추가 조치..
        buyID = string.Empty;
	}
	
	/// <summary>
	/// 취소
	/// </summary>
    public void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi)
	{
        // Resets the gifticon popup's button flag, as the success path does, so the button can be
        // pressed again.
        if( GifticonShopPopup.Instance != null )
        {
            GifticonShopPopup.Instance.isBtnClick = false;
        }

				
		Debug.Log("구매 취소 " + buyID);

        // The flag is cleared but buyID keeps the cancelled ID until the next RequestBuy
        // overwrites it.
        onRequest = false;
		
		// No result popup is shown here, and the open popup is destroyed instead.
		PopupControl.Instance.PopupDestroy();
        GameManager.ISPAUSE = false;
	}

}
