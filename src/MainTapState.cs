/// <summary>
/// The main screen's open tab (GameManager.tState): WeaponList sets Costume when it opens the
/// costume list and CostumeList sets None when it closes.
/// </summary>
public enum MainTapState
{
	None	= 0,
	Costume	= 1,
};

/// <summary>
/// GameManager.tState seen as the screen state: Normal is the plain main screen, the same number as
/// MainTapState.None.
/// </summary>
public enum State
{
	Normal = (int)MainTapState.None,
};

/// <summary>
/// GameManager.tState seen by the hit effects: Normal is the same number as MainTapState.None.
/// </summary>
public enum TechType
{
	Normal = (int)MainTapState.None,
};
