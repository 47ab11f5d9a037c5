/// <summary>
/// Costume category numbers: category 1 holds the basic parts that every new game equips.
/// </summary>
public enum COSTUMECATEGORY
{
	COSTUME = 1,
};

/// <summary>
/// Shop category of an equipped costume; the same numbers as COSTUMECATEGORY.
/// </summary>
public enum eSHOP_CATEGORY
{
	COSTUME = (int)COSTUMECATEGORY.COSTUME,
};

/// <summary>
/// Costume part ids: the basic parts are ERIN + 0..5, one per part type 1..6.
/// </summary>
public enum eCOSTUME_CONST
{
	ERIN = 9000,
};

/// <summary>
/// Costume part type (CostumePartData.Type, UserCostume.Type), counted from 1. The numbers come
/// from the costume table; the code only casts them, so no value is named.
/// </summary>
public enum ITEM_TYPE
{
};

/// <summary>
/// Equipment slot of the original hero (index into aCostumeEquipInfo, 0-based). Slot i gives
/// ability slot i (USERABIL), so the right glove is the hit point slot.
/// </summary>
public enum CostumeParts
{
	RIGHTGLOVE = (int)UserAbility.HitPoint,
};

/// <summary>
/// Costume kinds whose treasure missions MissionManager.aTreasureMissionKey lists; only used as
/// distinct keys.
/// </summary>
public enum CostumeType
{
	Hair,
	TOP,
	Bottom,
	Shoes,
	Cap,
	Glasses,
	Necklace,
	Effect,
	Background,
	Back,
	Weapon,
};
