/*
 * Holds one tower stage: a level, a comment, five reward amounts, a unit factor and a base HP,
 * with the numbers kept as strings. ReadTable reads eleven strings per row: a skipped leading
 * column, the level, the comment, the rewards in REWARD order, an EXP multiplier, then UnitFactor
 * and BaseHP. The multiplier is applied to the EXP reward during loading and is not kept, so rows
 * given to the callback already hold the scaled EXP.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using SharpBag.Math;

public class TowerStageData
{
	#region HELPER_CLASSES

	public enum REWARD
	{
		HEART,				// 보상타입:심장
		GIFTICON,			// 보상타입:기프티콘
		HONOR,				// 보상타입:명예
		SLATE,				// 보상타입:범용재화
		EXP,				// 보상타입:경험치
		NUM
	}

	#endregion HELPER_CLASSES

	public int				iLevel;				// 스테이지 레벨
	public string			Comment = string.Empty;				// 코멘트
	/// <summary>
	/// Holds one string per REWARD value below NUM, indexed by the enum; the constructor sets each
	/// to "0".
	/// </summary>
	public string[]			aiReward = new string[(int)REWARD.NUM];			//	보상
	public string			UnitFactor = "1.0";			// 지정 수치로부터의 보정 수치 
	public string			BaseHP = "0";				// 스테이지 초기 HP
	
	public TowerStageData()
	{
		iLevel			= 0;
		Comment			= string.Empty;

		for (int i = 0; i < (int)REWARD.NUM; ++i)
		{
			aiReward[i]	= "0";
		}
		UnitFactor			= "1.0";
		BaseHP				= "0";
	}

	///<summary>
	/// Copy Contructor
	///</summary>
	public TowerStageData(TowerStageData lpData)
	{
		iLevel				= lpData.iLevel;
		Comment				= lpData.Comment;

		for (int i = 0; i < (int)REWARD.NUM; ++i)
		{
			aiReward[i]	= lpData.aiReward[i];
		}

		UnitFactor			= lpData.UnitFactor;
		BaseHP				= lpData.BaseHP;
	}


	#region Static Method

	///<summary>
	/// Static Method
	///</summary>
	public static int ReadTable(int			iCurCount,
								int			iDataAmount,
								int			iReadAmount,
						 ref	BinaryReader rReader,
								Action<TowerStageData> lpCallBack)
	{
		string tempName = string.Empty;
		int iLoadCount = 0;

		while (iCurCount < iDataAmount)
		{
			TowerStageData spData = new TowerStageData();

			tempName			= rReader.ReadString();
			spData.iLevel		= Convert.ToInt32(rReader.ReadString());	// 단위 정보
			spData.Comment		= rReader.ReadString();						// 코멘트
			for (int i = 0; i < (int)REWARD.NUM; ++i)
			{
				spData.aiReward[i]	= rReader.ReadString();					// 보상
			}

			// 경험치 보상에 배율 적용
			BigDecimal bigExp		= BigDecimal.ParseExponent(spData.aiReward[(int)REWARD.EXP]) * BigDecimal.ParseExponent(rReader.ReadString());
			// Both strings go through BigDecimal.ParseExponent before the multiply. An EXP of
			// "100" with a multiplier of "3" gives 300, whose ToString text replaces the EXP
			// entry; the other rewards stay as read.
			spData.aiReward[(int)REWARD.EXP]	= bigExp.ToString();

			spData.UnitFactor		= rReader.ReadString();						//	비용 증가값
			spData.BaseHP			= rReader.ReadString();						//	스테이지 초기 체력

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

	public static void DebugLog(TowerStageData data_)
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("========================");
		builder.Append("\niLevel : " + data_.iLevel);
		builder.Append("\nComment : " + data_.Comment);

		// Rewards are printed by slot number, with 0 being HEART and 4 being EXP.
		for (int i = 0; i < data_.aiReward.Length; ++i)
		{
			builder.AppendFormat("\nReward {0} : {1}", i, data_.aiReward[i]);
		}
		builder.Append("\nUnitFactor : " + data_.UnitFactor);
		builder.Append("\nBaseHP : " + data_.BaseHP);
		builder.Append("\n========================");
		
		Debug.Log(builder.ToString());
	}
		
	#endregion // Static Method
}
