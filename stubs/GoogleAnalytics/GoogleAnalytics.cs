// Stand-in for the Google Analytics plugin (no analytics service here): the events and purchases
// the game adds and dispatches go nowhere; nothing leaves the device.
public class GoogleAnalytics
{
	public static readonly GoogleAnalytics instance = new GoogleAnalytics();

	public void Add(GAEvent lpEvent)
	{
	}

	public void Add(GAPurchaseItem lpItem)
	{
	}

	public void Dispatch()
	{
	}
}

// An analytics level that an event may be filed under.
public class GALevel
{
}

public class GAEvent
{
	public GAEvent(string strCategory, string strAction)
	{
	}

	public GAEvent(string strCategory, string strAction, string strLabel)
	{
	}

	public GAEvent(string strCategory, string strAction, string strLabel, int iValue)
	{
	}

	public GAEvent(GALevel lpLevel, string strCategory, string strAction, string strLabel)
	{
	}
}

public class GAPurchaseItem
{
	public GAPurchaseItem(string strSku, string strName, decimal dPrice)
	{
	}
}
