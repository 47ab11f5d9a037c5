/// <summary>
/// The costume set a hero wears, also used as a costume category number.
/// Category 1 (COSTUME) holds the basic parts; a full suit of category c below
/// COSTUMESET_CATEGORY_MAX is set c - 1 (DataManager.ResetCostumeValue), so set s reads its data from
/// CostumeSetDataDic[s + 1]. The set effect is ((s - 1) % 5) + 1 (HeroOrg), and that effect number
/// indexes GameManager.SETVALUE0/SETVALUE1. Extended heroes wear categories from 1001 on unchanged:
/// HEROEXBAS is their basic suit with no effect, and the later ones are looked up with
/// FindCostumeSetExByCategory.
/// </summary>
public enum CostumeSet
{
	NONE		= 0,

	// set effects
	ADDATKDMG	= 1,	// chance of a stronger hit
	ADDDEF		= 2,	// chance to cut the attacker's hit points
	ADDHP		= 3,	// recovery
	ADDATKSPD	= 4,	// hit counter that kills outright
	ADDMOVSPD	= 5,	// move speed
	SUBALL		= 6,	// the base Hero's effect: none of the above

	COSTUME		= (int)COSTUMECATEGORY.COSTUME,	// category of the basic parts (same number as ADDATKDMG)

	COSTUMESET_CATEGORY_MAX	= 1000,
	HEROEXBAS				= 1001,
	SONNY					= 1002,
};
