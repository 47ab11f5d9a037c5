/// <summary>
/// Buff codes of GameUIScene.BuffTimeStart. Callers also pass the literals 0, 1, 2, 6 and 7, so
/// the numbers must not change.
/// </summary>
public enum eITEM_CODE
{
	BUFF_ATK	= 0,
	BUFF_MOVE	= 1,
	BUFF_COIN	= 2,
	BUFF_EXP	= 6,
	USE_PET_EXP	= 7,
};

/// <summary>
/// The buff icons that timed attachments start (DataManager.ApplyAttach); each is a BuffTimeStart
/// code. GIFTICON is the exp buff that the PASSION attachment gives (its mail icon is the exp icon).
/// </summary>
public static class BUFFICON
{
	public const int DAMAGE		= (int)eITEM_CODE.BUFF_ATK;
	public const int SPEED		= (int)eITEM_CODE.BUFF_MOVE;
	public const int WEAPON		= (int)eITEM_CODE.BUFF_COIN;
	public const int GIFTICON	= (int)eITEM_CODE.BUFF_EXP;
}
