// Stand-in for the Soomla Store billing SDK (no market here). It always answers unpaid: every
// purchase is reported through StoreEvents.OnMarketPurchaseCancelled, as the SDK reports a
// cancelled purchase. Only a test's own code may let one purchase through, by setting
// SoomlaStore.TestNextPurchaseSucceeds. The product list is the game's own store assets, given to
// SoomlaStore.Initialize; the market's item details are those products at their asset prices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace Soomla.Store
{
	public static class StoreEvents
	{
		public static event Action OnSoomlaStoreInitialized;
		public static event Action<List<MarketItem>> OnMarketItemsRefreshFinished;
		public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;

		internal static void RaiseInitialized()
		{
			if (OnSoomlaStoreInitialized != null) OnSoomlaStoreInitialized();
		}

		internal static void RaiseItemsRefreshed(List<MarketItem> aItems)
		{
			if (OnMarketItemsRefreshFinished != null) OnMarketItemsRefreshFinished(aItems);
		}

		internal static void RaisePurchased(PurchasableVirtualItem lpItem, string strToken, Dictionary<string, string> aExtra)
		{
			if (OnMarketPurchase != null) OnMarketPurchase(lpItem, strToken, aExtra);
		}

		internal static void RaiseCancelled(PurchasableVirtualItem lpItem)
		{
			if (OnMarketPurchaseCancelled != null) OnMarketPurchaseCancelled(lpItem);
		}
	}

	public static class StoreSettings
	{
		public static string AndroidPublicKey = string.Empty;
	}

	public static class SoomlaStore
	{
		public static bool Initialized { get; private set; }

		// TEST ONLY: a test sets this to let the next purchase succeed; it is used once and reset.
		// Nothing else lets a purchase through.
		public static bool TestNextPurchaseSucceeds = false;

		static int s_iOrder;

		public static void Initialize(IStoreAssets lpAssets)
		{
			if (Initialized)
				return;
			StoreInfo.SetAssets(lpAssets);
			Initialized = true;
			StoreEvents.RaiseInitialized();

			List<MarketItem> aItems = new List<MarketItem>();
			foreach (PurchasableVirtualItem lpItem in StoreInfo.Items)
			{
				PurchaseWithMarket lpMarket = lpItem.PurchaseType as PurchaseWithMarket;
				if (lpMarket == null)
					continue;
				// The currency code is always KRW and the price text is the asset's own price
				// after a won sign, whereas Soomla fills both from the item details the market
				// returns.
				lpMarket.MarketItem.MarketCurrencyCode = "KRW";
				lpMarket.MarketItem.MarketPriceAndCurrency = "₩" + lpMarket.MarketItem.Price.ToString("#,0.##", CultureInfo.InvariantCulture);
				aItems.Add(lpMarket.MarketItem);
			}
			StoreEvents.RaiseItemsRefreshed(aItems);
		}

		/// <summary>
		/// Empty in this stub, unlike Soomla, which starts the billing service in the background
		/// here.
		/// </summary>
		public static void StartIabServiceInBg()
		{
		}

		public static void StopIabServiceInBg()
		{
		}

		internal static void BuyMarketItem(PurchasableVirtualItem lpItem, string strPayload)
		{
			if (!TestNextPurchaseSucceeds)
			{
				StoreEvents.RaiseCancelled(lpItem);
				return;
			}
			TestNextPurchaseSucceeds = false;

			MarketItem lpMarket = ((PurchaseWithMarket)lpItem.PurchaseType).MarketItem;
			s_iOrder++;
			string strToken = "test-token-" + s_iOrder;
			Dictionary<string, object> aReceipt = new Dictionary<string, object>
			{
				{ "orderId", "TEST." + s_iOrder },
				{ "productId", lpMarket.ProductId },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "purchaseState", 0 },
				{ "developerPayload", strPayload ?? string.Empty },
				{ "purchaseToken", strToken }
			};
			Dictionary<string, string> aExtra = new Dictionary<string, string>
			{
				{ "signature", "test-signature" },
				{ "originalJson", JsonSerializer.Serialize(aReceipt) },
				{ "developerPayload", strPayload ?? string.Empty }
			};
			StoreEvents.RaisePurchased(lpItem, strToken, aExtra);
		}
	}

	public static class StoreInfo
	{
		internal static readonly List<PurchasableVirtualItem> Items = new List<PurchasableVirtualItem>();

		internal static void SetAssets(IStoreAssets lpAssets)
		{
			Items.Clear();
			Items.AddRange(lpAssets.GetGoods());
			Items.AddRange(lpAssets.GetCurrencyPacks());
		}

		internal static PurchasableVirtualItem GetItemByItemId(string strItemId)
		{
			foreach (PurchasableVirtualItem lpItem in Items)
				if (lpItem.ItemId == strItemId)
					return lpItem;
			throw new KeyNotFoundException("No virtual item with id " + strItemId);
		}

		public static PurchasableVirtualItem GetPurchasableItemWithProductId(string strProductId)
		{
			foreach (PurchasableVirtualItem lpItem in Items)
			{
				PurchaseWithMarket lpMarket = lpItem.PurchaseType as PurchaseWithMarket;
				if (lpMarket != null && lpMarket.MarketItem.ProductId == strProductId)
					return lpItem;
			}
			throw new KeyNotFoundException("No virtual item with product id " + strProductId);
		}
	}

	public static class StoreInventory
	{
		public static void BuyItem(string strItemId)
		{
			BuyItem(strItemId, string.Empty);
		}

		public static void BuyItem(string strItemId, string strPayload)
		{
			SoomlaStore.BuyMarketItem(StoreInfo.GetItemByItemId(strItemId), strPayload);
		}
	}
}
