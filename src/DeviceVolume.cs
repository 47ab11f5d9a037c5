/*
 * Reads and sets the device music volume by calling int-returning Java methods on the current
 * Android activity, found through the Unity player class. Each method returns -1 when the activity
 * is null or the Java call throws.
 */
using System;
using UnityEngine;

public class DeviceVolume : MonoBehaviour
{
	public static int Get(int iVolume) 
	{
		int TmpRet=-1;
		AndroidJavaObject m_JavaObject =null;
		AndroidJavaObject m_currentActivity =null;
		// The calling thread is attached to the Java VM before any Java object is created, so
		// these methods can also be called from threads not yet attached.
		AndroidJNI.AttachCurrentThread();
		m_JavaObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if(m_JavaObject!=null)
		{
			Debug.Log("Success to  find com.unity3d.player.UnityPlayer");
			m_currentActivity = m_JavaObject.GetStatic<AndroidJavaObject>("currentActivity");
			if(m_currentActivity!=null)
			{
				Debug.Log("Success to find currentActivity");
				try
				{
					TmpRet = m_currentActivity.Call<int>("GetMusicVolume");
				}
				catch(Exception e)
				{
					Debug.LogError("<Color=red>Fail to get device music volume!!!</Color> - "+e.Message);
					// The error is logged and turned into -1 instead of being rethrown, so callers
					// must check the result.
					TmpRet=-1;
				}
			}
		}
		return TmpRet;
	}	
		
	public static int Set(int iVolume) 
	{
		int TmpRet=-1;
		AndroidJavaObject m_JavaObject =null;
		AndroidJavaObject m_currentActivity =null;
		AndroidJNI.AttachCurrentThread();
		m_JavaObject = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if(m_JavaObject!=null)
		{
			Debug.Log("Success to  find com.unity3d.player.UnityPlayer");
			m_currentActivity = m_JavaObject.GetStatic<AndroidJavaObject>("currentActivity");
			if(m_currentActivity!=null)
			{
				Debug.Log("Success to find currentActivity");
				try
				{
					TmpRet = m_currentActivity.Call<int>("SetMusicVoluem",iVolume);
				}
				catch(Exception e)
				{
					Debug.LogError("<Color=red>Fail to set device music volume!!!</Color> - "+e.Message);
					TmpRet=-1;
				}
			}
		}
		return TmpRet;
	}		
	
}
