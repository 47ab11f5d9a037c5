/// <summary>
/// Index of a gifticon shop product (its ID minus 130000); products from CASHSTORE_5PACK on, the
/// big ticket packs, show the highlight effect.
/// </summary>
public enum CASHSHOPINDEX
{
	CASHSTORE_5PACK = 4,
};
