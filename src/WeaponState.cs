/// <summary>
/// A weapon row's place relative to the weapon in hand.
/// </summary>
public enum WeaponState
{
	Before,
	Now,
	After,
};
