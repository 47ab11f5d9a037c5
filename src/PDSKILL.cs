/// <summary>
/// Passive skill ids, read from the skill table (PDSkillData.eID) and saved with each skill's
/// level. Save data holds one entry for every id from EDITTECH up to COUNT; a skill that depends on
/// the hero reads HeroData.rafSkillFactor[id], so those skills must be below 4.
/// </summary>
public enum PDSKILL
{
	NONE			= -1,
	EDITTECH		= 0,	// season skip days
	AWAKEN			= 1,	// attack and hit point percent
	BERSERKER		= 2,	// critical damage percent
	INVINCIBLE		= 3,	// chance and power of the counter hit
	DEMONIC_WEAPON	= 4,	// opens at a best day count
	RAID_RANDOMRAID	= 5,
	COUNT			= 6,
	MAXSKILL		= COUNT,
};
