/*
 * Shows one store entry and opens its purchase popup. UISet stores the goods record and calls
 * ApplyData. ApplyData reads a ShopData row when the shop code starts with 'S' and a PackageData
 * row otherwise, then fills the labels and image. It keeps that row for RefreshText and sets the
 * bonus, package highlight and monthly limit badges. RefreshText rereads the localized text from
 * the kept row. BtnClick plays a sound and opens the popup type that matches isPackge.
 */
using UnityEngine;



public class StoreObject : MonoBehaviour
{
	GoodsData			m_lpGoodsData;
	StoreData			m_lpStoreData;

	public GameObject	Btn;
	public UILabel		StoreName;
	public UILabel		StoreDesc;
	public	UILabel		StoreMoney;
	public	UISprite	StoreImage;

	public GameObject	obj;
	public GameObject	obj2;
	public GameObject	hightLight;

	/// ///   추가   //////
	public GameObject limit1;
	public GameObject limit3;
	public UILabel		ojbLabel;		// 2015.4.30
	public bool isPackge;
	////////////////////////



	public bool UISet(GoodsData lpData)
	{
		m_lpGoodsData		= lpData;

		return ApplyData();
	}

	public bool ApplyData()
	{
		// strShopCode must be non-empty; its first character picks the table.
		if(m_lpGoodsData.strShopCode[0] == 'S')
		{
			var Data		= DataReader.Instance.GetShopData(m_lpGoodsData.iTableID);
			if (Data == null)
				return false;
			
			StoreName.text		= LocaleManager.Instance.Text(Data.iName);
			StoreDesc.text		= LocaleManager.Instance.Text(Data.iContent);
			StoreImage.spriteName = Data.UI_Image;
			m_lpStoreData		= Data;					// 백업
			isPackge = false;

			if(Data.bonus==0)
				obj.SetActive(false);
			else
			{
				obj.SetActive(true);
				ojbLabel.text = string.Format("{0}%",Data.bonus);
			}
		}
		else
		{
			var Data		= DataReader.Instance.GetPackageData(m_lpGoodsData.iTableID);
			if (Data == null)
				return false;
			
			StoreName.text		= LocaleManager.Instance.Text(Data.iName);
			// Packages list their three content lines, each followed by a slash, on separate
			// lines; packages never show the bonus badge.
			StoreDesc.text		= string.Format("{0}/\n{1}/\n{2}",LocaleManager.Instance.Text(Data.iPackageContent01),LocaleManager.Instance.Text(Data.iPackageContent02),LocaleManager.Instance.Text(Data.iPackageContent03));
			StoreImage.spriteName = Data.PackageUI_Image;
			m_lpStoreData		= Data;
	
			isPackge = true;

			obj.SetActive(false);
		}

		StoreMoney.text		= (string.IsNullOrEmpty(m_lpGoodsData.strPrice)) ? ((int)m_lpGoodsData.dPrice).ToString("N0") : m_lpGoodsData.strPrice;
		UIEventListener.Get(Btn).onClick	= BtnClick;
		hightLight.SetActive (isPackge);

		#region ## 한정 표시 ##
		// Only PERMONTH limits with value 1 or 3 show a badge; any other value hides both.
		if (m_lpStoreData.eLimit == STORELIMIT.PERMONTH) {
			limit1.SetActive (m_lpStoreData.iLimitValue == 1);
			limit3.SetActive (m_lpStoreData.iLimitValue == 3);
		} else {
			limit1.SetActive(false);
			limit3.SetActive(false);
		}

		#endregion

		return true;
	}

	public void RefreshText()
	{
		// Before a successful ApplyData there is no stored row to read, so nothing changes.
		if(m_lpStoreData == null) return ;

		StoreName.text		= LocaleManager.Instance.Text(m_lpStoreData.iName);

		if(m_lpGoodsData.strShopCode[0] == 'S')
		{
			// The cast relies on strShopCode still matching the row type ApplyData stored.
			var Data		= (ShopData)m_lpStoreData;
			StoreDesc.text		= LocaleManager.Instance.Text(Data.iContent);
			if(Data.bonus!=0)
				ojbLabel.text = string.Format("{0}%",Data.bonus);
		}
		else
		{
			var Data		= (PackageData)m_lpStoreData;
			StoreDesc.text		= string.Format("{0}/\n{1}/\n{2}",LocaleManager.Instance.Text(Data.iPackageContent01),LocaleManager.Instance.Text(Data.iPackageContent02),LocaleManager.Instance.Text(Data.iPackageContent03));
		}





	}

	public void BtnClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound (obj, SoundManagerSc.SoundType.BUTTON);

		BasePopup.TYPE type = (isPackge) ? BasePopup.TYPE.PACKAGE_SHOP : BasePopup.TYPE.STORE_SHOP;
		PopupControl.Instance.BasePopup ();
		BasePopup.Instance.SetInfo (type, m_lpGoodsData.strProductCode);
	}

}
