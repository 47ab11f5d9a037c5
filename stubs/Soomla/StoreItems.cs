// Stand-in for the Soomla Store item model (Soomla is not here): the virtual items, market items
// and purchase types the game's store assets (CashStoreAssets, CashStoreAssetsOnline) declare.
namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem
	{
		public string Name;
		public string ItemId;

		protected VirtualItem(string strName, string strDescription, string strItemId)
		{
			Name = strName;
			ItemId = strItemId;
		}
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string strName, string strDescription, string strItemId, PurchaseType lpPurchaseType)
			: base(strName, strDescription, strItemId)
		{
			PurchaseType = lpPurchaseType;
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string strName, string strDescription, string strItemId, PurchaseType lpPurchaseType)
			: base(strName, strDescription, strItemId, lpPurchaseType)
		{
		}
	}

	// A good bought and used up any number of times.
	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string strName, string strDescription, string strItemId, PurchaseType lpPurchaseType)
			: base(strName, strDescription, strItemId, lpPurchaseType)
		{
		}
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string strName, string strDescription, string strItemId)
			: base(strName, strDescription, strItemId)
		{
		}
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public VirtualCurrencyPack(string strName, string strDescription, string strItemId, PurchaseType lpPurchaseType)
			: base(strName, strDescription, strItemId, lpPurchaseType)
		{
		}
	}

	public class VirtualCategory
	{
	}

	public abstract class PurchaseType
	{
	}

	// Bought with real money through the market, as the product ProductId.
	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string strProductId, double dPrice)
		{
			MarketItem = new MarketItem(strProductId, dPrice);
		}
	}

	public class MarketItem
	{
		public string ProductId;
		public double Price;
		// Filled when the market's item details are refreshed.
		public string MarketPriceAndCurrency = string.Empty;
		public string MarketCurrencyCode = string.Empty;

		public MarketItem(string strProductId, double dPrice)
		{
			ProductId = strProductId;
			Price = dPrice;
		}
	}
}
