/*
 * A shared confirm and message popup whose behaviour is chosen by a TYPE value. A SetInfo overload
 * stores the type plus an optional index, price or product code, then calls SetLabel to build the
 * message. Start uses the same type to show or hide the package label, the warning label and the
 * OK button. OkClick or CancelClick then carries out the action for that type, usually by closing
 * through PopupControl or by opening a result popup. Instance finds the popup in the scene on
 * first use and caches it until OnClose clears it.
 */
using UnityEngine;

public class BasePopup : MonoBehaviour {
	/// <summary>
	/// Cached by the Instance getter and cleared only by OnClose.
	/// </summary>
	private static BasePopup _Instance;
	public enum TYPE {
		NONE = 0,
		BUY,
		PET_SHOP,
		PET_EQUIP,
		USERCLASSUP,
		ITEM_SHOP,
		STORE_SHOP,
		PACKAGE_SHOP,
		COMPLETE,
		FAIL,
		TREASUREBOX,
		AUTO_QUEST,
		TREASUREITEM,
		SAVE,
		LOAD,
		PET_RESET,
		JEWEL_FAIL,
		JEWEL_SPECIAL,
		BUY_COSTUME,
		BUY_CLOAK,
		RAID_OPEN,
		RAID_CLOSE,
		AUTOWEAPONEUPGRADE,
		SPECIAL_CLOSE,
		TOWER_CLOSE,
		BUY_COSTUMESETBONUS,
		FILM_FAIL,
		KEY_FAIL,
		HONOR_FAIL,
		GIFTICON_FAIL,
		AUTOTICKET_FAIL,
		AUTOTICKET_ALARM,
		NEED_UPDATE,
		DUPLICATE_LOGIN,
		BLOCKED_ACCOUNT,
		WARING_DATA_LOSE,
		CLOUD_SAVE_FAIL,
		NEED_GPG_LOGIN,
		WEB_DISCONECT,
		WEB_SAVE_FAIL,
	}

	public TYPE type;
	public GameObject OkBtn;
	public GameObject CancelBtn;
	public UILabel Label;
	/// <summary>
	/// Meaning depends on type: a pet ID, an ItemDataList or ArtifactDataList position, a quest or
	/// costume key, or a costume category input.
	/// </summary>
	public int iDataIndex;
	/// <summary>
	/// Not always a price. For PET_EQUIP it is the second GetPetData argument. For BUY_COSTUME and
	/// BUY_CLOAK it is the position in the current tab's object list. Only for TREASUREITEM is it
	/// the price shown.
	/// </summary>
	public int PriceValue;
	/// <summary>
	/// Set by the first OK click, so every later OK click only plays the sound.
	/// </summary>
	public bool BtnTouch;
	public UILabel PackageLabel;
	public UILabel WarningLabel;
	/// <summary>
	/// Used by STORE_SHOP and PACKAGE_SHOP both to look up goods data and to request the purchase.
	/// </summary>
	private string m_strProductCode = string.Empty;

	public static BasePopup Instance {
		get {
			// The scene search runs only while the cache is empty, and yields null when no
			// BasePopup exists.
			if(_Instance == null) {
				
				_Instance = FindObjectOfType(typeof(BasePopup)) as BasePopup;
			}
			return _Instance;
		}
	}

	private void Start () {
		// type must already be set when Start runs, because the layout of labels and buttons is
		// decided once from it here.
		if (type == TYPE.PACKAGE_SHOP) {
			PackageLabel.gameObject.SetActive (true);
			PackageLabel.text = LocaleManager.Instance.Text (384);
		} else {
			PackageLabel.gameObject.SetActive (false);
		}

		// The alarm and ticket-fail types hide the OK button and show only cancel, with its text
		// switched from table entry 5 to entry 7.
		if (type == TYPE.AUTOTICKET_ALARM) {
			WarningLabel.text = LocaleManager.Instance.Text (122);
			WarningLabel.gameObject.SetActive (true);
			OkBtn.gameObject.SetActive (false);
			CancelBtn.GetComponentInChildren<UITableText> ().ChangeText (7);
		} else if (type == TYPE.AUTOTICKET_FAIL) {
			OkBtn.gameObject.SetActive (false);
			CancelBtn.GetComponentInChildren<UITableText> ().ChangeText (7);
		} else {
			WarningLabel.gameObject.SetActive (false);
			OkBtn.gameObject.SetActive (true);
			CancelBtn.GetComponentInChildren<UITableText> ().ChangeText (5);
		}

		// A button hidden above gets a null click handler instead of its click method.
		UIEventListener.Get(OkBtn).onClick = OkBtn.activeInHierarchy ? OkClick : (UIEventListener.VoidDelegate)null;
		UIEventListener.Get(CancelBtn).onClick = CancelBtn.activeInHierarchy ? CancelClick : (UIEventListener.VoidDelegate)null;
	}

