/*
 * Holds one row with an ID, a Number count and three BigDecimal values for attack, HP and reward.
 * ReadTable reads five strings per row from a BinaryReader, parses the last three with
 * BigDecimal.ParseExponent, hands each row to a callback and returns the index to resume from.
 * DebugLog prints a row.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using SharpBag.Math;

public class SpecialTVData
{
	public int			ID;					// 단위 정보
	public int			Number;				// 몇개 나오는지 체크
	public BigDecimal	Attack = default(BigDecimal);				// 공격력 비율
	public BigDecimal	HP = default(BigDecimal);					// 체력 비율
	public BigDecimal	Indemnity = default(BigDecimal);			// 보상 수치
	
	public SpecialTVData()
	{
		ID			= 0;
		Number		= 0;
		Attack		= default(BigDecimal);
		HP			= default(BigDecimal);
		Indemnity	= default(BigDecimal);
	}

	///<summary>
	/// Copy Contructor
	///</summary>
	public SpecialTVData(SpecialTVData data_)
	{
		ID			= data_.ID;
		Number		= data_.Number;
		Attack		= data_.Attack;
		HP			= data_.HP;
		Indemnity	= data_.Indemnity;
	}

	#region Static Method

	///<summary>
	/// Static Method
	///</summary>
	public static int ReadTable(int			iCurCount,
								int			iDataAmount,
								int			iReadAmount,
						 ref	BinaryReader rReader,
								Action<SpecialTVData> lpCallBack)
	{
		int iLoadCount = 0;

		while (iCurCount < iDataAmount)
		{
			SpecialTVData spData = new SpecialTVData();

			spData.ID			= Convert.ToInt32(rReader.ReadString());	// 단위 정보
			// Number stays an int, so anything other than integer text throws here before the
			// BigDecimal columns are reached.
			spData.Number		= Convert.ToInt32(rReader.ReadString());	// 카운터
			spData.Attack		= BigDecimal.ParseExponent(rReader.ReadString());	// 공격력
			spData.HP			= BigDecimal.ParseExponent(rReader.ReadString());	// 체력
			spData.Indemnity	= BigDecimal.ParseExponent(rReader.ReadString());	// 보상 수치
			
			// Each row goes to the callback as soon as it is parsed, so rows already delivered
			// stay delivered if a later row throws.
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

	public static void DebugLog(SpecialTVData data_)
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("\n========================");
		builder.Append("\nID : " + data_.ID);
		builder.Append("\nNumber : " + data_.Number);
		builder.Append("\nAttack : " + data_.Attack);
		builder.Append("\nHP : " + data_.HP);
		builder.Append("\nIndemnity : " + data_.Indemnity);
		builder.Append("\n========================");
		
		Debug.Log(builder.ToString());
	}
		
	#endregion // Static Method
}
