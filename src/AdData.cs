/*
 * Holds one ad table row (ID, name, reward type and amount, URL) and loads rows in batches from a
 * BinaryReader in which every cell is a length-prefixed string. ReadTable builds one AdData per
 * row, converts the numeric cells with Convert.ToInt32 and passes each row to the caller's
 * callback. It returns the updated row index, so the next call picks up where this one stopped.
 * DebugLog formats one row for the Unity console.
 */
using System;
using System.IO;
using System.Text;
////////////////////////////////////////////////////////////////////////////////////////////////////
//
// 작성용도 : AdData 관련 처리
// 작성날짜 : 2018.10.09
//
////////////////////////////////////////////////////////////////////////////////////////////////////
public class AdData
{
    public int      ID;
    public string   Name = string.Empty;
    public int      RewardType;
    public int      Reward;
    public string   URL = string.Empty;

    // 생성자
    public AdData()
    {
        ID = 0;
        Name = string.Empty;
        RewardType = 0;
        Reward = 0;
        URL = string.Empty;
    }

    // 복사생성자
    public AdData(AdData data_)
    {
        ID = data_.ID;
        Name = data_.Name;
        RewardType = data_.RewardType;
        Reward = data_.Reward;
        URL = data_.URL;
    }

    // 바이너리 시트 읽기
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<AdData> lpCallBack)
    {
        // iCount counts only the rows read in this call, while iCurCount is the row index across
        // calls; for example, 25 rows with iReadAmount 10 return 10, then 20, then 25.
        int iCount = 0;
        while (iCurCount < iDataAmount)
        {
            // 시트 가져오기
            AdData _data = new AdData();
            // Cells are read in column order, so reading one cell more or fewer shifts every later
            // field and every later row.
            _data.ID            = Convert.ToInt32(rReader.ReadString());
            _data.Name          = rReader.ReadString();
            _data.RewardType    = Convert.ToInt32(rReader.ReadString());
            _data.Reward        = Convert.ToInt32(rReader.ReadString());
            _data.URL           = rReader.ReadString();

            // 데이터 매니저에 저장
            lpCallBack(_data);

            // 증가
            iCurCount++;
            if (++iCount >= iReadAmount) { return iCurCount; }
        }

        return iCurCount;
    }

    // 콘솔창에 데이터 출력
    public static void DebugLog(AdData data_)
    {
        StringBuilder sbMessage = new StringBuilder();
        sbMessage.Append("========================");
        sbMessage.Append("\nID : " + data_.ID);
        sbMessage.Append("\nName : " + data_.Name);
        sbMessage.Append("\nRewardType : " + data_.RewardType);
        sbMessage.Append("\nReward : " + data_.Reward);
        sbMessage.Append("\nURL : " + data_.URL);
        sbMessage.Append("\n========================");

        UnityEngine.Debug.Log(sbMessage.ToString());
    }
}
