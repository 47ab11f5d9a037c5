/*
 * Shows and performs the upgrade of one costume part. SetInfo loads the part's upgrade record and
 * the matching DataReader rows, then fills a before/after comparison, the stat gain text, the
 * owned-versus-needed stone count and both price buttons. A part has a class of up to three stars
 * and a level. Levels 0 to 9 are raised with jewels plus the part's stone type, and at level 10 a
 * class-up paid in SpecialCoin resets the level to 0. Both click handlers change the record, then
 * call SetInfo again and read the upgrade_data and costume_data it left behind, so SetInfo must
 * run before either button works.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Prime31;

public class CostumeUpgradePopup : MonoBehaviour {

	private static CostumeUpgradePopup _Instance;
	/// <summary>
	/// Finds the popup in the scene on first access and caches it; OnClose clears the cache so a
	/// later popup is looked up again.
	/// </summary>
	public static CostumeUpgradePopup Instance
		{ get 
		{
			if(_Instance == null)
			    _Instance = FindObjectOfType(typeof(CostumeUpgradePopup)) as CostumeUpgradePopup;
			return _Instance;
		}
	}
	
	//Before

	[SerializeField]
	private GameObject ExitBtn = null;
	
	[SerializeField]
	private UISprite BeforImage = null;
	
	[SerializeField]
	private GameObject[] BeforStar = new GameObject[3];
	
	[SerializeField]
	private UILabel BeforLevel = null;
	
	[SerializeField]
	private UISprite AfterImage = null;
	
	[SerializeField]
	private GameObject[] AfterStar = new GameObject[3];
	
	[SerializeField]
	private UILabel AfterLevel = null;
	
	[SerializeField]
	private UILabel UpgradeLabel = null;
	
	[SerializeField]
	private UISprite StoneImage = null;
	
	[SerializeField]
	private UILabel StoneCount = null;
	
	[SerializeField]
	private GameObject LvUpBtn = null;
	
	[SerializeField]
	private Transform LvUpIcon = null;
	
	[SerializeField]
	private UILabel LvUpPrice = null;

	[SerializeField]
	private UISprite LvUpLock = null;
	
	[SerializeField]
	private GameObject ClassUpBtn = null;
	
	[SerializeField]
	private Transform ClassUpIcon = null;
	
	[SerializeField]
	private UILabel ClassUpPrice = null;

	[SerializeField]
	private UISprite ClassUpLock = null;

	[SerializeField]
	private GameObject EffectObj = null;

	/// <summary>
	/// Upgrade record of the shown part, read by ID in SetInfo and changed and written back by the
	/// click handlers.
	/// </summary>
	UserData.CostumeUpgradeList cu;
	/// <summary>
	/// Table row for the next level (Class, Level+1); at level 10 this is row 11, the row that also
	/// supplies the class-up price.
	/// </summary>
	UpgradeData upgrade_data;
	CostumePartData costume_data;
	/// <summary>
	/// Position of this part's row in CostumeList, used to refresh that row after an upgrade.
	/// </summary>
	int _index;

	private HERO m_eHero = HERO.NONE;
	public HERO eHero { get { return m_eHero; } }

	#region public method
	void Start()
	{

		UIEventListener.Get(this.ExitBtn).onClick = ExitBtnClick;

	}
	void OnClose()
	{
		// Clears the cache only if it still points here, so closing an old popup does not drop a
		// newer one.
		if(_Instance == this)
		{
			_Instance = null;
		}
	}	
	void MsgClose()
	{
		this.OnClose();
	}	
	public void SetInfo(int ID, int index, HERO eTargetHero)
	{
		_index = index;
		this.m_eHero = eTargetHero;
		cu = GameManager.lpCurrentHero.aCostumeUpgrade[ID];

		UpgradeData prevData = null;

		// Level 0 has no previous row, so that lookup is skipped.
		if(cu.Level != 0)
		{
			prevData = DataReader.Instance.UpgradeDataDic[cu.Class, cu.Level];
		}

		upgrade_data = DataReader.Instance.UpgradeDataDic[cu.Class, cu.Level + 1];
		costume_data = DataReader.Instance.CostumeDataDic[ID];

		float fPriceDiscount = GameManager.CostumeDiscountRate(costume_data.ID, this.eHero);
		// The discount is a multiplier and the cast truncates, e.g. 25 stones at 0.5 gives 12.5,
		// then 12. The click handlers repeat this formula, so they charge what is shown here.
		int iNeedCost = (int)((float)upgrade_data.UpgradeStoneCount * fPriceDiscount);
		int iNeedJewel = (int)((float)upgrade_data.BuyPrice * fPriceDiscount);

		BeforImage.spriteName = costume_data.UI_Image;
		UISetStar(BeforStar, cu.Class);
		BeforLevel.text = "+" + cu.Level;
		
		AfterImage.spriteName = costume_data.UI_Image;
		// Below level 10 the after side shows the same class one level higher; at 10 it previews a
		// class-up, with one more star and level +0.
		if(cu.Level < 10)
			UISetStar(AfterStar, cu.Class);
		else
			UISetStar(AfterStar, cu.Class+1);
		if(cu.Level < 10)
			AfterLevel.text = "+" + (cu.Level+1);
		else
			AfterLevel.text = "+" + 0;
		
		// The stat gain doubles when the part's Attribute equals its Type, e.g. Value00 10 and
		// A_Stat 5 show 20 instead of 15.
		int Attribute = 1;
		if(costume_data.Attribute == costume_data.Type)
			Attribute = 2;
		
		// Type picks the stone and the stat together: 1 uses UserAtkStone and A_Stat, 2
		// UserDefStone and D_Stat, 3 UserHpStone and H_Stat.
		if(costume_data.Type == 1)
		{
			StoneImage.spriteName = "upgrade_stone_01";
			if(cu.Level < 10)
				UpgradeLabel.text = string.Format (LocaleManager.Instance.Text(44), (costume_data.Value00 + upgrade_data.A_Stat*Attribute).ToString());
			else
				UpgradeLabel.text = LocaleManager.Instance.Text(60);
			
			// When the player has too few stones, the owned count is wrapped in an NGUI color tag
			// to flag the shortfall.
			if(UserData.GameData.UserAtkStone < iNeedCost)
			{
				StoneCount.text = "[BC2424]" + UserData.GameData.UserAtkStone + "[-]" + "/" + iNeedCost;
			}
			else
			{
				StoneCount.text = UserData.GameData.UserAtkStone + "/" + iNeedCost;
			}
		}
		else if(costume_data.Type == 2)
		{
			StoneImage.spriteName = "upgrade_stone_02";
			if(cu.Level+1 < 11)
				UpgradeLabel.text = string.Format (LocaleManager.Instance.Text(46), (costume_data.Value00 + upgrade_data.D_Stat*Attribute).ToString());
			else
				UpgradeLabel.text = LocaleManager.Instance.Text(60);
			
			if(UserData.GameData.UserDefStone < iNeedCost)
			{
				StoneCount.text = "[BC2424]" + UserData.GameData.UserDefStone + "[-]" + "/" + iNeedCost;
			}
			else
			{
				StoneCount.text = UserData.GameData.UserDefStone + "/" + iNeedCost;
			}
		}
		else if(costume_data.Type == 3)
		{
			StoneImage.spriteName = "upgrade_stone_03";
			if(cu.Level < 10)
				UpgradeLabel.text = string.Format (LocaleManager.Instance.Text(45), (costume_data.Value00 + upgrade_data.H_Stat*Attribute).ToString());
			else
				UpgradeLabel.text = LocaleManager.Instance.Text(60);
			
			if(UserData.GameData.UserHpStone < iNeedCost)
			{
				StoneCount.text = "[BC2424]" + UserData.GameData.UserHpStone + "[-]" + "/" + iNeedCost;
			}
			else
			{
				StoneCount.text = UserData.GameData.UserHpStone + "/" + iNeedCost;
			}
		}
		
		// At class 3, level 10 the part is at its maximum, and this overrides whatever stat text
		// was set above.
		if(cu.Class == 3 && cu.Level == 10)
		{
			UpgradeLabel.text = "Max";
		}
		
		// At level 10 there is nothing to level, so the price reads 0.
		if(cu.Level < 10)
			LvUpPrice.text = GameManager.ChangeMoney(iNeedJewel.ToString ());
		else
			LvUpPrice.text = "0";
		
		// Must follow setting the text, because the icon position depends on the text length.
		SetIcon(LvUpIcon, LvUpPrice);
		
		// The class-up price always comes from row 11 of the current class.
		if(cu.Class == 3 && cu.Level == 10)
			ClassUpPrice.text = "0";
		else
			ClassUpPrice.text = GameManager.ChangeMoney(DataReader.Instance.UpgradeDataDic[cu.Class, 11].BuyPrice.ToString());

		SetIcon(ClassUpIcon, ClassUpPrice);

		// Exactly one of three states applies. At the maximum both buttons are locked, below level
		// 10 only level-up works, and at level 10 below class 3 only class-up works. Handlers are
		// set to null, not only covered by the lock sprite, so locked buttons do nothing.
		if(cu.Class == 3 && cu.Level == 10)
		{
			UIEventListener.Get(LvUpBtn).onClick = null;
			UIEventListener.Get(ClassUpBtn).onClick = null;
			LvUpLock.gameObject.SetActive(true);
			ClassUpLock.gameObject.SetActive(true);
		}
		else if(cu.Level < 10)
		{
			UIEventListener.Get(LvUpBtn).onClick = LvUpBtnClick;
			UIEventListener.Get(ClassUpBtn).onClick = null;
			LvUpLock.gameObject.SetActive(false);
			ClassUpLock.gameObject.SetActive(true);
		}
		else
		{
			UIEventListener.Get(LvUpBtn).onClick = null;
			UIEventListener.Get(ClassUpBtn).onClick = ClassUpBtnClick;
			LvUpLock.gameObject.SetActive(true);
			ClassUpLock.gameObject.SetActive(false);
		}
	}
	#endregion
	#region private method
	/// <summary>
	/// Class 0 hides every star. Otherwise all stars show, the first Class of them with
	/// star_icon_01 and the rest with star_icon_02, e.g. class 2 on three stars gives 01, 01, 02.
	/// </summary>
	void UISetStar(GameObject[] star, int Class)
	{
		if(Class == 0)
		{
			for(int i = 0; i < star.Length; i++)
			{
				star[i].SetActive(false);
			}
		}
		else
		{
			for(int i = 0; i < star.Length; i++)
			{
				star[i].SetActive(true);
				if(i < Class)
					star[i].GetComponent<UISprite>().spriteName = "star_icon_01";
				else		
					star[i].GetComponent<UISprite>().spriteName = "star_icon_02";
			}
		}
	}
	/// <summary>
	/// Moves the icon further left the longer the text is, with integer division on the font size,
	/// e.g. fontSize 20 and four characters give x = -(10*4)+5 = -35.
	/// </summary>
	void SetIcon(Transform icon, UILabel font)
	{
		icon.localPosition = new Vector3(-(font.fontSize/2 * font.text.Length)+5, 13f, 0f);
	}
	private void ExitBtnClick(GameObject obj)
	{
		PopupControl.Instance.PopupDestroy();
	}
	/// <summary>
	/// Jewels are checked first, then the stone type. A stone shortfall returns before anything is
	/// deducted, so a failed attempt costs nothing. A Type outside 1 to 3 charges jewels only.
	/// </summary>
	private void LvUpBtnClick(GameObject obj)
	{
		float fPriceDiscount = GameManager.CostumeDiscountRate(costume_data.ID, this.eHero);

		int iNeedCost = (int)((float)upgrade_data.UpgradeStoneCount * fPriceDiscount);
		int iNeedJewel = (int)((float)upgrade_data.BuyPrice * fPriceDiscount);

		if(UserData.GameData.UserJewel >= iNeedJewel)
		{
			if(costume_data.Type == 1)
			{
				if(UserData.GameData.UserAtkStone < iNeedCost)
				{
					PopupControl.Instance.Result2Popup();
					ResultPopup.Instance.SetInfo (ResultPopup.TYPE.STONE_FAIL);

					return;
				}

				// Stones are spent before jewels, but only after both checks have passed.
				UserData.GameData.UserAtkStone -= iNeedCost;
				CharInfoSc.Instance.SetStone();
			}
			if(costume_data.Type == 2)
			{
				if(UserData.GameData.UserDefStone < iNeedCost)
				{
					PopupControl.Instance.Result2Popup();
					ResultPopup.Instance.SetInfo (ResultPopup.TYPE.STONE_FAIL);
					
					return;
				}

				UserData.GameData.UserDefStone -= iNeedCost;
				CharInfoSc.Instance.SetStone();
			}
			if(costume_data.Type == 3)
			{
				if(UserData.GameData.UserHpStone < iNeedCost)
				{
					PopupControl.Instance.Result2Popup();
					ResultPopup.Instance.SetInfo (ResultPopup.TYPE.STONE_FAIL);
					
					return;
				}

				UserData.GameData.UserHpStone -= iNeedCost;
				CharInfoSc.Instance.SetStone();
			}

			UserData.GameData.UserJewel -= iNeedJewel;

			InGameScene.Instance.ReTextLabel();

			//캐릭터의 코스츔리스트에 레벨올리기
			cu.Level += 1;
			// Writes the raised record back under its ID, then SetInfo rebuilds the whole popup
			// for the new level, including the switch to class-up mode when the level reaches 10.
			UserData.GameData.CostumeUpgrade[cu.ID] = cu;
			SetInfo(cu.ID, _index, this.eHero);

			// Only the HEAD, BODY and PANT tabs get a list row refresh; aObjectList is indexed by
			// the tab's enum value and then by _index.
			switch(CostumeList.Instance.TapState)
			{
			case CostumeList.CostumeMenu.HEAD:
			case CostumeList.CostumeMenu.BODY:
			case CostumeList.CostumeMenu.PANT:
				CostumeList.Instance.aObjectList[(int)CostumeList.Instance.TapState][_index].GetComponent<CostumePartObject>().UISet(costume_data, _index);
				CostumeList.Instance.aObjectList[(int)CostumeList.Instance.TapState][_index].GetComponent<CostumePartObject>().UISetCharInfo(true);
				break;
			}

			// Hiding, stopping and restarting resets the one-second effect, so a quick second
			// upgrade is not cut short when the earlier coroutine switches it off. The string form
			// of StartCoroutine lets StopCoroutine find it by name.
			EffectObj.SetActive(false);
			StopCoroutine("EffectActive");
			StartCoroutine("EffectActive");
		}
		else
		{
			PopupControl.Instance.Result2Popup();
			ResultPopup.Instance.SetInfo (ResultPopup.TYPE.UPGRADE_JEWEL_FAIL);
		}
	}
	/// <summary>
	/// Paid in SpecialCoin, not jewels, at the discounted BuyPrice of upgrade_data, which at level
	/// 10 is row 11; no stones are taken.
	/// </summary>
	private void ClassUpBtnClick(GameObject obj)
	{
		float fPriceDiscount = GameManager.CostumeDiscountRate(costume_data.ID, this.eHero);

		int iNeedCost = (int)((float)upgrade_data.UpgradeStoneCount * fPriceDiscount);
		int iNeedJewel = (int)((float)upgrade_data.BuyPrice * fPriceDiscount);

		if(UserData.GameData.SpecialCoin >= iNeedJewel)
		{
			UserData.GameData.SpecialCoin -= iNeedJewel;
			InGameScene.Instance.ReTextLabel();

			// The level resets to 0 with one more class, and SetInfo then shows the new class with
			// level-up enabled again.
			cu.Level = 0;
			cu.Class += 1;
			UserData.GameData.CostumeUpgrade[cu.ID] = cu;
			SetInfo(cu.ID, _index, this.eHero);
			
			switch(CostumeList.Instance.TapState)
			{
			case CostumeList.CostumeMenu.HEAD:
			case CostumeList.CostumeMenu.BODY:
			case CostumeList.CostumeMenu.PANT:
				CostumeList.Instance.aObjectList[(int)CostumeList.Instance.TapState][_index].GetComponent<CostumePartObject>().UISet(costume_data, _index);
				break;
			}

			EffectObj.SetActive(false);
			StopCoroutine("EffectActive");
			StartCoroutine("EffectActive");
		}
		else
		{
			PopupControl.Instance.Result2Popup();
			ResultPopup.Instance.SetInfo (ResultPopup.TYPE.UPGRADE_SPECIAL_FAIL);
		}
	}
	#endregion
	#region Coroutine method
	/// <summary>
	/// Shows the effect for one second, then hides it.
	/// </summary>
	IEnumerator EffectActive()
	{
		EffectObj.SetActive(true);
		
		yield return new WaitForSeconds(1f);
		
		EffectObj.SetActive(false);
	}
	#endregion
}
