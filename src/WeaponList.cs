/*
 * Runs the weapon upgrade screen. It has a scrolled grid with one entry per weapon and a panel for
 * the player's current weapon, with a button that buys every affordable level at once. On enable
 * it builds the entries from DataReader.Instance.WeaponDataDic, where list index k shows
 * dictionary key k+1, fills the panel and scrolls to the current weapon. Each frame it activates
 * entry children only around the scroll position. Upgrading spends InGameScene.Instance.UserCoin
 * and advances the weapon level (0 to 5) and the weapon index. A weapon index equal to
 * WeaponDataList.Count means every weapon is maxed.
 */
using UnityEngine;
using System.Collections.Generic;
using SharpBag.Math;

public class WeaponList : MonoBehaviour
{

        static WeaponList _Instance = null;
        /// <summary>
        /// Found with FindObjectOfType on first access and cached. When none is found it returns
        /// null, and the search repeats on the next access.
        /// </summary>
        public static WeaponList Instance
        {
                get
                {
                        if (null == _Instance)
                                _Instance = FindObjectOfType(typeof(WeaponList)) as WeaponList;
                        return _Instance;
                }
        }

        public List<GameObject> ObjectList = new List<GameObject>();
        public GameObject CreateObj;

        private UIGrid ObjGrid;
        private UIScrollView ObjScrollView;

        /// <summary>
        /// Inclusive upper end of the window of entries whose children are active; ListSetActive
        /// recomputes it every frame.
        /// </summary>
        private int MaxListIndex = 7;

        public GameObject NowWeapon;
        public GameObject NowWeaponBtn;

        public UILabel NowWeaponName;
        public UILabel NowWeaponLevel;
        public UILabel NowWeaponUpgrade;
        public UILabel NowWeaponMoney;
        public UISprite NowWeaponBtnImage;
        public UISprite NowWeaponImage;

        public GameObject NowWeaponLock;
        public UILabel NowWeaponLockLabel;

        public GameObject CostumeBtn;

        public bool isBool;
        
        /// <summary>
        /// Saves the weapon stats once, before the first OnEnable rebuild runs.
        /// </summary>
        void Awake()
        {
                DataReader.Instance.SaveWeaponStat();
        }
        void OnEnable()
        {
                // Runs before SetObjectList reads the weapon data. The grid and scroll view
                // lookups must also come first, because SetObjectList and SetListPosition both use
                // them.
                DataReader.Instance.SetWeaponList();
                ObjScrollView = gameObject.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
                ObjGrid = gameObject.transform.FindChild("ScrollView/Center").GetComponent<UIGrid>();
                SetObjectList();
                RenewalObject();
        
                // The handler is assigned again on every enable, so it replaces the earlier
                // handler rather than adding to it.
                UIEventListener.Get(CostumeBtn).onClick = CostumeClick;
      
        }

        void Update()
        {
                ListSetActive();
        }

        private void ListBool()
        {
                isBool = true;
        }
        public void SetObjectList()
        {

                // An empty list is built from scratch, with one entry per dictionary key from 1 to
                // Count-1, so key 0 gets no entry. A list that already exists is only refilled
                // with data and keeps the same objects.
                if (ObjectList.Count == 0)
                {
                        ObjListInit();
                        
                        for (int i = 0; i < DataReader.Instance.WeaponDataDic.Count - 1; i++)
                        {
                                // Obj 생성
                                GameObject obj = NGUITools.AddChild(ObjGrid.gameObject, CreateObj);
                                // The entry object is active, but its children start hidden;
                                // ListSetActive turns them on near the scroll position.
                                obj.SetActive(true);
                
                                // 차일드 보이지 않게...
                                obj.GetComponent<WeaponObject>().GetChildListSetActive(false);
                
                
                                obj.name = (DataReader.Instance.WeaponDataDic[i + 1].ID).ToString();
                
                                SetObject(obj, i + 1);
                                ObjectList.Add(obj);
						}
                }
                else
                {
                        for (int i = 0; i < ObjectList.Count; i++)
                        {
                                SetObject(ObjectList[i], i+1);
                        }
                }
		
                // 그리드 리포지션 (정렬)
                ObjGrid.repositionNow = true;
                // Repositions the grid at once so the cell positions are settled before
                // SetListPosition scrolls.
                ObjGrid.Reposition();
                SetListPosition();
        }

