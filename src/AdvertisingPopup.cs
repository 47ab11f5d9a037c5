/*
 * Shows a promotional popup and decides whether it should appear again. CheckLaunch allows it when
 * no date is stored or the stored yyyyMMdd date is more than a week old, and ExitBtnClick stores
 * today's date only when the check box is ticked. GoBtnClick reads one row of the ad table and
 * passes this popup's close callback on to a thank-you result popup. It grants the row's jewel
 * reward when AdListCheck reports false for the ad, then opens the ad's URL.
 */
using System.Globalization;
using UnityEngine;
using System;

public class AdvertisingPopup : MonoBehaviour
{
    /// <summary>
    /// Cached on first access by a scene search; OnClose clears it when this instance closes, so
    /// the next access searches again.
    /// </summary>
    private static AdvertisingPopup _Instance;
    public static AdvertisingPopup Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(AdvertisingPopup)) as AdvertisingPopup;
            }

            return _Instance;
        }
    }
    
    /// <summary>
    /// Example: if the stored date is D, then on D+7 the test D+7 &lt; today is false, and from D+8
    /// onward it returns true. ParseExact throws FormatException if the stored text is not exactly
    /// yyyyMMdd.
    /// </summary>
    public static bool CheckLaunch()
    {
        if (string.IsNullOrEmpty(UserData.GameData.Advertising))
        {
            return true;
        }

        DateTime pastDate = DateTime.ParseExact(UserData.GameData.Advertising, "yyyyMMdd", CultureInfo.InvariantCulture);

        if (pastDate.AddDays(7) < DateTime.Today)
        {
            return true;
        }

        return false;
    }


    [SerializeField]
    private GameObject CheckBtn;
    [SerializeField]
    private UISprite CheckIcon;
    /// <summary>
    /// Toggled by the check button and read only in ExitBtnClick, to decide whether today's date is
    /// saved.
    /// </summary>
    private bool isCheck = false;
    [SerializeField]
    private GameObject GoBtn;
    /// <summary>
    /// Row in DataReader.Instance.AdDataList; GoBtnClick checks it lies in 0..Count-1 before
    /// indexing.
    /// </summary>
    [SerializeField]
    private int AdTableIndex;
    [SerializeField]
    private GameObject CafeBtn;
    [SerializeField]
    private GameObject ExitBtn;

    /// <summary>
    /// Run by OnClose. GoBtnClick moves it to the result popup and clears it here, so only that
    /// popup runs it.
    /// </summary>
    private Action m_lpCloseHandle;

    public void RegistCloseHandle( Action lpHandleProc )
    {
        m_lpCloseHandle = lpHandleProc;
    }
    
    private void OnClose()
    {
        if (_Instance == this)
            _Instance = null;
        
        if ( m_lpCloseHandle != null)
            m_lpCloseHandle.Invoke();
    }
    
    void Start()
    {
        UIEventListener.Get(GoBtn).onClick                  = GoBtnClick;
        UIEventListener.Get(CafeBtn).onClick                = CafeClick;
        UIEventListener.Get(CheckBtn).onClick               = CheckBtnClick;
        UIEventListener.Get(ExitBtn).onClick                = ExitBtnClick;

    }
    void CheckBtnClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        isCheck = !isCheck;
        // The icon's visibility always mirrors isCheck after each click.
        if(isCheck)
        {
            CheckIcon.gameObject.SetActive(true);
        }
        else
        {
            CheckIcon.gameObject.SetActive(false);
        }
    }
    public void ExitBtnClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        if (isCheck)
        {
            // Month and day are zero-padded to two digits, so month 3 and day 7 become 03 and 07,
            // matching the format CheckLaunch parses.
            string str = DateTime.Now.Year + "" + string.Format("{0:00}", DateTime.Now.Month) + "" + string.Format("{0:00}", DateTime.Now.Day);
            UserData.GameData.Advertising = str;
            DataManager.SaveUserData(SAVEPOINT.VIEWAD, false, true, true, null);
        }
        // Runs whether or not the box is ticked; only the date saving depends on isCheck.
        PopupControl.Instance.PopupDestroy();
    }
    void GoBtnClick(GameObject obj)
    {
        if (AdTableIndex < 0 || AdTableIndex >= DataReader.Instance.AdDataList.Count)
        {
            Debug.LogError("<Color=red>AdvertisingPopup : Wrong Table Index</Color>");
            return;
        }

        AdData adData = DataReader.Instance.AdDataList[AdTableIndex];

        if (adData == null || string.IsNullOrEmpty(adData.URL))
        {
            Debug.LogError("<Color=red>AdvertisingPopup : Wrong table data!!!</Color>");
            return;
        }

        // The click sound plays only after both checks pass, so a click with a bad row makes no
        // sound.
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

        // 광고보상 팝업 추가
        
        Action lpHandle = m_lpCloseHandle;
        m_lpCloseHandle = null;

        PopupControl.Instance.ResultPopup();
        ResultPopup.Instance.SetInfo( ResultPopup.TYPE.THANK_YOU );
        ResultPopup.Instance.RegistCloseHandle( lpHandle);

        // The reward is added only when AdListCheck returns false for this ID. The label refresh
        // happens only while an in-game scene instance exists.
        if (DataReader.Instance.AdListCheck(adData.ID) == false)
        {
            UserData.GameData.UserJewel += adData.Reward;
            if (InGameScene.Instance)
            {
                InGameScene.Instance.ReTextLabel();
            }
        }
        
        // 광고 실행
        Application.OpenURL(adData.URL);
    }
    void CafeClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        Application.OpenURL("http://cafe.naver.com/samplecafe");
    }
    void MsgClose()
    {
        OnClose();
    }
}
