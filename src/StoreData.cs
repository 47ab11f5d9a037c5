/*
 * Base class for store rows, holding an ID, a name value and a purchase limit with its value.
 * DebugString is virtual, so the static DebugLog also prints a subclass's fields, as ShopData's
 * override appends its own after these.
 */
using UnityEngine;
using System.Text;

public class StoreData
{
	public int			ID = 0;				// 단위 정보
	public int			iName = 0;			// 이름
	public STORELIMIT	eLimit = 0;			// 제한 종류
	public int			iLimitValue = 0;	// 구매제한 수치

	#region Method

	public StoreData()
	{
		ID = 0;				// 단위 정보
		iName = 0;			// 이름
		eLimit = STORELIMIT.NONE;			// 제한 종류
		iLimitValue = 0;	// 제한 금액
		
	}

	public virtual void DebugString(ref StringBuilder lpBuilder)
	{
		lpBuilder.Append("========================");
		lpBuilder.Append("\nID : " + ID);
		lpBuilder.Append("\nName : " + iName);
		lpBuilder.Append("\nLimit : " + eLimit);
		lpBuilder.Append("\nLimit Value : " + iLimitValue);
		lpBuilder.Append("\n========================");
	}

	public static void DebugLog(StoreData data_)
	{
		StringBuilder builder = new StringBuilder();

		data_.DebugString(ref builder);

		Debug.Log(builder.ToString());
	}

	#endregion // Method
}
