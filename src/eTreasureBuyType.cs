/// <summary>
/// Currency of a treasure level (ArtifactData.BuyType): 1 is film, anything else jewels.
/// </summary>
public enum eTreasureBuyType
{
	Film = 1,
};
