/*
 * Wires three buttons that each open the mission popup and then set its period to day, week or
 * continuing missions. Each handler shows the popup through PopupControl first and only then calls
 * AssignPeriod on MissionTabPopup.Instance.
 */
using System;
using System.Runtime.CompilerServices;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using SharpBag.Math;
using UnityEngine;
using Object = UnityEngine.Object;
using AnimationState = UnityEngine.AnimationState;

public class MissionList : MonoBehaviour
{
	public GameObject DayMissionBtn;

	public GameObject WeekMissionBtn;

	public GameObject ConMissionBtn;

	private void OnEnable()
	{
		// Handlers are reassigned on each enable, and assignment replaces rather than adds, so
		// each click fires one handler.
		UIEventListener.Get(this.DayMissionBtn).onClick = new UIEventListener.VoidDelegate(this.DayMissionBtnClick);
		UIEventListener.Get(this.WeekMissionBtn).onClick = new UIEventListener.VoidDelegate(this.WeekMissionBtnClick);
		UIEventListener.Get(this.ConMissionBtn).onClick = new UIEventListener.VoidDelegate(this.ConMissionBtnClick);
	}

	private void DayMissionBtnClick(GameObject obj)
	{
		PopupControl.Instance.MissionPopup();
		MissionTabPopup.Instance.AssignPeriod(MissionPeriod.Day);
	}

	private void WeekMissionBtnClick(GameObject ob)
	{
		PopupControl.Instance.MissionPopup();
		MissionTabPopup.Instance.AssignPeriod(MissionPeriod.Week);
	}

	private void ConMissionBtnClick(GameObject ob)
	{
		PopupControl.Instance.MissionPopup();
		MissionTabPopup.Instance.AssignPeriod(MissionPeriod.Continue);
	}
}
