/*
 * Shows one upgradeable skill card and runs its upgrade button. UISet records the skill and fills
 * the name, icon, description, level and stat text from the skill table and the user's progress.
 * ApplyCost then picks the max-level, locked or purchasable state. A successful upgrade redraws
 * the whole card, while resource changes redraw only the cost part.
 */
using UnityEngine;
using SharpBag.Math;

public class PDSkillObject : MonoBehaviour
{
    public GameObject Btn;

    [SerializeField]
    private UILabel     m_lpName = null;
    [SerializeField]
    private UISprite    m_lpImage = null;
    [SerializeField]
    private UILabel     m_lpDesc = null;
    [SerializeField]
    private UILabel     m_lpLevel = null;
    [SerializeField]
    private UILabel     m_lpStat = null;
    [SerializeField]
    private UISprite    m_lpBtnBG = null;
    [SerializeField]
    private UILabel     m_lpBtnText = null;

    private PDSKILL     m_eSkill = PDSKILL.NONE;
    [SerializeField]
    private IconCount[] m_alpCost = new IconCount[0];

    public PDSKILL eSkill { get { return m_eSkill; } }

    /// <summary>
    /// Must run before ApplyCost() or BtnClick, which read eSkill; until then eSkill is
    /// PDSKILL.NONE.
    /// </summary>
    public void UISet(PDSKILL eSkillParam)
    {
        m_eSkill = eSkillParam;

        PDSkillData data = DataReader.Instance.FindPDSkill(eSkill);
        m_lpName.text = LocaleManager.Instance.Text(data.iName);
        m_lpImage.spriteName = data.strIconCode;
        m_lpDesc.text = PDSkillHelper.DescString(eSkill);

        PDSkillInfo info = UserData.FindPDSkill(eSkill);
        m_lpLevel.text = string.Format(LocaleManager.Instance.Text(203), 
            info.iLevel);
        m_lpStat.text = PDSkillHelper.StatString(eSkill);

        ApplyCost(data, info);
    }

    /// <summary>
    /// 코스트 반영, 업그레이드 가능여부도 반영함
    /// </summary>
    private void ApplyCost(PDSkillData data, PDSkillInfo info)
    {
        // Starts true and is cleared if either resource check fails.
        bool ableUp = true;

        int iCost;

        // 만렙
        if (data.iMaxLevel <= info.iLevel)
        {
            // At max level (level at or above iMaxLevel), the button shows text 176, both cost
            // slots are hidden and upgrading is disabled.
            m_lpBtnText.gameObject.SetActive(true);
            m_lpBtnText.text = LocaleManager.Instance.Text(176);

            for (int i = 0; i < 2; ++i)
            {
                iCost = data.CalcCost(i, info.iLevel);
                m_alpCost[i].gameObject.SetActive(false);
            }

            UIEventListener.Get(Btn).onClick = null;
            SetBtnAble(false);
        }
        // 잠긴 스킬
        else if (!PDSkillHelper.CheckLimit(eSkill))
        {
            // Locked skills hide both costs and disable the button. Only RAID_RANDOMRAID shows a
            // label, formatted with the skill's iLimit.
            if (eSkill == PDSKILL.RAID_RANDOMRAID)
            {
                m_lpBtnText.gameObject.SetActive(true);
                m_lpBtnText.text = string.Format(LocaleManager.Instance.Text(1829), data.iLimit);
            }

            for (int i = 0; i < 2; ++i)
            {
                iCost = data.CalcCost(i, info.iLevel);
                m_alpCost[i].gameObject.SetActive(false);
            }

            UIEventListener.Get(Btn).onClick = null;
            SetBtnAble(false);
        }
        else
        {
            // Icon names, handed whole to each cost slot together with the cost type cast to int.
            string[] icons = new string[]
            {
                "coin_icon",            // 코인
                "jewel_icon",           // 보석
                "slate_icon",           // 기프티콘
                "fanletter_icon",		// 편지
                "upgrade_stone_01",     // 하급강화석
                "upgrade_stone_02",     // 상급강화석
				"upgrade_stone_03",      // 전설강화석
				"raid_key",				// 에고소드
				"Tower_HonorCoin02",	// 명예
            };

            for (int i = 0; i < 2; ++i)
            {
                m_alpCost[i].gameObject.SetActive(true);

                iCost = data.CalcCost(i, info.iLevel);
                m_alpCost[i].Init(icons, (int)data.raUpCost[i].eType, iCost);

                // Called with false as the last argument for each of the two costs. A false result
                // for either one keeps the costs visible but turns the button off.
                if (!DataManager.Instance.TryUseUserGameResource(data.raUpCost[i].eType, iCost, false))
                {
                    ableUp = false;
                }
            }

            m_lpBtnText.gameObject.SetActive(false);
            UIEventListener.Get(Btn).onClick = (ableUp ? BtnClick : (UIEventListener.VoidDelegate)null);
            SetBtnAble(ableUp);
        }
    }

    public void ApplyCost()
    {
        PDSkillData data = DataReader.Instance.FindPDSkill(eSkill);
        PDSkillInfo info = UserData.FindPDSkill(eSkill);

        ApplyCost(data, info);
    }

    public void BtnClick(GameObject obj)
    {
        // On success the whole card is rebuilt, so the new level, stat text and next cost appear.
        if (GameManager.UpgradePDSkill(eSkill))
        {
            UISet(eSkill);
        }
    }

    public void BuyResult()
    {
    }

    /// <summary>
    /// Enabled shows Common_01 with BtnClick hooked; disabled shows Common_02 with no handler.
    /// </summary>
    public void SetBtnAble(bool bAble)
    {
        if (bAble)
        {
            m_lpBtnBG.GetComponent<UISprite>().spriteName = "Common_01";
            UIEventListener.Get(Btn).onClick = BtnClick;
        }

        else
        {
            m_lpBtnBG.GetComponent<UISprite>().spriteName = "Common_02";
            UIEventListener.Get(Btn).onClick = null;
        }
    }

    private void MsgChangeGameResource()
    {
        // Recomputes only the cost slots and button state, leaving the name, level and stat labels
        // as they were.
        ApplyCost();
    }
}
