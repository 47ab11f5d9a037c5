/// <summary>
/// Values of GameManager.STVSCENE, the special TV screen: 0 is none.
/// </summary>
public static class SpecialTvState
{
	public const int None	= 0;
	public const int lobby	= 1;
	public const int Play	= 2;
}

/// <summary>
/// When special TV stops by itself; the button cycles 0, 1, 2. With NONE the next broadcast always
/// starts, with NOKEY it starts while keys are left, and with 2 it never does.
/// </summary>
public enum SPECIALTVQUIT
{
	NONE	= 0,
	NOKEY	= 1,
};
