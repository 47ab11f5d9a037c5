// Stand-in for the IGAWorks Android plugin (Adbrix analytics, Adpopcorn offer wall; no service
// here): sessions, user id, activities and purchases are kept as sent; the offer wall opens and
// yields no points.
using System.Collections.Generic;

namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		public static bool Initialized { get; private set; }

		public static void InitPlugin()
		{
			Initialized = true;
		}

		public static class Common
		{
			public static bool Started { get; private set; }
			public static bool InSession { get; private set; }
			public static string UserId { get; private set; }

			public static void startApplication()
			{
				Started = true;
			}

			public static void startSession()
			{
				InSession = true;
			}

			public static void endSession()
			{
				InSession = false;
			}

			public static void setUserId(string strUserId)
			{
				UserId = strUserId;
			}
		}

		public static class Adbrix
		{
			public static class Currency
			{
				public const string KR_KRW = "KRW";
			}

			public class PurchaseItemModel
			{
				public readonly string OrderId, ProductId, ProductName, CurrencyCode, Category;
				public readonly double Price;
				public readonly int Quantity;

				public PurchaseItemModel(string strOrderId, string strProductId, string strProductName, double dPrice, int iQuantity, string strCurrency, string strCategory)
				{
					OrderId = strOrderId;
					ProductId = strProductId;
					ProductName = strProductName;
					Price = dPrice;
					Quantity = iQuantity;
					CurrencyCode = strCurrency;
					Category = strCategory;
				}
			}

			// Every activity and purchase sent, in order ("activity" or "activity/sub").
			public static readonly List<string> Retentions = new List<string>();
			public static readonly List<string> FirstTimeExperiences = new List<string>();
			public static readonly List<PurchaseItemModel> Purchases = new List<PurchaseItemModel>();

			public static void retention(string strActivity)
			{
				Retentions.Add(strActivity);
			}

			public static void retention(string strActivity, string strSubActivity)
			{
				Retentions.Add(strActivity + "/" + strSubActivity);
			}

			public static void firstTimeExperience(string strActivity)
			{
				FirstTimeExperiences.Add(strActivity);
			}

			public static void firstTimeExperience(string strActivity, string strSubActivity)
			{
				FirstTimeExperiences.Add(strActivity + "/" + strSubActivity);
			}

			public static void purchase(List<PurchaseItemModel> aItems)
			{
				Purchases.AddRange(aItems);
			}
		}

		public static class Adpopcorn
		{
			public static int OfferwallOpened { get; private set; }

			public static void openOfferwall()
			{
				OfferwallOpened++;
			}
		}
	}
}
