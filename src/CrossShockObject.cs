/*
 * Fills one cross-promotion ad row from an adItem, and its reward button reports a click for that
 * ad's app key.
 */
using UnityEngine;

public class CrossShockObject : MonoBehaviour 
{
	public int ObjectIndex;
	public int RewardCnt;
	
	public UITexture Image;
	public UISprite BtnImage;
	public UILabel Title;
	public UILabel Desc;
	public UILabel Reward;
	public GameObject RewardBtn;

	public void UISet(adItem Data, int Index)
	{
		ObjectIndex = Index;
		RewardCnt = Data.a_Reward;

		Image.mainTexture = Data.Texture;

		Title.text = Data.Name;

		Desc.text = Data.Introduce;

		// Shows half the stored reward using integer division, e.g. 7 shows x3.
		Reward.text = "x" + (Data.a_Reward / 2).ToString();
		UIEventListener.Get(RewardBtn).onClick = this.RewardClick;
	}

	public void RewardClick( GameObject obj)
	{
		// ObjectIndex must match the item's position in AdList for the right key to be sent.
		csCrossShock.Instance.Get_Click(csCrossShock.Instance.AdList[ObjectIndex].AppKey);
	}
}
