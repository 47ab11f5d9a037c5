/*
 * Asks an Android Java plugin for a string through Unity's JNI bridge. It goes from the
 * UnityPlayer class to its current activity and then to the plugin object, and returns that
 * object's static Value result. It returns an empty string if any of those steps yields null.
 */
using UnityEngine;

public class AppKeyHash : MonoBehaviour {
    public static string Find() {

        AndroidJNI.AttachCurrentThread();
        AndroidJavaObject unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (unityPlayerClass != null) {
            Debug.Log("Success to  find com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            
            if (currentActivity  != null) {
                Debug.Log("Success to find currentActivity");
                
                string strClass ="com.unityplugin.appkeyhash.AppKeyHash";
                Debug.Log("Try to find " + strClass);

                AndroidJavaObject hashClass = new AndroidJavaObject(strClass);
                if (hashClass != null) {
                    Debug.Log("Success to find " + strClass);
                    return hashClass.CallStatic<string>("Value");
                }
            }
        }

        return string.Empty;
    }

    void Start() {
    }

}
