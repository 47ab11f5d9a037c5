/*
 * Describes an enemy unit by ID, type, prefab and display name. ReadTable reads five strings per
 * row from a BinaryReader, skipping the first, and hands each row to a callback. It stops at
 * iDataAmount or after iReadAmount rows and returns the index to resume from.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class TowerEnemyUnitData
{
	public int		ID;						//	단위 정보
	public int		Type;					//	Type
	public string	Prefab = string.Empty;	//	프리팹
	public string	Name = string.Empty;	//	이름
    
	#region Method

	public TowerEnemyUnitData()
	{
		ID = 0;
		Type = 0;
		Prefab = string.Empty;
		Name = string.Empty;
	}

	///<summary>
	/// Copy Contructor
	///</summary>
	public TowerEnemyUnitData(TowerEnemyUnitData data_)
	{
		ID = data_.ID;
		Type = data_.Type;
		Prefab = data_.Prefab;
		Name = data_.Name;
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
								Action<TowerEnemyUnitData> lpCallBack)
	{
		string tempName = string.Empty;
		int iLoadCount = 0;

		while (iCurCount < iDataAmount)
		{
			TowerEnemyUnitData spData = new TowerEnemyUnitData();

			// This leading column is read only to move the reader past it.
			tempName			= rReader.ReadString();
			spData.ID			= Convert.ToInt32(rReader.ReadString());	// 단위 정보
			// The stream gives Prefab before Type, the reverse of the field declarations. The read
			// order, not the declaration order, must follow the table.
			spData.Prefab		= rReader.ReadString();						// 프리탭
			spData.Type			= Convert.ToInt32(rReader.ReadString());	// 공격형태
			spData.Name			= rReader.ReadString();						// 이름
			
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

	public static void DebugLog(TowerEnemyUnitData data_)
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("========================");
		builder.Append("\nID : " + data_.ID);
		builder.Append("\nType : " + data_.Type);
		builder.Append("\nPrefab : " + data_.Prefab);
		builder.Append("\nName : " + data_.Name);
		builder.Append("\n========================");
		
		Debug.Log(builder.ToString());
	}
		
	#endregion // Static Method
}
