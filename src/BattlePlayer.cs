/*
 * Computes per-artifact stat values and buy prices for a player from the loaded artifact table and
 * the user's treasure records. SetTreasureList rebuilds the whole m_aArtifaceLevel array from each
 * bought treasure's level, after padding the user's treasure list so both lists line up by index.
 * ReSetTeasureList adds one level's worth to a single entry, using the same per-index rules, so it
 * needs the array that SetTreasureList built. ArtifactLevelStat reads the results.
 */
using SharpBag.Math;

public class BattlePlayer
{
    protected UserData.DriveData m_lpGameData = null;
    protected string strUUID = string.Empty;
    protected ArtifactLevel[] m_aArtifaceLevel = new ArtifactLevel[0];

    public virtual UserData.DriveData lpGameData { get { return m_lpGameData; } }

    /// <summary>
    /// Returns 0 for any index outside the array, including before SetTreasureList has sized it.
    /// </summary>
    public virtual double ArtifactLevelStat(int iIndex)
    {
        if (iIndex < 0 || iIndex >= m_aArtifaceLevel.Length)
            return 0;

        return m_aArtifaceLevel[iIndex].dStat;
    }

    public void SetTreasureList()
    {
        // Does nothing until the data tables are loaded, leaving the previous array in place.
        if (!DataReader.Instance.mDataLoaded)
            return;

        // Pads the user's treasure list with new entries so every artifact row has a record at the
        // same index; a longer user list is left as it is.
        if (DataReader.Instance.ArtifactDataList.Count != UserData.GameData.UserTreasureInfo.Count)
        {
            for (int i = UserData.GameData.UserTreasureInfo.Count; i < DataReader.Instance.ArtifactDataList.Count; i++)
            {
                UserData.UserTreasure Treasure = new UserData.UserTreasure();

                UserData.GameData.UserTreasureInfo.Add(Treasure);
            }
        }

        // Starts every entry fresh, so artifacts not bought keep ArtifactLevel's initial values.
        m_aArtifaceLevel = new ArtifactLevel[DataReader.Instance.ArtifactDataList.Count];

        for (int i = 0; i < m_aArtifaceLevel.Length; i++)
        {
            m_aArtifaceLevel[i] = new ArtifactLevel();
        }

        for (int i = 0; i < DataReader.Instance.ArtifactDataList.Count; i++)
        {
            UserData.UserTreasure Treasure = UserData.GameData.UserTreasureInfo[i];

            // Clears TreasureMax for levels below the table's MaxLevel; it is never set true here.
            if (Treasure.TreasureLevel < DataReader.Instance.ArtifactDataList[i].MaxLevel)
                Treasure.TreasureMax = false;


            if (Treasure.TreasureBuy)
            {
                // tmpResetLevel counts full level blocks of 100, 1000 or 25 depending on the
                // artifact. Artifacts other than 3, 4, 7 and 12 just add (level − 1) ×
                // LevelUpIncrease, so level 1 adds nothing.
                int tmpResetLevel = 0;

                // Artifacts 3 and 4 add 50 per level for each full 100 levels reached. Example:
                // level 250 gives increase×250 + (0+5000) + 50×2×51 = increase×250 + 10100.
                if (i == 3)
                {
                    m_aArtifaceLevel[i].dStat = 0;
                    m_aArtifaceLevel[i].dStat += DataReader.Instance.ArtifactDataList[i].LevelUpIncrease*Treasure.TreasureLevel;

                    tmpResetLevel = Treasure.TreasureLevel / 100;
                    for (int j = 0; j < tmpResetLevel; j++)
                    {
                        m_aArtifaceLevel[i].dStat += (100 * j) * 50;
                    }
                    int tmplevel = Treasure.TreasureLevel - (tmpResetLevel * 100) + 1;
                    m_aArtifaceLevel[i].dStat += tmplevel * tmpResetLevel * 50;
                }
                else if(i == 7)
                {
                    // Artifact 7 adds 100 per level for each full 100 levels, and 1000 per level
                    // for each full 1000 levels. Example: level 250 gives increase×250 + (0+10000)
                    // + 100×2×51 = increase×250 + 20200, with no thousand bonus because 250/1000
                    // is 0.
                    m_aArtifaceLevel[i].dStat = 0;
                    m_aArtifaceLevel[i].dStat += DataReader.Instance.ArtifactDataList[i].LevelUpIncrease * Treasure.TreasureLevel;

                    tmpResetLevel = Treasure.TreasureLevel / 100;
                    
                    for (int j = 0; j < tmpResetLevel; j++)
                    {
                        m_aArtifaceLevel[i].dStat += (100 * j) * 100;
                    }
                    int tmplevel = Treasure.TreasureLevel - (tmpResetLevel * 100) + 1;
                    m_aArtifaceLevel[i].dStat += tmplevel * tmpResetLevel * 100;


                    tmpResetLevel = Treasure.TreasureLevel / 1000;
                    for (int j = 0; j < tmpResetLevel; j++)
                    {
                        m_aArtifaceLevel[i].dStat += (1000 * j) * 1000;
                    }
                    tmplevel = Treasure.TreasureLevel - (tmpResetLevel * 1000) + 1;
                    m_aArtifaceLevel[i].dStat += tmplevel * tmpResetLevel * 1000;
                }
                else if(i == 4)
                {
                    m_aArtifaceLevel[i].dStat = 0;
                    m_aArtifaceLevel[i].dStat += DataReader.Instance.ArtifactDataList[i].LevelUpIncrease * Treasure.TreasureLevel;

                    tmpResetLevel = Treasure.TreasureLevel / 100;
                    for (int j = 0; j < tmpResetLevel; j++)
                    {
                        m_aArtifaceLevel[i].dStat += (100 * j) * 50;
                    }
                    int tmplevel = Treasure.TreasureLevel - (tmpResetLevel * 100) + 1;
                    m_aArtifaceLevel[i].dStat += tmplevel * tmpResetLevel * 50;
                }
                else if(i == 12)
                {
                    // Artifact 12 uses 25-level blocks at 5 per level. Example: level 60 gives
                    // increase×60 + (0+125) + 5×2×11 = increase×60 + 235.
                    m_aArtifaceLevel[i].dStat = 0;
                    m_aArtifaceLevel[i].dStat += DataReader.Instance.ArtifactDataList[i].LevelUpIncrease * Treasure.TreasureLevel;

                    tmpResetLevel = Treasure.TreasureLevel / 25;
                    for (int j = 0; j < tmpResetLevel; j++)
                    {
                        m_aArtifaceLevel[i].dStat += (25 * j) * 5;
                    }
                    int tmplevel = Treasure.TreasureLevel - (tmpResetLevel * 25) + 1;
                    m_aArtifaceLevel[i].dStat += tmplevel * tmpResetLevel * 5;
                }
                else
                    m_aArtifaceLevel[i].dStat += (Treasure.TreasureLevel - 1) * DataReader.Instance.ArtifactDataList[i].LevelUpIncrease;

                // Only artifact 13's price grows geometrically: starting price × 1.5^level, so
                // level 4 gives 5.0625× the start. Every other artifact adds BuyPriceIncrease × 2
                // per level; for example, 3 levels at increase 10 add 60.
                if (i == 13)
                    m_aArtifaceLevel[i].mBuyPrice = m_aArtifaceLevel[i].mBuyPrice * BigDecimal.Pow((BigDecimal)1.5m, Treasure.TreasureLevel);
                else
                    m_aArtifaceLevel[i].mBuyPrice = m_aArtifaceLevel[i].mBuyPrice + (BigDecimal)DataReader.Instance.ArtifactDataList[i].BuyPriceIncrease * 2 * Treasure.TreasureLevel;
            }

        }
    }

