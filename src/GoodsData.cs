/// <summary>
/// Describes one purchasable store product built from a server JSON object. The constructor reads
/// the product code, price, daily value, limit, display flag, shop code and table ID. It also
/// unpacks the attached rewards into aiItem, one slot for each GAMEATTACH value below PACKAGE_END.
/// DebugLog prints those fields and a fixed subset of reward slots to the Unity console.
/// </summary>
public class GoodsData {
// 멤버변수
	public string		strProductCode = string.Empty; // 아이템 코드
	public double		dPrice;	// 가격
	/// <summary>
	/// The constructor sets neither strPrice nor strCurrencyCode, so both stay empty until other
	/// code assigns them.
	/// </summary>
	public string		strPrice = string.Empty; // 가격
	public string		strCurrencyCode = string.Empty;	// 결제할 나라 코드
	/// <summary>
	/// Sized to PACKAGE_END so that GAMEATTACH values can be used directly as indices.
	/// </summary>
	public int[]		aiItem	= new int[(int)GAMEATTACH.PACKAGE_END];
	public int			iDaily;
    public STORELIMIT   eLimitCode;
    public int          iLimitValue;
	public bool			bDisplay;
    public string       strShopCode = string.Empty;
    public int          iTableID;
// 생성자
	public GoodsData( JSONObject pJson ) {
		strProductCode = pJson["PRODUCT_CODE"].str;
		dPrice = pJson["PRICE"].GetNumberValue();
		// The loop below assumes ParsingAttach returns at least PACKAGE_END values. Each decimal
		// is truncated toward zero when cast, so 2.9 becomes 2, and a value outside the int range
		// throws OverflowException.
		decimal[] adValue = WebServerInfo.ParsingAttach(pJson);
		for( int i = 0; i < (int)GAMEATTACH.PACKAGE_END; i++ ) aiItem[i] = (int)adValue[i];
		iDaily = (int)pJson["DAILY"].GetNumberValue();
        string limit    = pJson["LIMIT"].str;
        // The limit code and the limit value are both derived from the same LIMIT string.
        eLimitCode      = StoreLimit.Code( limit );
        iLimitValue     = StoreLimit.LimitValue( limit );
		// Any nonzero DISPLAY value sets the flag, not just 1.
		bDisplay = (int)pJson["DISPLAY"].GetNumberValue() != 0 ? true : false;
        strShopCode = pJson["SHOP"].str;
		iTableID = (int)pJson["TID"].GetNumberValue();
	}
	
	public static void DebugLog( GoodsData data_ ) {
	
		System.Text.StringBuilder	sb = new System.Text.StringBuilder ();
		sb.Append( "========================" );
        sb.Append( "\nPCode : " + data_.strProductCode );
        sb.Append( "\nPrice : " + data_.dPrice );
        sb.Append( "\nPrice(string) : " + data_.strPrice );
        sb.Append( "\nCurrencyCode : " + data_.strCurrencyCode );
        sb.Append( "\nCoin : " + data_.aiItem[(int)GAMEATTACH.GOODSTYPE_COIN] );
        sb.Append( "\nHeart : " + data_.aiItem[(int)GAMEATTACH.GOODSTYPE_HEART] );
		sb.Append( "\nGifticon : " + data_.aiItem[(int)GAMEATTACH.GOODSTYPE_GIFTICON] );
        sb.Append( "\nKey : " + data_.aiItem[(int)GAMEATTACH.GOODSTYPE_KEY] );
        sb.Append( "\nAtkStone : " + data_.aiItem[(int)GAMEATTACH.GOODSTYPE_STONE_ATKSPD] );
        sb.Append( "\nDefStone : " + data_.aiItem[(int)GAMEATTACH.GOODSTYPE_STONE_CRI] );
        sb.Append( "\nHPStone : " + data_.aiItem[(int)GAMEATTACH.GOODSTYPE_STONE_MAXHP] );
		sb.Append( "\nHonor : " + data_.aiItem[(int)GAMEATTACH.GOODSTYPE_HONOR] );
		sb.Append( "\nBuff(sec) : " + data_.aiItem[(int)GAMEATTACH.PACKAGE_BUFF] );
        sb.Append( "\nAutoWeaponUpgrade(sec) : " + data_.aiItem[(int)GAMEATTACH.PACKAGE_AUTOWEAPONUPGRADE] );
        sb.Append( "\nPassion(sec) : " + data_.aiItem[(int)GAMEATTACH.PACKAGE_PASSION] );
        sb.Append( "\nAutoWeaponUpgrade(Shop)(sec) : " + data_.aiItem[(int)GAMEATTACH.PACKAGE_SHOP_AUTOWEAPONUPGRADE] );
        sb.Append( "\nDaily : " + data_.iDaily );	
        sb.Append( "\nLimit Code : " + data_.eLimitCode );	
        sb.Append( "\nLimit Value : " + data_.iLimitValue );	
		sb.Append( "\nDisplay : " + data_.bDisplay );
        sb.Append( "\nShop Code : " + data_.strShopCode );
        sb.Append( "\nTable ID : " + data_.iTableID );
		sb.Append( "\n========================" );
		UnityEngine.Debug.Log( sb.ToString() );
	}
}
