/*
 * Holds one costume-set table row on top of the fields inherited from CostumeData, and reads such
 * rows in batches from a binary table file. ReadTable builds each row with the default
 * constructor, which creates the four cost slots in advance. It then fills every field in a fixed
 * order and hands the row to a callback. The five base stats live in one array that the iAttack0
 * to iMovSpeed0 properties index. CalcCost turns a cost slot's start value and growth rate into
 * the price at a given step.
 */
using System;
using System.IO;
using System.Globalization;
using System.Text;

/// <summary>
/// 네이밍 컨벤션 준수하지 않음[Enemy.cs 동일되게 구성하다보니 미스]
/// </summary>
public class CostumeSetExData : CostumeData
{
    /// <summary>
    /// Indexes raCost: ATKSTONE is 0, DEFSTONE 1, HPSTONE 2, JEWEL 3, and NUM (4) is the slot
    /// count. The later members reuse those values: R is 0, B is 1, G is 2, H and HEART are 3, and
    /// NUM_ESTONE is 3, the number of slots before JEWEL.
    /// </summary>
    public enum COST
    {
        ATKSTONE = 0,
        DEFSTONE,
        HPSTONE,
        JEWEL,
        NUM,

        HEART = JEWEL,
        R = ATKSTONE,
        G = HPSTONE,
        B = DEFSTONE,
        H = JEWEL,

        NUM_ESTONE = JEWEL,
    }

    /// <summary>
    /// 의상 옵션 설정
    /// </summary>
    public class Effect
    {
        public CostumeSet eType;
        public float fValue;
        public int iDesc;
    }

    public float fAtkInc;              // N%마다 공격력 증가
    public float fHPInc;               // N%마다 체력 증가
    public int iMaxLevel;              // 최대 횟수
    public int iSEComment;             // 세트 효과설명
    public float fSEAtkRate;           // 중첩시 추가 공격 확률
    public float fSEAtkInc;            // 발동한번당 도감에 설정된 N% 공격력 증가          
    public float fSEMirrorRate;        // 사망시 되튕겨나올 확률
    public float fSEMirrorPow;         // 적 사망시 되튕겨나오게하는 힘
    public float fSEHPPotionRate;      // 사망시 일정비율로 체력 회복 확률
    public int iSEDeathCnt;            // 사망가능횟수
    public float fSEMovRate;           // 중첩시 이동속도 증가확률
    public float fSEMoveInc;           // 발동할떄마다 증가하는 이속
    public int[] aiAbility = new int[5];               // 능력치  [0] 공격력 [1] 방어력 [2] 체력 [3] 공격속도 [4] 이동속도   
    public Effect rEffect = new Effect();              // 의상 옵션
    /// <summary>
    /// Both constructors replace this array with NUM entries and put a new Cost in every slot.
    /// ReadTable and CalcCost rely on this, because they use raCost[i] with no null check.
    /// </summary>
    public Cost[] raCost = new Cost[(int)COST.NUM];    // 비용

    public CostumeSetExData()
    {
        iID = 0;
        iType = 0;
        iCategory = 0;
        iLimit = 0;
        iPrice = 0;
        iName = 0;
        iComment = 0;
        strPrefabName = string.Empty;
        strIconCode = string.Empty;

        aiAbility = new int[5];
        fAtkInc = 0;
        fHPInc = 0;
        iMaxLevel = 0;
        iSEComment = 0;
        fSEAtkRate = 0;
        fSEAtkInc = 0;
        fSEMirrorRate = 0;
        fSEMirrorPow = 0;
        fSEHPPotionRate = 0;
        iSEDeathCnt = 0;
        fSEMovRate = 0;
        fSEMoveInc = 0;

        rEffect = new Effect();
        raCost = new Cost[(int)COST.NUM];
        for (int i = 0; i < (int)COST.NUM; ++i)
        {
            raCost[i] = new Cost();
        }
    }

    /// <summary>
    /// Builds an independent copy. aiAbility gets its own array from the field initializer before
    /// the stats are copied through the properties, and rEffect and each Cost are new objects.
    /// Changing the copy's stats, effect or costs therefore leaves pData as it was. If pData.raCost
    /// has fewer than four entries, the remaining slots keep a freshly constructed Cost.
    /// </summary>
    public CostumeSetExData(CostumeSetExData pData)
    {
        iID = pData.iID;
        iType = pData.iType;
        iCategory = pData.iCategory;
        iLimit = pData.iLimit;
        iPrice = pData.iPrice;
        iName = pData.iName;
        iComment = pData.iComment;
        strPrefabName = pData.strPrefabName;
        strIconCode = pData.strIconCode;

        iAttack0 = pData.iAttack0;
        iDefence0 = pData.iDefence0;
        iHP0 = pData.iHP0;
        iAtkSpeed0 = pData.iAtkSpeed0;
        iMovSpeed0 = pData.iMovSpeed0;
        
        fAtkInc = pData.fAtkInc;
        fHPInc = pData.fHPInc;
        iMaxLevel = pData.iMaxLevel;
        iSEComment = pData.iSEComment;
        fSEAtkRate = pData.fSEAtkRate;
        fSEAtkInc = pData.fSEAtkInc;
        fSEMirrorRate = pData.fSEMirrorRate;
        fSEMirrorPow = pData.fSEMirrorPow;
        fSEHPPotionRate = pData.fSEHPPotionRate;
        iSEDeathCnt = pData.iSEDeathCnt;
        fSEMovRate = pData.fSEMovRate;
        fSEMoveInc = pData.fSEMoveInc;

        rEffect = new Effect();
        rEffect.eType = pData.rEffect.eType;
        rEffect.fValue = pData.rEffect.fValue;
        rEffect.iDesc = pData.rEffect.iDesc;
        raCost = new Cost[(int)COST.NUM];
        for (int i = 0; i < (int)COST.NUM; ++i)
        {
            raCost[i] = new Cost();

            if (i >= pData.raCost.Length) continue;
            
            raCost[i].eType = pData.raCost[i].eType;
            raCost[i].fStart = pData.raCost[i].fStart;
            raCost[i].fIncrease = pData.raCost[i].fIncrease;
        }
    }