	private void OnClose() {

		// Only the cached popup clears the cache, so closing another instance leaves the current
		// one in place.
		if(_Instance == this) {
			_Instance = null;
		}
	}

	public void SetInfo (TYPE mType) {
		// Every overload stores its values before SetLabel, because SetLabel reads type,
		// iDataIndex, PriceValue and m_strProductCode.
		type = mType;

		SetLabel ();
	}

	public void SetInfo (TYPE mType, string strProductCode) {
		type = mType;
		m_strProductCode = strProductCode;

		SetLabel ();
	}

	public void SetInfo (TYPE mType, int index) {
		type = mType;
		iDataIndex = index;

		SetLabel ();
	}

	public void SetInfo (TYPE mType, int index, int price) {
		type = mType;
		iDataIndex = index;
		PriceValue = price;

		SetLabel ();
	}

	public void SetLabel () {
		// Each case formats a localised text entry with values from the data tables. NONE is the
		// only type without a case; it only logs and leaves Label unchanged.
		switch (type) {
		case TYPE.BUY:
			Label.text = LocaleManager.Instance.Text (123);
			break;
		case TYPE.JEWEL_SPECIAL:
			Label.text = string.Format (LocaleManager.Instance.Text (124), GameManager.SPECIALJEWEL);
			break;
		case TYPE.JEWEL_FAIL:
			Label.text = LocaleManager.Instance.Text (110);
			break;
		case TYPE.PET_RESET:
			Label.text = string.Format (LocaleManager.Instance.Text (125), GameManager.PETRESETVALUE);
			break;
		case TYPE.PET_SHOP:
			// The shop case always asks for pet data with 1 as the second argument, whereas
			// PET_EQUIP below passes PriceValue.
			PetData petData = DataReader.Instance.GetPetData (iDataIndex, 1);
			Label.text = string.Format (LocaleManager.Instance.Text (126), LocaleManager.Instance.Text (petData.iName), petData.BuyPrice);
			break;
		case TYPE.PET_EQUIP:
			PetData petequipData = DataReader.Instance.GetPetData (iDataIndex, PriceValue);
			Label.text = string.Format (LocaleManager.Instance.Text (127), LocaleManager.Instance.Text (petequipData.iName), petequipData.BuyPrice);
			break;
		case TYPE.USERCLASSUP:
			// Shows the price of the class one above the user's current class.
			ClassData classData = DataReader.Instance.ClassDataDic [UserData.GameData.Class + 1];
			Label.text = string.Format (LocaleManager.Instance.Text (128), classData.BuyPrice);
			break;
		case TYPE.ITEM_SHOP:
			ItemData itemData = DataReader.Instance.ItemDataList [iDataIndex];
			Label.text = string.Format (LocaleManager.Instance.Text (126), LocaleManager.Instance.Text (itemData.iName), itemData.Price);
			break;
		case TYPE.STORE_SHOP:
			GoodsData goodsData = CashStoreScriptsOnline.Instance.GetGoodsData (m_strProductCode);
			// If the product code or its shop row is not found, the label keeps whatever text it
			// had.
			if (goodsData != null) {
				ShopData storeShopData = DataReader.Instance.GetShopData (goodsData.iTableID);
				if (storeShopData != null) {
					Label.text = string.Format (LocaleManager.Instance.Text (129), LocaleManager.Instance.Text (storeShopData.iContent));
				}
			}
			break;
		case TYPE.PACKAGE_SHOP:
			GoodsData packageGoodsData = CashStoreScriptsOnline.Instance.GetGoodsData (m_strProductCode);
			if (packageGoodsData != null) {
				PackageData packageData = DataReader.Instance.GetPackageData (packageGoodsData.iTableID);
				if (packageData != null) {
					Label.text = string.Format (LocaleManager.Instance.Text (129), LocaleManager.Instance.Text (packageData.iName));
				}
			}
			break;
		case TYPE.COMPLETE:
			Label.text = LocaleManager.Instance.Text (116);
			break;
		case TYPE.FAIL:
			Label.text = LocaleManager.Instance.Text (118);
			break;
		case TYPE.TREASUREBOX:
			// Only TreasureIndex values 0, 1 and 2 set a text; any other value leaves the label as
			// it was.
			if (DataReader.Instance.TreasureIndex == 0) {
				Label.text = LocaleManager.Instance.Text (130);
			} else if (DataReader.Instance.TreasureIndex == 1) {
				Label.text = LocaleManager.Instance.Text (131);
			} else if (DataReader.Instance.TreasureIndex == 2) {
				Label.text = LocaleManager.Instance.Text (132);
			}
			break;
		case TYPE.AUTO_QUEST:
			QwestData qData = DataReader.Instance.QwestDataDic [iDataIndex];
			Label.text = string.Format (LocaleManager.Instance.Text (133), qData.AutoGem, LocaleManager.Instance.Text (qData.iName));
			break;
		case TYPE.TREASUREITEM:
			ArtifactData aData = DataReader.Instance.ArtifactDataList [iDataIndex];
			Label.text = string.Format (LocaleManager.Instance.Text (127), LocaleManager.Instance.Text (aData.iName), PriceValue);
			break;
		case TYPE.SAVE:
			Label.text = LocaleManager.Instance.Text (134);
			break;
		case TYPE.LOAD:
			Label.text = LocaleManager.Instance.Text (135);
			break;
		case TYPE.BUY_COSTUME:
			CostumeData partData;
			// IDs below 40000 are read from CostumeDataDic and the rest through FindCostumeSetEx.
			if (iDataIndex < 40000) {
				partData = DataReader.Instance.CostumeDataDic [iDataIndex];
			} else {
				partData = DataReader.Instance.FindCostumeSetEx (iDataIndex);
			}
			// The shown price is the base price times the discount rate for the previewed hero,
			// truncated by the int cast; for example 999 at rate 0.5 shows 499.
			int costumePrice = (int)(partData.Price * GameManager.CostumeDiscountRate (partData.ID, CostumeList.Instance.ePreviewHero));
			Label.text = string.Format (LocaleManager.Instance.Text (137), LocaleManager.Instance.Text (partData.iName), costumePrice);
			break;
		case TYPE.BUY_CLOAK:
			CloakData cloakData = DataReader.Instance.CloakDataDic [iDataIndex];
			int cloakPrice = (int)(cloakData.Price * GameManager.CloakDiscountRate (cloakData.ID, CostumeList.Instance.ePreviewHero));
			Label.text = string.Format (LocaleManager.Instance.Text (137), LocaleManager.Instance.Text (cloakData.iName), cloakPrice);
			break;
		case TYPE.RAID_OPEN:
			Label.text = LocaleManager.Instance.Text (138);
			break;
		case TYPE.RAID_CLOSE:
			Label.text = LocaleManager.Instance.Text (139);
			break;
		case TYPE.SPECIAL_CLOSE:
			Label.text = LocaleManager.Instance.Text (140);
			break;
		case TYPE.TOWER_CLOSE:
			Label.text = LocaleManager.Instance.Text (141);
			break;
		case TYPE.AUTOWEAPONEUPGRADE:
			// While auto-upgrade is on, a fixed text is shown; while it is off, the text includes
			// the iOn and iSeasonOff costs.
			if (UserData.GameData.bAutoWeaponUpgrade) {
				Label.text = LocaleManager.Instance.Text (142);
			} else {
				Label.text = string.Format (LocaleManager.Instance.Text (143), DataManager.Instance.rAutoWeaponUpgradeJewelCost.iOn, DataManager.Instance.rAutoWeaponUpgradeJewelCost.iSeasonOff);
			}
			break;
		case TYPE.BUY_COSTUMESETBONUS:
			decimal addval = GameManager.CostumeSetCompleteBonusVal(DataReader.Instance.GetCostumeCategoryClass(iDataIndex));
			// addval is a fraction shown as a whole percent, so 0.15 prints as "15" through N0
			// formatting.
			Label.text = string.Format(LocaleManager.Instance.Text(144), DataManager.Instance.iCostumeSetBonusCost.ToString(), (addval*100.0m).ToString("N0"));
			break;
		case TYPE.FILM_FAIL:
			Label.text = LocaleManager.Instance.Text (162);
			break;
		case TYPE.KEY_FAIL:
			Label.text = LocaleManager.Instance.Text (111);
			break;
		case TYPE.HONOR_FAIL:
			Label.text = LocaleManager.Instance.Text (1718);
			break;
		case TYPE.GIFTICON_FAIL:
			Label.text = LocaleManager.Instance.Text (158);
			break;
		case TYPE.AUTOTICKET_FAIL:
			Label.text = LocaleManager.Instance.Text (145);
			break;
		case TYPE.AUTOTICKET_ALARM:
			Label.text = string.Format(LocaleManager.Instance.Text(170), UserData.GameData.iAutoProceedTicket, GameManager.iAutoProceedTicketMax);
			break;
		case TYPE.DUPLICATE_LOGIN:
			Label.text = LocaleManager.Instance.Text (146);
			break;
		case TYPE.WARING_DATA_LOSE:
			Label.text = LocaleManager.Instance.Text (147);
			break;
		case TYPE.NEED_UPDATE:
			Label.text = LocaleManager.Instance.Text(222);
			break;
		case TYPE.BLOCKED_ACCOUNT:
			Label.text = LocaleManager.Instance.Text(221);
			break;
		case TYPE.CLOUD_SAVE_FAIL:
			Label.text = LocaleManager.Instance.Text (149);
			break;
		case TYPE.NEED_GPG_LOGIN:
			Label.text = LocaleManager.Instance.Text (150);
			break;
		case TYPE.WEB_DISCONECT:
			Label.text = LocaleManager.Instance.Text (151);
			break;
		case TYPE.WEB_SAVE_FAIL:
			Label.text = LocaleManager.Instance.Text (152);
			break;
		default:
			Debug.Log ("<Color=red>BasePopup : No Label</Color>");
			break;
		}
	}

