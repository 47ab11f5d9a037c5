/*
 * Shows one mission card and pays its reward. UISet reads the static MissionData and the player's
 * UserMission to pick the reward icon, build the description through InfoText, and style the card
 * as claimable, in progress or already received. OkClick marks the mission received, redraws the
 * card through UISet, adds the reward to the matching user currency and then notifies the optional
 * target. _data and _userdata must be assigned before UISet runs.
 */
using UnityEngine;

public class MissionObject : MonoBehaviour
{
    public GameObject HelpText;
    public GameObject ResultText;
    public GameObject MissionBoxBg;

    public GameObject RewardText;
    public GameObject RewardBg;

    public GameObject Check;

    public GameObject RewardIcon;

    public MissionData _data;
    public UserData.UserMission _userdata;
    
    public GameObject OkBtn;

     /// <summary>
     /// These colors are filled from hex strings inside UISet rather than at declaration, so they
     /// hold their values only after UISet has run.
     /// </summary>
     Color YellowColor;
     Color OrangeColor;
     Color DarkRedColor;
     Color GreenColor;
    Color BgColorRed;
    Color BgColorGreen;
    
    /// <summary>
    /// Optional receiver of MsgGiveReward after a reward is paid; while it is null, no message is
    /// sent.
    /// </summary>
    protected GameObject m_lpNortifyTarget = null;
    public GameObject mNortifyTarget
    {
        get { return m_lpNortifyTarget; }
        set { m_lpNortifyTarget = value; }
    }

    /// <summary>
    /// Can be called again, as OkClick does, because each state branch sets the labels, colors,
    /// background sprite and click handler that its state needs.
    /// </summary>
    public void UISet()
    {
        Check.SetActive(false);
        
        Color.TryParseHexString("#FFCA00FF", out YellowColor);
        Color.TryParseHexString("#FF7B00FF", out OrangeColor);
        Color.TryParseHexString("#CA6868FF", out DarkRedColor);
        Color.TryParseHexString("#1CF33FFF", out GreenColor);
        Color.TryParseHexString("#FF7272FF", out BgColorRed);
        Color.TryParseHexString("#6EFF72FF", out BgColorGreen);

        RewardText.GetComponent<UILabel>().text = string.Format("{0}", _data.Indemnity);
        // Amounts of 1000 or more switch jewel and slate rewards to the larger icon, so 999 keeps
        // the plain icon and 1000 uses the special one. Reward types not matched here leave
        // RewardIcon's previous sprite.
        if(_data.IndemnityType == GameManager.AIRDROP_JEWEL)        //jewel
        {
            if (_data.Indemnity < 1000)
            {
                RewardIcon.GetComponent<UISprite>().spriteName = "jewel_icon";
            }
            else
            {
                RewardIcon.GetComponent<UISprite>().spriteName = "special_jewel_icon_01";
            }
        }
        else if (_data.IndemnityType == GameManager.AIRDROP_SLATE)   //slate
        {
            if (_data.Indemnity < 1000)
            {
                RewardIcon.GetComponent<UISprite>().spriteName = "gifticon_icon_01";
            }
            else
            {
                RewardIcon.GetComponent<UISprite>().spriteName = "gifticon_icon_06";
            }
        }
		else if (_data.IndemnityType == GameManager.AIRDROP_HONORCOIN)
		{
			RewardIcon.GetComponent<UISprite>().spriteName = "Tower_HonorCoin02";
		}
		string iexplainResult = InfoText(_data); 

        // There are three states. Not received and complete is claimable, with green result text
        // and the OK button hooked. Not received and incomplete shows progress with the button
        // unhooked. Received shows the check mark and darker help text.
        if (!_userdata.Receive)
        {
            if (_userdata.Complete)
            {
                HelpText.GetComponent<UILabel>().text = iexplainResult;
                HelpText.GetComponent<UILabel>().color = YellowColor;
                ResultText.GetComponent<UILabel>().text = LocaleManager.Instance.Text(179);
                ResultText.GetComponent<UILabel>().color = GreenColor;

                RewardBg.GetComponent<UISprite>().color = BgColorGreen;

                UIEventListener.Get(OkBtn).onClick = OkClick;
                MissionBoxBg.GetComponent<UISprite>().spriteName = "Common_04";
            }
            else
            {
                HelpText.GetComponent<UILabel>().text = iexplainResult;
                HelpText.GetComponent<UILabel>().color = YellowColor;
                ResultText.GetComponent<UILabel>().text = LocaleManager.Instance.Text(180);
                RewardBg.GetComponent<UISprite>().color = BgColorRed;
                ResultText.GetComponent<UILabel>().color = OrangeColor;

                UIEventListener.Get(OkBtn).onClick = null;
                MissionBoxBg.GetComponent<UISprite>().spriteName = "Common_04";
            }
            Check.SetActive(false);
        }
        else
        {
            HelpText.GetComponent<UILabel>().text = iexplainResult;
            HelpText.GetComponent<UILabel>().color = DarkRedColor;
            ResultText.GetComponent<UILabel>().text = LocaleManager.Instance.Text(181);
            RewardBg.GetComponent<UISprite>().color = BgColorGreen;
            ResultText.GetComponent<UILabel>().color = YellowColor;

            UIEventListener.Get(OkBtn).onClick = null;
            MissionBoxBg.GetComponent<UISprite>().spriteName = "Common_07";

            Check.SetActive(true);
        }
    }

