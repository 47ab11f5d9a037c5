/*
 * Drives one row of the treasure list. UISet fills the labels from an ArtifactData record and the
 * player's saved treasure entry. BtnClick spends film or opens a jewel popup, and it passes each
 * film purchase to BuyResult, which raises the saved level, clamps it at MaxLevel and refreshes
 * game stats and missions. Holding the button is handled by Update, which fires BtnClick at a
 * shrinking interval and then switches into a repeat mode that buys up to ten levels per call.
 * Separate 10- and 50-level buttons are priced in advance by SetLvBtn and paid for with a single
 * deduction. isBtnPress, m_bRepeatMode, BtnTime and dTime are shared by the press handler, Update
 * and the disable paths, so clearing them stops any hold-to-repeat that is running.
 */
using UnityEngine;
using System.Collections;

public class TreasureObject : MonoBehaviour
{
	/// <summary>
	/// Index into both UserTreasureInfo and ArtifactDataList. UISet sets it from Data.Sort, so the
	/// other methods depend on UISet having run first.
	/// </summary>
	public int ObjectIndex;
	[SerializeField]
	private GameObject Btn;
	//오토버튼
	[SerializeField]
	private GameObject m_lpAutoUpgradeBtn = null;
	/// <summary>
	/// 1 means the price is paid in film, deducted in BtnClick or the 10/50 handlers. 2 means it is
	/// paid in jewels, deducted in BuyResult. BtnPress treats 0 as a plain click with no hold
	/// handling.
	/// </summary>
	public int BuyType;
	/// <summary>
	/// Cached from TreasureBuy in UISet. BuyResult reads it to choose between a first purchase,
	/// which sets the level to 1, and a level-up.
	/// </summary>
	public bool isBuy = false;
	public enum AUTOMODE
	{
		INCREASE = 10,
	};
	/// <summary>
	/// True while the button is held. BtnPress sets it, and Update reads it to run the hold timer.
	/// </summary>
	bool isBtnPress = false;
	/// <summary>
	/// While set, Update keeps firing BtnClick even with the button released, and each BtnClick
	/// buys up to ten levels. It is cleared by a new press, by reaching MaxLevel, by BtnStopAuto,
	/// by SetBtnAble(false) or on disable.
	/// </summary>
	bool m_bRepeatMode = false;
	/// <summary>
	/// BtnTime counts down to the next repeated click. dTime is the current repeat interval, which
	/// Update shrinks toward 0.1.
	/// </summary>
	float BtnTime = 0.5f;
	float dTime = 0.5f;
	
	/// <summary>
	/// LevelStat as last displayed. NaN means nothing has been displayed yet, so the first UISet
	/// shows no gain popup.
	/// </summary>
	double m_fCurrentValue = double.NaN;
	
	[SerializeField]
	private UILabel TreasureName;
	[SerializeField]
	private UILabel TreasureLevel;
	
	[SerializeField]
	private UILabel TreasureStat;
	[SerializeField]
	private UILabel TreasureStatPlusEffect;
	/// <summary>
	/// Looked up on the effect label in Awake and may be null, so every use is guarded.
	/// </summary>
	UITweener TreasureStatPlusEffectTween;
	
	[SerializeField]
	private UILabel TreasureDesc;
	[SerializeField]
	private UILabel TreasureMoney;
	[SerializeField]
	private UILabel TreasureUpText;

	[SerializeField]
	private UISprite TreasureImage;
	[SerializeField]
	private UISprite TreasureIconImage;
	
	#region 레벨 10/50 업 버튼
	[SerializeField]
	private GameObject LvBtnRoot;	//10/50 레벨 업 버튼 버튼
	private bool isLvBtn = false;	//10/50 레벨 업 버튼 버튼 눌렀는가?
	
	[SerializeField]
	private GameObject LvBtn10;		//10 레벨 업 버튼
	[SerializeField]
	private GameObject LvBtn50;		//50 레벨 업 버튼
	
