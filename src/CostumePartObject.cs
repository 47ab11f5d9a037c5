/*
 * Drives one costume part entry in the costume list. ApplyData fills its labels, icons, stars and
 * buttons from its CostumePartData, and CostumeClick routes a tap by the entry's state. Buying,
 * equipping and unequipping all end in BuyCostumeResult. It changes the current hero's costume
 * data through GameManager, moves the entry to its next state, refreshes the UI and character
 * info, and reapplies the shortcut key. Every step reads the shared CostumeList singleton's
 * selected tab and preview hero.
 */
using UnityEngine;

public class CostumePartObject : CostumeObject
{
	[SerializeField] private UILabel   CostumeDesc;
	public UISprite icon;


	/// <summary>
	/// Index 0 shows the normal broadcast mark and index 1 the season broadcast mark; either slot
	/// may be left null.
	/// </summary>
	public UISprite[] TvIcon = new UISprite[2];

	public GameObject[]	Star = new GameObject[3];

	/// <summary>
	/// Gives the base data as CostumePartData, or null when its runtime type cannot take a
	/// CostumePartData.
	/// </summary>
	public CostumePartData lpPartData { get { return m_lpData.GetType().IsAssignableFrom(typeof(CostumePartData)) ? (CostumePartData)m_lpData : null; } }

	public void UISet(CostumePartData Data, int index)
	{
		base.UISet( Data, index );
	}

	public override void ApplyData()
	{
		CostumeName.text  = LocaleManager.Instance.Text( lpPartData.iName );
		
		// HP and MP parts show the raw values with no upgrade added. Category decides what the
		// localized text takes: category 1 takes no value, category 3 takes Value00 and Value01,
		// and every other category takes Value00 alone.
		if( ObjectType == (int)ABILITYTYPE.HP || ObjectType == (int)ABILITYTYPE.MP ) 
		{
			switch( ObjectCategory )
			{
			case 1 :
				CostumeDesc.text = LocaleManager.Instance.Text( lpPartData.iExplain );
				break;
			case 2 :
				CostumeDesc.text = string.Format( LocaleManager.Instance.Text( lpPartData.iExplain ), lpPartData.Value00 );
				break;
			case 3 :
				CostumeDesc.text = string.Format( LocaleManager.Instance.Text( lpPartData.iExplain ), lpPartData.Value00, lpPartData.Value01 );
				break;
			case 4 :
				CostumeDesc.text = string.Format( LocaleManager.Instance.Text( lpPartData.iExplain ), lpPartData.Value00 );
				break;
			case 5 :
				CostumeDesc.text = string.Format( LocaleManager.Instance.Text( lpPartData.iExplain ), lpPartData.Value00 );
				break;
			case 6 :
				CostumeDesc.text = string.Format( LocaleManager.Instance.Text( lpPartData.iExplain ), lpPartData.Value00 );
				break;
			case 7 :
				CostumeDesc.text = string.Format( LocaleManager.Instance.Text( lpPartData.iExplain ), lpPartData.Value00 );
				break;
			default:
				CostumeDesc.text = string.Format( LocaleManager.Instance.Text( lpPartData.iExplain ), lpPartData.Value00 );
				break;
			}
		}
		else
		{
			// Other ability types add the preview hero's upgrade bonus to Value00, so a base of 20
			// with an upgrade value of 5 shows as 25.
			CostumeDesc.text = string.Format( LocaleManager.Instance.Text( lpPartData.iExplain ), ( lpPartData.Value00 + GameManager.CostumeUpgradeValue(lpPartData.ID, (ABILITYTYPE)ObjectType, CostumeList.Instance.ePreviewHero ) ) );
		}
		// Shown price is the listed price times the preview hero's discount rate, e.g. 100 at a
		// rate of 0.8 shows 80.
		CostumeMoney.text = ( lpPartData.Price * GameManager.CostumeDiscountRate(lpPartData.ID, CostumeList.Instance.ePreviewHero) ).ToString();
		CostumeImage.spriteName = lpPartData.UI_Image;			

		BtnUISet( ObjectState );
		// An entry still waiting on a grade gets no click handler, so taps on it do nothing.
		if( ObjectState != CostumeState.NeedGrade )
			UIEventListener.Get( Btn ).onClick = this.CostumeClick;

		// Attribute 0 hides the group icon; any other value is appended to the sprite name, e.g. 3
		// gives group_icon_03.
		if (lpPartData.Attribute == 0)
		{
			icon.gameObject.SetActive(false);
		}
		else
		{
			icon.spriteName = "group_icon_0" + lpPartData.Attribute;
		}

		if (TvIcon[0] != null)
		{
			if (lpPartData.NomalBroadcasting == 1)
			{
				TvIcon[0].gameObject.SetActive(true);
			}
			else
			{
				TvIcon[0].gameObject.SetActive(false);
			}
		}

		if (TvIcon[1] != null)
		{
			if (lpPartData.SeasonBroadcasting == 1)
			{
				TvIcon[1].gameObject.SetActive(true);
			}
			else
			{
				TvIcon[1].gameObject.SetActive(false);
			}
		}

		UISetStar();
		SetUpBtn();
		SetCostumeInfoBonus();
		ApplyShortKey();

		if( m_lpAssignShortKey )
		{
			m_lpAssignShortKey.gameObject.SetActive( false );
			m_lpAssignShortKey.Init( ObjectCategory, OnAssignShortKey );
		}

		if( m_lpAssignSlot )
		{
			m_lpAssignSlot.gameObject.SetActive( false );
			m_lpAssignSlot.Init( true, OnAssignSlot );
		}
	}

