/*
 * Base costume row: public fields hold the data, and the PascalCase properties are aliases that
 * read and write those same fields. ReadTable fills a new CostumeData from nine length-prefixed
 * string cells of a BinaryReader through the properties. It passes each object to the callback and
 * returns the advanced row index, so loading can continue in later calls. The class code lives in
 * a protected byte that derived classes set and callers read through ucClassCode. DebugLog prints
 * the fields to the Unity console.
 */
using System;
using System.IO;
using System.Text;
////////////////////////////////////////////////////////////////////////////////////////////////////
//
// 작성용도 : CostumeData 관련 처리
// 작성날짜 : 2018.10.24
//
////////////////////////////////////////////////////////////////////////////////////////////////////
public class CostumeData
{
    /// <summary>
    /// Stays 0 for a plain CostumeData; a derived constructor writes its own code here, for example
    /// CostumePartData stores 1.
    /// </summary>
    protected byte  m_ucClassCode;

    public byte     ucClassCode { get { return m_ucClassCode; } }

    public int      ID
    {
        get { return iID; }
        set { iID = value; }
    }
    public int      Type
    {
        get { return iType; }
        set { iType = value; }
    }
    public int      Category
    {
        get { return iCategory; }
        set { iCategory = value; }
    }
    /// <summary>
    /// OpenClass maps to iLimit and UI_Image maps to strIconCode, so the property and field names
    /// differ while both reach the same storage.
    /// </summary>
    public int      OpenClass
    {
        get { return iLimit; }
        set { iLimit = value; }
    }
    public string   UI_Image
    {
        get { return strIconCode; }
        set { strIconCode = value; }
    }
    public string   PrefabName
    {
        get { return strPrefabName; }
        set { strPrefabName = value; }
    }
    /// <summary>
    /// iExplain and iHelp both read and write iComment, so setting one changes the other.
    /// </summary>
    public int      iExplain
    {
        get { return iComment; }
        set { iComment = value; }
    }
    public int      Price
    {
        get { return iPrice; }
        set { iPrice = value; }
    }

    public int      iHelp
    {
        get { return iComment; }
        set { iComment = value; }
    }

    public int                      iID;                // 복장 아이디
    public int                      iType;              // 복장의 종류
    public int                      iCategory;          // 코스츔의 재질에 대한 분류(1 : 일반, 2 : 밀리터리, 3 : 고급)
    public int                      iLimit;             // 코스츔의 계열의 무기별 종류(1 : 어쌔신, 2 : 글러브, 3 : 거너, 4 : 건슬링거, 5 : 헌터)
    public int                      iPrice;             // (다중)  //출시될때 만 구매가능하며, 이후에는 구매불가. 단일 출시시에는 값없음
    public int                      iName;
    public string                   strPrefabName = string.Empty;
    public string                   strIconCode = string.Empty;
    public int                      iComment;           // 스테이지에서 등장한다는 설명, 세트일때는 세트의 설명이 들어간다.

    // 생성자
    public CostumeData()
    {
        // Assigning through the properties resets the backing fields; iName has no property and is
        // set directly.
        ID = 0;
        Type = 0;
        Category = 0;
        OpenClass = 0;
        UI_Image = string.Empty;
        PrefabName = string.Empty;
        iName = 0;
        iExplain = 0;
        Price = 0;
    }

    // 복사생성자
    public CostumeData(CostumeData data_)
    {
        // The copy goes through the properties, which write the same backing fields that direct
        // field access would.
        ID = data_.ID;
        Type = data_.Type;
        Category = data_.Category;
        OpenClass = data_.OpenClass;
        UI_Image = data_.UI_Image;
        PrefabName = data_.PrefabName;
        iName = data_.iName;
        iExplain = data_.iExplain;
        Price = data_.Price;
    }

    // 바이너리 시트 읽기
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<CostumeData> lpCallBack)
    {
        int iCount = 0;
        // Batching works as in the other tables: reading stops at iDataAmount or after iReadAmount
        // rows in this call, and the returned index is where the next call starts.
        while(iCurCount < iDataAmount)
        {
            // 시트 읽어오기
            CostumeData _data = new CostumeData();
            _data.ID = Convert.ToInt32(rReader.ReadString());
            _data.Type = Convert.ToInt32(rReader.ReadString());
            _data.Category = Convert.ToInt32(rReader.ReadString());
            _data.OpenClass = Convert.ToInt32(rReader.ReadString());
            _data.UI_Image = rReader.ReadString();
            _data.PrefabName = rReader.ReadString();
            _data.iName = Convert.ToInt32(rReader.ReadString());
            _data.iExplain = Convert.ToInt32(rReader.ReadString());
            _data.Price = Convert.ToInt32(rReader.ReadString());

            // 데이터 매니저에 저장
            lpCallBack(_data);

            // 증가
            iCurCount++;
            if (++iCount >= iReadAmount) { return iCurCount; }
        }

        return iCurCount;
    }

    // 콘솔창에 데이터 출력
    public static void DebugLog(CostumeData data_)
    {
        // The Name and Explain lines show iName and iComment, the latter read through iExplain.
        StringBuilder sbMessage = new StringBuilder();
        sbMessage.Append("========================");
        sbMessage.Append("\nID : " + data_.ID);
        sbMessage.Append("\nType : " + data_.Type);
        sbMessage.Append("\nCategory : " + data_.Category);
        sbMessage.Append("\nOpenClass : " + data_.OpenClass);
        sbMessage.Append("\nUI_Image : " + data_.UI_Image);
        sbMessage.Append("\nPrefabName : " + data_.PrefabName);
        sbMessage.Append("\nName : " + data_.iName);
        sbMessage.Append("\nExplain : " + data_.iExplain);
        sbMessage.Append("\nPrice : " + data_.Price);
        sbMessage.Append("\n========================");

        UnityEngine.Debug.Log(sbMessage.ToString());
    }
}