	[SerializeField]
	private UISprite LvBtn10Image;	//10 레벨 색 변경
	[SerializeField]
	private UISprite LvBtn50Image;	//50 레벨 색 변경
	
	[SerializeField]
	private UILabel Lv10Label;		//10 레벨 가격 라벨
	[SerializeField]
	private UILabel Lv50Label;		//50 레벨 가격 라벨
	#endregion


	void Awake()
	{
		// The tween starts disabled so that it plays only when UISet detects a stat gain.
		if (TreasureStatPlusEffect)
		{
			TreasureStatPlusEffectTween = TreasureStatPlusEffect.gameObject.GetComponent<UITweener>();
			if (TreasureStatPlusEffectTween)
			{
				TreasureStatPlusEffectTween.enabled = false;
			}
		}
	}

	void OnEnable()
	{
		// Hides the 10/50 panel whenever the row is re-enabled, so stale prices are not shown
		// again.
		if (isLvBtn == true)
		{
			isLvBtn = false;
			LvBtnRoot.SetActive(false);
		}
	}
	
	void OnDisable()
	{
		// Clearing both flags keeps Update from firing purchases when the row comes back. A gain
		// popup that is mid-animation is hidden as well.
		isBtnPress = false;
		m_bRepeatMode = false;
		if (TreasureStatPlusEffectTween)
		{
			TreasureStatPlusEffectTween.enabled = false;
		}

		if (TreasureStatPlusEffect)
		{
			TreasureStatPlusEffect.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Refreshes every label from Data and the saved entry at Data.Sort. It then compares
	/// Data.LevelStat with the previous call to show a floating gain, and finally updates the
	/// auto-upgrade toggle.
	/// </summary>
	public void UISet(ArtifactData Data)
	{
		BuyType = Data.BuyType;
		ObjectIndex = Data.Sort;
		isBuy = UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureBuy;

		TreasureLevel.text = "Lv. " + UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel;

		TreasureName.text = LocaleManager.Instance.Text(Data.iName);

		TreasureIconImage.spriteName = Data.UI_Image;
		
		// Unbought treasures show the base Stat and bought ones show LevelStat. Indexes 13 and 2
		// use localized format strings instead of a percentage.
		if(isBuy == false)
		{
			if(this.ObjectIndex == 13)
			{
				TreasureStat.text = string.Format(LocaleManager.Instance.Text(191), Data.Stat.ToString());
			}
			else if(ObjectIndex == 2)
			{
				TreasureStat.text = "+" + string.Format(LocaleManager.Instance.Text(192), Data.Stat.ToString());
			}
			else
			{
				// When LevelStat is 100000 or more, the value is formatted by ChangeMoney.
				// Otherwise it is printed as a raw number.
				string type = Data.LevelStat < 100000 ? Data.Stat.ToString() : GameManager.ChangeMoney(Data.Stat.ToString());
				
				TreasureStat.text = string.Format("{0}%", type);
			}
		}
		else
		{
			if(this.ObjectIndex == 13)
			{
				TreasureStat.text = string.Format(LocaleManager.Instance.Text(191), Data.LevelStat.ToString());
			}
			else if(ObjectIndex == 2)
			{
				int iPlus = 0;
				if( UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel == 0 )
				{
					iPlus = 0;
				}
				else
				{
					// Index 2 shows LevelUpIncrease times the level. For example, an increase of
					// 10 at level 3 displays 30.
					iPlus = (int)Data.LevelUpIncrease * UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel;	//레벨당 10개씩
				}
				TreasureStat.text = string.Format(LocaleManager.Instance.Text(1768), iPlus.ToString());
			}
			else
			{
				string type = Data.LevelStat < 100000 ? Data.LevelStat.ToString() : GameManager.ChangeMoney(new SharpBag.Math.BigDecimal(Data.LevelStat).ToString());
				
				TreasureStat.text = string.Format("{0}%", type);
			}
		}

		TreasureDesc.text = LocaleManager.Instance.Text(Data.iExplain);

		TreasureMoney.text = GameManager.ChangeMoney(Data.BuyPrice.ToString());
		
		// Indexes 3, 4, 7 and 12 add a bonus that steps up by integer division of the level. For
		// index 3 with an increase of 5 at level 250, the result is 5 + 50*(250/100) = 105.
		if(ObjectIndex == 3)
		{
			int ipercent = (int)Data.LevelUpIncrease + 50 * (UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel / 100);
			string type = ipercent < 100000 ? ipercent.ToString() : GameManager.ChangeMoney(new SharpBag.Math.BigDecimal(ipercent).ToString());
			
			TreasureUpText.text = string.Format("+ {0}%", ipercent.ToString());
		}
		else if(ObjectIndex == 7)
		{
			// Index 7 adds 100 per full 100 levels and another 1000 per full 1000 levels. At level
			// 1200 with an increase of 10, that is 10 + 1200 + 1000 = 2210.
			int ipercent = (int)Data.LevelUpIncrease + 100 * (UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel / 100);
			ipercent += 1000 * (UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel / 1000);
			string type = ipercent < 100000 ? ipercent.ToString() : GameManager.ChangeMoney(new SharpBag.Math.BigDecimal(ipercent).ToString());
			
			TreasureUpText.text = string.Format("+ {0}%", ipercent.ToString());
		}
		else if(ObjectIndex == 4)
		{
			int ipercent = (int)Data.LevelUpIncrease + 50 * (UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel / 100);
			string type = ipercent < 100000 ? ipercent.ToString() : GameManager.ChangeMoney(new SharpBag.Math.BigDecimal(ipercent).ToString());
			
			TreasureUpText.text = string.Format("+ {0}%", ipercent.ToString());
		}
		else if(ObjectIndex == 12)
		{
			// Index 12 adds 5 per full 25 levels, so an increase of 2 at level 60 gives 2 + 5*2 =
			// 12.
			int ipercent = (int)Data.LevelUpIncrease + 5 * (UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel / 25);
			string type = ipercent < 100000 ? ipercent.ToString() : GameManager.ChangeMoney(new SharpBag.Math.BigDecimal(ipercent).ToString());
			
			TreasureUpText.text = string.Format("+ {0}%", ipercent.ToString());
		}
		else if(this.ObjectIndex == 13)
		{
			TreasureUpText.text = string.Format( LocaleManager.Instance.Text(1767), Data.LevelUpIncrease.ToString() );
		}
		else if(ObjectIndex == 2)
		{
			TreasureUpText.text = string.Format( LocaleManager.Instance.Text(1768), Data.LevelUpIncrease.ToString() );
		}
		else
		{
			string type = Data.LevelUpIncrease < 100000 ? Data.LevelUpIncrease.ToString() : GameManager.ChangeMoney(Data.LevelUpIncrease.ToString());
			
			TreasureUpText.text = string.Format("{0}%", type);
		}

		if(ObjectIndex == 15)
		{
			Debug.Log(TreasureStat.text);
		}
		
		// A maxed treasure has its price area overwritten with MAX, the label centred, the
		// currency icon hidden and the button greyed with Common_02.
		if(UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureMax == true)
		{
			TreasureUpText.text = string.Empty;
			TreasureMoney.text = "MAX";
			TreasureMoney.transform.localPosition = Vector3.zero;
			TreasureImage.enabled = false;
			Btn.transform.FindChild("BtnImage").GetComponent<UISprite>().spriteName = "Common_02";
		}
		
		// BuyType 1 shows the slate icon, and every other type shows the jewel icon.
		if (BuyType == 1)
		{
			TreasureImage.spriteName = "slate_icon";
		}
		else
		{
			TreasureImage.spriteName = "jewel_icon";
		}
		
		// Only after an earlier UISet does a change in LevelStat show the floating gain label. The
		// tween is rewound so that repeated upgrades replay it.
		if( double.IsNaN(m_fCurrentValue) == false &&
		   TreasureStatPlusEffect )
		{
			double fGainedValue = Data.LevelStat - m_fCurrentValue;
			
			if(fGainedValue != 0)
			{
				TreasureStatPlusEffect.text = "+" + fGainedValue;
				TreasureStatPlusEffect.gameObject.SetActive(true);
				if(TreasureStatPlusEffectTween)
				{
					TreasureStatPlusEffectTween.ResetToBeginning();
					TreasureStatPlusEffectTween.PlayForward();
				}
			}
		}
		
		// Stored after the comparison, so the next call measures the gain since this one.
		m_fCurrentValue = Data.LevelStat;
		
		ApplyAutoUpgrade();
	}

	/// <summary>
	/// Handles one upgrade request. A non-null obj comes from a tap, and null comes from the hold
	/// timer in Update or from LvBtnAuto. The treasure that is the current auto-upgrade target and
	/// any maxed treasure return at once.
	/// </summary>
	public void BtnClick(GameObject obj)
	{
		RALRITECIgawHandler.Instance.FirstTimeExperience("TreasureUp");

		if (ObjectIndex == GameManager.iAutoUpgradeTreasure)
		{
			return;
		}

		// The repeat paths pass null, so they play no click sound.
		if(obj != null)
		{
			SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		}

		if(UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureMax == true)
		{
			return;
		}
		
		if(BuyType == 1)
		{
			// 구입 or 레벨업 횟수
			int iLoop = m_bRepeatMode ? 10 : 1;
			
			// Sums the film spent so a single floating cost label shows the total. For example,
			// three passes at 100 each show 300.
			SharpBag.Math.BigDecimal useCost = (SharpBag.Math.BigDecimal)0;

			for(int i = 0; i < iLoop; i++)
			{
				// BuyPrice is read again on every pass because BuyResult can call ReSetTeasureList
				// for this index between passes.
				SharpBag.Math.BigDecimal temp = DataReader.Instance.ArtifactDataList[ObjectIndex].BuyPrice;
				
				if(InGameScene.Instance.UserFilm >= temp)
				{
					InGameScene.Instance.UserFilm -= temp;
					useCost += temp;
					
					// Passing false skips the per-level UI refresh. UISet runs once after the loop
					// instead.
					BuyResult(false);
					
					isLvBtn = false;
					LvBtnRoot.SetActive(false);
				}
				else
				{
					break;
				}

				// Stops at MaxLevel so that repeat mode cannot buy past the cap.
				if (UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel >= DataReader.Instance.ArtifactDataList[ObjectIndex].MaxLevel)
				{
					break;
				}
			}
			
			// A zero total means nothing was bought, so no cost popup appears.
			if (useCost != (SharpBag.Math.BigDecimal)0)
			{
				FontManager.Instance.CreateFont(1, 4, useCost.ToString(), true);
			}

			// Indexes 12 and 15 also call UserHpUp after a purchase.
			if(ObjectIndex == 12 || ObjectIndex == 15)
			{
				InGameScene.Instance.UserHpUp();
			}
			
			UISet(DataReader.Instance.ArtifactDataList[ObjectIndex]);

			if (ObjectIndex != 5)
			{
				InGameScene.Instance.ReTextLabel();
			}
		}
		else
		{
			// Jewel treasures only open a confirm popup or a not-enough-jewels popup here. Payment
			// and the level change happen in BuyResult, which this branch does not call.
			SharpBag.Math.BigDecimal temp = DataReader.Instance.ArtifactDataList[ObjectIndex].BuyPrice;
			
			if(UserData.GameData.UserJewel >= temp)
			{
				PopupControl.Instance.BasePopup();
				BasePopup.Instance.SetInfo(BasePopup.TYPE.TREASUREITEM, ObjectIndex, (int)temp);
			}
			else
			{
				PopupControl.Instance.BasePopup();
				BasePopup.Instance.SetInfo(BasePopup.TYPE.JEWEL_FAIL, ObjectIndex, (int)temp );
			}
		}
	}
	
	/// <summary>
	/// Applies one purchase or level-up to the saved data. Jewel treasures pay here, while callers
	/// pay for film treasures. The level is then set or advanced and derived data is refreshed. The
	/// row and scene labels are redrawn only when bUIUpdate is true.
	/// </summary>
	public void BuyResult(bool bUIUpdate = true)
	{
		if(BuyType == 2)
		{
			SharpBag.Math.BigDecimal Temp = DataReader.Instance.ArtifactDataList[ObjectIndex].BuyPrice;
			
			UserData.GameData.UserJewel -= (int)Temp;
			
			FontManager.Instance.CreateFont(1, 5, Temp.ToString(), true);
		}
		
		// Relies on isBuy as UISet last set it.
		if(isBuy == false)
		{
			UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel = 1;
			UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureBuy = true;
			UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureMax = false;
		}
		else
		{
			UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel += 1;
			// Clamp example: with MaxLevel 100, level 99 plus 1 gives 100. That sets TreasureMax
			// and ends any hold or repeat.
			if (UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel >= DataReader.Instance.ArtifactDataList[ObjectIndex].MaxLevel)
			{
				UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel = DataReader.Instance.ArtifactDataList[ObjectIndex].MaxLevel;
				m_bRepeatMode = false;
				isBtnPress = false;
			}
			UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureMax = (UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel == DataReader.Instance.ArtifactDataList[ObjectIndex].MaxLevel ? true : false);
		}

		// Only levels above 1 call ReSetTeasureList for this index.
		if(UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel > 1)
		{
			DataReader.Instance.ReSetTeasureList(ObjectIndex);
		}

		GameManager.ResetUserSet(ObjectIndex, bUIUpdate);
		MissionManager.OnChangeTreasure(ObjectIndex);

		if(bUIUpdate == true)
		{
			UISet(DataReader.Instance.ArtifactDataList[ObjectIndex]);
			InGameScene.Instance.ReTextLabel();
		}
	}
	
	/// <summary>
	/// Lets an upgrade made elsewhere refresh this row. Rows for other treasures return at once,
	/// and reaching max stops the hold timer.
	/// </summary>
	public void OnTreasureUpgraded(int iTreasure, bool bUIUpdate = true)
	{
		if (iTreasure != ObjectIndex)
		{
			return;
		}

		if (UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureMax)
		{
			m_bRepeatMode = false;
			isBtnPress = false;
		}
		GameManager.ResetUserSet(ObjectIndex, true);
		if (bUIUpdate)
		{
			UISet(DataReader.Instance.ArtifactDataList[ObjectIndex]);
		}
	}

	/// <summary>
	/// Enables or greys out the upgrade button according to the caller's check. When enabled, only
	/// the press handler is attached, and not while repeat mode runs; BtnPress attaches the click
	/// handler. Disabling removes both handlers and clears all hold state.
	/// </summary>
	public void SetBtnAble(bool isCheck)
	{
		if (isCheck == true)
		{
			if(UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureMax == true)
			{
				TreasureImage.enabled = false;
				TreasureMoney.transform.localPosition = Vector3.zero;
				Btn.transform.FindChild("BtnImage").GetComponent<UISprite>().spriteName = "Common_02";
			}
			else
			{
				Btn.transform.FindChild("BtnImage").GetComponent<UISprite>().spriteName = "Common_01";
			}

			if (m_bRepeatMode == false)
			{
				UIEventListener.Get(Btn).onPress = BtnPress;
			}
		}
		else
		{
			Btn.transform.FindChild("BtnImage").GetComponent<UISprite>().spriteName = "Common_02";
			
			UIEventListener.Get(Btn).onClick = null;
			UIEventListener.Get(Btn).onPress = null;
			
			isBtnPress = false;
			m_bRepeatMode = false;
		}
	}

	/// <summary>
	/// Ends repeat mode only and leaves isBtnPress as it is.
	/// </summary>
	public void BtnStopAuto(GameObject obj)
	{
		m_bRepeatMode = false;
	}
	
	/// <summary>
	/// For BuyType 0, a press only attaches BtnClick. For other types it records the hold state. A
	/// fresh press during repeat mode cancels the repeat instead of buying; otherwise BtnClick is
	/// attached so that the release counts as a click.
	/// </summary>
	public void BtnPress(GameObject obj, bool state)
	{
		if (ObjectIndex == GameManager.iAutoUpgradeTreasure)
		{
			return;
		}

		if(BuyType == 0)
		{
			UIEventListener.Get(Btn).onClick = BtnClick;
		}
		else
		{
			isBtnPress = state;
			
			if(state)
			{
				if (m_bRepeatMode)
				{
					m_bRepeatMode = false;
					isBtnPress = false;
				}
				else
				{
					UIEventListener.Get(Btn).onClick = BtnClick;
				}
			}
		}
	}

	/// <summary>
	/// Hold timer: the first repeat fires 0.5 s into a hold. Each later gap drops by 0.1 (0.4, 0.3,
	/// 0.2) and is then pinned at 0.1, and at that point m_bRepeatMode turns on and firing
	/// continues without the button held.
	/// </summary>
	void Update()
	{
		if(isBtnPress == true || m_bRepeatMode == true)
		{
			BtnTime -= Time.deltaTime;
			
			if(BtnTime <= 0)
			{
				if(m_bRepeatMode == false)
				{
					// Removing onClick stops the final release from adding one more purchase after
					// the hold has already been buying.
					UIEventListener.Get(Btn).onClick = null;
				}
				
				dTime -= 0.1f;
				
				if(dTime <= 0.1f)
				{
					dTime = 0.1f;
					m_bRepeatMode = true;
				}
				
				BtnTime = dTime;
				
				BtnClick(null);
			}
		}
		else
		{
			if (m_bRepeatMode == false)	 // 이전 if문과 같은 표현이다.
			{
				// Resets only when neither flag is set, so the next hold starts again from 0.5 s.
				BtnTime = 0.5f;
				dTime = 0.5f;
			}
		}
	}

	//누르고 있는 동안 일정 간격으로 업그레이드를 반복한다.
	IEnumerator LvBtnAuto()
	{	
		// A local interval that shadows the field. It shrinks by 0.1 per purchase down to a floor
		// of 0.1.
		float dTime = 0.5f;
		
		while(true)
		{
			if(isBtnPress == true)
			{
				yield return new WaitForSeconds(dTime);
				
				// Checked again after the wait, so releasing the button during the wait buys
				// nothing.
				if(isBtnPress == true)
				{
					Debug.Log("True");
					isLvBtn = true;
					BtnClick(null);
					dTime -= 0.1f;
					
					if(dTime <= 0.1f)
					{
						dTime = 0.1f;
					}
				}
			}
			// Releasing the button ends the coroutine and clears isLvBtn.
			if(isBtnPress == false)
			{
				Debug.Log("False");
				isLvBtn = false;
				break;
			}
		}
		yield return null;
	}

	//일정 시간 동안 터치 되어 있다면 10/50 레벨 업 버튼 활성화
	IEnumerator LvBtnRootActive()
	{
		// After one second of continuous hold, the 10/50 panel opens and SetLvBtn prices it.
		// Releasing earlier ends the wait without opening the panel.
		float dTime = 1.0f;
		
		while(true)
		{
			dTime -= Time.deltaTime;
			
			if(dTime <= 0)
			{
				isLvBtn = true;
				LvBtnRoot.SetActive(true);
				SetLvBtn();
				break;
			}
			
			if(isBtnPress == false)
			{
				break;
			}
			
			yield return null;
		}
		
		yield return null;
	}

	//10 레벨업/50레벨 업 버튼 적용 함수
	void SetLvBtn()
	{
		SharpBag.Math.BigDecimal temp1		= new SharpBag.Math.BigDecimal();
		SharpBag.Math.BigDecimal LvPrice10	= new SharpBag.Math.BigDecimal();
		SharpBag.Math.BigDecimal LvPrice50	= new SharpBag.Math.BigDecimal();
		
		// Index 13 prices each next level at 1.5 times the one before. A base of 100 gives 100,
		// 150, 225 and so on; the first ten prices are summed into LvPrice10 and all fifty into
		// LvPrice50.
		if (ObjectIndex == 13)
		{
			temp1 = DataReader.Instance.ArtifactDataList[ObjectIndex].BuyPrice;
			LvPrice10 += temp1;
			LvPrice50 += temp1;
			
			// Forty-nine steps after the current price make fifty prices. The i < 9 test limits
			// LvPrice10 to the first ten.
			for(int i = 0; i < 49; i++)
			{
				temp1	*= (SharpBag.Math.BigDecimal)1.5f;
				if(i < 9)
				{
					LvPrice10 += temp1;
				}
				LvPrice50 += temp1;
			}
		}
		else
		{
			temp1 = DataReader.Instance.ArtifactDataList[ObjectIndex].BuyPrice;
			LvPrice10 += temp1;
			LvPrice50 += temp1;
			
			for(int i = 0; i < 49; i++)
			{
				// Other treasures grow by twice BuyPriceIncrease per level. With base 100 and
				// increase 5, the prices are 100, 110, 120 and so on, and LvPrice10 = 1000 + 10*45
				// = 1450.
				temp1	+= (SharpBag.Math.BigDecimal)(DataReader.Instance.ArtifactDataList[ObjectIndex].BuyPriceIncrease * 2);
				if(i < 9)
				{
					LvPrice10 += temp1;
				}
				LvPrice50 += temp1;
			}
		}
		
		// Cached for the click handlers, which charge exactly this total rather than per-level
		// prices.
		tempPrice10 = LvPrice10;
		Lv10Label.text = GameManager.ChangeMoney(LvPrice10.ToString());
		// A button is live only if ten more levels stay within MaxLevel and the player has enough
		// film. Otherwise it is greyed and its handler removed.
		if(UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel + 10 <= DataReader.Instance.ArtifactDataList[ObjectIndex].MaxLevel)
		{
			if(InGameScene.Instance.UserFilm < LvPrice10)
			{
				LvBtn10Image.spriteName = "Common_02";
				UIEventListener.Get(LvBtn10).onClick = null;
			}
			else
			{
				LvBtn10Image.spriteName = "Common_01";
				UIEventListener.Get(LvBtn10).onClick = LvBtn10Click;
			}
		}
		else
		{
			LvBtn10Image.spriteName = "Common_02";
			UIEventListener.Get(LvBtn10).onClick = null;
		}
		
		tempPrice50 = LvPrice50;
		Lv50Label.text = GameManager.ChangeMoney(LvPrice50.ToString());
		if(UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel + 50 <= DataReader.Instance.ArtifactDataList[ObjectIndex].MaxLevel)
		{
			if(InGameScene.Instance.UserFilm < LvPrice50)
			{
				LvBtn50Image.spriteName = "Common_02";
				UIEventListener.Get(LvBtn50).onClick = null;
			}
			else
			{
				LvBtn50Image.spriteName = "Common_01";
				UIEventListener.Get(LvBtn50).onClick = LvBtn50Click;
			}
		}
		else
		{
			LvBtn50Image.spriteName = "Common_02";
			UIEventListener.Get(LvBtn50).onClick = null;
		}
	}

	/// <summary>
	/// Set by SetLvBtn. They stay at default until the panel has been priced once.
	/// </summary>
	private SharpBag.Math.BigDecimal tempPrice10 = default(SharpBag.Math.BigDecimal);
	private SharpBag.Math.BigDecimal tempPrice50 = default(SharpBag.Math.BigDecimal);

	// 레벨업 10 버튼 클릭시
	void LvBtn10Click(GameObject obj)
	{
		// Pays the cached total once, then runs BuyResult ten times, each with a full UI refresh.
		// SetLvBtn then reprices the panel from the new level.
		if (InGameScene.Instance.UserFilm >= tempPrice10)
		{
			InGameScene.Instance.UserFilm -= tempPrice10;
			FontManager.Instance.CreateFont(1, 4, tempPrice10.ToString(), true);
			for(int i = 0; i < 10; i++)
			{
				BuyResult();
			}
			InGameScene.Instance.ReTextLabel();
			SetLvBtn();
		}
	}
	
	// 레벨업 50 버튼 클릭시
	void LvBtn50Click(GameObject obj)
	{
		// Same flow as the 10-level handler, but with fifty BuyResult calls against the cached
		// 50-level total.
		if (InGameScene.Instance.UserFilm >= tempPrice50)
		{
			InGameScene.Instance.UserFilm -= tempPrice50;
			FontManager.Instance.CreateFont(1, 4, tempPrice50.ToString(), true);
			for(int i = 0; i < 50; i++)
			{
				BuyResult();
			}
			InGameScene.Instance.ReTextLabel();
			SetLvBtn();
		}
	}
	/// <summary>
	/// Shows the auto-upgrade toggle only for film treasures below MaxLevel, and passes whether
	/// this index is the current auto-upgrade target. In every other case the toggle is hidden and
	/// its handler removed.
	/// </summary>
	public void ApplyAutoUpgrade( )
	{
		if( !m_lpAutoUpgradeBtn )
		{
			return;
		}
		// 현재 재화 사용, 최대 레벨이 아님
		if(BuyType == 1 && UserData.GameData.UserTreasureInfo[ObjectIndex].TreasureLevel < DataReader.Instance.ArtifactDataList[ObjectIndex].MaxLevel)
		{
			UIButtonState.OnOffButton( m_lpAutoUpgradeBtn, 
			                          GameManager.iAutoUpgradeTreasure == ObjectIndex, 
			                          OnClickAutoUpgrade, 
			                          OnClickAutoUpgrade);
		}
		else
		{
			UIEventListener.Get(m_lpAutoUpgradeBtn).onClick = null;
			m_lpAutoUpgradeBtn.SetActive(false);
		}
	}
	/// <summary>
	/// Clicking selects this treasure as the target, or passes -1 when it already is the target. If
	/// it is the target after the change, hold and repeat state are cleared, because BtnClick and
	/// BtnPress return early for the target.
	/// </summary>
	void OnClickAutoUpgrade( GameObject obj )
	{
		if ( obj == m_lpAutoUpgradeBtn )
		{
			GameManager.ChangeAutoUpgradeTreasure (ObjectIndex == GameManager.iAutoUpgradeTreasure ? -1 : ObjectIndex);

			if (ObjectIndex == GameManager.iAutoUpgradeTreasure)
			{
				m_bRepeatMode = false;
				isBtnPress = false;
			}
		}
	}

	/// <summary>
	/// Called when the gain tween finishes. It hides the popup label until the next gain.
	/// </summary>
	public void TweenMsgTreasureStatPlusEffectFinished()
	{
		if (TreasureStatPlusEffect)
		{
			TreasureStatPlusEffect.gameObject.SetActive(false);
		}
	}
}
