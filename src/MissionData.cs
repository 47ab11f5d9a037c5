/*
 * Holds one mission row: index, type, explanation text ID, required amount, reward type and
 * amount, and an active flag. ReadTable reads seven strings per row in that order and turns the
 * last one into a bool. It hands each new record to a callback until the table ends or the
 * per-call quota is met, then returns the new row position. The copy constructor duplicates every
 * field, and DebugLog prints a record.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class MissionData {

    public int			Index;			// 미션 번호
    public int			Type;			// 미션 타입
    public int			iExplain;		// 설명
    public int			Requirements;	// 미션 수행 여부 체크 수량
    public int			IndemnityType;	// 보상 화폐 타입
    public int			Indemnity;		// 보상 수량
    public bool			bActive;		// 사용여부

    public MissionData() {

        Index = 0;
        Type = 0;
        iExplain = 0;
        Requirements = 0;
        IndemnityType = 0;
        Indemnity = 0;
        bActive = false;
    }

    public MissionData( MissionData data_ ) {

        Index = data_.Index;
        Type = data_.Type;
        iExplain = data_.iExplain;
        Requirements = data_.Requirements;
        IndemnityType = data_.IndemnityType;
        Indemnity = data_.Indemnity;
        bActive = data_.bActive;
    }

    /// <summary>
    /// Returns iCurCount unchanged, without reading, if it is already at or beyond iDataAmount.
    /// Otherwise it reads at least one row.
    /// </summary>
    public static int ReadTable( int iCurCount, int iDataAmount, int iReadAmount, ref System.IO.BinaryReader rReader, System.Action<MissionData> lpCallBack ) {

        int		iReadCount = 0;
        while( iDataAmount > iCurCount ) {

            MissionData	data = new MissionData ();
            data.Index = System.Convert.ToInt32( rReader.ReadString() ); 	// 미션 번호
            data.Type = System.Convert.ToInt32( rReader.ReadString() ); 	// 미션 타입
            data.iExplain = System.Convert.ToInt32( rReader.ReadString() ); 	// 설명
            data.Requirements = System.Convert.ToInt32( rReader.ReadString() ); 	// 미션 수행 여부 체크 수량
            data.IndemnityType = System.Convert.ToInt32( rReader.ReadString() ); 	// 보상 화폐 타입
            data.Indemnity = System.Convert.ToInt32( rReader.ReadString() ); 	// 보상 수량
            // Any nonzero value counts as active, so "2" gives true just as "1" does. A
            // non-numeric cell throws FormatException.
            data.bActive = Convert.ToInt32( rReader.ReadString() ) == 0 ? false : true; // 사용여부

            lpCallBack.Invoke( data );

            iCurCount ++;
            if( ++iReadCount >= iReadAmount ) break;
        }
        return iCurCount;
    }

    public static void DebugLog( MissionData data_ ) {

        StringBuilder	sb = new StringBuilder ();
        sb.Append( "========================" );
        sb.Append( "\nIndex : " + data_.Index );
        sb.Append( "\nType : " + data_.Type );
        sb.Append( "\nExplain : " + data_.iExplain );
        sb.Append( "\nRequirements : " + data_.Requirements );
        sb.Append( "\nIndemnityType : " + data_.IndemnityType );
        sb.Append( "\nIndemnity : " + data_.Indemnity );
        sb.Append( "\nbActive : " + data_.bActive );
        sb.Append( "\n========================" );
        Debug.Log( sb.ToString() );
    }
}
