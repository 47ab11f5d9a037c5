/*
 * Holds one pet table row: identity, display names, text IDs, damage and timing values, a price
 * and a use flag. ReadTable reads nineteen length-prefixed strings per row in declaration order,
 * parsing integers, floats, plain strings and a byte flag. It passes each new record to a callback
 * and returns the new count of consumed rows, so loading can be split across calls. DebugLog
 * prints every field.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Globalization;

public class PetData {

    public int			ID;
    public int			Type;
    public int			Level;
    public int			iName;
    public string		UI_Image = string.Empty;
    public string		DataName = string.Empty;
    public int			iAbility;
    public int			iExplain;
    public int			DamagePercent;
    public float		SkillCoolTime;
    public int			MinDamage;
    public int			MaxDamage;
    public float		time;
    public int			Damage;
    public float		MoveTime;
    public int			Critical;
    public float		Key;
    public int			BuyPrice;
    public bool			bUse;

    public PetData() {

        ID = 0;
        Type = 0;
        Level = 0;
        iName = 0;
        UI_Image = string.Empty;
        DataName = string.Empty;
        iAbility = 0;
        iExplain = 0;
        DamagePercent = 0;
        SkillCoolTime = 0f;
        MinDamage = 0;
        MaxDamage = 0;
        time = 0f;
        Damage = 0;
        MoveTime = 0f;
        Critical = 0;
        Key = 0f;
        BuyPrice = 0;
        bUse = false;
    }

    /// <summary>
    /// Example: with iCurCount 0, iDataAmount 30 and iReadAmount 20, the first call reads 20 rows
    /// and returns 20. The next call, started at 20, reads the last 10 rows and returns 30.
    /// </summary>
    public static int ReadTable( int iCurCount, int iDataAmount, int iReadAmount, ref System.IO.BinaryReader rReader, System.Action<PetData> lpCallBack ) {

        int		iReadCount = 0;
        while( iDataAmount > iCurCount ) {

            PetData	data = new PetData ();

            // Every read consumes one column, so adding or removing a field must match the table's
            // column order exactly, or every later value is misread.
            data.ID = System.Convert.ToInt32( rReader.ReadString() );
            data.Type = System.Convert.ToInt32( rReader.ReadString() );
            data.Level = System.Convert.ToInt32( rReader.ReadString() );
            data.iName = System.Convert.ToInt32( rReader.ReadString() );
            // UI_Image and DataName are stored exactly as read, with no parsing.
            data.UI_Image = rReader.ReadString();
            data.DataName = rReader.ReadString();
            data.iAbility = System.Convert.ToInt32( rReader.ReadString() );
            data.iExplain = System.Convert.ToInt32( rReader.ReadString() );
            data.DamagePercent = Convert.ToInt32( rReader.ReadString() );
            // The float columns use Convert.ToSingle with the invariant culture, so they do not
            // depend on the device's number format.
            data.SkillCoolTime = Convert.ToSingle( rReader.ReadString(), CultureInfo.InvariantCulture );
            data.MinDamage = Convert.ToInt32( rReader.ReadString() );
            data.MaxDamage = Convert.ToInt32( rReader.ReadString() );
            data.time = Convert.ToSingle( rReader.ReadString(), CultureInfo.InvariantCulture );
            data.Damage = Convert.ToInt32( rReader.ReadString() );
            data.MoveTime = Convert.ToSingle( rReader.ReadString(), CultureInfo.InvariantCulture );
            data.Critical = Convert.ToInt32( rReader.ReadString() );
            data.Key = Convert.ToSingle( rReader.ReadString(), CultureInfo.InvariantCulture );
            data.BuyPrice = Convert.ToInt32( rReader.ReadString() );
            // Convert.ToByte limits the flag cell to 0–255, and larger or negative numbers throw
            // OverflowException. Any nonzero byte counts as true.
            data.bUse = Convert.ToByte( rReader.ReadString() ) == 0 ? false : true;

            // A new PetData is created for each row, so the callback may keep the reference.
            lpCallBack.Invoke( data );

            iCurCount ++;
            if( ++iReadCount >= iReadAmount ) break;
        }
        return iCurCount;
    }

    /// <summary>
    /// Writes all nineteen fields as one console message between separator lines.
    /// </summary>
    public static void DebugLog( PetData data_ ) {

        StringBuilder	sb = new StringBuilder ();
        sb.Append( "========================" );
        sb.Append( "\nID : " + data_.ID );
        sb.Append( "\nType : " + data_.Type );
        sb.Append( "\nLevel : " + data_.Level );
        sb.Append( "\nName : " + data_.iName );
        sb.Append( "\nUI_Image : " + data_.UI_Image );
        sb.Append( "\nDataName : " + data_.DataName );
        sb.Append( "\nAbility : " + data_.iAbility );
        sb.Append( "\nExplain : " + data_.iExplain );
        sb.Append( "\nDamagePercent : " + data_.DamagePercent );
        sb.Append( "\nSkillCoolTime : " + data_.SkillCoolTime );
        sb.Append( "\nMinDamage : " + data_.MinDamage );
        sb.Append( "\nMaxDamage : " + data_.MaxDamage );
        sb.Append( "\ntime : " + data_.time );
        sb.Append( "\nDamage : " + data_.Damage );
        sb.Append( "\nMoveTime : " + data_.MoveTime );
        sb.Append( "\nCritical : " + data_.Critical );
        sb.Append( "\nKey : " + data_.Key );
        sb.Append( "\nBuyPrice : " + data_.BuyPrice );
        sb.Append( "\nbUse : " + data_.bUse );
        sb.Append( "\n========================" );
        Debug.Log( sb.ToString() );
    }
}
