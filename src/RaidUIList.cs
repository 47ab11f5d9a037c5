/*
 * Runs the raid HUD. Init fills the countdown, ticket count, result counters and boss gauge from
 * InGameScene. RaidStart tweens the timer bar from full to empty and runs CoTimerProc, which
 * counts down once per second. The raid ends when the countdown finishes or through StopRaid, and
 * isRaidStop lets the countdown report RaidResult only if StopRaid has not already set it.
 * GaugeUpUISet refreshes the gauge during the raid.
 */
using UnityEngine;
using System.Collections;
using SharpBag.Math;

public class RaidUIList : MonoBehaviour {

	static RaidUIList _Instance;
    public static RaidUIList Instance {
        get {
            if (_Instance == null)
                _Instance = FindObjectOfType(typeof(RaidUIList)) as RaidUIList;
            return _Instance;
        }
    }

	public GameObject ExitBtn;

	public UISprite TimerBar;
	public UILabel TimerText;
	public UILabel TicketCnt;

	public UISprite GaugeBar;
	public UILabel GaugeText;

	public UILabel RaidLevel;
	public UILabel RaidName;

	public UISprite BossImgae;

	public bool isRaidStop;
	public int TimeValue;
	BigDecimal NowValue = new BigDecimal();
	public UILabel[] ResultItem = new UILabel[5];

	// Use this for initialization
	public void Init () {
		UIEventListener.Get(ExitBtn).onClick	= this.RaidExitClick;

		TimerBar.fillAmount = 1.0f;
		TimerText.text = SetCoolTime(GameManager.RAIDTIME);
		TicketCnt.text = string.Format(LocaleManager.Instance.Text(210), UserData.GameData.UserRaidTicket);
		for (int i = 0; i < ResultItem.Length; i++) {
			ResultItem[i].text = "0";
		}
		// The gauge fill is RaidHP divided by the gauge value, so 250 over 1000 fills a quarter. A
		// result whose text contains a minus sign fills the bar completely; unlike GaugeUpUISet,
		// there is no clamping here.
		BigDecimal raidHp =new BigDecimal(BigDecimal.ParseExponent(InGameScene.Instance.RaidHP.ToString()));
		BigDecimal raidGauge =new BigDecimal(BigDecimal.ParseExponent(InGameScene.Instance.RaidInfo.Gauge.ToString()));
		NowValue = raidHp / raidGauge;
		string nowValueText = NowValue.ToString ();

		if (nowValueText.Contains ("-")) {
			GaugeBar.fillAmount =  1.0f;
		} else {
			GaugeBar.fillAmount = System.Convert.ToSingle (NowValue.ToString ());
		}		

		GaugeText.text = GameManager.ChangeMoney(InGameScene.Instance.RaidHP.ToString())
						+ " / " + GameManager.ChangeMoney(InGameScene.Instance.RaidInfo.Gauge.ToString());

		RaidLevel.text = "Lv." + (InGameScene.Instance.SelectRaid[InGameScene.Instance.iSelectedRaidMode] + 1).ToString();
		RaidName.text = LocaleManager.Instance.Text(InGameScene.Instance.RaidInfo.iName);
		BossImgae.spriteName = "golem";

	}

	public void RaidStart() {
		RaidTimerAni();
		// Started by name so that StopRaid can stop it with StopCoroutine(string).
		StartCoroutine("CoTimerProc");
	}

	IEnumerator CoTimerProc() {
		TimeValue = GameManager.RAIDTIME;

		// The label shows the decremented value before each one-second wait, so it reaches
		// 00:00:00 and the loop ends after RAIDTIME waits.
		while (TimeValue > 0) {
			TimeValue--;
			if (TimeValue >= 0) {
				TimerText.text = SetCoolTime(TimeValue);
			}
			yield return new WaitForSeconds(1.0f);
		}

		InGameScene.Instance.PlayerAni.Idle();
		if (InGameScene.Instance.PetDic.ContainsKey(1)) {
			InGameScene.Instance.PetDic[1].GetComponent<CharacterAnimator>().Idle();
		}
		// The result is reported here only if StopRaid has not already done so.
		if (!isRaidStop) {
			isRaidStop = true;
			InGameScene.Instance.RaidResult(true);
		}
	}

	public void StopRaid() {
		isRaidStop = true;
		StopCoroutine("CoTimerProc");
		iTween.Stop(TimerBar.gameObject);
		// Init resets the timer and gauge display once the tween and coroutine have been stopped.
		Init();
		
		InGameScene.Instance.RaidResult(true);
	}

	public void TimerValue(float value) {
		TimerBar.fillAmount = value;
	}

	public void RaidTimerAni() {
		// Tweens from 1 to 0 over RAIDTIME seconds, calling TimerValue on this object on each
		// update to set the fill.
		Hashtable hash = new Hashtable();
		hash.Add("from", 1.0f);
		hash.Add("to", 0f);
		hash.Add("onupdateTarget", gameObject);
		hash.Add("onupdate", "TimerValue");
		hash.Add("time", GameManager.RAIDTIME);
		
		iTween.ValueTo(TimerBar.gameObject, hash);
	}

	/// <summary>
	/// Switches between two angry sprites every 0.1 seconds while the counter stays above zero,
	/// then restores the normal sprite.
	/// </summary>
	IEnumerator GolemAni() {
		float TimeValue = 1.0f;
		while (TimeValue > 0) {
			TimeValue -= 0.2f;
			BossImgae.spriteName = "angry_golem_01";
			yield return new WaitForSeconds(0.1f);
			BossImgae.spriteName = "angry_golem_02";
			yield return new WaitForSeconds(0.1f);
		}
		BossImgae.spriteName = "golem";
	}

	public void GaugeUpUISet() {
		BigDecimal d =new BigDecimal(BigDecimal.ParseExponent(InGameScene.Instance.RaidHP.ToString()));
		BigDecimal e =new BigDecimal(BigDecimal.ParseExponent (InGameScene.Instance.RaidInfo.Gauge.ToString ()));

		NowValue = d / e;

		// Clamps the ratio to the 0 to 1 range before it becomes a fill amount.
		if (NowValue > (BigDecimal)1.0m) {
			NowValue = (BigDecimal)1.0m;
		}
		else if (NowValue < (BigDecimal)0m) {
			NowValue = (BigDecimal)0m;
		}

		string nowValueText = NowValue.ToString ();

		if (nowValueText.Contains ("-")) {
			GaugeBar.fillAmount =  1.0f;
		} else {
			GaugeBar.fillAmount = System.Convert.ToSingle (nowValueText);
		}	
		GaugeText.text = GameManager.ChangeMoney(InGameScene.Instance.RaidHP.ToString())
						+ " / " + GameManager.ChangeMoney(InGameScene.Instance.RaidInfo.Gauge.ToString());
	}

	public void RaidExitClick(GameObject	obj) {
		PopupControl.Instance.BasePopup();
		BasePopup.Instance.SetInfo(BasePopup.TYPE.RAID_CLOSE);
	}

	/// <summary>
	/// Formats seconds as hh:mm:ss, so 3725 gives 01:02:05. TimeSpan.Hours leaves out whole days,
	/// so 90000 seconds shows 01:00:00.
	/// </summary>
	public string SetCoolTime(int TimeValue) {
		System.TimeSpan t = System.TimeSpan.FromSeconds(TimeValue);
		return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
	}
}
