/// <summary>
/// Holds the ability names used to index GameManager.UserStat.
/// </summary>
public static class SetInfoManager
{
	public enum AbilityName
	{
		SPEED = (int)USERSTAT.ATTACK,	// attack speed stat
	};
}
