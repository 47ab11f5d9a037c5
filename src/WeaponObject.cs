/*
 * Renders one row of the weapon list and carries out weapon upgrades. UISet compares the row's
 * weapon Level with UserWeaponIndex to show it as past (level 5 stats), current (live cost and
 * damage gain) or future (level-0 stats). UpgradeWeapon spends coin and raises UserWeaponLevel; at
 * level 5 it moves on to the next weapon index and redraws rows through UISet and WeaponList.
 * SetUpgradeAble attaches or removes the click handler, and SetObject and SetAllObject put the
 * weapon on the player.
 */
using UnityEngine;

public class WeaponObject : MonoBehaviour
{
	public int ObjectIndex;
	public GameObject Btn;

	public UILabel WeaponName;
	public UILabel WeaponLevel;
	public UILabel WeaponAttack;
	public UILabel WeaponMoney;
	public UILabel WeaponUpText;
	public UISprite WeaponImage;
	
	/// <summary>
	/// Set by UISet. SetObject equips only when it is Now.
	/// </summary>
	public WeaponState NowObjectState;

	public GameObject RockImage;
	
	public GameObject Lock;
	public UILabel LockLabel;
	
	/// <summary>
	/// Switched on or off together by GetChildListSetActive.
	/// </summary>
	public GameObject[] GetChildList = new GameObject[3];

	public void UISet(WeaponData Data)
	{
		// The weapon's Level doubles as its key into WeaponDataDic and as the value compared with
		// UserWeaponIndex.
		ObjectIndex = Data.Level;

		WeaponName.text = LocaleManager.Instance.Text(Data.iName);

		WeaponImage.spriteName = Data.UI_Image;
		
		if(ObjectIndex == UserData.GameData.UserWeaponIndex)
		{
			NowObjectState = WeaponState.Now;
			WeaponLevel.text = "Lv. " + UserData.GameData.UserWeaponLevel;
			WeaponAttack.text = GameManager.ChangeMoney(DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].info[UserData.GameData.UserWeaponLevel].BigDamage.ToString());
			RockImage.SetActive(false);
		}
		else if(ObjectIndex < UserData.GameData.UserWeaponIndex)
		{
			NowObjectState = WeaponState.Before;
			WeaponLevel.text = "Lv. 5";
			WeaponAttack.text = (ObjectIndex < DataReader.Instance.WeaponDataList.Count - 1) ? GameManager.ChangeMoney(DataReader.Instance.WeaponDataDic[ObjectIndex].info[4].BigDamage.ToString()) : GameManager.ChangeMoney(DataReader.Instance.WeaponDataDic[ObjectIndex + 1].info[0].BigDamage.ToString());
			RockImage.SetActive(true);
		}
		else
		{
			NowObjectState = WeaponState.After;
			WeaponLevel.text = "Lv. 0";
			WeaponAttack.text = GameManager.ChangeMoney(DataReader.Instance.WeaponDataDic[ObjectIndex].info[0].BigDamage.ToString());
			RockImage.SetActive(true);
		}
		
