/*
 * Shows the raid result screen and offers another run at the grade stored in
 * InGameScene.SelectRaid, paid in jewels or keys, or closes the raid. ApplyInfo looks up the raid
 * row and clear flag, chooses which buttons show and starts one of two countdown coroutines.
 * AutoClose ends by closing the raid, while AutoStart ends by spending keys and opening the raid
 * again. SetUIInfo sets the mode, reruns that logic and fills the cost and reward labels. Button
 * clicks go through a confirmation sub-popup whose OkClick checks the cleared state and balance
 * again and stops the countdown before spending.
 */
using UnityEngine;
using System.Collections;

public class RaidResultPopup : MonoBehaviour {

	private static RaidResultPopup _Instance;

	/// <summary>
	/// One label per reward slot, filled from InGameScene.RaidReward in SetUIInfo.
	/// </summary>
	public UILabel[] ResultItemCnt = new UILabel[6];
	public int SelectType;
	public UILabel UseCountText;
	public GameObject DoubblePopup;
	public GameObject AutoObj;
	public UILabel AutoText;
	public GameObject OkBtn1;
	public GameObject OkBtn2;
	public GameObject CancelBtn2;
	public GameObject CancelBtn1;
	public GameObject OkBtn3;
	public GameObject CancelBtn3;
	public UILabel TicketCnt;
	public bool isClear;
	public RaidData NowData;
	public UILabel CostText1;
	public UILabel CostText2;
	public UISprite CostImg1;
	public UISprite CostImg2;
	/// <summary>
	/// Raid mode used for table and save lookups. Awake runs with whatever value this holds at that
	/// point, and SetUIInfo replaces it.
	/// </summary>
	public int m_iMode;

    //돌리고 싶을때 스태틱 함수로 당겨씀
	public static RaidResultPopup Instance
	{
		get
		{
			if( _Instance == null )
			{
				_Instance = FindObjectOfType( typeof(RaidResultPopup) ) as RaidResultPopup;
			}
			return _Instance;
		}
	}
	
	// Use this for initialization
	void Awake () {

		DoubblePopup.SetActive (false);

		ApplyInfo ();
	}

	void OnClose()
	{
		if( _Instance == this )
		{
			_Instance = null;
		}
	}
	
	void MsgClose()
	{
		OnClose();
	}

	public void SetUIInfo(int iMode){
		m_iMode = iMode;
		// The countdown started in Awake is stopped before ApplyInfo starts the one for this mode.
		StopCoroutine("AutoClose");
		StopCoroutine("AutoStart");
		ApplyInfo();
		if (!isClear) {
			// Cost labels and icons are refreshed only when another run is possible; for a cleared
			// grade those buttons are hidden.
			CostText1.text = "x"+NowData.JewelCount.ToString();
            CostText2.text = "x" + NowData.KeyCount.ToString();             
			SetIcon( CostImg1.transform, CostText1);
			SetIcon( CostImg2.transform, CostText2);
		}
        for (int i = 0; i < InGameScene.Instance.RaidReward.Length; i++)
        {
            ResultItemCnt[i].text = InGameScene.Instance.RaidReward[i].ToString();
        }
	}

    private void ApplyInfo()
    {
        // Uses the same key as the selection popup: mode * 1000 + selected grade + 1.
        NowData = DataReader.Instance.RaidDataDic[m_iMode * 1000 + InGameScene.Instance.SelectRaid[m_iMode] + 1];
       
        if (UserData.GameData.UserRaidInfo[m_iMode * GameManager.iRaidStageNumPerMode + InGameScene.Instance.SelectRaid[m_iMode]].isClear)
        {
            isClear = true;
        }
        else
        {
            isClear = false;
        }

        if (isClear)
        {
            OkBtn1.SetActive(false);
            OkBtn2.SetActive(false);
            CancelBtn2.SetActive(false);
            CancelBtn1.SetActive(true);

            UIEventListener.Get(CancelBtn1).onClick = CancelClick;
            // The coroutines are started by name so that StopCoroutine with the same string can
            // stop them in SetUIInfo, CancelClick and OkClick.
            StartCoroutine("AutoClose");
        }
        else
        {
            OkBtn1.SetActive(true);
            OkBtn2.SetActive(true);
            CancelBtn2.SetActive(true);
            CancelBtn1.SetActive(false);

            UIEventListener.Get(OkBtn1).onClick = JewelStartClick;
            UIEventListener.Get(OkBtn2).onClick = KeyStartClick;
            UIEventListener.Get(CancelBtn2).onClick = CancelClick;

            // With enough keys for another run, the countdown ends in an automatic key entry;
            // otherwise it ends by closing the raid.
            if (UserData.GameData.UserRaidTicket >= NowData.KeyCount)
            {
                StartCoroutine("AutoStart");
            }
            else
            {
                StartCoroutine("AutoClose");
            }
        }
    }

	public void JewelStartClick(GameObject obj){
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		SelectType = 0;
		SetDoublePopup (SelectType);
	}
	
