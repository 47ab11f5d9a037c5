using System;

/// <summary>
/// Purchase limit of a store product, as flags: tables store it as a number (ShopData, PackageData)
/// and the server as a LIMIT string (StoreLimit). Test a kind with Contain.
/// </summary>
[Flags]
public enum STORELIMIT
{
	NONE		= 0,
	PERUSER		= 1,	// N purchases for good
	PERMONTH	= 2,	// N purchases per calendar month
};

/// <summary>
/// Reads a product's LIMIT string: letters for the kind ('U' per user, 'M' per month) followed by
/// the number of purchases, e.g. "U1" or "M3". A plain number, or "0", is no limit.
/// </summary>
public static class StoreLimit
{
	public static STORELIMIT Code(string strLimit)
	{
		STORELIMIT eCode = STORELIMIT.NONE;
		if (string.IsNullOrEmpty(strLimit))
			return eCode;

		for (int i = 0; i < strLimit.Length && !char.IsDigit(strLimit[i]); ++i)
		{
			switch (char.ToUpperInvariant(strLimit[i]))
			{
			case 'U': eCode |= STORELIMIT.PERUSER; break;
			case 'M': eCode |= STORELIMIT.PERMONTH; break;
			}
		}
		return eCode;
	}

	/// <summary>
	/// The number after the kind letters; 0 when there is none.
	/// </summary>
	public static int LimitValue(string strLimit)
	{
		if (string.IsNullOrEmpty(strLimit))
			return 0;

		int iStart = 0;
		while (iStart < strLimit.Length && !char.IsDigit(strLimit[iStart]))
			++iStart;

		int iValue;
		return int.TryParse(strLimit.Substring(iStart), out iValue) ? iValue : 0;
	}
}
