/*
 * Record for one saved backup: a date string in strInfo, a URL, and the JSON it came from.
 */
using UnityEngine;

public class SaveBackupData 
{
	public string strInfo = string.Empty;
	public JSONObject lpDataJson;
	public string strURL = string.Empty;
	
	public SaveBackupData()
	{
		this.strInfo = string.Empty;
		this.lpDataJson = null;
		this.strURL = string.Empty;
	}
	
	public SaveBackupData( string strInfoParam, JSONObject lpDataJsonParam, string strURLParam )
	{
		this.strInfo = strInfoParam;
		this.lpDataJson = lpDataJsonParam;
		this.strURL = strURLParam;
	}
	
	public SaveBackupData( JSONObject pJson )
	{
		// Reads DATE and URL from the JSON and keeps the whole object as lpDataJson.
		this.strInfo = pJson["DATE"].str;
		this.strURL = pJson["URL"].str;

		this.lpDataJson = pJson;
	}
}
