/*
 * Describes artifacts and their per-level data, and loads artifact rows in batches from a
 * BinaryReader whose cells are all length-prefixed strings. ReadTable parses each row into a new
 * ArtifactData: integers with Convert.ToInt32, the three stat columns as float or double, the
 * price into a SharpBag BigDecimal and the last column into bUse. It then passes the row to the
 * callback and returns the advanced row index, so a later call continues from there. ArtifactLevel
 * separately holds an ID, a stat and a BigDecimal price, and nothing in this file fills it.
 * DebugLog writes every field of one artifact to the Unity console.
 */
using System;
using System.IO;
using System.Globalization;
using System.Text;
using SharpBag.Math;
////////////////////////////////////////////////////////////////////////////////////////////////////
//
// 작성용도 : ArtifactData 관련 처리
// 작성날짜 : 2018.10.29
//
////////////////////////////////////////////////////////////////////////////////////////////////////
public class ArtifactLevel : object
{
    public int                                  iID;            // 아티펙트 ID
    public double                               dStat;          // 아티펙트 스텟
    public SharpBag.Math.BigDecimal             mBuyPrice = new SharpBag.Math.BigDecimal();
}

public class ArtifactData
{
    public int                                  ID;             // 아티펙트 ID
    public int                                  Sort;           // 아티펙트 공격 방식
    public int                                  iName;          // 아티펙트 명
    public string                               UI_Image = string.Empty;
    // 아티펙트 아이콘 이미지 : 리소스 경로
    public int                                  iExplain;       // 아티펙트 설명
    public float                                Stat;           // 아티펙트 기본 스탯
    public double                               LevelStat;      // 아티펙트 레벨당 스탯
    public float                                LevelUpIncrease;// 아티펙트 레벨업 시 스탯 증가치
    public int                                  MaxLevel;       // 아티펙트 최대 레벨
    public int                                  BuyType;        // 레벨업 재화타입_0
    public SharpBag.Math.BigDecimal             BuyPrice = new SharpBag.Math.BigDecimal();            // 레벨업 재화 가격
    public int                                  BuyPriceIncrease;// 레벨업 재화 증가치
    public bool                                 bUse;

    // 생성자
    public ArtifactData()
    {
        ID = 0;
        Sort = 0;
        iName = 0;
        UI_Image = string.Empty;
        iExplain = 0;
        Stat = 0;
        LevelStat = 0;
        LevelUpIncrease = 0;
        MaxLevel = 0;
        BuyType = 0;
        BuyPrice = new SharpBag.Math.BigDecimal();
        BuyPriceIncrease = 0;
        bUse = false;
    }

    // 복사생성자
    public ArtifactData(ArtifactData data_)
    {
        ID = data_.ID;
        Sort = data_.Sort;
        iName = data_.iName;
        UI_Image = data_.UI_Image;
        iExplain = data_.iExplain;
        Stat = data_.Stat;
        LevelStat = data_.LevelStat;
        LevelUpIncrease = data_.LevelUpIncrease;
        MaxLevel = data_.MaxLevel;
        BuyType = data_.BuyType;
        BuyPrice = data_.BuyPrice;
        BuyPriceIncrease = data_.BuyPriceIncrease;
        bUse = data_.bUse;
    }

    // 바이너리 시트 읽기
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<ArtifactData> lpCallBack)
    {
        int iCount = 0;
        // The loop stops when iCurCount reaches iDataAmount or after iReadAmount rows in this
        // call. With iReadAmount of 0 or less, one row is still read, because the check comes
        // after the first row.
        while(iCurCount < iDataAmount)
        {
            // 시트 가져오기
            ArtifactData _data = new ArtifactData();
            _data.ID = Convert.ToInt32(rReader.ReadString());
            _data.Sort = Convert.ToInt32(rReader.ReadString());
            _data.iName = Convert.ToInt32(rReader.ReadString());
            _data.UI_Image = rReader.ReadString();
            _data.iExplain = Convert.ToInt32(rReader.ReadString());
            // Stat and LevelUpIncrease are parsed as float and LevelStat as double; Convert uses
            // the invariant culture, so the sheet's decimal separator is read the same on every
            // device.
            _data.Stat = Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);
            _data.LevelStat = Convert.ToDouble(rReader.ReadString(), CultureInfo.InvariantCulture);
            _data.LevelUpIncrease = Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);
            _data.MaxLevel = Convert.ToInt32(rReader.ReadString());
            _data.BuyType = Convert.ToInt32(rReader.ReadString());
			// The price column is parsed as a 32-bit integer and then turned into a BigDecimal, so
			// the value in the table must fit the int range and have no fractional part.
			_data.BuyPrice = (BigDecimal)Convert.ToInt32(rReader.ReadString());
            _data.BuyPriceIncrease = Convert.ToInt32(rReader.ReadString());
            // Convert.ToByte accepts 0 to 255: 0 becomes false and any other value true, while
            // text outside that range throws OverflowException.
            _data.bUse = (Convert.ToByte(rReader.ReadString()) == 0) ? false : true;

            // 데이터 매니저에 저장
            lpCallBack(_data);

            // 증가
            iCurCount++;
            // Returning here leaves the reader at the start of the next row, which the next call
            // relies on when it reads from the same reader.
            if (++iCount >= iReadAmount) { return iCurCount; }
        }

        return iCurCount;
    }

    // 콘솔창에 데이터 출력
    public static void DebugLog(ArtifactData data_)
    {
        // BuyPrice is appended through its own string conversion, and bUse prints as True or
        // False.
        StringBuilder sbMessage = new StringBuilder();
        sbMessage.Append("========================");
        sbMessage.Append("\nID : " + data_.ID);
        sbMessage.Append("\nSort : " + data_.Sort);
        sbMessage.Append("\nName : " + data_.iName);
        sbMessage.Append("\nUI_Image : " + data_.UI_Image);
        sbMessage.Append("\nExplain : " + data_.iExplain);
        sbMessage.Append("\nStat : " + data_.Stat);
        sbMessage.Append("\nLevelStat : " + data_.LevelStat);
        sbMessage.Append("\nLevelUpIncrease : " + data_.LevelUpIncrease);
        sbMessage.Append("\nMaxLevel : " + data_.MaxLevel);
        sbMessage.Append("\nBuyType : " + data_.BuyType);
        sbMessage.Append("\nBuyPrice : " + data_.BuyPrice);
        sbMessage.Append("\nBuyPriceIncrease : " + data_.BuyPriceIncrease);
        sbMessage.Append("\nbUse : " + data_.bUse);
        sbMessage.Append("\n========================");

        UnityEngine.Debug.Log(sbMessage.ToString());
    }
}
