/*
 * Compares the installed version with the one listed on the app's Google Play page. It sends the
 * result to a notify target as MsgVersionCheck: RUNOK or UPDATE, or CHEKING when no version marker
 * was found. Start launches the download coroutine, so mNortifyTarget must be set before the
 * download finishes for the result to be delivered.
 */
using UnityEngine;
using System.Collections;

public class VersionCheck : MonoBehaviour
{
	public enum RES	{CHEKING,RUNOK,UPDATE}
	
	// Unity Messages
	void Start () {
		StartCoroutine( CoCheckVersion() );
	}
	
	// Coroutine Methods
	IEnumerator CoCheckVersion()
	{
		RES	res		= RES.CHEKING;
		string url	= "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;
		WWW	www		= new WWW( url );
		
		yield return www;
		
		if (www.error == null)
		{
			string ret			= www.text;
			int length			= ret.Length;
			
			string start_token	= "softwareVersion\">";
			string end_token 	= "<";
			string webver_token	= "w";
			
			// Takes the text right after the softwareVersion marker up to the next '<', looking
			// only at the 100 characters that follow the marker.
			int index			= ret.IndexOf( start_token );
			if (index >= 0) 
			{
				string ver 		= string.Empty;
				ver	= ret.Substring( index + start_token.Length, 100 );
				ver = ver.Substring( 0, ver.IndexOf(end_token) ).Trim();
				
				// Both the store and app versions are cut at their first 'w' before they are split
				// on dots.
				string storever	= (ver.IndexOf(webver_token) >= 0 ? ver.Substring( 0, ver.IndexOf(webver_token) ) : ver).Trim();
				string appver 	= (Application.version.IndexOf(webver_token) >= 0 ? Application.version.Substring( 0, Application.version.IndexOf(webver_token) ) : Application.version).Trim();
				
				string[] storeverparse 	= storever.Split( new char[]{'.'} );
				string[] appverparse	= appver.Split( new char[]{'.'} );
				
				int cnt					= storeverparse.Length < appverparse.Length ? storeverparse.Length : appverparse.Length;
				// Compares the versions as numbers, segment by segment, over the shorter list, and
				// the first difference decides. For example, store 1.3.0 against app 1.2.9 gives
				// 3-2=1 on the second segment, so the result is UPDATE. A segment that fails to
				// parse counts as equal.
				for (int i=0; i<cnt; i++) 
				{
					int cmp	= 0;
					try {
						cmp	= int.Parse(storeverparse[i]) - int.Parse(appverparse[i]);
					}
					catch {
						cmp	= 0;
					}
					
					// play가 app보다 높으면 업데이트 필요
					if (cmp>0) {
						res	= RES.UPDATE;
						break;
					}
					
					// play가 app보다 낮으면 RUNOK
					if (cmp<0) {
						res = RES.RUNOK;
						break;
					}
				}
				
				// 그래도 판단이 없으면
				if (res == RES.CHEKING)
				{
					if (storever.CompareTo(appver) == 0) {
						res = RES.RUNOK;
					}
					else {
						res = RES.UPDATE;
					}
				}
			}
		}
		// 네트웍이 오류 나는 경우에도 RUNOK로 처리
		else {
			res	= RES.RUNOK;
		}
		
		if (m_lpNortifyTarget != null) {
			m_lpNortifyTarget.SendMessage( "MsgVersionCheck", res );
		}
	}
	
	// Static Methods
	public static int	FindVersionCode()
	{
		string[] strParse	= Application.version.Split( new char[]{'.'} );
		if (strParse.Length == 0) {
			return 0;
		}
		
		// Returns the last dot-separated segment as a number, e.g. "1.0.7" gives 7.
		return int.Parse(strParse[strParse.Length-1]);
	}
	
	public static string	UpdateURL()
	{
		// 안드로이드 경우 
		string url	= "market://details?id=" + Application.bundleIdentifier;
		return url;
	}
	
	// Member Variable
	GameObject	m_lpNortifyTarget;
	public GameObject mNortifyTarget {
		get { return m_lpNortifyTarget; }
		set { m_lpNortifyTarget = value; }
	}
}
