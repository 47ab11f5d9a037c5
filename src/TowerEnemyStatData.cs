/*
 * Holds an enemy stat row with an ID plus attack and max-HP values kept as raw strings, which the
 * constructor sets to "0". ReadTable reads four strings per row from a BinaryReader, hands each
 * row to a callback and returns the next row index.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class TowerEnemyStatData
{
	public int		ID;						//	단위 정보

	public string	Attack;					//	공격력
	public string	MaxHP;					//	최대 생명력
    
	#region Method

	public TowerEnemyStatData()
	{
		ID = 0;
		Attack = "0";
		MaxHP = "0";
	}

	///<summary>
	/// Copy Contructor
	///</summary>
	public TowerEnemyStatData(TowerEnemyStatData data_)
	{
		ID = data_.ID;
		Attack = data_.Attack;
		MaxHP = data_.MaxHP;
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
								Action<TowerEnemyStatData> lpCallBack)
	{
		string tempName = string.Empty;
		int iLoadCount = 0;

		while (iCurCount < iDataAmount)
		{
			TowerEnemyStatData spData = new TowerEnemyStatData();

			// The first string of each row is read and not used, so the reader moves past it.
			// Without this read, ID would get that column and every later field would shift.
			tempName			= rReader.ReadString();
			spData.ID			= Convert.ToInt32(rReader.ReadString());	// 단위 정보
			spData.Attack		= rReader.ReadString();						//	공격력
			spData.MaxHP		= rReader.ReadString();						//	최대 생명력
			
			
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

	public static void DebugLog(TowerEnemyStatData data_)
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("========================");
		builder.Append("\nID : " + data_.ID);
		builder.Append("\nAttack : " + data_.Attack);
		builder.Append("\nHP : " + data_.MaxHP);
		builder.Append("\n========================");
		
		Debug.Log(builder.ToString());
	}
		
	#endregion // Static Method
}
