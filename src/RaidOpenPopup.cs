/*
 * Drives the raid selection popup: for the current mode it highlights one of five grades, locks
 * the grades above the player's unlocked level, shows clear marks and reward slots, and prices an
 * entry in jewels or keys. Awake fills RaidSelect from the saved raid levels and builds the UI for
 * mode 0. Start then switches to the scene's selected mode, and tab clicks repeat that refresh.
 * Reset, jewel and key clicks open a confirmation sub-popup whose OkClick checks balances again
 * before spending. The chosen grade is written to InGameScene.SelectRaid, where RaidResultPopup
 * reads it back.
 */
using UnityEngine;

public class RaidOpenPopup : MonoBehaviour {

	/// <summary>
	/// Cached instance returned by Instance and cleared by OnClose.
	/// </summary>
	private static RaidOpenPopup _Instance;

	/// <summary>
	/// NUM is the grade count and sizes every per-grade array below, so each inspector array is
	/// indexed by grade from 0 to 4.
	/// </summary>
	public enum RaidGrade
	{
		RAID_1 = 0,
		RAID_2,
		RAID_3,
		RAID_4,
		RAID_5,
		NUM
	};

	/// <summary>
	/// These values are compared against the codes passed to OnTabClick, where SPECIAL is gated by
	/// the player's class.
	/// </summary>
	private enum MODE
	{
		NORMAL = 0,
		SPECIAL,
	};

	public GameObject[] RaidGradeObj = new GameObject[(int)RaidGrade.NUM];
	public UISprite[] RaidGradeImg = new UISprite[(int)RaidGrade.NUM];
	public UIColorChange[] m_lpRaidGradeTitleColor = new UIColorChange[(int)RaidGrade.NUM];
	public UILabel[] RaidTextColor1 = new UILabel[(int)RaidGrade.NUM];
	public UILabel[] RaidTextColor2 = new UILabel[(int)RaidGrade.NUM];
	public UISprite[] RaidRockImg = new UISprite[(int)RaidGrade.NUM];
	public UISprite[] RaidClearImg = new UISprite[(int)RaidGrade.NUM];
	public GameObject[] RaidItemImg = new GameObject[(int)RaidGrade.NUM];
	/// <summary>
	/// Selected grade for each raid mode, indexed by mode; Awake replaces it with one entry per
	/// raid mode.
	/// </summary>
	public RaidGrade[] RaidSelect = new RaidGrade[0];

	public GameObject RaidReSetBtn;
	public GameObject RaidHeartBtn;
	public GameObject RaidTokenBtn;
	public GameObject RaidBackBtn;

	public GameObject DoubblePopup;
	public UILabel UseCountText;
	public UILabel UseCountText2;
	public UILabel UseCountText3;
	public UILabel UseCountText4;
	public GameObject RaidStartBtn;
	public GameObject BackPopupBtn;
	public RaidData NowData;
	/// <summary>
	/// Tells OkClick which confirmation is open: 0 is a reset, 1 a jewel entry, 2 a key entry and 3
	/// the no-resets-left message.
	/// </summary>
	public int SelectType;
	public UILabel ResetCount;
	public GameObject ResetTextObj;
	/// <summary>
	/// Current raid mode: it is 0 during Awake, then set from InGameScene in Start and by tab
	/// clicks.
	/// </summary>
	private int m_iMode;
	[SerializeField] private UITabButton[] m_alpTabButton = new UITabButton[0];

    //돌리고 싶을때 스태틱 함수로 당겨씀
	public static RaidOpenPopup Instance
	{
		get
		{
			// Looks up the scene object on first access; the result stays null if no such object
			// exists.
			if( _Instance == null )
			{
				_Instance = FindObjectOfType( typeof(RaidOpenPopup) ) as RaidOpenPopup;
			}
			return _Instance;
		}
	}

