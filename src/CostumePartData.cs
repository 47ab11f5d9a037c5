using System;
using System.IO;
using System.Text;
////////////////////////////////////////////////////////////////////////////////////////////////////
//
// 작성용도 : CostumePartData 관련 처리
// 작성날짜 : 2018.10.25
//
////////////////////////////////////////////////////////////////////////////////////////////////////
public class CostumePartData : CostumeData
{
    /// <summary>
    /// The class code that marks a costume part inside the ucClassCode field of the base.
    /// </summary>
    public enum COSTUMEPARTDATA : int
    {
        CLASSCODE = 1
    }

    public int                      Attribute;              // 지급방식(1 : 보상, 2 : 상점, 3: 이벤트)
    public int                      Class;                  // 착용가능한 직업(1 : 어쌔신, 2 : 글러브, 3: 거너, 4 : 건슬링거, 5 : 헌터)
    public int                      OpenState;              // 해금조건(1 : 보유금, 2 : 다이아, 3 : 스테이지)
    public int                      NomalBroadcasting;      // 소속 세트가없는 단일 의상을 구매할때 구매최댓값(변동x) 계열의 의상의 경우 일반 출시시에 구매최댓값(갯수+1) 계열의 계절한정 의상의 경우 0
    public int                      SeasonBroadcasting;     // 분류(1 : 일반, 2 : 한정, 3 : 컬렉션)
    public int                      Value00;                // ( 강화를 이용하여 수만큼 출시가능 최대 출시 가능 수량, 피버 증가수치, 강화강도 +1당 피버타임 지속시간)
    public int                      Value01;                // (일반상점, 컬렉션 : 구입 수 제한 X 한정: 구입 수 제한 O -> 한정 구입가능횟수맥시멈 값은 항상 +1 진자 구입횟수값으로계산,Value03 강화강도 by 1)  // 강화를 통해 얻은 폭발 뭉치가 X이상일 경우 오토 보너스 발동
    public int                      Value02;                // (해금의상 획득비용계수(해금조건 충족 메세지 팝업에서 수는 Value4*Value3), 치명타 증가수치, 강화강도 +1당치명타 강화 확률, 강화강도 by 1)
    public bool                     bUse;

    public CostumePartData()
    {
        // The code is set here so that code holding a base reference can recognise a part.
        m_ucClassCode = (byte)COSTUMEPARTDATA.CLASSCODE;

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
        iExplain = 0;
        Value00 = 0;
        Value01 = 0;
        Value02 = 0;
        Price = 0;
        bUse = false;
    }

    /// <summary>
    /// m_ucClassCode is not copied, so a copy made here keeps the default of 0 instead of
    /// CLASSCODE.
    /// </summary>
    public CostumePartData(CostumePartData data_)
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
        iExplain = data_.iExplain;
        Value00 = data_.Value00;
        Value01 = data_.Value01;
        Value02 = data_.Value02;
        Price = data_.Price;
        bUse = data_.bUse;
    }

    // 바이너리 시트 읽기
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<CostumePartData> lpCallBack)
    {
        // Same batching as the base table; only the column set differs.
        int iCount = 0;
        while(iCurCount < iDataAmount)
        {
            // 시트 가져오기
            CostumePartData _data = new CostumePartData();
            // Eighteen columns are read in this order, which differs from the field order of the
            // base: Attribute through SeasonBroadcasting come before OpenClass.
            _data.ID = Convert.ToInt32(rReader.ReadString());
            _data.Type = Convert.ToInt32(rReader.ReadString());
            _data.Category = Convert.ToInt32(rReader.ReadString());
            _data.Attribute = Convert.ToInt32(rReader.ReadString());
            _data.Class = Convert.ToInt32(rReader.ReadString());
            _data.OpenState = Convert.ToInt32(rReader.ReadString());
            _data.NomalBroadcasting = Convert.ToInt32(rReader.ReadString());
            _data.SeasonBroadcasting = Convert.ToInt32(rReader.ReadString());
            _data.OpenClass = Convert.ToInt32(rReader.ReadString());
            _data.UI_Image = rReader.ReadString();
            _data.PrefabName = rReader.ReadString();
            _data.iName = Convert.ToInt32(rReader.ReadString());
            _data.iExplain = Convert.ToInt32(rReader.ReadString());
            // Value00 to Value02 come between iExplain and Price in the sheet.
            _data.Value00 = Convert.ToInt32(rReader.ReadString());
            _data.Value01 = Convert.ToInt32(rReader.ReadString());
            _data.Value02 = Convert.ToInt32(rReader.ReadString());
            _data.Price = Convert.ToInt32(rReader.ReadString());
            // Any nonzero byte reads as true; a value above 255 or a non-numeric cell throws.
            _data.bUse = (Convert.ToByte(rReader.ReadString()) == 0) ? false : true;

            // 데이터 매니저에 저장
            lpCallBack(_data);

            // 증가
            iCurCount++;
            // Returns once this batch is full, or at iDataAmount.
            if (++iCount >= iReadAmount) { return iCurCount; }
        }

        return iCurCount;
    }

    // 콘솔창에 데이터 출력
    public static void DebugLog(CostumePartData data_)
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
        sbMessage.Append("\nExplain : " + data_.iExplain);
        sbMessage.Append("\nValue00 : " + data_.Value00);
        sbMessage.Append("\nValue01 : " + data_.Value01);
        sbMessage.Append("\nValue02 : " + data_.Value02);
        sbMessage.Append("\nPrice : " + data_.Price);
        sbMessage.Append("\nbUse : " + data_.bUse);
        sbMessage.Append("\n========================");

        UnityEngine.Debug.Log(sbMessage.ToString());
    }
}
