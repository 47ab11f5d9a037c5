/*
 * Holds one weapon record from a binary table and builds such records from a stream of strings.
 * ReadTable reads records in sequence from a BinaryReader and hands each finished WeaponData to a
 * callback. It stops after a batch size or at the table's end, and returns the position so a later
 * call can carry on. DebugLog writes one record's fields to the Unity console.
 */
using SharpBag.Math;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class WeaponData
{
    public class INFO
    {
        public BigDecimal BigDamage = new BigDecimal();
        public BigDecimal BigCost = new BigDecimal();
    }

    //BaseValue
    public int ID;
    public int Level;
    public int iName;
    public string UI_Image = string.Empty;
    public string DataName = string.Empty;
    /// <summary>
    /// ReadTable fills this with five damage and cost pairs, in file order.
    /// </summary>
    public List<INFO> info = new List<INFO>();

    //Option
    public int iOpenClass;

    public WeaponData()
    {
        ID = 0;
        Level = 0;
        iName = 0;
        UI_Image = string.Empty;
        DataName = string.Empty;
        info = new List<INFO>();


        //Option
        iOpenClass = 0;
    }
    public WeaponData(WeaponData data_)
    {
        ID = data_.ID;
        Level = data_.Level;
        iName = data_.iName;
        UI_Image = data_.UI_Image;
        DataName = data_.DataName;
        // The list is shared with data_, not copied, so edits to its entries show in both objects.
        info = data_.info;

        //Option
        iOpenClass = 0;
    }

    /// <summary>
    /// Reads from iCurCount until iDataAmount or until iReadAmount records are read in this call.
    /// For example, 0, 10 and 4 return 4, then 8, then 10. If iReadAmount is zero or less, one
    /// record is still read. If iCurCount is already at iDataAmount, nothing is read.
    /// </summary>
    public static int ReadTable
        (
                int iCurCount,
                int iDataAmount,
                int iReadAmount,
                ref BinaryReader rReader,
                Action<WeaponData> lpCallBack
        )
    {
        int iPickCount = 0;
        while (iCurCount < iDataAmount)
        {
            WeaponData pData = new WeaponData();
            // Every field is stored as a string, and Convert.ToInt32 throws on text that is not a
            // number. The 16 reads per record must match the file's order exactly.
            pData.ID = Convert.ToInt32(rReader.ReadString());
            pData.Level = Convert.ToInt32(rReader.ReadString());
            pData.iName = Convert.ToInt32(rReader.ReadString());
            pData.UI_Image = rReader.ReadString();
            pData.DataName = rReader.ReadString();

            INFO pInfo = new INFO();
            pInfo.BigDamage = BigDecimal.ParseExponent(rReader.ReadString());
            pInfo.BigCost = BigDecimal.ParseExponent(rReader.ReadString());
            pData.info.Add(pInfo);

            pInfo = new INFO();
            pInfo.BigDamage = BigDecimal.ParseExponent(rReader.ReadString());
            pInfo.BigCost = BigDecimal.ParseExponent(rReader.ReadString());
            pData.info.Add(pInfo);

            pInfo = new INFO();
            pInfo.BigDamage = BigDecimal.ParseExponent(rReader.ReadString());
            pInfo.BigCost = BigDecimal.ParseExponent(rReader.ReadString());
            pData.info.Add(pInfo);

            pInfo = new INFO();
            pInfo.BigDamage = BigDecimal.ParseExponent(rReader.ReadString());
            pInfo.BigCost = BigDecimal.ParseExponent(rReader.ReadString());
            pData.info.Add(pInfo);

            pInfo = new INFO();
            pInfo.BigDamage = BigDecimal.ParseExponent(rReader.ReadString());
            pInfo.BigCost = BigDecimal.ParseExponent(rReader.ReadString());
            pData.info.Add(pInfo);

            pData.iOpenClass = Convert.ToInt32(rReader.ReadString());

            // The callback owns the new object; ReadTable keeps no reference to it.
            lpCallBack(pData);

            ++iCurCount;
            if (++iPickCount >= iReadAmount)
            {
                return iCurCount;
            }
        }//end while

        return iCurCount;
    }//end ReadTable
    public static void DebugLog(WeaponData data_)
    {
        StringBuilder pBuilder = new StringBuilder();

        pBuilder.Append("\n========================");
        pBuilder.Append("\nID : " + data_.ID);
        pBuilder.Append("\nLevel : " + data_.Level);
        pBuilder.Append("\nName : " + data_.iName);
        pBuilder.Append("\nUI_Image : " + data_.UI_Image);
        pBuilder.Append("\nDataName : " + data_.DataName);

        // Loops over info.Count rather than five, so records built by hand with other counts still
        // print.
        for (int i = 0; i < data_.info.Count; ++i)
        {
            pBuilder.AppendFormat("\ninfo[{0}].BigDamage : {1}", i, data_.info[i].BigDamage);
            pBuilder.AppendFormat("\ninfo[{0}].BigCost : {1}", i, data_.info[i].BigCost);
        }

        pBuilder.Append("\nOpenClass : " + data_.iOpenClass);

        pBuilder.Append("\n========================");
        Debug.Log(pBuilder.ToString());
    }//end DebugLog
};//end class WeaponData