	public void KeyStartClick(GameObject obj){
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		SelectType = 1;
		SetDoublePopup (SelectType);
	}
	
	public void CancelClick(GameObject obj){
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		// Only AutoClose is stopped here, and RaidClose is then called directly.
		StopCoroutine ("AutoClose");
        InGameScene.Instance.RaidClose();
	}
	
	IEnumerator AutoClose(){
		// If AUTOENTERTIME were 10, the label would appear after five one-second waits reading 5,
		// count down to 0, and the raid would close about ten seconds after the start.
		int TimeValue = GameManager.AUTOENTERTIME;
		while(TimeValue > 0){
			TimeValue--;
			yield return new WaitForSeconds(1f);
			if(TimeValue <= 5){
				AutoObj.SetActive(true);
				AutoText.text = string.Format (LocaleManager.Instance.Text(114), TimeValue.ToString());
			}
		}
		AutoObj.SetActive (false);
        InGameScene.Instance.RaidClose();
	}


	IEnumerator AutoStart(){
		int TimeValue = GameManager.AUTOENTERTIME;
		while(TimeValue > 0){
			TimeValue--;
			yield return new WaitForSeconds(1f);
			// The countdown label is shown only while the player holds at least one key; the final
			// check below still compares against the full key cost.
			if(TimeValue <= 5 && UserData.GameData.UserRaidTicket > 0){
				AutoObj.SetActive(true);
				AutoText.text = string.Format (LocaleManager.Instance.Text(115), TimeValue.ToString());
			}
		}
		AutoObj.SetActive (false);
		if (UserData.GameData.UserRaidTicket >= NowData.KeyCount) {
			UserData.GameData.UserRaidTicket -= NowData.KeyCount;
            GameUIScene.Instance.RaidTicketSet();
			GameUIScene.Instance.RaidOpen();
			PopupControl.Instance.PopupDestroy();
		}
	}

	public void SetDoublePopup(int Type){
		DoubblePopup.SetActive (true);
		if (Type == 0) {
			if (UserData.GameData.UserJewel >= NowData.JewelCount) {
				UseCountText.text = string.Format (LocaleManager.Instance.Text(108), NowData.JewelCount.ToString());
			} else {
				UseCountText.text = LocaleManager.Instance.Text(110);
			}
		} else if (Type == 1) {
			if (UserData.GameData.UserRaidTicket >= NowData.KeyCount) {
				UseCountText.text = string.Format (LocaleManager.Instance.Text(109), NowData.KeyCount.ToString());
			} else {
				UseCountText.text = LocaleManager.Instance.Text(111);
			}
		}
		UIEventListener.Get (OkBtn3).onClick = OkClick;
		UIEventListener.Get (CancelBtn3).onClick = BackClick;
	}
	
	public void OkClick(GameObject obj){
		if (SelectType == 0) {
			if (UserData.GameData.UserRaidInfo[m_iMode * GameManager.iRaidStageNumPerMode + InGameScene.Instance.SelectRaid[m_iMode]].isClear) {
				DoubblePopup.SetActive(false);
				return;
			}
			if (UserData.GameData.UserJewel >= NowData.JewelCount) {
				UserData.GameData.UserJewel -= NowData.JewelCount;
				DoubblePopup.SetActive(false);
				// Stopping AutoStart prevents its end-of-countdown key spend from also running
				// after this paid entry.
				StopCoroutine ("AutoStart");
                AutoObj.SetActive(false);

                GameUIScene.Instance.RaidOpen();
                InGameScene.Instance.RaidTextLabel();
				PopupControl.Instance.PopupDestroy();
			} else {
				DoubblePopup.SetActive(false);
			}
		} else if (SelectType == 1) {
            if (UserData.GameData.UserRaidInfo[m_iMode * GameManager.iRaidStageNumPerMode + InGameScene.Instance.SelectRaid[m_iMode]].isClear)
            {
				DoubblePopup.SetActive (false);
				return;
			}
            if (UserData.GameData.UserRaidTicket >= NowData.KeyCount)
            {
                UserData.GameData.UserRaidTicket -= NowData.KeyCount;
                DoubblePopup.SetActive(false);
                StopCoroutine("AutoStart");
                AutoObj.SetActive(false);

                GameUIScene.Instance.RaidTicketSet();
                GameUIScene.Instance.RaidOpen();
                PopupControl.Instance.PopupDestroy();
			} else {
				DoubblePopup.SetActive(false);
			}
		}
	}
	
	public void BackClick(GameObject obj){
		DoubblePopup.SetActive (false);
	}

	private void SetIcon( Transform icon , UILabel font ) {
		// Moves the icon left by half the font size per character, using integer halving: fontSize
		// 20 and text "x30" give -(10 * 3) + 15 = -15.
		icon.localPosition = new Vector3 ( -( font.fontSize / 2 * font.text.Length ) + 15 ,13,0);
	}
}
