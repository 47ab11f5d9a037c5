/*
 * Works out skill numbers and skill text from two sources: the player's per-skill level record in
 * UserData and the static skill table in DataReader. StatValue does the calculation. DescString
 * and StatString put its results into localized format strings and replace hero placeholders with
 * the figures for fixed heroes. The file also scales day counts down in bands and gates one skill
 * behind the player's best day count.
 */
using System;

public class PDSkillHelper
{
    static public float StatValue(PDSKILL eSkill, int iValueIndex, HERO eTargetHero, int iDefValue = 0)
    {
        PDSkillInfo lpSkillInfo = UserData.FindPDSkill(eSkill);
        PDSkillData lpSkillData = DataReader.Instance.FindPDSkill(eSkill);
        // If either the player record or the table entry is missing, the result is the default
        // value, which is 0 unless the caller passes another.
        if (lpSkillInfo == null || lpSkillData == null) return iDefValue;

        float fValue = lpSkillData.CalcStat(iValueIndex, lpSkillInfo.iLevel);
        // Hero scaling applies only when the table flags the skill and a hero is given. A missing
        // hero entry leaves the base value unchanged.
        if (lpSkillData.bByHeroAbility && eTargetHero != HERO.NONE)
        {
            HeroData lpData = DataReader.Instance.FindHero(eTargetHero);
            if (lpData != null)
            {
                // At level 0 or below, the hero's factor for this skill is truncated to int and
                // added. Otherwise the value is scaled by that factor.
                if (lpSkillInfo.iLevel <= 0)
                    fValue += (int)lpData.rafSkillFactor[(int)eSkill];
                else
                    fValue *= lpData.rafSkillFactor[(int)eSkill];
            }
        }
        return fValue;
    }

    static public string DescString(PDSKILL eSkill)
    {
        PDSkillData lpSkillData = DataReader.Instance.FindPDSkill(eSkill);
        if (lpSkillData == null) return string.Empty;
        // The {0} and {1} slots take the table's raw fIncrease values, so raStat needs at least
        // two entries and the BASICFEMALE hero entry must exist.
        string strText = string.Format(LocaleManager.Instance.Text(lpSkillData.iDescFormat), lpSkillData.raStat[0].fIncrease, lpSkillData.raStat[1].fIncrease);
        HeroData lpHeroData = DataReader.Instance.FindHero(HERO.BASICFEMALE);
        strText = strText.Replace("[HEROSHORT]", LocaleManager.Instance.Text(lpHeroData.iShortName));
        strText = strText.Replace("[HEROSTAT0]", StatValue(eSkill, 0, HERO.BASICFEMALE).ToString());
        strText = strText.Replace("[HEROSTAT1]", StatValue(eSkill, 1, HERO.BASICFEMALE).ToString());
        return strText;
    }

    static public string StatString(PDSKILL eSkill)
    {
        PDSkillInfo lpSkillInfo = UserData.FindPDSkill(eSkill);
        PDSkillData lpSkillData = DataReader.Instance.FindPDSkill(eSkill);
        if (lpSkillInfo == null || lpSkillData == null) return string.Empty;

        // Here the {0} and {1} slots use values computed for BASICMALE, while the placeholders
        // below use values for BASICFEMALE.
        string strText = string.Format(LocaleManager.Instance.Text(lpSkillData.iStatFormat), StatValue(eSkill, 0, HERO.BASICMALE), StatValue(eSkill, 1, HERO.BASICMALE));
        HeroData lpHeroData = DataReader.Instance.FindHero(HERO.BASICFEMALE);
        strText = strText.Replace("[HEROSHORT]", LocaleManager.Instance.Text(lpHeroData.iShortName));
        strText = strText.Replace("[HEROSTAT0]", StatValue(eSkill, 0, HERO.BASICFEMALE).ToString());
        strText = strText.Replace("[HEROSTAT1]", StatValue(eSkill, 1, HERO.BASICFEMALE).ToString());
        return strText;
    }

    static public int CalcCorrectSeasonJumpDays(int iDays)
    {
        // Bands are checked from the top down, and the first match scales the days and rounds half
        // up. Example: 2500 days falls in the 0.8 band, 2500*0.8+0.5 = 2000.5, which truncates to
        // 2000. Below 1000, days pass through unchanged.
        if (iDays >= 5000) return (int)(iDays * 0.5f + 0.5f);
        if (iDays >= 4000) return (int)(iDays * 0.6f + 0.5f);
        if (iDays >= 3000) return (int)(iDays * 0.7f + 0.5f);
        if (iDays >= 2000) return (int)(iDays * 0.8f + 0.5f);
        if (iDays >= 1000) return (int)(iDays * 0.9f + 0.5f);
        return iDays;
    }

    static public bool CheckLimit(PDSKILL eSkill)
    {
        // Only DEMONIC_WEAPON has a limit, and every other skill passes. That skill unlocks once
        // the player's highest day count reaches the table's iLimit.
        if(eSkill == PDSKILL.DEMONIC_WEAPON)
        {
            PDSkillData lpSkillData = DataReader.Instance.FindPDSkill(eSkill);
            return UserData.GameData.UserHighDays >= lpSkillData.iLimit;
        }
        return true;
    }
}
