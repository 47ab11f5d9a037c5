using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using System.Text;
using SharpBag.Math;

/// <summary>
/// One row of the quest table. Fields are filled by ReadTable in the file's column order, so the
/// order of reads there, not the order here, defines the format.
/// </summary>
public class QwestData
{
	public int			ID = 0;				// 단위 정보
	public int			Level = 0;			// 레벨
	public int			iName = 0;			// 이름
	public string		UI_Image = string.Empty;
	public BigDecimal	FirstGold = default(BigDecimal);		// 초기 금액
	public BigDecimal	GoldUpgrade = default(BigDecimal);	// 금액 등급
	public float		Second = 0.0f;		// 초 시간
	public float		Minute = 0.0f;		// 분 시간
	public BigDecimal	SecondGold = default(BigDecimal);		// 시간 금액
	public BigDecimal	BuyCost = default(BigDecimal);		// 초기 구매 비용
	public BigDecimal	BuyCostIncrease	= default(BigDecimal);	// 구매 비용 증가량
	public BigDecimal	AutoBuyCost = default(BigDecimal);	// 자동 구매 비용
	public int			AutoGem = 0;		// 자동 구매 비용

	#region Method

	/// <summary>
	/// Sets every field to its zero or empty value, so a record that is never read still logs
	/// cleanly.
	/// </summary>
	public QwestData()
	{
		ID = 0;				// 단위 정보
		Level = 0;			// 레벨
		iName = 0;			// 이름
		UI_Image = string.Empty;
		FirstGold = default(BigDecimal);		// 초기 금액
		GoldUpgrade = default(BigDecimal);	// 금액 등급
		Second = 0.0f;		// 초 시간
		Minute = 0.0f;		// 분 시간
		SecondGold = default(BigDecimal);		// 시간 금액
		BuyCost = default(BigDecimal);		// 초기 구매 비용
		BuyCostIncrease	= default(BigDecimal);// 구매 비용 증가량
		AutoBuyCost = default(BigDecimal);	// 자동 구매 비용
		AutoGem = 0;		// 자동 구매 비용
	}

	///<summary>
	/// Copy Contructor
	///</summary>
	public QwestData(QwestData data_)
	{
		ID = data_.ID;					// 단위 정보
		Level = data_.Level;			// 레벨
		iName = data_.iName;			// 이름
		UI_Image = data_.UI_Image;
		FirstGold = data_.FirstGold;	// 초기 금액
		GoldUpgrade = data_.GoldUpgrade;// 금액 등급
		Second = data_.Second;			// 초 시간
		Minute = data_.Minute;			// 분 시간
		SecondGold = data_.SecondGold;	// 시간 금액
		BuyCost = data_.BuyCost;		// 초기 구매 비용
		BuyCostIncrease	= data_.BuyCostIncrease;	// 구매 비용 증가량
		AutoBuyCost = data_.AutoBuyCost;	// 자동 구매 비용
		AutoGem = data_.AutoGem;		// 자동 구매 비용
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
								Action<QwestData>	lpCallBack)
	{
		int iLoadCount = 0;

		while (iCurCount < iDataAmount)
		{
			QwestData spData = new QwestData();

			// Each column is stored as a length-prefixed string and parsed here. Text that does
			// not parse throws, and the rest of the batch is not read.
			spData.ID			= Convert.ToInt32(rReader.ReadString());	// 단위 정보
			spData.Level		= Convert.ToInt32(rReader.ReadString());	// 레벨
			spData.iName		= Convert.ToInt32(rReader.ReadString());	// 이름
			spData.UI_Image		= rReader.ReadString();// 퀘스트 아이콘
			// Gold and cost columns go through ParseExponent so they can exceed the range of int
			// and float.
			spData.FirstGold	= BigDecimal.ParseExponent(rReader.ReadString());	// 초기 금액
			spData.GoldUpgrade	= BigDecimal.ParseExponent(rReader.ReadString());	// 금액 등급
			spData.Second		= Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);					// 초 시간
			spData.Minute		= Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);					// 분 시간
			spData.SecondGold	= BigDecimal.ParseExponent(rReader.ReadString());	// 시간 금액
			spData.BuyCost		= BigDecimal.ParseExponent(rReader.ReadString());	// 초기 구매비용
			spData.BuyCostIncrease	= BigDecimal.ParseExponent(rReader.ReadString());	// 구매비용 증가량
			spData.AutoBuyCost	= BigDecimal.ParseExponent(rReader.ReadString());	// 자동 구매비용
			spData.AutoGem		= Convert.ToInt32(rReader.ReadString());	// 자동 구매비용

			// The callback gets a fresh instance per row, so it may keep the reference.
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

	/// <summary>
	/// Writes the fields to the Unity console. GoldUpgrade is not part of the output.
	/// </summary>
	public static void DebugLog(QwestData data_)
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("========================");
		builder.Append("\nID : " + data_.ID);
		builder.Append("\nLevel : " + data_.Level);
		builder.Append("\nName : " + data_.iName);
		builder.Append("\nUI_Image : " + data_.UI_Image);
		builder.Append("\nFirstGold : " + data_.FirstGold);
		builder.Append("\nSecond : " + data_.Second);
		builder.Append("\nMinute : " + data_.Minute);
		builder.Append("\nSecondGold : " + data_.SecondGold);
		builder.Append("\nBuyCost : " + data_.BuyCost);
		builder.Append("\nBuyCostIncrease : " + data_.BuyCostIncrease);
		builder.Append("\nAutoBuyCost : " + data_.AutoBuyCost);
		builder.Append("\nAutoGem : " + data_.AutoGem);
		builder.Append("\n========================");
		
		Debug.Log(builder.ToString());
	}
	#endregion // Static Method
}
