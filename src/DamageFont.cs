/*
 * On enable, runs the base enable step, then rewinds any attached TweenScale and plays it forward,
 * replaying the scale animation.
 */
using System;using System.Collections.Generic;using UnityEngine;public class DamageFont: ImageFont 
{
	public UISprite CriImage = null;
	protected override void EnableProc()
	{
		base.EnableProc();
		if(this.transform.GetComponent<TweenScale>()!=null )
		{
			this.transform.GetComponent<TweenScale>().ResetToBeginning();
		}
		if(this.transform.GetComponent<TweenScale>()!=null)
		{
			this.transform.GetComponent<TweenScale>().PlayForward();
		}
	}
}
