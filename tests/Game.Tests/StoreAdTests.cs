// Cash store, gift-coin shop, video ads and partner offers, as the player runs them
// from the start against the game-server stand-in. Billing answers unpaid; only a test's own
// SoomlaStore.TestNextPurchaseSucceeds lets one purchase through.
using System.IO;
using Soomla.Store;
using Xunit;
using static GameRun;

public class StoreAdTests
{
	const string POPUP = GameRun.POPUP;
	const string INGAME = GameRun.INGAME;
	const string STORE = INGAME + "/Lists/Store";
	const string ROWS = STORE + "/ScrollView/Center";
	const string GIFTSHOP = POPUP + "/GifticonShopPopup/ScrollView/Grid";
	const string ITEMS = INGAME + "/Lists/Item/ScrollView/Center";

	// A fresh device: the billing stand-in's state (static, like the SDK's) does not outlive the
	// app, but every test here runs in one process.
	static GameRun ToMainScreen()
	{
		typeof(SoomlaStore).GetProperty("Initialized").SetValue(null, false);
		return GameRun.ToMainScreen();
	}

	static GameRun ToStore()
	{
		// This is the same fresh start as ToMainScreen, ending on the store tab.
		GameRun run = ToMainScreen();
		run.Do("click " + INGAME + "/UI/Tabs/Store", "wait 1");
		return run;
	}

	[Fact]
	public void StoreListsTheServersProductsAndAnUnpaidPurchaseGrantsNothing()
	{
		// The store rows are built from the server's products. The gift-coin goods are absent from
		// them, as they are listed in their own shop.
		GameRun run = ToStore();
		string strList = run.Do("show " + ROWS);
		Assert.Contains("StoreName \"Handful of gems\"", strList);
		Assert.Contains("StoreMoney \"₩1,100\"", strList);
		Assert.Contains("ojbLabel \"50%\"", strList);
		Assert.Contains("StoreName \"Growth package\"", strList);
		Assert.Contains("limit1", strList);
		Assert.DoesNotContain("Gift coins S", strList);
		int iJewel = UserData.GameData.UserJewel;

		// Row 101 asks for confirmation first. With the test flag left off, the OK leads to an
		// unpaid purchase, which leaves no popup, no gems, no limited item, no pause and no mail
		// behind.
		Assert.Contains("Label \"Buy 150 gems?\"", run.Do("click " + ROWS + "/101/Btn", "wait 0.5", "show " + POPUP));
		string strAfter = run.Do("click " + POPUP + "/BasePopup/OK", "wait 1", "show " + POPUP);
		Assert.DoesNotContain("BasePopup", strAfter);
		Assert.DoesNotContain("ResultPopup", strAfter);
		Assert.Equal(iJewel, UserData.GameData.UserJewel);
		Assert.Empty(UserData.GameData.LimitedCashItem);
		Assert.False(GameManager.ISPAUSE);
		Assert.DoesNotContain("Purchase", run.Mailbox());
	}

	[Fact]
	public void ATestPurchaseIsVerifiedDeliveredByMailAndUsesUpTheMonthlyLimit()
	{
		GameRun run = ToStore();
		// The flag covers a single purchase and is cleared by it, as the last assert shows. Buying
		// row 302 uses up its limit, so the Growth package leaves the rows and the Starter package
		// is still listed. The goods arrive as mail, not directly.
		SoomlaStore.TestNextPurchaseSucceeds = true;
		string strShown = run.Do("click " + ROWS + "/302/Btn", "wait 0.5", "click " + POPUP + "/BasePopup/OK", "wait 1",
			"show " + POPUP, "show " + ROWS);
		Assert.Contains("Label \"Purchase complete!\"", strShown);
		Assert.DoesNotContain("Growth package", strShown);
		Assert.Contains("Starter package", strShown);
		Assert.Equal(1, UserData.GameData.LimitedPackage[302].iCount);
		string strMail = run.Mailbox();
		Assert.Contains("Purchase package02", strMail);
		Assert.Contains("300", strMail);
		Assert.False(SoomlaStore.TestNextPurchaseSucceeds);
	}

	[Fact]
	public void AMonthlyLimitUsedUpLastMonthIsOpenAgain()
	{
		GameRun run = ToMainScreen();
		// A limit used up a month ago is opened again, with its count set back to 0, as soon as
		// the store tab is shown.
		UserData.GameData.LimitedPackage[302] = new UserData.LimitedShopItem(302, System.DateTime.Now.AddMonths(-1), 1);
		Assert.Contains("Growth package", run.Do("click " + INGAME + "/UI/Tabs/Store", "wait 1", "show " + ROWS));
		Assert.Equal(0, UserData.GameData.LimitedPackage[302].iCount);
	}

	[Fact]
	public void GiftCoinShopListsItsGoodsAndATestPurchaseArrivesByMail()
	{
		GameRun run = ToStore();
		string strShop = run.Do("click " + STORE + "/GifticonShop", "wait 1", "show " + POPUP);
		Assert.Contains("Name \"Gift coins S\"", strShop);
		Assert.Contains("Help \"10 gift coins\"", strShop);
		Assert.Contains("Help \"30 gift coins\n10 gems\"", strShop);
		Assert.Contains("Price \"₩3,300\"", strShop);
		int iCoin = UserData.GameData.SpecialCoin;

		SoomlaStore.TestNextPurchaseSucceeds = true;
		// Row 202 of the gift shop is bought without a confirm dialog. The gift coins go to the
		// mailbox, so SpecialCoin stays the same.
		string strDone = run.Do("click " + GIFTSHOP + "/202/Btn", "wait 1", "show " + POPUP);
		Assert.Contains("Label \"Purchase complete!\"", strDone);
		Assert.Equal(iCoin, UserData.GameData.SpecialCoin);
		Assert.Contains("Purchase giftcon2", run.Mailbox());
	}

