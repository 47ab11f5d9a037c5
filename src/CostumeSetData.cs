/*
 * Extends the costume base with the IDs of five part costumes and set-bonus values, and loads set
 * rows in batches from a BinaryReader whose cells are length-prefixed strings. ReadTable reads
 * fourteen integer cells in column order and stores the help text ID through iHelp, which shares
 * iComment with iExplain. It passes each new object to the callback and returns the advanced row
 * index for the next call. The constructors and DebugLog cover the set fields together with ID,
 * Type, Category, iName and iHelp.
 */
using System;
using System.IO;
using System.Text;
////////////////////////////////////////////////////////////////////////////////////////////////////
//
// 작성용도 : CostumeSetData 관련 처리
// 작성날짜 : 2018.10.24
//
////////////////////////////////////////////////////////////////////////////////////////////////////
public class CostumeSetData : CostumeData
{
    public int          h_ID;           // 머리 의상 아이디
    public int          b_ID;           // 몸 의상 아이디
    public int          l_ID;           // 다리 의상 아이디
    public int          g_ID;           // 장갑 의상 아이디
    public int          s_ID;           // 신발 의상 아이디
    public int          value;          // 세트효과가 발생하는 최소 갯수(일반은 5개 한정은 2개 등의 리그전)
    public int          iSetPotency;    // 세트를 전부 착용하였을때 기존 스테이터스에서 공격력 수치 증가
    public int          iSetValue1;     // 세트를 전부 착용하였을때 기존 스테이터스에서 치명타 수치 증가
    public int          iSetValue2;     // 세트를 전부 착용하였을때 기존 스테이터스에서 강화범위 수치 증가(효과 미구현)

    public CostumeSetData()
    {
        // The base CostumeData constructor runs before this body, so inherited fields not named
        // here, such as UI_Image and Price, already hold their defaults.
        ID = 0;
        Type = 0;
        Category = 0;
        h_ID = 0;
        b_ID = 0;
        l_ID = 0;
        g_ID = 0;
        s_ID = 0;
        iName = 0;
        iHelp = 0;
        value = 0;
        iSetPotency = 0;
        iSetValue1 = 0;
        iSetValue2 = 0;
    }

    public CostumeSetData(CostumeSetData data_)
    {
        // iHelp copies the source's iComment, which also becomes the copy's iExplain.
        ID = data_.ID;
        Type = data_.Type;
        Category = data_.Category;
        h_ID = data_.h_ID;
        b_ID = data_.b_ID;
        l_ID = data_.l_ID;
        g_ID = data_.g_ID;
        s_ID = data_.s_ID;
        iName = data_.iName;
        iHelp = data_.iHelp;
        value = data_.value;
        iSetPotency = data_.iSetPotency;
        iSetValue1 = data_.iSetValue1;
        iSetValue2 = data_.iSetValue2;
    }

    // 바이너리 시트 읽기
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<CostumeSetData> lpCallBack)
    {
        int iCount = 0;
        while(iCurCount < iDataAmount)
        {
            // 시트 읽어오기
            CostumeSetData _data = new CostumeSetData();
            // No icon or prefab cells are read for a set, so UI_Image and PrefabName keep the
            // empty strings set by the base constructor.
            _data.ID = Convert.ToInt32(rReader.ReadString());
            _data.Type = Convert.ToInt32(rReader.ReadString());
            _data.Category = Convert.ToInt32(rReader.ReadString());
            _data.h_ID = Convert.ToInt32(rReader.ReadString());
            _data.b_ID = Convert.ToInt32(rReader.ReadString());
            _data.l_ID = Convert.ToInt32(rReader.ReadString());
            _data.g_ID = Convert.ToInt32(rReader.ReadString());
            _data.s_ID = Convert.ToInt32(rReader.ReadString());
            _data.iName = Convert.ToInt32(rReader.ReadString());
            // The help ID is written through iHelp into iComment, so a later read of iExplain
            // returns the same number.
            _data.iHelp = Convert.ToInt32(rReader.ReadString());
            _data.value = Convert.ToInt32(rReader.ReadString());
            _data.iSetPotency = Convert.ToInt32(rReader.ReadString());
            _data.iSetValue1 = Convert.ToInt32(rReader.ReadString());
            _data.iSetValue2 = Convert.ToInt32(rReader.ReadString());

            // 데이터 매니저에 저장
            lpCallBack(_data);

            // 증가
            iCurCount++;
            // Because of the pre-increment, a batch ends exactly when iReadAmount rows have been
            // read in this call.
            if (++iCount >= iReadAmount) { return iCurCount; }
        }

        return iCurCount;
    }

    // 콘솔창에 데이터 출력
    public static void DebugLog(CostumeSetData data_)
    {
        StringBuilder sbMessage = new StringBuilder();
        sbMessage.Append("========================");
        sbMessage.Append("\nID : " + data_.ID);
        sbMessage.Append("\nType : " + data_.Type);
        sbMessage.Append("\nCategory : " + data_.Category);
        sbMessage.Append("\nh_ID : " + data_.h_ID);
        sbMessage.Append("\nb_ID : " + data_.b_ID);
        sbMessage.Append("\nl_ID : " + data_.l_ID);
        sbMessage.Append("\ng_ID : " + data_.g_ID);
        sbMessage.Append("\ns_ID : " + data_.s_ID);
        sbMessage.Append("\nname : " + data_.iName);
        sbMessage.Append("\nhelp : " + data_.iHelp);
        sbMessage.Append("\nvalue : " + data_.value);
        sbMessage.Append("\nSetPotency : " + data_.iSetPotency);
        sbMessage.Append("\niSetValue1 : " + data_.iSetValue1);
        sbMessage.Append("\niSetValue2 : " + data_.iSetValue2);
        sbMessage.Append("\n========================");

        UnityEngine.Debug.Log(sbMessage.ToString());
    }
}
