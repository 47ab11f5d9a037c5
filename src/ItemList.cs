/*
 * Builds and refreshes a scrolling grid of item entries, one per row of
 * DataReader.Instance.ItemDataList, and pays out rewards tied to those items. OnEnable first
 * computes the per-round coin amounts with SetSecondCoin. It then hooks the offerwall button and
 * builds or refreshes the grid through SetObjectList, which gives each entry its ItemData by ID
 * 6000 plus its position. ObjectList is the shared record of spawned entries that OnDisable,
 * OnCFResult, OnChangeFreeGainLimitState and the message handlers walk to reach each ItemObject.
 * ApplyCFResult reads GetSecondCoin1, so SetSecondCoin must have run for the current round amount.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using SharpBag.Math;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using AnimationState = UnityEngine.AnimationState;

public class ItemList : MonoBehaviour
{
	/// <summary>
	/// Filled by Instance on first lookup and stays null until some ItemList exists in the scene.
	/// </summary>
	private static ItemList _Instance;

	public GameObject CreateObj;

	/// <summary>
	/// GetSecondCoin holds the raw round amount, and the numbered fields are that amount scaled by
	/// item multipliers; all of them are set only in SetSecondCoin.
	/// </summary>
	public BigDecimal GetSecondCoin = new BigDecimal();

	public BigDecimal GetSecondCoin1 = new BigDecimal();

	public BigDecimal GetSecondCoin2 = new BigDecimal();

	public BigDecimal GetSecondCoin3 = new BigDecimal();

	public List<GameObject> ObjectList = new List<GameObject>();

	private UIGrid ObjGrid;

	private UIScrollView ObjScrollView;

	public GameObject CSObj;

	public static ItemList Instance
	{
		get
		{
			if (ItemList._Instance == null)
			{
				ItemList._Instance = (ItemList)UnityEngine.Object.FindObjectOfType(typeof(ItemList));
			}
			return ItemList._Instance;
		}
	}

	private void Awake()
	{
		string userID = NetworkManager.FormID();
		RALRITECTapjoyHandler.Instance.AssignUserID(userID);
		RALRITECVungleHandler.Instance.AssignUserID(userID);
	}

	private void OnEnable()
	{
		this.SetSecondCoin();
		this.ObjScrollView = base.gameObject.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		this.ObjGrid = base.gameObject.transform.FindChild("ScrollView/Center").GetComponent<UIGrid>();
		// Assigning onClick replaces any earlier handler, so re-enabling the panel does not stack
		// click handlers.
		UIEventListener.Get(this.CSObj).onClick = new UIEventListener.VoidDelegate(this.CSClick);
		this.SetObjectList();
	}

	private void OnDisable()
	{
		for (int i = 0; i < this.ObjectList.Count; i++)
		{
			// Unity's bool conversion skips entries that have been destroyed.
			if (this.ObjectList[i])
			{
				ItemObject component = this.ObjectList[i].GetComponent<ItemObject>();
				if (component)
				{
					component.StopUpdateTime();
				}
			}
		}
	}

	/// <summary>
	/// Multipliers come from Value0 of item rows 2, 3 and 1, and coin 1 chains through coin 2. With
	/// a round amount of 100, a Value0 of 3 in row 2 and 2 in row 1, GetSecondCoin2 is 300 and
	/// GetSecondCoin1 is 600. ItemDataList needs at least four rows.
	/// </summary>
	public void SetSecondCoin()
	{
		this.GetSecondCoin = InGameScene.Instance.RoundGetMoney;
		decimal d = new decimal(DataReader.Instance.ItemDataList[2].Value0);
		this.GetSecondCoin2 = this.GetSecondCoin * d;
		d = new decimal(DataReader.Instance.ItemDataList[3].Value0);
		this.GetSecondCoin3 = this.GetSecondCoin * d;
		d = new decimal(DataReader.Instance.ItemDataList[1].Value0);
		this.GetSecondCoin1 = this.GetSecondCoin2 * d;
	}

	public void SetObjectList()
	{
		// The first build spawns one entry per data row, named 6000 plus its index. Later calls
		// reuse the existing entries and their count, and only re-apply data to them.
		if (this.ObjectList.Count == 0)
		{
			this.ObjListInit();
			for (int i = 0; i < DataReader.Instance.ItemDataList.Count; i++)
			{
				GameObject gameObject = NGUITools.AddChild(this.ObjGrid.gameObject, this.CreateObj);
				gameObject.SetActive(true);
				gameObject.name = (6000 + i).ToString();
				this.SetObject(gameObject, i);
				this.ObjectList.Add(gameObject);
			}
		}
		else
		{
			for (int j = 0; j < this.ObjectList.Count; j++)
			{
				this.SetObject(this.ObjectList[j], j);
			}
		}
		// With fewer than five entries, dragging is turned off on each one, so a short list does
		// not scroll.
		if (this.ObjectList.Count < 5)
		{
			for (int k = 0; k < this.ObjectList.Count; k++)
			{
				this.ObjectList[k].GetComponent<UIDragScrollView>().enabled = false;
			}
		}
		// Springs the panel back to its origin, then lays the grid out again after the entries
		// changed.
		if (this.ObjScrollView.GetComponent<SpringPanel>() != null)
		{
			this.ObjScrollView.GetComponent<SpringPanel>().enabled = true;
			this.ObjScrollView.GetComponent<SpringPanel>().target = new Vector3(0f, 0f, 0f);
		}
		this.ObjGrid.repositionNow = true;
		this.ObjGrid.Reposition();
	}

	public void SetObject(GameObject obj, int Index)
	{
		ItemData itemData = DataReader.Instance.GetItemData(6000 + Index);
		obj.GetComponent<ItemObject>().UISet(itemData);
	}

	public void ObjListInit()
	{
		for (int i = 0; i < this.ObjectList.Count; i++)
		{
			NGUITools.Destroy(this.ObjectList[i]);
		}
		this.ObjectList.Clear();
	}

	public void ApplyCFResult(int Type)
	{
		// Index into g_aACInfluence for accessory slot 6; a negative value means no multiplier
		// applies.
		sbyte value = GameManager.AccessaryEquipSlot(6, false);
		if (Type == 1)
		{
			// Random.Range on ints excludes the upper bound, hence the +1 so JEWEL_MAX itself can
			// be rolled; the scaled total is truncated by the int cast.
			int num = UnityEngine.Random.Range(ADREWARD.JEWEL_MIN, ADREWARD.JEWEL_MAX + 1);
			if (value >= 0)
			{
				num = (int)(num * GameManager.g_aACInfluence[(int)value].mValue);
			}
			UserData.GameData.UserJewel += num;
			FontManager.Instance.CreateFont(0, 5, num.ToString(), true);
		}
		// Types other than 1 to 3 pay nothing but still refresh the labels.
		if (Type == 2)
		{
			BigDecimal bigDecimal = this.GetSecondCoin1;
			if (value >= 0)
			{
				bigDecimal *= GameManager.g_aACInfluence[(int)value].mValue;
			}
			InGameScene.Instance.UserCoin += bigDecimal;
			FontManager.Instance.CreateFont(0, 3, bigDecimal.ToString(), true);
		}
		if (Type == 3)
		{
			int num2 = UnityEngine.Random.Range(ADREWARD.GIFTICON_MIN, ADREWARD.GIFTICON_MAX + 1);
			UserData.GameData.SpecialCoin += num2;
			FontManager.Instance.CreateFont(0, 13, num2.ToString(), true);
		}
		InGameScene.Instance.ReTextLabel();
	}

	public void CSClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		UnityEngine.Debug.Log("Show Offerwall ADs!!!");
		RALRITECIgawHandler.Instance.FirstTimeExperience("ShowOfferwallADs");
		// The offerwall opens only when neither the Vungle handler nor adsManagerSc reports that
		// it is running.
		if (!RALRITECVungleHandler.Instance.IsRunning && !adsManagerSc.Instance.IsRunning)
		{
			RALRITECTapjoyHandler.Instance.LaunchOfferWall();
		}
	}

	public void OnCFResult(int iProvideType)
	{
		// The provide type maps to an item ID by adding 99, so 1 becomes 100; that ID is passed to
		// every live entry.
		int iItemID = iProvideType + 99;
		for (int i = 0; i < this.ObjectList.Count; i++)
		{
			if (this.ObjectList[i])
			{
				ItemObject component = this.ObjectList[i].GetComponent<ItemObject>();
				if (component)
				{
					component.OnCFResult(iItemID);
				}
			}
		}
	}

	public void OnChangeFreeGainLimitState()
	{
		for (int i = 0; i < this.ObjectList.Count; i++)
		{
			if (this.ObjectList[i])
			{
				ItemObject component = this.ObjectList[i].GetComponent<ItemObject>();
				if (component)
				{
					component.ApplyFreeGainLimitState();
				}
			}
		}
	}

	/// <summary>
	/// Recomputes the amounts first, then forwards the same message to each entry;
	/// DontRequireReceiver lets entries without a handler ignore it.
	/// </summary>
	private void MsgChangeRoundGetMoney()
	{
		this.SetSecondCoin();
		for (int i = 0; i < this.ObjectList.Count; i++)
		{
			this.ObjectList[i].SendMessage("MsgChangeRoundGetMoney", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Re-applies ItemData to every existing entry and lays the grid out again.
	/// </summary>
	private void MsgChangeLanguage()
	{
		this.SetObjectList();
	}
}
