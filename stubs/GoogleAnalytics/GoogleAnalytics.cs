// Stand-in for the Google Analytics plugin (no analytics service here): events and purchases the
// game adds are queued, and Dispatch moves them to the list of sent hits; nothing leaves the device.
using System.Collections.Generic;

public class GoogleAnalytics
{
	public static readonly GoogleAnalytics instance = new GoogleAnalytics();

	readonly List<object> m_aQueue = new List<object>();
	public readonly List<object> Sent = new List<object>();

	public void Add(GAEvent lpEvent)
	{
		m_aQueue.Add(lpEvent);
	}

	public void Add(GAPurchaseItem lpItem)
	{
		m_aQueue.Add(lpItem);
	}

	public void Dispatch()
	{
		Sent.AddRange(m_aQueue);
		m_aQueue.Clear();
	}
}

// An analytics level that an event may be filed under.
public class GALevel
{
}

public class GAEvent
{
	public readonly GALevel Level;
	public readonly string Category;
	public readonly string Action;
	public readonly string Label;
	public readonly int Value;

	public GAEvent(string strCategory, string strAction) : this(strCategory, strAction, null, 0)
	{
	}

	public GAEvent(string strCategory, string strAction, string strLabel) : this(strCategory, strAction, strLabel, 0)
	{
	}

	public GAEvent(string strCategory, string strAction, string strLabel, int iValue)
	{
		Category = strCategory;
		Action = strAction;
		Label = strLabel;
		Value = iValue;
	}

	public GAEvent(GALevel lpLevel, string strCategory, string strAction, string strLabel) : this(strCategory, strAction, strLabel, 0)
	{
		Level = lpLevel;
	}
}

public class GAPurchaseItem
{
	public readonly string Sku;
	public readonly string Name;
	public readonly decimal Price;

	public GAPurchaseItem(string strSku, string strName, decimal dPrice)
	{
		Sku = strSku;
		Name = strName;
		Price = dPrice;
	}
}
