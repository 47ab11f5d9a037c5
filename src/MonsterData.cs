/*
 * Component holding one monster's numbers. SetData copies ID and Level and parses the HP, boss HP
 * and coin values with BigDecimal.Parse2, leaving MaxLevel unchanged.
 */
using SharpBag.Math;
using UnityEngine;

public class MonsterData : MonoBehaviour
{
    public int ID;
    public int Level;
    public int MaxLevel;
    public BigDecimal BigHP = new BigDecimal();
    public BigDecimal BigBOSSHP = new BigDecimal();
    public BigDecimal BigCOIN = new BigDecimal();
	
    public void SetData(EnemyData Data)
    {
        ID = Data.ID;
        Level = Data.Level;
        BigHP = BigDecimal.Parse2(Data.BigHP);
        BigBOSSHP = BigDecimal.Parse2(Data.BigBOSSHP);
        BigCOIN = BigDecimal.Parse2(Data.BigCOIN);
    }
}
