/// <summary>
/// Game-wide constants.
/// </summary>
public static class Define
{
	public const int OTHERPLAYER_LAYER = 13;	// other players' characters (not in ObjectLayer)
}

/// <summary>
/// Unity layers the code gives its objects: the hero is put on 9, enemies and raid bosses on 10,
/// pets on 11 and the player in a raid on 12 (InGameScene, Hero).
/// </summary>
public enum ObjectLayer
{
	HERO_LAYER		= 9,
	PET_LAYER		= 11,
	CHARACTER_LAYER	= 12,
};
