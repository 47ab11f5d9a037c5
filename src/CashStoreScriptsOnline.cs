/*
 * Drives the in-app purchase flow. A singleton component fetches the product list from the game
 * server and retries on failure, then initializes SoomlaStore with it and subscribes to its
 * events; a market price refresh moves the state to ON. A purchase runs as a chain: RequestBuy
 * asks the server for a payload, OnReceivePayload opens the market purchase, OnMarketPurchase
 * sends the receipt for verification, OnPurchaseVerification reports to trackers and asks for
 * delivery, and OnProvidePurchased hands the goods to StoreList. The onRequest flag and buyID are
 * shared across that chain and are reset by OnFinishMarketProcess.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Soomla.Store;

public class CashStoreScriptsOnline : MonoBehaviour
{
    public enum STATE
    {
        /// <summary>
        /// Zero is the default field value, so a new component starts OFF and the CheckStoreList
        /// call in Start triggers Initialize.
        /// </summary>
        OFF = 0,
        ON,                 //. 구매 준비 완료
        INIT,               //. 초기 시작
        FAIL,               //. 서버 문제 등으로 구매 목록을 받지 못한 상태
    }

    protected STATE m_eState;
    /// <summary>
    /// Counts failed store-list requests since the last Initialize, and is compared against
    /// WebServerInfo.iRetryLimit.
    /// </summary>
    protected int m_iRetryCount;

    private static CashStoreScriptsOnline _Instance = null;
    /// <summary>
    /// Lazily finds an existing component or creates a GameObject that holds one. A created
    /// instance is initialized at once, and its later Start call does nothing because the state is
    /// already INIT.
    /// </summary>
    public static CashStoreScriptsOnline Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(CashStoreScriptsOnline)) as CashStoreScriptsOnline;

                if (_Instance == null)
                {
                    GameObject newGO = new GameObject("CashStoreScriptsObj");
                    if (newGO)
                    {
                        _Instance = newGO.AddComponent<CashStoreScriptsOnline>();
                        _Instance.Initialize();
                    }
                }
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Becomes true only once OnMarketItemsRefreshFinished or one of the Android result messages
    /// has set the state.
    /// </summary>
    public bool bReady
    {
        get { return m_eState == STATE.ON; }
    }

    public bool bFail
    {
        get { return m_eState == STATE.FAIL; }
    }

    /// <summary>
    /// Purchase id created in RequestBuy, sent with the payload request and sent again with the
    /// order id when delivery is requested.
    /// </summary>
    private string m_strCurrentPID = string.Empty;
    /// <summary>
    /// Goods by product code. The whole dictionary is replaced on each successful list load, and
    /// its items are updated in place with market prices.
    /// </summary>
    private Dictionary<string, GoodsData> m_aGoods = new Dictionary<string, GoodsData>();

    private void Start()
    {
        CheckStoreList();
    }

    /// <summary>
    /// Starts a load only from OFF or FAIL, so calls made during INIT or after ON are ignored.
    /// </summary>
    public void CheckStoreList()
    {
        if (m_eState == STATE.OFF || m_eState == STATE.FAIL)
            Initialize();
    }

    private void Initialize()
    {
        m_eState = STATE.INIT;
        // Resetting here gives each Initialize the full retry budget.
        m_iRetryCount = 0;

        NetworkManager.Instance.RequestStoreList(OnReceiveStoreList);
    }

    private void OnReceiveStoreList(WEBRESULT pResult)
    {
        if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
        {
            int iListVer = (int)pResult.lpJson["DATA"]["VERSION"].GetNumberValue();

			Debug.Log( string.Format("<Color=magenta>Shop list version : {0}</Color>", iListVer) );

            Dictionary<string, GoodsData> aGoods = GenerateGoodsList(pResult.lpJson);

            // An empty or fully filtered list is requested again at once, and this path does not
            // change m_iRetryCount.
            if( aGoods == null || aGoods.Count <= 0 )
            {
                // 일단은 어쩔 수 없이 다시 요청하는 수 밖에.....
                NetworkManager.Instance.RequestStoreList(OnReceiveStoreList);
                return;
            }
            else//. genreate success
            {
                // Handlers are added unless the state is already ON, which keeps them from being
                // attached a second time.
                if (m_eState != STATE.ON)
                {
                    StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
                    StoreEvents.OnMarketPurchase += OnMarketPurchase;
                    StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
                    StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
                }

                m_aGoods = aGoods;

                // Skipped when SoomlaStore is already initialized, in which case a later load only
                // replaces m_aGoods.
                if( !SoomlaStore.Initialized )
                {
                    SoomlaStore.Initialize(new CashStoreAssetsOnline(iListVer, GoodsListToArray()));
                }
            }
        }
        else
        {
            // Failures count toward WebServerInfo.iRetryLimit. With a limit of 3, the first and
            // second failures retry and the third sets FAIL.
            m_iRetryCount++;
            if (m_iRetryCount < WebServerInfo.iRetryLimit)
            {
                NetworkManager.Instance.RequestStoreList(OnReceiveStoreList);
            }
            else
            {
                m_eState = STATE.FAIL;
            }
        }
    }

    private Dictionary<string, GoodsData> GenerateGoodsList(JSONObject pJson)
    {
        if (pJson == null)
            return null;

        // Expects DATA.PRODUCT_LIST as an array. When it is missing this returns null, and the
        // caller requests the list again.
        List<JSONObject> aGoodsList = pJson["DATA"]["PRODUCT_LIST"].list;
        if (aGoodsList == null)
        {
            Debug.Log(string.Format("<Color=red>Can not find Goods list!!! - {0}</Color>)", pJson.ToString()));
            return null;
        }

        GoodsData pOneGoods;
        Dictionary<string, GoodsData> aGoods = new Dictionary<string, GoodsData>();
        for (int i = 0; i < aGoodsList.Count; ++i)
        {
            // An entry that fails to parse is logged and skipped, and the rest of the list is
            // still read.
            try
            {
                pOneGoods = new GoodsData(aGoodsList[i]);
            }
            catch (Exception e)
            {
                Debug.Log(string.Format("<Color=red>Goods list parsing error!!! - {0} : {1}</Color>", i, e.Message));
                continue;
            }

            // Codes longer than two characters are kept only when the third character is L: SAL
            // stays, SAX is dropped, and a two-character SA stays.
            if (pOneGoods.strShopCode.Length > 2 && pOneGoods.strShopCode[2].CompareTo('L') != 0)
                continue;                                           //. 목록에 있는 모두상품을 표시하지 않는다.


            // Keyed by product code. A repeated code makes Add throw, and the per-entry try above
            // does not cover that call.
            aGoods.Add(pOneGoods.strProductCode, pOneGoods);
        }

        return (aGoods.Count > 0) ? aGoods : null;
    }

    public GoodsData[] GoodsListToArray()
    {
        // Returns a new array in dictionary enumeration order. The GoodsData objects are shared
        // with m_aGoods, so later price updates show through.
        GoodsData[] aGoodsList = new GoodsData[m_aGoods.Count];
        m_aGoods.Values.CopyTo(aGoodsList, 0);
        return aGoodsList;
    }

    /// <summary>
    /// Filters on the first shop-code character, and also on the second when chType is not the null
    /// character. With S and A, SAL is kept while SBL and PAL are dropped; a null shop code returns
    /// every item.
    /// </summary>
    public List<GoodsData> GoodsListByShop(char chShopCode, char chType = '\0')
    {
        GoodsData[] aAllGoods = new GoodsData[m_aGoods.Count];
        m_aGoods.Values.CopyTo(aAllGoods, 0);

        GoodsData pOneGoods;
        List<GoodsData> aResult = new List<GoodsData>();

        if (chShopCode != '\0')
        {
            for (int i = 0; i < aAllGoods.Length; i++)
            {
                pOneGoods = aAllGoods[i];

                if (pOneGoods.strShopCode[0] != chShopCode)
                    continue;

                if (chType != '\0' && pOneGoods.strShopCode[1] != chType)
                    continue;
                aResult.Add(pOneGoods);
            }
        }
        else
        {
            aResult.AddRange(aAllGoods);
        }

        return aResult;
    }

    /// <summary>
    /// Works the same way with a set of first characters: an item is kept when FindMatch on its
    /// first code character against achShopCode does not return a negative value.
    /// </summary>
    public List<GoodsData> GoodsListByShop(char[] achShopCode, char chType = '\0')
    {
        GoodsData[] aAllGoods = new GoodsData[m_aGoods.Count];
        m_aGoods.Values.CopyTo(aAllGoods, 0);

        GoodsData pOneGoods;
        List<GoodsData> aResult = new List<GoodsData>();

        for (int i = 0; i < aAllGoods.Length; i++)
        {
            pOneGoods = aAllGoods[i];

            if (pOneGoods.strShopCode[0].FindMatch(achShopCode) < 0)
                continue;

            if (chType != '\0' && pOneGoods.strShopCode[1] != chType)
                continue;

            aResult.Add(pOneGoods);
        }
        return aResult;
    }

    public GoodsData GetGoodsData(string strProductCode)
    {
        // Returns null for an unknown product code.
        if (m_aGoods.ContainsKey(strProductCode))
            return m_aGoods[strProductCode];
        return null;
    }

    /// <summary>
    /// Product id of the purchase in progress. It is passed to StoreInventory.BuyItem, written to
    /// logs, and cleared by OnFinishMarketProcess.
    /// </summary>
    string buyID;
    /// <summary>
    /// Blocks any further RequestBuy until OnFinishMarketProcess clears it, and calls made in the
    /// meantime are dropped without notice.
    /// </summary>
    bool onRequest = false;
    public void RequestBuy(string productID)
    {
        if (!onRequest)
        {
            try
            {
                onRequest = true;
                buyID = productID;
                // Builds a new purchase id with RandomString.ToMD5 from WebServerInfo.strGUID and
                // the current UTC time string.
                m_strCurrentPID = RandomString.ToMD5(WebServerInfo.strGUID + System.DateTime.UtcNow.ToString());

                NetworkManager.Instance.RequestStorePayload(m_strCurrentPID, productID, OnReceivePayload);
            }
            catch (Exception e)
            {
                // If sending the request throws, this releases the lock and the popup so that
                // another RequestBuy is accepted.
                OnFinishMarketProcess();
                Debug.LogError(string.Format("<Color=red>{0}</Color>", e.Message));
            }
        }
    }

    public void OnReceivePayload(WEBRESULT pReult)
    {


        if (pReult.eResult == WEBRESULT.CODE.SUCCESS)
        {
            try
            {
                // On success the lock stays set, and the Soomla purchase and cancel handlers carry
                // the flow on from here.
                string strPayload = pReult.lpJson["DATA"]["DEVELOP_PAYLOAD"].str;

                StoreInventory.BuyItem(buyID, strPayload);   // 덕분대로 구매 중에 팝업 내림.

                GameSceneHelper.OnWebSuccess();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        else
        {
            OnFinishMarketProcess();

            // Failures before the market opens are mapped to popups. NEED_UPDATE passes true here,
            // while the verification and delivery stages pass false.
            switch (pReult.eResult)
            {
                case WEBRESULT.CODE.NO_SIGNATURE:
                case WEBRESULT.CODE.NO_RECEIPT:
                case WEBRESULT.CODE.WRONG_SIGNATURE:
                case WEBRESULT.CODE.NO_PID:
                case WEBRESULT.CODE.NO_PRODUCT_CODE:
                case WEBRESULT.CODE.NO_ORDER_ID:
                case WEBRESULT.CODE.WRONG_PAYLOAD:
                case WEBRESULT.CODE.WRONG_RECIEPT:
                    {
                        GameSceneHelper.OnPurchaseReadyError();
                        break;
                    }
                case WEBRESULT.CODE.NEED_UPDATE:
                    GameSceneHelper.OnNeedUpdate(true);
                    break;
                case WEBRESULT.CODE.BLOCKED_ACCOUNT:
                    GameSceneHelper.OnBlockedAccount();
                    break;
                case WEBRESULT.CODE.WRONG_ACCOUNT:
                case WEBRESULT.CODE.WRONG_TOKEN:
                    GameSceneHelper.OnAccountError(true);
                    break;
                default:
                    {
                        GameSceneHelper.OnWebDisconnect(false);
                        break;
                    }
            }
        }
    }

    //여기서 시동을 건다.
    public void OnSoomlaStoreInitialized()
    {
        Debug.Log("OnSoomlaStoreInitialized()");

        //. 자동 갱신을 위해 백그라운드에서 돌린다.
        SoomlaStore.StartIabServiceInBg();
    }

    public void OnMarketItemsRefreshFinished(List<MarketItem> aMarketItem)
    {
        Debug.Log("OnMarketItemsRefreshFinished()");

        //. 다음 Update Cycle 에 UI를 정리하기 때문에 
        //  다음 업데이트에서 정리할 데이터는 보낸다.
        MarketItem pMarket;
        GoodsData pGoods;
        // Copies the market's price string and currency code onto goods matched by product id.
        // Market items that are not in m_aGoods are ignored.
        for (int i = 0; i < aMarketItem.Count; i++)
        {
            pMarket = aMarketItem[i];
            if (m_aGoods.TryGetValue(pMarket.ProductId, out pGoods))
            {
                pGoods.strPrice = pMarket.MarketPriceAndCurrency;
                pGoods.strCurrencyCode = pMarket.MarketCurrencyCode;
            }
        }
        m_eState = STATE.ON;            //. 사용되는 데이터에 대한 업데이트가 끊난 후 상태 변경
    }

    /// <summary>
    /// Stops the background billing service and detaches the handlers added in OnReceiveStoreList.
    /// Removing a C# event handler that was never added has no effect, so this also runs when the
    /// list never loaded.
    /// </summary>
    void OnDestroy()
    {
        SoomlaStore.StopIabServiceInBg();

        StoreEvents.OnSoomlaStoreInitialized -= OnSoomlaStoreInitialized;
        StoreEvents.OnMarketPurchase -= OnMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
        StoreEvents.OnMarketItemsRefreshFinished -= OnMarketItemsRefreshFinished;
    }

    public void OnMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken, System.Collections.Generic.Dictionary<string, string> payload)
    {
        Debug.Log(string.Format("<Color=cyan>[Soomla]OnMarketPurchase({0}) - {1}</Color>", pvi.Name, buyID));

        try
        {
            // Takes the store signature and original JSON from the purchase payload. A missing key
            // throws, and the catch then ends the purchase.
            string[] astrParam = new string[] { payload["signature"], payload["originalJson"] };

            NetworkManager.Instance.RequestPurchaseVerification(astrParam, OnPurchaseVerification);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            OnFinishMarketProcess();
        }
    }

    void OnPurchaseVerification(WEBRESULT pResult)
    {
        if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
        {
            try
            {
                JSONObject pData = pResult.lpJson["DATA"];

                // Delivery is requested before the tracking below, so an exception later in this
                // block still leaves that request sent.
                string strOrderNo = pData["ORDER_ID"].str;


                // 새로운 트리 형태로 서버 통신을 바꾸지 않고 기존 방법을 차용했기 때문에 구매 완료시 결과를 반환받고 다시 서버로 구매완료 보냄.
                    NetworkManager.Instance.RequestProvidePurchased( m_strCurrentPID, strOrderNo, OnProvidePurchased);

                string strProductCode = pData["PRODUCT_ID"].str;
                // The indexer throws for a product code that is not in m_aGoods, which lands in
                // the catch below.
                GoodsData pGoods = m_aGoods[strProductCode];
                PurchasableVirtualItem kPVI = StoreInfo.GetPurchasableItemWithProductId(strProductCode);

                //. 퍼블리셔 보고에 대한 예외 처리
                bool report = pData.GetBoolValue("DEVELOPER");
                // A purchase is reported only when DEVELOPER is true and the part of the order id
                // before its first dot is not GPD. With DEVELOPER true, GPD.1234 is not reported
                // and ABC.1234 is.
                if (report == true)
                {
                    string[] aName = strOrderNo.Split('.');
                    if (aName.Length > 0)
                    {
                        if ("GPD".CompareTo(aName[0]) == 0)
                        {
                            report = false;         //. 개발자 구매건이므로 보고하지 않는다.
                        }
                    }
                }

                if( report == true )
                {
                    // All three trackers receive the goods' dPrice as a KRW amount.
                    RALRITECIgawHandler.Instance.NotifyInAppPurchae(strOrderNo, strProductCode, kPVI.Name, pGoods.dPrice, 1,
                        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.KR_KRW,
                        null);

                    RALRITECFacebookHandler.Instance.NotifyInAppPurchae(pGoods.dPrice, "KRW");
                    RALRITECGoogleAnalyticsHandler.Instance.NotifyInAppPurchae(strProductCode, kPVI.Name, new decimal(pGoods.dPrice));

                    Debug.Log("Reported Purchasing - " + strProductCode);
                }
                else
                {
                    Debug.Log("Did not Report Purchase(DEV) - " + strProductCode);
                }
                // The lock stays set here, and OnProvidePurchased releases it on every one of its
                // branches.
                GameSceneHelper.OnWebSuccess();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                OnFinishMarketProcess();
                GameSceneHelper.OnWebDisconnect(false);         //. 구매 요청 성공 후!!! 보고 및 트래킹 실패를 하는 부분.
                                                                //. 한 번 더 재시도 하도록 유도한다.
            }
        }
        else
        {
            OnFinishMarketProcess();

            // Uses the same mapping as OnReceivePayload, except that format errors raise
            // OnPurchasingError and NEED_UPDATE passes false.
            switch (pResult.eResult)
            {
                case WEBRESULT.CODE.NO_SIGNATURE:
                case WEBRESULT.CODE.NO_RECEIPT:
                case WEBRESULT.CODE.WRONG_SIGNATURE:
                case WEBRESULT.CODE.NO_PID:
                case WEBRESULT.CODE.NO_PRODUCT_CODE:
                case WEBRESULT.CODE.NO_ORDER_ID:
                case WEBRESULT.CODE.WRONG_PAYLOAD:
                case WEBRESULT.CODE.WRONG_RECIEPT:
                    GameSceneHelper.OnPurchasingError();
                    break;
                case WEBRESULT.CODE.NEED_UPDATE:
                    GameSceneHelper.OnNeedUpdate(false);
                    break;
                case WEBRESULT.CODE.BLOCKED_ACCOUNT:
                    GameSceneHelper.OnBlockedAccount();
                    break;
                case WEBRESULT.CODE.WRONG_ACCOUNT:
                case WEBRESULT.CODE.WRONG_TOKEN:
                    GameSceneHelper.OnAccountError(true);
                    break;
                default:
                    {
                        GameSceneHelper.OnWebDisconnect(false);
                        break;
                    }
            }
        }
    }

    private void OnProvidePurchased(WEBRESULT pResult)
    {
        if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
        {
            try
            {
                // The server's PRODUCT_CODE decides what is delivered; buyID is not used for this.
                string strProductCode = pResult.lpJson["DATA"]["PRODUCT_CODE"].str;

                //구매 아이템 추가
                if (string.IsNullOrEmpty(strProductCode) || !m_aGoods.ContainsKey(strProductCode))
                {
                    OnFinishMarketProcess();
                    GameSceneHelper.OnWebDisconnect(false);
                    return;
                }
                else
                {
                    GoodsData kGoods = m_aGoods[strProductCode];
                    // Dispatches on the first shop-code character. S and P go to StoreList, while
                    // G and R have no handling here and only finish the purchase.
                    if (kGoods.strShopCode[0] == 'S')       //. 캐쉬 상품
                    {
                        StoreList.Instance.BuyCashItemResult(kGoods);
                    }
                    else if (kGoods.strShopCode[0] == 'G')  //. 타임 상품
                    {
                    }
                    else if (kGoods.strShopCode[0] == 'P')  //. 패키지 상품
                    {
                        StoreList.Instance.BuyPackageResult(kGoods);
                    }
                    else if (kGoods.strShopCode[0] == 'R')  //. 급여 상품
                    {
                    }
                    //구맥 처리 종료

                    OnFinishMarketProcess();
                    GameSceneHelper.OnWebSuccess();
                }
            }
            catch
            {
                OnFinishMarketProcess();
                GameSceneHelper.OnWebDisconnect(false);
                return;
            }

			// Reached only after a product was delivered, because every other branch above returns
			// first.
			PopupControl.Instance.ResultPopup();
			ResultPopup.Instance.SetInfo(ResultPopup.TYPE.PURCHASE_COMPLETE);

            // Sends MsgMailChanged to the menu and its children, and raises no error if none of
            // them handle it.
            if (MenuControl.Instance)
                MenuControl.Instance.gameObject.BroadcastMessage("MsgMailChanged", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            OnFinishMarketProcess();

            switch (pResult.eResult)
            {
                case WEBRESULT.CODE.NO_SIGNATURE:
                case WEBRESULT.CODE.NO_RECEIPT:
                case WEBRESULT.CODE.WRONG_SIGNATURE:
                case WEBRESULT.CODE.NO_PID:
                case WEBRESULT.CODE.NO_PRODUCT_CODE:
                case WEBRESULT.CODE.NO_ORDER_ID:
                case WEBRESULT.CODE.WRONG_PAYLOAD:
                case WEBRESULT.CODE.WRONG_RECIEPT:
                    GameSceneHelper.OnPurchasingError();
                    break;
                case WEBRESULT.CODE.NEED_UPDATE:
                    GameSceneHelper.OnNeedUpdate(false);
                    break;
                case WEBRESULT.CODE.BLOCKED_ACCOUNT:
                    GameSceneHelper.OnBlockedAccount();
                    break;
                case WEBRESULT.CODE.WRONG_ACCOUNT:
                case WEBRESULT.CODE.WRONG_TOKEN:
                    GameSceneHelper.OnAccountError(true);
                    break;
                default:
                    {
                        GameSceneHelper.OnWebDisconnect(false);
                        break;
                    }
            }
        }
    }

    public void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
        // Ends the purchase and frees the lock. The null check allows pvi to be null.
        Debug.Log(string.Format("<Color=cyan>OnMarketPurchaseCancelled({0}) - {1}</Color>", pvi != null ? pvi.Name : string.Empty, buyID));

        Debug.Log(string.Format("[Soomla]Cancel Purchase : {0}", buyID));
        OnFinishMarketProcess();
    }

    private void OnFinishMarketProcess()
    {
        // Common exit for the purchase chain: re-enables the gifticon shop button, frees the lock,
        // closes the popup, unpauses the game and clears buyID.
        if (GifticonShopPopup.Instance != null)
        {
            GifticonShopPopup.Instance.isBtnClick = false;
        }
        
        onRequest = false;
        PopupControl.Instance.PopupDestroy();
        GameManager.ISPAUSE = false;
        buyID = string.Empty;
    }

    #region Result Message From ANDROID
    private void MsgRsultSKUDetail(string strParam)
    {
        // The helper catches and logs its own parse errors, so the state below becomes ON even
        // when the SKU JSON was unreadable.
        CashStoreScriptsHelper.OnRsultSKUDetail(strParam);
        m_eState = STATE.ON;
    }
    private void MsgFinishSKUDetail(string strParam)
    {
        // Marks the store ON without reading strParam.
        m_eState = STATE.ON;
    }
    #endregion
}
