/// <summary>
/// Holds the character controller's slot numbers.
/// </summary>
public static class Controller
{
	/// <summary>
	/// Model slot passed to GameManager.ChangeCostume: the costume part type, counted from 1
	/// (InGameScene passes 1, 2, 3 for a set). It is the 0-based CostumeSlotTarget plus one.
	/// </summary>
	public enum CostumeSlotTarget
	{
		HEAD	= (int)global::CostumeSlotTarget.HEAD + 1,
		BODY	= (int)global::CostumeSlotTarget.BODY + 1,
		PANTS	= (int)global::CostumeSlotTarget.PANTS + 1,
	};
}