        /// <summary>
        /// Springs the scroll view to the current weapon's entry, with the weapon index clamped to
        /// WeaponDataList.Count-1. Entry nCheck matches index nCheck+1 and scrolls to -nCheck cell
        /// widths; with 10 entries and index 5, nCheck is 4 and x is -4 cells. An index beyond the
        /// last match (Count-2) leaves cnt at Count-3, and the view goes to -(Count-2) cells, which
        /// is -8 cells for 10 entries.
        /// </summary>
        public void SetListPosition()
        {
                int cnt = 0;
                int TargetIndex = (UserData.GameData.UserWeaponIndex < DataReader.Instance.WeaponDataList.Count) ? UserData.GameData.UserWeaponIndex : DataReader.Instance.WeaponDataList.Count -1;
                for (int nCheck = 0; nCheck < ObjectList.Count - 2; nCheck++)
                {
						if (nCheck + 1 == TargetIndex)
                        {
								int width = -(int)(nCheck * ObjGrid.cellWidth);
								SpringPanel.Begin(ObjScrollView.gameObject, new Vector3(width, 0, 0), 8.0f);
								return;
                        }
                        cnt = nCheck;
                }
                if (cnt == ObjectList.Count - 3)
                {
                        int width = -(int)((cnt + 1) * ObjGrid.cellWidth);
                        SpringPanel.Begin(ObjScrollView.gameObject, new Vector3(width, 0, 0), 8.0f);
                }
 		}

        /// <summary>
        /// Level is a dictionary key, so callers pass the list index plus 1.
        /// </summary>
        public void SetObject(GameObject obj, int Level)
        {
                WeaponData item = DataReader.Instance.WeaponDataDic[Level];
                obj.GetComponent<WeaponObject>().UISet(item);
        }

        private int CheckListIndex = 0;
        private int MinListIndex;

        /// <summary>
        /// The window last applied to the entries. Children are toggled only when a new window
        /// differs from it, not on every frame.
        /// </summary>
        private int MinCheckIndex = 0;
        private int MaxCheckIndex = 0;
        private void ListSetActive()
        {
                // Turns the scroll offset into the left-most visible entry using truncating
                // integer division; x = -450 with cell width 100 gives 4.
                CheckListIndex = -((int)ObjScrollView.transform.localPosition.x / (int)ObjGrid.cellWidth);
                // The window runs from three entries before that entry to seven after it. Its
                // start is clamped to no later than Count-7 and no earlier than 0. Its end is
                // clamped to no later than Count and no earlier than 7. With 20 entries and a
                // left-most entry of 4, the window is 1 to 11, both ends inclusive.
                MinListIndex = CheckListIndex - 3;
                if (MinListIndex > ObjectList.Count - 7)
                {
                        MinListIndex = ObjectList.Count - 7;
                }
                if (MinListIndex < 0)
                {
                        MinListIndex = 0;
                }
                MaxListIndex = CheckListIndex + 7;
                if (MaxListIndex > ObjectList.Count)
                {
                        MaxListIndex = ObjectList.Count;
                }
                if (MaxListIndex < 7)
                {
                        MaxListIndex = 7;
                }
		
                if (MinCheckIndex != MinListIndex || MaxCheckIndex != MaxListIndex)
                {
                        MinCheckIndex = MinListIndex;
                        MaxCheckIndex = MaxListIndex;
                        for (int i = 0; i < ObjectList.Count; i++)
                        {
                                if (i >= MinListIndex && i <= MaxListIndex)
                                {
                                        ObjectList[i].GetComponent<WeaponObject>().GetChildListSetActive(true);
                                }
                                else
                                {
                                        ObjectList[i].GetComponent<WeaponObject>().GetChildListSetActive(false);
                                }
                        }
                }
        }

