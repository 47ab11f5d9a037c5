/*
 * Shows the artifact (treasure) list in a scroll grid and keeps each row's buy button in step with
 * the player's currencies. On enable it builds the rows once, and later enables only refresh them.
 * It re-checks affordability and binds the season and special-TV buttons. Rows sit in a SortedList
 * keyed by each TreasureObject's ObjectIndex. RenewalObject also uses that key as an index into
 * DataReader.Instance.ArtifactDataList to read prices.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SharpBag.Math;

public class TreasureList : MonoBehaviour
{
    #region Object

    public GameObject CreateObj;
    public GameObject SpecialTVObject;
    public GameObject SeasonObject;
    /// <summary>
    /// Keyed by TreasureObject.ObjectIndex; a duplicate index makes Add throw while building.
    /// </summary>
    public SortedList<int, GameObject> ObjectList = new SortedList<int, GameObject>();

    #endregion
    
    private UIGrid ObjGrid;
    private UIScrollView ObjScrollView;

    #region Singleton
    private static TreasureList _Instance;
    public static TreasureList Instance
    {
        get
        {
            // Cached scene lookup; null while no TreasureList exists.
            if (_Instance == null)
                _Instance = FindObjectOfType(typeof(TreasureList)) as TreasureList;
            return _Instance;
        }
    }
    #endregion

    void OnEnable()
    {
        ObjScrollView = gameObject.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        ObjGrid = gameObject.transform.FindChild("ScrollView/Center").GetComponent<UIGrid>();
        SetObjectList();
        RenewalObject();
        // Handlers are bound on every enable, so re-enabling restores the special-TV click even
        // after SpecialBtnCheck(false) removed it.
        UIEventListener.Get(this.SeasonObject).onClick = this.SeasonClick;
        UIEventListener.Get(this.SpecialTVObject).onClick = this.SpecialClick;
    }

    #region Set UIobject

    public void SetObjectList()
    {
        if (ObjectList.Count == 0)
        {
            ObjListInit();

            // Sorts a copy so DataReader's own list keeps its order, which SetObject and
            // RenewalObject index by position.
            List<ArtifactData> list = new List<ArtifactData>(DataReader.Instance.ArtifactDataList.ToArray());

            Comparison<ArtifactData> qz = delegate(ArtifactData c1, ArtifactData c2)
            {
                return c1.ID.CompareTo(c2.ID);
            };

            list.Sort(qz);

            for (int i = 0; i < list.Count; ++i)
            {
                // Entries with bUse false get no row.
                if (!list[i].bUse)
                    continue;
                GameObject obj = NGUITools.AddChild(ObjGrid.gameObject, CreateObj);
                obj.SetActive(true);
                obj.name = list[i].ID.ToString();

                // Sort is used as the position in ArtifactDataList, so it must be a valid index
                // there.
                SetObject(obj, list[i].Sort);
                ObjectList.Add(obj.GetComponent<TreasureObject>().ObjectIndex, obj);
            }
        }
        else
        {
            // Rows already exist, so each is re-filled from its stored index. A row that throws is
            // skipped and the rest still refresh.
            foreach (GameObject obj in ObjectList.Values)
            {
                try
                {
                    SetObject(obj, obj.GetComponent<TreasureObject>().ObjectIndex);
                }
                catch { }
            }
        }

        if (ObjScrollView.GetComponent<SpringPanel>() != null)
        {
            ObjScrollView.GetComponent<SpringPanel>().enabled = true;
            ObjScrollView.GetComponent<SpringPanel>().target = new Vector3(0, 0, 0);
        }

        ObjGrid.repositionNow = true;
        ObjGrid.Reposition();
    }

    public void SetObject(GameObject obj, int Index)
    {
        // Index is a position in ArtifactDataList, not an artifact ID.
        ArtifactData Data = DataReader.Instance.ArtifactDataList[Index];
        obj.GetComponent<TreasureObject>().UISet(Data);
    }

    public void RenewalObject()
    {
        foreach (int key in ObjectList.Keys)
        {
            // BuyType 1 prices in UserFilm and any other type in UserJewel. The button is enabled
            // when the balance is at least BuyPrice; 500 held against a cost of 500 is enabled.
            if (ObjectList[key].GetComponent<TreasureObject>().BuyType == 1)//cash
            {
                BigDecimal Cost = DataReader.Instance.ArtifactDataList[key].BuyPrice;

                ObjectList[key].GetComponent<TreasureObject>().SetBtnAble(InGameScene.Instance.UserFilm >= Cost);
            }
            else
            {
                BigDecimal Cost = DataReader.Instance.ArtifactDataList[key].BuyPrice;

                ObjectList[key].GetComponent<TreasureObject>().SetBtnAble((BigDecimal)UserData.GameData.UserJewel >= Cost);
            }
        }
    }

    public void ObjListInit()
    {
        foreach (int key in ObjectList.Keys)
            NGUITools.Destroy(ObjectList[key]);
        ObjectList.Clear();
    }
    #endregion


    #region Button Events
    public void SeasonClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        PopupControl.Instance.SeasonPopup();
    }

    public void SpecialClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        GameManager.STVSCENE = SpecialTvState.lobby;
        if (InGameScene.Instance.EnemyMainMaxHP != InGameScene.Instance.SpecialEnemyHp)
        {
            // Stores the special enemy's HP as a string, but only when it differs from the main
            // enemy's max HP.
            UserData.GameData.UserSpecialHP = InGameScene.Instance.SpecialEnemyHp.ToString();
        }
        GameManager.TVSCENE = TvState.SpecialTv;
        RALRITECIgawHandler.Instance.FirstTimeExperience("SpecialTVScene");
        InGameScene.Instance.SpecialLobby();
    }

    public void SpecialBtnCheck(bool isCheck)
    {
        if (isCheck == false)
        {
            UIEventListener.Get(this.SpecialTVObject).onClick = null;
        }
        else
        {
            UIEventListener.Get(this.SpecialTVObject).onClick = this.SpecialClick;
        }
    }    
    #endregion
    //자동 업그레이드 중인 유닛의 버튼 상태 변경
    public void OnChangeAutoUpgradeTreasure(int iNewAutoUpgradeTreasure)
    {
        // Ignores its argument and refreshes the auto-upgrade state of every row.
        foreach (int key in ObjectList.Keys)
        {
            ObjectList[key].GetComponent<TreasureObject>().ApplyAutoUpgrade();
        }
    }

    public void OnTreasureUpgraded(int iTreasure)
    {   
        // Upgrades for indices without a row are ignored.
        if (ObjectList.ContainsKey(iTreasure))
        {
            ObjectList[iTreasure].GetComponent<TreasureObject>().OnTreasureUpgraded(iTreasure, true);
        }
    }


    #region 메세지 처리

    /// <summary>
    /// The list is already populated, so this takes SetObjectList's refresh path and then re-checks
    /// the buy buttons.
    /// </summary>
    private void MsgChangeLanguage()
    {
        SetObjectList();
        RenewalObject();
    }
    #endregion
}
