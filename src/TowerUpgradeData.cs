/*
 * Holds one row of a tower upgrade table: a target, a per-level count, a growth rate, six cost
 * entries and a probability factor. ReadTable reads rows in batches from a BinaryReader in which
 * every field is a string. It builds an instance per row and hands it to a callback. DebugLog
 * prints one row. The probability factor's setter keeps it at or above a shared minimum of 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Globalization;
using System.Text;

public class TowerUpgradeData
{		
	#region 정의 및 생성자
	public int ID;
	public int iTarget;
	public int iNumPerLevel;
	public float fIncrease;
	public List<Cost> aCost = new List<Cost>();
    protected float m_fRateFacor = 1.0476158f; //! 승급 확률 계수 기본값 = 1.0476
    protected static float s_fMinProbabilityFacor = 1.0f;

	public float fProbabilityFacor
	{
		get
		{
			return this.m_fRateFacor;
		}
        set
        {
            // Any value at or below 1, including 0 or a negative, is replaced by the minimum, so
            // 0.9 becomes 1.0 while 1.05 is kept.
            this.m_fRateFacor = value <= 1f ? fMinProbabilityFacor : value; // 1 이하라면 기본값 1로 설정
        }
	}

    public static float fMinProbabilityFacor
    {
        get
        {
            return s_fMinProbabilityFacor;
        }
    }

	/// <summary>
	/// R, G and B share the values of ATKSTONE, HPSTONE and DEFSTONE, so each pair names the same
	/// cost slot; NUM is the slot count that ReadTable loops over.
	/// </summary>
	public enum COSTTYPE
	{
		HEART = 0,
		GIFTICON = 1,
		ATKSTONE = 2,
		R = 2,
		HPSTONE = 3,
		G = 3,
		DEFSTONE = 4,
		B = 4,
		HONOR = 5,
		NUM = 6
	}

	public TowerUpgradeData()
	{
		this.ID = 0;
		this.iTarget = 0;
		this.iNumPerLevel = 0;
		this.fIncrease = 0.0f;
		this.aCost = new List<Cost> ();
        this.fProbabilityFacor = 1.0476158f;
	}

	public TowerUpgradeData(TowerUpgradeData data_)
	{
		this.ID = data_.ID;
		this.iTarget = data_.iTarget;
		this.iNumPerLevel = data_.iNumPerLevel;
		this.fIncrease = data_.fIncrease;
		// The cost list is shared by reference, so adding or replacing entries in the copy's aCost
		// also changes the source's list.
		this.aCost = data_.aCost;
        this.fProbabilityFacor = data_.fProbabilityFacor;
	}
	#endregion
	
	#region 테이블 읽기
	/// <summary>
	/// Reads rows from index iCurCount, stopping after iReadAmount rows or at iDataAmount, and
	/// returns the next index so the caller can resume; e.g. 10, 25 and 10 read rows 10 to 19 and
	/// return 20, then the next call reads 5 and returns 25. The batch check comes after the read,
	/// so an iReadAmount of 0 or less still reads one row.
	/// </summary>
	public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<TowerUpgradeData>lpCallBack)
	{
		int _iReadCount = 0;
		while(iCurCount < iDataAmount)
		{	
			TowerUpgradeData m_tmpData = new TowerUpgradeData();
			{
				// Each row is 17 length-prefixed strings in this fixed order. Integers are parsed
				// with the current culture and throw on non-numeric text, while floats use the
				// invariant culture.
				m_tmpData.ID = Convert.ToInt32(rReader.ReadString());
				m_tmpData.iTarget = Convert.ToInt32(rReader.ReadString());
				m_tmpData.iNumPerLevel = Convert.ToInt32(rReader.ReadString());
				// Table values are scaled by 0.01, so a stored 5 becomes 0.05; the same applies to
				// each cost's fIncrease.
				m_tmpData.fIncrease = Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture) * 0.01f;
				
				// Entry i here must match COSTTYPE value i, since the loop index picks both the
				// column pair being read and its type.
				GAMEATTACH[] types = { GAMEATTACH.HEART, GAMEATTACH.GIFTICON, GAMEATTACH.ATKSTONE, GAMEATTACH.HPSTONE, GAMEATTACH.DEFSTONE, GAMEATTACH.HONOR };
				for (int i = 0; i < (int)COSTTYPE.NUM; ++i)
				{
					Cost m_Info = new Cost ();
					m_Info.eType = types [i];
					m_Info.fStart = Convert.ToSingle (rReader.ReadString (), CultureInfo.InvariantCulture);
					m_Info.fIncrease = Convert.ToSingle (rReader.ReadString (), CultureInfo.InvariantCulture) * 0.01f;
					
					m_tmpData.aCost.Add (m_Info);
				}

                // Assigned through the setter, so a table value of 1 or less is stored as the
                // minimum of 1.
                m_tmpData.fProbabilityFacor = Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);
				
				lpCallBack (m_tmpData);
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
	public static void DebugLog(TowerUpgradeData data_)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("========================");
		sb.Append("\nID : " + data_.ID);
		sb.Append("\niTarget : " + data_.iTarget);
		sb.Append("\niNumPerLevel : " + data_.iNumPerLevel);
		sb.Append("\nfIncrease : " + data_.fIncrease);
		
		for(int i = 0; i < data_.aCost.Count; i++)
		{
			sb.Append("\ninfo[" + i + "].fStart : " + data_.aCost[i].fStart);
			sb.Append("\ninfo[" + i + "].fIncrease : " + data_.aCost[i].fIncrease);
		}

        sb.Append("\nfProbabilityFacor : " + data_.fProbabilityFacor);

		sb.Append("\n========================");
		
		Debug.Log (sb.ToString ());
	}
	#endregion
}
