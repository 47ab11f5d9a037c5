/*
 * Extends StoreData with three package contents, their counts, an image name and a price, and
 * loads such rows from a binary table stream. ReadTable fills the inherited ID, name and limit
 * fields along with its own from twelve strings per row. It passes each new record to a callback
 * and returns the updated row count. Debug output is layered: DebugString appends the base text
 * and then these fields, and DebugLog logs the combined text.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class PackageData : StoreData {

    public int			iPackageContent01;
    public int			iPackageContent02;
    public int			iPackageContent03;
    public string		PackageUI_Image = string.Empty;
    public int			Package01GetCount;
    public int			Package02GetCount;
    public int			Package03GetCount;
    public int			Price;

    public PackageData() : base() {

        iPackageContent01 = 0;
        iPackageContent02 = 0;
        iPackageContent03 = 0;
        PackageUI_Image = string.Empty;
        Package01GetCount = 0;
        Package02GetCount = 0;
        Package03GetCount = 0;
        Price = 0;
    }

    /// <summary>
    /// No base constructor is named, so StoreData's parameterless constructor runs first. Of the
    /// inherited part, only ID, iName, eLimit and iLimitValue are then copied, along with every
    /// field declared here.
    /// </summary>
    public PackageData( PackageData data_ ) {

        ID = data_.ID;
        iName = data_.iName;
        iPackageContent01 = data_.iPackageContent01;
        iPackageContent02 = data_.iPackageContent02;
        iPackageContent03 = data_.iPackageContent03;
        PackageUI_Image = data_.PackageUI_Image;
        Package01GetCount = data_.Package01GetCount;
        Package02GetCount = data_.Package02GetCount;
        Package03GetCount = data_.Package03GetCount;
        Price = data_.Price;

        eLimit = data_.eLimit ;
        iLimitValue = data_.iLimitValue;
    }

    public static int ReadTable( int iCurCount, int iDataAmount, int iReadAmount, ref System.IO.BinaryReader rReader, System.Action<PackageData> lpCallBack ) {

        int		iReadCount = 0;
        while( iDataAmount > iCurCount ) {

            PackageData	data = new PackageData ();

            // A row holds, in order: ID, name, three content IDs, image name, three counts, price,
            // limit code and limit value. Reordering these reads shifts every later column.
            data.ID                 = System.Convert.ToInt32( rReader.ReadString() );
            data.iName              = System.Convert.ToInt32( rReader.ReadString() );
            data.iPackageContent01  = System.Convert.ToInt32( rReader.ReadString() );
            data.iPackageContent02  = System.Convert.ToInt32( rReader.ReadString() );
            data.iPackageContent03  = System.Convert.ToInt32( rReader.ReadString() );
            data.PackageUI_Image    = rReader.ReadString();
            data.Package01GetCount  = Convert.ToInt32( rReader.ReadString() );
            data.Package02GetCount  = Convert.ToInt32( rReader.ReadString() );
            data.Package03GetCount  = Convert.ToInt32( rReader.ReadString() );
            data.Price              = Convert.ToInt32( rReader.ReadString() );
            // The integer is cast to STORELIMIT without a range check, so an undefined number is
            // kept as it is.
            data.eLimit             = (STORELIMIT)Convert.ToInt32( rReader.ReadString() );
            data.iLimitValue        = Convert.ToInt32( rReader.ReadString() );

            lpCallBack.Invoke( data );

            iCurCount ++;
            if( ++iReadCount >= iReadAmount ) break;
        }
        return iCurCount;
    }
    /// <summary>
    /// Calls the base first so the inherited fields lead the text, then closes with the separator
    /// line.
    /// </summary>
    public override void DebugString( ref StringBuilder lpBuilder ) {

        base.DebugString( ref lpBuilder );
        lpBuilder.Append( "\nPackageContent01 : " + this.iPackageContent01 );
        lpBuilder.Append( "\nPackageContent02 : " + this.iPackageContent02 );
        lpBuilder.Append( "\nPackageContent03 : " + this.iPackageContent03 );
        lpBuilder.Append( "\nPackageUI_Image : " + this.PackageUI_Image );
        lpBuilder.Append( "\nPackage01GetCount : " + this.Package01GetCount );
        lpBuilder.Append( "\nPackage02GetCount : " + this.Package02GetCount );
        lpBuilder.Append( "\nPackage03GetCount : " + this.Package03GetCount );
        lpBuilder.Append( "\nPrice : " + this.Price );
        lpBuilder.Append( "\n========================" );
    }

    public static void DebugLog( PackageData data_ ) {

        StringBuilder	  sb = new StringBuilder();
        // DebugString is virtual, so a subclass instance passed here logs the text of its own
        // override.
        data_.DebugString( ref sb );
        Debug.Log( sb.ToString() );
    }
}
