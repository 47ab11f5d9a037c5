/*
 * Shows the mission list of one period, splitting the continuing missions into tabs that each
 * stand for a set of mission type codes. AssignPeriod picks the period, sets the title and tab
 * buttons and calls MakeList; a tab click changes m_eCurrentTab and rebuilds. MakeList takes rows
 * from FindDataList, which joins table missions from DataReader with matching user progress and
 * sorts them, and fills a reusable pool of MissionObject rows. Rows report back by message name,
 * MsgGiveReward opening the reward page and OnUpdteMissionData refreshing all pooled rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class MissionTabPopup : MonoBehaviour
{
	public enum PERIOD
	{
		DAILY,
		WEEKLY,
		CONT,
		NUM,
	}
	public enum TAB
	{
		MAIN,
		SPTV,
		RAID,
		TOWER,
		SEASON,
		STAT,
		NUM,
	}

	/// <summary>
	/// One filter entry: with bRange set both iTypeCode and iTypeCodeEx are passed to
	/// DataReader.Instance.MissionList, otherwise only iTypeCode.
	/// </summary>
	public class TypeData
	{
		public bool bRange;
		public int iTypeCode;
		public int iTypeCodeEx;
	}
	public class TabData
	{
		public TypeData[] aType;
	}
	/// <summary>
	/// Per period, bUseTab says whether aTab, indexed by TAB, is used; Awake fills aTab only for
	/// PERIOD.CONT.
	/// </summary>
	public class PeriodData
	{
		public bool bUseTab;
		public TabData[] aTab;
	}

	public class ItemData {
		public MissionData lpTableData;
		public UserData.UserMission lpUserData;
		public ItemData(MissionData lpTableDataParam, UserData.UserMission lpUserDataParam) {
			lpTableData = lpTableDataParam;
			lpUserData	= lpUserDataParam;
		}
	}

	static MissionTabPopup _Instance;
	public static MissionTabPopup Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(MissionTabPopup)) as MissionTabPopup;
			}
			return _Instance;
		}
	}

	/// <summary>
	/// Maps a PERIOD index to the MissionPeriod passed to DataReader, so its order must follow
	/// PERIOD: DAILY, WEEKLY, CONT.
	/// </summary>
	static MissionPeriod[]					m_aPreiodCode = new MissionPeriod[]{MissionPeriod.Day, MissionPeriod.Week, MissionPeriod.Continue};
	PeriodData[]							m_aPeriod = new PeriodData[(int)PERIOD.NUM];
	/// <summary>
	/// Pool of list rows reused across rebuilds; a slot can stay null where creating a row failed.
	/// </summary>
	List<MissionObject>						m_alpItem = new List<MissionObject>();
	[SerializeField]
	private GameObject						TopText;
	[SerializeField]
	private GameObject						m_lpListParent;
	[SerializeField]
	private UnityEngine.Object				m_lpItemPrefab;
	[SerializeField]
	private GameObject					m_lpCloseBtn;
	[SerializeField]
	private UITabButton[]					m_alpTabBtn = new UITabButton[(int)TAB.NUM];
	/// <summary>
	/// Kept between AssignPeriod calls, so reopening the continuing list shows the last chosen tab;
	/// it starts as TAB.MAIN.
	/// </summary>
	TAB										m_eCurrentTab;
	PERIOD									m_eCurrentPeriod;
	int										m_iRetryCount;
	[SerializeField] private GameObject		ResultPage;
	[SerializeField] private GameObject		ResultExitBtn;
	[SerializeField] private GameObject		ResultIcon_Jewel;
	[SerializeField] private GameObject		ResultIcon_Gift;
	[SerializeField] private GameObject		ResultIcon_Honor;
	[SerializeField] private GameObject		ResultText_Value;
	
	void Awake() {
		// Without an assigned list parent the rows are created under this object.
		if (m_lpListParent == null) {
			m_lpListParent = this.gameObject;
		}
		int 									i;
		int 									j;
		int 									k;
		// Every period first gets a PeriodData without tabs, so DAILY and WEEKLY later query
		// DataReader with type code 0.
		for (i = 0; i < m_aPeriod.Length; ++i) {
			m_aPeriod[i] = new PeriodData();
			m_aPeriod[i].bUseTab = false;
		}

		//継続ミッションの設定
		i 						= (int)PERIOD.CONT;
		m_aPeriod[i].bUseTab	= true;//タブを使用する。
		// One TabData per TAB value, so a TAB cast to int indexes aTab directly.
		m_aPeriod[i].aTab		= new TabData[(int)TAB.NUM];
		for (j = 0; j < m_aPeriod[i].aTab.Length; ++j) {
			m_aPeriod[i].aTab[j] = new TabData();
		}
		{//TAB.MAIN
			j						= (int)TAB.MAIN;
			m_aPeriod[i].aTab[j].aType = new TypeData[1];//1個だけにした。
			k						= 0;
			m_aPeriod[i].aTab[j].aType[k]		= new TypeData();
			m_aPeriod[i].aTab[j].aType[k].iTypeCode= 1;
		}
		{//TAB.SPTV
			j						= (int)TAB.SPTV;
			m_aPeriod[i].aTab[j].aType = new TypeData[1];
			k						= 0;
			m_aPeriod[i].aTab[j].aType[k]		= new TypeData();
			m_aPeriod[i].aTab[j].aType[k].iTypeCode= 3;
		}
		{//TAB.RAID
			j						= (int)TAB.RAID;
			m_aPeriod[i].aTab[j].aType = new TypeData[1];
			k						= 0;
			m_aPeriod[i].aTab[j].aType[k]		= new TypeData();
			m_aPeriod[i].aTab[j].aType[k].iTypeCode= 7;
		}
		{//TAB.TOWER
			j						= (int)TAB.TOWER;
			m_aPeriod[i].aTab[j].aType = new TypeData[1];
			k						= 0;
			m_aPeriod[i].aTab[j].aType[k]		= new TypeData();
			m_aPeriod[i].aTab[j].aType[k].iTypeCode= 4;
		}
		{//TAB.SEASON
			j						= (int)TAB.SEASON;
			m_aPeriod[i].aTab[j].aType = new TypeData[1];
			k						= 0;
			m_aPeriod[i].aTab[j].aType[k]		= new TypeData();
			m_aPeriod[i].aTab[j].aType[k].iTypeCode= 2;
		}
		{//TAB.STAT
			j						= (int)TAB.STAT;
			// The STAT tab gathers five filters: codes 5 and 6, the range entry from 8 with 18 as
			// iTypeCodeEx, then 19 and 20.
			m_aPeriod[i].aTab[j].aType = new TypeData[5];
			k						= 0;
			m_aPeriod[i].aTab[j].aType[k]		= new TypeData();
			m_aPeriod[i].aTab[j].aType[k].iTypeCode= 5;
			k						= 1;
			m_aPeriod[i].aTab[j].aType[k]		= new TypeData();
			m_aPeriod[i].aTab[j].aType[k].iTypeCode= 6;
			k						= 2;
			m_aPeriod[i].aTab[j].aType[k]		= new TypeData();
			m_aPeriod[i].aTab[j].aType[k].bRange= true;
			m_aPeriod[i].aTab[j].aType[k].iTypeCode= 8;
			m_aPeriod[i].aTab[j].aType[k].iTypeCodeEx= 18;
			k						= 3;
			m_aPeriod[i].aTab[j].aType[k]		= new TypeData();
			m_aPeriod[i].aTab[j].aType[k].iTypeCode= 19;
			k						= 4;
			m_aPeriod[i].aTab[j].aType[k]		= new TypeData();
			m_aPeriod[i].aTab[j].aType[k].iTypeCode= 20;
		}
	}

	void OnEnable() {
		UIEventListener.Get(ResultExitBtn).onClick = ResultExitBtnClick;
	}

	public void AssignPeriod(MissionPeriod ePeriod) {
		//リストは一旦非表示状態にする。
		if (m_lpListParent != null) {
			m_lpListParent.SetActive(false);
		}

		if (m_lpCloseBtn != null) {
			UIEventListener.Get(m_lpCloseBtn).onClick = OnExitClick;
		}

		//指定された期間を反映
		switch(ePeriod) {
		case MissionPeriod.Day:		//DAYリストの表示
			TopText.GetComponent<UILabel>().text = LocaleManager.Instance.Text(94);
			m_eCurrentPeriod = PERIOD.DAILY;
			break;
		case MissionPeriod.Week:	//Weekリストの表示
			TopText.GetComponent<UILabel>().text = LocaleManager.Instance.Text(95);
			m_eCurrentPeriod = PERIOD.WEEKLY;
			break;
		case MissionPeriod.Continue://Contリストの表示
			TopText.GetComponent<UILabel>().text = LocaleManager.Instance.Text(96);
			m_eCurrentPeriod = PERIOD.CONT;
			break;
		// Any other value falls back to the daily list and its title.
		default:
			TopText.GetComponent<UILabel>().text = LocaleManager.Instance.Text(94);
			m_eCurrentPeriod = PERIOD.DAILY;
			break;
		}
		// Tab buttons are shown and given their index and OnTabClick only for a period that uses
		// tabs; each is marked against the current tab.
		if (m_aPeriod[(int)m_eCurrentPeriod].bUseTab) {
			for (int i = 0; i < m_alpTabBtn.Length; ++i) {
				if (m_alpTabBtn[i]) {
					m_alpTabBtn[i].gameObject.SetActive(true);
					m_alpTabBtn[i].Init(i, OnTabClick);
					m_alpTabBtn[i].OnChangeSelect((int)m_eCurrentTab);
				}
			}
		}else {
			for (int i = 0; i < m_alpTabBtn.Length; ++i) {
				if (m_alpTabBtn[i]) {
					m_alpTabBtn[i].gameObject.SetActive(false);
				}
			}
		}
		MakeList();
	}

	/// <summary>
	/// Clears the cached instance only if it is this object; MsgClose forwards here.
	/// </summary>
	void OnClose()
	{
		if (_Instance == this) {
			_Instance = null;
		}
	}

	void MsgClose()			{	OnClose();	}
	private void OnExitClick(GameObject obj) {
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		PopupControl.Instance.PopupDestroy();
	}

	private void ApplyTabUI() {
		for (int i = 0; i < m_alpTabBtn.Length; ++i) {
			if (m_alpTabBtn[i]) {
				m_alpTabBtn[i].OnChangeSelect((int)m_eCurrentTab);
			}
		}
	}

	/// <summary>
	/// Clicking the current tab does nothing; a new tab hides every pooled row before MakeList
	/// refills them.
	/// </summary>
	private void OnTabClick(int iCode) {
		if (m_eCurrentTab != (TAB)iCode) {
			m_eCurrentTab	= (TAB)iCode;
			ApplyTabUI();
			ClearList();
			MakeList();
		}
	}

	private int MakeList() {
		int						iCount = 0;
		//リストを作成する。
		List<ItemData>			alpList = FindDataList();
		// With no items the parent keeps its earlier active state, which after AssignPeriod means
		// hidden.
		if (alpList.Count > 0) {	//要素があったのでリストをアクティブにする。
			m_lpListParent.SetActive(true);
		}
		bool					bAdd			= false;
		foreach(ItemData lpItem in alpList) {
			if (lpItem == null) { continue; }
			// Reuses row iCount from the pool, growing it by a null slot and instantiating the
			// prefab into any empty slot; a missing prefab, object or component stops the fill
			// early.
			if (iCount >= m_alpItem.Count) {
				m_alpItem.Add(null);
			}
			if(m_alpItem[iCount] == null){
				if (m_lpItemPrefab == null) { break; }
				var											lpInfo = NGUITools.AddChild(m_lpListParent, (GameObject)m_lpItemPrefab);
				if (!lpInfo) { break; }
				m_alpItem[iCount]							= lpInfo.GetComponent<MissionObject>();
				if (!m_alpItem[iCount]) { break; }
				bAdd										= true;
			}
			m_alpItem[iCount].mNortifyTarget				= gameObject;
			m_alpItem[iCount]._data							= lpItem.lpTableData;
			m_alpItem[iCount]._userdata						= lpItem.lpUserData;
			m_alpItem[iCount].UISet();
			m_alpItem[iCount].gameObject.SetActive(true);
			iCount++;
		}
		// The grid is repositioned only when a new row was created; reused rows are not moved
		// here.
		if (bAdd) {
			UIGrid												lpGrid = m_lpListParent.GetComponent<UIGrid>();
			UIPanel												lpPanel = m_lpListParent.GetComponent<UIPanel>();
			lpGrid.Reposition();
			lpPanel.Refresh();
		}
		{
			var springPanel = m_lpListParent.GetComponent<SpringPanel>();
			if(springPanel != null) {
				springPanel.enabled = true;
				springPanel.target = new Vector3(0f,0f,0f);
			}
		}
		m_lpListParent.GetComponent<UIScrollView>().ResetPosition();

		// Rows beyond the filled count are hidden, e.g. 3 items with a pool of 5 hide rows 3 and
		// 4; the count of shown rows is returned.
		int													i = iCount;
		for (; i < m_alpItem.Count; ++i) {
			if (m_alpItem[i]) {
				m_alpItem[i].gameObject.SetActive(false);
			}
		}
		return iCount;
	}

	private void ClearList() {
		for (int i = 0; i < m_alpItem.Count; ++i) {
			if (m_alpItem[i] == null) { continue; }
			m_alpItem[i].gameObject.SetActive(false);
		}
	}

	private List<ItemData> FindDataList() {
		//テーブルデータ取得
		List<MissionData>									alpMission;
		// For a tabbed period the table missions of each filter in the current tab are
		// concatenated in filter order.
		if (m_aPeriod[(int)m_eCurrentPeriod].bUseTab) {
			alpMission										= new List<MissionData>();
			TypeData										lpData;
			int												k;
			for (k = 0; k < m_aPeriod[(int)m_eCurrentPeriod].aTab[(int)m_eCurrentTab].aType.Length; ++k) {
				lpData										= m_aPeriod[(int)m_eCurrentPeriod].aTab[(int)m_eCurrentTab].aType[k];
				if (lpData.bRange) {
					alpMission.AddRange(DataReader.Instance.MissionList(m_aPreiodCode[(int)m_eCurrentPeriod], lpData.iTypeCode, lpData.iTypeCodeEx));
				}else {
					alpMission.AddRange(DataReader.Instance.MissionList(m_aPreiodCode[(int)m_eCurrentPeriod], lpData.iTypeCode));
				}
			}
		}else {
			alpMission										= DataReader.Instance.MissionList(m_aPreiodCode[(int)m_eCurrentPeriod], 0);
		}
		//ユーザーデータ取得
		List<UserData.UserMission>							alpUserMission;
		// Any period other than DAILY or WEEKLY reads the continuing user missions.
		if ((int)PERIOD.DAILY == (int)m_eCurrentPeriod) {
			alpUserMission									= UserData.GameData.UserMissionDay;
		}else if(PERIOD.WEEKLY == m_eCurrentPeriod){
			alpUserMission									= UserData.GameData.UserMissionWeek;
		}else {
			alpUserMission									= UserData.GameData.UserMissionContinue;
		}

		int													i;
		int													j;
		MissionData											lpTableData;
		UserData.UserMission								lpUserData;
		List<ItemData>										alpLocalMission = new List<ItemData>();
		for (i = 0; i < alpMission.Count; ++i) {
			lpTableData										= alpMission[i];
			if (lpTableData == null) { continue; }

			if (!lpTableData.bActive) { continue; }

			lpUserData										= null;
			// Pairs each active table mission with the user entry of equal Index; a mission with
			// no user entry is dropped.
			for (j = 0; j < alpUserMission.Count; ++j) {
				if (lpTableData.Index == alpUserMission[j].Index) {
					lpUserData								= alpUserMission[j];
					break;
				}
			}
			if (lpUserData == null) { continue; }
			alpLocalMission.Add(new ItemData(lpTableData, lpUserData));
		}
		alpLocalMission.Sort(SortByState);
		return alpLocalMission;
	}

	/// <summary>
	/// Orders unreceived before received, then completed before incomplete, then by ascending Type,
	/// Requirements and Index; e.g. two unreceived incomplete missions of equal Type with
	/// Requirements 10 and 5 put the 5 first.
	/// </summary>
	public static int SortByState(ItemData a, ItemData b) {
		if (!a.lpUserData.Receive && b.lpUserData.Receive) {
			return -1;
		}else if (a.lpUserData.Receive && !b.lpUserData.Receive) {
			return 1;
		}else if(a.lpUserData.Complete && !b.lpUserData.Complete){
			return -1;
		}else if (!a.lpUserData.Complete && b.lpUserData.Complete) {
			return 1;
		}else{
			int												iResult;
			//種別の昇順に並び変える
			iResult = a.lpUserData.Type.CompareTo(b.lpUserData.Type);
			if (iResult != 0) { return iResult; }
			//必要条件の昇順で並び変える。
			iResult = a.lpTableData.Requirements.CompareTo(b.lpTableData.Requirements);
			if (iResult != 0) { return iResult; }
			//最後はインデックスの昇順で並び変える
			return a.lpUserData.Index.CompareTo(b.lpUserData.Index);
		}
	}

	public void OpenResultView(MissionData pData)
	{
		// Types 1, 2 and 3 choose the jewel, gift or honor icon; other values leave the icons
		// unchanged but still show the amount and open the page.
		switch(pData.IndemnityType)
		{
		case 1:
			ResultIcon_Jewel.SetActive(true);
			ResultIcon_Gift.SetActive(false);
			ResultIcon_Honor.SetActive(false);
			break;
		case 2:
			ResultIcon_Jewel.SetActive(false);
			ResultIcon_Gift.SetActive(true);
			ResultIcon_Honor.SetActive(false);
			break;
		case 3:
			ResultIcon_Jewel.SetActive(false);
			ResultIcon_Gift.SetActive(false);
			ResultIcon_Honor.SetActive(true);
			break;
		}
		ResultText_Value.GetComponent<UILabel>().text = pData.Indemnity.ToString();
		ResultPage.SetActive(true);
	}

	public void ResultExitBtnClick(GameObject obj)
	{
		ResultPage.SetActive(false);
	}

	void MsgGiveReward(MissionData pData)
	{
		OpenResultView(pData);
	}

	public void OnUpdteMissionData()
	{
		// Refreshes every non-null pooled row, hidden ones included.
		foreach(MissionObject pItem in m_alpItem)
		{
			if(!pItem)
			{
				continue;
			}
			pItem.UISet();
		}
	}
}
