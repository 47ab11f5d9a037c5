/*
 * Builds and maintains the scrollable cash-store list. Each row is shown only while the player's
 * purchase limits allow it. On first enable a coroutine asks CashStoreScriptsOnline for the store
 * list and waits for bReady, with a status label while it waits. It then calls SetObjectList,
 * which destroys the old rows and creates one row per goods entry that passes CheckEnablePackage
 * or CheckEnableCashShop. The Buy*Result methods record a purchase in
 * UserData.GameData.LimitedPackage or LimitedCashItem and rebuild the list, so a row whose limit
 * is now reached drops out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SharpBag.Math;

public class StoreList : MonoBehaviour
{
    public GameObject CreateObj;
    /// <summary>
    /// Rows currently in the grid, in creation order; ObjListInit destroys and empties it before
    /// each rebuild.
    /// </summary>
    public List<GameObject> ObjectList = new List<GameObject>();

    private UIGrid ObjGrid;
    private UIScrollView ObjScrollView;

    [SerializeField] private UILabel m_lpMessage;

    /// <summary>
    /// Holds the generation coroutine once started; nothing in this class sets it back to null, so
    /// only the first OnEnable starts a fetch.
    /// </summary>
    IEnumerator m_lpCoGenerateObjecList;

    #region Singleton

    static StoreList _Instance;

    public static StoreList Instance
    {
        get
        {
            // Lazy lookup: the first access searches the scene, and the result is cached; it stays
            // null while no StoreList exists.
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(StoreList)) as StoreList;
            }
            return _Instance;
        }
    }

    #endregion

    #region MonoBehaviour func

    void Awake()
    {
        // UI
        if (m_lpMessage)
        {
            // Starts hidden so it only appears while CoGenerateObjecList has a status to show.
            m_lpMessage.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        // The prefab must have children at "ScrollView" and "ScrollView/Center", or GetComponent
        // is called on a missing transform.
        ObjScrollView = gameObject.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        ObjGrid = gameObject.transform.FindChild("ScrollView/Center").GetComponent<UIGrid>();

        if (null == m_lpCoGenerateObjecList)
        {
            m_lpCoGenerateObjecList = CoGenerateObjecList();
            StartCoroutine(m_lpCoGenerateObjecList);
        }
    }

    #endregion

    #region Set UIobject

    /// <summary>
    /// Polls once per frame instead of using a callback. If the fetch fails and m_lpMessage is set,
    /// it shows locale text 200 and stops without building the list. If no label is assigned, bFail
    /// does not end the loop, and it keeps waiting for bReady.
    /// </summary>
    IEnumerator CoGenerateObjecList()
    {
        // UI
        if (m_lpMessage)
        {
            m_lpMessage.text = LocaleManager.Instance.Text(199);
            m_lpMessage.gameObject.SetActive(true);
        }

        // Starts the remote fetch; bReady and bFail on the same instance are then polled below.
        CashStoreScriptsOnline.Instance.CheckStoreList();


        while (!CashStoreScriptsOnline.Instance.bReady)
        {
            // UI
            if (CashStoreScriptsOnline.Instance.bFail && m_lpMessage)
            {
                m_lpMessage.text = LocaleManager.Instance.Text(200);
                m_lpMessage.gameObject.SetActive(true);
                yield break;
            }

            yield return null;
        }

        // UI
        if (m_lpMessage)
        {
            // Cleared and hidden before building so no stale status text stays over the rows.
            m_lpMessage.gameObject.SetActive(false);
            m_lpMessage.text = string.Empty;
        }


       
        SetObjectList();
    }

    #endregion

    #region Check Count

    /// <summary>
    /// The result depends on the limit flag. With no package data it returns false. PERUSER is
    /// tested first, so an entry flagged with both ignores the monthly rule. For PERUSER it returns
    /// false once the stored count reaches iLimitValue; with limit 3 and count 3 that is false.
    /// With no purchase record the result is always true.
    /// </summary>
    public bool CheckEnablePackage(int ID)
    {
        PackageData Data = DataReader.Instance.GetPackageData(ID);
        if (Data == null) 
            return false;

        if (Data.eLimit.Contain(STORELIMIT.PERUSER))
        {
            if (UserData.GameData.LimitedPackage.ContainsKey(ID) && UserData.GameData.LimitedPackage[ID].iCount >= Data.iLimitValue) 
                return false;
        }
        else if (Data.eLimit.Contain(STORELIMIT.PERMONTH))
        {
            if (UserData.GameData.LimitedPackage.ContainsKey(ID))//키가 있으면 달과 아이템 구매 개수 체크
            {
                UserData.LimitedShopItem Item = UserData.GameData.LimitedPackage[ID];
                // A new month is detected only when now is later than the last purchase and the
                // year or month number is greater. For example, last bought in March and now April
                // of the same year, with count 2 and limit 2, resets the count to 0 and returns
                // true.
                if (DateTime.Now.CompareTo(Item.rLastBuyTime) > 0)//요일 차이가 발생하면
                {
                    if (DateTime.Now.Year > Item.rLastBuyTime.Year)
                    {
                        // Item is the record taken from the dictionary, and the purchase methods
                        // increment it in place, so this reset is what later purchases count from;
                        // the monthly count is reset nowhere else in this class.
                        Item.iCount = 0;
                        return true;
                    }
                    else if (DateTime.Now.Month > Item.rLastBuyTime.Month)
                    {
                        Item.iCount = 0;//달이 다르면 0으로
                        return true;
                    }
                }
                // Same month: count 1 with limit 2 allows the row, and count 2 hides it.
                if (Item.iCount < Data.iLimitValue)//달이 같지만 구매개수보다 적게 했으면
                {
                    return true;
                }
                else//달이 같은데 구매 개수보다 많이했으면
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Applies the same rules as the ID overload, but reads the limit flags, limit value and table
    /// ID from the goods entry instead of the package table. It also rejects entries whose bDisplay
    /// is false before any limit is checked.
    /// </summary>
    public bool CheckEnablePackage(GoodsData pData)
    {
        if (!pData.bDisplay)
            return false;

        if (pData.eLimitCode.Contain(STORELIMIT.PERUSER))
        {
            if (UserData.GameData.LimitedPackage.ContainsKey(pData.iTableID) && UserData.GameData.LimitedPackage[pData.iTableID].iCount >= pData.iLimitValue)
                return false;
        }
        else if (pData.eLimitCode.Contain(STORELIMIT.PERMONTH))
        {
            if (UserData.GameData.LimitedPackage.ContainsKey(pData.iTableID))//키가 있으면 달과 아이템 구매 개수 체크
            {
                UserData.LimitedShopItem Item = UserData.GameData.LimitedPackage[pData.iTableID];
                if (DateTime.Now.CompareTo(Item.rLastBuyTime) > 0)//요일 차이가 발생하면
                {
                    if (DateTime.Now.Year > Item.rLastBuyTime.Year)
                    {
                        Item.iCount = 0;
                        return true;
                    }
                    else if (DateTime.Now.Month > Item.rLastBuyTime.Month)
                    {
                        Item.iCount = 0;//달이 다르면 0으로
                        return true;
                    }
                }
                if (Item.iCount < pData.iLimitValue)//달이 같지만 구매개수보다 적게 했으면
                {
                    return true;
                }
                else//달이 같은데 구매 개수보다 많이했으면
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Mirrors CheckEnablePackage(int), but reads ShopData and the LimitedCashItem records, so
    /// packages and cash items keep separate purchase counts even when their IDs match.
    /// </summary>
    public bool CheckEnableCashShop(int ID)
    {
        ShopData Data = DataReader.Instance.GetShopData(ID);
        if (Data == null) 
            return false;

        if (Data.eLimit.Contain(STORELIMIT.PERUSER))
        {
            if (UserData.GameData.LimitedCashItem.ContainsKey(ID) && UserData.GameData.LimitedCashItem[ID].iCount >= Data.iLimitValue) 
                return false;
        }
        else if (Data.eLimit.Contain(STORELIMIT.PERMONTH))
        {
            if (UserData.GameData.LimitedCashItem.ContainsKey(ID))//키가 있으면 달과 아이템 구매 개수 체크
            {
                UserData.LimitedShopItem Item = UserData.GameData.LimitedCashItem[ID];
                if (DateTime.Now.CompareTo(Item.rLastBuyTime) > 0)//요일 차이가 발생하면
                {
                    if (DateTime.Now.Year > Item.rLastBuyTime.Year)
                    {
                        Item.iCount = 0;
                        return true;
                    }
                    else if (DateTime.Now.Month > Item.rLastBuyTime.Month)
                    {
                        Item.iCount = 0;//달이 다르면 0으로
                        return true;
                    }
                }
                if (Item.iCount < Data.iLimitValue)//달이 같지만 구매개수보다 적게 했으면
                {
                    return true;
                }
                else//달이 같은데 구매 개수보다 많이했으면
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The goods-entry version of the cash-item check, used by SetObjectList for every code that
    /// does not start with 'P'.
    /// </summary>
    public bool CheckEnableCashShop(GoodsData pData)
    {
        if (!pData.bDisplay)
            return false;

        if (pData.eLimitCode.Contain(STORELIMIT.PERUSER))
        {
            if (UserData.GameData.LimitedCashItem.ContainsKey(pData.iTableID) && UserData.GameData.LimitedCashItem[pData.iTableID].iCount >= pData.iLimitValue)
                return false;
        }
        else if (pData.eLimitCode.Contain(STORELIMIT.PERMONTH))
        {
            if (UserData.GameData.LimitedCashItem.ContainsKey(pData.iTableID))//키가 있으면 달과 아이템 구매 개수 체크
            {
                UserData.LimitedShopItem Item = UserData.GameData.LimitedCashItem[pData.iTableID];
                if (DateTime.Now.CompareTo(Item.rLastBuyTime) > 0)//요일 차이가 발생하면
                {
                    if (DateTime.Now.Year > Item.rLastBuyTime.Year)
                    {
                        Item.iCount = 0;
                        return true;
                    }
                    else if (DateTime.Now.Month > Item.rLastBuyTime.Month)
                    {
                        Item.iCount = 0;//달이 다르면 0으로
                        return true;
                    }
                }
                if (Item.iCount < pData.iLimitValue)//달이 같지만 구매개수보다 적게 했으면
                {
                    return true;
                }
                else//달이 같은데 구매 개수보다 많이했으면
                {
                    return false;
                }
            }
        }
        return true;
    }

    #endregion

    /// <summary>
    /// Rebuilds from scratch on every call, both after loading and after each purchase, so the rows
    /// shown always reflect the current limit counts.
    /// </summary>
    public void SetObjectList()
    {
        ObjListInit();

        List<GoodsData> list = CashStoreScriptsOnline.Instance.GoodsListByShop(new char[]{'P', 'S'}, '\0');


        for (int i = 0; i < list.Count; ++i)
        {
            // The first character of the shop code picks the rule set. 'P' uses the package
            // counters, and anything else, including 'S', uses the cash-item counters.
            bool bPass = 'P'.CompareTo(list[i].strShopCode[0]) == 0 ? CheckEnablePackage(list[i]) : CheckEnableCashShop(list[i]);
            if (!bPass)
                continue;

            GameObject obj = NGUITools.AddChild(ObjGrid.gameObject, CreateObj);

            // A row whose StoreObject cannot display this entry is destroyed at once and is never
            // added to ObjectList.
            if (!SetObject(obj, list[i]))
            {
                NGUITools.Destroy(obj);
                continue;
            }

            // Naming the row after its table ID makes each row identifiable by name in the
            // hierarchy.
            obj.name = list[i].iTableID.ToString();
            obj.SetActive(true);
            ObjectList.Add(obj);
        }

        // With fewer than 6 rows, dragging on a row no longer moves the scroll view; each row must
        // carry a UIDragScrollView or this line throws.
        if(ObjectList.Count < 6)
        {
            for (int i = 0; i < ObjectList.Count; ++i)
                ObjectList[i].GetComponent<UIDragScrollView>().enabled = false;
        }

        // Snaps the scroll view back to the origin after a rebuild if it has a SpringPanel.
        if (ObjScrollView.GetComponent<SpringPanel>() != null)
        {
            ObjScrollView.GetComponent<SpringPanel>().enabled = true;
            ObjScrollView.GetComponent<SpringPanel>().target = new Vector3(0, 0, 0);
        }
            
        ObjGrid.repositionNow = true;
        ObjGrid.Reposition();
    }

    /// <summary>
    /// Returns StoreObject.UISet's verdict, which decides whether SetObjectList keeps the row.
    /// </summary>
    public bool SetObject(GameObject obj, GoodsData pGoodsData)
    {
        return obj.GetComponent<StoreObject>().UISet(pGoodsData);
    }

    public void ObjListInit()
    {
        for (int i = 0; i < ObjectList.Count; ++i)
            NGUITools.Destroy(ObjectList[i]);

        ObjectList.Clear();
    }

    /// <summary>
    /// PERUSER records are created with the current time and count 1 and are then only incremented.
    /// PERMONTH records also get a fresh rLastBuyTime, which CheckEnablePackage compares to detect
    /// a new month. With neither flag nothing is recorded, but the list is still rebuilt.
    /// </summary>
    public void BuyPackageResult(int ID)
    {
        PackageData Data = DataReader.Instance.GetPackageData(ID);
        if (Data == null) 
            return;

        if (Data.eLimit.Contain(STORELIMIT.PERUSER))//제한구매가 영구이면 
        {
            if (UserData.GameData.LimitedPackage.ContainsKey(ID))
                ++UserData.GameData.LimitedPackage[ID].iCount;
            else
                UserData.GameData.LimitedPackage[ID] = new UserData.LimitedShopItem(ID, DateTime.Now, 1);
        }
        else if (Data.eLimit.Contain(STORELIMIT.PERMONTH))//제한 구매 판매 한 달 (1달동안 N개까지 구매 가능) 
        {
            if (UserData.GameData.LimitedPackage.ContainsKey(ID))
            {
                UserData.GameData.LimitedPackage[ID].rLastBuyTime = DateTime.Now;
                ++UserData.GameData.LimitedPackage[ID].iCount;
            }
            else
                UserData.GameData.LimitedPackage[ID] = new UserData.LimitedShopItem(ID, DateTime.Now, 1);
        }

        SetObjectList();
    }

    /// <summary>
    /// Resolves a store product code to its goods entry and ignores codes CashStoreScriptsOnline
    /// does not know.
    /// </summary>
    public void BuyPackageResult(string strProductCode)
    {
       GoodsData Data = CashStoreScriptsOnline.Instance.GetGoodsData(strProductCode);

        if (Data == null)
            return;

        BuyPackageResult(Data);
    }

    /// <summary>
    /// Same bookkeeping as the ID overload, keyed by the goods entry's iTableID in LimitedPackage.
    /// </summary>
    public void BuyPackageResult(GoodsData pData)
    {
        if (pData.eLimitCode.Contain(STORELIMIT.PERUSER))//제한구매가 영구이면 
        {
            if (UserData.GameData.LimitedPackage.ContainsKey(pData.iTableID))
                ++UserData.GameData.LimitedPackage[pData.iTableID].iCount;
            else
                UserData.GameData.LimitedPackage[pData.iTableID] = new UserData.LimitedShopItem(pData.iTableID, DateTime.Now, 1);
        }
        else if (pData.eLimitCode.Contain(STORELIMIT.PERMONTH))//제한 구매 판매 한 달 (1달동안 N개까지 구매 가능) 
        {
            if (UserData.GameData.LimitedPackage.ContainsKey(pData.iTableID))
            {
                UserData.GameData.LimitedPackage[pData.iTableID].rLastBuyTime = DateTime.Now;
                ++UserData.GameData.LimitedPackage[pData.iTableID].iCount;
            }
            else
                UserData.GameData.LimitedPackage[pData.iTableID] = new UserData.LimitedShopItem(pData.iTableID, DateTime.Now, 1);
        }

        SetObjectList();
    }

    /// <summary>
    /// Records a cash-item purchase in LimitedCashItem with the same per-user and per-month rules,
    /// then rebuilds the list.
    /// </summary>
    public void BuyCashItemResult(int ID)
    {
        ShopData Data = DataReader.Instance.GetShopData(ID);
        if (Data == null) return; 
        if (Data.eLimit.Contain(STORELIMIT.PERUSER))//제한구매가 영구이면 
        {
            if (UserData.GameData.LimitedCashItem.ContainsKey(ID))
                ++UserData.GameData.LimitedCashItem[ID].iCount;
            else
                UserData.GameData.LimitedCashItem[ID] = new UserData.LimitedShopItem(ID, DateTime.Now, 1);
        }
        else if (Data.eLimit.Contain(STORELIMIT.PERMONTH))//제한 구매 판매 한 달 (1달동안 N개까지 구매 가능)
        {
            if (UserData.GameData.LimitedCashItem.ContainsKey(ID))
            {
                UserData.GameData.LimitedCashItem[ID].rLastBuyTime = DateTime.Now; //구매 시간을 기록
                
                ++UserData.GameData.LimitedCashItem[ID].iCount;
            }
            else
                UserData.GameData.LimitedCashItem[ID] = new UserData.LimitedShopItem(ID, DateTime.Now, 1);
        }

        SetObjectList();
    }

    public void BuyCashItemResult(string strProductCode)
    {
        GoodsData Data = CashStoreScriptsOnline.Instance.GetGoodsData(strProductCode);

        if (Data == null)
            return;

        BuyCashItemResult(Data);
    }

    /// <summary>
    /// Goods-entry version of the cash-item bookkeeping, keyed by iTableID.
    /// </summary>
    public void BuyCashItemResult(GoodsData pData)
    {
        if (pData.eLimitCode.Contain(STORELIMIT.PERUSER))//제한구매가 영구이면 
        {
            if (UserData.GameData.LimitedCashItem.ContainsKey(pData.iTableID))
                ++UserData.GameData.LimitedCashItem[pData.iTableID].iCount;
            else
                UserData.GameData.LimitedCashItem[pData.iTableID] = new UserData.LimitedShopItem(pData.iTableID, DateTime.Now, 1);
        }
        else if (pData.eLimitCode.Contain(STORELIMIT.PERMONTH))//제한 구매 판매 한 달 (1달동안 N개까지 구매 가능)
        {
            if (UserData.GameData.LimitedCashItem.ContainsKey(pData.iTableID))
            {
                UserData.GameData.LimitedCashItem[pData.iTableID].rLastBuyTime = DateTime.Now; //구매 시간을 기록
                ++UserData.GameData.LimitedCashItem[pData.iTableID].iCount;
            }
            else
                UserData.GameData.LimitedCashItem[pData.iTableID] = new UserData.LimitedShopItem(pData.iTableID, DateTime.Now, 1);
        }

        SetObjectList();
    }

    /// <summary>
    /// Re-localises each row's text in place without rebuilding, skipping entries that are gone or
    /// have no StoreObject.
    /// </summary>
    private void MsgChangeLanguage()
    {
        for(int i = 0; i < ObjectList.Count; ++i)
        {
            GameObject lpObj = ObjectList[i];
            if (lpObj == null)
                continue;

            StoreObject lpStoreObj = lpObj.GetComponent<StoreObject>();
            if (lpStoreObj == null)
                continue;

            lpStoreObj.RefreshText();
        }
    }
}
