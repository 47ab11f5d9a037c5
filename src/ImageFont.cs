/*
 * Drives a row of child sprites. On every enable it shows them and replays its position and alpha
 * tweens from the start. It can recolor them, lay out their depths, and grow the row by cloning
 * the first sprite.
 */
using UnityEngine;
using System.Collections.Generic;
public class ImageFont : MonoBehaviour
{
	[SerializeField] protected	bool m_bDepthIncrease = false;
	
	public UISprite[] ChildImage = new UISprite[0];	//export inspector

	#region Custom Method

	private void OnEnable()
	{
		EnableProc();
	}
	protected virtual void EnableProc()
	{
		for( int i=0; i<ChildImage.Length; ++i )
		{
			ChildImage[i].gameObject.SetActive(true);
		}
		
		//연출의 타이밍에 대한 처리를 디테일하게 진행하기 위해서 이 부분에 대한 리셋을 진행..
		gameObject.transform.GetComponent<TweenPosition>().ResetToBeginning();
		// Needs at least two TweenAlpha components on this object, or the indexing throws.
		gameObject.transform.GetComponents<TweenAlpha>()[0].ResetToBeginning();
		gameObject.transform.GetComponents<TweenAlpha>()[1].ResetToBeginning();
		
		gameObject.transform.GetComponent<TweenPosition>().PlayForward();
		gameObject.transform.GetComponents<TweenAlpha>()[0].PlayForward();
		gameObject.transform.GetComponents<TweenAlpha>()[1].PlayForward();
	}

	public virtual void OffObject()
	{
		gameObject.SetActive(false);
	}

	public virtual void ChangeColor(Color pColor)
	{
		for(int i=0; i<ChildImage.Length; ++i)
		{
			ChildImage[i].color = pColor;
		}
	}

	// 뎁스 조절한다..
	public virtual void ChangeDeapth(int iDepth ) 
	{ 
		int deapth = iDepth;

		for( int i=0; i<ChildImage.Length; ++i )
		{
			// Null entries are skipped and use up no depth step, so depths stay consecutive across
			// the sprites that are set.
			if(ChildImage[i])
			{
				ChildImage[i].depth = deapth;
				
				if( m_bDepthIncrease == true )
				{
					deapth++;
				}
			}
		}
	}
	
	public virtual void CheckLength(int iLength)
	{
		if (ChildImage.Length <= 0)
		{
			return;
		}
		if(ChildImage[0] == null)
		{
			return;
		}
		// The row only grows: an iLength at or below the current count changes nothing.
		if( ChildImage.Length < iLength )
		{
			List<UISprite> spriteList = new List<UISprite>(ChildImage);
		
			int ChangeLength = iLength - ChildImage.Length;
			
			for(int i=0; i<ChangeLength; i++)
			{
				// Each clone copies the first sprite's parent, scale and color.
				GameObject obj = Instantiate(ChildImage[0].gameObject) as GameObject;
				obj.transform.parent = ChildImage[0].transform.parent;
				obj.transform.localScale = ChildImage[0].transform.localScale;
				UISprite spr = obj.GetComponent<UISprite>();
				spr.color = ChildImage[0].color;
				spriteList.Add(spr);
			}
			// The first sprite keeps its depth, and with increase on the rest follow one step
			// apart. For example, two sprites at depth 10 grown to 4 end up at 10, 11, 12, 13.
			int deapth = spriteList[0].depth;
			
			for(int i=1; i<spriteList.Count; ++i)
			{
				if( spriteList[i] )
				{
					if( m_bDepthIncrease == true )
					{
						deapth++;
					}
					spriteList[i].depth = deapth;
					// Entries from index 1 on, originals included, are renamed to their index.
					spriteList[i].name = i.ToString();
				}
			}
			ChildImage = spriteList.ToArray();
		}
	}
	#endregion//end custom method
}//end class...
