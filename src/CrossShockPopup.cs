/*
 * Fills a scrolling grid with one entry per ad in csCrossShock.Instance.AdList, each set up
 * through its CrossShockObject component. The list is rebuilt each time the popup is enabled. The
 * first time it instantiates CreateObj items, and later it refills the existing ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CrossShockPopup : MonoBehaviour {

	private static CrossShockPopup _Instance;
	public static CrossShockPopup Instance
		{ get 
		{
			if(_Instance == null)
			    _Instance = FindObjectOfType(typeof(CrossShockPopup)) as CrossShockPopup;
			return _Instance;
		}
	}

	public GameObject CreateObj = null;
	private UIGrid ObjGrid;
	private UIScrollView ObjScrollView;

	public GameObject ExitBtn = null;
	public List<GameObject> ObjectList = new List<GameObject>();

	#region public method
	void OnEnable() {
		// Needs the child paths ScrollView and ScrollView/Center; they are looked up again on
		// every enable.
		ObjScrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		ObjGrid = transform.FindChild("ScrollView/Center").GetComponent<UIGrid>();

		SetObjectList();

		UIEventListener.Get(ExitBtn).onClick = ExitClick;
	}
	void OnClose()
	{
		if(_Instance == this)
		{
			_Instance = null;
		}
	}	
	void MsgClose()
	{
		this.OnClose();
	}
	public void SetObjectList()
	{
		if(ObjectList.Count == 0)
		{
			ObjListInit();
			for(int i = 0; i < csCrossShock.Instance.AdList.Count; i++)
			{
				GameObject Obj = NGUITools.AddChild(ObjGrid.gameObject, CreateObj);
				Obj.SetActive(true);
				SetObject(Obj, i);
				ObjectList.Add(Obj);
			}	
		}
		else
		{
			// Reuses the existing items, so their count stays as it was when first built.
			for(int i = 0; i < ObjectList.Count; i++)
			{
				SetObject(ObjectList[i], i);
			}
		}

		// With fewer than six items, drag scrolling is turned off on each item.
		if(ObjectList.Count < 6)
		{
			for(int i = 0; i < ObjectList.Count; i++)
			{
				ObjectList[i].GetComponent<UIDragScrollView>().enabled = false;
			}
		}
		// A SpringPanel left from earlier dragging is sent back to the origin, so the list opens
		// at its start.
		if(ObjScrollView.GetComponent<SpringPanel>() != null)
		{
			ObjScrollView.GetComponent<SpringPanel>().enabled = true;
			ObjScrollView.GetComponent<SpringPanel>().target = new Vector3(0f, 0f, 0f);
			
		}

		ObjGrid.repositionNow = true;
		ObjGrid.Reposition();
	}
	public void SetObject(GameObject obj, int Index)
	{
		obj.GetComponent<CrossShockObject>().UISet(csCrossShock.Instance.AdList[Index], Index);
	}
	
	public void ExitClick(GameObject obj)
	{
		PopupControl.Instance.PopupDestroy();
	}
	#endregion

	#region private method
	public void ObjListInit()
	{
		for(int i = 0; i < ObjectList.Count; i++)
			NGUITools.Destroy(ObjectList[i]);
		ObjectList.Clear();
	}

	#endregion
}
