/*
 * Holds one attendance reward row (ID, day, reward type, amount) and reads such rows in batches
 * from a BinaryReader whose cells are length-prefixed strings. ReadTable converts all four cells
 * with Convert.ToInt32, passes each row to the callback and returns the updated row index, which
 * the caller feeds back in to continue. DebugLog prints a row to the Unity console.
 */
using System;
using System.IO;
using System.Text;
////////////////////////////////////////////////////////////////////////////////////////////////////
//
// 작성용도 : AttendanceData 관련 처리
// 작성날짜 : 2018.10.25
//
////////////////////////////////////////////////////////////////////////////////////////////////////
public class AttendanceData
{
    public int      ID;             // 출석관리 ID/ 총 28일
    public int      Day;            // 출석관리 출석일수(1 day -> 7day 정규화)
    public int      Type;           // 출석관리 재화타입
    public int      Count;          // 출석관리 보상

    // 생성자
    public AttendanceData()
    {
        ID = 0;
        Day = 0;
        Type = 0;
        Count = 0;
    }

    // 복사생성자
    public AttendanceData(AttendanceData data_)
    {
        ID = data_.ID;
        Day = data_.Day;
        Type = data_.Type;
        Count = data_.Count;
    }

    // 바이너리 시트 읽기
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<AttendanceData> lpCallBack)
    {
        int iCount = 0;
        // If iCurCount is already at or past iDataAmount, nothing is read and the same index comes
        // back unchanged.
        while(iCurCount < iDataAmount)
        {
            // 시트 가져오기
            AttendanceData _data = new AttendanceData();
            // Non-numeric cell text makes Convert.ToInt32 throw FormatException, which ends the
            // batch with the reader in the middle of a row.
            _data.ID = Convert.ToInt32(rReader.ReadString());
            _data.Day = Convert.ToInt32(rReader.ReadString());
            _data.Type = Convert.ToInt32(rReader.ReadString());
            _data.Count = Convert.ToInt32(rReader.ReadString());

            // 데이터 매니저에 저장
            lpCallBack(_data);

            // 증가
            iCurCount++;
            if (++iCount >= iReadAmount) { return iCurCount; }
        }

        return iCurCount;
    }

    // 콘솔창에 데이터 출력
    public static void DebugLog(AttendanceData data_)
    {
        StringBuilder sbMessage = new StringBuilder();
        sbMessage.Append("========================");
        sbMessage.Append("\nID : " + data_.ID);
        sbMessage.Append("\nDay : " + data_.Day);
        sbMessage.Append("\nType : " + data_.Type);
        sbMessage.Append("\nCount : " + data_.Count);
        sbMessage.Append("\n========================");

        UnityEngine.Debug.Log(sbMessage.ToString());
    }
}
