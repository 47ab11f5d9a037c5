/*
 * Drives the tower-mode HUD: countdown timer, enemy progress, slay count, raid-ticket cost and the
 * begin, auto-begin and exit buttons. Init prepares everything for a stage. TowerMode then pushes
 * updates through TimerValue, ProgressValue, UpdateSlayCount and the Msg* handlers. One label,
 * m_lpAutoBeginTimer, is shared: it shows the red auto-begin countdown and, for a set time, a cyan
 * summary of the last clear. Button clicks are forwarded to TowerMode through SendMessage.
 */
using UnityEngine;
using System.Text;

public class TowerUIList : MonoBehaviour
{
    #region Singleton
    static TowerUIList _Instance;
    public static TowerUIList Instance
    {
        get
        {
            // Cached scene lookup; stays null until a TowerUIList exists.
            if (_Instance == null)
                _Instance = FindObjectOfType(typeof(TowerUIList)) as TowerUIList;
            return _Instance;
        }
    }
    #endregion

    #region Inspactor
    [SerializeField] GameObject ExitBtn;
    [SerializeField] GameObject BeginBtn;
    [SerializeField] GameObject AutoBeginBtn;
    [SerializeField] UILabel m_lpAutoBeginTimer;
    [SerializeField] UISprite TimerBar;
    [SerializeField] UILabel TimerText;
    [SerializeField] UISprite EnemyHPBar;
    [SerializeField] UILabel EnemyHPText;
    [SerializeField] UILabel m_lpSlayCount;
    [SerializeField] UISprite TicketIcon;
    [SerializeField] UILabel TicketCnt;
    [SerializeField] TowerModeResultDlg m_lpResultDlg;
    #endregion

    /// <summary>
    /// Only written through the iEnemyMax setter and read by UpdateSlayCount as the denominator.
    /// </summary>
    int m_iEnemyMax = 0;
    /// <summary>
    /// The first five entries are the stage rewards from TowerStageData.aiReward.
    /// </summary>
    [SerializeField] UILabel[] ResultItem = new UILabel[5];

    // Use this for initialization
    public void Init(TowerStageData lpData, float fLimitTerm)
    {
        // Sets up the HUD for a stage. The begin button is re-evaluated through ApplyBeginBtn,
        // which may leave it without a click handler. The timer starts full at fLimitTerm, and the
        // reward labels are filled in. The slay count shows "000/000" until the first
        // UpdateSlayCount.
        UIEventListener.Get(ExitBtn).onClick = ExitClick;

        ApplyBeginBtn();
        UIEventListener.Get(AutoBeginBtn).onClick = AutoBeginClick;
        ApplyAutoBtn();
        if (m_lpAutoBeginTimer)
        {
            m_lpAutoBeginTimer.gameObject.SetActive(false);
        }
        TimerBar.fillAmount = 1f;
        TimerText.text = SetCoolTime((int)fLimitTerm);
        EnemyHPBar.fillAmount = 1f;
        EnemyHPText.text = SetCoolTime((int)fLimitTerm);

        // Locale text 201 is a format string filled with the required ticket amount and the
        // tickets owned.
        TicketCnt.text = string.Format(LocaleManager.Instance.Text(201), TowerMode.Instance.iNeedRaidKeyAmount, UserData.GameData.UserRaidTicket);
        
        RepositionTicketIcon();

        int i = 0;
        for (; i < 5; ++i)
        {
            if (ResultItem[i])
            {
                SharpBag.Math.BigDecimal lpNum = SharpBag.Math.BigDecimal.ParseExponent(lpData.aiReward[i]);
                // Values under 1,000,000 are shown as they are. Larger ones, or short values whose
                // text exceeds 6 characters, go through GameManager.ChangeMoney.
                string lpStr = lpNum < 1000000 ? lpNum.ToString() : GameManager.ChangeMoney(lpNum.ToString());
                if(lpStr.Length > 6)
                    lpStr = GameManager.ChangeMoney(lpNum.ToString());

                // Reward slots 3 and 4 get a " x 2" suffix while the matching doubler's limit time
                // is set (Ticks above 0).
                if (i == 3 && UserData.GameData.rSlateX2LimitUtcTime.Ticks > 0)
                    lpStr += " x 2";

                if (i == 4 && UserData.GameData.rExpX2LimitUtcTime.Ticks > 0)
                    lpStr += " x 2";

                ResultItem[i].text = lpStr;
            }
        }

        // i is 5 after the first loop, so this only sets "0" on entries past the fifth, which
        // exist only if the serialized array is longer.
        if (UserData.GameData.rSlateX2LimitUtcTime.Ticks <= 0)
        {
            for(; i < ResultItem.Length; ++i)
            {
                if(ResultItem[i])
                    ResultItem[i].text = "0";
            }
        }

        if(m_lpResultDlg)
        {
            // Makes this object the dialog's notify target.
            m_lpResultDlg.mNortifyTarget = gameObject;
            m_lpResultDlg.SetActive(false);
        }

        if(m_lpSlayCount)
        {
            m_lpSlayCount.gameObject.SetActive(true);
            m_lpSlayCount.text = "000/000";
        }
    }
    
