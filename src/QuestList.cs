/*
 * Builds and drives a horizontal quest list. Init loads quest data, copies it into DataList and
 * starts CoSetObjectList, which creates one item per entry of DataReader's quest dictionary,
 * positions the scroll view and refreshes the auto-quest panel. Dictionary keys are one-based, so
 * list slot i reads key i + 1, while UserData's quest info is indexed from zero like ObjectList.
 * Once every item is built, Update calls ListSetActive each frame to show only the children of
 * items near the visible window. A purchase through AutoClick or AutoJewelResult marks a quest
 * able and re-runs SetAutoQuest, which moves Index to the next quest that is not yet able.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SharpBag.Math;

public class QuestList : MonoBehaviour {
	static QuestList _Instance;
    /// <summary>
    /// Looked up with FindObjectOfType on first access and cached; stays null while no QuestList
    /// exists in the scene.
    /// </summary>
    public static QuestList Instance {
        get {
            if (_Instance == null)
                _Instance = FindObjectOfType(typeof(QuestList)) as QuestList;
            return _Instance;
        }
    }

	public GameObject CreateObj;
	UIGrid ObjGrid;
	UIScrollView ObjScrollView;

	/// <summary>
	/// Created list items, kept in the same order as DataList and the user's quest info; cleared
	/// and rebuilt by CoSetObjectList.
	/// </summary>
	public List<GameObject> ObjectList = new List<GameObject>();
	public List<QwestData> DataList = new List<QwestData>();

	public GameObject AutoQuest;
	public GameObject AutoMoneyBtn;
	public GameObject AutoJewelBtn;
	public UILabel AutoQuestLabel;

	public UILabel AutoBuyMoney;
	public UILabel AutoBuyJewel;
	public UISprite AutoMoneyImage;
	public UISprite AutoJewelImage;
	/// <summary>
	/// Zero-based slot of the first quest whose QuestAble is false, set by SetAutoQuest; the
	/// auto-buy buttons act on this quest and read its data from key Index + 1.
	/// </summary>
	public int Index;

	public UISprite AutoIconImage;
	public UILabel AutoMoneyText;

	[SerializeField]	private	HeroClassDlg	m_lpHeroView	= null;

	/// <summary>
	/// Set only at the end of CoSetObjectList; until then Update skips ListSetActive and
	/// SetListPosition returns at once.
	/// </summary>
	private	bool	m_bAllListItemLoded	= false;
	public	bool	bAllListItemLoded {
		get { return m_bAllListItemLoded; }
	}

	/// <summary>
	/// 보류
	/// </summary>
	/// <param name="bOn"></param>
	public	void	OnOffClassView(bool bOn) {
		if (m_lpHeroView) {
			m_lpHeroView.gameObject.SetActive(bOn);
		}
	}

	// Use this for initialization
	void Start () {
		// Initialize runs first, but Init stops all timers again straight away; they are restarted
		// in AfterObjectListInit once the list exists.
		StartQuestTimer();
		Init();
	}

	void OnEnable()
    {
        QuestTimeManager.Instance.StartAllTimer();
    }

	public void Init () {
		StopQuestTimer();

		// Removes every iTween component left on this object, so a repeated Init does not keep
		// running an earlier tween.
		iTween[] cTween = gameObject.transform.GetComponents<iTween>();
		for(int i=0; i<cTween.Length; i++)
		{
			Destroy(cTween[i]);
		}

		DataReader.Instance.SetQuestData();
		ObjScrollView = gameObject.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		ObjGrid = gameObject.transform.FindChild("ScrollView/Center").GetComponent<UIGrid>();

		DataListInit();

		for(int i = 0; i < DataReader.Instance.QwestDataList.Count; i++)
		{
			QwestData Data = new QwestData();
			Data = DataReader.Instance.QwestDataList[i];
			DataList.Add(Data);
		}

		// Builds in async mode, yielding after every tenth item, so the loaded flag and the
		// follow-up steps happen on a later frame than this call.
		StartCoroutine(CoSetObjectList(true));
	}

	void AfterObjectListInit() {
		SetAutoQuest();

		QuestTimeManager.Instance.StartAllTimer();
	
		
		// Shows every child of every item; ListSetActive hides the ones outside its window only
		// when its bounds differ from the stored ones.
		for (int i = 0; i < ObjectList.Count; i++) {
			for (int j = 0; j < ObjectList[i].transform.childCount; j++) {
				if (!ObjectList[i].transform.GetChild(j).gameObject.activeSelf) {
					ObjectList[i].transform.GetChild(j).gameObject.SetActive(true);
				}
			}
		}

		InGameScene.Instance.ReTextLabel();
	}

	void Update() {
		if (bAllListItemLoded) {
			ListSetActive();
		}
	}

	public int CheckListIndex;

	public int MinListIndex;
	public int MaxListIndex = 5;
	public int MinCheckIndex;
	public int MaxCheckIndex;

	public void ListSetActive() {
		// Turns the scroll offset into the index of the leftmost cell; both values are truncated
		// to int before dividing, so x = -1000 with cellWidth 200 gives 5.
		CheckListIndex = -((int)ObjScrollView.transform.localPosition.x / (int)ObjGrid.cellWidth);
	


		// The window runs from two cells before that index to six after, inclusive at both ends;
		// at index 5 with 20 items this is 3 to 11. The lower bound is capped at Count - 6 and
		// then floored at 0, and the upper bound is capped at Count and then raised to at least 6.
		MinListIndex =CheckListIndex - 2;
		if (MinListIndex > ObjectList.Count-6) {
			MinListIndex = ObjectList.Count-6;
		}

		if (MinListIndex < 0) {
			MinListIndex = 0;
		}

		MaxListIndex = CheckListIndex + 6;
		if (MaxListIndex > ObjectList.Count) {
			MaxListIndex = ObjectList.Count;
		}

		if (MaxListIndex < 6) {
			MaxListIndex = 6;
		}

		// Children are toggled only when a bound changes, so scrolling within the same cell makes
		// no SetActive calls.
		if (MinCheckIndex != MinListIndex || MaxCheckIndex != MaxListIndex) {
			MinCheckIndex = MinListIndex;
			MaxCheckIndex = MaxListIndex;
			for (int i = 0; i < ObjectList.Count; i++) {
				if (i >= MinListIndex && i <= MaxListIndex) {
					for (int j = 0; j < ObjectList[i].transform.childCount; j++) {
						if (!ObjectList[i].transform.GetChild(j).gameObject.activeSelf) {
							ObjectList[i].transform.GetChild(j).gameObject.SetActive(true);
						}
					}
				}
				else {
					for (int j = 0; j < ObjectList[i].transform.childCount; j++) {
						if (ObjectList[i].transform.GetChild(j).gameObject.activeSelf) {
							ObjectList[i].transform.GetChild(j).gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}

	public void SetAutoQuest() {
		// #핵심 자동 진화 퀘스트 조회
		{
			// Finds the first quest the player cannot yet run automatically; Index then selects
			// both that UserData entry and dictionary key Index + 1.
			bool bOn = false;
			for(int i=0; i <UserData.GameData.UsetQuestInfo.Count; i++ ) {
				if(!UserData.GameData.UsetQuestInfo[i].QuestAble) {
					Index = i;
					bOn = true;
					break;
				}
			}
			// When every quest is already able, both buttons are greyed and unhooked, and the
			// panel shows the entry under key Count, which with one-based keys is the final quest.
			if(!bOn) {
				if(UserData.GameData.UsetQuestInfo[UserData.GameData.UsetQuestInfo.Count-1].QuestAble)
				{
					AutoMoneyImage.spriteName	= "Common_08";
					UIEventListener.Get(AutoMoneyBtn).onClick 	= null;
					AutoJewelImage.spriteName			= "Common_06";
					UIEventListener.Get(AutoJewelBtn).onClick 	= null;
					AutoIconImage.spriteName 	= DataReader.Instance.QwestDataDic[UserData.GameData.UsetQuestInfo.Count].UI_Image;
					AutoQuestLabel.text 		= LocaleManager.Instance.Text(DataReader.Instance.QwestDataDic[UserData.GameData.UsetQuestInfo.Count].iName);
					AutoBuyMoney.text 			= GameManager.ChangeMoney(DataReader.Instance.QwestDataDic[UserData.GameData.UsetQuestInfo.Count].AutoBuyCost.ToString());
					AutoBuyJewel.text 			= DataReader.Instance.QwestDataDic[UserData.GameData.UsetQuestInfo.Count].AutoGem.ToString();
				}
			}
			else {
				// Shows the data of the quest found above; buttons are not rebound here,
				// RenewalObject does that.
				AutoIconImage.spriteName = DataReader.Instance.QwestDataDic[Index+1].UI_Image;
				AutoQuestLabel.text = LocaleManager.Instance.Text(DataReader.Instance.QwestDataDic[Index+1].iName);
				AutoBuyMoney.text = GameManager.ChangeMoney(DataReader.Instance.QwestDataDic[Index+1].AutoBuyCost.ToString());
				AutoBuyJewel.text = DataReader.Instance.QwestDataDic[Index+1].AutoGem.ToString();
			}
		}
	}

	IEnumerator CoSetObjectList(bool bAsync) {
        // Destroys the items of any earlier build before creating new ones.
        ObjListInit();

		// One item per dictionary entry; names come from DataList[i], so DataList must hold at
		// least as many entries as the dictionary.
		for (int i = 0; i < DataReader.Instance.QwestDataDic.Count; i++) {
			GameObject obj = NGUITools.AddChild(ObjGrid.gameObject, CreateObj);
			obj.SetActive(true);

			// Children start hidden and are shown later by AfterObjectListInit and ListSetActive.
			for (int j = 0; j < obj.transform.childCount; j++) {
				if (obj.transform.GetChild(j).gameObject.activeSelf) {
					obj.transform.GetChild(j).gameObject.SetActive(false);
				}
			}

			obj.name = DataList[i].ID.ToString();
			// Passes i + 1 because dictionary keys are one-based.
			SetObject(obj, i + 1);
			ObjectList.Add(obj);
			if (bAsync && ObjectList.Count % 10 == 0) {
                yield return null;
            }
        }		
		
		// With fewer than three items, dragging is switched off on each of them.
		if( ObjectList.Count < 3)
		{
			for(int i = 0; i < ObjectList.Count; i++)
			{
				ObjectList[i].GetComponent<UIDragScrollView>().enabled = false;
			}
		}

		ObjGrid.repositionNow = true;
		ObjGrid.Reposition();

		// Must be set before SetListPosition, which returns early while the flag is false.
		m_bAllListItemLoded	= true;
		
		SetListPosition();

        AfterObjectListInit();
    }

	public void SetListPosition() {
        if (!bAllListItemLoded) return;

		// Searches backward from the fourth-last item for the highest bought quest and springs the
		// view so its cell sits at the left; with cellWidth 200 and item 7 the target x is -1400.
		// The final three items are never chosen.
		bool isCheck = false;
		for (int i = ObjectList.Count - 4; i > -1; i--) {
			if (UserData.GameData.UsetQuestInfo[i].QuestBuy) {
				int Value = -(int)(i * ObjGrid.cellWidth);
				SpringPanel.Begin(ObjScrollView.gameObject, new Vector3(Value, 0, 0), 8.0f);
				isCheck = true;
				break;
			}
		}

		// If nothing was bought, the list springs back to its start.
		if (!isCheck && ObjectList.Count != 0) {
			SpringPanel.Begin(ObjScrollView.gameObject, new Vector3(0, 0, 0), 8.0f);
		}
	}

	/// <summary>
	/// Level is the one-based dictionary key, not the list slot.
	/// </summary>
	public void SetObject(GameObject obj , int Level) {
		QwestData Data = DataReader.Instance.QwestDataDic[Level];

		obj.GetComponent<QuestObject>().UISet(Data);
	}

	public void RenewalObject() {
		// # 자동 진화 구입
		if(UserData.GameData.UsetQuestInfo[UserData.GameData.UsetQuestInfo.Count-1].QuestAble)
		{
			AutoMoneyImage.spriteName	= "Common_08";
			UIEventListener.Get(AutoMoneyBtn).onClick 	= null;
			AutoJewelImage.spriteName			= "Common_06";
			UIEventListener.Get(AutoJewelBtn).onClick 	= null;
		}
		else if(!UserData.GameData.UsetQuestInfo[Index].QuestBuy)
		{
			AutoMoneyImage.spriteName	= "Common_08";
			UIEventListener.Get(AutoMoneyBtn).onClick 	= null;
			AutoJewelImage.spriteName			= "Common_06";
			UIEventListener.Get(AutoJewelBtn).onClick 	= null;
		}
		else 
		{
			if(InGameScene.Instance.UserCoin - DataReader.Instance.QwestDataDic[Index + 1].AutoBuyCost >= 0)
			{
				AutoMoneyImage.spriteName	= "Common_05";
				UIEventListener.Get(AutoMoneyBtn).onClick 	= this.AutoClick;
			}
			else
			{
				AutoMoneyImage.spriteName	= "Common_08";
				UIEventListener.Get(AutoMoneyBtn).onClick 	= null;
			}

			if(UserData.GameData.UserJewel - DataReader.Instance.QwestDataDic[Index + 1].AutoGem >= 0)
			{
				AutoJewelImage.spriteName			= "Common_03";
				UIEventListener.Get(AutoJewelBtn).onClick 	= this.AutoJewelClick;
			}
			else
			{
				AutoJewelImage.spriteName			= "Common_06";
				UIEventListener.Get(AutoJewelBtn).onClick 	= null;
			}
		}

		// Marks each item upgradeable when coins cover its buy cost, reduced when
		// AccessaryEquipSlot(4, false) returns an index: cost 1000 with an influence of 0.2
		// becomes 800.
		for (int i = 0; i < ObjectList.Count; i++) {
			int j = i;
			BigDecimal temp;
			temp = new BigDecimal();
			temp = DataReader.Instance.QwestDataDic[j + 1].BuyCost;
			sbyte abMaster = GameManager.AccessaryEquipSlot(4, false);
			if (abMaster >= 0) {
				temp = temp * (1.0m - GameManager.g_aACInfluence[abMaster].mValue);
			}
			if (InGameScene.Instance.UserCoin - temp >= 0) {
				ObjectList[i].GetComponent<QuestObject>().UpgradeAble(true);
			}
			else {
				ObjectList[i].GetComponent<QuestObject>().UpgradeAble(false);
			}
		}
	}

	public void ResetQuestStat() {
		DataReader.Instance.ReSetQuestStat();
		ResetQuestStatUI();
	}

	/// <summary>
	/// Pass false to update the data only and leave the item labels unchanged.
	/// </summary>
	public void ResetQuestStat2(bool bUIUpdate = true) {
		DataReader.Instance.ReSetQuestStat2();
		if (bUIUpdate) {
			ResetQuestStatUI();
		}
	}

	public void ResetQuestStatUI() {
		for(int i = 0; i < ObjectList.Count; i++)
		{
			QwestData Data = DataReader.Instance.QwestDataDic[i + 1];
			ObjectList[i].GetComponent<QuestObject>().UISet(Data);
		}
	}

	public void ResetQuestUI() {
		for (int i = 0; i < ObjectList.Count; i++) {
			QwestData Data = DataReader.Instance.QwestDataDic[i + 1];
			ObjectList[i].GetComponent<QuestObject>().MoneyUISet(Data);
		}
	}

	public void ApplyFirstQuest(int iListIndex) {
		// An out-of-range slot is ignored.
		if (ObjectList.Count <= iListIndex) return;

		ObjectList[iListIndex].GetComponent<QuestObject>().ApplyFirstQuest();
	}

	public void ApplyAutoQuest(int iListIndex) {
		if(ObjectList.Count <= iListIndex) return;

		ObjectList[iListIndex].GetComponent<QuestObject>().RockImage.SetActive(false);
		ObjectList[iListIndex].GetComponent<QuestObject>().AutoQuestStart();
	}

	public void	AutoClick(GameObject	obj) {
		// #핵심 골드로 자동 파워 업 구입
		
		if(InGameScene.Instance.UserCoin - DataReader.Instance.QwestDataDic[Index + 1].AutoBuyCost >= 0)
		{
			// Deducts the gold, marks the quest both able and bought, and unlocks its item if one
			// exists; SetAutoQuest then moves Index to the next quest.
			InGameScene.Instance.UserCoin -= DataReader.Instance.QwestDataDic[Index + 1].AutoBuyCost;
			FontManager.Instance.CreateFont(1, 3, DataReader.Instance.QwestDataDic[Index + 1].AutoBuyCost.ToString(), true);

			InGameScene.Instance.ReTextLabel();

			UserData.GameData.UsetQuestInfo[Index].QuestAble = true;
			UserData.GameData.UsetQuestInfo[Index].QuestBuy = true;

			if(ObjectList.Count > Index)
			{
				ObjectList[Index].GetComponent<QuestObject>().RockImage.SetActive(false);
				ObjectList[Index].GetComponent<QuestObject>().AutoQuestStart();
			}
			SetAutoQuest();
			
			InGameScene.Instance.UpdateGetCoin();
		}
	}

	public void	AutoJewelClick(GameObject	obj) {
		// #핵심 스톤으로 자동 파워 업 구입
		if(UserData.GameData.UserJewel - DataReader.Instance.QwestDataDic[Index + 1].AutoGem >= 0)
		{
			// Only opens a confirmation popup for quest key Index + 1; the jewel deduction and
			// unlock happen in AutoJewelResult.
			PopupControl.Instance.BasePopup();
			BasePopup.Instance.SetInfo (BasePopup.TYPE.AUTO_QUEST, Index + 1);
		}
	}
	
	public void AutoJewelResult() {
		// Sets QuestAble but leaves QuestBuy unchanged, and closes the popup as the last step.
		UserData.GameData.UserJewel -= DataReader.Instance.QwestDataDic[Index + 1].AutoGem;
		FontManager.Instance.CreateFont(1, 5, DataReader.Instance.QwestDataDic[Index + 1].AutoGem.ToString(), true);

		InGameScene.Instance.ReTextLabel();

		UserData.GameData.UsetQuestInfo[Index].QuestAble = true;
		ObjectList[Index].GetComponent<QuestObject>().RockImage.SetActive(false);
		ObjectList[Index].GetComponent<QuestObject>().AutoQuestStart();

		SetAutoQuest();
		
		InGameScene.Instance.UpdateGetCoin();

		PopupControl.Instance.PopupDestroy();
	}
	
	public void DataListInit()
	{
		DataList.Clear();
	}

	public void ObjListInit()
	{
		for (int i = 0; i < ObjectList.Count; i++)
		{
			NGUITools.Destroy(ObjectList[i]);
		}
		ObjectList.Clear();
	}

	#region QUEST SKILL
	/// <summary>
	/// Picks a random bought quest and pays its first-clear gold. When isCheck is false, only the
	/// upper half of the bought list can be picked: with five bought quests, Random.Range(2, 5)
	/// picks position 2, 3 or 4.
	/// </summary>
	public void RandomQuestSkill(bool isCheck) {
		List<int> ListIndex = new List<int>();
		for (int i = 0; i < ObjectList.Count; i++) {
			if (UserData.GameData.UsetQuestInfo[i].QuestBuy) {
				ListIndex.Add(i);
			}
		}

		// Nothing bought means no payout.
		if (ListIndex.Count == 0) return;

		int RamdomItem = 0;
		if (isCheck == true) {
			RamdomItem = Random.Range(0, ListIndex.Count);
		}
		else {
			RamdomItem = Random.Range(ListIndex.Count / 2, ListIndex.Count);
		}

		QuestPromptClear(ListIndex[RamdomItem]);
	}

	/// <summary>
	/// Here Index is the zero-based list slot and hides the field of the same name. The payout is
	/// FirstGold times GETCOIN, and the floating text appears only outside the tutorial.
	/// </summary>
	public void QuestPromptClear(int Index) {
		decimal Get = new decimal(GameManager.GETCOIN);
		InGameScene.Instance.UserCoin += DataReader.Instance.QwestDataDic[Index + 1].FirstGold * Get;
		if (GameManager.tState == GameManager.TutorialState.None) {
			FontManager.Instance.CreateFont(0, 3, (DataReader.Instance.QwestDataDic[Index + 1].FirstGold * Get).ToString(), true);
		}

		InGameScene.Instance.ReTextLabel();
	}
	#endregion

	#region QUEST STATE

	public void StartQuestTimer() {
		// Stops running timers before Initialize.
		StopQuestTimer();
		QuestTimeManager.Instance.Initialize();
	}

	private void StopQuestTimer() {
		QuestTimeManager.Instance.StopAllTimer();
	}
	
	public void ResetCoolTimer() {
		QuestTimeManager.Instance.ResetAllTimer();
	}

	public void QuestPlay(int Index) {
		QuestTimeManager.Instance.StartTimer(Index);	
	}
	
	public void ObjectPlay(int Index) {
		QuestTimeManager.Instance.RunTimer(Index);	
	}
	
	public void CoolTimeAniStart(GameObject obj, float Value)
	{
		obj.GetComponent<QuestObject>().TouchLabel.enabled = false;
		obj.GetComponent<QuestObject>().RockImage.SetActive(false);
	}
	
	public void CoolTimeAniEnd(GameObject obj)
	{
		QuestObject quest = obj.GetComponent<QuestObject>();
		quest.isQuest = false;
		// CoolTerm takes a zero-based index, hence QuestIndex - 1.
		quest.QuestTime.text = quest.SetCoolTime((int)QuestTimeManager.Instance.CoolTerm(quest.QuestIndex-1));
		quest.CoolTimeBar.fillAmount = 0f;
		// The lock and touch label come back only for items that are not enabled.
		if (!quest.isEnable) {
			quest.TouchLabel.enabled = true;
			quest.RockImage.SetActive(true);
		}
	}
	
	public void AutoCoolTimeAniStart(GameObject obj, float Value)
	{
	}
	#endregion

	/// <summary>
	/// Refreshes the localized text on the auto panel and on every item.
	/// </summary>
	void	MsgChangeLanguage() {
		SetAutoQuest();
		ResetQuestStatUI();
	}


}
