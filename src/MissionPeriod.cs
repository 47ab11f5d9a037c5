/// <summary>
/// Mission list period; the same order as MissionTabPopup.PERIOD.
/// </summary>
public enum MissionPeriod
{
	Day			= (int)MissionTabPopup.PERIOD.DAILY,
	Week		= (int)MissionTabPopup.PERIOD.WEEKLY,
	Continue	= (int)MissionTabPopup.PERIOD.CONT,
};