    public void RaidTicketSet()
    {
        TicketCnt.text = string.Format(LocaleManager.Instance.Text(201), TowerMode.Instance.iNeedRaidKeyAmount, UserData.GameData.UserRaidTicket);

    }

    /// <summary>
    /// Places the ticket icon to the left of the ticket count. Its x is the count's x minus half of
    /// the two widths combined; widths of 100 and 40 with the count at x 0 put the icon at -70. Its
    /// y and z are kept. It is virtual so a subclass can change the layout.
    /// </summary>
    protected virtual void RepositionTicketIcon()
    {
        if (!TicketIcon)
            return;

        if (!TimerText) 
            return;

        Vector3 lpTempVector = TicketIcon.transform.localPosition;

        TicketIcon.transform.localPosition = new Vector3(
            -((TicketCnt.width + TicketIcon.width) * 0.5f) + TicketCnt.transform.position.x,

            lpTempVector.y,
            lpTempVector.z);
    }

    private void ApplyBeginBtn()
    {
        if (BeginBtn)
        {
            // Begin is enabled only when TowerMode reports ready and the player owns at least the
            // required raid tickets. When disabled the click handler is removed, so the button
            // does nothing.
            bool bEnableTimerMode = (TowerMode.Instance.IsReady() && UserData.GameData.UserRaidTicket >= TowerMode.Instance.iNeedRaidKeyAmount);

            BeginBtn.SendMessage("MsgOnOff", bEnableTimerMode);
            UIEventListener.Get(BeginBtn).onClick = bEnableTimerMode ? BeginClick : (UIEventListener.VoidDelegate)null;
        }
    }

    private void ApplyAutoBtn()
    {
        if (AutoBeginBtn)
        {
            AutoBeginBtn.SendMessage("MsgOnOff", UserData.GameData.bAutoTowerModeBegin);
        }
    }

    /// <summary>
    /// Formats whole seconds as hh:mm:ss from the TimeSpan components; 3725 gives "01:02:05".
    /// </summary>
    public string SetCoolTime(int TimeValue)
    {
        System.TimeSpan ts = System.TimeSpan.FromSeconds(TimeValue);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
    }

    /// <summary>
    /// value is seconds left and rate is the bar fill from 0 to 1.
    /// </summary>
    public void TimerValue(float value, float rate)
    {
        TimerText.text = SetCoolTime((int)value);
        TimerBar.fillAmount = rate;
    }

    public void ProgressValue(string value, string max, float rate)
    {
        EnemyHPText.text = string.Format("{0}/{1}", value, max);
        EnemyHPBar.fillAmount = rate;
    }

    /// <summary>
    /// Adding 0.9 before taking whole seconds makes most fractions round up: 2.3 shows 3, while
    /// 2.05 shows 2. The label is shown on the first call and tinted red to tell it apart from the
    /// cyan win summary.
    /// </summary>
    public void UpdateAutoBeginTimer(float fRenainTime)
    {
        if (!m_lpAutoBeginTimer)
            return;

        if (!m_lpAutoBeginTimer.gameObject.activeSelf)
            m_lpAutoBeginTimer.gameObject.SetActive(true);

        System.TimeSpan ts = System.TimeSpan.FromSeconds(fRenainTime + .9f);
        m_lpAutoBeginTimer.text = string.Format(LocaleManager.Instance.Text(202), ts.Seconds);
        m_lpAutoBeginTimer.color = Color.red;
    }