	[Fact]
	public void AVideoAdPaysItsRewardAndIsRefusedAgainUntilTheCoolDownEnds()
	{
		GameRun run = ToMainScreen();
		run.Do("click " + INGAME + "/UI/Tabs/Item", "wait 1");
		int iJewel = UserData.GameData.UserJewel, iGift = UserData.GameData.SpecialCoin;

		// Row 6000 pays gems within the ADREWARD range and then greys its button. The timer text
		// is matched only as far as 00:09:5, so any few seconds spent in the waits still pass.
		string strRow = run.Do("click " + ITEMS + "/6000/Btn", "wait 1", "show " + ITEMS + "/6000", "show " + INGAME + "/Hud/Jewel");
		int iGot = UserData.GameData.UserJewel - iJewel;
		Assert.InRange(iGot, ADREWARD.JEWEL_MIN, ADREWARD.JEWEL_MAX);
		Assert.Contains("Label \"" + UserData.GameData.UserJewel + "\"", strRow);
		Assert.Contains("BtnImage [Common_02]", strRow);
		Assert.Contains("ItemText \"00:09:5", strRow);

		// A tap during the cool-down pays nothing, so the gems stay where the first ad left them.
		run.Do("click " + ITEMS + "/6000/Btn", "wait 1");
		Assert.Equal(iJewel + iGot, UserData.GameData.UserJewel);

		// Row 6008 pays gift coins within its own range. Counting this ad and the gem ad, two free
		// gains have now been used.
		strRow = run.Do("click " + ITEMS + "/6008/Btn", "wait 1", "show " + ITEMS + "/6008");
		Assert.InRange(UserData.GameData.SpecialCoin - iGift, ADREWARD.GIFTICON_MIN, ADREWARD.GIFTICON_MAX);
		Assert.Contains("BtnImage [Common_02]", strRow);
		Assert.Equal(2, UserData.GameData.iFreeGainCount);

		// Setting the cool-down one second short of CFCOOLTIME lets three seconds of waiting end
		// it, so row 6000 turns active again and pays a second time.
		UserData.GameData.FreeJewelTime = GameManager.CFCOOLTIME - 1;	// the cool-down nearly over
		strRow = run.Do("wait 3", "show " + ITEMS + "/6000");
		Assert.Contains("ItemText \"Free 2/10 Gems\"", strRow);
		Assert.Contains("BtnImage [Common_01]", strRow);
		run.Do("click " + ITEMS + "/6000/Btn", "wait 1");
		Assert.InRange(UserData.GameData.UserJewel - iJewel - iGot, ADREWARD.JEWEL_MIN, ADREWARD.JEWEL_MAX);
	}

	[Fact]
	public void APartnerAdPaysItsGems()
	{
		// A temporary prefs file marks the tutorial as done. With it, closing the attendance popup
		// leads to the AdvertisingPopup.
		string strPrefs = Path.GetTempFileName() + ".json";
		File.WriteAllText(strPrefs, "{\"ints\":{\"LocalData_Tutorial\":1},\"floats\":{},\"strings\":{}}");
		GameRun run = GameRun.ToMainScreen(null, strPrefs);
		Assert.Contains("AdvertisingPopup", run.Do("click " + POPUP + "/AttendancePopup/Exit", "wait 0.5", "show " + POPUP));
		int iJewel = UserData.GameData.UserJewel;

		Assert.Contains("Label \"Thank you!\"", run.Do("click " + POPUP + "/AdvertisingPopup/Go", "wait 0.5", "show " + POPUP));
		// The gems rise by the Reward of the first ad row, and AdListCheck then reports that row's
		// ID.
		Assert.Equal(iJewel + DataReader.Instance.AdDataList[0].Reward, UserData.GameData.UserJewel);
		Assert.True(DataReader.Instance.AdListCheck(DataReader.Instance.AdDataList[0].ID));
	}

	[Fact]
	public void PartnerOffersListTheirGamesAndOneTappedPaysItsGemsOnceOnComingBack()
	{
		GameRun run = ToMainScreen();
		// The partner-offer button sits under the UI Root camera anchor, not under INGAME.
		const string OFFERS = "click UI Root/Camera/Anchor/CrossShock";
		Has(run.Do(OFFERS, "wait 0.5", "show " + POPUP), "Title \"Partner Game A\"", "Reward \"x15\"", "Title \"Partner Game B\"");
		int iJewel = UserData.GameData.UserJewel;

		// the tap opens the partner's store page: the app leaves and comes back to the reward check
		string strBack = run.Do("click " + POPUP + "/CrossShockPopup/ScrollView/Center/CrossShockObject(Clone)/RewardBtn", "wait 0.5",
			"pause", "wait 1", "show " + POPUP, "show " + INGAME + "/Hud/Jewel");
		// After the pause, the offer popup is gone and the HUD shows 15 more gems.
		Assert.DoesNotContain("CrossShockPopup", strBack);
		Assert.Contains("Label \"" + (iJewel + 15) + "\"", strBack);

		// Opening the offers again and pausing again pays nothing more, so the tapped offer pays
		// only once.
		run.Do(OFFERS, "wait 0.5", "pause", "wait 1");
		Assert.Equal(iJewel + 15, UserData.GameData.UserJewel);
	}
}