	/// <summary>
	/// Shows the upgrade button only on the head, body and pants tabs, for a part the preview hero
	/// owns (NeedEquip or Equip) whose class is not 0.
	/// </summary>
	protected override void SetUpBtn()
	{
		if( UpBtn == null )
			return;
		
		switch( CostumeList.Instance.TapState )
		{
		case CostumeList.CostumeMenu.HEAD :
		case CostumeList.CostumeMenu.BODY :
		case CostumeList.CostumeMenu.PANT :
			if( ObjectState == CostumeState.NeedEquip || ObjectState == CostumeState.Equip )
			{
				if( lpPartData.Class == 0 )
				{
					UpBtn.SetActive( false );
				}
				else
				{
					UpBtn.SetActive( true );
					UIEventListener.Get( UpBtn ).onClick = this.UpBtnClick;
				}
			}
			else
			{
				UpBtn.SetActive( false );
			}
			break;
		default :
			UpBtn.SetActive( false );
			break;
		}
	}

	/// <summary>
	/// NeedBuy opens either the not-enough-coin result or the buy confirmation, locked states
	/// ignore the tap, Equip unequips, and NeedEquip equips or, on the accessory tab with a real
	/// tap, may first open the slot-assign dialog.
	/// </summary>
	public override void CostumeClick(GameObject obj)
	{
		// Costumes of a hero the player does not own can be viewed but not bought or changed.
		if (!UserData.Instance.IsOwnedHero(CostumeList.Instance.ePreviewHero))
			return;

		if (ObjectState == CostumeState.NeedBuy)
		{
			RALRITECIgawHandler.Instance.FirstTimeExperience ("CostumePurchase");
			
			// The cast truncates the discounted price, e.g. 99 at a rate of 0.5 costs 49.
			int iCoin = ( int )(DataReader.Instance.CostumeDataDic[ObjectIndex].Price * GameManager.CostumeDiscountRate(lpPartData.ID, CostumeList.Instance.ePreviewHero));
			
			// Only the balance is checked here; coins are taken in BuyCostumeResult.
			if( UserData.GameData.SpecialCoin - iCoin < 0m  )
			{
				PopupControl.Instance.ResultPopup();
				ResultPopup.Instance.SetInfo(  ResultPopup.TYPE.SPECIAL_COIN_FAIL );					
			}
			else
			{
				PopupControl.Instance.BasePopup();
				BasePopup.Instance.SetInfo(  BasePopup.TYPE.BUY_COSTUME, ObjectIndex, cindex );					
			}				
		}
		else if( ObjectState == CostumeState.NeedGrade || ObjectState == CostumeState.NeedHero )
		{
			// 클릭 불가능
		}
		else if(ObjectState == CostumeState.Equip)
		{
			RALRITECIgawHandler.Instance.FirstTimeExperience ("CostumeEquip");
			
			if( CostumeList.Instance.TapState == CostumeList.CostumeMenu.ACCESSARY )
			{
				// A negative slot skips the unequip.
				sbyte scAccessaryExtendSlot = GameManager.AccessaryEquipSlot( ObjectCategory, true );
				if( scAccessaryExtendSlot >= 0 )
					BuyCostumeResult( scAccessaryExtendSlot );
			}
			else
			{
				BuyCostumeResult( (sbyte)0 );
			}
		}
		else if( CostumeList.Instance.TapState == CostumeList.CostumeMenu.ACCESSARY && obj != null && OpenAssignSlotDlg())
		{
		}
		else
		{
			// obj is null on calls made from code, such as the unequip fallback below, so those
			// equip straight away without the assign dialog.
			BuyCostumeResult( (sbyte)0 );
		}
	}

