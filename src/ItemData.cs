/*
 * Holds one item table row and loads rows from a binary table stream. ReadTable reads nine
 * length-prefixed strings per row in a fixed order: it parses IDs and prices as integers, keeps
 * the image name as text and reads three float values. It then passes the row to a callback and
 * returns the updated count of consumed rows. DebugLog prints a row to the Unity console.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class ItemData {

    public int			ID;
    public int			iName;
    public int			iContent;
    public string		UI_Image = string.Empty;
    public float		Value0;
    public float		Value1;
    public float		Value2;
    public int			PriceType;
    public int			Price;

    public ItemData() {

        ID = 0;
        iName = 0;
        iContent = 0;
        UI_Image = string.Empty;
        Value0 = 0;
        Value1 = 0;
        Value2 = 0;
        PriceType = 0;
        Price = 0;
    }

    /// <summary>
    /// Reading stops once iDataAmount rows have been consumed in total or iReadAmount rows have
    /// been read in this call. Because the quota is checked after each row, at least one row is
    /// read whenever any remain.
    /// </summary>
    public static int ReadTable( int iCurCount, int iDataAmount, int iReadAmount, ref System.IO.BinaryReader rReader, System.Action<ItemData> lpCallBack ) {

        int		iReadCount = 0;
        while( iDataAmount > iCurCount ) {

            ItemData	data = new ItemData ();

            // An empty or non-numeric cell in an integer column throws FormatException, leaving
            // the row half read and the reader out of step with the columns.
            data.ID          = System.Convert.ToInt32( rReader.ReadString() );
            data.iName       = System.Convert.ToInt32( rReader.ReadString() );
            data.iContent    = System.Convert.ToInt32( rReader.ReadString() );
            data.UI_Image    = rReader.ReadString();
            // Convert.ToSingle parses with the invariant culture here, so a decimal point is read
            // the same on every device.
            data.Value0      = Convert.ToSingle( rReader.ReadString(), System.Globalization.CultureInfo.InvariantCulture );
            data.Value1      = Convert.ToSingle( rReader.ReadString(), System.Globalization.CultureInfo.InvariantCulture );
            data.Value2      = Convert.ToSingle( rReader.ReadString(), System.Globalization.CultureInfo.InvariantCulture );
            data.PriceType   = Convert.ToInt32( rReader.ReadString() );
            data.Price       = Convert.ToInt32( rReader.ReadString() );
            // The callback gets a new object for each row, so it may keep the reference.
            lpCallBack.Invoke( data );

            iCurCount ++;
            if( ++iReadCount >= iReadAmount ) break;
        }
		
        return iCurCount;
    }

    public static void DebugLog( ItemData data_ ) {

        StringBuilder	sb = new StringBuilder ();
        sb.Append( "========================" );
        sb.Append( "\nID : " + data_.ID );
        sb.Append( "\nName : " + data_.iName );
        sb.Append( "\nContent : " + data_.iContent );
        sb.Append( "\nUI_Image : " + data_.UI_Image );
        sb.Append( "\nValue0 : " + data_.Value0 );
        sb.Append( "\nValue1 : " + data_.Value1 );
        sb.Append( "\nValue2 : " + data_.Value2 );
        sb.Append( "\nPriceType : " + data_.PriceType );
        sb.Append( "\nPrice : " + data_.Price );
        sb.Append( "\n========================" );
        Debug.Log( sb.ToString() );
    }
}