    public int iEnemyMax
    {
        set
        {
            m_iEnemyMax = value;
        }
    }

    public void UpdateSlayCount(int iSlayCount)
    {
        if (!m_lpSlayCount)
            return;

        m_lpSlayCount.text = string.Format("{0}/{1}", iSlayCount, m_iEnemyMax);
    }

    /// <summary>
    /// Returns false when no dialog is assigned, so the caller knows nothing was shown.
    /// </summary>
    public bool OpenResultDlg(TowerMode.TowerModeResult pResult)
    {
        if (!m_lpResultDlg)
            return false;

        m_lpResultDlg.Open(pResult);
        m_lpResultDlg.SetActive(true);

        return true;
    }

    public void CloseResultDlg()
    {
        if (m_lpResultDlg)
            m_lpResultDlg.SetActive(false);

        // DontRequireReceiver keeps this from logging an error when TowerMode has no
        // MsgResultDlgClosed handler.
        TowerMode.Instance.SendMessage("MsgResultDlgClosed", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Borrows the auto-begin label to show a clear summary. lTicks are TimeSpan ticks, so the text
    /// reads, for example, "Clear Level 12", "00:03:07" and "Slay 45" on three lines.
    /// </summary>
    public void OpenTempWinResult(TowerMode.TowerModeResult pResult, float fShowTerm)
    {
        if (!m_lpAutoBeginTimer)
            return;

        StringBuilder sbStr = new StringBuilder();

        sbStr.Append("Clear Level ");
        sbStr.Append(pResult.iStage);
        sbStr.Append("\n");
        
        System.TimeSpan ts = new System.TimeSpan(pResult.lTicks);
        sbStr.AppendFormat("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);

        sbStr.Append("\nSlay ");
        sbStr.Append(pResult.iNumSlayUnit);

        m_lpAutoBeginTimer.text = sbStr.ToString();
        m_lpAutoBeginTimer.color = Color.cyan;
        m_lpAutoBeginTimer.gameObject.SetActive(true);

        // Invoke calls by method name, so renaming CloseTempWinResult would silently stop the
        // delayed hide.
        Invoke("CloseTempWinResult", fShowTerm);
    }

    /// <summary>
    /// Hides the shared label whatever it shows at that moment.
    /// </summary>
    private void CloseTempWinResult()
    {
        if (m_lpAutoBeginTimer)
            m_lpAutoBeginTimer.gameObject.SetActive(false);
    }

    #region Button Events
    public void ExitClick(GameObject obj)
    {
        PopupControl.Instance.BasePopup();
        BasePopup.Instance.SetInfo(BasePopup.TYPE.TOWER_CLOSE);
    }

    public void BeginClick(GameObject obj)
    {
        // Re-applied right after the message so the button reflects TowerMode's state once play
        // begins.
        TowerMode.Instance.SendMessage("MsgPlayGame");
        ApplyBeginBtn();
    }

    public void AutoBeginClick(GameObject obj)
    {
        // Sends the toggled flag but changes no UI itself; the button updates when
        // MsgAutoBeginApply arrives.
        TowerMode.Instance.SendMessage("MsgAutoBegin", !UserData.GameData.bAutoTowerModeBegin);
    }
    #endregion

    /// <summary>
    /// Called when a game begins: refreshes the begin button and drops any auto-begin countdown.
    /// </summary>
    private void MsgBeginGame()
    {
        ApplyBeginBtn();
        if (m_lpAutoBeginTimer)
        {
            m_lpAutoBeginTimer.gameObject.SetActive(false);
        }
    }

    private void MsgAutoBeginApply()
    {
        ApplyAutoBtn();
        // Turning auto-begin off also removes the countdown.
        if (!UserData.GameData.bAutoTowerModeBegin)
        {
            m_lpAutoBeginTimer.gameObject.SetActive(false);
        }
    }

    private void MsgAutoBeginTimer(float fRemainTime)
    {
        UpdateAutoBeginTimer(fRemainTime);  
    }

    private void MsgCloseResultDlg(GameObject pSender)
    {
        CloseResultDlg();
    }
}