    /// <summary>
    /// The five stat properties read and write aiAbility slots 0 to 4 directly. Attack is 0,
    /// defence 1, HP 2, attack speed 3 and move speed 4.
    /// </summary>
    public int iAttack0
    {
        get
        {
            return aiAbility[0];
        }
        set
        {
            aiAbility[0] = value;
        }
    }

    public int iDefence0
    {
        get
        {
            return aiAbility[1];
        }
        set
        {
            aiAbility[1] = value;
        }
    }

    public int iHP0
    {
        get
        {
            return aiAbility[2];
        }
        set
        {
            aiAbility[2] = value;
        }
    }

    public int iAtkSpeed0
    {
        get
        {
            return aiAbility[3];
        }
        set
        {
            aiAbility[3] = value;
        }
    }

    public int iMovSpeed0
    {
        get
        {
            return aiAbility[4];
        }
        set
        {
            aiAbility[4] = value;
        }
    }

    /// <summary>
    /// Reads rows until iCurCount reaches iDataAmount or iReadAmount rows have been read in this
    /// call. It returns the new iCurCount so the caller can resume with the same reader. For
    /// example, iCurCount 10, iDataAmount 25 and iReadAmount 10 read rows 10 to 19 and return 20,
    /// and the next call returns 25. The batch limit is checked only after a row, so an iReadAmount
    /// of zero or less still reads one row.
    /// </summary>
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<CostumeSetExData> lpCallBack)
    {
        int iReadCount = 0;
        while (iCurCount < iDataAmount)
        {
            string[] string_;
            char[] chr = new char[1] { ',' };

            // Each field is a length-prefixed string read in a fixed order, with no keys between
            // fields. One missing or extra read shifts every later value.
            CostumeSetExData data = new CostumeSetExData();
            data.iID = Convert.ToInt32(rReader.ReadString());
            data.iType = Convert.ToInt32(rReader.ReadString());
            data.iCategory = Convert.ToInt32(rReader.ReadString());
            data.iLimit = Convert.ToInt32(rReader.ReadString());
            data.iPrice = Convert.ToInt32(rReader.ReadString());
            data.iName = Convert.ToInt32(rReader.ReadString());
            data.iComment = Convert.ToInt32(rReader.ReadString());
            data.strPrefabName = rReader.ReadString();
            data.strIconCode = rReader.ReadString();

            data.iAttack0 = Convert.ToInt32(rReader.ReadString());
            data.iDefence0 = Convert.ToInt32(rReader.ReadString());
            data.iHP0 = Convert.ToInt32(rReader.ReadString());
            data.iAtkSpeed0 = Convert.ToInt32(rReader.ReadString());
            data.iMovSpeed0 = Convert.ToInt32(rReader.ReadString());

            // Percent inputs become fractions, so a stored 5 becomes 0.05. The invariant culture
            // makes '.' the decimal point.
            data.fAtkInc = (float)(Convert.ToDouble(rReader.ReadString(), CultureInfo.InvariantCulture) / 100.0);
            data.fHPInc = (float)(Convert.ToDouble(rReader.ReadString(), CultureInfo.InvariantCulture) / 100.0);
            data.iMaxLevel = Convert.ToInt32(rReader.ReadString());
            data.iSEComment = Convert.ToInt32(rReader.ReadString());

            // Two numbers share this field, split at the comma: "0.3,10" gives fSEAtkRate 0.3 and
            // fSEAtkInc 10. A value with no comma makes the [1] index throw.
            string_ = rReader.ReadString().Split(chr);
            data.fSEAtkRate = Convert.ToSingle(string_[0], CultureInfo.InvariantCulture);
            data.fSEAtkInc = Convert.ToSingle(string_[1], CultureInfo.InvariantCulture);

            string_ = rReader.ReadString().Split(chr);
            data.fSEMirrorRate = Convert.ToSingle(string_[0], CultureInfo.InvariantCulture);
            data.fSEMirrorPow = Convert.ToSingle(string_[1], CultureInfo.InvariantCulture);

            // Unlike the percent fields, this rate is stored as read, without division by 100.
            data.fSEHPPotionRate = Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);
            data.iSEDeathCnt = Convert.ToInt32(rReader.ReadString());

            string_ = rReader.ReadString().Split(chr);
            data.fSEMovRate = Convert.ToSingle(string_[0], CultureInfo.InvariantCulture);
            data.fSEMoveInc = Convert.ToSingle(string_[1], CultureInfo.InvariantCulture);

            data.rEffect.eType = (CostumeSet)Convert.ToInt32(rReader.ReadString());
            data.rEffect.fValue = Convert.ToSingle(rReader.ReadString(), CultureInfo.InvariantCulture);
            data.rEffect.iDesc = Convert.ToInt32(rReader.ReadString());
            
            // raType is in COST index order, so slot 3 gets HEART. Each slot reads its start value
            // as given and its growth as a percent divided by 100.
            GAMEATTACH[] raType = { GAMEATTACH.ATKSTONE, GAMEATTACH.DEFSTONE, GAMEATTACH.HPSTONE, GAMEATTACH.HEART };
            for (int i = 0; i < (int)COST.NUM; ++i)
            {
                data.raCost[i].eType = raType[i];
                data.raCost[i].fStart = (float)Convert.ToDouble(rReader.ReadString(), CultureInfo.InvariantCulture);
                data.raCost[i].fIncrease = (float)(Convert.ToDouble(rReader.ReadString(), CultureInfo.InvariantCulture) / 100.0);
            }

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

    /// <summary>
    /// Compounds the growth once per step and truncates each increment to int. With fStart 100 and
    /// fIncrease 0.1, step 3 gives 100, 110, 121 and then 133, because 12.1 truncates to 12. An
    /// iStep of zero or less returns the truncated start.
    /// </summary>
    public int CalcCost(COST eCost, int iStep)
    {
        int iCost = (int)raCost[(int)eCost].fStart;
        for (int i = 0; i < iStep; ++i)
        {
            iCost += (int)(iCost * raCost[(int)eCost].fIncrease);
        }
        return iCost;
    }

    /// <summary>
    /// Builds one string so the whole row shows as a single Unity log entry.
    /// </summary>
    public static void DebugLog(CostumeSetExData pData)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("========================");
        sb.Append("\nID : " + pData.iID);
        sb.Append("\nType : " + pData.iType);
        sb.Append("\nCategory : " + pData.iCategory);
        sb.Append("\niLimit : " + pData.iLimit);
        sb.Append("\niPrice : " + pData.iPrice);
        sb.Append("\niName : " + pData.iName);
        sb.Append("\niComment : " + pData.iComment);
        sb.Append("\nstrPrefabName : " + pData.strPrefabName);
        sb.Append("\nstrIconCode : " + pData.strIconCode);
        sb.Append("\niAttack0 : " + pData.iAttack0);
        sb.Append("\niDefence0 : " + pData.iDefence0);
        sb.Append("\niHP0 : " + pData.iHP0);
        sb.Append("\niAtkSpeed0 : " + pData.iAtkSpeed0);
        sb.Append("\niMovSpeed0 : " + pData.iMovSpeed0);
        sb.Append("\nfAtkInc : " + pData.fAtkInc);
        sb.Append("\nfHPInc : " + pData.fHPInc);
        sb.Append("\niMaxLevel : " + pData.iMaxLevel);
        sb.Append("\niSEComment : " + pData.iSEComment);
        sb.Append("\nfSEAtkRate : " + pData.fSEAtkRate);
        sb.Append("\nfSEAtkInc : " + pData.fSEAtkInc);
        sb.Append("\nfSEMirrorRate : " + pData.fSEMirrorRate);
        sb.Append("\nfSEMirrorPow : " + pData.fSEMirrorPow);
        sb.Append("\nfSEHPPotionRate : " + pData.fSEHPPotionRate);
        sb.Append("\niSEDeathCnt : " + pData.iSEDeathCnt);
        sb.Append("\nfSEMovRate : " + pData.fSEMovRate);
        sb.Append("\nfSEMoveInc : " + pData.fSEMoveInc);
        sb.Append("\nrEffect.eType : " + pData.rEffect.eType);
        sb.Append("\nrEffect.fValue : " + pData.rEffect.fValue);
        sb.Append("\nrEffect.iDesc : " + pData.rEffect.iDesc);
        for (int i = 0; i < (int)COST.NUM; ++i)
        {
            sb.AppendFormat("\nCost[{0}] eType : {1}", ((COST)i).ToString(), pData.raCost[i].eType);
            sb.AppendFormat("\nCost[{0}] fStart : {1}", ((COST)i).ToString(), pData.raCost[i].fStart);
            sb.AppendFormat("\nCost[{0}] fIncrease : {1}", ((COST)i).ToString(), pData.raCost[i].fIncrease);
        }
        sb.Append("\n========================");
        UnityEngine.Debug.Log(sb.ToString());
    }
}
