/*
 * Fills one raid shop entry from a goods record and starts its purchase. SetInfo looks up the raid
 * shop table row by the record's table ID, then writes the localized name, description, price,
 * image and bonus. It then wires the button so a click pauses the game and requests the buy by
 * product code.
 */
using UnityEngine;



public class RaidShopObject : MonoBehaviour
{
	public int				ObjectIndex;

	public GameObject		Btn;
	public UILabel			Name;
	public UILabel			Desc;
	public UILabel			Money;
	public UISprite			Image;
	public GameObject		Bonus;
	public UILabel			BonusUILabel;

	protected GoodsData		m_lpGoodsData;



	public RaidShopObject()
	{}


	public bool SetInfo(GoodsData pData)
	{
		m_lpGoodsData		= pData;

		var data = DataReader.Instance.GetRaidShopData(m_lpGoodsData.iTableID);
		if (data == null)
			return false;

		Name.text		= LocaleManager.Instance.Text(data.iName);
		Desc.text		= LocaleManager.Instance.Text(data.iContent);
		// Shows strPrice when it is set; otherwise shows dPrice truncated to an int and
		// digit-grouped, e.g. 12345.9 becomes 12,345 under comma grouping.
		Money.text		= (string.IsNullOrEmpty(m_lpGoodsData.strPrice)) ? ((int)m_lpGoodsData.dPrice).ToString("N0") : m_lpGoodsData.strPrice;
		Image.spriteName = data.UI_Image;

		if(data.bonus==0)
			Bonus.SetActive(false);
		else
			Bonus.SetActive(true);

		BonusUILabel.text = data.bonus.ToString() + "%";
		// event
		UIEventListener.Get(Btn).onClick	= BtnClick;

		return true;
	}

	void BtnClick(GameObject obj)
	{
		GameManager.ISPAUSE = true;
		CashStoreScriptsOnline.Instance.RequestBuy(m_lpGoodsData.strProductCode);
	}
}
