using System;
using UnityEngine;

/// <summary>
/// Extension methods used across the game.
/// </summary>
public static class Extensions
{
	/// <summary>
	/// True when the vector is longer than fLength.
	/// </summary>
	public static bool GT(this Vector3 vValue, float fLength)
	{
		return vValue.sqrMagnitude > fLength * fLength;
	}

	/// <summary>
	/// True when the vector is not longer than fLength (within range).
	/// </summary>
	public static bool LE(this Vector3 vValue, float fLength)
	{
		return vValue.sqrMagnitude <= fLength * fLength;
	}

	/// <summary>
	/// The first object named strName below lpObj, searched depth first; null when there is none.
	/// </summary>
	public static GameObject FindChildByName(this GameObject lpObj, string strName)
	{
		Transform lpFound = FindChildByName(lpObj.transform, strName);
		return lpFound != null ? lpFound.gameObject : null;
	}

	private static Transform FindChildByName(Transform lpParent, string strName)
	{
		for (int i = 0; i < lpParent.childCount; ++i)
		{
			Transform lpChild = lpParent.GetChild(i);
			if (lpChild.name == strName)
				return lpChild;

			Transform lpFound = FindChildByName(lpChild, strName);
			if (lpFound != null)
				return lpFound;
		}
		return null;
	}

	/// <summary>
	/// True when rFrom lies in another week than rNow; weeks start on Monday (the weekly missions'
	/// reset).
	/// </summary>
	public static bool CheckChangeWeekFrom(this DateTime rNow, DateTime rFrom)
	{
		return WeekStart(rNow) != WeekStart(rFrom);
	}

	private static DateTime WeekStart(DateTime rDate)
	{
		return rDate.Date.AddDays(-(((int)rDate.DayOfWeek + 6) % 7));
	}

	/// <summary>
	/// Index of the character in achSet, or -1.
	/// </summary>
	public static int FindMatch(this char chValue, char[] achSet)
	{
		return Array.IndexOf(achSet, chValue);
	}

	/// <summary>
	/// True when every flag of eFlag is set in eValue.
	/// </summary>
	public static bool Contain(this STORELIMIT eValue, STORELIMIT eFlag)
	{
		return (eValue & eFlag) == eFlag;
	}
}
