/// <summary>
/// A value that starts at fStart and grows by fIncrease per step (PDSkillData.CalcStat gives
/// fStart + step * fIncrease). Filled straight from the table readers.
/// </summary>
public class IncreaseValue
{
	public float	fStart;			// 시작값
	public float	fIncrease;		// 단계당 증가값
}

/// <summary>
/// A price: an IncreaseValue paid in the resource eType.
/// </summary>
public class Cost : IncreaseValue
{
	public GAMEATTACH	eType;		// 지불 재화
}
