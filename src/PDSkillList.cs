/*
 * Builds a scrolling grid of skill entries from DataReader.Instance.aPDSkillList and keeps them
 * refreshed. ObjectList is a SortedList keyed by PDSKILL, so every walk over its values runs in
 * key order, not data order. OnEnable and MsgChangeLanguage both call SetObjectList, which spawns
 * entries on first use and otherwise re-applies UISet. They then call RenewalObject to update each
 * entry's cost state.
 */
using System;
using System.Runtime.CompilerServices;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using SharpBag.Math;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using AnimationState = UnityEngine.AnimationState;

public class PDSkillList : MonoBehaviour
{
	private static PDSkillList _Instance;

	[SerializeField]
	private GameObject CreateObj;

	private UIGrid ObjGrid;

	private UIScrollView ObjScrollView;

	/// <summary>
	/// Add throws on a repeated key, so a duplicate eID in aPDSkillList stops the first build.
	/// </summary>
	private SortedList<PDSKILL, PDSkillObject> ObjectList = new SortedList<PDSKILL, PDSkillObject>();

	public static PDSkillList Instance
	{
		get
		{
			if (PDSkillList._Instance == null)
			{
				PDSkillList._Instance = (PDSkillList)UnityEngine.Object.FindObjectOfType(typeof(PDSkillList));
			}
			return PDSkillList._Instance;
		}
	}

	private void OnEnable()
	{
		this.ObjScrollView = base.gameObject.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		this.ObjGrid = base.gameObject.transform.FindChild("ScrollView/Center").GetComponent<UIGrid>();
		this.SetObjectList();
		this.RenewalObject();
	}

	public void SetObjectList()
	{
		if (this.ObjectList.Count == 0)
		{
			this.ObjListInit();
			List<PDSkillData> aPDSkillList = DataReader.Instance.aPDSkillList;
			for (int i = 0; i < aPDSkillList.Count; i++)
			{
				GameObject gameObject = NGUITools.AddChild(this.ObjGrid.gameObject, this.CreateObj);
				gameObject.SetActive(true);
				gameObject.name = aPDSkillList[i].eID.ToString();
				PDSkillObject component = gameObject.GetComponent<PDSkillObject>();
				// Only objects carrying a PDSkillObject are set up and tracked.
				if (component)
				{
					this.SetObject(component, aPDSkillList[i].eID);
					this.ObjectList.Add(aPDSkillList[i].eID, component);
				}
			}
		}
		else
		{
			using (IEnumerator<PDSkillObject> enumerator = this.ObjectList.Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					// An exception from one entry is swallowed so the remaining entries still
					// refresh.
					try
					{
						PDSkillObject obj = enumerator.Current;
						this.SetObject(obj, obj.eSkill);
					}
					catch
					{
					}
				}
			}
		}
		if (this.ObjScrollView.GetComponent<SpringPanel>() != null)
		{
			this.ObjScrollView.GetComponent<SpringPanel>().enabled = true;
			this.ObjScrollView.GetComponent<SpringPanel>().target = new Vector3(0f, 0f, 0f);
		}
		this.ObjGrid.repositionNow = true;
		this.ObjGrid.Reposition();
		// Below five entries, dragging is disabled after the layout.
		if (this.ObjectList.Count < 5)
		{
			using (IEnumerator<PDSkillObject> enumerator2 = this.ObjectList.Values.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					PDSkillObject pDSkillObject = enumerator2.Current;
					pDSkillObject.GetComponent<UIDragScrollView>().enabled = false;
				}
			}
		}
	}

	public void SetObject(PDSkillObject obj, PDSKILL eSkill)
	{
		obj.UISet(eSkill);
	}

	/// <summary>
	/// Asks each entry to re-evaluate its cost; it must follow SetObjectList so that newly spawned
	/// entries are included.
	/// </summary>
	public void RenewalObject()
	{
		using (IEnumerator<PDSkillObject> enumerator = this.ObjectList.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PDSkillObject pDSkillObject = enumerator.Current;
				pDSkillObject.ApplyCost();
			}
		}
	}

	/// <summary>
	/// Destroys every tracked entry and empties the map; in this class it is reached only from the
	/// first build, when the map is already empty.
	/// </summary>
	public void ObjListInit()
	{
		using (IEnumerator<PDSkillObject> enumerator = this.ObjectList.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PDSkillObject pDSkillObject = enumerator.Current;
				NGUITools.Destroy(pDSkillObject.gameObject);
			}
		}
		this.ObjectList.Clear();
	}

	/// <summary>
	/// Plays the button sound on the clicked object, then opens the season popup.
	/// </summary>
	public void SeasonClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		PopupControl.Instance.SeasonPopup();
	}

	private void MsgChangeLanguage()
	{
		this.SetObjectList();
		this.RenewalObject();
	}
}
