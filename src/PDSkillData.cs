/*
 * Holds one skill table row with two linear stat curves and two compounding upgrade costs, and
 * computes a stat or a cost for a given step. ReadTable fills default-constructed records, whose
 * arrays and element objects Initialize has already allocated, from eighteen strings per row and
 * passes each one to a callback. It converts the table's cost growth from a percentage into a
 * fraction, which CalcCost relies on. The copy constructor goes through InitFrom to build
 * independent arrays, and DebugLog writes a record to the Unity console.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Globalization;

public class PDSkillData {

    /// <summary>
    /// Both values fix array lengths, so they also fix how many stat and cost groups ReadTable
    /// reads per row and which indices CalcStat and CalcCost accept.
    /// </summary>
    public enum VAL {
        MAXSTAT     = 2,
        MAXNUMCOST  = 2,
    }
    
    public PDSKILL          eID = PDSKILL.NONE;                                 // 스킬 고유번호
    public int              iName;                                              // 스킬 이름 텍스트 테이블 번호
    public string           strIconCode = string.Empty;                         // 스킬 아이콘 코드
    public int              iDescFormat;                                        // 스킬 설명 형식 텍스트 테이블 번호
    public int              iStatFormat;                                        // 스킬 상세 설명 형식 텍스트 테이블 번호
    public int              iMaxLevel;                                          // 스킬 최대 레벨
    public IncreaseValue[]  raStat          = new IncreaseValue[ (int)PDSkillData.VAL.MAXSTAT ];      // 스탯 계산 관련 데이터( 0 : 최소, 1 : 최대 )
    public Cost[]           raUpCost        = new Cost[(int)PDSkillData.VAL.MAXNUMCOST];      // 업그레이드시 사용 비용( 0 : 코인, 1 : 영웅스톤 )
    public bool             bByHeroAbility;
    public int              iLimit;
    
    public PDSkillData() {

        // Initialize is virtual, so a subclass override runs here, before the subclass constructor
        // body.
        Initialize ();
    }

    public PDSkillData( PDSkillData pData ) {

        InitFrom (pData);
    }

    protected virtual void Initialize() {

        eID = PDSKILL.NONE;
        iName = 0;
        strIconCode = string.Empty;
        iDescFormat = 0;
        iStatFormat = 0;
        iMaxLevel = 0;
        raStat = new IncreaseValue[(int)PDSkillData.VAL.MAXSTAT];
        // Element objects are created up front because ReadTable writes their fields in place and
        // CalcStat and CalcCost read them.
        for (int i = 0; i < raStat.Length; ++i)
            raStat[i] = new IncreaseValue();
        raUpCost = new Cost[(int)PDSkillData.VAL.MAXNUMCOST];
        for (int i = 0; i < raUpCost.Length; ++i)
            raUpCost[i] = new Cost();

        bByHeroAbility = false;
        iLimit = 0;
    }

    protected virtual void InitFrom( PDSkillData pData ) {

        this.eID = pData.eID;
        this.iName = pData.iName;
        this.strIconCode = pData.strIconCode;
        this.iDescFormat = pData.iDescFormat;
        this.iStatFormat = pData.iStatFormat;
        this.iMaxLevel = pData.iMaxLevel;
        // New arrays and element objects keep the copy independent of the source. An index the
        // source array lacks leaves a default-constructed element.
        this.raStat = new IncreaseValue[(int)PDSkillData.VAL.MAXSTAT];
        for( int i = 0; i < this.raStat.Length; ++i ) {

            this.raStat[i] = new IncreaseValue ();
            if( i >= pData.raStat.Length ) continue;
            this.raStat[i].fStart       = pData.raStat[i].fStart;
            this.raStat[i].fIncrease    = pData.raStat[i].fIncrease;
        }
        this.raUpCost = new Cost[(int)PDSkillData.VAL.MAXNUMCOST];
        for( int i = 0; i < this.raUpCost.Length; ++i ) {
            
            this.raUpCost[i] = new Cost ();
            if( i >= pData.raStat.Length ) continue;
            this.raUpCost[i].eType          = pData.raUpCost[i].eType;
            this.raUpCost[i].fStart         = pData.raUpCost[i].fStart;
            this.raUpCost[i].fIncrease      = pData.raUpCost[i].fIncrease;
        }
        this.bByHeroAbility = pData.bByHeroAbility;
        this.iLimit = pData.iLimit;
    }

    public static int ReadTable( int iCurCount, int iDataAmount, int iReadAmount, ref System.IO.BinaryReader rReader, System.Action<PDSkillData> lpCallBack ) {

        int		iReadCount = 0;
        while( iDataAmount > iCurCount ) {

            PDSkillData	data = new PDSkillData ();
            // A row holds, in order: ID, name, icon code, two format IDs, max level, a start and
            // an increase for each stat, a type, start and percentage increase for each cost, the
            // hero-ability flag and the limit. That makes eighteen strings in all.
            data.eID            = (PDSKILL)System.Convert.ToInt32( rReader.ReadString() );  // 스킬 고유번호
            data.iName          = System.Convert.ToInt32( rReader.ReadString() );           // 스킬 이름 텍스트 테이블 번호
            data.strIconCode    = rReader.ReadString();                                      // 스킬 아이콘 코드
            data.iDescFormat    = System.Convert.ToInt32( rReader.ReadString() );            // 스킬 설명 형식 텍스트 테이블 번호
            data.iStatFormat    = System.Convert.ToInt32( rReader.ReadString() );            // 스킬 상세 설명 형식 텍스트 테이블 번호
            data.iMaxLevel      = System.Convert.ToInt32( rReader.ReadString() );            // 스킬 최대 레벨
            for( int i = 0; i < data.raStat.Length; ++i ) {// 스탯 계산 관련 데이터
                
				data.raStat[i].fStart       = (float)Convert.ToDouble( rReader.ReadString(), CultureInfo.InvariantCulture );  // 스탯 시작값
                data.raStat[i].fIncrease    = (float)Convert.ToDouble( rReader.ReadString(), CultureInfo.InvariantCulture );  // 단계당 증가값
            }
            for( int i = 0; i < data.raUpCost.Length; ++i ) {	// 업그레이드시 사용 비용( 0 : 코인, 1 : 영웅스톤 )

                data.raUpCost[i].eType          = (GAMEATTACH)System.Convert.ToInt32( rReader.ReadString() );
				data.raUpCost[i].fStart         = (float)Convert.ToDouble( rReader.ReadString(), CultureInfo.InvariantCulture );
                // The table stores growth as a percentage. Dividing by 100 turns it into a
                // fraction, so 10 becomes 0.1 for CalcCost.
                data.raUpCost[i].fIncrease      = (float)(Convert.ToDouble( rReader.ReadString(), CultureInfo.InvariantCulture ) / 100);
            }
            // Any nonzero value sets the flag.
            data.bByHeroAbility = 0 != System.Convert.ToInt32( rReader.ReadString() );
            data.iLimit = System.Convert.ToInt32( rReader.ReadString() );

            lpCallBack.Invoke( data );

            iCurCount ++;
            if( ++iReadCount >= iReadAmount ) break;
        }

        return iCurCount;
    }

    /// <summary>
    /// Linear in the step. With fStart 10, fIncrease 2.5 and iStep 4, the result is 10 + 4 × 2.5 =
    /// 20. iStatIndex must be 0 or 1.
    /// </summary>
    public float CalcStat( int iStatIndex, int iStep ) {

        return raStat[iStatIndex].fStart + iStep * raStat[iStatIndex].fIncrease;
    }

    /// <summary>
    /// Compounds the cost once per step and truncates the result toward zero. With fStart 100, a
    /// table increase of 10 (stored as 0.1) and iStep 2, the cost goes 100, 110, 121 and 121 is
    /// returned. A step of 0 or less returns the start value. iCostIndex must be 0 or 1.
    /// </summary>
    public int CalcCost( int iCostIndex, int iStep ) {
        
        float	fCost = raUpCost[iCostIndex].fStart;
        for( int i = 0; i < iStep; ++i ) fCost += fCost * raUpCost[iCostIndex].fIncrease;
        return (int)fCost;
    }

    public static void DebugLog( PDSkillData pData ) {

        StringBuilder	sb = new StringBuilder ();
        sb.Append( "========================" );
        sb.Append( "\neID : " + pData.eID );
        sb.Append( "\niName : " + pData.iName );
        sb.Append( "\niStatFormat : " + pData.iStatFormat );
        sb.Append( "\niStatFormat : " + pData.iStatFormat );
        sb.Append( "\niMaxLevel : " + pData.iMaxLevel );	
        // Stat and cost entries go out as separate console messages, ahead of the summary block
        // that is logged last.
        for( int i = 0; i < pData.raStat.Length; ++i ) {
        
            Debug.Log( string.Format( "Cost[{0}] fStart : {1}", i.ToString(), pData.raStat[i].fStart ) );
            Debug.Log( string.Format( "Cost[{0}] fIncrease : {1}", i.ToString(), pData.raStat[i].fIncrease ) );
        }
        for( int i = 0; i < pData.raUpCost.Length; ++i ) {
        
            Debug.Log( string.Format( "Cost[{0}] eType : {1}", i.ToString(), pData.raUpCost[i].eType ) );
            Debug.Log( string.Format( "Cost[{0}] fStart : {1}", i.ToString(), pData.raUpCost[i].fStart ) );
            Debug.Log( string.Format( "Cost[{0}] fIncrease : {1}", i.ToString(), pData.raUpCost[i].fIncrease ) );
        }
        sb.Append( "\nbByHeroAbility : " + pData.bByHeroAbility );
        sb.Append( "\n========================" );
        Debug.Log( sb.ToString() );
    }
}
