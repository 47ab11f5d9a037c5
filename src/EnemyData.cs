/*
 * Holds one enemy table row keyed by ID and Level, with HP, attack, experience and coin values for
 * normal and boss enemies. ReadTable reads rows in batches from a binary table file and passes
 * each row to a callback. DebugLog prints one row to the Unity console.
 */
using System;
using System.IO;
using System.Text;

public class EnemyData
{
    public int ID;
    public int Level;
    /// <summary>
    /// The Big values stay as the strings read from the table and are never parsed here. "0" is the
    /// default for a row that has not been read.
    /// </summary>
    public string BigHP = "0";
    public string BigBOSSHP = "0";
    public string BigAttack = "0";
    public string BigBOSSAttack = "0";
    public string BigExp = "0";
    public string BigBOSSExp = "0";
    public string BigCOIN = "0";

    public EnemyData()
    {
        ID = 0;
        Level = 0;
        BigHP = "0";
        BigBOSSHP = "0";
        BigAttack = "0";
        BigBOSSAttack = "0";
        BigExp = "0";
        BigBOSSExp = "0";
        BigCOIN = "0";
    }

    public EnemyData(EnemyData data_)
    {
        ID = data_.ID;
        Level = data_.Level;
        BigHP = data_.BigHP;
        BigBOSSHP = data_.BigBOSSHP;
        BigAttack = data_.BigAttack;
        BigBOSSAttack = data_.BigBOSSAttack;
        BigExp = data_.BigExp;
        BigBOSSExp = data_.BigBOSSExp;
        BigCOIN = data_.BigCOIN;
    }

    /// <summary>
    /// ID and Level are parsed with Convert.ToInt32, which throws on text that is not an integer.
    /// The seven Big strings are stored unchanged in file order, so that order must match the
    /// table. Returns iCurCount advanced by the number of rows read.
    /// </summary>
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<EnemyData> lpCallBack)
    {
        int iReadCount = 0;
        while (iCurCount < iDataAmount)
        {
            EnemyData data = new EnemyData();
            data.ID = Convert.ToInt32(rReader.ReadString());
            data.Level = Convert.ToInt32(rReader.ReadString());
            data.BigHP = rReader.ReadString();
            data.BigBOSSHP = rReader.ReadString();
            data.BigAttack = rReader.ReadString();
            data.BigBOSSAttack = rReader.ReadString();
            data.BigExp = rReader.ReadString();
            data.BigBOSSExp = rReader.ReadString();
            data.BigCOIN = rReader.ReadString();
            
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

    public static void DebugLog(EnemyData data_)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("========================");
        sb.Append("\nLevel : " + data_.Level);
        sb.Append("\nBigHP : " + data_.BigHP);
        sb.Append("\nBigBOSSHP : " + data_.BigBOSSHP);
        sb.Append("\nBigAttack : " + data_.BigAttack);
        sb.Append("\nBigBOSSAttack : " + data_.BigBOSSAttack);
        sb.Append("\nBigExp : " + data_.BigExp);
        sb.Append("\nBigBOSSExp : " + data_.BigBOSSExp);
        sb.Append("\nBigCOIN : " + data_.BigCOIN);
        sb.Append("\n=========================");
        UnityEngine.Debug.Log(sb.ToString());
    }    
    
}
