/*
 * Holds one hero's table row: text IDs, five stat weights, four skill weights, two purchase costs
 * and an open-class value. Both constructors go through the virtual Initialize or InitFrom, which
 * allocate every array and Cost object, so a new or copied record never shares arrays with
 * another. ReadTable fills default-constructed records from seventeen strings per row and passes
 * each one to a callback. DebugLog writes a record to the Unity console.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using System.Text;

public class HeroData {

    /// <summary>
    /// MAXNUMCOST fixes the length of raPurchaseCost, which also sets how many cost pairs ReadTable
    /// reads per row.
    /// </summary>
    public enum VAL {
        MAXNUMCOST  = 2,
    }
    public HERO				eID;
    public int				iName;
    public int				iShortName;
    public float[]			rafStatFactor = new float[5];	// 스탯 가중치
    public float[]			rafSkillFactor = new float[4];	// 스킬 가중치 ( 4항목. 골드, 럭키, 부심, 경험치 )
    public Cost[]			raPurchaseCost = new Cost[(int)VAL.MAXNUMCOST];	// 구매 비용 ( 0: 코인 또는 영웅스톤, 1: 영웅하트 또는 대명석 )
    public int			    iOpenClass;		// 영웅 리소스가 추가된 버전( 영웅 xxx 형식임. )

    public HeroData() {

        // Both constructors call a virtual method, so a subclass override runs before the
        // subclass's own constructor body.
        Initialize ();
    }

    public HeroData( HeroData pData ) {

        InitFrom (pData);
    }
	
    protected virtual void Initialize() {

        eID			    = HERO.BASICMALE;
        iName           = 0;
        iShortName      = 0;
                // Stat weights default to 1 and skill weights default to 0.
                rafStatFactor = new float[5];
                for (int i = 0; i < rafStatFactor.Length; ++i)
                    rafStatFactor[i] = 1f;
                rafSkillFactor = new float[4];
                for( int i = 0; i < rafSkillFactor.Length; ++i ) rafSkillFactor[i] = 0f;
                raPurchaseCost = new Cost[(int)VAL.MAXNUMCOST];
                // Each slot gets its own Cost object because ReadTable writes into the existing
                // slots' fields rather than replacing the objects.
                for( int i = 0; i < raPurchaseCost.Length; ++i ) raPurchaseCost[i] = new Cost();
        iOpenClass      = 0;	
    }

    protected virtual void InitFrom( HeroData pData ) {

        this.eID            = pData.eID;
        this.iName          = pData.iName;
        this.iShortName     = pData.iShortName;
                // New arrays are allocated and filled element by element, so changing the copy's
                // weights leaves the source untouched. Any entry the source array lacks stays 0
                // here, not the 1 that Initialize uses.
                this.rafStatFactor = new float[5];
                for( int i = 0; i < this.rafStatFactor.Length; ++i ) {

                    if( i >= pData.rafStatFactor.Length ) continue;
                    this.rafStatFactor[i] = pData.rafStatFactor[i];
                }
                this.rafSkillFactor = new float[4];
                for( int i = 0; i < this.rafSkillFactor.Length; ++i ) {

                    if( i >= pData.rafSkillFactor.Length ) continue;
                    this.rafSkillFactor[i] = pData.rafSkillFactor[i];
                }
                this.raPurchaseCost = new Cost[(int)VAL.MAXNUMCOST];
                for( int i = 0; i < this.raPurchaseCost.Length; ++i ) {
                    // Cost objects are recreated for the copy rather than shared with the source.
                    this.raPurchaseCost[i] = new Cost();

                    if( i >= pData.rafSkillFactor.Length ) continue;
                    this.raPurchaseCost[i].eType = pData.raPurchaseCost[i].eType;
                    this.raPurchaseCost[i].fStart = pData.raPurchaseCost[i].fStart;
                    this.raPurchaseCost[i].fIncrease = pData.raPurchaseCost[i].fIncrease;
                }
        this.iOpenClass     = pData.iOpenClass;
    }

    public static int ReadTable( int iCurCount, int iDataAmount, int iReadAmount, ref System.IO.BinaryReader rReader, System.Action<HeroData> lpCallBack ) {

        int		iReadCount = 0;
        while( iDataAmount > iCurCount ) {

            HeroData	data = new HeroData ();
            data.eID = (HERO)System.Convert.ToInt32( rReader.ReadString() ); 	// 영웅 고유번호
            data.iName = System.Convert.ToInt32( rReader.ReadString() ); 	// 영웅 이름 텍스트 테이블 번호
            data.iShortName = System.Convert.ToInt32( rReader.ReadString() ); 	// 영웅 짧은 이름 텍스트 테이블 번호
            // After the three IDs, each row holds five stat weights, four skill weights, a type
            // and start value for each cost, and then the open class: seventeen strings in all.
            // Decimals parse with the invariant culture, so "1.5" reads as 1.5 on any device.
            for( int i = 0; i < data.rafStatFactor.Length; ++i ) data.rafStatFactor[i] = (float)Convert.ToDouble( rReader.ReadString(), CultureInfo.InvariantCulture ); // 스탯 가중치
            for( int i = 0; i < data.rafSkillFactor.Length; ++i ) data.rafSkillFactor[i] = (float)Convert.ToDouble( rReader.ReadString(), CultureInfo.InvariantCulture ); // 가중치( 골드, 럭키, 부심, 경험치 )
            for( int i = 0; i < data.raPurchaseCost.Length; ++i ) {	// 영웅 구매 비용( 0 : 코인 또는 영웅스톤, 1 : 영웅하트 또는 대명석 )

                data.raPurchaseCost[i].eType    = (GAMEATTACH)System.Convert.ToInt32( rReader.ReadString() );
				data.raPurchaseCost[i].fStart   = (float)Convert.ToDouble( rReader.ReadString(), CultureInfo.InvariantCulture );
                // The cost increase is not a column in this table; it is always set to 0.
                data.raPurchaseCost[i].fIncrease = 0f;
            }
            data.iOpenClass = System.Convert.ToInt32( rReader.ReadString() ); 	// 영웅 카드 버전

            lpCallBack.Invoke( data );

            iCurCount ++;
            if( ++iReadCount >= iReadAmount ) break;
        }

        return iCurCount;
    }

    public static void DebugLog( HeroData pData ) {

        StringBuilder	sb = new StringBuilder ();
        sb.Append( "========================" );
        sb.Append( "\neID : " + pData.eID );
        sb.Append( "\niName : " + pData.iName );
        sb.Append( "\niShortName : " + pData.iShortName );
        // The array entries go out as separate console messages. They appear before the summary
        // block in sb, because that block is logged last.
        for( int i = 0; i < pData.rafStatFactor.Length ; ++i )
            Debug.Log( string.Format( "rafStatFactor[{0}] : {1}", i.ToString(), pData.rafStatFactor[i] ) );
        for( int i = 0; i < pData.rafSkillFactor.Length; ++i )
            Debug.Log( string.Format( "rafSkillFactor[{0}] : {1}", i.ToString(), pData.rafSkillFactor[i] ) );
        for( int i = 0; i < pData.raPurchaseCost.Length; ++i ) {
            Debug.Log( string.Format( "Cost[{0}] eType : {1}", i.ToString(), pData.raPurchaseCost[i].eType ) );
            Debug.Log( string.Format( "Cost[{0}] fStart : {1}", i.ToString(), pData.raPurchaseCost[i].fStart ) );
            Debug.Log( string.Format( "Cost[{0}] fIncrease : {1}", i.ToString(), pData.raPurchaseCost[i].fIncrease ) );
        }
        sb.Append( "\niOpenClass : " + pData.iOpenClass );	

        sb.Append( "\n========================" );
        Debug.Log( sb.ToString() );
    }
}
