/*
 * Runs the lobby and timed broadcast of the special TV mode: it resets daily mission progress,
 * lists mission rows, shows the cut bar and the next slate reward, and handles free or jewel-paid
 * entry. An entry sets GameManager.STVSCENE to Play, spends a free entry or jewels, unbinds the
 * lobby buttons and starts a countdown coroutine. When the countdown runs out, or the broadcast is
 * cancelled, BroadcastEnd resets the UI through a fade-out and fade-in chain. That chain rebinds
 * the buttons at its end, and then, depending on the auto-end mode, either starts the auto-entry
 * countdown again or closes the screen. Progress, entry counts and currency live in
 * UserData.GameData and are shared with the rest of the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpecialTVList : MonoBehaviour
{
    /// <summary>
    /// Cached lazily by the Instance getter; FindObjectOfType runs only while the cache is null,
    /// and it returns null when no SpecialTVList is active in the scene.
    /// </summary>
    private static SpecialTVList _Instance;
    public static SpecialTVList Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(SpecialTVList)) as SpecialTVList;
            }
            return _Instance;
        }
    }

    /// <summary>
    /// One instantiated row per special mission; SetObjectList builds it on the first call and
    /// later only refreshes it.
    /// </summary>
    public List<GameObject> ObjectList = new List<GameObject>();

    /// <summary>
    /// Set to true for a jewel-paid entry and false for a free entry.
    /// </summary>
    [SerializeField] private bool isJewel;

    [SerializeField] private GameObject CreateObj;
    private UIGrid ObjGrid;
    private UIScrollView ObjScrollView;

    [SerializeField] private UISprite Timebar;
    [SerializeField] private UISprite Cutbar;

    public UILabel TimeLabel;
    public UILabel CutCountLabel;
    public UILabel Compensation;
    public UILabel GetSlateLabel;

    [SerializeField]private GameObject BackBtn;
    [SerializeField]private GameObject InstantEntranceBtn;
    public GameObject FreeEntranceBtn;

    [SerializeField]
    private UIMode m_lpAutoEndModeBtn = null;

    [SerializeField]
    private UIOnOff m_lpAutoGainBtn = null;

    public UISprite FadeImage = null;

    public GameObject WaitiongGameInfo;
    public GameObject StartGameInfo;

    void OnEnable()
    {
        // Builds year, two-digit month and two-digit day into one integer, so any later calendar
        // day yields a larger number than an earlier one.
        string Year = System.DateTime.Now.Year.ToString();
        string Month = string.Format("{0:00}", System.DateTime.Now.Month);
        string Day = string.Format("{0:00}", System.DateTime.Now.Day);
        string Today = Year + Month + Day;
        int Today_Number = int.Parse(Today);

        // A stored day of more than eight digits cannot be a valid day number, so it is zeroed to
        // force the daily reset below.
        if (UserData.GameData.UserMissionCDay > 99999999)
        {
            UserData.GameData.UserMissionCDay = 0;
        }
        // On the first opening of a new day, every special mission's reward flag, the saved enemy
        // HP, the distance and the entry count are reset.
        if (Today_Number > UserData.GameData.UserMissionCDay)
        {
            UserData.GameData.UserMissionCDay = Today_Number;
            UserData.GameData.UserSMissionInfo.Clear();
            for (int i = 0; i < DataReader.Instance.SpecialMissionDataList.Count; ++i)
            {
                UserData.UserSpecialMission UserSData = new UserData.UserSpecialMission();
                // Mission IDs are 20000 plus the list index; AutoGainReward depends on this when
                // it maps an ID back to its slot (ID 20003 maps to index 3).
                UserSData.ID = 20000 + i;
                UserSData.isReward = false;
                UserData.GameData.UserSMissionInfo.Add(UserSData);
            }
            UserData.GameData.UserSpecialHP = "0";
            UserData.GameData.SpecialDistance = 0;
            UserData.GameData.SpecialCount = 0;
        }

        // The scroll view and grid are looked up by child path each time the panel is enabled, so
        // renaming those children breaks the panel.
        ObjScrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        ObjGrid = transform.FindChild("ScrollView/Center").GetComponent<UIGrid>();

        UIEventListener.Get(BackBtn).onClick = BackClick;
        UIEventListener.Get(InstantEntranceBtn).onClick = InstantEntranceClick;
        UIEventListener.Get(FreeEntranceBtn).onClick = FreeEntranceClick;

        Timebar.fillAmount = 0.0f;
        // Multiplying by 0.05 turns the remainder into a fill fraction, so a remainder of 10 gives
        // a half-filled bar.
        Cutbar.fillAmount = ((float)(UserData.GameData.SpecialDistance % GameManager.SPECIALRMAX) * 0.05f);
        CutCountLabel.text = ((UserData.GameData.SpecialDistance % GameManager.SPECIALRMAX).ToString() + " / " + GameManager.SPECIALRMAX.ToString());
        // At distance 0 the reward label reads the fixed key 10019; otherwise the key is distance
        // plus 9999.
        if (UserData.GameData.SpecialDistance == 0)
        {
            GetSlateLabel.text = GameManager.ChangeMoney(DataReader.Instance.SpecialDataDic[10019].Indemnity.ToString());
        }
        else
        {
            // If that entry's indemnity is zero, the loop below checks it and the next 19 keys and
            // shows the first nonzero one; if all are zero, the label keeps its old text.
            if (DataReader.Instance.SpecialDataDic[UserData.GameData.SpecialDistance + 9999].Indemnity == new SharpBag.Math.BigDecimal(0))
            {
                for (int i = 0; i < 20; ++i)
                {
                    if (DataReader.Instance.SpecialDataDic[UserData.GameData.SpecialDistance + 9999 + i].Indemnity != new SharpBag.Math.BigDecimal(0))
                    {
                        GetSlateLabel.text = GameManager.ChangeMoney(DataReader.Instance.SpecialDataDic[UserData.GameData.SpecialDistance + 9999 + i].Indemnity.ToString());
                        break;
                    }
                }
            }
            else
            {
                GetSlateLabel.text = GameManager.ChangeMoney(DataReader.Instance.SpecialDataDic[UserData.GameData.SpecialDistance + 9999].Indemnity.ToString());
            }
        }

        // Buttons are bound first, then the free button is unbound when no free entries remain.
        ApplyFreeEntranceBtn();

        if (UserData.GameData.SpecialOpen <= 0)
        {
            UIEventListener.Get(FreeEntranceBtn).onClick = null;
        }

        m_lpAutoGainBtn.ChangeState(UserData.GameData.bAutoGainSpecialReward);
        UIEventListener.Get(m_lpAutoGainBtn.gameObject).onClick = OnClickAutoGainBtn;

        m_lpAutoEndModeBtn.ChangeState((int)GameManager.eSpecialTVQuit);
        UIEventListener.Get(m_lpAutoEndModeBtn.gameObject).onClick = OnClickAutoEndModeBtn;

        SetObjectList();
        AutoEnterStart();
    }

    /// <summary>
    /// Redraws the free entry button: the count comes from locale text 198, and a charging
    /// countdown is added in parentheses while entries are below the maximum.
    /// </summary>
    public void ApplyFreeEntranceBtn()
    {
        FreeEntranceBtn.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "Common_05";
        string countFormat = string.Format(LocaleManager.Instance.Text(198), UserData.GameData.SpecialOpen.ToString());
        // The GameUIScene check uses Unity's implicit bool, so the countdown is skipped when that
        // scene object is missing or destroyed.
        if (UserData.GameData.SpecialOpen < GameManager.SPECIALMAXCOUNT && GameUIScene.Instance)
            countFormat = countFormat + string.Format("({0})", (TimeString(GameUIScene.Instance.iSpecialChargingTimeValue)));

        FreeEntranceBtn.transform.FindChild("Count").GetComponent<UILabel>().text = countFormat;
    }

    /// <summary>
    /// Each row is named with its mission ID so that SetObject can read the ID back from obj.name.
    /// </summary>
    public void SetObjectList()
    {
        if (ObjectList.Count == 0)
        {
            ObjListInit();
            for (int i = 0; i < DataReader.Instance.SpecialMissionDataList.Count; ++i)
            {
                GameObject AddObj = NGUITools.AddChild(ObjGrid.gameObject, CreateObj);
                AddObj.SetActive(true);
                AddObj.name = DataReader.Instance.SpecialMissionDataList[i].ID.ToString();
                SetObject(AddObj, i);
                ObjectList.Add(AddObj);
            }
        }
        else
        {
            for (int i = 0; i < ObjectList.Count; ++i)
            {
                SetObject(ObjectList[i], i);
            }
        }
        // 180603 add 스페셜 TV 스크롤 관련 버그 개선
        if(ObjectList.Count < 6)
        {
            // With fewer than six rows, row dragging is turned off so the list cannot be scrolled.
            for(int i = 0; i < ObjectList.Count; i++)
            {
                ObjectList[i].GetComponent<UIDragScrollView>().enabled = false;
            }
        }


        // U3 ngui 업데이트로 인한 springpanel 속성 변경(animating)
        if (ObjScrollView.GetComponent<SpringPanel>() != null)
        {
            // The spring panel is aimed at the origin, so the list springs back to its top
            // position when it is rebuilt or refreshed.
            ObjScrollView.GetComponent<SpringPanel>().enabled= true;
            ObjScrollView.GetComponent<SpringPanel>().target = new Vector3(0, 0, 0);
        }
        // Reposition lays out the grid at once instead of waiting for the next update.
        ObjGrid.repositionNow = true;
        ObjGrid.Reposition();
    }

    public void SetObject(GameObject obj, int Index)
    {
        // int.Parse throws if the row name is not a numeric mission ID, and the dictionary lookup
        // throws if the ID has no entry.
        SpecialMissionData SpData = DataReader.Instance.SpecialMissionDataDic[int.Parse(obj.name)];
        obj.GetComponent<SpecialTVObject>().UISet(SpData);
    }

    /// <summary>
    /// Destroys every row and empties the list, which leaves SetObjectList's Count == 0 branch
    /// ready to rebuild them.
    /// </summary>
    public void ObjListInit()
    {
        for (int i = 0; i < ObjectList.Count; ++i)
        {
            NGUITools.Destroy(ObjectList[i]);
        }
        ObjectList.Clear();
    }

    /// <summary>
    /// Leaves special TV completely: the state goes to None, the buttons are unbound so repeated
    /// clicks do nothing, and the auto-entry countdown is stopped before the screen closes.
    /// </summary>
    public void BackClick(GameObject obj)
    {
        GameManager.STVSCENE = SpecialTvState.None;

        UIEventListener.Get(BackBtn).onClick = null;
        UIEventListener.Get(InstantEntranceBtn).onClick = null;
        UIEventListener.Get(FreeEntranceBtn).onClick = null;

        // 180525 add 자동입장 타이머 End
        AutoEnterStop();
        InGameScene.Instance.CloseSpecialTv();
    }

    public void InstantEntranceClick(GameObject obj)
    {
        // Once the distance reaches the number of special data entries, the mode is treated as
        // cleared and no entry is offered.
        if (UserData.GameData.SpecialDistance >= DataReader.Instance.SpecialDataList.Count)
        {
            PopupControl.Instance.ResultPopup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.SPECIAL_TV_CLEAR);
            return;
        }

        // Jewels are not spent here; with enough of them only a JEWEL_SPECIAL confirmation popup
        // opens, and BroadcastStart(1) deducts them.
        if (UserData.GameData.UserJewel >= GameManager.SPECIALJEWEL)
        {
            PopupControl.Instance.BasePopup();
            BasePopup.Instance.SetInfo(BasePopup.TYPE.JEWEL_SPECIAL);
        }
        else
        {
            PopupControl.Instance.ResultPopup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.JEWEL_ENTERANCE_FAIL);
        }
    }

    /// <summary>
    /// The popup is destroyed in every case; the broadcast starts only if the answer is yes and the
    /// screen is still in the lobby state.
    /// </summary>
    public void SpecialJewelResult(bool isCheck)
    {
        RALRITECIgawHandler.Instance.FirstTimeExperience("SpecialTVPlayJewel");

        PopupControl.Instance.PopupDestroy();

        // The lobby check stops a second start when a broadcast is already running or the screen
        // was left.
        if (GameManager.STVSCENE != SpecialTvState.lobby || !isCheck)
            return;

        GameManager.STVSCENE = SpecialTvState.Play;

        // 180523 add 스페셜 방송 진입전 시작 시점 거리, 시작시 형식에 따른 자동 종료일 수 있으므로 백업
        m_iDistanceBackup = UserData.GameData.SpecialDistance;

        // 180525 add 자동입장 타이머 End
        AutoEnterStop();

        isJewel = true;
        WaitiongGameInfo.SetActive(false);
        StartGameInfo.SetActive(true);

        InGameScene.Instance.SpecialStart();
        BroadcastStart(1);

    }


    /// <summary>
    /// Shared by the free button and the end of the auto-entry countdown, so it rechecks the lobby
    /// state itself.
    /// </summary>
    public void FreeEntranceClick(GameObject obj)
    {
        RALRITECIgawHandler.Instance.FirstTimeExperience("SpecialTVPlayFree");

        if (GameManager.STVSCENE != SpecialTvState.lobby)
            return;

        if (UserData.GameData.SpecialDistance >= DataReader.Instance.SpecialDataList.Count)
        {
            PopupControl.Instance.ResultPopup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.SPECIAL_TV_CLEAR);
            return;
        }

        // With no free entries left, the click does nothing.
        if (UserData.GameData.SpecialOpen > 0)
        {
            GameManager.STVSCENE = SpecialTvState.Play;

            // 180523 add 스페셜 방송 진입전 시작 시점 거리, 시작시 형식에 따른 자동 종료일 수 있으므로 백업
            m_iDistanceBackup = UserData.GameData.SpecialDistance;

            // 180525 add 자동입장 타이머 End
            AutoEnterStop();

            WaitiongGameInfo.SetActive(false);
            StartGameInfo.SetActive(true);
            isJewel = false;

            InGameScene.Instance.SpecialStart();
            BroadcastStart(0);
        }
    }

    /// <summary>
    /// Type 0 spends a free entry, and any other value spends GameManager.SPECIALJEWEL jewels; both
    /// paths then count the entry, update missions, unbind buttons and start the timer.
    /// </summary>
    public void BroadcastStart(int Type)
    {
        // The count is clamped at zero, so a count of 1 goes to 0 and a count already at 0 stays
        // at 0.
        if (Type == 0)
        {
            UserData.GameData.SpecialOpen--;
            if (UserData.GameData.SpecialOpen <= 0)
            {
                UserData.GameData.SpecialOpen = 0;
            }
            
            FreeEntranceBtn.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "Common_05";
            string countFormat = string.Format(LocaleManager.Instance.Text(198), UserData.GameData.SpecialOpen.ToString());
            if (UserData.GameData.SpecialOpen < GameManager.SPECIALMAXCOUNT && GameUIScene.Instance)
                countFormat = countFormat + string.Format("({0})", (TimeString(GameUIScene.Instance.iSpecialChargingTimeValue)));

            FreeEntranceBtn.transform.FindChild("Count").GetComponent<UILabel>().text = countFormat;

            // Recharging is started only when the SPECIALCHARGEING flag shows it is not already
            // running.
            if (!GameManager.SPECIALCHARGEING)
            {
                GameUIScene.Instance.StartSpecialCharging();
            }
        }
        else
        {

            // The jewel total is subtracted without a check here; InstantEntranceClick checks the
            // balance before the confirmation popup.
            UserData.GameData.UserJewel = UserData.GameData.UserJewel - GameManager.SPECIALJEWEL;
            InGameScene.Instance.ReTextLabel();
            FontManager.Instance.CreateFont(1, 5, GameManager.SPECIALJEWEL.ToString(), true);
        }
        // SpecialCount is raised before RenewalMission, so count-type missions see this entry when
        // rewards are checked.
        UserData.GameData.SpecialCount++;
        RenewalMission();
        // The buttons stay unbound for the whole broadcast; EventSetting rebinds them at the end
        // of the fade chain.
        UIEventListener.Get(BackBtn).onClick = null;
        UIEventListener.Get(InstantEntranceBtn).onClick = null;
        UIEventListener.Get(FreeEntranceBtn).onClick = null;

        StartBroadcastTimer();
    }

    /// <summary>
    /// Switches the free button sprite to Common_08 once no entries remain and rebuilds the count
    /// label; this method never switches it back.
    /// </summary>
    public void CoolTimeUI(int TimeValue)
    {
        if (UserData.GameData.SpecialOpen <= 0)
        {
            Instance.FreeEntranceBtn.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "Common_08";
        }

        string countFormat = string.Format(LocaleManager.Instance.Text(198), UserData.GameData.SpecialOpen.ToString());
        if (UserData.GameData.SpecialOpen < GameManager.SPECIALMAXCOUNT && GameUIScene.Instance)
            countFormat = countFormat + string.Format("({0})", (TimeString(GameUIScene.Instance.iSpecialChargingTimeValue)));

        FreeEntranceBtn.transform.FindChild("Count").GetComponent<UILabel>().text = countFormat;
    }

    private void UpdateTimeBar(float value)
    {
        Timebar.fillAmount = value;
    }

    /// <summary>
    /// Called when the countdown ends, with bPlayerAlive true, and from OnCancelSpecialTV, with
    /// both flags false; it stores the enemy HP and returns the screen to the lobby state.
    /// </summary>
    public void BroadcastEnd(bool bClear, bool bPlayerAlive)
    {
        StopBroadcastTimer();
        m_fBroadcastTime = 0.0f;
        TimeLabel.text = TimeString(0);

        // The lobby state is restored here, so FreeEntranceClick and AutoEnterTimer can start a
        // new broadcast.
        GameManager.STVSCENE = SpecialTvState.lobby;
        UserData.GameData.UserSpecialHP = InGameScene.Instance.SpecialEnemyHp.ToString();

        // Stage progress is reported only when the player survived, using SpecialCount plus one.
        if (bPlayerAlive)
        {
            MissionManager.AddStageClearCount(TvState.SpecialTv, 1);
            MissionManager.OnChangeStage(TvState.SpecialTv, ( UserData.GameData.SpecialCount + 1 ));
        }

        InGameScene.Instance.PlayerAttackStop();
        InGameScene.Instance.PlayerAni.Idle();

        for (int i = 0; i < InGameScene.Instance.PetAniList.Length; i++)
        {
            if (InGameScene.Instance.PetAniList[i] != null)
            {
                InGameScene.Instance.PetAniList[i].Idle();
            }
        }

        // The fade chain finishes after this method returns: UISetting, EndSpecialTv and
        // EventSetting run about 0.5 s later.
        FadeInPlay();

        Timebar.fillAmount = 0.0f;

        // 180603 add 개발/사측 방침 변경에 의한 자동종료 설정에따른 자동 시작 로직 변경
        if( (int)GameManager.eSpecialTVQuit == 0 )
        {
            AutoEnterStart();
        }
        else if ( GameManager.eSpecialTVQuit == SPECIALTVQUIT.NOKEY && UserData.GameData.SpecialOpen > 0 )
        {
            // In NOKEY mode, auto entry continues only while free entries remain; every other mode
            // closes the screen.
            AutoEnterStart();
        }
        else
        {
            InGameScene.Instance.CloseSpecialTv();
        }
    }

    /// <summary>
    /// Switches the info panels back to the waiting view.
    /// </summary>
    public void UISetting()
    {
        WaitiongGameInfo.SetActive(true);
        StartGameInfo.SetActive(false);
    }

    /// <summary>
    /// Runs as the final iTween callback of the fade chain; the free button is bound only while
    /// free entries remain.
    /// </summary>
    public void EventSetting()
    {
        UIEventListener.Get(BackBtn).onClick = BackClick;
        UIEventListener.Get(InstantEntranceBtn).onClick = InstantEntranceClick;
        if (UserData.GameData.SpecialOpen <= 0)
        {
            UIEventListener.Get(FreeEntranceBtn).onClick = null;
        }
        else
        {
            UIEventListener.Get(FreeEntranceBtn).onClick = FreeEntranceClick;
        }
        
    }

    /// <summary>
    /// A timebar at exactly zero means no broadcast is running (BroadcastEnd and OnEnable both
    /// reset it), so only then is free entry clickable.
    /// </summary>
    public void SetOpenUI()
    {
        if(Timebar.fillAmount == 0.0f)
        {
            UIEventListener.Get(FreeEntranceBtn).onClick = FreeEntranceClick;
        }
        else
        {
            UIEventListener.Get(FreeEntranceBtn).onClick = null;
        }
        ApplyFreeEntranceBtn();
    }

    /// <summary>
    /// The label uses a remainder of 20, while the bar uses SPECIALRMAX; for example, distance 47
    /// gives the label 7 and, for a bar remainder of 7, a fill of 0.35.
    /// </summary>
    public void SetCutBar(int Distance)
    {
        int D_Count = Distance % 20;
        float Amount = (float)(Distance % GameManager.SPECIALRMAX) * 0.05f;
        Cutbar.fillAmount = Amount;
        CutCountLabel.text = D_Count.ToString() + " / " + GameManager.SPECIALRMAX.ToString();
    }

    /// <summary>
    /// The distance recorded at the moment of entering a broadcast.
    /// </summary>
    protected int m_iDistanceBackup;

    /// <summary>
    /// Seconds left in the current broadcast; BroadcastEnd sets it to zero.
    /// </summary>
    private float m_fBroadcastTime;
    public float fBroadcastTime {  get { return m_fBroadcastTime; } }

    /// <summary>
    /// The running countdown coroutine, or null; StartBroadcastTimer and StopBroadcastTimer use it
    /// so that at most one countdown runs.
    /// </summary>
    private IEnumerator m_lpBroadcastTimerProc;


    /// <summary>
    /// Counts down the broadcast length, which is the base special time plus the user's cooldown
    /// stat; with 300 and -30, the length is 270 s.
    /// </summary>
    IEnumerator BroadcastTimer()
    {
        // 180523 Add : 셀러와 셀러부대원 전용 스페셜 TV 휴식기간 감소
        float term = GameManager.SPECIALTIME + (int)GameManager.UserStat[(int)E_USER_STAT.STAT_STV_COOL];
        m_fBroadcastTime = term;
        Debug.Log( string.Format("STV Cool Term : {0} = {1}(Org) + {2}(GameManager.UserStat[13])", term, GameManager.SPECIALTIME, GameManager.UserStat[(int)E_USER_STAT.STAT_STV_COOL]) );

        while(0<m_fBroadcastTime)
        {
            UpdateTimeBar(m_fBroadcastTime / term);
            // Adding 0.999 before truncating rounds the display up, so 4.2 s left shows 00:00:05,
            // and the display reaches 0 only when time has run out.
            TimeLabel.text = TimeString((int)(m_fBroadcastTime + 0.999f));

            float prevtick = Time.time;
            yield return new WaitForSeconds(1.0f);
            // Real elapsed time is subtracted instead of a fixed second, so slow frames or a time
            // scale change do not stretch the broadcast.
            m_fBroadcastTime -= (Time.time-prevtick);
        }
        // The handle is cleared before BroadcastEnd, so a later StartBroadcastTimer can start a
        // new countdown.
        m_lpBroadcastTimerProc = null;
        BroadcastEnd(false, true);
    }

    private void StartBroadcastTimer()
    {
        if(m_lpBroadcastTimerProc == null)
        {
            m_lpBroadcastTimerProc = BroadcastTimer();
            StartCoroutine(m_lpBroadcastTimerProc);
        }
    }

    private void StopBroadcastTimer()
    {
        if(m_lpBroadcastTimerProc != null)
        {
            StopCoroutine(m_lpBroadcastTimerProc);
            m_lpBroadcastTimerProc = null;
        }
    }

    /// <summary>
    /// Only hours, minutes and seconds are shown, and TimeSpan.Hours drops whole days; 3725 s
    /// becomes 01:02:05.
    /// </summary>
    public string TimeString(int TimeValue)
    {
        System.TimeSpan ts = System.TimeSpan.FromSeconds(TimeValue);

        // 초 단위 
        return string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
    }

    /// <summary>
    /// iTween calls FadeValue and FadeOutPlay by their string names, so renaming those methods
    /// silently breaks the fade.
    /// </summary>
    public void FadeInPlay()
    {
        Hashtable Value = new Hashtable();
        Value.Add("from", 0.0f);
        Value.Add("to", 1.0f);
        Value.Add("onupdateTarget", gameObject);
        Value.Add("onupdate", "FadeValue");
        Value.Add("onCompleteTarget", gameObject);
        Value.Add("onComplete", "FadeOutPlay");
        Value.Add("time", 0.5f);
        iTween.ValueTo(gameObject, Value);
    }
    public void FadeValue(float value)
    {
        FadeImage.alpha = value;
    }
    /// <summary>
    /// Runs when the screen is fully covered: the lobby view is reset, the broadcast scene ends,
    /// and EventSetting is queued for the end of the fade.
    /// </summary>
    public void FadeOutPlay()
    {
        UISetting();
        InGameScene.Instance.EndSpecialTv();
        Hashtable Value = new Hashtable();
        Value.Add("from", 1.0f);
        Value.Add("to", 0.0f);
        Value.Add("onupdateTarget", gameObject);
        Value.Add("onupdate", "FadeValue");
        Value.Add("onCompleteTarget", gameObject);
        Value.Add("onComplete", "EventSetting");
        Value.Add("time", 0.5f);
        iTween.ValueTo(gameObject, Value);
    }
    /// <summary>
    /// Rewards are claimed before the rows refresh, so each row shows the updated isReward flags.
    /// </summary>
    public void RenewalMission()
    {
        if(UserData.GameData.bAutoGainSpecialReward)
        {
            AutoGainReward();
        }

        for (int i = 0; i < ObjectList.Count; ++i)
        {
            ObjectList[i].GetComponent<SpecialTVObject>().MissionDataSet();
        }
    }

    /// <summary>
    /// Adds up the rewards of every unclaimed mission whose target is met, marks each one claimed
    /// so it pays only once, then grants gems and coins in one step each.
    /// </summary>
    public void AutoGainReward()
    {
        int iGemSum = 0;
        int iCoinSum = 0;

        for (int i = 0; i < DataReader.Instance.SpecialMissionDataList.Count; ++i)
        {
            SpecialMissionData SMissionData = DataReader.Instance.SpecialMissionDataList[i];
            
            int idx = SMissionData.ID - 20000;
            if (UserData.GameData.UserSMissionInfo[idx].isReward == false)
            {
                // Type 1 missions compare against the entry count, and all other types compare
                // against the distance.
                if (SMissionData.Type == 1)
                {
                    if (UserData.GameData.SpecialCount >= SMissionData.Count)
                    {
                        if (SMissionData.IndemnityType == 1)
                        {
                            iGemSum += SMissionData.Indemnity;
                        }
                        else
                        {
                            iCoinSum += SMissionData.Indemnity;
                        }
                        UserData.GameData.UserSMissionInfo[idx].isReward = true;
                    }
                }
                else
                {
                    if (UserData.GameData.SpecialDistance >= SMissionData.Count)
                    {
                        if (SMissionData.IndemnityType == 1)
                        {
                            iGemSum += SMissionData.Indemnity;
                        }
                        else
                        {
                            iCoinSum += SMissionData.Indemnity;
                        }
                        UserData.GameData.UserSMissionInfo[idx].isReward = true;
                    }
                }
            }
        }

        if(iGemSum > 0)
        {
            UserData.GameData.UserJewel = UserData.GameData.UserJewel + iGemSum;
            FontManager.Instance.CreateFont(0, 5, iGemSum.ToString(), true);
        }

        if(iCoinSum > 0)
        {
            UserData.GameData.SpecialCoin += iCoinSum;

            // Totals below 100000 are shown as plain digits, and larger ones pass through
            // GameManager.ChangeMoney.
            InGameScene.Instance.FanLetter.text = ( UserData.GameData.SpecialCoin < 100000 ) ? UserData.GameData.SpecialCoin.ToString() : GameManager.ChangeMoney(UserData.GameData.SpecialCoin.ToString());
            FontManager.Instance.CreateFont(0, 13, iCoinSum.ToString(), true);
        }
    }

    /// <summary>
    /// Looks at keys from distance plus 10000 through the next 19 keys, skips missing ones, and
    /// shows the first nonzero indemnity, or "0" if none is found.
    /// </summary>
    public void UpdateSlateText()
    {
        int iDist = UserData.GameData.SpecialDistance + 10000;

        for(int i = 0; i < 20; ++i)
        {
            if (!DataReader.Instance.SpecialDataDic.ContainsKey(iDist + i))
                continue;

            SharpBag.Math.BigDecimal Indemnity = DataReader.Instance.SpecialDataDic[iDist + i].Indemnity;
            if (Indemnity != new SharpBag.Math.BigDecimal(0))
            {
                GetSlateLabel.text = GameManager.ChangeMoney(DataReader.Instance.SpecialDataDic[iDist + i].Indemnity.ToString());
                return;
            }
        }

        GetSlateLabel.text = "0";
    }

    // 180525 add 자동입장 타이머
    public void AutoEnterStart()
    {
        // Nothing is started once every special entry is cleared.
        if (UserData.GameData.SpecialDistance >= DataReader.Instance.SpecialDataList.Count)
        {
            return;
        }

        // The coroutine is started by its string name because StopCoroutine with a string only
        // stops coroutines started this way.
        StartCoroutine("AutoEnterTimer");
    }

    public void AutoEnterStop()
    {
        GameUIScene.Instance.SpecialSecond.gameObject.SetActive(false);

        StopCoroutine("AutoEnterTimer");
    }

    /// <summary>
    /// Waits GameManager.AUTOENTERTIME seconds, showing the remaining count in the last five
    /// seconds only while free entries remain, then tries a free entry.
    /// </summary>
    IEnumerator AutoEnterTimer()
    {
        int TimeValue = GameManager.AUTOENTERTIME;

        while (TimeValue > 0)
        {
            --TimeValue;
            yield return new WaitForSeconds(1.0f);

            if (TimeValue <= 5 && UserData.GameData.SpecialOpen > 0)
            {
                GameUIScene.Instance.SpecialSecond.gameObject.SetActive(true);
                GameUIScene.Instance.SpecialSecond.text = string.Format(LocaleManager.Instance.Text(115), TimeValue.ToString());
            }
        }

        GameUIScene.Instance.SpecialSecond.gameObject.SetActive(false);
        // FreeEntranceClick checks the lobby state, the cleared state and the remaining entries
        // itself, so this call may do nothing.
        FreeEntranceClick(FreeEntranceBtn);
    }

    public void OnCancelSpecialTV(bool bEndBroadcast = true)
    {
        GameManager.STVSCENE = SpecialTvState.None;

        UIEventListener.Get(BackBtn).onClick = null;
        UIEventListener.Get(InstantEntranceBtn).onClick = null;
        UIEventListener.Get(FreeEntranceBtn).onClick = null;

        AutoEnterStop();
        // BroadcastEnd sets the state back to lobby and may start auto entry again, so both are
        // undone right after it returns.
        if (bEndBroadcast)
        {
            BroadcastEnd(false, false);
            GameManager.STVSCENE = SpecialTvState.None;
            AutoEnterStop();
        }
    }

    public void OnClickAutoGainBtn(GameObject obj)
    {
        UserData.GameData.bAutoGainSpecialReward = !UserData.GameData.bAutoGainSpecialReward;

        m_lpAutoGainBtn.ChangeState(UserData.GameData.bAutoGainSpecialReward);

        if(UserData.GameData.bAutoGainSpecialReward)
        {
            RenewalMission();
        }
    }

    public void OnClickAutoEndModeBtn(GameObject obj)
    {
        int val = (int)GameManager.eSpecialTVQuit + 1;
        GameManager.eSpecialTVQuit = (SPECIALTVQUIT)val;
        // Cycles the auto-end mode by one step and wraps to NONE once the incremented value
        // reaches 3.
        if( val >= 3 )
        {
            GameManager.eSpecialTVQuit = SPECIALTVQUIT.NONE;
        }
        
        m_lpAutoEndModeBtn.ChangeState((int)GameManager.eSpecialTVQuit);
    }

    /// <summary>
    /// Rebuilds the text that depends on the language: the free button label, the mission rows and
    /// the two toggle buttons.
    /// </summary>
    void MsgChangeLanguage()
    {
        ApplyFreeEntranceBtn();

        SetObjectList();
        m_lpAutoGainBtn.ChangeState(UserData.GameData.bAutoGainSpecialReward);
        m_lpAutoEndModeBtn.ChangeState((int)GameManager.eSpecialTVQuit);
    }
}
