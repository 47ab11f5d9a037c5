/*
 * Drives the pet panel, which switches between the player's owned pets and a shop offering up to
 * three random unowned pets. eListType selects the mode. SetTypeUI stores it, toggles the matching
 * scroll views and panels, and rebuilds through SetObjectList and RenewalObject; several other
 * entry points end with the same rebuild. Shop contents live in UserData.GameData.PetShopID, which
 * RandomCheck fills and SetObjectList and DeleteListObject consume, while PetShopTime drives the
 * reset cooldown shown by the TimerLabel coroutine. Short-key changes edit aUserPetShortKey
 * entries, then refresh the owned entries and broadcast the change.
 */
using System;
using System.Runtime.CompilerServices;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using SharpBag.Math;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using AnimationState = UnityEngine.AnimationState;

public class PetList : MonoBehaviour
{
	/// <summary>
	/// Values double as the int mode passed to PetObject.UISet: OwnList is 0 and ShopList is 1.
	/// </summary>
	public enum Type
	{
		OwnList,
		ShopList
	}

	private static PetList _Instance;

	[SerializeField]
	private HeroClassDlg m_lpHeroClassView;

	public GameObject UserPetShop;

	[SerializeField]
	private ExtendSlotDlg m_lpExtendSlot;

	public GameObject UserPetShopList;

	public GameObject UserPetShopReset;

	public GameObject UserUpgradeBtn;

	public GameObject UserUpgradeLock;

	public GameObject UserPetShopBtn;

	public GameObject UserPetShopListBtn;

	public GameObject UserPetShopResetBtn;

	public GameObject UserPetShopResetBtn2;

	public UISprite FResetBG;

	public UILabel FResetTime;

	public GameObject ScrollAppearance;

	public GameObject ScrollEmploy;

	public GameObject CreateObjAppearance;

	public GameObject CreateObjEmploy;

	private PetList.Type eListType;

	private UIGrid ObjGridAppearance;

	private UIScrollView ObjScrollViewAppearance;

	private UIGrid ObjGridEmploy;

	private UIScrollView ObjScrollViewEmploy;

	public UILabel LevelLabel;

	public UILabel ClassNameLabel;

	public UILabel AttackLabel;

	public UILabel CriticalLabel;

	public UILabel HpLabel;

	public UILabel BuyMoneyLebel;

	public UILabel OpenLevelLabel;

	private List<GameObject> ObjectListAppearance = new List<GameObject>();

	private List<GameObject> ObjectListEmploy = new List<GameObject>();

	/// <summary>
	/// Scratch pool for RandomCheck, emptied at the end of each of its branches.
	/// </summary>
	public List<int> RandList = new List<int>();

	public static PetList Instance
	{
		get
		{
			if (PetList._Instance == null)
			{
				PetList._Instance = (PetList)UnityEngine.Object.FindObjectOfType(typeof(PetList));
			}
			return PetList._Instance;
		}
	}

	/// <summary>
	/// Exposes the owned-pet entries, while ShopObjList exposes the shop entries.
	/// </summary>
	public List<GameObject> ObjectList
	{
		get
		{
			return this.ObjectListAppearance;
		}
	}

	public List<GameObject> ShopObjList
	{
		get
		{
			return this.ObjectListEmploy;
		}
	}