	// Use this for initialization
	void Awake () {
		DoubblePopup.SetActive(false);

		//현재 독스가 오픈되어있는 순서로 시작하도록 포문을 돌림
        RaidSelect = new RaidGrade[GameManager.iRaidModeNum];
        for (int i = 0; i < GameManager.iRaidModeNum; i++)
        {
            // Saved levels are 1-based and grades are 0-based, so a saved level of 3 maps to
            // RAID_3 (value 2). The highest unlocked grade therefore becomes the default choice.
            RaidSelect[i] = (RaidGrade)UserData.GameData.aUserRaidLevel[i] - 1;
        }

		UIEventListener.Get (RaidReSetBtn).onClick = RaidReSetClick;
		UIEventListener.Get (RaidHeartBtn).onClick = RaidHeartClick;
		UIEventListener.Get (RaidTokenBtn).onClick = RaidTokenClick;
		UIEventListener.Get (RaidBackBtn).onClick =BackClick2;
		
		// Puts every grade into the unselected, locked look before NowDataInfo highlights the
		// chosen one.
		for(int i =0; i<(int)RaidGrade.NUM; i++){
			RaidGradeImg [i].spriteName = "raid_common_02";
            m_lpRaidGradeTitleColor[i].Change(0);

			RaidTextColor1 [i].color = new Color(39.0f/255.5f, 27.0f/255.5f, 27.0f/255.5f);
			RaidTextColor1 [i].effectColor = new Color(110.0f/255.5f, 94.0f/255.5f, 94.0f/255.5f);
			
			RaidTextColor2 [i].color = new Color(39.0f/255.5f, 27.0f/255.5f, 27.0f/255.5f);
			RaidTextColor2 [i].effectColor = new Color(110.0f/255.5f, 94.0f/255.5f, 94.0f/255.5f);

			RaidRockImg [i].gameObject.SetActive(true);
			RaidClearImg [i].gameObject.SetActive(false);

			for(int j = 0; j <RaidItemImg.Length; j++){
				RaidItemImg [i].transform.FindChild ("Item_" + (j + 1).ToString()).gameObject.SetActive(true);
			}
		}

		// This runs while m_iMode is still 0; Start repeats it for the mode that is actually
		// selected.
		NowDataInfo ();

		for( int i = 0 ; i < m_alpTabButton.Length ; i++ )
        {
            if ( m_alpTabButton[i] )
            {
                // Each tab that is set gets its index and OnTabClick as its click callback.
                m_alpTabButton[i].Init( i, OnTabClick );
            }
        }
	}

	void Start()
	{
		// Start runs after Awake, so the first NowDataInfo pass is redone here for the selected
		// mode.
		m_iMode = InGameScene.Instance.iSelectedRaidMode;
		ApplyModeToTab(m_iMode);
		NowDataInfo();
	}

	void OnClose()
	{
		// The cache is cleared only if it points at this popup, so closing an older copy leaves a
		// newer instance cached.
		if( _Instance == this )
		{
			_Instance = null;
		}
	}
	
	void MsgClose()
	{
		OnClose();
	}

	public void ResetUI (){
		// Shows the remaining resets as UserRaidReset - 1 against the daily limit. With
		// UserRaidReset at 1 the label reads 0, which is also the value that makes RaidReSetClick
		// open the no-resets message.
		ResetCount.text = string.Format (LocaleManager.Instance.Text(103), (UserData.GameData.UserRaidReset - 1).ToString(), GameManager.RAIDRESETPERDAY);
	}

