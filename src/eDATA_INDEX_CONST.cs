/// <summary>
/// First ids of table rows: special mission i has the id MISSION_SPECIAL + i.
/// </summary>
public enum eDATA_INDEX_CONST
{
	MISSION_SPECIAL = 20000,
};
