/*
 * Holds one class table row and loads rows in batches from a BinaryReader whose cells are
 * length-prefixed strings. ReadTable reads seven integer cells and applies ModeBonus as a
 * percentage increase to Attack and Hp. It then reads the two purchase cells, passes the finished
 * object to the callback and returns the advanced row index for the next call. As a result, copies
 * and DebugLog see Attack and Hp with the bonus already included, next to the raw ModeBonus.
 */
using System.IO;
using System.Text;
using System;
////////////////////////////////////////////////////////////////////////////////////////////////////
//
// 작성용도 : ClassData 관련 처리
// 작성날짜 : 2018.11.15
//
////////////////////////////////////////////////////////////////////////////////////////////////////
public class ClassData
{
    public int      ID;             // 클래스 ID
    public int      iName;          // 클래스 명
    public int      OpenLevel;      // 클래스 오픈레벨
    public int      Attack;         // 클래스 공격력
    public int      Critical;       // 클래스 크리티컬
    public int      Hp;             // 클래스 Hp
    public int      ModeBonus;      // 클래스 보유시 몬스터 근방 모드 몬스터 강화
    public int      BuyType;        // 클래스 획득 재화타입
	public int		BuyPrice;		// 클래스 획득 재화가격 

    // 생성자
    public ClassData()
    {
        ID = 0;
        iName = 0;
        OpenLevel = 0;
        Attack = 0;
        Critical = 0;
        Hp = 0;
        ModeBonus = 0;
        BuyType = 0;
        BuyPrice = 0;
    }

    // 복사생성자
    public ClassData(ClassData data_)
    {
        ID = data_.ID;
        iName = data_.iName;
        OpenLevel = data_.OpenLevel;
        Attack = data_.Attack;
        Critical = data_.Critical;
        Hp = data_.Hp;
        ModeBonus = data_.ModeBonus;
        BuyType = data_.BuyType;
        BuyPrice = data_.BuyPrice;
    }

    // 바이너리 시트 읽기
    public static int ReadTable(int iCurCount, int iDataAmount, int iReadAmount, ref BinaryReader rReader, Action<ClassData> lpCallBack)
    {
        int iCount = 0;
        while(iCurCount < iDataAmount)
        {
            // 시트 가져오기
            ClassData _data = new ClassData();
            _data.ID		= Convert.ToInt32(rReader.ReadString());
            _data.iName		= Convert.ToInt32(rReader.ReadString());
            _data.OpenLevel	= Convert.ToInt32(rReader.ReadString());
            _data.Attack	= Convert.ToInt32(rReader.ReadString());
            _data.Critical	= Convert.ToInt32(rReader.ReadString());
            _data.Hp		= Convert.ToInt32(rReader.ReadString());
            _data.ModeBonus	= Convert.ToInt32(rReader.ReadString());

			// ModeBonus is a percentage: 20 gives a factor of 1.2, 0 leaves the stats as read, and
			// a negative value lowers them. Critical is not scaled.
			double iTemp	= (100.0d + (double)_data.ModeBonus) / 100.0d;
			// The int cast truncates toward zero. For example, Hp 99 with ModeBonus 15 gives 99 ×
			// 1.15 = 113.85, stored as 113, and Attack 250 with a bonus of 20 becomes 300.
			_data.Attack	= (int)((double)_data.Attack * iTemp);
			_data.Hp		= (int)((double)_data.Hp * iTemp);

			// The scaling sits between reads but only needs ModeBonus to have been read first; the
			// remaining cells continue in column order.
			_data.BuyType	= Convert.ToInt32(rReader.ReadString());
			_data.BuyPrice	= Convert.ToInt32(rReader.ReadString());

            // 데이터 매니저에 저장
            lpCallBack(_data);

            // 증가
            iCurCount++;
            if (++iCount >= iReadAmount) { return iCurCount; }
        }

        return iCurCount;
    }

    // 콘솔창에 데이터 출력
    public static void DebugLog(ClassData data_)
    {
        StringBuilder sbMessage = new StringBuilder();
        sbMessage.Append("========================");
        sbMessage.Append("\nID : " + data_.ID);
        sbMessage.Append("\nName : " + data_.iName);
        sbMessage.Append("\nOpenLevel : " + data_.OpenLevel);
        sbMessage.Append("\nAttack : " + data_.Attack);
        sbMessage.Append("\nCritical : " + data_.Critical);
        sbMessage.Append("\nHp : " + data_.Hp);
        sbMessage.Append("\nModeBonus : " + data_.ModeBonus);
        sbMessage.Append("\nBuyType : " + data_.BuyType);
        sbMessage.Append("\nBuyPrice : " + data_.BuyPrice);
        sbMessage.Append("\n========================");

        UnityEngine.Debug.Log(sbMessage.ToString());
    }
}