	public void NowDataInfo(){
        // Rebuilds the whole grade panel for m_iMode from RaidSelect, the save data and the raid
        // table. It ends by calling RaidSelectClick so the prices and highlight match the stored
        // choice.
        int RaidLevel = (int)RaidSelect[m_iMode];
        // Raid table keys are mode * 1000 + grade number. Mode 1 with RAID_3 (value 2) selected
        // gives 1 * 1000 + 2 + 1 = 1003.
        NowData = DataReader.Instance.RaidDataDic[m_iMode * 1000 + RaidLevel + 1];
        
        //레벨별 정보 표시
        for (int i = 0; i < RaidGradeImg.Length; i++)
        {
            if (i == RaidLevel)
            {
                RaidGradeImg[i].spriteName = "raid_common_01";
                m_lpRaidGradeTitleColor[i].Change(1);
                RaidTextColor1[i].color = new Color(111.0f / 255.5f, 56.0f / 255.5f, 16.0f / 255.5f);
                RaidTextColor1[i].effectColor = new Color(238.0f / 255.5f, 167.0f / 255.5f, 53.0f / 255.5f);
                RaidTextColor2[i].color = new Color(111.0f / 255.5f, 56.0f / 255.5f, 16.0f / 255.5f);
                RaidTextColor2[i].effectColor = new Color(238.0f / 255.5f, 167.0f / 255.5f, 53.0f / 255.5f);
                RaidRockImg[i].gameObject.SetActive(false);
            }
            //그 외 것들은 불이 꺼지도록 설정
            else
            {
                RaidGradeImg[i].spriteName = "raid_common_02";
                m_lpRaidGradeTitleColor[i].Change(0);
                RaidTextColor1[i].color = new Color(39.0f / 255.5f, 27.0f / 255.5f, 27.0f / 255.5f);
                RaidTextColor1[i].effectColor = new Color(110.0f / 255.5f, 94.0f / 255.5f, 94.0f / 255.5f);
                RaidTextColor2[i].color = new Color(39.0f / 255.5f, 27.0f / 255.5f, 27.0f / 255.5f);
                RaidTextColor2[i].effectColor = new Color(110.0f / 255.5f, 94.0f / 255.5f, 94.0f / 255.5f);
                RaidRockImg[i].gameObject.SetActive(true);
                RaidClearImg[i].gameObject.SetActive(false);
            }

            // Save data keeps every mode's stages in one flat list with iRaidStageNumPerMode
            // entries per mode, so grade i of mode m sits at index m * iRaidStageNumPerMode + i.
            if (UserData.GameData.UserRaidInfo[m_iMode * GameManager.iRaidStageNumPerMode + i].isClear)
            {
                RaidClearImg[i].gameObject.SetActive(true);
            }
            else
            {
                RaidClearImg[i].gameObject.SetActive(false);
            }

            // Grades up to the saved level are unlocked. With a level of 3, grades 0 to 2 hide
            // their lock and accept clicks, while grades 3 and 4 get no click handler.
            if (i + 1 <= UserData.GameData.aUserRaidLevel[m_iMode])
            {
                RaidGradeObj[i].transform.FindChild("Rock2").gameObject.SetActive(false);
                UIEventListener.Get(RaidGradeObj[i]).onClick = RaidSelectClick;
            }
            else
            {
                RaidGradeObj[i].transform.FindChild("Rock2").gameObject.SetActive(true);
                UIEventListener.Get(RaidGradeObj[i]).onClick = null;
            }
        }

        // Reward slots are drawn for all five grades of this mode, not only the selected one.
        RaidResultItem();

        UseCountText2.text = string.Format(LocaleManager.Instance.Text(104), NowData.JewelCount.ToString());
        UseCountText3.text = string.Format(LocaleManager.Instance.Text(104), NowData.KeyCount.ToString());
        UseCountText4.text = string.Format(LocaleManager.Instance.Text(105), GameManager.RAIDRESETCOST.ToString());
        ResetUI();
        // Calls the click handler again with the selected grade's object, so the highlight and
        // prices are set in one place.
        RaidSelectClick(RaidGradeObj[(int)RaidSelect[m_iMode]]);
    }
	
	
	/// <summary>
	/// For each grade of the current mode, writes the class range from that grade's table row into
	/// its second label. Reward slots Item_1 to Item_6 are shown only where that reward's maximum
	/// count is not zero.
	/// </summary>
	public void RaidResultItem(){

        RaidData NewData = new RaidData();
        //아이템 정보 표시
        for (int i = 0; i < RaidItemImg.Length; i++)
        {
            NewData = DataReader.Instance.RaidDataDic[m_iMode * 1000 + i + 1];
            RaidTextColor2[i].text = string.Format(LocaleManager.Instance.Text(106), NewData.uClass.MIN, NewData.uClass.MAX);
            string ObjName;

            // 최대 보상개수가 0이 아니면 보상 아이템을 표시해줌
            for (int j = 0; j < 6; j++)
            {
                ObjName = string.Format("Item_{0}", j + 1);
                if (NewData.aReward[j].MAX_COUNT != 0)
                {
                    RaidItemImg[i].transform.FindChild(ObjName).gameObject.SetActive(true);
                }
                else
                {
					RaidItemImg [i].transform.FindChild (ObjName).gameObject.SetActive(false);
                }
            }
        }
	}

