/*
 * Holds one upgrade table row (ID, level, category, growth value and two material type/price
 * pairs) and loads rows in batches from a BinaryReader whose cells are length-prefixed strings.
 * ReadTable converts every cell with Convert.ToInt32 in column order, passes each new object to
 * the callback and returns the row index it reached. Repeated calls with the returned value
 * therefore walk the whole table. The copy constructor copies all eight fields, and DebugLog
 * prints them to the Unity console.
 */
using System;
using System.IO;
using System.Text;
////////////////////////////////////////////////////////////////////////////////////////////////////
//
// 작성용도 : CUpgradeData 관련 처리
// 작성날짜 : 2018.10.25
//
////////////////////////////////////////////////////////////////////////////////////////////////////
public class CUpgradeData
{
    public int      ID;             // 업그레이드 아이디
    public int      Level;          // 업그레이드 레벨 // 현재 max레벨은 100 이다.
    public int      Category;       // 업그레이드 종류
    public int      UpValue;        // 업그레이드로 성장하는 값
    public int      BuyType_0;      // 업그레이드 재료타입_0
    public int      BuyPrice_0;     // 업그레이드 재료수_0
    public int      BuyType_1;      // 업그레이드 재료타입_1
    public int      BuyPrice_1;     // 업그레이드 재료수_1

    // 생성자
    public CUpgradeData()
    {
        ID = 0;
        Level = 0;
        Category = 0;
        UpValue = 0;
        BuyType_0 = 0;
        BuyPrice_0 = 0;
        BuyType_1 = 0;
        BuyPrice_1 = 0;
    }

    // 복사생성자
    public CUpgradeData(CUpgradeData data_)
    {
        ID = data_.ID;
        Level = data_.Level;
        Category = data_.Category;
        UpValue = data_.UpValue;
        BuyType_0 = data_.BuyType_0;
        BuyPrice_0 = data_.BuyPrice_0;
        BuyType_1 = data_.BuyType_1;
        BuyPrice_1 = data_.BuyPrice_1;
    }

    // 바이너리 시트 읽기
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<CUpgradeData> lpCallBack)
    {
        // For example, iCurCount 95, iDataAmount 100 and iReadAmount 10 read rows 95 to 99 and
        // return 100; a further call then reads nothing.
        int iCount = 0;
        while(iCurCount < iDataAmount)
        {
            // 시트 가져오기
            CUpgradeData _data = new CUpgradeData();
            _data.ID = Convert.ToInt32(rReader.ReadString());
            _data.Level = Convert.ToInt32(rReader.ReadString());
            _data.Category = Convert.ToInt32(rReader.ReadString());
            _data.UpValue = Convert.ToInt32(rReader.ReadString());
            // Each material pair is read as type, then price, with _0 before _1, to match the
            // column order; swapping these lines would quietly exchange type and price values.
            _data.BuyType_0 = Convert.ToInt32(rReader.ReadString());
            _data.BuyPrice_0 = Convert.ToInt32(rReader.ReadString());
            _data.BuyType_1 = Convert.ToInt32(rReader.ReadString());
            _data.BuyPrice_1 = Convert.ToInt32(rReader.ReadString());

            // 데이터 매니저에 저장
            lpCallBack(_data);

            // 증가
            iCurCount++;
            // Because of the pre-increment, iCount already includes the current row when it is
            // compared, so a full batch reads exactly iReadAmount rows.
            if (++iCount >= iReadAmount) { return iCurCount; }
        }

        return iCurCount;
    }

    // 콘솔창에 데이터 출력
    public static void DebugLog(CUpgradeData data_)
    {
        StringBuilder sbMessage = new StringBuilder();
        sbMessage.Append("========================");
        sbMessage.Append("\nID : " + data_.ID);
        sbMessage.Append("\nLevel : " + data_.Level);
        sbMessage.Append("\nCategory : " + data_.Category);
        sbMessage.Append("\nUpValue : " + data_.UpValue);
        sbMessage.Append("\nBuyType_0 : " + data_.BuyType_0);
        sbMessage.Append("\nBuyPrice_0 : " + data_.BuyPrice_0);
        sbMessage.Append("\nBuyType_1 : " + data_.BuyType_1);
        sbMessage.Append("\nBuyPrice_1 : " + data_.BuyPrice_1);
        sbMessage.Append("\n========================");

        UnityEngine.Debug.Log(sbMessage.ToString());
    }
}
