// Stand-ins for the device side of Unity (the Unity engine is not here): the Java bridge
// (AndroidJavaObject/AndroidJavaClass/AndroidJNI) whose calls do nothing and return defaults
// (a Java object result is another inert AndroidJavaObject, so chained calls do not fail; the
// IndieStar ad popup reports its close),
// Handheld (movies, activity indicator) and Unity Ads, which reports every shown ad as watched.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		static T Result<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default(T);

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) => Result<T>();
		// The IndieStar cross-promotion popup (an ad) is reported closed at once, through the Unity
		// message its registered close handler names, as the SDK reports the player closing it.
		static string[] s_astrIndieStarCloseHandler;
		public void CallStatic(string methodName, params object[] args)
		{
			if (className != "com.longtu.indiestar.IndieStar") return;
			if (methodName == "RegisterCloseHandler") s_astrIndieStarCloseHandler = new string[] { (string)args[0], (string)args[1] };
			else if (methodName == "Popup" && s_astrIndieStarCloseHandler != null)
				GameObject.Find(s_astrIndieStarCloseHandler[0])?.SendMessage(s_astrIndieStarCloseHandler[1], SendMessageOptions.DontRequireReceiver);
		}
		public T CallStatic<T>(string methodName, params object[] args) => Result<T>();
		public T GetStatic<T>(string fieldName) => Result<T>();
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidJNI
	{
		public static void AttachCurrentThread() { }
	}

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("[Movie] " + path);
			return true;
		}
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }
		public static void Initialize(string appId, bool testMode) => isInitialized = true;
		public static void Show(string placementId, ShowOptions options) => options?.resultCallback?.Invoke(ShowResult.Finished);
	}
}

// Named in `using` lines of src/ only.
namespace UnityEngine.Advertisements.Android { internal static class Namespace { } }
namespace UnityEngine.UI { internal static class Namespace { } }
