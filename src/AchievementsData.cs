/*
 * Stores one achievement row and loads rows from a BinaryReader in batches. ReadTable reads every
 * field as a length-prefixed string, converts the numeric ones with Convert.ToInt32 and passes
 * each new record to the caller's callback. The index it returns lets the caller resume with the
 * next batch.
 */
using System;
using System.Text;
using System.IO;

using UnityEngine;

public class AchievementsData {
    public int ID;
    public String Name = "";
    public String Explain = "";
    public int Value;
    public int IndemnityType;
    public int Indemnity;
    
    public AchievementsData()
    {
        ID = 0;
        Name = "";
        Explain = "";
        Value = 0;
        IndemnityType = 0;
        Indemnity = 0;

    }

    public AchievementsData(AchievementsData data_)
    {
        ID = data_.ID;
        Name = data_.Name;
        Explain = data_.Explain;
        Value = data_.Value;
        IndemnityType = data_.IndemnityType;
        Indemnity = data_.Indemnity;
    }

    /// <summary>
    /// Reads from index iCurCount until iDataAmount is reached or iReadAmount records are read,
    /// then returns the next index. Example: iCurCount 10, iDataAmount 12 and iReadAmount 5 read
    /// two records and return 12. The batch check comes after the increment, so an iReadAmount of 0
    /// or less still reads one record if any remain.
    /// </summary>
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<AchievementsData> lpCallBack)
    {
        int iReadAmountCount = 0;
        while (iCurCount < iDataAmount)
        {
            AchievementsData pDataInput = new AchievementsData();
            // Fields must appear in this order in the stream. A non-numeric ID, Value,
            // IndemnityType or Indemnity makes Convert.ToInt32 throw FormatException.
            pDataInput.ID = Convert.ToInt32(rReader.ReadString());
            pDataInput.Name = rReader.ReadString();
            pDataInput.Explain = rReader.ReadString();
            pDataInput.Value = Convert.ToInt32(rReader.ReadString());
            pDataInput.IndemnityType = Convert.ToInt32(rReader.ReadString());
            pDataInput.Indemnity = Convert.ToInt32(rReader.ReadString());

            lpCallBack.Invoke(pDataInput);

            ++iCurCount;
            if (++iReadAmountCount >= iReadAmount)
                break;
        }
        return iCurCount;
    }

    public static void DebugLog(AchievementsData data_)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("========================");
        sb.Append("\nID : " + data_.ID);
        sb.Append("\nName : " + data_.Name);
        sb.Append("\nExplain : " + data_.Explain);
        sb.Append("\nValue : " + data_.Value);
        sb.Append("\nIndemnityType : " + data_.IndemnityType);
        sb.Append("\nIndemnity : " + data_.Indemnity);
        sb.Append("\n========================");
        Debug.Log(sb.ToString());
    }
}
