/*
 * Holds one raid row: numeric IDs, a BigDecimal gauge, six min/max reward ranges, a time limit,
 * one more min/max range and three counts. ReadTable builds rows from string fields in a
 * BinaryReader and hands each to a callback, returning the index to resume from so a caller can
 * load in batches. The constructors create the nested ITEM and CLASS objects, and ReadTable fills
 * them in place. The properties map REWARD slots to named accessors, and DebugLog dumps a row to
 * the Unity console.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using System.Text;
using SharpBag.Math;

public class RaidData
{
	#region HELPER_CLASSES

	public class ITEM
	{
		public	int		MIN_COUNT;
		public	int		MAX_COUNT;
	}

	public class CLASS
	{
		public	int		MIN;
		public	int		MAX;
	}

	#endregion // HELPER_CLASSES

	#region ENUM

	/// <summary>
	/// Slot indices into aReward: GIFTICON through HONOR are 0 to 5, and NUM is 6, the array
	/// length. R, G, B and HEART take the values of ATKSTONE (2), HPSTONE (4), DEFSTONE (3) and
	/// JEWEL (1), so they index the same slots.
	/// </summary>
	public enum REWARD
	{
		GIFTICON,
		JEWEL,
		ATKSTONE,
		DEFSTONE,
		HPSTONE,
		HONOR,
		NUM,
		R = ATKSTONE,
		G = HPSTONE,
		B = DEFSTONE,
		HEART = JEWEL
	}

	#endregion // ENUM

	#region VARIABLES

	public	int		ID;						//	단위 정보
	public	int		Level;					//	레벨
	public	int		iRadiName;				//	레이드 이름
	public	int		iName;					//	몬스터 이름
	public	string	Name = string.Empty;	//	몬스터 이름
	public	BigDecimal	Gauge = default(BigDecimal);	//	몬스터 게이지
	/// <summary>
	/// The array has six slots, one per REWARD value below NUM. The elements start null and the
	/// constructors fill them, so ReadTable can write straight into them.
	/// </summary>
	public	ITEM[]	aReward = new ITEM[6];	//	레이드 보상	
	public	float	PlayTime;				//	제한시간
	public	CLASS	uClass = new CLASS();
	public	int		JewelCount;				//	보석
	public	int		KeyCount;				//	열쇠
	public	int		iMode;					//	보상 드랍 중 하나만 지급하기

	#endregion // VARIABLES

	#region METHOD

	public RaidData()
	{
		ID = 0;
		Level = 0;
		iRadiName = 0;
		iName = 0;
		Gauge = default(BigDecimal);

		// Every slot needs an ITEM before ReadTable assigns MIN_COUNT and MAX_COUNT, or those
		// writes would hit null.
		for (int i = 0; i < aReward.Length; ++i)
		{
			aReward[i] = new ITEM();
		}

		PlayTime = 0.0f;
		uClass = new CLASS();

		JewelCount = 0;
		KeyCount = 0;

		iMode = 0;
	}

	///<summary>
	/// Copy Contructor
	///</summary>
	public RaidData(RaidData data_)
	{
		ID = data_.ID;
		Level = data_.Level;
		iRadiName = data_.iRadiName;
		iName = data_.iName;
		Gauge = data_.Gauge;

		// New ITEM objects are created and the counts copied in, so this row's reward ranges can
		// change without touching the source. The length check copies only the slots the source
		// has.
		for (int i = 0; i < aReward.Length; ++i)
		{
			aReward[i] = new ITEM();

			if (i < data_.aReward.Length)
			{
				aReward[i].MIN_COUNT = data_.aReward[i].MIN_COUNT;
				aReward[i].MAX_COUNT = data_.aReward[i].MAX_COUNT;
			}
		}

		PlayTime = data_.PlayTime;
		uClass = data_.uClass;

		JewelCount = data_.JewelCount;
		KeyCount = data_.KeyCount;

		iMode = data_.iMode;
	}
	#endregion // METHOD

	#region PROPERTIES

	public ITEM		Gifticon
	{
		get
		{
			return	aReward[(int)REWARD.GIFTICON];
		}
	}

	public ITEM		Jewel
	{
		get
		{
			return	aReward[(int)REWARD.JEWEL];
		}
	}

	public ITEM		A_UpgradeStone
	{
		get
		{
			// REWARD.R has the value of ATKSTONE, so this is slot 2.
			return aReward[(int)REWARD.R];
		}
	}

	public ITEM		D_UpgradeStone
	{
		get
		{
			// REWARD.B has the value of DEFSTONE, so this is slot 3.
			return aReward[(int)REWARD.B];
		}
	}

	public ITEM		H_UpgradeStone
	{
		get
		{
			// REWARD.G has the value of HPSTONE, so this is slot 4.
			return aReward[(int)REWARD.G];
		}
	}

	public ITEM		Honor
	{
		get
		{
			return aReward[(int)REWARD.HONOR];
		}
	}
	#endregion // PROPERTIES

	#region Static Method

	///<summary>
	/// Static Method
	///</summary>
	public static int ReadTable(int			iCurCount,
								int			iDataAmount,
								int			iReadAmount,
						 ref	BinaryReader rReader,
								Action<RaidData> lpCallBack)
	{
		// Reads rows from iCurCount up to iDataAmount, at most iReadAmount per call, and returns
		// the next index. For example, iCurCount 10, iDataAmount 25 and iReadAmount 10 read rows
		// 10 to 19 and return 20; the next call reads 20 to 24 and returns 25.
		int iLoadCount = 0;

		while (iCurCount < iDataAmount)
		{
			RaidData spData = new RaidData();

			spData.ID			= Convert.ToInt32(rReader.ReadString());	//	단위 정보
			spData.Level		= Convert.ToInt32(rReader.ReadString());	//	레벨
			spData.iRadiName	= Convert.ToInt32(rReader.ReadString());	//	레이드 이름
			spData.iName		= Convert.ToInt32(rReader.ReadString());	//	몬스터 이름
			spData.Gauge		= BigDecimal.ParseExponent(rReader.ReadString());	//	몬스터 게이지

			string[] data;

			// The literal 6 matches aReward's length, and the six reward fields are read in slot
			// order, GIFTICON first.
			for (int i = 0; i < 6; ++i)
			{
				// Each reward field is one string such as "3,7", which gives MIN_COUNT 3 and
				// MAX_COUNT 7. A field without a comma throws IndexOutOfRangeException, and
				// non-numeric parts throw FormatException, stopping the load at this row.
				data = rReader.ReadString().Split(',');
				spData.aReward[i].MIN_COUNT = int.Parse(data[0]);
				spData.aReward[i].MAX_COUNT = int.Parse(data[1]);
			}

			// Invariant culture makes "30.5" parse with a dot whatever the device locale.
			spData.PlayTime		= Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);	//	제한시간

			// Uses the same "min,max" layout as the reward fields, filling uClass.
			data = rReader.ReadString().Split(',');
			spData.uClass.MIN = int.Parse(data[0]);
			spData.uClass.MAX = int.Parse(data[1]);

			spData.JewelCount	= Convert.ToInt32(rReader.ReadString());	//	보석
			spData.KeyCount		= Convert.ToInt32(rReader.ReadString());	//	열쇠
			spData.iMode		= Convert.ToInt32(rReader.ReadString());	//	모드

			lpCallBack(spData);

			// 다음거 처리
			++iCurCount;

			// 읽기 갯수 너머면 빠져 나간다.
			if (++iLoadCount >= iReadAmount)
			{
				// The break comes after the callback, so an iReadAmount of zero or less still
				// loads one row.
				break;
			}
		}

		return iCurCount;
	}

	public static void DebugLog(RaidData data_)
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("========================");
		builder.Append("\nID : " + data_.ID);
		builder.Append("\nLevel : " + data_.Level);
		builder.Append("\nRadiName : " + data_.iRadiName);
		builder.Append("\nName : " + data_.iName);
		builder.Append("\nGauge : " + data_.Gauge);

		for (int i = 0; i < data_.aReward.Length; ++i)
		{
			builder.AppendFormat("\nReward-{0}.MIN_COUNT : {1}", (REWARD)i, data_.aReward[i].MIN_COUNT);
			builder.AppendFormat("\nReward-{0}.MAX_COUNT : {1}", (REWARD)i, data_.aReward[i].MAX_COUNT);
		}

		builder.Append("\nPlayTime : " + data_.PlayTime);
		builder.Append("\nuClass.MIN : " + data_.uClass.MIN);
		builder.Append("\nuClass.MAX : " + data_.uClass.MAX);
		builder.Append("\nJewelCount : " + data_.JewelCount);
		builder.Append("\nKeyCount : " + data_.KeyCount);
		builder.Append("\niMode : " + data_.iMode);
		builder.Append("\n========================");
		
		Debug.Log(builder.ToString());
	}


	#endregion // Static Method
}
