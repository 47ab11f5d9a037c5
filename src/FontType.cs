/// <summary>
/// Popup number kinds, the Type argument of FontManager.CreateFont.
/// </summary>
public enum FontType
{
	Result = (int)FontManager.SpriteNumber.UPGRADE,	// coin popup (Type 3), here for gold gained
};

/// <summary>
/// Hit numbers of the tower mode, the Type argument of FontManager.CreateFont; the same kinds that
/// InGameScene passes as literals (0 hit, 1 critical, 11 set or skill damage).
/// </summary>
public enum HitType
{
	HIT		= 0,
	CRI		= 1,
	DOGI	= 11,
};

/// <summary>
/// The Sign argument of FontManager.CreateFont for item purchases: 0 shows "+", 1 shows "-".
/// </summary>
public static class FONTTYPE
{
	public const int PVE_COIN	= 0;												// coins gained
	public const int PVE_JEWEL	= (int)FontManager.CreateType.CREATETYPE_SPRITE;	// jewels spent
}
