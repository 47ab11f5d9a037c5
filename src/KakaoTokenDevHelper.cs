/*
 * Saves and reads one token string in PlayerPrefs under a fixed key; reading returns an empty
 * string when nothing has been saved.
 */
using UnityEngine;

public class KakaoTokenDevHelper : MonoBehaviour {
	
	static string s_strKakaoTokenKey = "DevvKkoTkn";
	
	public static string LoadKakaoTokenFromPlayerPrefs() 
	{
		if ( ! PlayerPrefs.HasKey ( s_strKakaoTokenKey ) )
			return string.Empty;
		
		return PlayerPrefs.GetString ( s_strKakaoTokenKey, string.Empty );
	}
	
	public static void SaveKakaoTokenToPlayerPrefs ( string strToken )
	{
		PlayerPrefs.SetString( s_strKakaoTokenKey, strToken );
	}
	
	public static string KakaoToken ()
	{
		return LoadKakaoTokenFromPlayerPrefs ();
	}

}
