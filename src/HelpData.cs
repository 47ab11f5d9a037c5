/*
 * Maps a help ID to a text-table ID and loads these pairs from a binary table stream, two
 * length-prefixed strings per row. Each row is delivered to a callback, and ReadTable returns how
 * many rows have been consumed so later calls can continue loading.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class HelpData {

    public int			ID;					// HelpID
    public int			iHelp;				// TextID

    public HelpData() {

        ID = 0;
        iHelp = 0;
    }

    public HelpData( HelpData data_ ) {

        ID = data_.ID;
        iHelp = data_.iHelp;
    }

    /// <summary>
    /// Stops when iDataAmount rows have been consumed in total or iReadAmount rows have been read
    /// in this call, whichever comes first. Returns iCurCount unchanged if no rows remain.
    /// </summary>
    public static int ReadTable( int iCurCount, int iDataAmount, int iReadAmount, ref System.IO.BinaryReader rReader, System.Action<HelpData> lpCallBack ) {

        int		iReadCount = 0;
        while( iDataAmount > iCurCount ) {

            HelpData	data = new HelpData ();

            data.ID   = System.Convert.ToInt32( rReader.ReadString() );
            data.iHelp = System.Convert.ToInt32( rReader.ReadString() );
            lpCallBack.Invoke( data );

            iCurCount ++;
            if( ++iReadCount >= iReadAmount ) break;
        }

        return iCurCount;
    }

    public static void DebugLog( HelpData data_ ) {

        StringBuilder	sb = new StringBuilder ();
        sb.Append( "\n========================" );
        sb.Append( "\nID : " + data_.ID );
        sb.Append( "\nHelp : " + data_.iHelp );
        sb.Append( "\n========================" );
        Debug.Log( sb.ToString() );
    }
}
