/*
 * Holds one cloak table row (classification codes, broadcasting limits, the icon and prefab
 * resource names, text IDs, a value and a price) and loads rows in batches from a BinaryReader
 * whose cells are length-prefixed strings. ReadTable reads sixteen cells in column order and
 * converts all but UI_Image and PrefabName with Convert.ToInt32. It passes each object to the
 * callback and returns the row index it reached, so the caller can resume from there. The copy
 * constructor copies every field, and DebugLog prints them to the Unity console.
 */
using System;
using System.IO;
using System.Text;
////////////////////////////////////////////////////////////////////////////////////////////////////
//
// 작성용도 : CloakData 관련 처리
// 작성날짜 : 2018.10.24
//
////////////////////////////////////////////////////////////////////////////////////////////////////
public class CloakData
{
    public int      ID;
    public int      Type;
    public int      Category;
    public int      Attribute;
    public int      Class;
    public int      OpenState;
    public int      NomalBroadcasting;
    public int      SeasonBroadcasting;
    public int      OpenClass;
    /// <summary>
    /// The two resource names are the only string fields; every other field is an integer code or
    /// amount parsed from text.
    /// </summary>
    public string   UI_Image = string.Empty;
    public string   PrefabName = string.Empty;
    public int      iName;
    public int      iExplain_0;
    public int      iExplain_1;
    public int      Value;
    public int      Price;

    // 생성자
    public CloakData()
    {
        ID = 0;
        Type = 0;
        Category = 0;
        Attribute = 0;
        Class = 0;
        OpenState = 0;
        NomalBroadcasting = 0;
        SeasonBroadcasting = 0;
        OpenClass = 0;
        UI_Image = string.Empty;
        PrefabName = string.Empty;
        iName = 0;
        iExplain_0 = 0;
        iExplain_1 = 0;
        Value = 0;
        Price = 0;
    }

    // 복사생성자
    public CloakData(CloakData data_)
    {
        ID = data_.ID;
        Type = data_.Type;
        Category = data_.Category;
        Attribute = data_.Attribute;
        Class = data_.Class;
        OpenState = data_.OpenState;
        NomalBroadcasting = data_.NomalBroadcasting;
        SeasonBroadcasting = data_.SeasonBroadcasting;
        OpenClass = data_.OpenClass;
        UI_Image = data_.UI_Image;
        PrefabName = data_.PrefabName;
        iName = data_.iName;
        iExplain_0 = data_.iExplain_0;
        iExplain_1 = data_.iExplain_1;
        Value = data_.Value;
        Price = data_.Price;
    }

    // 바이너리 시트 읽기
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<CloakData> lpCallBack)
    {
        int iCount = 0;
        // Each pass builds a fresh CloakData and never reuses it, so the callback can keep the
        // object it receives.
        while(iCurCount < iDataAmount)
        {
            // 시트 읽어오기
            CloakData _data = new CloakData();
            // Numeric cells go through Convert.ToInt32, which throws FormatException on
            // non-numeric text and OverflowException for values beyond the int range.
            _data.ID = Convert.ToInt32(rReader.ReadString());
            _data.Type = Convert.ToInt32(rReader.ReadString());
            _data.Category = Convert.ToInt32(rReader.ReadString());
            _data.Attribute = Convert.ToInt32(rReader.ReadString());
            _data.Class = Convert.ToInt32(rReader.ReadString());
            _data.OpenState = Convert.ToInt32(rReader.ReadString());
            _data.NomalBroadcasting = Convert.ToInt32(rReader.ReadString());
            _data.SeasonBroadcasting = Convert.ToInt32(rReader.ReadString());
            _data.OpenClass = Convert.ToInt32(rReader.ReadString());
            // The two string cells are stored exactly as read, with no trimming or conversion, and
            // come between OpenClass and iName in the column order.
            _data.UI_Image = rReader.ReadString();
            _data.PrefabName = rReader.ReadString();
            _data.iName = Convert.ToInt32(rReader.ReadString());
            _data.iExplain_0 = Convert.ToInt32(rReader.ReadString());
            _data.iExplain_1 = Convert.ToInt32(rReader.ReadString());
            _data.Value = Convert.ToInt32(rReader.ReadString());
            _data.Price = Convert.ToInt32(rReader.ReadString());

            // 데이터 매니저에 저장
            lpCallBack(_data);

            // 증가
            iCurCount++;
            // After iReadAmount rows in this call the method returns early; for example, iCurCount
            // 0, iDataAmount 7 and iReadAmount 3 return 3, then 6, then 7.
            if (++iCount >= iReadAmount) { return iCurCount; }
        }

        return iCurCount;
    }

    // 콘솔창에 데이터 출력
    public static void DebugLog(CloakData data_)
    {
        StringBuilder sbMessage = new StringBuilder();
        sbMessage.Append("========================");
        sbMessage.Append("\nID : " + data_.ID);
        sbMessage.Append("\nType : " + data_.Type);
        sbMessage.Append("\nCategory : " + data_.Category);
        sbMessage.Append("\nAttribute : " + data_.Attribute);
        sbMessage.Append("\nClass : " + data_.Class);
        sbMessage.Append("\nOpenState : " + data_.OpenState);
        sbMessage.Append("\nNomalBroadcasting : " + data_.NomalBroadcasting);
        sbMessage.Append("\nSeasonBroadcasting : " + data_.SeasonBroadcasting);
        sbMessage.Append("\nOpenClass : " + data_.OpenClass);
        sbMessage.Append("\nUI_Image : " + data_.UI_Image);
        sbMessage.Append("\nPrefabName : " + data_.PrefabName);
        sbMessage.Append("\nName : " + data_.iName);
        // Both explanation IDs carry the label Explain in the log, iExplain_0 first and then
        // iExplain_1.
        sbMessage.Append("\nExplain : " + data_.iExplain_0);
        sbMessage.Append("\nExplain : " + data_.iExplain_1);
        sbMessage.Append("\nValue : " + data_.Value);
        sbMessage.Append("\nPrice : " + data_.Price);
        sbMessage.Append("\n========================");

        UnityEngine.Debug.Log(sbMessage.ToString());
    }
}