		if(NowObjectState == WeaponState.Before)
		{
			WeaponMoney.text = "MAX";
			WeaponUpText.text = string.Empty;
		}
		else if(NowObjectState == WeaponState.Now)
		{
			WeaponMoney.text = GameManager.ChangeMoney(DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].info[UserData.GameData.UserWeaponLevel].BigCost.ToString());
			// Level 0 has no earlier entry to compare with. Otherwise the shown gain is
			// info[level] minus info[level-1].
			if(UserData.GameData.UserWeaponLevel == 0)
			{
				WeaponUpText.text = "+ 0";
			}
			else
			{
				WeaponUpText.text = "+ " + GameManager.ChangeMoney((DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].info[UserData.GameData.UserWeaponLevel].BigDamage
				                                                 - DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].info[UserData.GameData.UserWeaponLevel - 1].BigDamage).ToString());
			}
		}
		else if(NowObjectState == WeaponState.After)
		{
			WeaponMoney.text = GameManager.ChangeMoney(DataReader.Instance.WeaponDataDic[ObjectIndex].info[0].BigCost.ToString());
			WeaponUpText.text = "+ 0";
		}

		// With the last weapon at level 5, the row is forced into the finished look whatever
		// branch ran above.
		if (UserData.GameData.UserWeaponIndex == DataReader.Instance.WeaponDataList.Count - 1 && UserData.GameData.UserWeaponLevel == 5)
		{
			NowObjectState = WeaponState.Before;
			WeaponLevel.text = "Lv. 5";
			WeaponAttack.text = GameManager.ChangeMoney(DataReader.Instance.WeaponDataDic[ObjectIndex].info[4].BigDamage.ToString());
			RockImage.SetActive(true);
			WeaponMoney.text = "MAX";
			WeaponUpText.text = string.Empty;
		}
		
		// Every refresh starts greyed with plain label styling. SetUpgradeAble restyles the row
		// when the caller allows the upgrade.
		Btn.transform.FindChild("BtnImage").GetComponent<UISprite>().spriteName = "Common_02";
		WeaponMoney.color = new Color32(200, 172, 171, 255);
		WeaponMoney.effectStyle = UILabel.Effect.None;


		// Rows whose iOpenClass is above the player's Class show a lock with the required class.
		if(Data.iOpenClass > UserData.GameData.Class)
		{
			Lock.SetActive(true);
			LockLabel.text = string.Format(LocaleManager.Instance.Text(1769), Data.iOpenClass);
		}
		else
		{
			Lock.SetActive(false);
		}
	}

	/// <summary>
	/// Swaps the label colour, outline and button sprite, and attaches or removes UpgradeWeapon as
	/// the click handler.
	/// </summary>
	public void SetUpgradeAble(bool isCheck)
	{
		if (isCheck == true)
		{
			WeaponMoney.color = new Color32(83, 33, 6, 255);
			WeaponMoney.effectStyle = UILabel.Effect.Outline;
			Btn.transform.FindChild("BtnImage").GetComponent<UISprite>().spriteName = "Common_01";

			UIEventListener.Get(Btn).onClick = UpgradeWeapon;
		}
		else
		{
			WeaponMoney.color = new Color32(200, 172, 171, 255);
			WeaponMoney.effectStyle = UILabel.Effect.None;
			Btn.transform.FindChild("BtnImage").GetComponent<UISprite>().spriteName = "Common_02";
			
			UIEventListener.Get(Btn).onClick = null;
		}
	}

	public void UpgradeWeapon(GameObject obj)
	{
		RALRITECIgawHandler.Instance.FirstTimeExperience("WeaponUpgrade");

		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		
		// The cost is read at the current level before the level is raised, so the player pays for
		// the level being bought.
		InGameScene.Instance.UserCoin -= DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].info[UserData.GameData.UserWeaponLevel].BigCost;

		FontManager.Instance.CreateFont(1, 3, DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].info[UserData.GameData.UserWeaponLevel].BigCost.ToString(), true);

		UserData.GameData.UserWeaponLevel += 1;
		
		// Reaching level 5 moves to the next weapon index with the level reset to 0. This row and
		// the WeaponList row at ObjectIndex are redrawn, and the button is unhooked until
		// SetUpgradeAble runs again.
		if(UserData.GameData.UserWeaponLevel == 5)
		{
			// 각 무기 마지막 5레벨 까지만 진행
			// 무기 최대 업! 구입시 미리 1레벨로 곱셈!!!
			UserData.GameData.UserWeaponIndex += 1;

			if(UserData.GameData.UserWeaponLevel == DataReader.Instance.WeaponDataList.Count)
			{
				UserData.GameData.UserWeaponIndex = DataReader.Instance.WeaponDataList.Count - 1;
				UserData.GameData.UserWeaponLevel = 0;
				
				UISet(DataReader.Instance.WeaponDataDic[ObjectIndex]);
			}
			else
			{
				UserData.GameData.UserWeaponLevel = 0;
				
				UISet(DataReader.Instance.WeaponDataDic[ObjectIndex]);
				
				if(ObjectIndex + 1 <= DataReader.Instance.WeaponDataList.Count - 1)
				{
					WeaponList.Instance.ObjectList[ObjectIndex].GetComponent<WeaponObject>().UISet(DataReader.Instance.WeaponDataDic[ObjectIndex + 1]);
				}
				
				UIEventListener.Get(Btn).onClick = null;
			}
		}
		else
		{
			UISet(DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex]);
		}

		InGameScene.Instance.ReTextLabel();

		// Right after a level reaches 1, unless the index is 1, SetObject runs on the row at
		// UserWeaponIndex - 1. That call equips the player only if that row is in the Now state.
		if (UserData.GameData.UserWeaponIndex != 1 && UserData.GameData.UserWeaponLevel == 1)
		{
			WeaponList.Instance.ObjectList[UserData.GameData.UserWeaponIndex - 1].GetComponent<WeaponObject>().SetObject();
		}

		// Missions receive this row's weapon class, and player damage is then recomputed from the
		// new level.
		MissionManager.OnChangeWeapone(DataReader.Instance.WeaponDataDic[ObjectIndex].iOpenClass, true);
		InGameScene.Instance.SetPlayerDamage();
	}

	//무기 변경 함수
	public void SetObject()
	{
		Debug.Log("SetObject");
		// Equips only from the current weapon's row, and only once it is at level 1 or higher.
		if(UserData.GameData.UserWeaponLevel >= 1 && this.NowObjectState == WeaponState.Now)
		{
			InGameScene.Instance.SetPlayerWeapon(InGameScene.Instance.PlayerObject);
		}
	}

	//infoDBtl 끝났을때 자신의 무기 달아주기 위해
	public void SetAllObject()
	{
		// Equips without the level or state check that SetObject makes.
		InGameScene.Instance.SetPlayerWeapon(InGameScene.Instance.PlayerObject);
	}

	/// <summary>
	/// Sets every GetChildList entry active or inactive at once.
	/// </summary>
	public void GetChildListSetActive(bool state)
	{
		for(int i = 0; i < GetChildList.Length; i++)
		{
			GetChildList[i].SetActive(state);
		}
	}
}
