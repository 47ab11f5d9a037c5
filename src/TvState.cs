/// <summary>
/// The game mode on screen (GameManager.TVSCENE); also the key of the saved stage try and clear
/// counts.
/// </summary>
public enum TvState
{
	MainTv		= 0,
	SpecialTv	= 1,
	RaidTv		= 2,
	TowerTv		= 3,
	WorldTv		= 4,
};
