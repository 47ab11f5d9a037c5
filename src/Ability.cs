/// <summary>
/// The five ability slots, in the order of GameData.UserAbility, CostumeSetExData.aiAbility and
/// HeroData.rafStatFactor: 0 attack, 1 defence, 2 hit points, 3 attack speed, 4 move speed.
/// Slot i also matches the costume part equipped in aCostumeEquipInfo[i].
/// </summary>
public enum USERABIL
{
	DAMAGE	= 0,
	CDMG	= 2,	// the hit point slot: the set-complete bonus scales damage and hit points (CharInfoSc)
	MAX		= 5,	// slot count: the ability lists hold five entries
};

/// <summary>
/// Index into GameData.UserAbility; the same slots as USERABIL.
/// </summary>
public enum UserAbility
{
	HitPoint = (int)USERABIL.CDMG,
};

/// <summary>
/// Index into Hero.m_afStatFactor (five entries), so it follows the USERABIL slots.
/// </summary>
public enum HEROABILITY
{
	ATTACK		= (int)USERABIL.DAMAGE,
	HITPOINT	= (int)UserAbility.HitPoint,
};

/// <summary>
/// Costume ability kinds. A costume part's Type is cast to this, and DataReader.CostumeUpgradeValue
/// reads aiAbility[value - 1], so ATTACK..HITPOINT are the ability slots plus one. Part types from
/// HP on (6 is the accessory) describe their own effect instead of an upgrade value.
/// </summary>
public enum ABILITYTYPE
{
	ATTACK		= (int)USERABIL.DAMAGE + 1,
	DEFENCE		= ATTACK + 1,
	HITPOINT	= (int)UserAbility.HitPoint + 1,
	HP			= 6,
	MP			= 7,
};
