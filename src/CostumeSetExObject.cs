/*
 * Shows and handles one costume set entry in the costume list. ApplyData builds stat and
 * set-effect text from CostumeSetExData. CostumeClick routes taps by state into BuyCostumeResult,
 * which buys, equips or unequips through GameManager and then refreshes the UI, character info and
 * shortcut key. Equipping a set swaps the head, body and pants of the player model together.
 */
using UnityEngine;

public class CostumeSetExObject : CostumeObject
{
	[SerializeField] private UILabel   CostumeStatDesc;
	[SerializeField] private UILabel   CostumeSetEffectDesc;

	/// <summary>
	/// Gives the base data as CostumeSetExData, or null when its runtime type cannot take a
	/// CostumeSetExData.
	/// </summary>
	public CostumeSetExData lpSetExData { get { return m_lpData.GetType().IsAssignableFrom(typeof(CostumeSetExData)) ? (CostumeSetExData)m_lpData : null; } }

	public void UISet(CostumeSetExData Data, int index)
	{
		base.UISet( Data, index );
	}
	
	public override void ApplyData()
	{
		CostumeName.text  = LocaleManager.Instance.Text( lpSetExData.iName );
		// Attack and HP include the preview hero's upgrade bonus; defence, attack speed and move
		// speed are shown as stored.
		CostumeStatDesc.text = string.Format( LocaleManager.Instance.Text( lpSetExData.iComment ),
		                     (lpSetExData.iAttack0 + GameManager.CostumeUpgradeValue(lpSetExData.iID, ABILITYTYPE.ATTACK, CostumeList.Instance.ePreviewHero ) ),
		                     lpSetExData.iDefence0, 
		                     (lpSetExData.iHP0 + GameManager.CostumeUpgradeValue(lpSetExData.iID, ABILITYTYPE.HITPOINT, CostumeList.Instance.ePreviewHero ) ), 
		                     lpSetExData.iAtkSpeed0, lpSetExData.iMovSpeed0 );

		// The set's effect line is appended on a new line under the stats.
		CostumeStatDesc.text += "\n" + string.Format (LocaleManager.Instance.Text (lpSetExData.rEffect.iDesc), lpSetExData.rEffect.fValue);

		CostumeSetEffectDesc.text = string.Format( LocaleManager.Instance.Text( lpSetExData.iSEComment ),
		                     lpSetExData.fSEAtkRate, lpSetExData.fSEAtkInc, lpSetExData.fSEMirrorRate, lpSetExData.fSEMirrorPow,
		                     lpSetExData.fSEHPPotionRate, lpSetExData.iSEDeathCnt, lpSetExData.fSEMovRate, lpSetExData.fSEMoveInc);
		
		CostumeMoney.text = lpSetExData.iPrice.ToString();
        // The sprite name is the set's icon code with the body slot code appended.
        CostumeImage.spriteName = lpSetExData.strIconCode + CostumeUIInfo.IconSlotCode(CostumeSlotTarget.BODY);
        
		BtnUISet( ObjectState );

		// Unlike part entries, hero-locked sets also get no click handler.
		if( ObjectState != CostumeState.NeedGrade && ObjectState != CostumeState.NeedHero )
			UIEventListener.Get( Btn ).onClick = this.CostumeClick;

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
	/// The upgrade button appears only on the set tab, for a set the preview hero owns.
	/// </summary>
	protected override void SetUpBtn()
	{
		if( UpBtn == null )
			return;
		
		switch( CostumeList.Instance.TapState )
		{
		case CostumeList.CostumeMenu.SET :
			if( ObjectState == CostumeState.NeedEquip || ObjectState == CostumeState.Equip )
			{
				UpBtn.SetActive( true );
				UIEventListener.Get( UpBtn ).onClick = this.UpBtnClick;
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
	
	public override void CostumeClick(GameObject obj)
	{
		if (!UserData.Instance.IsOwnedHero(CostumeList.Instance.ePreviewHero))
			return;

		// 구입
		if(ObjectState == CostumeState.NeedBuy)
		{
			RALRITECIgawHandler.Instance.FirstTimeExperience ("CostumePurchase");
			
			// Affordability is checked against iPrice with no discount applied.
			decimal iCoin = ( DataReader.Instance.FindCostumeSetEx(ObjectIndex).iPrice );
			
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
		
		// lock
		else if( ObjectState == CostumeState.NeedGrade || ObjectState == CostumeState.NeedHero )
		{
			// 클릭 불가능
		}
		
		// 매칭
		else if(ObjectState == CostumeState.Equip)
		{
			RALRITECIgawHandler.Instance.FirstTimeExperience("CostumeEquip");
			
			if( CostumeList.Instance.TapState == CostumeList.CostumeMenu.ACCESSARY )
			{
				sbyte scAccessaryExtendSlot = GameManager.AccessaryEquipSlot( ObjectCategory, true );
				// A negative slot skips the unequip.
				if( scAccessaryExtendSlot >= 0 )
					BuyCostumeResult( scAccessaryExtendSlot );
			}
			else
			{
				BuyCostumeResult( (sbyte)0 );
			}
		}
		
		// 장비해제
		else if( CostumeList.Instance.TapState == CostumeList.CostumeMenu.ACCESSARY && obj != null && OpenAssignSlotDlg())
		{
		}
		else
		{
			// NeedEquip without an assign dialog equips at once.
			BuyCostumeResult( (sbyte)0 );
		}
	}

	public override void BuyCostumeResult( sbyte scAccessaryExtendSlot = 0 )
	{
		if (!UserData.Instance.IsOwnedHero(CostumeList.Instance.ePreviewHero))
			return;

		// 구입 
		if(ObjectState == CostumeState.NeedBuy)
		{
			int iCoin = ( int )(DataReader.Instance.FindCostumeSetEx(ObjectIndex).Price * GameManager.CostumeDiscountRate( lpSetExData.ID, CostumeList.Instance.ePreviewHero) );
			// The full Price is taken from the balance, with no discount.
			UserData.GameData.SpecialCoin -= DataReader.Instance.FindCostumeSetEx(ObjectIndex).Price;
			
			// User Data Add
			UserData.UserCostume UserC = new UserData.UserCostume();
			
			UserC.ID 				= ObjectIndex;
			UserC.Type 				= ObjectType;
			UserC.CostumeEquip 		= false;
			UserC.Category			= ObjectCategory;

			// Recorded before the set bonus checks so they count this set.
			GameManager.lpCurrentHero.aCostumeBuyInfo.Add( UserC );

			m_eObjectState = CostumeState.NeedEquip;
			BuyUIReset ( ObjectIndex );
			SetUpBtn();

			// 셋팅 보너스 체크
			GameManager.CheckCostumeSetBonus( ObjectCategory );
			GameManager.ApplyCostumeSetCompleteBonus();

			UserData.CostumeSetBonus lpCostumeSetBonus = GameManager.FindCostumeSetBonus( ObjectCategory );
			bool bShortKey = ObjectCategory == ( int )COSTUMECATEGORY.COSTUME || lpCostumeSetBonus != null;

			if( m_lpShortKeyAssign )
				UIEventListener.Get( m_lpShortKeyAssign ).onClick = enabled ? AssignShortKeyClick : null;
			if( m_lpShortKeyObject )
				m_lpShortKeyObject.ChangeState( bShortKey );

			// 공격력 및 방어력 세팅
			CharInfoSc.Instance.SetCategory( ObjectCategory );
			// Saves once all purchase changes are applied.
			DataManager.SaveUserData ( SAVEPOINT.COSTUME );
		}
		// 착용으로 변경
		else if(ObjectState == CostumeState.NeedEquip)
		{
			// set 인포 바로 입히기
			GameManager.SetCostumeInfo( ObjectType, scAccessaryExtendSlot, ObjectIndex, lpSetExData.iCategory );
			
			// State is re-read from GameManager after SetCostumeInfo.
			m_eObjectState = GameManager.GetCostumeInfo ( ObjectIndex, CostumeList.Instance.ePreviewHero );
			UIReset ( ObjectIndex );

			if (CostumeList.Instance.TapState == CostumeList.CostumeMenu.SET) 
			{
				// All three slots get the same prefab name, so one set dresses the whole model.
				GameManager.ChangeCostume(InGameScene.Instance.PlayerObject, UserData.GameData.eCurrentHero, (int)Controller.CostumeSlotTarget.HEAD, lpSetExData.PrefabName );
				GameManager.ChangeCostume(InGameScene.Instance.PlayerObject, UserData.GameData.eCurrentHero, (int)Controller.CostumeSlotTarget.BODY, lpSetExData.PrefabName );
				GameManager.ChangeCostume(InGameScene.Instance.PlayerObject, UserData.GameData.eCurrentHero, (int)Controller.CostumeSlotTarget.PANTS, lpSetExData.PrefabName );
				CostumeList.Instance.SetPreviewCostume( gameObject );
			}	

			DataManager.Instance.ResetCostumeValue();

			UISetCharInfo ( true, scAccessaryExtendSlot );

			CharInfoSc.Instance.SetCostumeInfoHelp( false, null );
		}
		else if( ObjectState == CostumeState.NeedGrade ||
				 ObjectState == CostumeState.NeedHero )
		{
			// 클릭 불가능
		}
		else
		{            
			// 장비 해제
			if( CostumeList.Instance.TapState == CostumeList.CostumeMenu.ACCESSARY && scAccessaryExtendSlot > 0 )
			{
				// Passing -1 clears the chosen accessory slot.
				GameManager.SetCostumeInfo( ObjectType, scAccessaryExtendSlot, -1, lpSetExData.iCategory );
				UIReset( ObjectIndex );	
				DataManager.Instance.ResetCostumeValue();	
				UISetCharInfo( false, scAccessaryExtendSlot);
                
				CharInfoSc.Instance.SetCostumeInfoHelp( false, null );
			}
			else
			{
				// set 해제
				if( cindex != 0 )
				{
					CostumeSetExObject lpCostumeObject = null;
					// Undoing a non-default set taps the tab's first entry from code with a null
					// obj, so no assign dialog opens.
					lpCostumeObject   = CostumeList.Instance.aObjectList[(int)CostumeList.Instance.TapState][0].GetComponent<CostumeSetExObject>();
					lpCostumeObject.CostumeClick( null );
				}
				CharInfoSc.Instance.SetCostumeInfoHelp( false, null );
			}
		}

		ApplyShortKey();
	}

	/// <summary>
	/// cindex 0 or an unequip passes null data to the character info.
	/// </summary>
	public override void UISetCharInfo(bool bEquip = true, sbyte scAccessaryExtendSlot = 0)
	{
		if( cindex == 0 || !bEquip )
			CharInfoSc.Instance.SetInfo((int)CostumeList.Instance.TapState, scAccessaryExtendSlot, null);
		else
			CharInfoSc.Instance.SetInfo((int)CostumeList.Instance.TapState, scAccessaryExtendSlot, lpSetExData);
	}
}
