/// <summary>
/// Equipment slot of an extended-hero costume set, 0-based like the equip list index
/// (EquipSlotIcon casts slot codes 0..4 to it).
/// </summary>
public enum CostumeSlotTarget
{
	HEAD	= 0,
	BODY	= 1,
	PANTS	= 2,
};

/// <summary>
/// Icon names of extended costume sets: one sprite per slot, named the set's strIconCode followed
/// by the slot code.
/// </summary>
public static class CostumeUIInfo
{
	/// <summary>
	/// Slot code appended to strIconCode: "_1" for HEAD, "_2" for BODY, and so on.
	/// </summary>
	public static string IconSlotCode(CostumeSlotTarget eSlot)
	{
		return "_" + ((int)eSlot + 1).ToString();
	}
}
