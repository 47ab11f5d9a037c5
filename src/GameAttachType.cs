/// <summary>
/// Reward and cost kinds. The numbers are the slots of the 16-value ATTACH buffer that
/// WebServerInfo.ParsingAttach fills, and index GameAttach's text tables, MailView's icons and
/// GoodsData.aiItem, so they must keep this order. Slots 9..15 are timed items in seconds; the
/// AUTO_/BOOST_ names are the timers DataManager.ApplyAttach starts from them, and the GOODSTYPE_/
/// PACKAGE_ names are the same slots as a store product's contents.
/// </summary>
public enum GAMEATTACH
{
	COIN					= 0,	// "COIN"
	HEART					= 1,	// "HEART"
	SLATE					= 2,	// "SLATE"
	GIFTICON				= 3,	// "GIFTCON"
	ATKSTONE				= 4,	// "R"
	DEFSTONE				= 5,	// "B"
	HPSTONE					= 6,	// "G"
	KEY						= 7,	// "KEY"
	HONOR					= 8,	// "HONOR"
	BUFF					= 9,	// "BUFF"
	AUTOWEAPONUPGRADE		= 10,	// "AUTO"
	PASSION					= 11,	// "PASSION"
	SHOPBUFF				= 12,	// "SHOPBUFF"
	SHOPAUTOWEAPONUPGRADE	= 13,	// "SHOPAUTO"
	SLATEX2					= 14,	// "SLATEx2"
	EXPX2					= 15,	// "EXPx2"
	PACKAGE_END				= 16,	// slot count

	// Timers started by ApplyAttach. Values under 86400 are seconds; larger ones go through
	// GameManager.FindSecondsTarget.
	AUTO_WEAPON_BUY_TIME		= BUFF,					// all four buffs, seconds
	AUTO_BUFF_DAYS				= SHOPBUFF,				// all four buffs
	AUTO_WEAPON_BUY_DAYS		= PASSION,				// the gifticon (exp) buff only
	AUTO_WEAPON_BUY_TIME_MIN	= AUTOWEAPONUPGRADE,	// automatic weapon purchase, seconds
	AUTO_WEAPON_BUY_SCND		= SHOPAUTOWEAPONUPGRADE,// automatic weapon purchase
	BOOST_GOLD_FILM_DAYS		= SLATEX2,
	BOOST_EXP_DAYS				= EXPX2,

	// Store product contents (GoodsData.aiItem).
	GOODSTYPE_COIN					= COIN,
	GOODSTYPE_HEART					= HEART,
	GOODSTYPE_GIFTICON				= GIFTICON,
	GOODSTYPE_STONE_ATKSPD			= ATKSTONE,
	GOODSTYPE_STONE_CRI				= DEFSTONE,
	GOODSTYPE_STONE_MAXHP			= HPSTONE,
	GOODSTYPE_KEY					= KEY,
	GOODSTYPE_HONOR					= HONOR,
	PACKAGE_BUFF					= BUFF,
	PACKAGE_AUTOWEAPONUPGRADE		= AUTOWEAPONUPGRADE,
	PACKAGE_PASSION					= PASSION,
	PACKAGE_SHOP_AUTOWEAPONUPGRADE	= SHOPAUTOWEAPONUPGRADE,
};

/// <summary>
/// Contents of a gifticon shop product, read from GoodsData.aiItem; the same slots as GAMEATTACH.
/// </summary>
public enum GIFTICONITEM_TYPE
{
	CASH			= (int)GAMEATTACH.HEART,
	SPECIAL_COIN	= (int)GAMEATTACH.GIFTICON,
};
