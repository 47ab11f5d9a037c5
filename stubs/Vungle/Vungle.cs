// Stand-in for the Vungle video-ad SDK (no ad network here): an ad is always available, and every
// ad the game plays is reported at once through the SDK's own events as started and then watched to
// the end (AdFinishedEventArgs.IsCompletedView = true), so the game's reward code runs.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs
{
	public bool IsCompletedView { get; set; }
}

public static class Vungle
{
	public static event Action<bool> adPlayableEvent;
	public static event Action onAdStartedEvent;
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

	public static void init(string strAndroidAppId, string strIosAppId, string strWindowsAppId)
	{
	}

	public static bool isAdvertAvailable()
	{
		return true;
	}

	public static void playAdWithOptions(Dictionary<string, object> aOptions)
	{
		if (onAdStartedEvent != null)
			onAdStartedEvent();
		if (onAdFinishedEvent != null)
			onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true });
		// The next ad is ready at once.
		if (adPlayableEvent != null)
			adPlayableEvent(true);
	}

	public static void onPause()
	{
	}

	public static void onResume()
	{
	}
}
