/*
 * Season-end popup. If the season is shorter than the minimum number of days, it shows only an OK
 * button. Otherwise it shows the film reward and offers two ways to end the season: SeasonEnd(1),
 * or SeasonEnd(2) when the user has at least 300 jewels. UISet picks a row from the reincarnation
 * table by the corrected day plus a treasure bonus, multiplies its Key by two user stats, and adds
 * pet and cloak bonuses and an "x 2" mark. A coroutine waits for a purchase time limit to clear
 * and then refreshes the count of auto features.
 */
using UnityEngine;
using System.Collections;

using static Define;
using SharpBag.Math;

public class SeasonPopup : MonoBehaviour 
{
    /// <summary>
    /// Searches the scene only while the cached reference is null; OnClose clears it when this
    /// popup closes, so a later popup is found again.
    /// </summary>
    public static SeasonPopup Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = FindObjectOfType(typeof(SeasonPopup)) as SeasonPopup;

            return _Instance;
        }
    }
    public GameObject ExitBtn;
    public GameObject SeasonBtn;
    public GameObject JewelBtn;
    public GameObject OkBtn;
	public UILabel FilmLabel;
	[SerializeField] private UILabel m_lpInfoLabel = null;
    public UILabel AutoWeponUpgradeLabel;

    private static SeasonPopup _Instance;

    #region life cycle

    void Start()
    {
		FilmLabel.text = string.Format( LocaleManager.Instance.Text(166), GameManager.iMinSeasonDays );
		m_lpInfoLabel.text = string.Format( LocaleManager.Instance.Text(167), GameManager.iMinSeasonDays );
        UISet();
        UIEventListener.Get(ExitBtn).onClick = ExitClick;
        UIEventListener.Get(SeasonBtn).onClick = SeasonClick;
        UIEventListener.Get(JewelBtn).onClick = JewelBtnClick;
		UIEventListener.Get(OkBtn).onClick = ExitClick;
    }
    void OnClose()
    {
        if (_Instance == this)
            _Instance = null;
    }
    void MsgClose()
    {
        OnClose();
    }
    #endregion

    #region UI related

    static BigDecimal FilmCount = 0;

    private void UISet()
    {
        Debug.LogFormat("Total Day : {0}", InGameScene.Instance.TotalDays);
        // Too early in the season, only OK shows, and it closes the popup the same way Exit does.
        if(InGameScene.Instance.TotalDays < GameManager.iMinSeasonDays )
        {
            OkBtn.SetActive(true);
            SeasonBtn.SetActive(false);
            JewelBtn.SetActive(false);
            AutoWeponUpgradeLabel.gameObject.SetActive(false);
        }
        else
        {
            OkBtn.SetActive(false);
            SeasonBtn.SetActive(true);
            JewelBtn.SetActive(true);
			int BaseDay = InGameScene.CorrectSeaonDays( InGameScene.Instance.TotalDays );
            int UpDay = 0;
			if( UserData.GameData.UserTreasureInfo[ 2 ].TreasureBuy ) {
					// Applies only when the third treasure has been bought. For example, a
					// SEASON_FILM stat of 1.25 gives (0.25)*100 = 25 extra days; the cast
					// truncates.
					UpDay = (int)( (GameManager.UserStat[(int)USERSTAT.SEASON_FILM] - 1.0m) * 100.0m );
					Debug.LogFormat("Up Day : {0}", UpDay);
				}
			BigDecimal FilmCount;
			// For example, with 100 list entries, BaseDay 90 and UpDay 5, 95 < 100 and case 1 uses
			// key 95. With UpDay 25 instead, case 2 uses key 100 + 25 = 125.
			bool over = (BaseDay + UpDay) < DataReader.Instance.ReincarnationDataList.Count;
			if(over)
			{
					// The table row's Key times the FILM and GOLD_FILM stats gives the base
					// reward.
					FilmCount = ( DataReader.Instance.ReincarnationDataDic[BaseDay + UpDay].Key ) * (BigDecimal)GameManager.UserStat[(int)USERSTAT.FILM] * (BigDecimal)GameManager.UserStat[(int)USERSTAT.GOLD_FILM];
				Debug.LogFormat("Film Count (case 1) {0}", FilmCount);
			}
			else
			{
					FilmCount = ( DataReader.Instance.ReincarnationDataDic[ DataReader.Instance.ReincarnationDataList.Count + UpDay ].Key ) * (BigDecimal)GameManager.UserStat[(int)USERSTAT.FILM] * (BigDecimal)GameManager.UserStat[(int)USERSTAT.GOLD_FILM];
				Debug.LogFormat("Film Count (case 2) {0}", FilmCount);
			}
			string addFilmWihtPetStr = null;
			string addFilmWihtCloak4EffectStr = null;
			// A multiplier of zero leaves the pet string null, so no pet bonus text is added.
			float addFilmPetMult = InGameScene.EndSeasonPetSlate();
			if (addFilmPetMult != 0)
			{
				addFilmWihtPetStr = GameManager.ChangeMoney((FilmCount * (BigDecimal)addFilmPetMult).ToString());
			}

			// The cloak bonus is computed from the base film count; zero adds no text.
			BigDecimal addFilmWihtCloak4Effect = InGameScene.EndSeasonCloak4Effect (FilmCount);
			if (addFilmWihtCloak4Effect != (BigDecimal)0) {
				addFilmWihtCloak4EffectStr = GameManager.ChangeMoney (addFilmWihtCloak4Effect.ToString ());
			}

			System.Text.StringBuilder lpSB = new System.Text.StringBuilder();
			lpSB.Append(LocaleManager.Instance.Text(168));
			lpSB.Append(GameManager.ChangeMoney(FilmCount.ToString()));
			if (addFilmWihtPetStr != null)
			{
				lpSB.AppendFormat(" + {0}{1}", addFilmWihtPetStr, LocaleManager.Instance.Text(1759));
			}
			if (addFilmWihtCloak4EffectStr != null)
			{
				lpSB.AppendFormat(" + {0}{1}", addFilmWihtCloak4EffectStr, LocaleManager.Instance.Text(1760));
			}

			//! slate limittime, 시즌 종료 보상 두 배
			if (UserData.GameData.rSlateX2LimitUtcTime.Ticks > 0)
			{
				// Appended while the slate time limit still has ticks set.
				lpSB.Append(" x 2");
			}
			//! slate limittime

            FilmLabel.text = lpSB.ToString();

            // Sets the label at once. The coroutine then polls every frame until the limit clears
            // and updates the label one more time.
            CheckAutoWeponUpgradeLabel();
            StartCoroutine("CoCheckAutoWeponUpgradeLabel");
            Debug.Log("SeasonPopup.UISet()");
        }
    }
    void CheckAutoWeponUpgradeLabel()
    {
        int onCount = 0;
        // Auto weapon upgrade counts only after its purchase limit time is cleared; the label is
        // hidden when the count is zero.
        if(UserData.GameData.bAutoWeaponUpgrade && UserData.GameData.rAutoWeaponePurchaseLimitUtcTime.Ticks <= 0)
            onCount++;
        if (UserData.GameData.bAutoQuestProceed)
            onCount++;
        AutoWeponUpgradeLabel.text = string.Format(LocaleManager.Instance.Text(169), onCount);
        AutoWeponUpgradeLabel.gameObject.SetActive(onCount > 0);
    }
    IEnumerator CoCheckAutoWeponUpgradeLabel()
    {
        while(UserData.GameData.rAutoWeaponePurchaseLimitUtcTime.Ticks > 0)
        {
            yield return null;
        }
        CheckAutoWeponUpgradeLabel();
            
    }

    #endregion


    
    public void ExitClick ( GameObject obj )
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        PopupControl.Instance.PopupDestroy();
    }

    public void SeasonClick ( GameObject obj )
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        InGameScene.SeasonEnd(1);
    }
    public void JewelBtnClick ( GameObject obj )
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        // The jewel option needs 300 jewels; with fewer, a price-failure result popup opens
        // instead.
        if (UserData.GameData.UserJewel >= 300)
            InGameScene.SeasonEnd(2);
        else
        {
            PopupControl.Instance.ResultPopup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.PRICE_FAIL);
        }
    }
}
