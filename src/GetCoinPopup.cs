/*
 * When it starts, the popup works out the coins earned while the player was logged out: the
 * seconds since the saved logout time times the per-second rate from DataReader. It adds them to
 * the in-game coin total, refreshes the labels, and shows a localized message, or a different text
 * when nothing was earned.
 */
using System;
using UnityEngine;

public class GetCoinPopup : MonoBehaviour
{
	public UILabel GetCoinLabel;
	public GameObject OkBtn;
	public DateTime LogOutTime = DateTime.MinValue;

	void Start()
	{
		Debug.LogWarning("GetCoinPopup.Start()");

		UIEventListener.Get(OkBtn).onClick = OkBtnClick;
		SetInfo();
	}

	void SetInfo()
	{
		GameManager.isGetCoin = true;
		LogOutTime = UserData.GameData.LogOutTime;
		var getCoin = LogOutTimeGetCoin();

		// Zero earnings show text 80; any other amount is formatted into text 81.
		if (getCoin == 0)
		{
			GetCoinLabel.text = LocaleManager.Instance.Text(80);
		}
		else
		{
			GetCoinLabel.text = string.Format(LocaleManager.Instance.Text(81),
				GameManager.ChangeMoney(getCoin.ToString()));
		}
	}

	SharpBag.Math.BigDecimal LogOutTimeGetCoin()
	{
		DateTime now = DateTime.UtcNow;
		DateTime logOut = LogOutTime;

		// The elapsed seconds go into a BigDecimal through their string form and are multiplied by
		// the per-second rate; 3600 seconds at a rate of 2 gives 7200.
		var temp = (now - logOut).TotalSeconds;
		SharpBag.Math.BigDecimal calc = DataReader.Instance.GetSecondCoin2()*new SharpBag.Math.BigDecimal(SharpBag.Math.BigDecimal.ParseExponent(temp.ToString()));
		
		// Computing the amount also credits it, so each call adds the coins again.
		InGameScene.Instance.UserCoin += calc;
		InGameScene.Instance.ReTextLabel();

		return calc;
	}

	private void OkBtnClick(GameObject obj)
	{
		PopupControl.Instance.PopupDestroy();
	}
}