	public void OkClick(GameObject obj) {
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		// BtnTouch is set before any branch runs, so branches that leave the popup open still
		// ignore later OK clicks.
		if (BtnTouch == false) {
			BtnTouch = true;
			if (type == TYPE.STORE_SHOP) {
				// ISPAUSE is set and the popup is closed before the purchase request for the
				// stored product code starts.
				GameManager.ISPAUSE = true;
				PopupControl.Instance.PopupDestroy ();
				CashStoreScriptsOnline.Instance.RequestBuy (m_strProductCode);
			} else if (type == TYPE.PACKAGE_SHOP) {
				GameManager.ISPAUSE = true;
				PopupControl.Instance.PopupDestroy ();
				CashStoreScriptsOnline.Instance.RequestBuy (m_strProductCode);
			} else if (type == TYPE.PET_SHOP) {
				// The pet ID is compared with PetShopID slot by slot, and every matching slot gets
				// BuyResult. PetShopID therefore needs at least as many entries as ShopObjList.
				for (int i = 0; i < PetList.Instance.ShopObjList.Count; i++) {
					if (UserData.GameData.PetShopID [i] == iDataIndex) {
						PetList.Instance.ShopObjList [i].GetComponent<PetObject> ().BuyResult ();
					}
				}
			} else if (type == TYPE.PET_EQUIP) {
				// 10000 marks "not found". The first shop object whose ObjectIndex minus one
				// equals iDataIndex is used, so ObjectIndex 3 matches iDataIndex 2.
				int shopIndex = 10000;
				for (int i = 0; i < PetList.Instance.ShopObjList.Count; i++) {
					if (PetList.Instance.ShopObjList [i].GetComponent<PetObject> ().ObjectIndex - 1 == iDataIndex) {
						shopIndex = i;
						break;
					}
				}

				if (shopIndex != 10000) {
					PetList.Instance.ShopObjList [shopIndex].GetComponent<PetObject> ().BuyResult ();
				} else {
					Debug.Log ("Pet Index Error");
				}
			} else if (type == TYPE.USERCLASSUP) {
				DataManager.Instance.UserClassUpgrade ();
			} else if (type == TYPE.ITEM_SHOP) {
				ItemList.Instance.ObjectList [iDataIndex].GetComponent<ItemObject> ().BuyResult ();
			} else if (type == TYPE.BUY) {
				PopupControl.Instance.ResultPopup ();
				ResultPopup.Instance.SetInfo (ResultPopup.TYPE.COMPLETE);
			} else if (type == TYPE.TREASUREBOX) {
				adsManagerSc.Instance.StartVideoAd(4);
			} else if (type == TYPE.AUTO_QUEST) {
				QuestList.Instance.AutoJewelResult ();
			} else if (type == TYPE.TREASUREITEM) {
				TreasureList.Instance.ObjectList [iDataIndex].GetComponent<TreasureObject> ().BuyResult (true);
				PopupControl.Instance.PopupDestroy ();
			} else if (type == TYPE.SAVE) {
				OptionPopup.Instance.SaveResult (0.1f);
			} else if (type == TYPE.LOAD) {
				OptionPopup.Instance.LoadResult ();
			} else if (type == TYPE.PET_RESET) {
				PetList.Instance.Reset (false);
			} else if (type == TYPE.JEWEL_SPECIAL) {
				SpecialTVList.Instance.SpecialJewelResult (true);
			} else if (type == TYPE.BUY_COSTUME) {
				Debug.Log ("PriceValue : " + PriceValue);
				// The SET tab holds CostumeSetExObject items and the other tabs hold
				// CostumePartObject items, both picked by PriceValue as the list position.
				if (CostumeList.Instance.TapState == CostumeList.CostumeMenu.SET) {
					CostumeList.Instance.aObjectList [(int)CostumeList.Instance.TapState] [PriceValue].GetComponent<CostumeSetExObject> ().BuyCostumeResult (0);
				} else {
					CostumeList.Instance.aObjectList [(int)CostumeList.Instance.TapState] [PriceValue].GetComponent<CostumePartObject> ().BuyCostumeResult (0);
				}
				PopupControl.Instance.ResultPopup ();
				ResultPopup.Instance.SetInfo (ResultPopup.TYPE.COMPLETE);
			} else if (type == TYPE.BUY_CLOAK) {
				// Only the CLOAK tab calls BuyResult, yet the complete result popup opens for any
				// tab.
				switch (CostumeList.Instance.TapState) {
				case CostumeList.CostumeMenu.CLOAK:
					Debug.Log ("PriceValue " + PriceValue);
					CostumeList.Instance.aObjectList [(int)CostumeList.Instance.TapState] [PriceValue].GetComponent<CloakObject> ().BuyResult ();
					break;
				}
				PopupControl.Instance.ResultPopup ();
				ResultPopup.Instance.SetInfo (ResultPopup.TYPE.COMPLETE);
			} else if (type == TYPE.RAID_OPEN) {
				GameUIScene.Instance.RaidOpen ();
				PopupControl.Instance.PopupDestroy ();
			} else if (type == TYPE.RAID_CLOSE) {
				InGameScene.Instance.RaidClose ();
				PopupControl.Instance.PopupDestroy ();
			} else if (type == TYPE.TOWER_CLOSE) {
				TowerMode.Instance.EndGame ();
				PopupControl.Instance.PopupDestroy ();
			} else if (type == TYPE.SPECIAL_CLOSE) {
				SpecialTVList.Instance.OnCancelSpecialTV (true);
				InGameScene.Instance.CloseSpecialTv ();
				PopupControl.Instance.PopupDestroy ();
			} else if (type == TYPE.AUTOWEAPONEUPGRADE) {
				// The amount checked is iOff while auto-upgrade is on and iOn while it is off.
				// With too few jewels a failure result opens and nothing changes. Jewels are
				// deducted only when the flip turns it on.
				int iNeedJewel = UserData.GameData.bAutoWeaponUpgrade ? DataManager.Instance.rAutoWeaponUpgradeJewelCost.iOff : DataManager.Instance.rAutoWeaponUpgradeJewelCost.iOn;
				if (iNeedJewel > UserData.GameData.UserJewel) {
					PopupControl.Instance.ResultPopup();
					ResultPopup.Instance.SetInfo(ResultPopup.TYPE.JEWEL_FAIL);
				} else {
					UserData.GameData.bAutoWeaponUpgrade = !UserData.GameData.bAutoWeaponUpgrade;
					if (UserData.GameData.bAutoWeaponUpgrade) {
						UserData.GameData.UserJewel -= iNeedJewel;
						InGameScene.Instance.ReTextLabel();
					}
					InGameScene.Instance.CheckAutoWeaponUpgrade();
					PopupControl.Instance.PopupDestroy();
				}
			} else if (type == TYPE.BUY_COSTUMESETBONUS) {
				int iNeedSpecialCoin =DataManager.Instance.iCostumeSetBonusCost;
				// The bonus is granted and the coins deducted only when SpecialCoin covers
				// iCostumeSetBonusCost; otherwise a failure result opens.
				if (iNeedSpecialCoin > UserData.GameData.SpecialCoin) {
					PopupControl.Instance.ResultPopup();
					ResultPopup.Instance.SetInfo(ResultPopup.TYPE.SPECIAL_COIN_FAIL);
				} else {
					GameManager.OnPurchaseCostumeSetCompleteBonus(iDataIndex, true);
					UserData.GameData.SpecialCoin -= iNeedSpecialCoin;
					InGameScene.Instance.ReTextLabel();
					PopupControl.Instance.PopupDestroy();
				}
			} else if (type == TYPE.DUPLICATE_LOGIN) {
				PopupControl.Instance.PopupDestroy ();
				// The popup is closed first, then user data is saved with the quit save point and
				// the quit result callback.
				DataManager.SaveUserData (SAVEPOINT.QUIT, true, true, true, DataManager.OnWebServerSaveUserDataResultOnQuit);
			} else if (type == TYPE.WARING_DATA_LOSE) {
				PopupControl.Instance.PopupDestroy2();
				SaveBackupListPopup.Instance.StartLaod();
			} else if (type == TYPE.NEED_UPDATE) {
				// Opens the URL returned by VersionCheck.UpdateURL, then quits.
				string url = VersionCheck.UpdateURL();
				Application.OpenURL(url);
				GameSceneHelper.QuitApplication(0);
			} else if (type == TYPE.BLOCKED_ACCOUNT) {
				GameSceneHelper.OpenMail();
				GameSceneHelper.QuitApplication(0);
			}
			else if (type == TYPE.NEED_GPG_LOGIN) {
				PopupControl.Instance.PopupDestroy();
				GPSManager.Instance.Init();
			} else if (type == TYPE.CLOUD_SAVE_FAIL) {
				PopupControl.Instance.PopupDestroy();
				DataManager.Instance.InvokeSaveResult(0.1f);
			} else if (type == TYPE.WEB_DISCONECT) {
				GameSceneHelper.QuitApplication(0);
			} else if (type == TYPE.WEB_SAVE_FAIL) {
				PopupControl.Instance.PopupDestroy();
				DataManager.Instance.InvokeSaveResult(0.1f);
			} else {
				PopupControl.Instance.PopupDestroy();
			}
		}
	}

	public void CancelClick(GameObject obj) {
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		// For these three notices, cancel quits the app instead of closing the popup.
		if(type == TYPE.DUPLICATE_LOGIN || type == TYPE.NEED_UPDATE || type == TYPE.BLOCKED_ACCOUNT) {
			GameSceneHelper.QuitApplication(0);
		} else {
			// The backup load is stopped before the popup is closed.
			if (type == TYPE.WARING_DATA_LOSE) {
				SaveBackupListPopup.Instance.StopLoad ();
			}
			// When the current popup is BasePopup or Save_LoadPopup and PopupControl reports
			// isDouble, PopupDestroy2 closes it instead of PopupDestroy.
			if (GameManager.popup == Popup.BasePopup || GameManager.popup == Popup.Save_LoadPopup) {
				if (!PopupControl.Instance.isDouble) {
					PopupControl.Instance.PopupDestroy ();
				} else {
					PopupControl.Instance.PopupDestroy2 ();
				}
			} else {
				PopupControl.Instance.PopupDestroy ();
			}
		}
	}

	private void MsgClose() {
		OnClose();
	}
}
