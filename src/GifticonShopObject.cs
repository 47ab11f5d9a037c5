/*
 * Shows one gifticon shop product from GoodsData plus its gift icon table row, and sends a buy
 * request for its product code when tapped.
 */
using UnityEngine;

public class GifticonShopObject : MonoBehaviour
{
	public UILabel		Name;
	public UISprite		Image01;
    public UISprite     Image02;
    public UILabel      Help;
    public UILabel		Price;

	public GameObject   Effect;
    public GameObject   Btn;

    protected GoodsData m_lpGoodsData;

	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get(Btn).onClick = this.BtnClick;
	}

    // 정보 세팅
    public bool SetInfo( GoodsData lpData )
    {
        m_lpGoodsData = lpData;        
        // Returns false, leaving the labels untouched, when the table has no row for iTableID.
        GiftIconShopData lpIconData = DataReader.Instance.GetGiftIconData( m_lpGoodsData.iTableID );
        if( lpIconData == null )
            return false;

        Name.text = LocaleManager.Instance.Text(lpIconData.iName);

        Image01.spriteName = lpIconData.UI_Image2;
        Image02.spriteName = lpIconData.UI_Image;

        Help.text = string.Empty;
        // Each item count over zero adds a localized line with thousands separators, and a newline
        // joins them only when both appear.
        if( m_lpGoodsData.aiItem[(int)(GIFTICONITEM_TYPE.SPECIAL_COIN)] > 0 )
            Help.text += string.Format( LocaleManager.Instance.Text( 29 ), m_lpGoodsData.aiItem[(int)(GIFTICONITEM_TYPE.SPECIAL_COIN)].ToString("N0") );

        if( m_lpGoodsData.aiItem[(int)(GIFTICONITEM_TYPE.CASH)] > 0 )
        {
            if( m_lpGoodsData.aiItem[ ( int ) ( GIFTICONITEM_TYPE.SPECIAL_COIN ) ] > 0 )
                Help.text += "\n";
            
            Help.text += string.Format( LocaleManager.Instance.Text( 27 ), m_lpGoodsData.aiItem[( int )(GIFTICONITEM_TYPE.CASH)].ToString("N0") );
        }

        // A store price string, when present, is shown instead of the table price.
        Price.text = string.IsNullOrEmpty(m_lpGoodsData.strPrice) ? lpIconData.Price.ToString("N0") : m_lpGoodsData.strPrice;
        
		// 30, 40, 50 티켓 연출 설정 선물솝은 게임에 들어가면서 동일하게 설정
		if( lpIconData.ID - 130000 >= (int)(CASHSHOPINDEX.CASHSTORE_5PACK) )
			Effect.SetActive(true);
		else
			Effect.SetActive(false);

        return true;
    }

	void BtnClick(GameObject obj)
	{
        // While the popup's shared flag is set, further taps send no buy request.
        if (!GifticonShopPopup.Instance.isBtnClick)
        {
            GifticonShopPopup.Instance.isBtnClick = true;
            CashStoreScriptsOnline.Instance.RequestBuy(m_lpGoodsData.strProductCode);            
        }
	}
}
