/*
 * Builds the mission list for the period held in _state: Init destroys the previous rows, sets the
 * title and instantiates one MissionObject row per active mission that has user progress, then
 * lays out the grid and rewinds the scroll view. Rows report back by message name, MsgGiveReward
 * opening a reward page and OnUpdteMissionData refreshing every row. Instance caches a
 * MissionPopup found with FindObjectOfType and OnDestroy clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionPopup : MonoBehaviour
{
	static MissionPopup _Instance;
	public static MissionPopup Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(MissionPopup)) as MissionPopup;
			}
			return _Instance;
		}
	}
	
	public GameObject TopText;
	
	public MissionPeriod _state;
	
	//instance方式
	public GameObject CreateObj;
	public GameObject CreateParent;
	
	[SerializeField]
	private GameObject m_lpCloseButton;
	public GameObject ExitBtn;
	
	public GameObject ResultPage;
	public GameObject ResultExitBtn;
	
	public GameObject ResultIcon_Jewel;
	public GameObject ResultIcon_Gift;
	public GameObject ResultIcon_Honor;

	public GameObject ResultText_Value;

	public GameObject[] TapList = new GameObject[3];

	public List<GameObject> ObjectList = new List<GameObject>();

	void OnEnable()
	{
		UIEventListener.Get(m_lpCloseButton).onClick = ExitBtnClick;
		UIEventListener.Get(ExitBtn).onClick = ExitBtnClick;
		UIEventListener.Get(ResultExitBtn).onClick = ResultExitBtnClick;
	}
	
	void OnDestroy ()
	{
		if (_Instance == this) { _Instance = null; }
	}
	
	public void Init()
	{
		
		for(int i = 0; i < ObjectList.Count;i++)
		{
			NGUITools.Destroy(ObjectList[i]);
		}
		ObjectList.Clear();
		
		// Without a row template the old rows are already gone, so the list stays empty and no
		// layout is done.
		if(!CreateObj)
		{
			return;
		}
		
		// A period outside these three leaves the title and list untouched, but the layout steps
		// below still run.
		switch(_state)
		{
		case MissionPeriod.Day:
			TopText.GetComponent<UILabel>().text = LocaleManager.Instance.Text(94);
			GenerateListItem(DataReader.Instance.MissionDayList,UserData.GameData.UserMissionDay);
			break;
		case MissionPeriod.Week:
			//MissionWeek
			TopText.GetComponent<UILabel>().text = LocaleManager.Instance.Text(95);
			GenerateListItem(DataReader.Instance.MissionWeekList,UserData.GameData.UserMissionWeek);
			break;
		case MissionPeriod.Continue:
			//MissionContinue
			TopText.GetComponent<UILabel>().text = LocaleManager.Instance.Text(96);
			GenerateListItem(DataReader.Instance.MissionContinueList,UserData.GameData.UserMissionContinue);
			break;
		}

		UIGrid gg = CreateParent.GetComponent<UIGrid>();
		UIPanel pp = CreateParent.transform.parent.GetComponent<UIPanel>();
		// Rows are repositioned only when the parent has a grid and its own parent has a panel.
		if(gg && pp)
		{
			gg.Reposition();
			pp.Refresh();
		}

		var  springPanel = CreateParent.GetComponent<SpringPanel>();
		if(springPanel != null)
		{
			springPanel.enabled = true;
			springPanel.target = new Vector3(0f,0f,0f);
		}
		CreateParent.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}
	
	private void GenerateListItem(List<MissionData> aMissionTable,List<UserData.UserMission> aMissonState)
	{
		if(aMissionTable == null)
		{
			return;
		}
		if(aMissonState == null)
		{
			return;
		}
		// Sorts a copy so the order of the user mission list held in UserData.GameData is left as
		// it is.
		List<UserData.UserMission> aLocalMissonState = new List<UserData.UserMission>(aMissonState);
		aLocalMissonState.Sort(SortByState);
		foreach(UserData.UserMission pState in aLocalMissonState)
		{
			if(pState == null)
			{
				continue;
			}

			MissionData pData = null;
			// Linear search for the table entry with the same Index; user entries without one, or
			// whose entry is inactive, produce no row.
			for(int i = 0;i < aMissionTable.Count;i++)
			{
				if(pState.Index == aMissionTable[i].Index)
				{
					pData = aMissionTable[i];
					break;
				}
			}
			if(pData == null)
			{
				continue;
			}
			if(!pData.bActive)
			{
				continue;
			}
			var info = NGUITools.AddChild(CreateParent,CreateObj);
			if(!info)
			{
				continue;
			}
			var infoItem = info.GetComponent<MissionObject>();
			if(!infoItem)
			{
				continue;
			}

			// Each created row notifies this object and is tracked in ObjectList so the next Init
			// can destroy it.
			infoItem.mNortifyTarget = this.gameObject;
			infoItem._data = pData;
			infoItem._userdata=pState;
			infoItem.UISet();
			ObjectList.Add(info);
			info.SetActive(true);
		}
	}

	/// <summary>
	/// Orders unreceived before received, then completed before incomplete, then by ascending
	/// Index; e.g. received index 1, unreceived incomplete index 5 and unreceived complete index 9
	/// sort as 9, 5, 1.
	/// </summary>
	public static int SortByState(UserData.UserMission a, UserData.UserMission b)
	{
		if (!a.Receive && b.Receive) {
			return -1;
		}else if (a.Receive && !b.Receive) {
			return 1;
		}else if(a.Complete && !b.Complete){
			return -1;
		}else if (!a.Complete && b.Complete) {
			return 1;
		}else{
			return a.Index.CompareTo(b.Index);
		}
	}
	
	public void ExitBtnClick(GameObject obj)
	{
		PopupControl.Instance.PopupDestroy();
	}

	public void OpenResultView(MissionData pData)
	{
		// Only types 1, 2 and 3 choose an icon; any other value leaves the icons as they were and
		// still shows the amount.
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
		foreach(GameObject pObj in ObjectList)
		{
			if(!pObj)
			{
				continue;
			}
			var pItem = pObj.GetComponent<MissionObject>();
			if(!pItem)
			{
				continue;
			}
			pItem.UISet();
		}
	}
}
