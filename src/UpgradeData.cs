/*
 * Holds one upgrade table row of ten integers: type, class, level, three stats, a stone count, and
 * a purchase type and price. ReadTable reads rows in batches from a BinaryReader that holds every
 * field as a string. It passes each new instance to a callback and returns the row index to
 * continue from. DebugLog prints one row.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class UpgradeData
{	
	public int ID;
	public int Type;
	public int Class;
	public int Level;
	public int A_Stat;
	public int D_Stat;
	public int H_Stat;
	public int UpgradeStoneCount;
	public int BuyType;
	public int BuyPrice;

	public UpgradeData()
	{
		this.ID = 0;
		this.Type = 0;
		this.Class  = 0;
		this.Level = 0;
		this.A_Stat = 0;
		this.D_Stat = 0;
		this.H_Stat = 0;
		this.UpgradeStoneCount = 0;
		this.BuyType = 0;
		this.BuyPrice = 0;
	}

	/// <summary>
	/// All fields are ints, so the copy is fully independent of the source.
	/// </summary>
	public UpgradeData(UpgradeData data_)
	{
		this.ID = data_.ID;
		this.Type = data_.Type;
		this.Class  = data_.Class; 
		this.Level = data_.Level;
		this.A_Stat = data_.A_Stat;
		this.D_Stat = data_.D_Stat;
		this.H_Stat = data_.H_Stat;
		this.UpgradeStoneCount = data_.UpgradeStoneCount;
		this.BuyType = data_.BuyType;
		this.BuyPrice = data_.BuyPrice;
	}

	/// <summary>
	/// For example, with iCurCount 0, iDataAmount 3 and iReadAmount 5 it reads three rows and
	/// returns 3, leaving the reader at the start of the next unread row.
	/// </summary>
	public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, System.Action<UpgradeData>lpCallBack)
	{
		int _iReadCount = 0;
		while(iCurCount < iDataAmount)
		{	
			UpgradeData m_tmpData = new UpgradeData();
			{
				// Fields must appear in exactly this order. Convert.ToInt32 throws FormatException
				// on non-integer text and OverflowException on values outside the int range.
				m_tmpData.ID = Convert.ToInt32(rReader.ReadString());
				m_tmpData.Type = Convert.ToInt32(rReader.ReadString());
				m_tmpData.Class = Convert.ToInt32(rReader.ReadString()); 
				m_tmpData.Level = Convert.ToInt32(rReader.ReadString());
				m_tmpData.A_Stat = Convert.ToInt32(rReader.ReadString());
				m_tmpData.D_Stat = Convert.ToInt32(rReader.ReadString());
				m_tmpData.H_Stat = Convert.ToInt32(rReader.ReadString());
				m_tmpData.UpgradeStoneCount = Convert.ToInt32(rReader.ReadString());
				m_tmpData.BuyType = Convert.ToInt32(rReader.ReadString());
				m_tmpData.BuyPrice = Convert.ToInt32(rReader.ReadString());

				lpCallBack (m_tmpData);
			}
			iCurCount ++;
			
			++_iReadCount;
			if(_iReadCount >= iReadAmount)
				break;
		}
		return iCurCount;
	}

	/// <summary>
	/// Logs every field on its own line between separator lines as a single Unity console entry.
	/// </summary>
	public static void DebugLog(UpgradeData data_)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("\n========================");
		sb.Append("\nID : " + data_.ID);
		sb.Append("\nType : " + data_.Type);
		sb.Append("\nClass : " + data_.Class);
		sb.Append("\nLevel : " + data_.Level);
		sb.Append("\nA_Stat : " + data_.A_Stat);
		sb.Append("\nD_Stat : " + data_.D_Stat);
		sb.Append("\nH_Stat : " + data_.H_Stat);
		sb.Append("\nUpgradeStoneCount : " + data_.UpgradeStoneCount);
		sb.Append("\nBuyType : " + data_.BuyType);
		sb.Append("\nBuyPrice : " + data_.BuyPrice);
		sb.Append("\n========================");
		Debug.Log (sb.ToString ());
	}
}