    /// <summary>
    /// Applies one level-up to a single entry instead of recomputing. It adds the table increase
    /// plus the block bonus for the treasure's current level; for example, index 3 at level 250
    /// adds increase + 50×2. Index must fall within the array SetTreasureList built, or indexing
    /// throws.
    /// </summary>
    public void ReSetTeasureList(int Index)
    {
        if(Index == 3)
        {
            int StatPoint = (int)DataReader.Instance.ArtifactDataList[Index].LevelUpIncrease + (50 * (UserData.GameData.UserTreasureInfo[Index].TreasureLevel / 100));
            m_aArtifaceLevel[Index].dStat += StatPoint;
        }
        else if(Index == 7)
        {
            int StatPoint = (int)DataReader.Instance.ArtifactDataList[Index].LevelUpIncrease + (100 * (UserData.GameData.UserTreasureInfo[Index].TreasureLevel / 100));
            StatPoint += (1000 * (UserData.GameData.UserTreasureInfo[Index].TreasureLevel / 1000));
            m_aArtifaceLevel[Index].dStat += StatPoint;
        }
        else if(Index == 4)
        {
            int StatPoint = (int)DataReader.Instance.ArtifactDataList[Index].LevelUpIncrease + (50 * (UserData.GameData.UserTreasureInfo[Index].TreasureLevel / 100));
            m_aArtifaceLevel[Index].dStat += StatPoint;
        }
        else if(Index == 12)
        {
            int StatPoint = (int)DataReader.Instance.ArtifactDataList[Index].LevelUpIncrease + (5 * (UserData.GameData.UserTreasureInfo[Index].TreasureLevel / 25));
            m_aArtifaceLevel[Index].dStat += StatPoint;
        }
        else
            m_aArtifaceLevel[Index].dStat += DataReader.Instance.ArtifactDataList[Index].LevelUpIncrease;

        // Follows SetTreasureList's price rules one level at a time: ×1.5 for artifact 13, and +
        // BuyPriceIncrease × 2 for the rest.
        if (Index == 13)
            m_aArtifaceLevel[Index].mBuyPrice *= 1.5f;
        else
            m_aArtifaceLevel[Index].mBuyPrice += (DataReader.Instance.ArtifactDataList[Index].BuyPriceIncrease * 2);
    }
}
