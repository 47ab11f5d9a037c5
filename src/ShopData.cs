/*
 * Extends StoreData with display and price fields for a shop item. ReadTable fills both the
 * inherited ID, name and purchase-limit fields and this class's own fields from nine strings per
 * row, then passes each row to a callback and returns the index to resume from. DebugString adds
 * this class's fields after the base text, and DebugLog prints the combined text through the
 * virtual call.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class ShopData : StoreData
{
	public int		iContent;	// 한글 설명
	public string	UI_Image;	// 인터페이스 이미지
	public int		bonus;		// 보너스 수치
	public int		GetCount;	// 획득 양
	public int		Price;		// 가격
    
	#region Method

	public ShopData()
	{
		iContent = 0;
		UI_Image = string.Empty;
		bonus = 0;
		GetCount = 0;
		Price = 0;
	}

	#endregion // Method

	#region Static Method

	///<summary>
	/// Static Method
	///</summary>
	public static int ReadTable(int			iCurCount,
								int			iDataAmount,
								int			iReadAmount,
						 ref	BinaryReader rReader,
								Action<ShopData> lpCallBack)
	{
		int iLoadCount = 0;

		while (iCurCount < iDataAmount)
		{
			ShopData spData = new ShopData();

			// ID and iName live in StoreData. The stream gives them first, then this class's five
			// fields, then the two limit fields.
			spData.ID			= Convert.ToInt32(rReader.ReadString());	//	단위 정보
			spData.iName		= Convert.ToInt32(rReader.ReadString());	//	한글 이름
			spData.iContent		= Convert.ToInt32(rReader.ReadString());	//	한글 설명
			spData.UI_Image		= rReader.ReadString();						//	인터페이스 이미지
			spData.bonus		= Convert.ToInt32(rReader.ReadString());	//	보너스
			spData.GetCount		= Convert.ToInt32(rReader.ReadString());	//	획득 양
			spData.Price		= Convert.ToInt32(rReader.ReadString());	//	가격
			// The cast accepts any integer, even one with no named STORELIMIT member, so an
			// unexpected table value is stored rather than rejected.
			spData.eLimit		= (STORELIMIT)Convert.ToInt32(rReader.ReadString());	//	구매제한
			spData.iLimitValue	= Convert.ToInt32(rReader.ReadString());	//	구매제한 횟수
			
			lpCallBack(spData);

			// 다음거 처리
			++iCurCount;

			// 읽기 갯수 너머면 빠져 나간다.
			if (++iLoadCount >= iReadAmount)
			{
				break;
			}
		}

		return iCurCount;
	}

	public override void DebugString(ref StringBuilder lpBuilder)
	{
		// The base text comes first, so the log shows the shared fields above this class's fields.
		base.DebugString(ref lpBuilder);

		lpBuilder.Append("\nContent : " + iContent);
		lpBuilder.Append("\nUI_Image : " + UI_Image);
		lpBuilder.Append("\nbonus : " + bonus);
		lpBuilder.Append("\nGetCount : " + GetCount);
		lpBuilder.Append("\nPrice : " + Price);
		lpBuilder.Append("\n========================");
	}

	public static void DebugLog(PackageData data_)
	{
		StringBuilder builder = new StringBuilder();

		data_.DebugString(ref builder);

		Debug.Log(builder.ToString());
	}
		
	#endregion // Static Method
}