    /// <summary>
    /// Receive is set and the handler removed before anything is paid, so a repeat click finds
    /// Receive true and pays nothing.
    /// </summary>
    public void OkClick(GameObject obj)
    {
        if (!_userdata.Receive)
        {
            _userdata.Receive = true;
            UIEventListener.Get(OkBtn).onClick = null;

            // Redraws the card now that Receive is true, switching it to the received look.
            UISet();

			// IndemnityType 1 adds to UserJewel, 2 to SpecialCoin and 3 to UserHonor. Any other
			// value pays nothing but still sends the notification below.
			switch (_data.IndemnityType)
			{
			case 1:
				UserData.GameData.UserJewel += _data.Indemnity;
				break;

			case 2:
				UserData.GameData.SpecialCoin += _data.Indemnity;
				break;

			case 3:
				UserData.GameData.UserHonor += _data.Indemnity;
				break;
			}


			if(mNortifyTarget)
			{
				// SendMessage calls MsgGiveReward with the MissionData on the target object's
				// components. With the default options, Unity logs an error if no component has
				// that method.
				mNortifyTarget.SendMessage("MsgGiveReward", _data);
			}
		}
    }

    /// <summary>
    /// Turns the mission's localized explanation into display text: [VAL] becomes the requirement,
    /// and each bracketed token becomes a live value. Tokens ending in D, W and C read
    /// MissionManager counts for the Day, Week and Continue periods. Tokens absent from the text
    /// stay untouched, but every value is still computed on each call. The method is static, so it
    /// needs no card instance.
    /// </summary>
    public static string InfoText(MissionData pData)
    {
        string iexplainResult = LocaleManager.Instance.Text(pData.iExplain).Replace("[VAL]",pData.Requirements.ToString());

        iexplainResult = iexplainResult.Replace("[MAINTCNTD]", MissionManager.TryCount(MissionPeriod.Day, TvState.MainTv).ToString());
        iexplainResult = iexplainResult.Replace("[SPTVTCNTD]", MissionManager.TryCount(MissionPeriod.Day, TvState.SpecialTv).ToString());
        iexplainResult = iexplainResult.Replace("[RAIDTCNTD]", MissionManager.TryCount(MissionPeriod.Day, TvState.RaidTv).ToString());
        iexplainResult = iexplainResult.Replace("[TWRTCNTD]", MissionManager.TryCount(MissionPeriod.Day, TvState.TowerTv).ToString());

        iexplainResult = iexplainResult.Replace("[MAINTCNTW]", MissionManager.TryCount(MissionPeriod.Week, TvState.MainTv).ToString());
        iexplainResult = iexplainResult.Replace("[SPTVTCNTW]", MissionManager.TryCount(MissionPeriod.Week, TvState.SpecialTv).ToString());
        iexplainResult = iexplainResult.Replace("[RAIDTCNTW]", MissionManager.TryCount(MissionPeriod.Week, TvState.RaidTv).ToString());
        iexplainResult = iexplainResult.Replace("[TWRTCNTW]", MissionManager.TryCount(MissionPeriod.Week, TvState.TowerTv).ToString());

        iexplainResult = iexplainResult.Replace("[MAINTCNTC]", MissionManager.TryCount(MissionPeriod.Continue, TvState.MainTv).ToString());
        iexplainResult = iexplainResult.Replace("[SPTVTCNTC]", MissionManager.TryCount(MissionPeriod.Continue, TvState.SpecialTv).ToString());
        iexplainResult = iexplainResult.Replace("[RAIDTCNTC]", MissionManager.TryCount(MissionPeriod.Continue, TvState.RaidTv).ToString());
        iexplainResult = iexplainResult.Replace("[TWRTCNTC]", MissionManager.TryCount(MissionPeriod.Continue, TvState.TowerTv).ToString());

        iexplainResult = iexplainResult.Replace("[MAINCCNTD]", MissionManager.ClearCount(MissionPeriod.Day, TvState.MainTv).ToString());
        iexplainResult = iexplainResult.Replace("[SPTVCCNTD]", MissionManager.ClearCount(MissionPeriod.Day, TvState.SpecialTv).ToString());
        iexplainResult = iexplainResult.Replace("[RAIDCCNTD]", MissionManager.ClearCount(MissionPeriod.Day, TvState.RaidTv).ToString());
        iexplainResult = iexplainResult.Replace("[TWRCCNTD]", MissionManager.ClearCount(MissionPeriod.Day, TvState.TowerTv).ToString());

        iexplainResult = iexplainResult.Replace("[MAINCCNTW]", MissionManager.ClearCount(MissionPeriod.Week, TvState.MainTv).ToString());
        iexplainResult = iexplainResult.Replace("[SPTVCCNTW]", MissionManager.ClearCount(MissionPeriod.Week, TvState.SpecialTv).ToString());
        iexplainResult = iexplainResult.Replace("[RAIDCCNTW]", MissionManager.ClearCount(MissionPeriod.Week, TvState.RaidTv).ToString());
        iexplainResult = iexplainResult.Replace("[TWRCCNTW]", MissionManager.ClearCount(MissionPeriod.Week, TvState.TowerTv).ToString());

        // [MAINCCNTC] reports UserHighDays, the same value as [MAXMAINSTAGE], rather than a
        // ClearCount lookup.
        iexplainResult = iexplainResult.Replace("[MAINCCNTC]", UserData.GameData.UserHighDays.ToString());
        iexplainResult = iexplainResult.Replace("[SPTVCCNTC]", MissionManager.ClearCount(MissionPeriod.Continue, TvState.SpecialTv).ToString());
        iexplainResult = iexplainResult.Replace("[RAIDCCNTC]", MissionManager.ClearCount(MissionPeriod.Continue, TvState.RaidTv).ToString());
        iexplainResult = iexplainResult.Replace("[TWRCCNTC]", MissionManager.ClearCount(MissionPeriod.Continue, TvState.TowerTv).ToString());

        // Each replacement matches the whole bracketed token, so [SEASONCHG] cannot alter
        // [SEASONCHGD], [SEASONCHGW] or [SEASONCHGOD], whatever the order.
        iexplainResult = iexplainResult.Replace("[SEASONCHGD]", UserData.GameData.iSeasonPerDay.ToString());
        iexplainResult = iexplainResult.Replace("[SEASONCHGW]", UserData.GameData.iSeasonPerWeek.ToString());
        iexplainResult = iexplainResult.Replace("[SEASONCHGOD]", UserData.GameData.iSeasonOverDays.ToString());
        // Shows one less than UserSeasonCount, so a count of 3 shows 2.
        iexplainResult = iexplainResult.Replace("[SEASONCHG]", (UserData.GameData.UserSeasonCount - 1).ToString());
        // [SEASONLIMITC] comes from MissionManager.iSeasonOverDays, while [SEASONCHGOD] uses the
        // user's own iSeasonOverDays.
        iexplainResult = iexplainResult.Replace("[SEASONLIMITC]", MissionManager.iSeasonOverDays.ToString());

        iexplainResult = iexplainResult.Replace("[WKATD]", MissionManager.LogInWeekCount().ToString());
        iexplainResult = iexplainResult.Replace("[MAXMAINSTAGE]", UserData.GameData.UserHighDays.ToString());
        iexplainResult = iexplainResult.Replace("[TWRSTAGE]", UserData.GameData.rTowerClear.iStage.ToString());
        iexplainResult = iexplainResult.Replace("[NUMPET]", PetList.HavePetCount().ToString());
        iexplainResult = iexplainResult.Replace("[NUMMAXLVPET]", PetList.HavePetMaxLevelCount().ToString());
        iexplainResult = iexplainResult.Replace("[USERCLASS]", UserData.GameData.Class.ToString());
        return iexplainResult;
    }
}