	public override void BuyCostumeResult( sbyte scAccessaryExtendSlot = 0 )
	{
		if (!UserData.Instance.IsOwnedHero(CostumeList.Instance.ePreviewHero))
			return;

		if(ObjectState == CostumeState.NeedBuy)
		{
			// Money Down 
			int iCoin = ( int )(DataReader.Instance.CostumeDataDic[ObjectIndex].Price * GameManager.CostumeDiscountRate(lpPartData.ID, CostumeList.Instance.ePreviewHero));

			// Coins leave the balance before the purchase is recorded.
			UserData.GameData.SpecialCoin -= iCoin;
			
			// User Data Add
			UserData.UserCostume UserC = new UserData.UserCostume();
			
			UserC.ID 				= ObjectIndex;
			UserC.Type 				= ObjectType;
			UserC.CostumeEquip 		= false;
			UserC.Category			= ObjectCategory;

			// The purchase is added before the set bonus checks below so they count this part.
			GameManager.lpCurrentHero.aCostumeBuyInfo.Add( UserC );

			m_eObjectState = CostumeState.NeedEquip;
			BuyUIReset ( ObjectIndex );
			SetUpBtn();

			// 셋팅 보너스 체크
			GameManager.CheckCostumeSetBonus( ObjectCategory );
			GameManager.ApplyCostumeSetCompleteBonus();

			UserData.CostumeSetBonus lpCostumeSetBonus = GameManager.FindCostumeSetBonus( ObjectCategory );
			// Shortcut keys are enabled for the plain costume category or for any category that
			// has a set bonus.
			bool bShortKey = ObjectCategory == ( int )COSTUMECATEGORY.COSTUME || lpCostumeSetBonus != null;

			// The shortcut handler is attached only while this component is enabled.
			if( m_lpShortKeyAssign )
				UIEventListener.Get( m_lpShortKeyAssign ).onClick = enabled ? AssignShortKeyClick : null;
			if( m_lpShortKeyObject )
				m_lpShortKeyObject.ChangeState( bShortKey );

			// 공격력 및 방어력 세팅
			CharInfoSc.Instance.SetCategory( ObjectCategory );

			// Saves once all purchase changes are applied.
			DataManager.SaveUserData ( SAVEPOINT.COSTUME );
		}
		else if(ObjectState == CostumeState.NeedEquip)
		{
			// Equip 착용
			GameManager.SetCostumeInfo( ObjectType, scAccessaryExtendSlot, ObjectIndex, lpPartData.Category );

			// State is read back from GameManager after the change so it matches what
			// SetCostumeInfo recorded.
			m_eObjectState = GameManager.GetCostumeInfo ( ObjectIndex, CostumeList.Instance.ePreviewHero );
			UIReset ( ObjectIndex );

			// Only body-part tabs swap the model on the in-game player and the preview.
			if (CostumeList.Instance.TapState == CostumeList.CostumeMenu.HEAD || CostumeList.Instance.TapState == CostumeList.CostumeMenu.BODY || CostumeList.Instance.TapState == CostumeList.CostumeMenu.PANT) 
            {
				GameManager.ChangeCostume(InGameScene.Instance.PlayerObject, UserData.GameData.eCurrentHero, ObjectType, lpPartData.strPrefabName );
				CostumeList.Instance.SetPreviewCostume( gameObject );
			}	

			// Costume values are recalculated before the character info is redrawn from them.
			DataManager.Instance.ResetCostumeValue();
			
			UISetCharInfo( true, scAccessaryExtendSlot);

			CharInfoSc.Instance.SetCostumeInfoHelp( false, null );
		}
		else if( ObjectState == CostumeState.NeedGrade ||
				 ObjectState == CostumeState.NeedHero )
		{
			// 클릭 불가능
		}
		else
		{
			// 용병 or 장신구 벗기기 
			if( CostumeList.Instance.TapState == CostumeList.CostumeMenu.ACCESSARY && scAccessaryExtendSlot > 0 )
			{
				// Passing -1 clears the given accessory slot; slot 0 falls through to the branch
				// below.
				GameManager.SetCostumeInfo( ObjectType, scAccessaryExtendSlot, -1, lpPartData.Category );
				UIReset( ObjectIndex );	
				DataManager.Instance.ResetCostumeValue();	
				UISetCharInfo( false, scAccessaryExtendSlot);
				CharInfoSc.Instance.SetCostumeInfoHelp( false, null );
			}
			else
			{
				// 용병코스튬 벗기기
				if( cindex != 0 )
				{
					CostumePartObject lpPartObject = null;
					// Unequipping a non-default entry taps the tab's first entry from code; the
					// null obj keeps that tap from opening the assign dialog.
					lpPartObject   = CostumeList.Instance.aObjectList[(int)CostumeList.Instance.TapState][0].GetComponent<CostumePartObject>();
					lpPartObject.CostumeClick( null );
				}
				CharInfoSc.Instance.SetCostumeInfoHelp( false, null );
			}
		}

		// Runs for every state that got past the ownership check, including the locked ones.
		ApplyShortKey();
	}

