using System.Collections.Generic;

/// <summary>
/// One Kakao friend of a K6 reply's LIST. Every friend read is also remembered by user id, so a
/// confirm dialog can carry the numeric id and get the UUID back (FindUserID / FindUUID).
/// JSON keys: "UUID", "USER_ID", "NICK", "ALLOWED_MSG", "RELATION", "TALK_OS", "APP_REGISTER".
/// </summary>
public class KakaoFriendsData
{
	/// <summary>
	/// How the friend is linked, as flags.
	/// </summary>
	public enum RELATION
	{
		NONE	= 0,
		TALK	= 1,
		STORY	= 2,
		BOTH	= 3,
	};

	/// <summary>
	/// Whether the friend plays the game; the numbers are the K6 FILTER values (1 for the gift list,
	/// 2 for the invite list), and FriendsListView keeps only the entries matching its filter.
	/// </summary>
	public enum APPREGISTER
	{
		NONE			= 0,
	};

	public string		strUUID		= string.Empty;
	public long			lUserID;
	public string		strNicName	= string.Empty;
	public bool			bAllowedMsg;
	public RELATION		eRelation	= RELATION.NONE;
	public string		strTalkOS	= string.Empty;
	public APPREGISTER	eAppRegister = APPREGISTER.NONE;

	private static Dictionary<long, string> s_aUUID = new Dictionary<long, string>();

	public KakaoFriendsData(JSONObject lpJson)
	{
		strUUID			= lpJson.GetStringValue("UUID");
		lUserID			= (long)lpJson.GetNumberValue("USER_ID");
		strNicName		= lpJson.GetStringValue("NICK");
		bAllowedMsg		= lpJson.GetBoolValue("ALLOWED_MSG");
		eRelation		= (RELATION)(int)lpJson.GetNumberValue("RELATION");
		strTalkOS		= lpJson.GetStringValue("TALK_OS");
		eAppRegister	= (APPREGISTER)(int)lpJson.GetNumberValue("APP_REGISTER");

		s_aUUID[lUserID] = strUUID;
	}

	/// <summary>
	/// The UUID of a friend read before; empty when unknown.
	/// </summary>
	public static string FindUUID(long lUserID)
	{
		string strUUID;
		return s_aUUID.TryGetValue(lUserID, out strUUID) ? strUUID : string.Empty;
	}

	/// <summary>
	/// The user id of a friend read before; 0 when unknown.
	/// </summary>
	public static long FindUserID(string strUUID)
	{
		foreach (KeyValuePair<long, string> rPair in s_aUUID)
		{
			if (rPair.Value == strUUID)
				return rPair.Key;
		}
		return 0;
	}

	public static string RelationString(RELATION eRelation)
	{
		switch (eRelation)
		{
		case RELATION.TALK:		return "카카오톡 친구";
		case RELATION.STORY:	return "카카오스토리 친구";
		case RELATION.BOTH:		return "카카오톡, 카카오스토리 친구";
		}
		return string.Empty;
	}
}