	private void OnEnable()
	{
		this.ObjScrollViewAppearance = this.ScrollAppearance.GetComponent<UIScrollView>();
		this.ObjGridAppearance = this.ScrollAppearance.transform.FindChild("Center").GetComponent<UIGrid>();
		this.ObjScrollViewEmploy = this.ScrollEmploy.GetComponent<UIScrollView>();
		this.ObjGridEmploy = this.ScrollEmploy.transform.FindChild("Center").GetComponent<UIGrid>();
		this.eListType = PetList.Type.OwnList;
		this.ScrollAppearance.SetActive(true);
		// Gacha data is initialised on open if its pet list is empty.
		if (Gacha.Instance.Petlist.Count == 0)
		{
			Gacha.Instance.Init();
		}
		// First-time shop roll happens when some pets are still unbought, the shop is empty and
		// FirstList is unset. Setting FirstList before RandomClick keeps the roll from repeating
		// on later opens.
		if (PetList.HavePetCount() != UserData.GameData.UserPetInfo.Count && UserData.GameData.PetShopID.Count == 0 && !UserData.GameData.FirstList)
		{
			UserData.GameData.FirstList = true;
			Gacha.Instance.RandomClick();
		}
		// The panel always opens in OwnList mode; SetTypeUI rebuilds the list, and RenewalObject
		// then returns early for this mode.
		this.SetTypeUI(this.eListType);
		this.RenewalObject();
		// A positive PetShopTime means the reset cooldown is running, so the countdown coroutine
		// starts; otherwise the button shows as ready.
		if (UserData.GameData.PetShopTime > 0)
		{
			this.SetResetBtn(false);
			base.StartCoroutine("TimerLabel");
		}
		else
		{
			this.SetResetBtn(true);
		}
		// Assigning onClick replaces earlier handlers, so repeated enables do not stack them.
		UIEventListener.Get(this.UserPetShopBtn).onClick = new UIEventListener.VoidDelegate(this.UserPetShopClick);
		UIEventListener.Get(this.UserPetShopListBtn).onClick = new UIEventListener.VoidDelegate(this.UserPetShopListClick);
		UIEventListener.Get(this.UserPetShopResetBtn).onClick = new UIEventListener.VoidDelegate(this.UserPetShopResetBuy);
		UIEventListener.Get(this.UserPetShopResetBtn2).onClick = new UIEventListener.VoidDelegate(this.UserPetShopResetClick);
	}

	public static int HavePetCount()
	{
		int num = 0;
		for (int i = 0; i < UserData.GameData.UserPetInfo.Count; i++)
		{
			if (UserData.GameData.UserPetInfo[i].PetBuy)
			{
				num++;
			}
		}
		return num;
	}