        /// <summary>
        /// Fills the current-weapon panel from WeaponDataDic[UserWeaponIndex]. The button is live
        /// only when at least one level is affordable and the weapon's open class is at most the
        /// player's class; otherwise it gets the alternate sprite, a muted price colour and no
        /// click handler. The text shows the jump from the current level by the affordable step
        /// count, with the summed cost of those levels.
        /// </summary>
        public void AllUpgrade()
        {
                WeaponData item = DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex];
                NowWeaponImage.spriteName = item.UI_Image;
                NowWeaponName.text = LocaleManager.Instance.Text(item.iName);
                NowWeaponLevel.text = "Lv." + UserData.GameData.UserWeaponLevel.ToString() + "/5";

                bool isOpen = item.iOpenClass <= UserData.GameData.Class;
		
                int StepLevel = SetStepLevel();
                if (StepLevel != 0 && isOpen)
                {
                        NowWeaponBtnImage.spriteName = "Common_01";
                        NowWeaponMoney.color = new Color32(83, 33, 6, 255);
                        NowWeaponMoney.effectStyle = UILabel.Effect.Outline;
                        UIEventListener.Get(NowWeaponBtn).onClick = AllUpgradeBtn;
                }
                else
                {
                        NowWeaponBtnImage.spriteName = "Common_02";
                        NowWeaponMoney.color = new Color32(200, 172, 171, 255);
                        NowWeaponMoney.effectStyle = UILabel.Effect.None;
                        UIEventListener.Get(NowWeaponBtn).onClick = null;
                }
                NowWeaponUpgrade.text = "Lv." + UserData.GameData.UserWeaponLevel.ToString() + " ▶ " + "Lv." + (UserData.GameData.UserWeaponLevel + StepLevel).ToString();
                NowWeaponMoney.text = GameManager.ChangeMoney("" + SetPlusMoney(StepLevel));

		
                // 잠금
                NowWeaponLock.SetActive(!isOpen);
                // The lock label is filled only while the lock is shown, using a localized format
                // string with the required class.
                if (NowWeaponLock.activeInHierarchy)
                {
                        NowWeaponLockLabel.text = string.Format(LocaleManager.Instance.Text(1769), item.iOpenClass);
                }
        }
        /// <summary>
        /// Counts how many consecutive levels, from the current one up to level 5, the coins can
        /// pay for. It subtracts each level's cost from a local balance and stops at the first
        /// result below zero. For example, 100 coins at level 3 with costs 40 and 70 give 60, then
        /// -10, so the count is 1.
        /// </summary>
        public int SetStepLevel()
        {
                BigDecimal UserCoin;
                UserCoin = new BigDecimal();
                UserCoin = InGameScene.Instance.UserCoin;
                int Count = 0;
                for (int i = UserData.GameData.UserWeaponLevel; i < 5; i++)
                {
                        UserCoin = UserCoin - DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].info[i].BigCost;
                        if (UserCoin >= 0m)
                        {
                                Count++;
                        }
                        else
                        {
                                break;
                        }
                }
                return Count;
        }
        /// <summary>
        /// Sums the costs of Count levels starting at the current level; in the example above,
        /// Count 1 gives 40. The loop runs zero times when Count is 0.
        /// </summary>
        public BigDecimal SetPlusMoney(int Count)
        {
                BigDecimal Money;
                Money = new BigDecimal();
                for (int i = UserData.GameData.UserWeaponLevel; i < UserData.GameData.UserWeaponLevel + Count; i++)
                {
                        Money = Money + DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].info[i].BigCost;
                }
                return Money;
        }

        public int UpCnt = 0;
        /// <summary>
        /// Buys every affordable level at once. The click handler is cleared first so a second
        /// click cannot repeat the purchase before the button is rewired. The step and cost are
        /// recomputed from the balance at click time.
        /// </summary>
        public void AllUpgradeBtn(GameObject obj)
        {
                SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
                UIEventListener.Get(NowWeaponBtn).onClick = null;
                int StepLevel = SetStepLevel();
                // Both the charge and the floating amount call SetPlusMoney before the level is
                // raised, because SetPlusMoney sums from the current level.
                InGameScene.Instance.UserCoin = InGameScene.Instance.UserCoin - SetPlusMoney(StepLevel);
                FontManager.Instance.CreateFont((int)FontManager.CreateType.CREATETYPE_SPRITE, (int)FontManager.SpriteNumber.UPGRADE, SetPlusMoney(StepLevel).ToString(), true);
                UserData.GameData.UserWeaponLevel = UserData.GameData.UserWeaponLevel + StepLevel;



                // Reaching level 5 completes the weapon: the index moves to the next weapon at
                // level 0, and UpCnt records a pending completion.
                if (UserData.GameData.UserWeaponLevel == 5)
                {
                        UpCnt++;
                        UserData.GameData.UserWeaponIndex++;
                        // Once past the last weapon, RenewalObject shows the maxed panel.
                        if (UserData.GameData.UserWeaponIndex == DataReader.Instance.WeaponDataList.Count)
                        {
                                UserData.GameData.UserWeaponLevel = 0;
								
                                RenewalObject();
							
                        }
                        else
                        {
                                UserData.GameData.UserWeaponLevel = 0;
				
                                // Otherwise the finished weapon's entry (list index-2, key
                                // index-1) is redrawn and marked not upgradeable, and the view
                                // scrolls to the new weapon.
                                ObjectList[UserData.GameData.UserWeaponIndex - 2].GetComponent<WeaponObject>().UISet(DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex - 1]);
                                ObjectList[UserData.GameData.UserWeaponIndex - 2].GetComponent<WeaponObject>().SetUpgradeAble(false);
			
                                SetListPosition();
                        }
                }
                // Redraws the current weapon's entry. Once every weapon is done, that entry is the
                // last one, key Count-1.
                if (UserData.GameData.UserWeaponIndex == DataReader.Instance.WeaponDataList.Count)
                {
                        ObjectList[DataReader.Instance.WeaponDataList.Count - 2].GetComponent<WeaponObject>().UISet(DataReader.Instance.WeaponDataDic[DataReader.Instance.WeaponDataList.Count - 1]);
                }
                else
                {
                        ObjectList[UserData.GameData.UserWeaponIndex - 1].GetComponent<WeaponObject>().UISet(DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex]);
                }
		
                // Applies to indices 3 to Count. SetAllObject runs on the current entry right
                // after a completion once the level is back at 0, which also clears UpCnt. With no
                // completion pending, it runs whenever the level is above 0.
                if (UserData.GameData.UserWeaponIndex > 2 && UserData.GameData.UserWeaponIndex < DataReader.Instance.WeaponDataList.Count + 1)
                {
                        if (UserData.GameData.UserWeaponIndex == DataReader.Instance.WeaponDataList.Count)
                        {
                                if (UpCnt >= 1)
                                {

                                        if (UserData.GameData.UserWeaponLevel == 0)
                                        {
                                                ObjectList[DataReader.Instance.WeaponDataList.Count - 2].GetComponent<WeaponObject>().SetAllObject();
                                                UpCnt = 0;
                                        }
                                }
                                else
                                {
                                        if (UserData.GameData.UserWeaponLevel != 0)
                                        {
                                                ObjectList[DataReader.Instance.WeaponDataList.Count - 2].GetComponent<WeaponObject>().SetAllObject();
                                        }
                                }
                        }
                        else
                        {
                                if (UpCnt >= 1)
                                {

                                        if (UserData.GameData.UserWeaponLevel == 0)
                                        {
                                                ObjectList[UserData.GameData.UserWeaponIndex - 1].GetComponent<WeaponObject>().SetAllObject();
                                                UpCnt = 0;
                                        }

                                }
                                else
                                {
                                        if (UserData.GameData.UserWeaponLevel != 0)
                                        {
                                                ObjectList[UserData.GameData.UserWeaponIndex - 1].GetComponent<WeaponObject>().SetAllObject();
                                        }

                                }
                        }
                }


                InGameScene.Instance.ReTextLabel();
                InGameScene.Instance.SetPlayerDamage();

        }


        /// <summary>
        /// The maxed state is an index equal to WeaponDataList.Count with level 0. In that state
        /// the panel shows the last weapon with "Max" and "Lv.5", shows the Bg/Sprite child, hides
        /// the lock, disables the button and returns early.
        /// </summary>
        public void RenewalObject()
        {
                if (UserData.GameData.UserWeaponIndex == DataReader.Instance.WeaponDataList.Count && UserData.GameData.UserWeaponLevel == 0)
                {
                        NowWeaponUpgrade.gameObject.SetActive(false);
                        NowWeaponImage.spriteName = DataReader.Instance.WeaponDataDic[DataReader.Instance.WeaponDataList.Count - 1].UI_Image;
                        NowWeaponName.text = LocaleManager.Instance.Text(DataReader.Instance.WeaponDataDic[DataReader.Instance.WeaponDataList.Count - 1].iName);
                        NowWeaponMoney.text = "Max";
                        NowWeaponLevel.text = "Lv.5";
                        NowWeapon.transform.FindChild("Bg/Sprite").gameObject.SetActive(true);
                        NowWeaponLock.SetActive(false);
                        UIEventListener.Get(NowWeaponBtn).onClick = null;
                        return;
                }
                else
                {
                        NowWeaponUpgrade.gameObject.SetActive(true);
                        NowWeapon.transform.FindChild("Bg/Sprite").gameObject.SetActive(false);
                }
                // Scans for the entry in the Now state and falls back to entry 0 when none is
                // found.
                int NowIndex = 0;
                for (int j = 0; j < ObjectList.Count; j++)
                {
                        if (ObjectList[j].GetComponent<WeaponObject>().NowObjectState == WeaponState.Now)
                        {
                                NowIndex = j;
                                break;
                        }
                }
                // At the final index, the last entry is marked not upgradeable. Otherwise the
                // entry is upgradeable only when the next level's cost for key NowIndex+1 fits
                // within the coins and that weapon's open class has been reached.
                if (UserData.GameData.UserWeaponIndex == DataReader.Instance.WeaponDataList.Count)
                {
                        ObjectList[ObjectList.Count - 1].GetComponent<WeaponObject>().SetUpgradeAble(false);
                }
                else if (InGameScene.Instance.UserCoin - DataReader.Instance.WeaponDataDic[NowIndex + 1].info[UserData.GameData.UserWeaponLevel].BigCost >= 0 && DataReader.Instance.WeaponDataDic[NowIndex + 1].iOpenClass <= UserData.GameData.Class)
                {
                        ObjectList[NowIndex].GetComponent<WeaponObject>().SetUpgradeAble(true);
                }
                else
                {
                        ObjectList[NowIndex].GetComponent<WeaponObject>().SetUpgradeAble(false);
                }
                // AllUpgrade then redraws the panel and rewires the button to match.
                AllUpgrade();


        }
	
        /// <summary>
        /// Takes a 1-based Index and springs the scroll view to that entry's vertical position.
        /// </summary>
        public void SetListPosition(int Index)
        {
                SpringPanel.Begin(ObjScrollView.gameObject, new Vector3(0, ObjectList[Index - 1].transform.localPosition.y, 0), 8.0f);

        }
	
        /// <summary>
        /// Destroys every entry object before emptying the list, so a rebuild leaves no old objects
        /// under the grid.
        /// </summary>
        public void ObjListInit()
        {
                for (int i = 0; i < ObjectList.Count; i++)
                {
                        NGUITools.Destroy(ObjectList[i]);
                }
                ObjectList.Clear();
        }

        public void CostumeClick(GameObject obj)
        {
                GameManager.tState = MainTapState.Costume;
                GameUIScene.Instance.OnOffMainList(false);
                // Special coins below 100000 are shown as a plain number; larger amounts go
                // through GameManager.ChangeMoney.
                InGameScene.Instance.FanLetter.text = UserData.GameData.SpecialCoin < 100000 ? UserData.GameData.SpecialCoin.ToString() : GameManager.ChangeMoney(UserData.GameData.SpecialCoin.ToString());
                GameUIScene.Instance.SetListActive(GameUIScene.Menu.COSTUME);
        }

        /// <summary>
        /// Reapplies each entry's data and redraws the panel, whose weapon name is read from
        /// LocaleManager.
        /// </summary>
        private void MsgChangeLanguage()
        {
                SetObjectList();
                RenewalObject();
        }
}
