/*
 * Holds one row of a gift-icon shop table and loads rows from a binary table stream. ReadTable
 * creates a new record for each row and fills it by reading ten length-prefixed strings in a fixed
 * column order. It hands the record to the caller's callback and stops at the end of the table or
 * after a per-call quota, returning the row position so loading can resume in slices. DebugLog
 * writes a record to the Unity console.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class GiftIconShopData {

    public int			ID;
    public int			iName;
    public int			iHelp;
    public string		UI_Image = string.Empty;
    public string		UI_Image2 = string.Empty;
    public int			Type;
    public int			GetCount;
    public int			Type2;
    public int			GetCount2;
    public int			Price;

	public GiftIconShopData() {

		ID = 0;
        iName = 0;
        iHelp = 0;
        UI_Image = string.Empty;
        UI_Image2 = string.Empty;
        Type = 0;
        GetCount = 0;
        Type2 = 0;
        GetCount2 = 0;
        Price = 0;
	}

	/// <summary>
	/// Copies the fields one by one. The two image strings end up shared with the source, which has
	/// no effect because strings are immutable.
	/// </summary>
	public GiftIconShopData( GiftIconShopData data_ ) {

		ID = data_.ID;
        iName = data_.iName;
        iHelp = data_.iHelp;
        UI_Image = data_.UI_Image;
        UI_Image2 = data_.UI_Image2;
        Type = data_.Type;
        GetCount = data_.GetCount;
        Type2 = data_.Type2;
        GetCount2 = data_.GetCount2;
        Price = data_.Price;
	}

	/// <summary>
	/// iCurCount is the number of rows already consumed, and the return value is the new count.
	/// Example: with 250 rows and a quota of 100, calls starting at 0, 100 and 200 return 100, 200
	/// and 250, and a call starting at 250 reads nothing. The quota is checked only after a row is
	/// read, so a quota of zero or less still reads one row.
	/// </summary>
	public static int ReadTable( int iCurCount, int iDataAmount, int iReadAmount, ref System.IO.BinaryReader rReader, System.Action<GiftIconShopData> lpCallBack ) {

		int		iReadCount = 0;
		while( iDataAmount > iCurCount ) {

			GiftIconShopData	data = new GiftIconShopData ();

            // Each ReadString consumes one column, so these reads must stay in the table's column
            // order. An empty or non-numeric cell throws FormatException and leaves the reader
            // partway through the row.
            data.ID = System.Convert.ToInt32( rReader.ReadString() );
            data.iName = System.Convert.ToInt32( rReader.ReadString() );
            data.iHelp = System.Convert.ToInt32( rReader.ReadString() );
            data.UI_Image = rReader.ReadString();
            data.UI_Image2 = rReader.ReadString();
            data.Type = Convert.ToInt32( rReader.ReadString() );
            data.GetCount = Convert.ToInt32( rReader.ReadString() );
            data.Type2 = Convert.ToInt32( rReader.ReadString() );
            data.GetCount2 = Convert.ToInt32( rReader.ReadString() );
            data.Price = Convert.ToInt32( rReader.ReadString() );
			// The callback receives a new instance for each row, so it may keep the reference.
			lpCallBack.Invoke( data );

			iCurCount ++;
			if( ++iReadCount >= iReadAmount ) break;
		}

		return iCurCount;
	}
    public static void DebugLog( GiftIconShopData data_ ) {

        StringBuilder	sb = new StringBuilder ();
		sb.Append( "========================" );

        sb.Append( "\nID : " + data_.ID );
        sb.Append( "\nName : " + data_.iName );
        sb.Append( "\nHelp : " + data_.iHelp );
        sb.Append( "\nUI_Image : " + data_.UI_Image );
        sb.Append( "\nUI_Image2 : " + data_.UI_Image2 );
        sb.Append( "\nType : " + data_.Type );
        sb.Append( "\nGetCount : " + data_.GetCount );
        sb.Append( "\nType2 : " + data_.Type2 );
        sb.Append( "\nGetCount2 : " + data_.GetCount2 );
        sb.Append( "\nPrice : " + data_.Price );

		sb.Append( "\n========================" );
		Debug.Log( sb.ToString() );
    }
}
