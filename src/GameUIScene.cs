/*
 * Drives the main in-game HUD as a scene singleton. It binds button clicks to tab switches and
 * popups, swaps tab sprites, and runs one-second coroutines that count buff durations, free-ad
 * cooldowns, pet shop resets and special-mode charges. Awake is the entry point, and its order
 * matters: it first settles timers stored in UserData.GameData against the time spent logged out,
 * then starts the coroutines that resume them, opens the Weapon tab and picks one start-up popup.
 * The countdowns share static GameManager counters, which BuffTimeStart adds to and the coroutines
 * decrement. Flag fields and stored IEnumerator handles keep each countdown to one running
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameUIScene : MonoBehaviour {
	/// <summary>
	/// Cache filled lazily by Instance.
	/// </summary>
	private static GameUIScene _Instance;
	
	/// <summary>
	/// Looks up the scene's GameUIScene once with FindObjectOfType and caches it. It yields null
	/// while no such component exists, which is why callers such as AutoWeaponUpgradeClick and
	/// CoChargeSpecialTV test it before use.
	/// </summary>
	public static GameUIScene Instance
	{
		get
		{
			if( _Instance == null )
			{
				_Instance = FindObjectOfType( typeof( GameUIScene ) ) as GameUIScene;
			}
			
			return _Instance;
		}
	}

    /// <summary>
    /// Tab identifiers. Values from QUEST to PDSKILL double as indices into ListObject in
    /// SetListActive. VALCORRECT shares the value 5 with ITEM and is used only as an offset in
    /// SetImage, never as a tab.
    /// </summary>
    public enum Menu
    {
        NONE = -1,
        QUEST = 0,
        WEAPON,
        TREASURE,
        PET,
        MISSION,
        ITEM,
        STORE,
        MENU,
        SPECIAL,
        COSTUME,

        RAID,
        TOWER,

        PDSKILL,

        VALCORRECT = 5
    }
    /// <summary>
    /// Tab currently shown. It stays NONE until the first SetListActive, which Awake triggers
    /// through WeaponClick(null).
    /// </summary>
    protected Menu m_eMenuIndex = Menu.NONE;
    public Menu MenuIndex {
        get { return m_eMenuIndex; } 
    }

    /// <summary>
    /// Parallel arrays indexed by the tab index that SetImage computes: background frame, caption
    /// sprite, icon sprite, and a lock overlay that SetImage hides at every index.
    /// </summary>
    public UISprite[] SpriteList = new UISprite[7];
    public UISprite[] TextList = new UISprite[7];
    public UISprite[] IconList = new UISprite[7];
    public GameObject[] LockList = new GameObject[7];
	
	// Setting	
	public GameObject UIBtn;
	public GameObject QuestBtn;
	public GameObject WeaponBtn;
	public GameObject TreasureBtn;
	public GameObject PetBtn;
	public GameObject MissionBtn;
	public GameObject ItemBtn;
	public GameObject StoreBtn;
	public GameObject MenuBtn;
    public GameObject AutoWeaponUpgradeBtn;
    public GameObject MailBtn;
	public GameObject HelpBtn;
    /// <summary>
    /// Optional buttons. Awake hides FriendsBtn, shows MoreGamesBtn and binds a handler to each
    /// only if it is assigned.
    /// </summary>
    [SerializeField] GameObject FriendsBtn;
    [SerializeField] GameObject MoreGamesBtn;
    public GameObject PDSkillBtn;
    /// <summary>
    /// Optional indicator that OnOffEnableTreasureUP shows when an artifact is affordable with
    /// Film.
    /// </summary>
    [SerializeField] GameObject m_lpEnableTreasureUP;
	
	public UILabel AutoWeaponUpgradePurchaseStatus;
    public UILabel AutoProceedTicketCount;
	public GameObject MailNewIndicator;
	public GameObject MenuDeco;
	
	/// <summary>
	/// Tab content roots indexed by (int)Menu, so the array must reach the highest Menu value ever
	/// passed to SetListActive.
	/// </summary>
	public GameObject[] ListObject;
	public UILabel TimeText;

	/// <summary>
	/// Buff widgets whose iTime is pushed by BuffText and reset by the countdown coroutines when
	/// they finish.
	/// </summary>
	public BuffTimer AtkTime;
	public BuffTimer MoveTime;
	public BuffTimer CoinTime;
	public BuffTimer ExpTime;
	public BuffTimer PetBuff;
    public BuffTimer SlateX2Buff;
    public BuffTimer ExpX2Buff;
	
	public UISprite AtkImage;
	public UISprite MoveImage;
	public UISprite CoinImage;
	public UISprite WaitRoomImage;
	
	public GameObject SkillAction1;
	public GameObject SkillAction2;
	public GameObject SkillAction3;
	public GameObject DirectDie;
	public GameObject MirrorDamage;

	public UILabel SpecialSecond;
    public GameObject PackgeIcon;

    public GameObject ModeGroupObj;
    public GameObject RaidUIObj;
    public GameObject TowerUIObj;
    public UILabel RaidLabelObj;

    public GameObject InGameHPUI;
    public GameObject InGameLvUI;
    #region Short-Key
    [SerializeField] ShortKeyDlg m_lpShortKeyCostume;
    [SerializeField] ShortKeyDlg m_lpShortKeyPet;
    #endregion

    /// <summary>
    /// Serializable so the QCoolTime list can be edited in the Inspector.
    /// </summary>
    [System.Serializable]
    public class QwestCoolTime
    {
        public int CoolTime;
        public int OldCoolTime;
    }
    public List<QwestCoolTime> QCoolTime = new List<QwestCoolTime>();
	
	/// <summary>
	/// Runs once when the HUD loads. Later steps read timers that the offline catch-up below has
	/// just adjusted, so that catch-up must stay ahead of BuffCheck, CFCheck and the choice of
	/// popup.
	/// </summary>
	void Awake()
	{
        if (FriendsBtn)
        {
            FriendsBtn.SetActive(false);
        }
        if (MoreGamesBtn)
        {
            MoreGamesBtn.SetActive(true);
        }

        UIEventListener.Get(QuestBtn).onClick = null;
		UIEventListener.Get(WeaponBtn).onClick = WeaponClick;
		UIEventListener.Get(TreasureBtn).onClick = TreasureClick;
		UIEventListener.Get(PetBtn).onClick = PetClick;
		UIEventListener.Get(MissionBtn).onClick = MissionClick;
		UIEventListener.Get(ItemBtn).onClick = ItemClick;
		UIEventListener.Get(StoreBtn).onClick = StoreClick;
        UIEventListener.Get(PDSkillBtn).onClick = PDSkillClick;
        UIEventListener.Get(MenuBtn).onClick = MenuClick;
		UIEventListener.Get(HelpBtn).onClick = HelpClick;
        if (FriendsBtn)
        {
		    UIEventListener.Get(FriendsBtn).onClick = FriendsClick;
        }
        if (MoreGamesBtn)
        {
		    UIEventListener.Get(MoreGamesBtn).onClick = MoreGamesClick;
        }
        UIEventListener.Get(AutoWeaponUpgradeBtn).onClick = AutoWeaponUpgradeClick;
        UIEventListener.Get(MailBtn).onClick = MailClick;

        // Raid and Tower entries are clickable objects, not tab buttons; their handlers gate on
        // class level before starting a mode.
        UIEventListener.Get(RaidUIObj).onClick = RaidClick;
        UIEventListener.Get(TowerUIObj).onClick = TowerClick;
        // Fills the raid ticket label right away, so it is correct before any tab is shown.
        RaidTicketSet();
		
		// Hides every tab root from index 1 upward. The QUEST root at index 0 keeps whatever state
		// it has in the scene.
		for(int i=1;i<ListObject.Length;i++)
		{
			if( i==0 )
			{
				ListObject[i].SetActive( true );	
			}
			else
			{
				ListObject[i].SetActive( false );
			}
		}

        // Short-key panels are optional; their item clicks route to costume or pet-group
        // switching.
        if (m_lpShortKeyCostume)
        {
            m_lpShortKeyCostume.OnItemClick = OnClickShortKeyCostume;
        }
        if (m_lpShortKeyPet)
        {
            m_lpShortKeyPet.OnItemClick = OnClickShortKeyPet;
        }

        CheckEnabeTreasureUp();
		
		// A LogOutTime of DateTime.MinValue means no logout was stored, so the offline catch-up is
		// skipped.
		if(UserData.GameData.LogOutTime != System.DateTime.MinValue)
		{
			// Seconds spent offline: kept fractional for the cooldown math and truncated for the
			// integer buff timers.
			System.TimeSpan TimeDiff = GameManager.LogInTime - UserData.GameData.LogOutTime;
			float SpendTime = (float)TimeDiff.TotalSeconds;
			int SpendIntTime = (int)SpendTime;
			
			// Buff durations count down, so the time away is subtracted and the result clamped at
			// zero. Example: 900 s of move buff left and 1200 s away gives -300, which is clamped
			// to 0.
			UserData.GameData.PlusMoveTime -= SpendIntTime;
			if (UserData.GameData.PlusMoveTime < 0)
            {
				UserData.GameData.PlusMoveTime = 0;
            }
			
			UserData.GameData.PlusAtkTime -= SpendIntTime;
			if (UserData.GameData.PlusAtkTime < 0)
            {
				UserData.GameData.PlusAtkTime = 0;
            }
			
			UserData.GameData.PlusCoinTime -= SpendIntTime;
			if (UserData.GameData.PlusCoinTime < 0)
            {
				UserData.GameData.PlusCoinTime = 0;
            }
			
			UserData.GameData.PlusExpTime -= SpendIntTime;
			if (UserData.GameData.PlusExpTime < 0)
            {
				UserData.GameData.PlusExpTime = 0;
            }
			
			UserData.GameData.PetExpTime -= SpendIntTime;
			if (UserData.GameData.PetExpTime < 0)
            {
				UserData.GameData.PetExpTime = 0;
            }
			
			// Copies the adjusted durations into the static counters that BuffTimeStart and the
			// countdown coroutines work on.
			GameManager.PLUSMOVETIME = UserData.GameData.PlusMoveTime;
			GameManager.PLUSATTACKTIME = UserData.GameData.PlusAtkTime;
			GameManager.PLUSGOLDTIME = UserData.GameData.PlusCoinTime;
			GameManager.PLUSEXPTIME = UserData.GameData.PlusExpTime;
			GameManager.PETEXPTIME = UserData.GameData.PetExpTime;
			
			// Free-ad cooldowns count up from a nonzero start, and 0 means idle. The time away
			// either finishes the cooldown (reset to 0) or leaves it partway. With CFCOOLTIME 600:
			// 100 + 300 away gives 400, which JewelCFTime resumes; 100 + 550 gives 650, which is
			// at least 600, so the result is 0.
			if( UserData.GameData.FreeJewelTime != 0 )
			{
				if(GameManager.CFCOOLTIME <= UserData.GameData.FreeJewelTime + SpendTime)
                {
					UserData.GameData.FreeJewelTime = 0;	
                }
				else
                {
					UserData.GameData.FreeJewelTime += SpendTime;
                }
			}
			
			if( UserData.GameData.FreeCoinTime != 0 )
			{
				if(GameManager.CFCOOLTIME <= UserData.GameData.FreeCoinTime + SpendTime)
                {
					UserData.GameData.FreeCoinTime = 0;	
                }
				else
                {
					UserData.GameData.FreeCoinTime += SpendTime;
                }
			}
			
			if( UserData.GameData.FreeGifticonTime != 0 )
			{
				if(GameManager.CFCOOLTIME <= UserData.GameData.FreeGifticonTime + SpendTime)
                {
					UserData.GameData.FreeGifticonTime = 0;	
                }
				else
                {
					UserData.GameData.FreeGifticonTime += SpendTime;
                }
			}
			
			// Brings any negative cooldown back to the idle value 0.
			if( UserData.GameData.FreeJewelTime <= 0 )
            {
				UserData.GameData.FreeJewelTime = 0;
            }
			
			if( UserData.GameData.FreeCoinTime <= 0 )
            {
				UserData.GameData.FreeCoinTime = 0;
            }
			
			if( UserData.GameData.FreeGifticonTime <= 0 )
            {
				UserData.GameData.FreeGifticonTime = 0;
            }
			
			// The pet shop timer counts up toward PETRESETTIME. If that point was reached while
			// offline, the timer is reset to 0. Otherwise ResetShopList resumes counting from the
			// new value.
			if( UserData.GameData.PetShopTime != 0 )
			{
				UserData.GameData.PetShopTime += (int)SpendTime;
				
				if(UserData.GameData.PetShopTime >= GameManager.PETRESETTIME)
				{
					// 초기화 시간이 지나간 경우 초기화
					UserData.GameData.PetShopTime = 0;	
				}
				else
				{
                    StartShopCharging();
				}
			}
		}
		
		// Both double-rate widgets start at zero. CheckExpX2 and CheckSlateX2 then set them from
		// their UTC deadlines.
		ExpX2Buff.Init(0, null);
		SlateX2Buff.Init(0, null);
		
		// Restarts the cooldown coroutines for the counters left nonzero above.
		CFCheck();
		
		// Folds pending item buff time into the counters and starts their countdowns.
		BuffCheck();

        CheckExpX2();
        CheckSlateX2();
		
		// Opens the Weapon tab at start. The null sender skips the click sound.
		WeaponClick(null);

        SoundManagerSc.SetSoundSource(SoundManagerSc.SoundType.DRAGON_BGM, true, false);
		
		// Exactly one start-up path is taken. It is the tutorial if that is unfinished. Otherwise
		// it is attendance when the stored day is missing or earlier than today. Failing that,
		// advertising is shown if it was never shown or the last showing is over seven days old.
		// Failing that, the offline-coin popup opens if a logout was stored; otherwise the popup
		// layer is destroyed.
		if( !UserData.GameData.Tutorial )
		{
			PopupControl.Instance.TutorialPopup();
		}
		else
		{
			// Today as an eight-digit yyyyMMdd string. Read as integers, such strings order the
			// same way as the dates they hold, so a plain int comparison works.
			string TodayTime = string.Format("{0:0000}{1:00}{2:00}", 
                System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
			
			if(!string.IsNullOrEmpty(UserData.GameData.AttendanceDay))
			{
				if(int.Parse(TodayTime) > int.Parse(UserData.GameData.AttendanceDay))
				{
					PopupControl.Instance.AttendancePopup();
				}
				else
				{
					if(string.IsNullOrEmpty(UserData.GameData.Advertising))
					{
						PopupControl.Instance.AdvertisingPopup();
					}
					else
					{
						// The stored date is moved forward seven calendar days before the comparison.
						int Advertising = int.Parse(System.DateTime.ParseExact(UserData.GameData.Advertising, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddDays(7).ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
						// The advertising popup returns only when the stored day plus seven is
						// strictly earlier than today. A stored day exactly seven days back does
						// not trigger it yet.
						int TodayTimeInt = int.Parse(TodayTime);
						
						// 일주일지나면 다시
						if(Advertising < TodayTimeInt)
						{
							PopupControl.Instance.AdvertisingPopup();
						}
						else
						{
							// 자동 게임 시간 팝업 open
							if(UserData.GameData.LogOutTime != System.DateTime.MinValue)
							{
								PopupControl.Instance.GetCoinPopup();	
							}
							else
							{
								// 팝업이 없으니 팝업 destroy
								PopupControl.Instance.PopupDestroy();	
							}
						}
					}
				}
			}
			else
			{
				PopupControl.Instance.AttendancePopup();
			}
		}
		
		// A second offline pass, this one for free special-mode entries, computed in double
		// seconds.
		if(UserData.GameData.LogOutTime != System.DateTime.MinValue)
		{
			System.TimeSpan TimeDiff = GameManager.LogInTime - UserData.GameData.LogOutTime;
			double SpendTime = TimeDiff.TotalSeconds;
			
			// Whole charge periods spent offline become free entries. Example with SPECIALCHARGE
			// 600: 1500 s away gives 2 entries and a 300 s remainder.
			int CaculSpecialOpen = (int)SpendTime / GameManager.SPECIALCHARGE;

			UserData.GameData.SpecialOpen += CaculSpecialOpen;
			
			// 최대 횟수를 넘지 않도록 체크
			if(UserData.GameData.SpecialOpen >= GameManager.SPECIALMAXCOUNT)
			{
				// 맥스갯수로 제한한다.
				UserData.GameData.SpecialOpen = GameManager.SPECIALMAXCOUNT;
			}
			else
			{
				// 무료입장 시간이 남아있으면 거기에 계산한다.
				if(UserData.GameData.FreeSpecialCharging != 0)
				{
					// 충전 주기 미만은 따로 계산하여 남아있는 시간만 계산해 준다.
					UserData.GameData.FreeSpecialCharging -= (int)SpendTime % GameManager.SPECIALCHARGE;
					
					// Continuing the example: a partial charge of 200 s left at logout, minus the
					// 300 s remainder, gives -100. That completes one more entry, and adding 600
					// back leaves 500 s for CoChargeSpecialTV to resume.
					if(UserData.GameData.FreeSpecialCharging <= 0)
                    {
						UserData.GameData.SpecialOpen++;
						UserData.GameData.FreeSpecialCharging += GameManager.SPECIALCHARGE;
                    }
				}
				
				// Below the cap, charging continues. At the cap, the partial charge is discarded.
				if(UserData.GameData.SpecialOpen < GameManager.SPECIALMAXCOUNT)
				{
					StartSpecialCharging();
				}
				else
				{
					UserData.GameData.FreeSpecialCharging = 0;
				}
			}
		}

        // Refreshes the ticket label and the auto-upgrade icon from saved state.
        ApplyAutoProceedTicketCount();
        CheckAutoWeaponUpgrade();
	}

    /// <summary>
    /// Shows or hides the tab buttons and the mode group together. It goes through Instance rather
    /// than this.
    /// </summary>
    public void OnOffMainList(bool bOn)
    {
        GameUIScene.Instance.PDSkillBtn.SetActive(bOn);
        GameUIScene.Instance.WeaponBtn.SetActive(bOn);
        GameUIScene.Instance.TreasureBtn.SetActive(bOn);
        GameUIScene.Instance.PetBtn.SetActive(bOn);
        GameUIScene.Instance.MissionBtn.SetActive(bOn);
        GameUIScene.Instance.ItemBtn.SetActive(bOn);
        GameUIScene.Instance.StoreBtn.SetActive(bOn);
        GameUIScene.Instance.ModeGroupObj.SetActive(bOn);
    }

    /// <summary>
    /// Turns the treasure indicator on when at least one artifact bought with Film costs no more
    /// than the player's current Film. An empty artifact list leaves the indicator off.
    /// </summary>
    public void CheckEnabeTreasureUp()
    {
        int iCheckCount = 0;

        ArtifactData lpDataArtifact;
        for (int i = 0; i < DataReader.Instance.ArtifactDataList.Count; i++)
        {
            lpDataArtifact = DataReader.Instance.ArtifactDataList[i];

            if (lpDataArtifact.BuyType == (int)eTreasureBuyType.Film && InGameScene.Instance.UserFilm >= lpDataArtifact.BuyPrice)
            {
                iCheckCount++;
            }
        }

        OnOffEnableTreasureUP(iCheckCount > 0);
    }
	
	/// <summary>
	/// Resets the five buff widgets, then handles attack, move, coin and exp in turn. For each,
	/// pending item time is folded into the counter, or an existing counter's countdown is resumed.
	/// Last, it rebuilds the pet multiplier and starts the pet countdown.
	/// </summary>
	public void BuffCheck()
	{
		AtkTime.Init(0, null);
		MoveTime.Init(0, null);
		CoinTime.Init(0, null);
		ExpTime.Init(0, null);
		PetBuff.Init(0, null);
        
        BuffText(4, false);
		
		if(UserData.GameData.BuffAtkTime > 0)
		{
			// A positive stored BuffAtkTime is folded in as ITEMBUFFTIME minus BuffAtkTime, then
			// cleared so it is not applied twice. Example: ITEMBUFFTIME 1800, counter 0 and
			// BuffAtkTime 600 give a counter of 1200 s.
			GameManager.PLUSATTACKTIME = GameManager.ITEMBUFFTIME + GameManager.PLUSATTACKTIME - UserData.GameData.BuffAtkTime;
			
			UserData.GameData.BuffAtkTime = 0;
			
			BuffText(0, false);
			
			// The Type values passed here (0, 1, 2 and 6) are matched against eITEM_CODE in
			// BuffTimeStart. With zero extra time, these calls only start the countdowns.
			BuffTimeStart(0, false, 0);
		}
		else
		{
			if(GameManager.PLUSATTACKTIME > 0)
			{
				BuffText(0, false);
				
				BuffTimeStart(0, false, 0);
			}
		}
		
		if(UserData.GameData.BuffMoveTime > 0)
		{
			GameManager.PLUSMOVETIME = GameManager.ITEMBUFFTIME + GameManager.PLUSMOVETIME - UserData.GameData.BuffMoveTime;
			
			UserData.GameData.BuffMoveTime = 0;
			
			BuffText(1, false);
			
			BuffTimeStart(1, false, 0);
		}
		else
		{
			if(GameManager.PLUSMOVETIME > 0)
			{
				BuffText(1, false);
				
				BuffTimeStart(1, false, 0);
			}
		}
		
		if(UserData.GameData.BuffCoinTime > 0)
		{
			GameManager.PLUSGOLDTIME = GameManager.ITEMBUFFTIME + GameManager.PLUSGOLDTIME - UserData.GameData.BuffCoinTime;
			
			UserData.GameData.BuffCoinTime = 0;
			
			BuffText(2, false);
			
			BuffTimeStart(2, false, 0);
		}
		else
		{
			if(GameManager.PLUSGOLDTIME > 0)
			{
				BuffText(2, false);
				
				BuffTimeStart(2, false, 0);
			}
		}
		
		if(UserData.GameData.BuffExpTime > 0)
		{
			GameManager.PLUSEXPTIME = GameManager.ITEMBUFFTIME + GameManager.PLUSEXPTIME - UserData.GameData.BuffExpTime;
			
			UserData.GameData.BuffExpTime = 0;
			
			BuffText(3, false);
			
			BuffTimeStart(6, false, 0);
		}
		else
		{
			if(GameManager.PLUSEXPTIME > 0)
			{
				BuffText(3, false);
				
				BuffTimeStart(6, false, 0);
			}
		}
		
		// The pet multiplier is rebuilt from the level of the pet at type index 3 as 1 + Damage /
		// 100, so Damage 25 gives 1.25. If no pet data matches, PETEXP keeps its current value.
		if(GameManager.PETEXPTIME > 0)
		{
            int iPetTypeIndex = 3;
			PetData petdata = DataReader.Instance.GetPetData(iPetTypeIndex, UserData.GameData.UserPetInfo[iPetTypeIndex].PetLevel);
			if(petdata != null)
			{
            	GameManager.PETEXP = 1.0f + petdata.Damage / 100.0f;
			}
		}

        // Does nothing if a pet countdown is already running.
        StartCheckPetBuff();
	}

    /// <summary>
    /// Starts a cooldown coroutine for each free-ad counter that is in progress, meaning above
    /// zero.
    /// </summary>
    public void CFCheck()
	{
		if(UserData.GameData.FreeJewelTime > 0)
		{
			CFTimeStart(0);
		}
		
		if(UserData.GameData.FreeCoinTime > 0)
		{
			CFTimeStart(1);
		}
		
		if(UserData.GameData.FreeGifticonTime > 0)
		{
			CFTimeStart(2);
		}
	}

	/// <summary>
	/// Copies a static counter into its widget: Type 0 is attack, 1 move, 2 coin, 3 exp and 4 pet.
	/// Any other Type changes nothing.
	/// </summary>
	public void BuffText(int Type, bool isCheck = false)
	{
		if(Type == 0)
		{
			AtkTime.iTime = GameManager.PLUSATTACKTIME;
		}
		else if(Type == 1)
		{
			MoveTime.iTime = GameManager.PLUSMOVETIME;
		}
		else if(Type == 2)
		{
			CoinTime.iTime = GameManager.PLUSGOLDTIME;
		}
		else if(Type == 3)
		{
			ExpTime.iTime = GameManager.PLUSEXPTIME;
		}
        else if (Type == 4)
        {
            // The pet widget also shows the bonus as a rounded integer. PETEXP 1.25 gives 0.25 ×
            // 100 + 0.5 = 25.5, which the int cast truncates to "25".
            PetBuff.Value(GameManager.PETEXPTIME, (((int)((GameManager.PETEXP - 1.0f) * 100.0f + .5f)).ToString()));
        }
	}

	/// <summary>
	/// Builds the main-mode status line from localized format 207, the current map name and Index.
	/// </summary>
	public void ElapseTimeLabel(int MapIndex, int Index)
	{
        string TimeString = string.Format(LocaleManager.Instance.Text(207),
            InGameScene.Instance.MapObjcet.strName, Index.ToString());

		TimeText.text = TimeString;
	}
	
	/// <summary>
	/// Special-mode status line from format 208, the special map name and the distance in Index.
	/// </summary>
	public void SpecialDistanceLabel(int Index)
	{
        string TimeString = string.Format(LocaleManager.Instance.Text(208),
            DataManager.Instance.SpecialMapObj.strName, Index.ToString());
		
		TimeText.text = TimeString;
	}

    /// <summary>
    /// Tower status line from format 209 and the stage number.
    /// </summary>
    public void TowerLevelLabel(int Index)
    {
        string TimeString = string.Format(LocaleManager.Instance.Text(209), Index.ToString());
        TimeText.text = TimeString;
    }

    #region GameUIScene
	public void QuestClick(GameObject obj)
	{
	}
	
	/// <summary>
	/// The tab click handlers share one pattern: play the button sound, then switch tabs. Only
	/// Weapon, Treasure, Pet and Item check obj before the sound call, which lets Awake call
	/// WeaponClick with null.
	/// </summary>
	public void WeaponClick(GameObject obj)
	{
        if (obj)
        {
		    SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        }
		SetListActive( Menu.WEAPON );
	}
	
	public void TreasureClick(GameObject obj)
	{
        if (obj)
        {
		    SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        }
		SetListActive( Menu.TREASURE );
	}
	
	public void PetClick(GameObject obj)
	{
        if (obj)
        {
		    SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        }
		SetListActive( Menu.PET );
	}

	public void ItemClick(GameObject obj)
	{
        if (obj)
        {
		    SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        }
		SetListActive( Menu.ITEM );
	}
	
	/// <summary>
	/// Store and PDSkill switch tabs straight after the sound.
	/// </summary>
	public void StoreClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		
		SetListActive( Menu.STORE );
	}

    public void PDSkillClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        
        SetListActive(Menu.PDSKILL);
    }
	
	/// <summary>
	/// Non-tab buttons play the sound and open a popup through PopupControl instead of changing
	/// MenuIndex.
	/// </summary>
	public void MenuClick(GameObject obj)
	{
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		
		PopupControl.Instance.OptionPopup();
	}
	
	public void HelpClick(GameObject obj)
	{
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		
		PopupControl.Instance.TutorialPopup();
	}
	
	public void FriendsClick(GameObject obj)
	{
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		
		PopupControl.Instance.FriendsPopup();
	}
	
	public void MoreGamesClick(GameObject obj)
	{
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		
		// Opens the offer wall with no callback.
		RALRITECSuperstarGamesHandler.Instance.Offerwall(null);
	}

    /// <summary>
    /// Handles three cases. If a purchase deadline is stored, the setting only toggles. If nothing
    /// was purchased but auto-upgrade is on or tickets remain, it toggles, and turning it on spends
    /// one ticket and shows an alarm popup. Otherwise a failure popup opens. Example: off with 1
    /// ticket becomes on with 0 tickets; on with 0 tickets becomes off and spends nothing.
    /// </summary>
    public void AutoWeaponUpgradeClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

        if (0 < UserData.GameData.rAutoWeaponePurchaseLimitUtcTime.Ticks)
        {//구매 했으니 설정만 변경
            UserData.GameData.bAutoWeaponUpgrade = !UserData.GameData.bAutoWeaponUpgrade;
            InGameScene.Instance.CheckAutoWeaponUpgrade();
        }
        else
        {
            if (UserData.GameData.bAutoWeaponUpgrade || 0 < UserData.GameData.iAutoProceedTicket)
            {//구매하진 않았으나 이미 설정 되어 있음
                UserData.GameData.bAutoWeaponUpgrade = !UserData.GameData.bAutoWeaponUpgrade;
                InGameScene.Instance.CheckAutoWeaponUpgrade();

                if (UserData.GameData.bAutoWeaponUpgrade)
                {
                    // The decrement floors at zero, so the count never goes negative.
                    if (0 >= --UserData.GameData.iAutoProceedTicket)
                    {
                        UserData.GameData.iAutoProceedTicket = 0;
                    }

                    if (Instance)
                    {
                        Instance.ApplyAutoProceedTicketCount();
                    }

                    PopupControl.Instance.BasePopup();
                    BasePopup.Instance.SetInfo(BasePopup.TYPE.AUTOTICKET_ALARM);
                }
            }
            else
            {//구매하지 않았으며 설정 되어있지도 않다
                PopupControl.Instance.BasePopup();
                BasePopup.Instance.SetInfo(BasePopup.TYPE.AUTOTICKET_FAIL);
            }
        }
    }
	
	public void MailClick(GameObject obj)
	{
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		
		PopupControl.Instance.MailListPopup();
	}
	
	/// <summary>
	/// The Mission tab stays closed until QuestList reports that all its items are loaded.
	/// </summary>
	public void MissionClick(GameObject obj)
	{
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		
		// 퀘스트 초기화 전에 버튼동작을 막는다
		if (!QuestList.Instance.bAllListItemLoded)
			return;
		
		SetListActive( Menu.MISSION );
	}
	
	/// <summary>
	/// Switches only when the target differs from the current tab. It hides every root except QUEST
	/// and the target, shows the target, then hides the quest scroll view, the auto-quest object
	/// and the class view. The QUEST root therefore stays active with its list hidden. SetImage
	/// runs even when the tab is unchanged.
	/// </summary>
	public void SetListActive( Menu eListMenu )
	{
        if (MenuIndex != eListMenu)
        {
            for (int i = 0; i < ListObject.Length; ++i)
            {
                if (i != (int)Menu.QUEST && i != (int)eListMenu)
                {
                    ListObject[i].SetActive(false);
                }
                // This activation runs on every pass of the loop; the end state matches a single
                // call.
                ListObject[(int)eListMenu].SetActive(true);
            }

            ListObject[(int)Menu.QUEST].transform.FindChild("ScrollView").gameObject.SetActive(false);
            QuestList.Instance.AutoQuest.SetActive(false);

            QuestList.Instance.OnOffClassView(false);

            // MenuIndex is updated last, after the objects are switched.
            m_eMenuIndex = eListMenu;
        }
		
		SetImage( eListMenu );
    }
	
	/// <summary>
	/// Maps a Menu to a sprite index, draws that index "on" and draws every other index "off". Only
	/// PDSKILL is shifted: 12 − VALCORRECT 5 = 7, which uses the same artwork as index 0. Any index
	/// with no array entry leaves every tab drawn off.
	/// </summary>
	public void SetImage(Menu eListMenu)
    {
        int iTypeIndex = (int)eListMenu;

        if (Menu.PDSKILL <= eListMenu)
        {
            iTypeIndex -= (int)Menu.VALCORRECT;
        }

        // The loop bound comes from SpriteList, so TextList, IconList and LockList need at least
        // as many entries.
        for (int i = 0; i < SpriteList.Length; ++i)
        {
            LockList[i].SetActive(false);

            if (i == iTypeIndex)
            {
                // Frame choice: indices 0 and 7 use one frame, 6 another, and the rest share a
                // third.
                if (i == 0 || i == 7)
                {
                    SpriteList[i].spriteName = "Common_03";
                }
                else if (i == 6)
                {
                    SpriteList[i].spriteName = "Common_05";
                }
                else
                {
                    SpriteList[i].spriteName = "Common_04";
                }


                if (i == 0 || i == 7)
                {
                    TextList[i].spriteName = "Qwest_text_on";
                    IconList[i].spriteName = "Qwest_icon_on";
                }
                if (i == 1)
                {
                    TextList[i].spriteName = "weapon_text_on";
                    IconList[i].spriteName = "weapon_icon_on";
                }
                if (i == 2)
                {
                    TextList[i].spriteName = "props_text_on";
                    IconList[i].spriteName = "props_icon_on";
                }
                if (i == 3)
                {
                    TextList[i].spriteName = "affiche_text_on";
                    IconList[i].spriteName = "affiche_icon_on";
                }
                if (i == 4)
                {
                    TextList[i].spriteName = "achievement_text_on";
                    IconList[i].spriteName = "achievement_icon_on";
                }
                if (i == 5)
                {
                    TextList[i].spriteName = "item_text_on";
                    IconList[i].spriteName = "item_icon_on";
                }
                if (i == 6)
                {
                    TextList[i].spriteName = "jewelstor_text_on";
                    IconList[i].spriteName = "jewelstor_icon_on";
                }
            }
            else
            {
                if (i == 0 || i == 7)
                {
                    SpriteList[i].spriteName = "Common_06";
                }
                else if (i == 6)
                {
                    SpriteList[i].spriteName = "Common_08";
                }
                else
                {
                    SpriteList[i].spriteName = "Common_07";
                }


                if (i == 0 || i == 7)
                {
                    TextList[i].spriteName = "Qwest_text_off";
                    IconList[i].spriteName = "Qwest_icon_off";
                }
                if (i == 1)
                {
                    TextList[i].spriteName = "weapon_text_off";
                    IconList[i].spriteName = "weapon_icon_off";
                }
                if (i == 2)
                {
                    TextList[i].spriteName = "props_text_off";
                    IconList[i].spriteName = "props_icon_off";
                }
                if (i == 3)
                {
                    TextList[i].spriteName = "affiche_text_off";
                    IconList[i].spriteName = "affiche_icon_off";
                }
                if (i == 4)
                {
                    TextList[i].spriteName = "achievement_text_off";
                    IconList[i].spriteName = "achievement_icon_off";
                }
                if (i == 5)
                {
                    TextList[i].spriteName = "item_text_off";
                    IconList[i].spriteName = "item_icon_off";
                }
                if (i == 6)
                {
                    TextList[i].spriteName = "jewelstor_text_off";
                    IconList[i].spriteName = "jewelstor_icon_off";
                }
            }
        }
    }

    
	/// <summary>
	/// Type 0 starts the jewel cooldown, 1 the coin cooldown, and any other value the gifticon
	/// cooldown. Starting them by name lets StopCoroutine stop them by the same name.
	/// </summary>
	public void CFTimeStart(int Type)
	{
		if(Type == 0)
		{
			// 캐쉬 광고
			StartCoroutine( "JewelCFTime" );
		}
		else if(Type == 1)
		{
			// 코인 광고
			StartCoroutine( "CoinCFTime" );
		}
		else
		{
			// 상자 광고
			StartCoroutine( "GifticonCFTime" );
		}
	}
	
	/// <summary>
	/// Adds one each second while the counter is at most CFCOOLTIME, then resets it to the idle
	/// value 0. With CFCOOLTIME 3 and a start of 1, the counter reads 2, 3, 4, then 0.
	/// </summary>
	IEnumerator JewelCFTime()
	{
		while(UserData.GameData.FreeJewelTime <= GameManager.CFCOOLTIME)
		{
			UserData.GameData.FreeJewelTime++;
			
			yield return new WaitForSeconds(1.0f);
		}
		
		UserData.GameData.FreeJewelTime = 0;
	}
	
	IEnumerator CoinCFTime()
	{
		while(UserData.GameData.FreeCoinTime <= GameManager.CFCOOLTIME)
		{
			UserData.GameData.FreeCoinTime++;
			
			yield return new WaitForSeconds(1.0f);
		}
		
		UserData.GameData.FreeCoinTime = 0;
	}
	
	IEnumerator GifticonCFTime()
	{
		while(UserData.GameData.FreeGifticonTime <= GameManager.CFCOOLTIME)
		{
			UserData.GameData.FreeGifticonTime++;
			
			yield return new WaitForSeconds(1.0f);
		}
		
		UserData.GameData.FreeGifticonTime = 0;
	}

	/// <summary>
	/// Adds TimeValue seconds to the matching static counter and refreshes its widget. It starts a
	/// countdown only when that buff's flag shows none is running; a running countdown simply sees
	/// the larger counter. Pet time goes through StartCheckPetBuff, which guards with its own
	/// handle.
	/// </summary>
	public void BuffTimeStart( int Type, bool isCheck, int TimeValue )
	{
        if (Type == (int)eITEM_CODE.BUFF_ATK)
        {
			GameManager.PLUSATTACKTIME += TimeValue;
			
			BuffText(0, false);
			
			if(!isPowerBuff)
			{
				StartCoroutine( "ItemPowerTime" );
			}
		}
        else if (Type == (int)eITEM_CODE.BUFF_MOVE)
        {
			GameManager.PLUSMOVETIME += TimeValue;
			
			BuffText(1, false);
			
			if(!isMoveBuff)
			{
				StartCoroutine( "ItemSpeedTime" );
			}
		}
        else if (Type == (int)eITEM_CODE.BUFF_COIN)
        {
			GameManager.PLUSGOLDTIME += TimeValue;
			
			BuffText(2, false);
			
			if(!isGoldBuff)
			{
				StartCoroutine( "ItemGetTime" );
			}
		}
        else if (Type == (int)eITEM_CODE.BUFF_EXP )
        {
			GameManager.PLUSEXPTIME += TimeValue;
			
			BuffText(3, false);
			
			if(!isExpBuff)
			{
				StartCoroutine( "ExpGetTime" );
			}
		}
        else if (Type == (int)eITEM_CODE.USE_PET_EXP)
        {
			GameManager.PETEXPTIME += TimeValue;
			
            StartCheckPetBuff();
		}
	}

    /// <summary>
    /// The stored handle allows one pet countdown at a time; the coroutine clears it when it ends.
    /// </summary>
    protected void StartCheckPetBuff()
    {
        if (m_lpCoCheckPetBuff == null)
        {
            m_lpCoCheckPetBuff = CoCheckPetBuff();
            StartCoroutine(m_lpCoCheckPetBuff);
        }
    }
    protected IEnumerator m_lpCoCheckPetBuff;
    /// <summary>
    /// Ticks PETEXPTIME down once a second with a widget refresh. When it runs out, the time is set
    /// to 0, the multiplier to 1.0, and the widget is refreshed once more.
    /// </summary>
    IEnumerator CoCheckPetBuff()
    {
        BuffText(4, false);

        while (0 < GameManager.PETEXPTIME)
        {
            yield return new WaitForSeconds(1.0f);
            GameManager.PETEXPTIME--;
            BuffText(4, false);
        }
        GameManager.PETEXPTIME = 0;
        GameManager.PETEXP = 1.0f;
        BuffText(4, false);

        m_lpCoCheckPetBuff = null;
    }
	
	public bool isPowerBuff = false;
	public bool isPAcBuff = false;
	/// <summary>
	/// Attack countdown. It sets ATKPOWER from item row 6 and the player's Class, multiplied by the
	/// slot 8 accessory influence when that accessory is equipped, and applies it through
	/// SetPlayerDamage. It decrements the counter each second, then restores 1.0 and applies again.
	/// </summary>
	IEnumerator ItemPowerTime()
	{
		// Set before the first yield, so a BuffTimeStart call in the meantime will not start a
		// second countdown.
		isPowerBuff = true;
		
		BuffText(0, false);
		
		ItemData itemdata = DataReader.Instance.ItemDataList[6];
		
		GameManager.ATKPOWER = itemdata.Value0 + UserData.GameData.Class / (int)itemdata.Value1 * itemdata.Value2;
		sbyte acslot = GameManager.AccessaryEquipSlot(8, false);
		if(acslot >= 0)
        {
			isPAcBuff = true;
			GameManager.ATKPOWER *= GameManager.g_aACInfluence[acslot].mValue;
        }
		
		InGameScene.Instance.SetPlayerDamage();
		
		while(GameManager.PLUSATTACKTIME > 0)
		{
			yield return new WaitForSeconds(1.0f);
			
			GameManager.PLUSATTACKTIME--;
			
			BuffText(0, false);
		}

		GameManager.PLUSATTACKTIME = 0;
		
		GameManager.ATKPOWER = 1.0f;
		InGameScene.Instance.SetPlayerDamage();
		
		isPowerBuff = false;
		
		AtkTime.iTime = 0;
		
		yield return null;
	}
	
	public bool isGoldBuff = false;
	public bool isGAcBuff = false;
	/// <summary>
	/// Move countdown. isMoveBuff is set before the first CalcPlayerSpeed call and cleared before
	/// the second, so the two calls see the flag in opposite states.
	/// </summary>
	IEnumerator ItemSpeedTime()
	{
		isMoveBuff = true;
		
		BuffText(1, false);
		
		GameManager.MOVESPEED = InGameScene.CalcPlayerSpeed();
		
		while(GameManager.PLUSMOVETIME > 0)
		{
			yield return new WaitForSeconds(1.0f);
			
			GameManager.PLUSMOVETIME--;
			
			BuffText(1, false);
		}

		GameManager.PLUSMOVETIME = 0;
		
		isMoveBuff = false;
		
		GameManager.MOVESPEED = InGameScene.CalcPlayerSpeed();
		
		MoveTime.iTime = 0;
		
		yield return null;
	}

	public bool isMoveBuff = false;
	public bool isMAcBuff = false;
	/// <summary>
	/// Coin countdown. GETCOIN comes from item row 5, times the slot 8 accessory influence when
	/// equipped, and returns to 1.0 at the end.
	/// </summary>
	IEnumerator ItemGetTime()
	{
		isGoldBuff = true;
		
		BuffText(2, false);

		ItemData itemdata = DataReader.Instance.ItemDataList[5];
		
		GameManager.GETCOIN = itemdata.Value0;
		sbyte acslot = GameManager.AccessaryEquipSlot(8, false);
		if(acslot >= 0)
        {
			isGAcBuff = true;
			GameManager.GETCOIN *= GameManager.g_aACInfluence[acslot].mValue;
        }
		
		while(GameManager.PLUSGOLDTIME > 0)
		{
			yield return new WaitForSeconds(1.0f);
			
			GameManager.PLUSGOLDTIME--;
			
			BuffText(2, false);
		}

		GameManager.PLUSGOLDTIME = 0;
		
		GameManager.GETCOIN = 1.0f;

		isGoldBuff = false;
		
		CoinTime.iTime = 0;
		
		yield return null;

	}
	
	public bool isExpBuff = false;
	public bool isEAcBuff = false;
	/// <summary>
	/// Exp countdown. GETEXP is built from item row 7 and Class, times the slot 8 accessory
	/// influence when equipped, and returns to 1.0 at the end.
	/// </summary>
	IEnumerator ExpGetTime()
	{
		isExpBuff = true;
		
		BuffText(3, false);

		ItemData itemdata = DataReader.Instance.ItemDataList[7];
		
		GameManager.GETEXP = itemdata.Value0 + UserData.GameData.Class / (int)itemdata.Value1 * itemdata.Value2;
		
		
		sbyte acslot = GameManager.AccessaryEquipSlot(8, false);
		if(acslot >= 0)
        {
			isEAcBuff = true;
			GameManager.GETEXP *= GameManager.g_aACInfluence[acslot].mValue;
        }
		
		while(GameManager.PLUSEXPTIME > 0)
		{
			yield return new WaitForSeconds(1.0f);
			
			GameManager.PLUSEXPTIME--;
			
			BuffText(3, false);
		}

		GameManager.PLUSEXPTIME = 0;
		
		GameManager.GETEXP = 1.0f;

		isExpBuff = false;
		
		ExpTime.iTime = 0;
		
		yield return null;
	}
	
	/// <summary>
	/// Handle of the running special-charge coroutine. Null means none is running, which
	/// StartSpecialCharging checks.
	/// </summary>
	public IEnumerator m_lpCoChargeSpecialTV = null;
	/// <summary>
	/// Seconds left in the current charge period, read through iSpecialChargingTimeValue by the
	/// special list UI.
	/// </summary>
	int m_iSpecialChargingTimeValue = 0;
	public int iSpecialChargingTimeValue { get { return m_iSpecialChargingTimeValue; } }

	/// <summary>
	/// Does nothing while a charge is already running.
	/// </summary>
	public void StartSpecialCharging()
	{
        if (m_lpCoChargeSpecialTV != null)
            return;

        m_lpCoChargeSpecialTV = CoChargeSpecialTV();
        StartCoroutine(m_lpCoChargeSpecialTV);
	}
	
	/// <summary>
	/// Resumes a stored partial charge, or starts a full SPECIALCHARGE period, and counts it down
	/// one second at a time. At zero it adds a free entry and updates the special list UI if
	/// present. It may also auto-enter from the lobby. It then chains the next period while below
	/// SPECIALMAXCOUNT.
	/// </summary>
	IEnumerator CoChargeSpecialTV()
	{
		GameManager.SPECIALCHARGEING = true;
		
		if(UserData.GameData.FreeSpecialCharging != 0)
		{
			m_iSpecialChargingTimeValue = UserData.GameData.FreeSpecialCharging;
			UserData.GameData.FreeSpecialCharging = 0;
		}
		else
		{
			m_iSpecialChargingTimeValue = GameManager.SPECIALCHARGE;	
		}
		
		while(m_iSpecialChargingTimeValue > 0)
		{
			m_iSpecialChargingTimeValue--;

            // The cooldown label is updated only while the Special tab is showing.
            if (GameUIScene.Instance.MenuIndex == Menu.SPECIAL && SpecialTVList.Instance != null)
            {
                SpecialTVList.Instance.CoolTimeUI(iSpecialChargingTimeValue);
            }

			yield return new WaitForSeconds(1.0f);
		}
		
		// 충전 완료		
		UserData.GameData.SpecialOpen++;
		
		// The entrance count text gets the remaining time appended while below the cap. At this
		// point the period has just run out, so that remainder is 0.
		if(UserData.GameData.SpecialOpen != 0 && SpecialTVList.Instance != null)
		{
			SpecialTVList.Instance.FreeEntranceBtn.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "Common_05";
			
			string TimeString = string.Format("{0}번", UserData.GameData.SpecialOpen.ToString());
			
			if(UserData.GameData.SpecialOpen < GameManager.SPECIALMAXCOUNT && GameUIScene.Instance)
				TimeString += string.Format("({0})", SpecialTVList.Instance.TimeString(GameUIScene.Instance.iSpecialChargingTimeValue));
			
			SpecialTVList.Instance.FreeEntranceBtn.transform.FindChild("Count").GetComponent<UILabel>().text = TimeString;
			
			if(MenuIndex == Menu.SPECIAL)
			{
				if(GameManager.STVSCENE == SpecialTvState.lobby)
				{
                    if (UserData.GameData.SpecialOpen >= 1)
                    {
                        // 자동입장 시작
                        SpecialTVList.Instance.AutoEnterStart();
                    }
				}
			}
		}
		
		if(GameManager.TVSCENE == TvState.SpecialTv)
		{
            if (SpecialTVList.Instance != null)
            {
                SpecialTVList.Instance.SetOpenUI();
            }
		}
		
		// The handle is cleared before restarting so the guard in StartSpecialCharging lets the
		// next period start. FreeSpecialCharging is cleared so that period runs a full
		// SPECIALCHARGE.
		m_lpCoChargeSpecialTV = null;
		UserData.GameData.FreeSpecialCharging = 0;
		
		if(UserData.GameData.SpecialOpen < GameManager.SPECIALMAXCOUNT)
		{
			StartSpecialCharging();
		}
		else
		{
			GameManager.SPECIALCHARGEING = false;
		}
	}

	public bool isResetCharging = false;
	
	/// <summary>
	/// Counts PetShopTime up once a second until it reaches PETRESETTIME, then resets it to 0.
	/// isResetCharging is true for the whole run.
	/// </summary>
	public void StartShopCharging()
	{
		StartCoroutine( "ResetShopList" );
	}
	
	IEnumerator ResetShopList()
	{
		isResetCharging = true;
		
		while(UserData.GameData.PetShopTime < GameManager.PETRESETTIME)
		{
			UserData.GameData.PetShopTime++;
			
			yield return new WaitForSeconds(1.0f);
		}
		
		isResetCharging = false;
		
		UserData.GameData.PetShopTime = 0;
	}

	public void StartSkillAni()
	{
		StartCoroutine( "SkillAniPlay" );
	}
	
	/// <summary>
	/// Pops SkillAction1 with its scale tween, shakes it after 0.25 s for 0.5 s, then hides it.
	/// </summary>
	IEnumerator SkillAniPlay()
	{
		SkillAction1.GetComponent<TweenScale>().ResetToBeginning();
		SkillAction1.GetComponent<TweenScale>().PlayForward();
		
		SkillAction1.SetActive(true);
		
		yield return new WaitForSeconds(0.25f);
		
		iTween.ShakePosition( SkillAction1, new Vector3(0.025f,0.025f,0), 0.5f );
		yield return new WaitForSeconds(0.5f);
		
		SkillAction1.SetActive(false);
	}

	/// <summary>
	/// Type 0 plays the DirectDie effect and 1 the MirrorDamage effect. If one is already playing,
	/// it is hidden, stopped by name and restarted, so repeated hits restart the animation rather
	/// than overlap.
	/// </summary>
	public void StartSkillAni2(int Type)
	{
		if(Type == 0)
		{
			if(isDirect)
			{
				DirectDie.SetActive(false);
				
				StopCoroutine( "SkillAniPlay2" );
				StartCoroutine( "SkillAniPlay2" );
			}
			else
			{
				isDirect = true;
				StartCoroutine( "SkillAniPlay2" );
			}
		}
		else if(Type == 1)
		{
			if(isMirror)
			{
				MirrorDamage.SetActive(false);
				
				StopCoroutine( "SkillAniPlay4" );
				StartCoroutine( "SkillAniPlay4" );
			}
			else
			{
				isMirror = true;
				StartCoroutine( "SkillAniPlay4" );
			}
		}
	}
	
	/// <summary>
	/// The flag is cleared only here, at the end of the 1.2 s animation, or left set if the
	/// coroutine is stopped and restarted.
	/// </summary>
	IEnumerator SkillAniPlay2()
	{
		DirectDie.GetComponent<TweenScale>().ResetToBeginning();
		DirectDie.GetComponent<TweenScale>().PlayForward();
		
		DirectDie.SetActive(true);
		
		yield return new WaitForSeconds(0.2f);
		
		iTween.ShakePosition( DirectDie, new Vector3(0.025f,0.025f,0), 0.3f );
		yield return new WaitForSeconds(1.0f);
		
		DirectDie.SetActive(false);
		
		isDirect = false;
	}
	
	IEnumerator SkillAniPlay4()
	{
		MirrorDamage.GetComponent<TweenScale>().ResetToBeginning();
		MirrorDamage.GetComponent<TweenScale>().PlayForward();
		
		MirrorDamage.SetActive(true);
		
		yield return new WaitForSeconds(0.2f);
		
		iTween.ShakePosition( MirrorDamage, new Vector3(0.025f,0.025f,0), 0.3f );
		yield return new WaitForSeconds(1.0f);
		
		MirrorDamage.SetActive(false);
		
		isMirror = false;
	}
	
	public bool isDirect = false;
	public bool isMirror = false;
	
	public bool isHealSkill = false;
	
	/// <summary>
	/// Replays every TweenAlpha on the Image child, shows the panel and binds a tap on its box to
	/// SkillHeal.
	/// </summary>
	public void StartSkillAni3()
	{
		TweenAlpha[] ta = SkillAction3.transform.FindChild("Image").GetComponents<TweenAlpha>();
		for(int i=0; i<ta.Length; ++i)
		{
			ta[i].ResetToBeginning();
			ta[i].PlayForward();
		}
		
		isHealSkill = true;
		SkillAction3.SetActive(true);
		
		UIEventListener.Get(SkillAction3.transform.FindChild("box").gameObject).onClick = SkillHeal;
	}
	
	/// <summary>
	/// One-shot: it clears the flag, heals, hides the panel and unbinds the handler, so a second
	/// tap does nothing until StartSkillAni3 runs again.
	/// </summary>
	public void SkillHeal(GameObject obj)
	{
		isHealSkill = false;
		
		InGameScene.Instance.UserHPHeal(100, 100);
		
		SkillAction3.SetActive(false);
		UIEventListener.Get(SkillAction3.transform.FindChild("box").gameObject).onClick = null;
	}
	#endregion
	
	
	#region RAID
	
	/// <summary>
	/// Raid entry is ignored until quests are loaded and while a raid is running. Below
	/// OPEN_RAID_NORMAL_CLASS it shows a class failure with the required class. Otherwise it clears
	/// popups and continues.
	/// </summary>
	public void RaidClick(GameObject obj)
	{
		// 퀘스트 초기화 전에 버튼동작을 막는다
		if (!QuestList.Instance.bAllListItemLoded)
			return;
		
        if (GameManager.TVSCENE == TvState.RaidTv)
        {
            // 게임중일때는 체크하지 않는다.
            return;
        }

        if (UserData.GameData.Class < GameManager.OPEN_RAID_NORMAL_CLASS)
        {
            PopupControl.Instance.ResultPopup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.CLASS_FAIL,
                string.Format(LocaleManager.Instance.Text(216), GameManager.OPEN_RAID_NORMAL_CLASS));
            return;
        }

        PopupControl.Instance.PopupDestroy();
        
        if (GameManager.TVSCENE != TvState.RaidTv)
        {
		    PopupControl.Instance.RaidOpenPopup();
        }
		else
		{
			RaidOpen();
		}
	}
	
	public void RaidOpen()
	{
        InGameScene.Instance.RaidStart();
	}
	
	#endregion
	
	
	
	
	#region TOWER
	
    /// <summary>
    /// Same gating as RaidClick, using TowerTv and OPEN_TOWER_MODE_CLASS. Every path past it starts
    /// tower mode directly.
    /// </summary>
    public void TowerClick(GameObject obj)
    {
		// 퀘스트 초기화 전에 버튼동작을 막는다
		if (!QuestList.Instance.bAllListItemLoded)
			return;
		
        if (GameManager.TVSCENE == TvState.TowerTv)
        {
            // 게임중일때는 체크하지 않는다.
            return;
        }

        if (UserData.GameData.Class < GameManager.OPEN_TOWER_MODE_CLASS)
        {
            PopupControl.Instance.ResultPopup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.CLASS_FAIL,
                string.Format(LocaleManager.Instance.Text(216), GameManager.OPEN_TOWER_MODE_CLASS));
            return;
        }

        PopupControl.Instance.PopupDestroy();
        
        if (GameManager.TVSCENE != TvState.TowerTv)
        {
            InGameScene.Instance.StartTowerMode();
        }
		else
		{
			InGameScene.Instance.StartTowerMode();
		}
	}

    #endregion
    /// <summary>
    /// Shows the raid ticket count through format 210 and mirrors it to the tower list when that
    /// exists.
    /// </summary>
    public void RaidTicketSet()
    {
        RaidLabelObj.text = string.Format(LocaleManager.Instance.Text(210), UserData.GameData.UserRaidTicket);
		if(TowerUIList.Instance)
			TowerUIList.Instance.RaidTicketSet();
    }

    /// <summary>
    /// Shows the current and maximum auto-proceed tickets through format 170, if the label is
    /// assigned.
    /// </summary>
    public void ApplyAutoProceedTicketCount()
    {
        if (AutoProceedTicketCount)
        {
            AutoProceedTicketCount.text = string.Format(LocaleManager.Instance.Text(170),
                UserData.GameData.iAutoProceedTicket, GameManager.iAutoProceedTicketMax);
        }
    }

    /// <summary>
    /// Shows the icon variant matching bAutoWeaponUpgrade.
    /// </summary>
    public void CheckAutoWeaponUpgrade()
    {
        UISprite lpSprite = AutoWeaponUpgradeBtn.GetComponentInChildren<UISprite>();
        if (lpSprite)
        {
            if (UserData.GameData.bAutoWeaponUpgrade)
            {
                lpSprite.spriteName = "weapon_auto02";
            }
            else
            {
                lpSprite.spriteName = "weapon_auto01";
            }
        }
    }

    /// <summary>
    /// Only acts while a purchase deadline is stored. Once the deadline has passed, it hides the
    /// status label and clears the deadline to MinValue. Otherwise it shows whole days plus one, or
    /// HH:MM:SS under a day. Example: 1 day 5 h left shows 2 days; 3 h 4 min 5 s shows 03:04:05.
    /// </summary>
    public void CheckAutoWeaponPurchase()
    {
        if (0 < UserData.GameData.rAutoWeaponePurchaseLimitUtcTime.Ticks)
        {
            System.TimeSpan timeSpan = GameManager.CalcRemainUtcTime(UserData.GameData.rAutoWeaponePurchaseLimitUtcTime);
            if (0 >= timeSpan.Ticks)
            {
                if (AutoWeaponUpgradePurchaseStatus.gameObject.activeSelf)
                {
                    AutoWeaponUpgradePurchaseStatus.gameObject.SetActive(false);
                }
                UserData.GameData.rAutoWeaponePurchaseLimitUtcTime = System.DateTime.MinValue;
            }
            else
            {
                int iDays = (int)timeSpan.TotalDays;
                if (0 < iDays)
                {//하루 넘게 남음
                    AutoWeaponUpgradePurchaseStatus.text = string.Format(LocaleManager.Instance.Text(211), iDays + 1);
                }
                else
                {
                    AutoWeaponUpgradePurchaseStatus.text = string.Format("{0:D2}:{1:D2}:{2:D2}"
                        , timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                }
                if (!AutoWeaponUpgradePurchaseStatus.gameObject.activeSelf)
                {
                    AutoWeaponUpgradePurchaseStatus.gameObject.SetActive(true);
                }
            }
            CheckAutoWeaponUpgrade();
        }
    }
    
    /// <summary>
    /// Sets the widget to the seconds left before the exp double-rate deadline. Once expired, it
    /// shows 0 and clears the deadline to MinValue.
    /// </summary>
    public void CheckExpX2()
    {
        System.TimeSpan timeSpan = GameManager.CalcRemainUtcTime(UserData.GameData.rExpX2LimitUtcTime);
        if (0 >= timeSpan.Ticks)
        {
            ExpX2Buff.iTime = 0;
            UserData.GameData.rExpX2LimitUtcTime = System.DateTime.MinValue;
        }
        else
        {
            ExpX2Buff.iTime = (int)(timeSpan.TotalSeconds);
        }
    }
    
    /// <summary>
    /// Same as CheckExpX2, for the slate double-rate deadline.
    /// </summary>
    public void CheckSlateX2()
    {
        System.TimeSpan timeSpan = GameManager.CalcRemainUtcTime(UserData.GameData.rSlateX2LimitUtcTime);
        if (0 >= timeSpan.Ticks)
        {
            SlateX2Buff.iTime = 0;
            UserData.GameData.rSlateX2LimitUtcTime = System.DateTime.MinValue;
        }
        else
        {
            SlateX2Buff.iTime = (int)(timeSpan.TotalSeconds);
        }
    }

    #region Short-Key
    /// <summary>
    /// Every key whose iKey matches iCode equips the costume with its first equip ID, so duplicate
    /// keys trigger more than once.
    /// </summary>
    public void OnClickShortKeyCostume(int iCode)
    {
        foreach (UserData.EquipShortKey rKey in GameManager.lpCurrentHero.aCostumeShortKey)
        {
            if (iCode == rKey.iKey)
            {
                InGameScene.Instance.EquipCostumeSet(rKey.aEquipID[0]);
            }
        }
    }

    /// <summary>
    /// Every matching pet key hands its whole aEquipID array to ChangePetGroup.
    /// </summary>
    public void OnClickShortKeyPet(int iCode)
    {
        foreach (UserData.EquipShortKey rKey in UserData.GameData.aUserPetShortKey)
        {
            if (iCode == rKey.iKey)
            {
                InGameScene.Instance.ChangePetGroup(rKey.aEquipID);
            }
        }
    }

    /// <summary>
    /// Only the costume short-key panel is toggled; the pet panel keeps its state.
    /// </summary>
    public void OnOffShortKey(bool bOn)
    {
        if (m_lpShortKeyCostume)
        {
            m_lpShortKeyCostume.gameObject.SetActive(bOn);
        }
    }
    #endregion
    #region TreasureUI AutoUpgrade
    /// <summary>
    /// Forwards the new auto-upgrade treasure to the treasure list, if one exists.
    /// </summary>
    public void OnChangeAutoUpgradeTreasure(int iNewAutoUpgradeTreasure)
    {
        if (TreasureList.Instance)
        {
            TreasureList.Instance.OnChangeAutoUpgradeTreasure(iNewAutoUpgradeTreasure);
        }
    }

    public void OnOffEnableTreasureUP(bool bOn)
    {
        if (m_lpEnableTreasureUP)
        {
            m_lpEnableTreasureUP.SetActive(bOn);
        }
    }
    #endregion

    #region Language Change
    /// <summary>
    /// Rebuilds TimeText in the current language for the main, special and tower modes. Other TV
    /// states leave the text as it is.
    /// </summary>
    public void OnChangeMapNameLanguage()
    {
        switch (GameManager.TVSCENE)
        {
        case TvState.MainTv: ElapseTimeLabel(InGameScene.Instance.FindMainTVMapIndex(), InGameScene.Instance.TotalDays); break;
        case TvState.SpecialTv: SpecialDistanceLabel(UserData.GameData.SpecialDistance); break;
        case TvState.TowerTv: TowerLevelLabel(TowerMode.Instance.iStage); break;
        }
    }

    /// <summary>
    /// Re-renders the two labels built from localized formats: the ticket counts and the raid
    /// ticket text.
    /// </summary>
    void MsgChangeLanguage()
    {
        ApplyAutoProceedTicketCount();
        RaidTicketSet();
    }
    #endregion
}
