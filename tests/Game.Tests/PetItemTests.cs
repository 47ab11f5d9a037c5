// Pets, items and buffs: run from the main screen as the player taps them.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test reaches the main screen, taps the pet, item or buff views, and checks the shown text
/// against the save and the static GameManager values.
/// </summary>
public class PetItemTests
{
	const string POPUP = GameRun.POPUP;
	const string PET = GameRun.INGAME + "/Lists/Pet";
	const string ITEM = GameRun.INGAME + "/Lists/Item/ScrollView/Center";
	const string BUFF = GameRun.INGAME + "/UI/Buffs";

	/// <summary>
	/// Row names come from the pet index: index 1 gives (1 + 1) * 100 + 1 = 201, so "Shop_201".
	/// </summary>
	static string ShopRow(int iIndex) { return "Shop_" + ((iIndex + 1) * 100 + 1); }
	static string HaveRow(int iIndex) { return PET + "/ScrollAppearance/Center/Have_" + ((iIndex + 1) * 100 + 1); }

	/// <summary>
	/// Jewels are set after reaching the main screen, before the pet tab and shop open.
	/// </summary>
	static GameRun ToPetShop(int iJewel)
	{
		GameRun run = GameRun.ToMainScreen();
		UserData.GameData.UserJewel = iJewel;
		run.Do("click " + GameRun.INGAME + "/UI/Tabs/Pet", "wait 1", "click " + PET + "/UserPetShopBtn", "wait 1");
		return run;
	}

	[Fact]
	public void PetIsBoughtLevelledEquippedExtendedAndCalledByShortKey()
	{
		GameRun run = ToPetShop(5000);
		// Exactly the slot extension cost, so the extension below leaves 0.
		UserData.GameData.SpecialCoin = GameManager.iPetSlotExtendCost;
		var aShop = UserData.GameData.PetShopID;
		string strShop = run.Do("show " + PET + "/ScrollEmploy");
		// Three distinct pets are offered, and each one has its own shown row.
		Assert.Equal(3, aShop.Distinct().Count());
		Assert.Equal(3, Regex.Matches(strShop, "Shop_").Count);

		// Buy the first pet offered: the shop row goes, the pet is owned at level 1.
		int iPet = aShop[0];
		// The level 1 entry holds the purchase price.
		int iPrice = DataReader.Instance.GetPetData(iPet, 1).BuyPrice;
		string strBuy = run.Do("click " + PET + "/ScrollEmploy/Center/" + ShopRow(iPet) + "/Btn", "wait 1", "show " + POPUP,
			"click " + POPUP + "/BasePopup/OK", "wait 1", "show " + POPUP);
		Assert.Contains("Buy " + LocaleManager.Instance.Text(DataReader.Instance.GetPetData(iPet, 1).iName), strBuy);
		Assert.Contains("MercenaryStoryPopup", strBuy);
		Assert.True(UserData.GameData.UserPetInfo[iPet].PetBuy);
		Assert.Equal(5000 - iPrice, UserData.GameData.UserJewel);

		// Paid resets until the pet is offered again, then its upgrade to level 2.
		for (int i = 0; i < 40 && !aShop.Contains(iPet); ++i)
			run.Do("click " + PET + "/UserPetShopResetBtn", "wait 0.1", "click " + POPUP + "/BasePopup/OK", "wait 0.1");
		Assert.Contains(iPet, aShop);
		string strUp = run.Do("click " + PET + "/ScrollEmploy/Center/" + ShopRow(iPet) + "/Btn", "wait 0.1", "show " + POPUP,
			"click " + POPUP + "/BasePopup/OK", "wait 0.1", "click " + POPUP + "/ResultPopup/OK", "wait 0.1");
		Assert.Contains("Upgrade ", strUp);
		Assert.Equal(2, UserData.GameData.UserPetInfo[iPet].PetLevel);

		// Equip: the pet joins the hero under PetPos and runs its battle loop.
		string strEquip = run.Do("click " + PET + "/UserPetShopListBtn", "wait 0.1", "click " + HaveRow(iPet) + "/Btn", "wait 1",
			"show " + HaveRow(iPet), "show World/PetPos");
		Assert.Contains("PetEquip [appear_icon]", strEquip);
		Assert.Contains("PetLevel \"Lv.2\"", strEquip);
		// PetDic is keyed one above the pet index: index 1 is found under 2.
		PetSc lpPet = InGameScene.Instance.PetDic[iPet + 1].GetComponent<PetSc>();
		Assert.Contains(lpPet.gameObject.name, strEquip);
		Assert.Equal(DataReader.Instance.FindPetType(iPet), lpPet.Type);
		Assert.Equal(1, InGameScene.Instance.PetEquipCnt);

		// Extend the slots with gift coins through the confirm dialog.
		string strExtend = run.Do("click " + PET + "/m_lpExtendSlot/m_lpPurchaseButton", "wait 0.1",
			"click " + PET + "/m_lpExtendSlot/m_lpConfirmDlg/m_lpOKBtn", "wait 1.5", "show " + PET + "/m_lpExtendSlot");
		Assert.True(UserData.GameData.rUserPetExtendLimitUtcTime.Ticks > 0);
		Assert.Equal(0, UserData.GameData.SpecialCoin);
		// The shown text is passed as the failure message.
		Assert.True(strExtend.Contains("days left"), strExtend);

		// Equipped again, it is asked for a slot and takes extra slot 1, leaving the base slots.
		string strSlot = run.Do("click " + HaveRow(iPet) + "/Btn", "wait 0.1", "click " + HaveRow(iPet) + "/Btn", "wait 0.1",
			"show " + HaveRow(iPet) + "/m_lpAssignSlot", "click " + HaveRow(iPet) + "/m_lpAssignSlot/Slot1", "wait 0.1", "show " + HaveRow(iPet) + "/Btn");
		Assert.Contains("Slot2", strSlot);
		Assert.Contains("EquipLabel \"Release Slot 1\"", strSlot);
		Assert.Equal(1, UserData.GameData.UserPetInfo[iPet].scExtend);
		// Taking an extra slot drops the base equip count to 0, while the pet stays in PetDic.
		Assert.Equal(0, InGameScene.Instance.PetEquipCnt);
		Assert.True(InGameScene.Instance.PetDic.ContainsKey(iPet + 1));

		// Short key 1 gets the pet; unequipped, the bar's key 1 brings it back.
		string strKey = run.Do("click " + HaveRow(iPet) + "/EquipBtn", "wait 0.1", "click " + HaveRow(iPet) + "/m_lpShortKeyPopup/Key1",
			"wait 0.1", "show " + HaveRow(iPet) + "/Keys");
		Assert.Contains("1 [key1_on]", strKey);
		// Entry 0 holds key 1, listing the pet's PetDic key.
		Assert.Contains(iPet + 1, UserData.GameData.aUserPetShortKey[0].aEquipID);
		run.Do("click " + HaveRow(iPet) + "/Btn", "wait 0.1");
		// Unequipping removes the pet from PetDic; the bar's key then restores both it and
		// PetEquip.
		Assert.False(InGameScene.Instance.PetDic.ContainsKey(iPet + 1));
		string strBar = run.Do("click " + GameRun.INGAME + "/UI/ShortKeyPet/1", "wait 0.1", "show " + GameRun.INGAME + "/UI/ShortKeyPet/1");
		Assert.True(UserData.GameData.UserPetInfo[iPet].PetEquip);
		Assert.True(InGameScene.Instance.PetDic.ContainsKey(iPet + 1));
		Assert.Contains("Key [petkey_1_on]", strBar);
	}