	/// <summary>
	/// Passes the current mode to every tab that is set and skips null entries.
	/// </summary>
	private void ApplyModeToTab(int iMode)
    {
        for (int i = 0; i < m_alpTabButton.Length; i++)
        {
            if (m_alpTabButton[i])
            {
                m_alpTabButton[i].OnChangeSelect(m_iMode);
            }
        }
    }
	
	public void RaidReSetClick(GameObject obj){
		// With one or fewer stored resets, the confirmation only reports that none are left (type
		// 3) and offers no reset.
		if (UserData.GameData.UserRaidReset - 1 <= 0) {
			SelectType = 3;
		} else {
			SelectType = 0;
		}
		SetDoublePopup (SelectType);
	}

	public void RaidHeartClick(GameObject obj){
		SelectType = 1;
		SetDoublePopup (SelectType);
	}
	
	public void RaidTokenClick(GameObject obj){
		SelectType = 2;
		SetDoublePopup (SelectType);
	}
	
	public void SetDoublePopup(int Type){
		// ResetTextObj starts hidden and is shown only when the player can pay for a reset.
		DoubblePopup.SetActive (true);
		ResetTextObj.SetActive (false);
		if (Type == 0) {
			if (UserData.GameData.UserJewel >= GameManager.RAIDRESETCOST) {
				UseCountText.text = string.Format (LocaleManager.Instance.Text(107), GameManager.RAIDRESETCOST.ToString());
				ResetTextObj.SetActive (true);
			} else {
				UseCountText.text = LocaleManager.Instance.Text(110);
			}
		} else if (Type == 1) {
			// A grade already cleared in this mode shows the same message in both the jewel and
			// key branches, and that check comes before any balance check.
			if (UserData.GameData.UserRaidInfo[m_iMode * GameManager.iRaidStageNumPerMode + (int)RaidSelect[m_iMode]].isClear) {
				UseCountText.text = LocaleManager.Instance.Text(112);
			} else if (UserData.GameData.UserJewel >= NowData.JewelCount) {
				UseCountText.text = string.Format (LocaleManager.Instance.Text(108), NowData.JewelCount.ToString());
			} else {
				UseCountText.text = LocaleManager.Instance.Text(110);
			}
		} else if (Type == 2) {
			if (UserData.GameData.UserRaidInfo[m_iMode * GameManager.iRaidStageNumPerMode + (int)RaidSelect[m_iMode]].isClear) {
				UseCountText.text = LocaleManager.Instance.Text(112);
			} else if (UserData.GameData.UserRaidTicket >= NowData.KeyCount) {
				UseCountText.text = string.Format (LocaleManager.Instance.Text(109), NowData.KeyCount.ToString());
			} else {
				UseCountText.text = LocaleManager.Instance.Text(111);
			}
		}
		else if (Type == 3){
			UseCountText.text = LocaleManager.Instance.Text(113);
		}

		// The OK and Back handlers are bound again each time the confirmation opens; OkClick reads
		// SelectType to know which action was confirmed.
		UIEventListener.Get (RaidStartBtn).onClick = OkClick;
		UIEventListener.Get (BackPopupBtn).onClick = BackClick;
	}
	
