/*
 * Holds one gacha table row that links an ID to a PetID, an iPetName value and an integer
 * Probability. Reads such rows in batches from a binary table file and hands each row to a
 * callback.
 */
using System;
using System.IO;
using System.Text;

public class GachaData
{
    public int ID;
    public int PetID;
    public int iPetName;
    public int Probability;

    public GachaData()
    {
        ID = 0;
        PetID = 0;
        iPetName = 0;
        Probability = 0;
    }

    public GachaData(GachaData data_)
    {
        ID = data_.ID;
        PetID = data_.PetID;
        iPetName = data_.iPetName;
        Probability = data_.Probability;
    }

    /// <summary>
    /// Reads four integer fields per row, in the order ID, PetID, iPetName, Probability. Rows
    /// handed to the callback before a parse failure stay delivered. The exception ends the call
    /// before it returns the new position.
    /// </summary>
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<GachaData> lpCallBack)
    {
        int iReadCount = 0;
        while (iCurCount < iDataAmount)
        {
            GachaData data = new GachaData();
            data.ID = Convert.ToInt32(rReader.ReadString());
            data.PetID = Convert.ToInt32(rReader.ReadString());
            data.iPetName = Convert.ToInt32(rReader.ReadString());
            data.Probability = Convert.ToInt32(rReader.ReadString());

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

    public static void DebugLog(GachaData data_)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("========================");
        sb.Append("\nID : " + data_.ID);
        sb.Append("\nPetID : " + data_.PetID);
        sb.Append("\nPetName : " + data_.iPetName);
        sb.Append("\nProbability : " + data_.Probability);
        sb.Append("\n========================");
        UnityEngine.Debug.Log(sb.ToString());
    }
}