	[Fact]
	public void TooFewJewelsOrGiftCoinsRefusePetsAndSlots()
	{
		// Zero jewels, so every gem purchase below must be refused.
		GameRun run = ToPetShop(0);
		int iShop = UserData.GameData.PetShopID[0];
		string strShop = run.Do("click " + PET + "/ScrollEmploy/Center/" + ShopRow(iShop) + "/Btn", "wait 0.1",
			"show " + PET + "/ScrollEmploy/Center/" + ShopRow(iShop) + "/Btn", "show " + POPUP);
		Assert.Contains("BtnImage [Common_02]", strShop);
		// With too few jewels, the buy tap opens no confirm dialog.
		Assert.DoesNotContain("BasePopup", strShop);

		string strReset = run.Do("click " + PET + "/UserPetShopResetBtn", "wait 0.1", "click " + POPUP + "/BasePopup/OK", "wait 0.1",
			"show " + POPUP);
		Assert.Contains("Not enough gems.", strReset);
		Assert.Equal(0, UserData.GameData.UserJewel);
		// A refused reset leaves the jewels at 0 and the offered pet unbought.
		Assert.False(UserData.GameData.UserPetInfo[iShop].PetBuy);

		string strSlot = run.Do("click " + POPUP + "/ResultPopup/OK", "wait 0.1", "click " + PET + "/UserPetShopListBtn", "wait 0.1",
			"click " + PET + "/m_lpExtendSlot/m_lpPurchaseButton", "wait 0.1", "show " + POPUP);
		Assert.Contains("Not enough gift coins.", strSlot);
		// Zero ticks shows no extension period was set.
		Assert.Equal(0, UserData.GameData.rUserPetExtendLimitUtcTime.Ticks);
	}