	/// <summary>
	/// Class 0 hides every star; otherwise the first Class stars are filled and the rest empty,
	/// e.g. Class 2 gives two star_icon_01 and one star_icon_02.
	/// </summary>
	void UISetStar()
	{
		if (GameManager.lpCurrentHero.aCostumeUpgrade [lpPartData.ID].Class == 0)
		{
			for (int i = 0; i < Star.Length; i++)
			{
				Star [i].SetActive (false);
			}
		}
		else
		{
			for (int i = 0; i < Star.Length; i++)
			{
				Star [i].SetActive (true);
				if (i < GameManager.lpCurrentHero.aCostumeUpgrade [lpPartData.ID].Class)
				{
					Star [i].gameObject.GetComponent<UISprite> ().spriteName = "star_icon_01";
				}
				else
				{
					Star [i].gameObject.GetComponent<UISprite> ().spriteName = "star_icon_02";
				}
			}
		}
	}

	public override void UISetCharInfo(bool bEquip = true, sbyte scAccessaryExtendSlot = 0)
	{
		// cindex 0 or an unequip sends null data, so the character info shows no costume for this
		// tab.
		if( cindex == 0 || !bEquip )
			CharInfoSc.Instance.SetInfo((int)CostumeList.Instance.TapState, scAccessaryExtendSlot, null);
		else
			CharInfoSc.Instance.SetInfo((int)CostumeList.Instance.TapState, scAccessaryExtendSlot, lpPartData);

	}
}
