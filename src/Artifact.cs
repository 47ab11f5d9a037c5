/// <summary>
/// Treasure (artifact) index: the Sort value of an ArtifactData row, used for UserTreasureInfo and
/// for the UserStat slot that the treasure raises. Both named treasures raise hit points, which is
/// why buying a level of 12 or 15 refreshes the player's hit points (TreasureObject).
/// </summary>
public enum Artifact
{
	Krishna	= 12,
	Nguyen	= 15,
};