	[Fact]
	public void FreeResetDrawsOnlyWeightedPetsThenWaitsAnHour()
	{
		GameRun run = ToPetShop(0);
		// Only IDs 201, 501 and 901 get any weight; by the ShopRow formula these are indexes 1, 4
		// and 8, the set checked below.
		foreach (Gacha.GachList lpEntry in Gacha.Instance.Petlist)
			lpEntry.Probability = (lpEntry.ID == 201 || lpEntry.ID == 501 || lpEntry.ID == 901) ? 10000 : 0;
		string strShop = run.Do("click " + PET + "/UserPetShopResetBtn2", "wait 1", "show " + PET);
		Assert.Equal(new int[] { 1, 4, 8 }, UserData.GameData.PetShopID.OrderBy(i => i).ToArray());
		Assert.Contains("Shop_201", strShop);
		// The free reset starts an hour wait, and after the 1 s wait it shows 56 to 59 seconds.
		Assert.Matches("FResetTime \"00:59:5[6-9]\"", strShop);

		// Every pet gets weight, yet a second free reset within the hour leaves the shop
		// unchanged.
		foreach (Gacha.GachList lpEntry in Gacha.Instance.Petlist)
			lpEntry.Probability = 10000;
		run.Do("click " + PET + "/UserPetShopResetBtn2", "wait 0.1");
		Assert.Equal(new int[] { 1, 4, 8 }, UserData.GameData.PetShopID.OrderBy(i => i).ToArray());
	}

	/// <summary>
	/// Item buttons are named 6000 plus the item number, so item 6 is "6006". The result popup is
	/// captured before its OK closes it.
	/// </summary>
	static string Buy(GameRun run, int iItem)
	{
		return run.Do("click " + ITEM + "/" + (6000 + iItem) + "/Btn", "wait 0.1", "click " + POPUP + "/BasePopup/OK", "wait 0.1",
			"show " + POPUP, "click " + POPUP + "/ResultPopup/OK", "wait 0.1");
	}

	[Fact]
	public void BoughtItemsRunTheirBuffsOnTheTimersUntilTheyEnd()
	{
		GameRun run = GameRun.ToMainScreen();
		try
		{
			// Too few gems for the attack potion: refused, nothing spent, no buff.
			UserData.GameData.UserJewel = 10;
			run.Do("click " + GameRun.INGAME + "/UI/Tabs/Item", "wait 1");
			Assert.Contains("Not enough gems.", Buy(run, 6));
			Assert.Equal(10, UserData.GameData.UserJewel);
			// A zero attack timer means no buff was started.
			Assert.Equal(0, GameManager.PLUSATTACKTIME);

			UserData.GameData.UserJewel = 200;
			float fSpeed = GameManager.MOVESPEED;
			foreach (int iItem in new int[] { 4, 5, 6, 7 })
				Assert.Contains("Done!", Buy(run, iItem));
			// Items 4 to 7 cost 20, 20, 30 and 30, so 200 - 100 = 100 jewels remain.
			Assert.Equal(200 - 20 - 20 - 30 - 30, UserData.GameData.UserJewel);
			Assert.True(GameManager.MOVESPEED > fSpeed);
			// The coin buff takes its multiplier straight from the item data at index 5.
			Assert.Equal(DataReader.Instance.ItemDataList[5].Value0, GameManager.GETCOIN);
			Assert.True(GameManager.ATKPOWER > 1f);
			Assert.True(GameManager.GETEXP > 1f);

			string strName = run.Do("show " + BUFF);
			Assert.Contains("Text \"Swift boots\"", strName);
			Assert.Contains("Text \"Power potion\"", strName);
			string strTime = run.Do("click " + BUFF + "/Move/Icon", "wait 2", "show " + BUFF + "/Move");
			// A 30-minute timer read after the 2 s wait.
			Assert.Matches("Text \"00:29:5[6-8]\"", strTime);

			// Near the end the timers run out, the labels go and the effects are undone.
			GameManager.PLUSMOVETIME = GameManager.PLUSGOLDTIME = GameManager.PLUSATTACKTIME = GameManager.PLUSEXPTIME = 2;
			string strEnd = run.Do("wait 3", "show " + BUFF);
			Assert.DoesNotContain("Text", strEnd);
			Assert.Equal(fSpeed, GameManager.MOVESPEED);
			Assert.Equal(1f, GameManager.GETCOIN);
			Assert.Equal(1f, GameManager.ATKPOWER);
			Assert.Equal(1f, GameManager.GETEXP);
		}
		finally
		{
			// The timers are static and outlive this test, so they are zeroed even on failure, and
			// the wait lets the game undo the effects before the next test.
			GameManager.PLUSMOVETIME = GameManager.PLUSGOLDTIME = GameManager.PLUSATTACKTIME = GameManager.PLUSEXPTIME = 0;
			run.Do("wait 1.5");
		}
	}
}
