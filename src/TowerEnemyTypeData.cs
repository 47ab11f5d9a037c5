using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using System.Text;

/// <summary>
/// Per-type multipliers for tower enemies. The rate fields default to 1 and the boss-only fields
/// default to 0.
/// </summary>
public class TowerEnemyTypeData
{
	public int		Type;						//	Type

	// NONE asks TowerMode.SpawnEnemy for a random non-tower type; TOWER is the tower itself.
	public enum TYPE { NONE = 0, TOWER = 1 }

	/// <summary>
	/// A rate of 1.0 leaves the base stat unchanged, which is why the constructor starts from 1
	/// rather than 0.
	/// </summary>
	public float	AttackRate = 1.0f;			//	공격력
	public float	MaxHPRate = 1.0f;			//	최대 생명력
	public float	AtkSpeedRate = 1.0f;		//	공격 속도
	public float	MovSpeedRate = 1.0f;		//	이동 속도
	public float	UnitGenInterval = 0.0f;		//	생성주기 (Boss)
	public float	HPRegenRate = 0.0f;			//	초당 체력 회복 비율 (Boss)
	public float	HPRegenInterval = 0.0f;		//	초당 체력 회복 주기 (Boss)

	#region Method

	public TowerEnemyTypeData()
	{
		Type = 0;
		AttackRate = 1.0f;
		MaxHPRate = 1.0f;
		AtkSpeedRate = 1.0f;
		MovSpeedRate = 1.0f;
		UnitGenInterval = 0.0f;
		HPRegenRate = 0.0f;
		HPRegenInterval = 0.0f;
	}

	///<summary>
	/// Copy Contructor
	///</summary>
	public TowerEnemyTypeData(TowerEnemyTypeData data_)
	{
		Type = data_.Type;
		AttackRate = data_.AttackRate;
		MaxHPRate = data_.MaxHPRate;
		AtkSpeedRate = data_.AtkSpeedRate;
		MovSpeedRate = data_.MovSpeedRate;
		UnitGenInterval = data_.UnitGenInterval;
		HPRegenRate = data_.HPRegenRate;
		HPRegenInterval = data_.HPRegenInterval;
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
								Action<TowerEnemyTypeData> lpCallBack)
	{
		int iLoadCount = 0;

		while (iCurCount < iDataAmount)
		{
			TowerEnemyTypeData spData = new TowerEnemyTypeData();

			spData.Type				= Convert.ToInt32(rReader.ReadString());	//	Type
			spData.AttackRate		= Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);	//	공격력
			spData.MaxHPRate		= Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);	//	최대 생명력
			spData.AtkSpeedRate		= Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);	//	공격 속도
			spData.MovSpeedRate		= Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);	//	이동 속도
			spData.UnitGenInterval	= Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);	//	생성주기
			spData.HPRegenRate		= Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);	//	초당 체력 회복 비율
			spData.HPRegenInterval	= Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);	//	초당 체력 회복 주기
			
			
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

	public static void DebugLog(TowerEnemyTypeData data_)
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("========================");
		builder.Append("\nType : " + data_.Type);
		builder.Append("\nAttackRate : " + data_.AttackRate);
		builder.Append("\nMaxHPRate : " + data_.MaxHPRate);
		builder.Append("\nAtkSpeedRate : " + data_.AtkSpeedRate);
		builder.Append("\nMovSpeedRate : " + data_.MovSpeedRate);
		builder.Append("\nUnitGenInterval : " + data_.UnitGenInterval);
		builder.Append("\nHPRegenRate : " + data_.HPRegenRate);
		builder.Append("\nHPRegenInterval : " + data_.HPRegenInterval);
		builder.Append("\n========================");
		
		Debug.Log(builder.ToString());
	}
		
	#endregion // Static Method
}
