/*
 * Describes one raid-shop item with eight integer or string fields. ReadTable takes the fields as
 * strings from a BinaryReader in a fixed order, converts the numeric ones and passes each finished
 * row to a callback. It stops at iDataAmount or after iReadAmount rows and returns the index to
 * resume from; DebugLog prints a row to the Unity console.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class RaidShopData
{
	public	int		ID;				//	단위 정보
	public	int		Type;			//	분류
	public	int		iName;			//	한글 이름
	public	int		iContent;		//	한글 설명
	public	string	UI_Image;		//	인터페이스 이미지
	public	int		bonus;			//	보너스 수치
	public	int		GetCount;		//	획득 양
	public	int		Price;			//	가격
    
	#region Method

	public RaidShopData()
	{
		ID = 0;
		Type = 0;
		iName = 0;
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
								Action<RaidShopData> lpCallBack)
	{
		int iLoadCount = 0;

		while (iCurCount < iDataAmount)
		{
			RaidShopData spData = new RaidShopData();

			// The read order must match the table's column order, eight strings per row. Every
			// field but UI_Image goes through Convert.ToInt32, which throws FormatException on
			// non-integer text and OverflowException beyond the int range.
			spData.ID			= Convert.ToInt32(rReader.ReadString());	//	단위 정보
			spData.Type			= Convert.ToInt32(rReader.ReadString());	//	분류
			spData.iName		= Convert.ToInt32(rReader.ReadString());	//	한글 이름
			spData.iContent		= Convert.ToInt32(rReader.ReadString());	//	한글 설명
			spData.UI_Image		= rReader.ReadString();						//	인터페이스 이미지
			spData.bonus		= Convert.ToInt32(rReader.ReadString());	//	보너스
			spData.GetCount		= Convert.ToInt32(rReader.ReadString());	//	획득 양
			spData.Price		= Convert.ToInt32(rReader.ReadString());	//	가격
			
			lpCallBack(spData);

			// 다음거 처리
			++iCurCount;

			// 읽기 갯수 너머면 빠져 나간다.
			if (++iLoadCount >= iReadAmount)
			{
				// If iCurCount already equals iDataAmount, no row is read and the same index comes
				// back.
				break;
			}
		}

		return iCurCount;
	}

	public static void DebugLog(RaidShopData data_)
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("========================");
		builder.Append("\nID : " + data_.ID);
		builder.Append("\nType : " + data_.Type);
		builder.Append("\nName : " + data_.iName);
		builder.Append("\nContent : " + data_.iContent);
		builder.Append("\nUI_Image : " + data_.UI_Image);
		builder.Append("\nbonus : " + data_.bonus);
		builder.Append("\nGetCount : " + data_.GetCount);
		builder.Append("\nPrice : " + data_.Price);
		builder.Append("\n========================");
		
		Debug.Log(builder.ToString());
	}
		
	#endregion // Static Method
}
