/*
 * Holds one special-mission row of seven integers: an ID, a type, a count, name and explanation
 * values, and a reward type with its amount. The copy constructor copies every field. ReadTable
 * converts seven strings per row from a BinaryReader, passes each row to a callback, and stops at
 * iDataAmount or after iReadAmount rows, returning the next index. DebugLog prints a row to the
 * Unity console.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class SpecialMissionData
{
	public int		ID;					// 단위 정보
	public int		Type;				// 카운터타입
	public int		Count;				// 카운터 수
	public int		iName;				// 스테이지 이름
	public int		iExplain;			// 설명
	public int		IndemnityType;		// 보상 인덱스
	public int		Indemnity;			// 보상 수치
	
	public SpecialMissionData()
	{
		ID				= 0;
		Type			= 0;
		Count			= 0;
		iName			= 0;
		iExplain		= 0;
		IndemnityType	= 0;
		Indemnity		= 0;
	}

	///<summary>
	/// Copy Contructor
	///</summary>
	public SpecialMissionData(SpecialMissionData data_)
	{
		ID				= data_.ID;
		Type			= data_.Type;
		Count			= data_.Count;
		iName			= data_.iName;
		iExplain		= data_.iExplain;
		IndemnityType	= data_.IndemnityType;
		Indemnity		= data_.Indemnity;
	}

	#region Static Method

	///<summary>
	/// Static Method
	///</summary>
	public static int ReadTable(int			iCurCount,
								int			iDataAmount,
								int			iReadAmount,
						 ref	BinaryReader rReader,
								Action<SpecialMissionData> lpCallBack)
	{
		int iLoadCount = 0;

		while (iCurCount < iDataAmount)
		{
			SpecialMissionData spData = new SpecialMissionData();

			// Seven strings are read per row in this order. Reading fewer, or in another order,
			// would shift every later field and row out of line.
			spData.ID			= Convert.ToInt32(rReader.ReadString());	// 단위 정보
			spData.Type			= Convert.ToInt32(rReader.ReadString());	// 카운터타입
			spData.Count		= Convert.ToInt32(rReader.ReadString());	// 카운터
			spData.iName		= Convert.ToInt32(rReader.ReadString());	// 이름
			spData.iExplain		= Convert.ToInt32(rReader.ReadString());	// 설명
			spData.IndemnityType	= Convert.ToInt32(rReader.ReadString());	// 보상 인덱스
			spData.Indemnity		= Convert.ToInt32(rReader.ReadString());	// 보상 수치
			
			lpCallBack(spData);

			// 다음거 처리
			++iCurCount;

			// 읽기 갯수 너머면 빠져 나간다.
			if (++iLoadCount >= iReadAmount)
			{
				// iLoadCount counts only this call's rows, while iCurCount tracks the position
				// across calls. For example, starting at 40 with iReadAmount 20 and enough data
				// returns 60.
				break;
			}
		}

		return iCurCount;
	}

	public static void DebugLog(SpecialMissionData data_)
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("========================");
		builder.Append("\nID : " + data_.ID);
		builder.Append("\nType : " + data_.Type);
		builder.Append("\nCount : " + data_.Count);
		builder.Append("\nName : " + data_.iName);
		builder.Append("\nExplain : " + data_.iExplain);
		builder.Append("\nIndemnityType : " + data_.IndemnityType);
		builder.Append("\nIndemnity : " + data_.Indemnity);
		builder.Append("\n========================");
		
		Debug.Log(builder.ToString());
	}
		
	#endregion // Static Method
}
