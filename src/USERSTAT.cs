/// <summary>
/// Index into GameManager.UserStat. Each stat comes from the treasure (artifact) of the same
/// index, so the numbers follow the artifact table's Sort order (see Artifact).
/// </summary>
public enum USERSTAT
{
	FILM			= 0,
	GOLD_FILM		= 1,
	SEASON_FILM		= 2,	// extra season days: (stat - 1) * 100
	DAMAGE			= 3,
	CDMG			= 4,
	QUESTGOLD		= 5,
	COIN			= 6,
	DMGADD			= 7,
	CRITICAL		= 8,
	ATTACK			= 9,	// attack speed
	BUY_WEAPON		= 10,
	QUEST_TIME		= 11,
	// 12 is the class hit point stat of Artifact.Krishna.
	GOLD_TIME		= 13,	// special TV cool time
	TREASURE_TIME	= 14,	// treasure box chance
	// 15 is the hit point stat of Artifact.Nguyen.
};

/// <summary>
/// The same UserStat slots under the names SpecialTVList uses.
/// </summary>
public enum E_USER_STAT
{
	STAT_STV_COOL = (int)USERSTAT.GOLD_TIME,
};
