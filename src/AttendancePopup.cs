/*
 * Shows a daily attendance calendar built from DataReader's attendance table, and grants the
 * reward at the user's stored attendance index whenever today's date is later than the stored
 * attendance day. Start calls SetInfo, which fills the day slots and compares today's yyyyMMdd
 * stamp with UserData.GameData.AttendanceDay. It then marks claimed days with DayCheck and pays
 * through Compensation before advancing the index, which wraps to 0 after the last entry. The exit
 * button picks the next popup from the stored advertising date and coin state.
 */
using UnityEngine;
using System;


public class AttendancePopup : MonoBehaviour {
	public GameObject Day;
	public GameObject ExitBtn;
	public GameObject[] DayList = new GameObject[30];

	private void Start () {
		SetInfo ();
	}

	private void SetInfo() {
		// Each table entry needs a child of Day named with its two-digit number, such as "07" for
		// the seventh entry.
		DayList = new GameObject[DataReader.Instance.AttendanceDataList.Count];

		for (int i = 1; i <= DataReader.Instance.AttendanceDataList.Count; i++) {
			AttendanceData data = DataReader.Instance.AttendanceDataList [i-1];
			DayList[i-1] = Day.transform.FindChild (string.Format ("{0:00}", i)).gameObject;
			DayList[i-1].transform.FindChild ("Label").GetComponent<UILabel> ().text = i.ToString();
			DayList[i-1].transform.FindChild ("Count").GetComponent<UILabel> ().text = data.Count.ToString();
			UISprite icon = DayList[i-1].transform.FindChild ("Icon").GetComponent<UISprite> ();
			if (data.Type == 3) {
				icon.spriteName = "jewel_icon";
			} else if (data.Type == 4) {
				icon.spriteName = "fanletter_icon";
			}
			GameManager.UISpriteSnap (icon.gameObject);
			icon.transform.localScale = icon.transform.localScale * 1.3f;
		}

		UIEventListener.Get (ExitBtn).onClick = ExitClick;

		// Zero-padding the month and day makes a later day always parse to a larger integer.
		string curtime = DateTime.Now.Year.ToString () + string.Format ("{0:00}", DateTime.Now.Month) + string.Format ("{0:00}", DateTime.Now.Day);
	
		if (!string.IsNullOrEmpty (UserData.GameData.AttendanceDay)) {
			if (int.Parse (curtime) > int.Parse (UserData.GameData.AttendanceDay)) {
				DayCheck (UserData.GameData.AttendanceIndex);
				Compensation (UserData.GameData.AttendanceIndex);
				UserData.GameData.AttendanceIndex += 1;
				if (UserData.GameData.AttendanceIndex > DataReader.Instance.AttendanceDataList.Count - 1) {
					UserData.GameData.AttendanceIndex = 0;
				}
				UserData.GameData.AttendanceDay = curtime;
				return;
			} else {
				// On the same day the index was already advanced, so index - 1 marks the day
				// claimed earlier today again and pays nothing.
				DayCheck (UserData.GameData.AttendanceIndex - 1);
				return;
			}
		} else {
			DayCheck (UserData.GameData.AttendanceIndex);
			Compensation (UserData.GameData.AttendanceIndex);
			UserData.GameData.AttendanceIndex += 1;
			if (UserData.GameData.AttendanceIndex > DataReader.Instance.AttendanceDataList.Count - 1) {
				UserData.GameData.AttendanceIndex = 0;
			}
			UserData.GameData.AttendanceDay = curtime;
			return;
		}
	}

	private void DayCheck(int index) {
		for (int i = 0; i < DayList.Length; i++) {
			// Days before index just show their check. The day at index shrinks from 5x to 1x
			// after 0.2 s, over 0.1 s. Later days are left as they are.
			TweenScale checkObject = DayList[i].transform.FindChild("check").gameObject.AddComponent<TweenScale>();
			if(i < index) {
				checkObject.gameObject.SetActive (true);
			} else if(index == i) {
				checkObject.transform.localScale = new Vector3 (5f, 5f, 5f);
				checkObject.from = new Vector3 (5f, 5f, 5f);
				checkObject.to = new Vector3 (1f, 1f, 1f);
				checkObject.delay = 0.2f;
				checkObject.duration = 0.1f;
				checkObject.gameObject.SetActive (true);
			}
		}
	}

	private void Compensation(int index) {
		// Only types 3 and 4 pay out, into UserJewel and SpecialCoin respectively.
		AttendanceData data = DataReader.Instance.AttendanceDataList [index];
		if (data.Type == 3) {
			UserData.GameData.UserJewel += data.Count;
		} else if (data.Type == 4) {
			UserData.GameData.SpecialCoin += data.Count;
		}
	}

	private void ExitClick(GameObject obj) {
		string curtime = DateTime.Now.Year.ToString () + string.Format ("{0:00}", DateTime.Now.Month) + string.Format ("{0:00}", DateTime.Now.Day);


		int curTime = int.Parse (curtime);
		// The advertising popup opens when no date is stored, or from the eighth day after the
		// stored one.
		if (string.IsNullOrEmpty (UserData.GameData.Advertising)) {
			PopupControl.Instance.AdvertisingPopup();
		} else {
			int advertisingTime = int.Parse (DateTime.ParseExact (UserData.GameData.Advertising, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddDays (7).ToString ("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
			// The stored date is moved forward seven calendar days, so month and year ends count.
			if (advertisingTime < curTime) {
				PopupControl.Instance.AdvertisingPopup();
			} else {
				// Otherwise the coin popup opens only if isGetCoin is false and a logout time has
				// been recorded; any other case just closes this popup.
				if (!GameManager.isGetCoin) {
					if (UserData.GameData.LogOutTime != DateTime.MinValue) {
						PopupControl.Instance.GetCoinPopup();
					} else {
						PopupControl.Instance.PopupDestroy();
					}
				} else {
					PopupControl.Instance.PopupDestroy();
				}
			}
		}
	}
}
