/*
 * Describes the in-app products to the Soomla store in two ways. CashStoreAssets holds a fixed
 * catalogue of 34 single-use goods, and each good uses its one product ID as its name, its
 * description and its market product ID. CashStoreAssetsOnline builds the same kind of good from a
 * GoodsData array given to its constructor. Both implement IStoreAssets and report goods only,
 * with empty arrays for currencies, currency packs and categories. Either object can be passed to
 * SoomlaStore.Initialize, and CashStoreScripts passes the fixed one.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.Advertisements.Android;
using Soomla;
using Soomla.Store;

///////////////////////////////////////
// 캐시 아이템들
///////////////////////////////////////
public class CashStoreAssets : IStoreAssets {

	/// <summary>
	/// Each ID must match, character for character, the literal used in its VirtualGood below and
	/// the buyID comparison in CashStoreScripts.OnMarketPurchase, because the reward is picked by
	/// string equality.
	/// </summary>
	public const string CASH_PACK01_ID = "150heart";	/// 150 하트 
	public const string CASH_PACK02_ID = "900heart";	/// 900 하트 
	public const string CASH_PACK03_ID = "1950heart";	/// 1950 하트
	public const string CASH_PACK04_ID = "6300heart";	/// 6300 하트
	public const string CASH_PACK05_ID = "11250heart";	/// 11250 하트
	public const string CASH_PACK06_ID = "24000heart";	/// 24000 하트
	public const string CASH_PACK07_ID = "m3_11250heart";	/// m3_11250heart
	public const string CASH_PACK08_ID = "m3_24000heart";	/// m3_24000heart
	public const string CASH_GIFTICON_PACK01_ID = "giftcon1";	/// giftcon1
	public const string CASH_GIFTICON_PACK02_ID = "giftcon2";	/// giftcon2
	public const string CASH_GIFTICON_PACK03_ID = "giftcon3";	/// giftcon3
	public const string CASH_GIFTICON_PACK04_ID = "giftcon4";	/// giftcon4
	public const string CASH_GIFTICON_PACK05_ID = "giftcon5";	/// giftcon5
	public const string CASH_GIFTICON_PACK06_ID = "giftcon6";	/// giftcon6
	public const string PACK01_ID = "package01";	/// package01
	public const string PACK02_ID = "package02";	/// package02
	public const string PACK03_ID = "package03";	/// package03
	/// <summary>
	/// PACK04 holds heartmonth02 and PACK05 holds heartmonth01, so the suffixes run in reverse
	/// order. OnMarketPurchase follows this order, mapping heartmonth02 to PackageDataList[3] and
	/// heartmonth01 to [4].
	/// </summary>
	public const string PACK04_ID = "heartmonth02";	/// heartmonth02
	public const string PACK05_ID = "heartmonth01";	/// heartmonth01
	public const string PACK06_ID = "autoweapon1";	/// autoweapon1
	public const string PACK07_ID = "4buff2week";	/// 4buff2week
	public const string PACK08_ID = "4buff1month";	/// 4buff1month
	public const string CASH_RAID_PACK01_ID = "raidpack01";		/// raidpack01
	public const string CASH_RAID_PACK02_ID = "raidpack02";		/// raidpack02
	public const string CASH_RAID_PACK03_ID = "raidpack03";		/// raidpack03
	public const string CASH_RAID_PACK04_ID = "raidpack04";		/// raidpack04
	public const string CASH_RAID_PACK05_ID = "raidpack05";		/// raidpack05
	public const string CASH_RAID_PACK06_ID = "raidpack06";		/// raidpack06
	public const string CASH_RAID_PACK07_ID = "raidpack07";		/// raidpack07
	public const string CASH_RAID_PACK08_ID = "raidpack08";		/// raidpack08
	public const string CASH_RAID_PACK09_ID = "raidpack09";		/// raidpack09
	public const string CASH_RAID_PACK10_ID = "raidpack10";		/// raidpack10
	public const string CASH_RAID_PACK11_ID = "raidpack11";		/// raidpack11
	public const string CASH_RAID_PACK12_ID = "raidpack12";		/// raidpack12

    /// <summary>
    /// Each good is a SingleUseVG bought through PurchaseWithMarket with the same product ID, and
    /// the double is the price handed to Soomla, for example 0.99 for 150heart. Static initialisers
    /// run once per type, so every CashStoreAssets instance shares these objects.
    /// </summary>
    public static VirtualGood CASH_PACK01 = new SingleUseVG ("150heart", "150heart", "150heart", new PurchaseWithMarket ("150heart", 0.99));
	public static VirtualGood CASH_PACK02 = new SingleUseVG ("900heart", "900heart", "900heart", new PurchaseWithMarket ("900heart", 4.99));
	public static VirtualGood CASH_PACK03 = new SingleUseVG ("1950heart", "1950heart", "1950heart", new PurchaseWithMarket ("1950heart", 9.99));
	public static VirtualGood CASH_PACK04 = new SingleUseVG ("6300heart", "6300heart", "6300heart", new PurchaseWithMarket("6300heart", 29.97));
	public static VirtualGood CASH_PACK05 = new SingleUseVG ("11250heart", "11250heart", "11250heart", new PurchaseWithMarket ("11250heart", 49.99));
	public static VirtualGood CASH_PACK06 = new SingleUseVG ("24000heart", "24000heart", "24000heart", new PurchaseWithMarket ("24000heart", 99.99));
	public static VirtualGood CASH_PACK07 = new SingleUseVG ("m3_11250heart", "m3_11250heart", "m3_11250heart", new PurchaseWithMarket ("m3_11250heart", 99.99));
	public static VirtualGood CASH_PACK08 = new SingleUseVG ("m3_24000heart", "m3_24000heart", "m3_24000heart", new PurchaseWithMarket ("m3_24000heart", 99.99));
	public static VirtualGood CASH_GIFTICON_PACK01 = new SingleUseVG ("giftcon1", "giftcon1", "giftcon1", new PurchaseWithMarket ("giftcon1", 0.99));
	public static VirtualGood CASH_GIFTICON_PACK02 = new SingleUseVG ("giftcon2", "giftcon2", "giftcon2", new PurchaseWithMarket ("giftcon2", 4.99));
	public static VirtualGood CASH_GIFTICON_PACK03 = new SingleUseVG ("giftcon3", "giftcon3", "giftcon3", new PurchaseWithMarket ("giftcon3", 9.99));
	public static VirtualGood CASH_GIFTICON_PACK04 = new SingleUseVG ("giftcon4", "giftcon4", "giftcon4", new PurchaseWithMarket ("giftcon4", 29.99));
	public static VirtualGood CASH_GIFTICON_PACK05 = new SingleUseVG ("giftcon5", "giftcon5", "giftcon5", new PurchaseWithMarket ("giftcon5", 49.99));
	public static VirtualGood CASH_GIFTICON_PACK06 = new SingleUseVG ("giftcon6", "giftcon6", "giftcon6", new PurchaseWithMarket ("giftcon6", 99.99));
	public static VirtualGood PACK01 = new SingleUseVG ("package01", "package01", "package01", new PurchaseWithMarket ("package01", 9.99));
	public static VirtualGood PACK02 = new SingleUseVG ("package02", "package02", "package02", new PurchaseWithMarket ("package02", 29.99));
	public static VirtualGood PACK03 = new SingleUseVG ("package03", "package03", "package03", new PurchaseWithMarket ("package03", 49.99));
	public static VirtualGood PACK04 = new SingleUseVG ("heartmonth02", "heartmonth02", "heartmonth02", new PurchaseWithMarket ("heartmonth02", 49.99));
	public static VirtualGood PACK05 = new SingleUseVG ("heartmonth01", "heartmonth01", "heartmonth01", new PurchaseWithMarket ("heartmonth01", 49.99));
	public static VirtualGood PACK06 = new SingleUseVG ("autoweapon1", "autoweapon1", "autoweapon1", new PurchaseWithMarket ("autoweapon1", 49.99));
	public static VirtualGood PACK07 = new SingleUseVG ("4buff2week", "4buff2week", "4buff2week", new PurchaseWithMarket ("4buff2week", 49.99));
	public static VirtualGood PACK08 = new SingleUseVG ("4buff1month", "4buff1month", "4buff1month", new PurchaseWithMarket ("4buff1month", 49.99));	
	public static VirtualGood RAIDPACK01 = new SingleUseVG ("raidpack01", "raidpack01", "raidpack01", new PurchaseWithMarket ("raidpack01", 0.99));        
	public static VirtualGood RAIDPACK02 = new SingleUseVG ("raidpack02", "raidpack02", "raidpack02", new PurchaseWithMarket ("raidpack02", 9.99));
	public static VirtualGood RAIDPACK03 = new SingleUseVG ("raidpack03", "raidpack03", "raidpack03", new PurchaseWithMarket ("raidpack03", 49.99));          
	public static VirtualGood RAIDPACK04 = new SingleUseVG ("raidpack04", "raidpack04", "raidpack04", new PurchaseWithMarket ("raidpack04", 9.99));          
	public static VirtualGood RAIDPACK05 = new SingleUseVG ("raidpack05", "raidpack05", "raidpack05", new PurchaseWithMarket ("raidpack05", 19.99));          
	public static VirtualGood RAIDPACK06 = new SingleUseVG ("raidpack06", "raidpack06", "raidpack06", new PurchaseWithMarket ("raidpack06", 49.99));          
	public static VirtualGood RAIDPACK07 = new SingleUseVG ("raidpack07", "raidpack07", "raidpack07", new PurchaseWithMarket ("raidpack07", 9.99));          
	public static VirtualGood RAIDPACK08 = new SingleUseVG ("raidpack08", "raidpack08", "raidpack08", new PurchaseWithMarket ("raidpack08", 19.99));          
	public static VirtualGood RAIDPACK09 = new SingleUseVG ("raidpack09", "raidpack09", "raidpack09", new PurchaseWithMarket ("raidpack09", 49.99));          
	public static VirtualGood RAIDPACK10 = new SingleUseVG ("raidpack10", "raidpack10", "raidpack10", new PurchaseWithMarket ("raidpack10", 9.99));          
	public static VirtualGood RAIDPACK11 = new SingleUseVG ("raidpack11", "raidpack11", "raidpack11", new PurchaseWithMarket ("raidpack11", 19.99));          
	public static VirtualGood RAIDPACK12 = new SingleUseVG ("raidpack12", "raidpack12", "raidpack12", new PurchaseWithMarket ("raidpack12", 49.99));          

    /// <summary>
    /// Returns an empty array rather than null, so code that loops over the result sees zero items.
    /// </summary>
    public VirtualCurrency[] GetCurrencies () {
        return new VirtualCurrency[]{};
    }
    
    /// <summary>
    /// A new good must be added both as a field above and to this array, or GetGoods leaves it out.
    /// The array has 8 heart packs, 6 gifticon packs, 8 packages and 12 raid packs.
    /// </summary>
    public VirtualGood[] GetGoods () {
        return new VirtualGood[]{						
            CASH_PACK01
            ,CASH_PACK02
            ,CASH_PACK03
            ,CASH_PACK04
            ,CASH_PACK05
            ,CASH_PACK06
            ,CASH_PACK07
            ,CASH_PACK08
            ,CASH_GIFTICON_PACK01
            ,CASH_GIFTICON_PACK02
            ,CASH_GIFTICON_PACK03
            ,CASH_GIFTICON_PACK04
            ,CASH_GIFTICON_PACK05
            ,CASH_GIFTICON_PACK06
            ,PACK01
            ,PACK02
            ,PACK03
            ,PACK04
            ,PACK05
            ,PACK06
            ,PACK07
            ,PACK08
            ,RAIDPACK01
            ,RAIDPACK02
            ,RAIDPACK03
            ,RAIDPACK04
            ,RAIDPACK05
            ,RAIDPACK06
            ,RAIDPACK07
            ,RAIDPACK08
            ,RAIDPACK09
            ,RAIDPACK10
            ,RAIDPACK11
            ,RAIDPACK12
        };
    }
    
    public VirtualCurrencyPack[] GetCurrencyPacks () {
        return new VirtualCurrencyPack[]{};
    }
    
    public VirtualCategory[] GetCategories () {
        return new VirtualCategory[]{};
    }

    /// <summary>
    /// Fixed at 29 and not derived from the goods list, so adding or changing a good leaves it as
    /// it is unless it is edited by hand.
    /// </summary>
    public int GetVersion () {
        return 29;
    }
}

/// <summary>
/// Its version and goods come from the constructor arguments instead of constants, so its catalogue
/// holds whatever accepted entries the caller supplies.
/// </summary>
public class CashStoreAssetsOnline : IStoreAssets
{
    /// <summary>
    /// Set once in the constructor and returned unchanged by GetVersion.
    /// </summary>
    private int                     m_iVersion;
    /// <summary>
    /// Filled only by MakeVirtualGoods. It starts empty, so GetGoods returns an empty array if
    /// every entry is skipped.
    /// </summary>
    private List<VirtualGood>       m_aGoodsList = new List<VirtualGood>();

    public CashStoreAssetsOnline(int iVersion, GoodsData[] paGoodsList)
    {
        m_iVersion = iVersion;
        // Goods are built during construction. A null paGoodsList throws a NullReferenceException
        // at .Length inside MakeVirtualGoods.
        MakeVirtualGoods(paGoodsList);
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { };
    }

    public VirtualGood[] GetGoods()
    {
        // ToArray makes a new array on each call, so changing the result does not touch
        // m_aGoodsList, although the VirtualGood objects are shared.
        return m_aGoodsList.ToArray();
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return new VirtualCurrencyPack[] { };
    }

    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[] { };
    }

    public int GetVersion()
    {
        return m_iVersion;
    }

    /// <summary>
    /// Appends to the list rather than replacing it, so calling this again after the constructor
    /// adds a second copy of every accepted entry.
    /// </summary>
    public void MakeVirtualGoods(GoodsData[] paGoodsList)
    {
        VirtualGood virtualGood;
        for (int i = 0; i < paGoodsList.Length; i++)
        {
            GoodsData iter = paGoodsList[i];
            // An entry is kept only when strShopCode is non-empty and iTableID is non-zero. For
            // example, an entry with strShopCode "" and iTableID 5 is skipped, and so is one with
            // strShopCode "A" and iTableID 0. strShopCode decides inclusion but is not stored in
            // the good.
            if (string.IsNullOrEmpty(iter.strShopCode) || iter.iTableID == 0)
                continue;
            
            // strProductCode supplies the item ID, name, description and market product ID, and
            // dPrice supplies the price, the same pattern as the fixed catalogue.
            virtualGood = new Soomla.Store.SingleUseVG (iter.strProductCode, iter.strProductCode, iter.strProductCode, 
                    new Soomla.Store.PurchaseWithMarket(iter.strProductCode, iter.dPrice));

            m_aGoodsList.Add(virtualGood);
        }
    }
}
