/*
 * When hidden, moves back to the FontManager goods-font anchor's local position, then deactivates.
 */
using System;using System.Collections.Generic;using UnityEngine;public class GoodsFont: ImageFont 
{
	public override void OffObject()
	{
		this.gameObject.transform.localPosition = FontManager.Instance.GoodsFontPos.transform.localPosition;		
	    this.gameObject.SetActive(false);
	}
}
