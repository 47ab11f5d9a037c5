/*
 * Plain record for one ranking row, built either from separate values or from one server JSON
 * entry, with a comparer that orders rows by ascending rank.
 */
using UnityEngine;

public class RankingData
{
	public string strUserID;
	public string StrUserNick;
	public int iRank;
	public int iScore;
	public bool bMine;

	public RankingData()
	{
		this.strUserID = string.Empty;
		this.StrUserNick = string.Empty;
		this.iRank = 0;
		this.iScore = 0;
	}
	
	public RankingData(string strUserIDParam, string StrUserNickParam, int iRankParam, int iScoreParam, bool bMineParam, string strValueKey)
	{
		this.strUserID = strUserIDParam;
		this.StrUserNick = StrUserNickParam;
		this.iRank = iRankParam;
		this.iScore = iScoreParam;
		this.bMine = bMineParam;
	}
	
	public RankingData(JSONObject lpJson, string strMyGUID, string strValueKey)
	{
		// A missing GUID or NICK becomes an empty string. The score is read from the field named
		// by strValueKey, so one type serves every ranking category.
		this.strUserID = (lpJson.HasField("GUID"))?lpJson["GUID"].str:string.Empty;
		this.StrUserNick = (lpJson.HasField("NICK"))?lpJson["NICK"].str:string.Empty;
		this.iRank = (int)lpJson.GetNumberValue("RANK");
		this.iScore = (int)lpJson.GetNumberValue(strValueKey);
		// bMine flags the row whose GUID equals the caller's own GUID.
		this.bMine = this.strUserID.Equals(strMyGUID);
	}

	public static int SortByRank(RankingData a, RankingData b)
	{
		return a.iRank.CompareTo(b.iRank);
	}
}
