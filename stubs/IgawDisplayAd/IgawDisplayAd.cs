// Stand-in for the IGAWorks display-ad SDK (no ad network here): an interstitial that the game
// shows is received and then closed at once through the SDK's own events, as an ad watched to the
// end, so the game's reward code (run on OnInterstitialClosed) runs.
using System;

namespace IgawDisplayAd
{
	public static class IgawDisplayAdPlugin
	{
		public static void init()
		{
		}

		public static void destroy()
		{
		}
	}
}

namespace IgawDisplayAd.Common
{
	public class ErrorResult
	{
		public int errorCode;
		public string errorMessage;
	}
}

namespace IgawDisplayAd.Interstitial
{
	using IgawDisplayAd.Common;

	public class Interstitial
	{
		public event Action<object, EventArgs> OnInterstitialReceiveSuccess;
		public event Action<object, ErrorResult> OnInterstitialReceiveFailed;
		public event Action<object, EventArgs> OnInterstitialClosed;

		public Interstitial(string strSpotKey)
		{
		}

		public void showInterstitialAd()
		{
			if (OnInterstitialReceiveSuccess != null)
				OnInterstitialReceiveSuccess(this, EventArgs.Empty);
			if (OnInterstitialClosed != null)
				OnInterstitialClosed(this, EventArgs.Empty);
		}
	}
}
