/// <summary>
/// Cloak slot index (aCloakEquipInfo). A cloak's value goes through GameManager.GetCloakValue with
/// its index plus one as the code ("7" for Spirit, "2" for Lranian, "10" for SpectacularSword).
/// </summary>
public enum CloakCategory
{
	Lranian				= 1,
	Spirit				= 6,
	SpectacularSword	= 9,
};

/// <summary>
/// Cloak slot index of the ring that strengthens the key pet (GetCloakValue code "4").
/// </summary>
public enum RingName
{
	RING_KEY = 3,
};
