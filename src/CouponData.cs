/*
 * Holds one coupon table row with an ID, a code and indemnity values, and reads such rows from a
 * binary table file. ReadTable parses four length-prefixed strings per row in a fixed order and
 * passes each row to the callback. It stops at the table's total or the per-call batch size and
 * returns the new position.
 */
using System;
using System.IO;
using System.Text;

public class CouponData
{
    public int ID;
    public string Code = string.Empty;
    public int IndemnityType;
    public int Indemnity;

    public CouponData()
    {
        ID = 0;
        Code = string.Empty;
        IndemnityType = 0;
        Indemnity = 0;
    }

    public CouponData(CouponData data_)
    {
        ID = data_.ID;
        Code = data_.Code;
        IndemnityType = data_.IndemnityType;
        Indemnity = data_.Indemnity;        
    }

    /// <summary>
    /// A call from position 0 with iReadAmount 2 and iDataAmount 3 reads two rows and returns 2.
    /// The next call reads the last row and returns 3.
    /// </summary>
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<CouponData> lpCallBack)
    {
        int iReadCount = 0;
        while (iCurCount < iDataAmount)
        {
            CouponData data = new CouponData();
            data.ID = Convert.ToInt32(rReader.ReadString());
            data.Code = rReader.ReadString();
            data.IndemnityType = Convert.ToInt32(rReader.ReadString());
            data.Indemnity = Convert.ToInt32(rReader.ReadString());            
            
            lpCallBack(data);
            iCurCount++;
            iReadCount++;

            if (iReadCount >= iReadAmount)
            {
                break;
            }
        }

        return iCurCount;
    }

    public static void DebugLog(CouponData data_)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("\n========================");
        sb.Append("\nID : " + data_.ID);
        sb.Append("\nCode : " + data_.Code);
        sb.Append("\nIndemnityType : " + data_.IndemnityType);
        sb.Append("\nIndemnity : " + data_.Indemnity);
        sb.Append("\n========================");
        UnityEngine.Debug.Log(sb.ToString());
    }
    
}
