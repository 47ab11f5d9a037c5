/*
 * Bridges Unity to an Android Java class through JNI wrappers. Awake caches the UnityPlayer class,
 * the plugin class, the current activity and that activity's application context, and publishes
 * the component in the static instance. Each public method then logs its name and forwards to one
 * static Java method on the plugin class. The popup and game-list calls pass the cached
 * application context, so they depend on Awake having run first.
 */
using UnityEngine;

namespace IndieStarUnity
{
        public class IndieStarForAOS : MonoBehaviour
        {

                /// <summary>
                /// Set in Awake, so with several instances the one awakened last is the one held
                /// here.
                /// </summary>
                public static IndieStarForAOS instance = null;

                AndroidJavaClass unityCls = null;
                AndroidJavaObject unityObj = null;
                AndroidJavaObject context = null;
                AndroidJavaClass myCls = null;

                void Awake()
                {
                        instance = this;
                        unityCls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        myCls = new AndroidJavaClass("com.longtu.indiestar.IndieStar");
                        unityObj = unityCls.GetStatic<AndroidJavaObject>("currentActivity");
                        // The display calls hand the application context to Java, not the activity
                        // itself.
                        context = unityObj.Call<AndroidJavaObject>("getApplicationContext");
                }

                public void RegisterPopupCloseHandler(string class_name, string method_name)
                {
                        Debug.Log("RegisterPopupCloseHandler");
                        // Each call is skipped silently when the plugin class was never created,
                        // so a call before Awake only writes the log line.
                        if (myCls != null)
                                myCls.CallStatic("RegisterCloseHandler", class_name, method_name);
                }


                public void StartIndieStar(string app, string package)
                {
                        Debug.Log("Start IndieStar");
                        if (myCls != null)
                                myCls.CallStatic("Start", app, package);
                }

                public void PopupOnIndieStar()
                {
                        Debug.Log("PopupOnIndieStar");
                        if (myCls != null)
                                myCls.CallStatic("Popup", context);
                }

                public void MoreGameOnIndieStar()
                {
                        Debug.Log("MoreGameOnIndieStar");
                        if (myCls != null)
                                myCls.CallStatic("MoreGame", context);
                }

                public void MoreGameSimpleOnIndieStar()
                {
                        Debug.Log("MoreGameSimpleOnIndieStar");
                        if (myCls != null)
                                myCls.CallStatic("MoreGameSimple", context);
                }

                public void CoverFlowOnIndieStar()
                {
                        Debug.Log("CoverFlowOnIndieStar");
                        if (myCls != null)
                                myCls.CallStatic("CoverFlow", context);
                }
        }
}
