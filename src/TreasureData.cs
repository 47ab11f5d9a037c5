/*
 * Holds one treasure table row: an ID, a name, an integer probability, two reward bundles of film,
 * jewel and coin amounts, and a list of coupon strings. ReadTable reads rows in batches from a
 * BinaryReader of string fields. It passes each new instance to a callback and returns the index
 * to resume from. DebugLog prints one row for inspection.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using SharpBag;
using SharpBag.Math;

public class TreasureData
{
	#region 구조체, 정의
	/// <summary>
	/// A class, so a bundle assigned to several TreasureData instances is one shared object, not
	/// separate copies.
	/// </summary>
	public class GOODS
	{
		public BigDecimal Film = default(BigDecimal);
		public int Jewel = 0;
		public BigDecimal Coin = default(BigDecimal);
	}

	public int ID;
	public string Name = string.Empty;
	public int Probability;
	public GOODS NormalGoods = new GOODS();
	public GOODS AdGoods = new GOODS(); 
	public List<string> CouponList = new List<string>();
	#endregion

	#region TreasureData 생성자
	public TreasureData()
	{
		this.ID = 0;
		this.Name = string.Empty;
		this.Probability = 0;
		
		NormalGoods = new GOODS();
		AdGoods = new GOODS();
		this.CouponList = new List<string>();
	}
	
	public TreasureData(TreasureData data_)
	{
		this.ID = data_.ID;
		this.Name = data_.Name;
		this.Probability = data_.Probability;

		// Both bundles and the coupon list are shared with the source, so editing the copy's goods
		// or coupons changes the original too.
		this.NormalGoods = data_.NormalGoods;
		this.AdGoods = data_.AdGoods;

		this.CouponList = data_.CouponList;
	}
	#endregion

	#region 테이블 읽기
	/// <summary>
	/// Batches like the other table readers: stops after iReadAmount rows or when iDataAmount is
	/// reached, and returns the next row index.
	/// </summary>
	public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<TreasureData>lpCallBack)
	{
		int _iReadCount = 0;

		while(iCurCount < iDataAmount)
		{	
			TreasureData _tmpData = new TreasureData();
			{
				// Each row is ten strings in this order: ID, name, probability, then the normal
				// bundle's film, jewel and coin, then the ad bundle's three, and last the coupon
				// field.
				_tmpData.ID = System.Convert.ToInt32(rReader.ReadString());
				_tmpData.Name = rReader.ReadString();
				_tmpData.Probability = System.Convert.ToInt32(rReader.ReadString());
				
				_tmpData.NormalGoods.Film = BigDecimal.ParseExponent(rReader.ReadString());
				_tmpData.NormalGoods.Jewel = System.Convert.ToInt32(rReader.ReadString());
				_tmpData.NormalGoods.Coin = BigDecimal.ParseExponent(rReader.ReadString());

				_tmpData.AdGoods.Film = BigDecimal.ParseExponent(rReader.ReadString());
				_tmpData.AdGoods.Jewel = System.Convert.ToInt32(rReader.ReadString());
				_tmpData.AdGoods.Coin = BigDecimal.ParseExponent(rReader.ReadString());

				string coupon = rReader.ReadString();
				// The coupon field is comma separated with no trimming; an empty field still adds
				// one empty string to CouponList.
				string[] token = coupon.Split (',');
				for (int i = 0; i < token.Length; ++i)
					_tmpData.CouponList.Add (token [i]);

				lpCallBack (_tmpData);
			}
			iCurCount ++;
			
			++_iReadCount;
			if(_iReadCount >= iReadAmount)
				break;
		}
		
		return iCurCount;
	}
	#endregion
	
	#region 테이블 로그 출력
	public static void DebugLog(TreasureData data_)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("\n========================");
		sb.Append("\nID : " + data_.ID);
		sb.Append("\nName : " + data_.Name);
		sb.Append("\nProbability : " + data_.Probability);
		sb.Append("\nNormalGoods.Film : " + data_.NormalGoods.Film);
		sb.Append("\nNormalGoods.Jewel : " + data_.NormalGoods.Jewel);
		sb.Append("\nNormalGoods.Coin : " + data_.NormalGoods.Coin);
		// The AdGoods values are printed under the RareGoods label.
		sb.Append("\nRareGoods.Film : " + data_.AdGoods.Film);
		sb.Append("\nRareGoods.Jewel : " + data_.AdGoods.Jewel);
		sb.Append("\nRareGoods.Coin : " + data_.AdGoods.Coin);
		
		for(int i = 0; i < data_.CouponList.Count; ++i)
			sb.Append ("\nCouponList[" + i + "] : " + data_.CouponList[i]);

		sb.Append("\n========================");

		Debug.Log (sb.ToString ());
	}
	#endregion
}