	public void RaidSelectClick(GameObject obj){

		// The grade comes from the clicked object's name, Grade_1 to Grade_5. Any other name keeps
		// the previous choice but still refreshes the prices and highlight.
		switch (obj.name) {
		case "Grade_1":
                RaidSelect[m_iMode] = RaidGrade.RAID_1;
			break;
		case "Grade_2":
                RaidSelect[m_iMode] = RaidGrade.RAID_2;
			break;
		case "Grade_3":
                RaidSelect[m_iMode] = RaidGrade.RAID_3;
			break;
		case "Grade_4":
                RaidSelect[m_iMode] = RaidGrade.RAID_4;
			break;
		case "Grade_5":
                RaidSelect[m_iMode] = RaidGrade.RAID_5;
			break;
		}

        // Shares the choice with InGameScene, which RaidResultPopup reads to find the raid row and
        // the clear flag.
        InGameScene.Instance.SelectRaid[m_iMode] = (int)RaidSelect[m_iMode];
        NowData = DataReader.Instance.RaidDataDic[m_iMode * 1000 + (int)RaidSelect[m_iMode] + 1];
        UseCountText2.text = string.Format(LocaleManager.Instance.Text(104), NowData.JewelCount.ToString());
        UseCountText3.text = string.Format(LocaleManager.Instance.Text(104), NowData.KeyCount.ToString());

        // Unlike NowDataInfo, this loop leaves the clear marks alone, so they keep the state
        // NowDataInfo set.
        for (int a = 0; a < RaidGradeImg.Length; a++)
        {
            if (a == (int)RaidSelect[m_iMode])
            {
                RaidGradeImg[a].spriteName = "raid_common_01";
                m_lpRaidGradeTitleColor[a].Change(1);

                RaidTextColor1[a].color = new Color(111.0f / 255.5f, 56.0f / 255.5f, 16.0f / 255.5f);
                RaidTextColor1[a].effectColor = new Color(238.0f / 255.5f, 167.0f / 255.5f, 53.0f / 255.5f);

                RaidTextColor2[a].color = new Color(111.0f / 255.5f, 56.0f / 255.5f, 16.0f / 255.5f);
                RaidTextColor2[a].effectColor = new Color(238.0f / 255.5f, 167.0f / 255.5f, 53.0f / 255.5f);
                RaidRockImg[a].gameObject.SetActive(false);
            }
            else
            {
                RaidGradeImg[a].spriteName = "raid_common_02";
                m_lpRaidGradeTitleColor[a].Change(0);

                RaidTextColor1[a].color = new Color(39.0f / 255.5f, 27.0f / 255.5f, 27.0f / 255.5f);
                RaidTextColor1[a].effectColor = new Color(110.0f / 255.5f, 94.0f / 255.5f, 94.0f / 255.5f);

                RaidTextColor2[a].color = new Color(39.0f / 255.5f, 27.0f / 255.5f, 27.0f / 255.5f);
                RaidTextColor2[a].effectColor = new Color(110.0f / 255.5f, 94.0f / 255.5f, 94.0f / 255.5f);
                RaidRockImg[a].gameObject.SetActive(true);
            }
        }
	}
	
