/*
 * Holds one reincarnation row: an ID, a stage number and a BigDecimal Key. ReadTable reads three
 * strings per row from a BinaryReader, parses Key with BigDecimal.ParseExponent, and hands each
 * row to a callback. It returns the next row index for batched loading.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System;
using SharpBag.Math;

public class ReincarnationData
{
	public int			ID = 0;				// 단위 정보
	public int			Stage = 0;			// 스테이지
	public BigDecimal	Key = default(BigDecimal);			// 구매비용

	#region Method

	public ReincarnationData()
	{
		ID = 0;
		Stage = 0;
		Key = default(BigDecimal);
	}

	///<summary>
	/// Copy Contructor
	///</summary>
	public ReincarnationData(ReincarnationData data_)
	{
		ID = data_.ID;
		Stage = data_.Stage;
		Key = data_.Key;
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
								Action<ReincarnationData> lpCallBack)
	{
		int iLoadCount = 0;

		// For example, iCurCount 0, iDataAmount 3 and iReadAmount 2 read rows 0 and 1 and return
		// 2; a second call reads row 2 and returns 3.
		while (iCurCount < iDataAmount)
		{
			ReincarnationData spData = new ReincarnationData();

			spData.ID			= Convert.ToInt32(rReader.ReadString());	// 단위 정보
			spData.Stage		= Convert.ToInt32(rReader.ReadString());	// 스테이지
			spData.Key			= BigDecimal.ParseExponent(rReader.ReadString());	// 구매비용
			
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

	public static void DebugLog(ReincarnationData data_)
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("========================");
		builder.Append("\nID : " + data_.ID);
		builder.Append("\nStage : " + data_.Stage);
		builder.Append("\nKey : " + data_.Key);
		builder.Append("\n========================");
		
		Debug.Log(builder.ToString());
	}
	#endregion // Static Method
}
