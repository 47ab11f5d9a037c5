/*
 * Serializable per-player record of one skill and its level. Both constructors go through the
 * overridable Initialize, which resets the level to 0.
 */
using System;

[Serializable]
public class PDSkillInfo
{
    public PDSKILL  eSkill          = PDSKILL.NONE;
    public int      iLevel          = 0;

    public PDSkillInfo()
    {
        Initialize(PDSKILL.NONE);
    }
    public PDSkillInfo(PDSKILL eSkillParam)
    {
        Initialize(eSkillParam);
    }
    public virtual void Initialize(PDSKILL eSkillParam)
    {
        eSkill = eSkillParam;
        iLevel = 0;
    }
}
