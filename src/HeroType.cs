/// <summary>
/// Hero ids, stored in the save (owned heroes, current hero) and read from the hero table
/// (HeroData.eID). The basic male hero is the original one: HeroOrg, dressed in costume parts,
/// which DataManager.InitCostumeValue knows as BARBARIAN, and the default HERO.
/// </summary>
public enum HERO
{
	NONE		= -1,
	BASICMALE	= 0,
	BASICFEMALE	= 1,

	HERO		= BASICMALE,
	BARBARIAN	= BASICMALE,
};