	public void OkClick(GameObject obj){
		// Each branch checks the balance or cleared state again rather than relying on the message
		// shown, and closes the confirmation whether or not anything is spent.
		if (SelectType == 0) {
			if (UserData.GameData.UserJewel >= GameManager.RAIDRESETCOST) {
				// A reset sets every mode's unlocked level to the value returned by RaidOpenLevel.
				for(int i = 0 ; i < UserData.GameData.aUserRaidLevel.Length ; ++i)
				{
					UserData.GameData.aUserRaidLevel[i] = DataReader.Instance.RaidOpenLevel();
				}

				// For each grade j, clears the flag and gauge of stage j in the first two mode
				// blocks of the flat list.
				for(int j = 0; j<RaidClearImg.Length; j++){
					UserData.GameData.UserRaidInfo[j].isClear = false;
					UserData.GameData.UserRaidInfo[j].RaidGauge = "0";
					
					UserData.GameData.UserRaidInfo[GameManager.iRaidStageNumPerMode + j].isClear = false;
					UserData.GameData.UserRaidInfo[GameManager.iRaidStageNumPerMode + j].RaidGauge = "0";
					RaidClearImg[j].gameObject.SetActive(false);
				}
				UserData.GameData.UserJewel -= GameManager.RAIDRESETCOST;
				UserData.GameData.UserRaidReset--;
                ResetUI();
                // Sets each mode's selection from the new levels, using the same level-to-grade
                // mapping as Awake, so NowDataInfo redraws from the reset state.
                for (int i = 0; i < RaidSelect.Length; ++i)
                {
                    RaidSelect[i] = (RaidGrade)UserData.GameData.aUserRaidLevel[i] - 1;
                }
                NowDataInfo();
				DoubblePopup.SetActive(false);
			} else {
				DoubblePopup.SetActive(false);
			}
		} else if (SelectType == 1) {
			if (UserData.GameData.UserRaidInfo[m_iMode * GameManager.iRaidStageNumPerMode + (int)RaidSelect[m_iMode]].isClear) {
				DoubblePopup.SetActive(false);
				return;
			}
			if (UserData.GameData.UserJewel >= NowData.JewelCount) {
				UserData.GameData.UserJewel -= NowData.JewelCount;
				DoubblePopup.SetActive(false);

				// Opens the raid and closes this popup; the key branch below also calls
				// RaidTicketSet after spending keys.
				GameUIScene.Instance.RaidOpen();
				PopupControl.Instance.PopupDestroy();
			} else {
				DoubblePopup.SetActive(false);
			}
		} else if (SelectType == 2) {
			if (UserData.GameData.UserRaidInfo[m_iMode * GameManager.iRaidStageNumPerMode + (int)RaidSelect[m_iMode]].isClear) {
				DoubblePopup.SetActive(false);
				return;
			}
			if (UserData.GameData.UserRaidTicket >= NowData.KeyCount) {
				UserData.GameData.UserRaidTicket -= NowData.KeyCount;
				DoubblePopup.SetActive(false);
				
                GameUIScene.Instance.RaidTicketSet();
				GameUIScene.Instance.RaidOpen();
				PopupControl.Instance.PopupDestroy();
			} else {
				DoubblePopup.SetActive(false);
			}
		}
		else if (SelectType == 3){
			DoubblePopup.SetActive(false);
		}
	}
	
	public void BackClick(GameObject obj){
		DoubblePopup.SetActive (false);
	}

	public void BackClick2(GameObject obj){
        PopupControl.Instance.PopupDestroy();
	}

	public void OnTabClick(int iCode)
	{
		// The special mode requires class OPEN_RAID_SPECIAL_CLASS or higher. Below that, a result
		// popup states the requirement and the mode stays unchanged.
		if (iCode == (int)MODE.SPECIAL && UserData.GameData.Class < GameManager.OPEN_RAID_SPECIAL_CLASS)
		{
			PopupControl.Instance.Result2Popup();
			ResultPopup.Instance.SetInfo(ResultPopup.TYPE.CLASS_FAIL, string.Format(LocaleManager.Instance.Text(216), GameManager.OPEN_RAID_SPECIAL_CLASS));
			return;
		}

		m_iMode = iCode;
        // Stored on the scene, which is where Start reads the mode when a popup is created.
        InGameScene.Instance.iSelectedRaidMode = m_iMode;

		ApplyModeToTab(m_iMode);
		
		NowDataInfo();
	}
}
