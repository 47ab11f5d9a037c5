/*
 * Displays one special mission row and pays out its reward. UISet copies a SpecialMissionData row
 * into fields and labels, picks the jewel or fan letter icon by reward type, hides both buttons,
 * then calls MissionDataSet. MissionDataSet reads this mission's progress from the shared
 * UserData.GameData. It then shows either Btn[0] with BtnClick attached or Btn[1] with a partial
 * bar. BtnClick adds the reward, marks the mission rewarded and reruns MissionDataSet, which then
 * leaves both buttons without click handlers.
 */
using UnityEngine;




public class SpecialTVObject : MonoBehaviour {

	public int ObjectIndex;
	public int ObjectType;				// 미션 타입 구분.
	public int ObjectReType;			// 보상 타입 구분
	public int ObjectCount;				// 목표치
	public int ObjectReward;			// 보상치
	public UILabel Name;				// 미션 이름.
	public UILabel ExplainLabel;		// 미션 설명.
	public UISprite bar;				// 프로그래스바.
	public UILabel Value;				// 프로그래스바 위에 글자.
	public UILabel Money;				// 버튼 위에 글자.
	public UILabel Money2;				// 버튼 밑에 글자.
	public GameObject[] Btn = new GameObject[2];				// 버튼 0 = 완료 / 1 = 미션중.
	public UISprite[] IndemnityImage = new UISprite[2];			// 보상 이미지.

	public void UISet(SpecialMissionData data)
	{
		// ObjectIndex is the table ID minus 20000 and indexes UserSMissionInfo; MissionDataSet
		// adds 20000 back to reach the table row, e.g. ID 20003 gives index 3.
		ObjectIndex = data.ID-20000;												// 000 - 099 까지는 미션// 
		ObjectType = data.Type;														// 미션 타입 구분
		ObjectReType = data.IndemnityType;											// 보상 타입 구분
		ObjectCount = data.Count;													// 목표치
		ObjectReward = data.Indemnity;												// 보상치
		Name.text = LocaleManager.Instance.Text(data.iName);						// 미션 이름
		Value.text = "0/" + data.Count;												// 프로그래스바 위 글자
		Money.text = data.Indemnity.ToString();										// 버튼 위 글자
		Money2.text = data.Indemnity.ToString();									// 버튼 아래 글자.
		// The [VALUE] placeholder in the localized explanation becomes the target count.
		ExplainLabel.text = LocaleManager.Instance.Text(data.iExplain).Replace ("[VALUE]",data.Count.ToString());	// 미션 설명.
		// Any reward type other than 1 gets the fan letter icon, and both reward images always
		// match.
		if(ObjectReType == 1)														// 보석.
		{
			IndemnityImage[0].spriteName = "jewel_icon";
			IndemnityImage[0].width = 27;
			IndemnityImage[0].height = 28;
			IndemnityImage[1].spriteName = "jewel_icon";
			IndemnityImage[1].width = 27;
			IndemnityImage[1].height = 28;
		}else																		// 팬레터.
		{
			IndemnityImage[0].spriteName = "fanletter_icon";
			IndemnityImage[0].width = 29;
			IndemnityImage[0].height = 20;
			IndemnityImage[1].spriteName = "fanletter_icon";
			IndemnityImage[1].width = 29;
			IndemnityImage[1].height = 20;
		}
		Btn [0].SetActive (false);
		Btn [1].SetActive (false);
		MissionDataSet ();
	}

	public void MissionDataSet()
	{
		if(UserData.GameData.UserSMissionInfo[ObjectIndex].isReward)								// 이미 보상 수령.
		{
			Btn[0].SetActive(false);
			Btn[1].SetActive(true);
			UIEventListener.Get(Btn[0]).onClick = null;
			UIEventListener.Get(Btn[1]).onClick = null;
			bar.fillAmount = 1;
			Value.text = ObjectCount.ToString() + " / " + ObjectCount.ToString();
		}
		else
		{
			// Type 1 measures progress with SpecialCount; every other type uses SpecialDistance.
			if(DataReader.Instance.SpecialMissionDataDic[ObjectIndex+20000].Type == 1)				// 지정된 사운드 플레이 미션.
			{
				if(UserData.GameData.SpecialCount >= ObjectCount)									// 완료
				{
					bar.fillAmount = 1;
					Value.text = ObjectCount.ToString() + " / " + ObjectCount.ToString();
					Btn[0].SetActive(true);
					Btn[1].SetActive(false);
					UIEventListener.Get(Btn[0]).onClick = BtnClick;
				}else																				// 진행 중.
				{
					Btn[0].SetActive(false);
					Btn[1].SetActive(true);
					// Casting to float keeps the fraction, e.g. 30 of 120 gives 0.25, where
					// integer division would give 0.
					bar.fillAmount = (float)UserData.GameData.SpecialCount / (float)ObjectCount;
					Value.text = UserData.GameData.SpecialCount.ToString() + " / " + ObjectCount.ToString();
				}
			}
			else																					// 이동 거리 미션.
			{
				if(UserData.GameData.SpecialDistance >= ObjectCount)								// 완료
				{
					bar.fillAmount = 1;
					Value.text = ObjectCount.ToString() + " / " + ObjectCount.ToString();
					Btn[0].SetActive(true);
					Btn[1].SetActive(false);
					UIEventListener.Get(Btn[0]).onClick = BtnClick;
				}else																				// 진행 중.
				{
					Btn[0].SetActive(false);
					Btn[1].SetActive(true);
					bar.fillAmount = (float)UserData.GameData.SpecialDistance / (float)ObjectCount;
					Value.text = UserData.GameData.SpecialDistance.ToString() + " / " + ObjectCount.ToString();
				}
			}
		}

	}

	public void BtnClick(GameObject obj)
	{
		if(ObjectReType == 1)
		{
			UserData.GameData.UserJewel += ObjectReward;
			FontManager.Instance.CreateFont(0,5,ObjectReward.ToString(),true);
		}
		else
		{
			UserData.GameData.SpecialCoin += ObjectReward;
			// Totals under 100000 show as plain digits; larger ones go through
			// GameManager.ChangeMoney.
			InGameScene.Instance.FanLetter.text = UserData.GameData.SpecialCoin<100000?UserData.GameData.SpecialCoin.ToString():GameManager.ChangeMoney(UserData.GameData.SpecialCoin.ToString());
			FontManager.Instance.CreateFont(0,13,ObjectReward.ToString(),true);
		}

		InGameScene.Instance.ReTextLabel ();
		// Setting isReward before MissionDataSet makes the refresh take the rewarded branch,
		// clearing both click handlers so this row cannot pay again.
		UserData.GameData.UserSMissionInfo[ObjectIndex].isReward = true;
		MissionDataSet();
	}
}
