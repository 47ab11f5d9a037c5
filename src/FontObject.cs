/*
 * On each enable, reactivates all six child sprites, then rewinds and replays the position tween
 * and the first two alpha tweens. Rewinding before playing makes every activation start from the
 * beginning, and OffObject only deactivates the object.
 */
using System;using System.Collections.Generic;using UnityEngine;public class FontObject: MonoBehaviour
{
	/* image */
	public UISprite[] ChildImage	              = new UISprite[6];
	/* function */
	void OnEnable()
	{
		for(int Cnt=0; Cnt<6; Cnt++)
		{
			this.ChildImage[Cnt].gameObject.SetActive(true);
		}
		this.transform.GetComponent<TweenPosition>().ResetToBeginning();
		this.transform.GetComponents<TweenAlpha>()[0].ResetToBeginning();
		this.transform.GetComponents<TweenAlpha>()[1].ResetToBeginning();
		this.transform.GetComponent<TweenPosition>().PlayForward();
		this.transform.GetComponents<TweenAlpha>()[0].PlayForward();
		this.transform.GetComponents<TweenAlpha>()[1].PlayForward();
	}
	
	public void OffObject()
	{
		this.gameObject.SetActive(false);
	}
}
