/*
 * Holds a level row whose HP and Exp stay as raw strings instead of being parsed. ReadTable loads
 * rows from a binary table stream four strings at a time, delivers each to a callback and returns
 * the consumed-row count so loading can resume.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class LevelData {

    public int			ID;
    public int			Level;
    /// <summary>
    /// HP and Exp default to "0", so an unfilled record still holds numeric text.
    /// </summary>
    public string		HP = "0";
    public string		Exp = "0";

    public LevelData() {

        ID = 0;
        Level = 0;
        HP = "0";
        Exp = "0";
    }

    public LevelData( LevelData data_ ) {

        ID = data_.ID;
        Level = data_.Level;
        HP = data_.HP;
        Exp = data_.Exp;
    }

    public static int ReadTable( int iCurCount, int iDataAmount, int iReadAmount, ref System.IO.BinaryReader rReader, System.Action<LevelData> lpCallBack ) {

        int		iReadCount = 0;
        while( iDataAmount > iCurCount ) {

            LevelData	data = new LevelData ();

            data.ID = Convert.ToInt32( rReader.ReadString() );
            data.Level = Convert.ToInt32( rReader.ReadString() );
            // Copied exactly as read with no numeric check, so whatever text the table holds
            // reaches callers unchanged.
            data.HP = rReader.ReadString();
            data.Exp = rReader.ReadString();
            lpCallBack.Invoke( data );

            iCurCount ++;
            if( ++iReadCount >= iReadAmount ) break;
        }

        return iCurCount;
    }

    public static void DebugLog( LevelData data_ ) {

        StringBuilder	sb = new StringBuilder ();
        sb.Append( "========================" );
        sb.Append( "\nID : " + data_.ID );
        sb.Append( "\nLevel : " + data_.Level );
        sb.Append( "\nHP : " + data_.HP );
        sb.Append( "\nExp : " + data_.Exp );
        sb.Append( "\n========================" );
        Debug.Log( sb.ToString() );
    }
}
