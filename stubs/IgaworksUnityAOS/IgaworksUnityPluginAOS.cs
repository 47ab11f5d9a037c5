// Stand-in for the IGAWorks Android plugin (Adbrix analytics, Adpopcorn offer wall; no service
// here): sessions, user id, activities and purchases go nowhere; the offer wall yields no points.
using System.Collections.Generic;

namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		public static void InitPlugin()
		{
		}

		public static class Common
		{
			public static void startApplication()
			{
			}

			public static void startSession()
			{
			}

			public static void endSession()
			{
			}

			public static void setUserId(string strUserId)
			{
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
				public PurchaseItemModel(string strOrderId, string strProductId, string strProductName, double dPrice, int iQuantity, string strCurrency, string strCategory)
				{
				}
			}

			public static void retention(string strActivity)
			{
			}

			public static void retention(string strActivity, string strSubActivity)
			{
			}

			public static void firstTimeExperience(string strActivity)
			{
			}

			public static void firstTimeExperience(string strActivity, string strSubActivity)
			{
			}

			public static void purchase(List<PurchaseItemModel> aItems)
			{
			}
		}

		public static class Adpopcorn
		{
			public static void openOfferwall()
			{
			}
		}
	}
}