	public static int HavePetMaxLevelCount()
	{
		int num = 0;
		for (int i = 0; i < UserData.GameData.UserPetInfo.Count; i++)
		{
			if (UserData.GameData.UserPetInfo[i].PetMax)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// While the scene reports reset charging, shows PETRESETTIME minus PetShopTime once a second;
	/// when charging ends it restores the ready state.
	/// </summary>
	private IEnumerator TimerLabel()
	{

		while (GameUIScene.Instance.isResetCharging)
		{
			this.FResetTime.text = this.SetCoolTime(GameManager.PETRESETTIME - UserData.GameData.PetShopTime);
			yield return new WaitForSeconds(1f);
		}
		this.SetResetBtn(true);
		yield break;
	}

	public void SetResetBtn(bool isCheck)
	{
		if (isCheck)
		{
			// The ready state sets the Common_01 sprite and localized text 196. The cooling state
			// only swaps the sprite and leaves the text to TimerLabel.
			this.FResetBG.spriteName = "Common_01";
			this.FResetTime.text = LocaleManager.Instance.Text(196);
		}
		else
		{
			this.FResetBG.spriteName = "Common_02";
		}
	}

	public string SetCoolTime(int TimeValue)
	{
		// Formats seconds as HH:MM:SS from TimeSpan parts, so 3725 gives 01:02:05; Hours leaves
		// out whole days, so 90000 seconds shows 01:00:00.
		TimeSpan timeSpan = TimeSpan.FromSeconds((double)TimeValue);
		return string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
	}

	public void SetObjectList(PetList.Type eType)
	{
		if (eType == PetList.Type.OwnList)
		{
			// Owned mode walks PetDataList by index and uses the same index into UserPetInfo, so
			// that list must be at least as long. Only usable, bought pets get an entry.
			this.ObjListInit();
			int i = 0;
			while (i < DataReader.Instance.PetDataList.Count)
			{
				PetData petData = DataReader.Instance.GetPetData(i, 1);
				if (petData.bUse)
				{
					if (UserData.GameData.UserPetInfo[i].PetBuy)
					{
						GameObject gameObject = NGUITools.AddChild(this.ObjGridAppearance.gameObject, this.CreateObjAppearance);
						gameObject.SetActive(true);
						gameObject.name = "Have_" + petData.ID.ToString();
						this.SetObject(gameObject, i);
						this.ObjectListAppearance.Add(gameObject);
					}
				}
				i++;
			}
			// Under four owned entries, dragging is disabled.
			if (this.ObjectListAppearance.Count < 4)
			{
				for (int j = 0; j < this.ObjectListAppearance.Count; j++)
				{
					this.ObjectListAppearance[j].GetComponent<UIDragScrollView>().enabled = false;
				}
			}
			if (this.ObjScrollViewAppearance.GetComponent<SpringPanel>() != null)
			{
				this.ObjScrollViewAppearance.GetComponent<SpringPanel>().enabled = true;
				this.ObjScrollViewAppearance.GetComponent<SpringPanel>().target = new Vector3(0f, 0f, 0f);
			}
			this.ObjGridAppearance.repositionNow = true;
			this.ObjGridAppearance.Reposition();
		}
		else
		{
			// Shop mode spawns an entry for each usable pet index in PetShopID, in stored order.
			this.ShopObjListInit();
			for (int k = 0; k < UserData.GameData.PetShopID.Count; k++)
			{
				PetData petData2 = DataReader.Instance.GetPetData(UserData.GameData.PetShopID[k], 1);
				if (petData2.bUse)
				{
					GameObject gameObject2 = NGUITools.AddChild(this.ObjGridEmploy.gameObject, this.CreateObjEmploy);
					gameObject2.SetActive(true);
					gameObject2.name = "Shop_" + petData2.ID.ToString();
					this.SetObject(gameObject2, UserData.GameData.PetShopID[k]);
					this.ObjectListEmploy.Add(gameObject2);
				}
			}
			if (this.ObjectListEmploy.Count >= 0)
			{
				for (int l = 0; l < this.ObjectListEmploy.Count; l++)
				{
					this.ObjectListEmploy[l].GetComponent<UIDragScrollView>().enabled = false;
				}
			}
			if (this.ObjScrollViewEmploy.GetComponent<SpringPanel>() != null)
			{
				this.ObjScrollViewEmploy.GetComponent<SpringPanel>().enabled = true;
				this.ObjScrollViewEmploy.GetComponent<SpringPanel>().target = new Vector3(0f, 0f, 0f);
			}
			this.ObjGridEmploy.repositionNow = true;
			this.ObjGridEmploy.Reposition();
		}
		// After either rebuild, the pet change is broadcast to the scene if GameUIScene exists.
		if (GameUIScene.Instance)
		{
			GameUIScene.Instance.BroadcastMessage("MsgChangeEquip", SHORTKEY.PET, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void DeleteListObject(int Index)
	{
		// List<int>.Remove drops the first matching pet index, not the element at that position;
		// the current mode is then rebuilt.
		UserData.GameData.PetShopID.Remove(Index);
		this.SetObjectList(this.eListType);
	}

	public void SetObject(GameObject obj, int Index)
	{
		// In shop mode the entry previews the next level, capped at the pet's maximum: level 3
		// with a maximum of 10 shows level 4 data, and level 10 stays at 10.
		int num = UserData.GameData.UserPetInfo[Index].PetLevel;
		int petKind = DataReader.Instance.FindPetType(Index);
		if (this.eListType == PetList.Type.ShopList && num < DataReader.Instance.PetMaxLevel(petKind))
		{
			num++;
		}
		PetData petData = DataReader.Instance.GetPetData(Index, num);
		obj.GetComponent<PetObject>().UISet(petData, (int)this.eListType);
	}

	public void SetTypeUI(PetList.Type eType)
	{
		// The mode is stored first, since SetObject and RenewalObject read eListType during the
		// rebuild.
		this.eListType = eType;
		if (eType == PetList.Type.OwnList)
		{
			this.ScrollAppearance.SetActive(true);
			this.ScrollEmploy.SetActive(false);
			this.m_lpHeroClassView.gameObject.SetActive(true);
			this.UserPetShop.SetActive(true);
			this.m_lpExtendSlot.gameObject.SetActive(true);
			this.UserPetShopList.SetActive(false);
			this.UserPetShopReset.SetActive(false);
			for (int i = 0; i < this.ObjectListEmploy.Count; i++)
			{
				this.ObjectListEmploy[i].SetActive(false);
			}
			for (int j = 0; j < this.ObjectListAppearance.Count; j++)
			{
				this.ObjectListAppearance[j].SetActive(true);
			}
		}
		else
		{
			this.ScrollAppearance.SetActive(false);
			this.ScrollEmploy.SetActive(true);
			this.m_lpHeroClassView.gameObject.SetActive(false);
			this.UserPetShop.SetActive(false);
			this.m_lpExtendSlot.gameObject.SetActive(false);
			this.UserPetShopList.SetActive(true);
			this.UserPetShopReset.SetActive(true);
			for (int k = 0; k < this.ObjectListAppearance.Count; k++)
			{
				this.ObjectListAppearance[k].SetActive(false);
			}
			for (int l = 0; l < this.ObjectListEmploy.Count; l++)
			{
				this.ObjectListEmploy[l].SetActive(true);
			}
		}
		this.SetObjectList(this.eListType);
		this.RenewalObject();
	}

	public void RenewalObject()
	{
		if (this.eListType == PetList.Type.OwnList)
		{
			return;
		}
		// ObjectIndex and ObjectLevel are one-based here, so each is reduced by one to index
		// PetDataList and its pData; the buy button is enabled when jewels cover BuyPrice.
		for (int i = 0; i < this.ObjectListEmploy.Count; i++)
		{
			int num = this.ObjectListEmploy[i].GetComponent<PetObject>().ObjectIndex - 1;
			int num2 = this.ObjectListEmploy[i].GetComponent<PetObject>().ObjectLevel - 1;
			if (UserData.GameData.UserJewel >= DataReader.Instance.PetDataList[num].pData[num2].BuyPrice)
			{
				this.ObjectListEmploy[i].GetComponent<PetObject>().SetBtnAble(true);
			}
			else
			{
				this.ObjectListEmploy[i].GetComponent<PetObject>().SetBtnAble(false);
			}
		}
	}

	public void ObjListInit()
	{
		for (int i = 0; i < this.ObjectListAppearance.Count; i++)
		{
			NGUITools.Destroy(this.ObjectListAppearance[i]);
		}
		this.ObjectListAppearance.Clear();
	}

	public void ShopObjListInit()
	{
		for (int i = 0; i < this.ObjectListEmploy.Count; i++)
		{
			NGUITools.Destroy(this.ObjectListEmploy[i]);
		}
		this.ObjectListEmploy.Clear();
	}

	public void RandomCheck()
	{
		// Rebuilds PetShopID from scratch. It collects each usable, unbought pet index, then keeps
		// all of them if there are three or fewer, or picks three distinct ones otherwise.
		int[] array = new int[3];
		UserData.GameData.PetShopID.Clear();
		for (int m = 0; m < UserData.GameData.UserPetInfo.Count; m++)
		{
			PetData petData = DataReader.Instance.GetPetData(m, 1);
			if (petData.bUse)
			{
				if (!UserData.GameData.UserPetInfo[m].PetBuy)
				{
					this.RandList.Add(m);
				}
			}
		}
		if (this.RandList.Count != 0)
		{
			if (this.RandList.Count > 3)
			{
				int index = 0;
				// Removing each pick from RandList prevents duplicates, so with five candidates
				// the draws range over 5, then 4, then 3 items.
				for (int i = 0; i < 3; i++)
				{
					index = UnityEngine.Random.Range(0, this.RandList.Count);
					array[i] = this.RandList[index];
					this.RandList.RemoveAt(index);
				}
				this.RandList.Clear();
				for (int j = 0; j < 3; j++)
				{
					UserData.GameData.PetShopID.Add(array[j]);
				}
			}
			else
			{
				for (int k = 0; k < this.RandList.Count; k++)
				{
					UserData.GameData.PetShopID.Add(this.RandList[k]);
				}
				this.RandList.Clear();
			}
		}
		else
		{
			UserData.GameData.PetShopID.Clear();
			this.RandList.Clear();
		}
	}

	public void UserPetShopClick(GameObject obj)
	{
		this.SetTypeUI(PetList.Type.ShopList);
	}

	public void UserPetShopListClick(GameObject obj)
	{
		this.SetTypeUI(PetList.Type.OwnList);
	}

	/// <summary>
	/// A paid reset goes through a confirmation popup of type PET_RESET.
	/// </summary>
	public void UserPetShopResetBuy(GameObject obj)
	{
		PopupControl.Instance.BasePopup();
		BasePopup.Instance.SetInfo(BasePopup.TYPE.PET_RESET);
	}

	public void UserPetShopResetClick(GameObject obj)
	{
		// A free reset is refused while the cooldown runs.
		if (UserData.GameData.PetShopTime > 0)
		{
			return;
		}
		GameUIScene.Instance.StartShopCharging();
		// Stopping by name first ends any running TimerLabel, so only one countdown ticks.
		base.StopCoroutine("TimerLabel");
		base.StartCoroutine("TimerLabel");
		this.SetResetBtn(false);
		this.Reset(true);
	}

	public void Reset(bool isFree)
	{
		// A paid reset needs PETRESETVALUE jewels. With too few jewels it shows PRICE_FAIL and
		// changes nothing; otherwise it deducts the jewels and refreshes the labels before
		// rerolling.
		if (!isFree)
		{
			if (UserData.GameData.UserJewel < GameManager.PETRESETVALUE)
			{
				PopupControl.Instance.ResultPopup();
				ResultPopup.Instance.SetInfo(ResultPopup.TYPE.PRICE_FAIL);
				return;
			}
			PopupControl.Instance.PopupDestroy();
			UserData.GameData.UserJewel -= GameManager.PETRESETVALUE;
			InGameScene.Instance.ReTextLabel();
			FontManager.Instance.CreateFont(1, 5, GameManager.PETRESETVALUE.ToString(), true);
		}
		Gacha.Instance.RandomClick();
		this.SetObjectList(this.eListType);
		this.RenewalObject();
	}

	/// <summary>
	/// Refreshes the equip state on owned entries only; shop entries are not touched.
	/// </summary>
	public void ApplyEquip()
	{
		for (int i = 0; i < this.ObjectListAppearance.Count; i++)
		{
			this.ObjectListAppearance[i].GetComponent<PetObject>().ApplyEquip(false);
		}
	}

	public void OnAssignShortKeyClick(int iCode, int iSettingPet)
	{
		// iCode packs the short-key number in its last three digits and the slot above them, so
		// 2005 is key 5, slot 2.
		int num = iCode % 1000;
		int num2 = iCode / 1000;
		for (int i = 0; i < UserData.GameData.aUserPetShortKey.Count; i++)
		{
			UserData.EquipShortKey current = UserData.GameData.aUserPetShortKey[i];
			if (current.iKey == num)
			{
				// If the pet is not on this key, it is assigned. If it is, its place is cleared
				// and it moves only when the requested slot differs, so choosing its current slot
				// unassigns it.
				int num3 = current.aEquipID.IndexOf(iSettingPet);
				if (num3 < 0)
				{
					this.AssignPetShortKey(iSettingPet, num2, ref current);
				}
				else
				{
					current.aEquipID[num3] = 0;
					// Positions below iNumPetEquipSlotBase count as slot 0, and later positions
					// map to position minus base plus one; with a base of 3, position 4 is slot 2.
					int num4 = (num3 < GameManager.iNumPetEquipSlotBase) ? 0 : (num3 - GameManager.iNumPetEquipSlotBase + 1);
					if (num4 != num2)
					{
						this.AssignPetShortKey(iSettingPet, num2, ref current);
					}
				}
				break;
			}
		}
		this.OnShortKeyApply();
		if (GameUIScene.Instance)
		{
			GameUIScene.Instance.BroadcastMessage("MsgChangeShortKey", SHORTKEY.PET, SendMessageOptions.DontRequireReceiver);
		}
	}

	private bool AssignPetShortKey(int iSettingPet, int iSlot, ref UserData.EquipShortKey pShortKey)
	{
		// A positive slot writes a fixed position past the base positions, overwriting whatever is
		// there. Slot 0 takes the first empty base position and returns false when none is free.
		if (iSlot > 0)
		{
			pShortKey.aEquipID[GameManager.iNumPetEquipSlotBase + iSlot - 1] = iSettingPet;
			return true;
		}
		for (int i = 0; i < GameManager.iNumPetEquipSlotBase; i++)
		{
			if (pShortKey.aEquipID[i] == 0)
			{
				pShortKey.aEquipID[i] = iSettingPet;
				return true;
			}
		}
		return false;
	}

	private void OnShortKeyApply()
	{
		for (int i = 0; i < this.ObjectListAppearance.Count; i++)
		{
			this.ObjectListAppearance[i].GetComponent<PetObject>().ApplyShortKeyState();
		}
	}

	private void MsgShortKeyApply()
	{
		for (int i = 0; i < this.ObjectListAppearance.Count; i++)
		{
			this.ObjectListAppearance[i].GetComponent<PetObject>().ApplyShortKeyState();
		}
	}

	private void MsgChangeLanguage()
	{
		// The ready text is restored only when no cooldown runs, since TimerLabel updates the
		// label otherwise.
		if (UserData.GameData.PetShopTime <= 0)
		{
			this.SetResetBtn(true);
		}
		this.SetObjectList(this.eListType);
		this.RenewalObject();
	}
}
