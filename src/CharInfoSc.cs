/*
 * Fills the character info panel for the hero named by CostumeList.Instance.ePreviewHero, using
 * the stored Hero of an owned hero or a fresh HeroEx for one not owned. Start runs Init to draw
 * class, slots, stats, worn set effect and stones. After that, SetInfo stores costume data per
 * slot in m_aCostumeData, and ApplyInfo redraws slots, set text, stats and the set-completion
 * bonus box. m_iCurrentCategory links SetInfo and SetCategory to that bonus box and its purchase
 * click. A single coroutine handle keeps the bonus countdown from running twice; it is cleared on
 * stop, on disable, or when the countdown ends by itself.
 */
using UnityEngine;
using System.Collections;
using System;

public class CharInfoSc : MonoBehaviour
{
    static CharInfoSc _Instance;
    public static CharInfoSc Instance
    {
        get
        {
            // Searches the scene on first use, and again whenever the cached component has been
            // destroyed, because Unity's overloaded == reports a destroyed object as null.
            if (_Instance == null)
                _Instance = FindObjectOfType(typeof(CharInfoSc)) as CharInfoSc;
            return _Instance;
        }
    }

    public UILabel ClassLabel;
    public UILabel ClassName;
    public GameObject SetObj;
    public UILabel SetCostumeLabel;
    public UILabel SetCostumeLabel2;

    public GameObject HelpObj;
    public UILabel SetName;
    public UILabel SetValue;
    public UILabel SetValue2;
    public UISprite icon;

    /// <summary>
    /// Slot icons indexed like m_aCostumeData. SetSlotInfo reads one icon per data entry, so this
    /// array must be at least as long. ApplyAccessaryExpand treats its last two icons as the
    /// extendable slots.
    /// </summary>
    [SerializeField]
    private EquipSlotIcon[] m_aEqiupSlot = new EquipSlotIcon[8];

    public UILabel[] StatLabel = new UILabel[6];
    /// <summary>
    /// Costume per slot, written only through SetInfo. Entry 0 must be set while an extended set is
    /// worn, because SetCostumeInfo looks that set up by entry 0's ID.
    /// </summary>
    public CostumeData[] m_aCostumeData = new CostumeData[8];
    public UILabel[] StoneText = new UILabel[3];
    /// <summary>
    /// Category that the bonus box shows and the purchase click buys. It is taken from the last
    /// costume given to SetInfo, reset to 0 when SetInfo clears, or set directly by SetCategory.
    /// </summary>
    private int m_iCurrentCategory;

    [SerializeField] private GameObject m_CostumeSetBonusDlg;
    [SerializeField] private UILabel    m_CostumeSetBonusCommentText;
    [SerializeField] private UILabel    m_CostumeSetBonusPurchasingText;//구매유무 텍스트, 보너스 시간
    [SerializeField] private GameObject m_CostumeSetBonusPurchaseBtn;
    private IEnumerator m_lpCoUpdateCostumeSetBonusPurchasingText;//구매유무 텍스트, 보너스 시간 Update 프로시저
    /// <summary>
    /// Arguments of the last SetCostumeInfoHelp call, kept so MsgChangeLanguage can rebuild the
    /// hover box in the new language.
    /// </summary>
    private CostumeData m_lpSetPreviewTarget;
    private bool        m_bSetPreviewState;

    void OnEnable()
    {
        // Refreshed on every enable so the counts match the current user data each time the panel
        // shows.
        SetStone();
    }

    void OnDisable()
    {
        // Clearing the handle matters because StartCoUpdateCostumeSetBonusElapsed only creates a
        // new countdown when the handle is null. A stale handle could leave the label frozen after
        // the panel is shown again.
        StopCoUpdateCostumeSetBonusElapsed();
    }

    void Start()
    {
        Init();  
    }

    /// <summary>
    /// Draws every part of the panel except the set-completion bonus box, which only
    /// UpdateCategoryInfo fills (reached through SetInfo or SetCategory).
    /// </summary>
    public void Init()
    {
        SetClassInfo();
        SetSlotInfo();
        SetStatLabelInfo();
        SetCostumeInfo();
        SetStone();
    }

    public void SetStone()
    {
        // N0 prints whole numbers with the current culture's group separators, e.g. 1234567
        // becomes 1,234,567 under an English culture.
        StoneText[0].text = UserData.GameData.UserAtkStone.ToString("N0");
        StoneText[1].text = UserData.GameData.UserDefStone.ToString("N0");
        StoneText[2].text = UserData.GameData.UserHpStone.ToString("N0");
    }

    /// <summary>
    /// Index 7 targets entries 0 to 4 together. Any other index is shifted by scSlot, e.g. index 2
    /// with scSlot 3 writes entry 5. A shifted index at or past the array end returns without
    /// storing or redrawing. A null cData clears the target entries instead of filling them.
    /// </summary>
    public void SetInfo(int index, sbyte scSlot, CostumeData cData = null)
    {
        if (index == 7)
            index = -1;
        else
        {
            index += scSlot;
            if (index >= m_aCostumeData.Length)
                return;
        }

        if (cData != null)
        {
            if (index < 0)
                for (int i = 0; i < 5; i++)
                {
                    if (i >= m_aCostumeData.Length)
                        continue;

                    m_aCostumeData[i] = cData;
                }
            else
                m_aCostumeData[index] = cData;
            // The bonus box follows the category of the costume just stored.
            m_iCurrentCategory = cData.Category;
        }
        else
        {
            if (index < 0)
                for (int i = 0; i < 5; i++)
                {
                    if (i >= m_aCostumeData.Length)
                        continue;

                    m_aCostumeData[i] = null;
                }
            else
                m_aCostumeData[index] = null;
            // Clearing drops the bonus category back to 0.
            m_iCurrentCategory = 0;
        }

        // Redraws after every store so slot icons, set text, stats and bonus box match the array.
        ApplyInfo();
    }

    /// <summary>
    /// Changes only the category-dependent parts (stats and bonus box) and leaves the stored slots
    /// untouched.
    /// </summary>
    public void SetCategory(int iCategory)
    {
        m_iCurrentCategory = iCategory;
        UpdateCategoryInfo();
    }

    public void UpdateCategoryInfo()
    {
        SetStatLabelInfo();
        SetCostumeInfoBonus();
    }

    void ApplyInfo()
    {
        SetSlotInfo();
        SetCostumeInfo();
        UpdateCategoryInfo();
    }

    void SetClassInfo()
    {
        // Locale text 203 is a format template that receives the class value; the class name comes
        // from the text id in that class's table entry.
        ClassLabel.text = string.Format(LocaleManager.Instance.Text(203), UserData.GameData.Class);
        ClassName.text = LocaleManager.Instance.Text(DataReader.Instance.ClassDataDic[UserData.GameData.Class].iName);
    }

    void SetSlotInfo()
    {
        // i carries over between the two loops. Slot i shows data entry i with i as its slot code,
        // and every slot beyond the data array is emptied with code -1.
        int i = 0;
        for (; i < m_aCostumeData.Length; i++)
            m_aEqiupSlot[i].ChangeItem(m_aCostumeData[i], i);
        for (; i < m_aEqiupSlot.Length; i++)
            m_aEqiupSlot[i].ChangeItem(null, -1);

        // ChangeItem leaves the stop marks alone, so they are re-applied here after every slot
        // redraw.
        ApplyAccessaryExpand();
    }

    void ApplyAccessaryExpand()
    {
        // Any nonzero tick count in the stored limit time turns expand mode on. Zero turns it off,
        // and the last two slots then show their stop mark.
        var bExpandMode = UserData.GameData.rUserAccessaryExtendLimitUtcTime.Ticks > 0;
        for (var i = m_aEqiupSlot.Length - 2; i < m_aEqiupSlot.Length; ++i )
            m_aEqiupSlot[i].EnableInfluence(bExpandMode);
    }

    /// <summary>
    /// Fills the six stat labels from global player data and from the previewed hero's equipped
    /// costumes: 0 damage, 1 defence percent, 2 HP, 3 move speed percent, 4 attack percent, and 5
    /// the text of the costume in equip slot 5.
    /// </summary>
    void SetStatLabelInfo()
    {
        var bOwnedHero = UserData.Instance.IsOwnedHero(CostumeList.Instance.ePreviewHero);
        var hData = bOwnedHero ? GameManager.FindHero(CostumeList.Instance.ePreviewHero) : (Hero)(new HeroEx(CostumeList.Instance.ePreviewHero));
        var fSetCompleteBonus = GameManager.CalcCostumeSetCompleteBonus();
        StatLabel[0].text = GameManager.ChangeMoney(InGameScene.Instance.GetPlayerDamage(false).ToString());
        // The complete-set multiplier is appended only when it is above 1, wrapped in NGUI colour
        // markup. ToString("R") prints the shortest round-trip form, e.g. 1.5 shows as (x1.5).
        if (fSetCompleteBonus > 1.0m)
            StatLabel[0].text += string.Format("[3DA6FD](x{0})[-]", ((double)fSetCompleteBonus).ToString("R"));//세트완성 보너스 반영
        // Defence percent is ability 1 plus the upgrade value times 0.01, minus 1, times 100, then
        // truncated. For example, ability 1.2 with upgrade value 5 gives (1.2 + 0.05 - 1) * 100 =
        // 25, shown as 25%. An ability of exactly 1 shows 0%.
        if (UserData.GameData.UserAbility[1] == 1)
            StatLabel[1].text = "0%";
        else
            StatLabel[1].text = string.Format("{0}%", (int)((UserData.GameData.UserAbility[1] + GameManager.CostumeUpgradeValue(hData.aCostumeEquipInfo[1].ID, ABILITYTYPE.DEFENCE, hData) * 0.01m - 1) * 100));
        StatLabel[2].text = GameManager.ChangeMoney(UserData.Instance.UserHP(UserData.GameData.Level, false).ToString());
        if (fSetCompleteBonus > 1.0m)
            StatLabel[2].text += string.Format("[3DA6FD](x{0})[-]", ((double)fSetCompleteBonus).ToString("R"));//세트완성 보너스 반영
        // Move speed is shown as the multiplier minus 1, as a truncated percent, e.g. 1.5 shows
        // 50%.
        if (GameManager.MOVESPEED == 1.0f)
            StatLabel[3].text = "0%";
        else
            StatLabel[3].text = string.Format("{0}%", (int)((decimal)(GameManager.MOVESPEED - 1f) * 100));
        // Attack percent is the attack stat times ability 3, minus 1, e.g. 1.2 * 1.5 = 1.8 gives
        // 80%.
        if (GameManager.UserStat[(int)USERSTAT.ATTACK] == 1)
            StatLabel[4].text = "0%";
        else
            StatLabel[4].text = string.Format("{0}%", (int)((1.0m * GameManager.UserStat[(int)USERSTAT.ATTACK] * UserData.GameData.UserAbility[3] - 1) * 100));

        // The costume in equip slot 5 supplies the last label, and its Category picks the template
        // arguments: none for 1, Value00 and Value01 for 3, and Value00 alone for every other
        // value.
        var pSkillData = DataReader.Instance.CostumeDataDic[hData.aCostumeEquipInfo[5].ID];
        switch (pSkillData.Category)
        {
            case 1:
                StatLabel[5].text = LocaleManager.Instance.Text(pSkillData.iExplain);
                break;
            case 2:
                StatLabel[5].text = string.Format(LocaleManager.Instance.Text(pSkillData.iExplain), pSkillData.Value00);
                break;
            case 3:
                StatLabel[5].text = string.Format(LocaleManager.Instance.Text(pSkillData.iExplain), pSkillData.Value00, pSkillData.Value01);
                break;
            case 4:
                StatLabel[5].text = string.Format(LocaleManager.Instance.Text(pSkillData.iExplain), pSkillData.Value00);
                break;
            case 5:
                StatLabel[5].text = string.Format(LocaleManager.Instance.Text(pSkillData.iExplain), pSkillData.Value00);
                break;
            case 6:
                StatLabel[5].text = string.Format(LocaleManager.Instance.Text(pSkillData.iExplain), pSkillData.Value00);
                break;
            default:
                StatLabel[5].text = string.Format(LocaleManager.Instance.Text(pSkillData.iExplain), pSkillData.Value00);
                break;
        }
    }

    /// <summary>
    /// Shows the previewed hero's worn set effect in SetObj's two labels.
    /// </summary>
    void SetCostumeInfo()
    {
        var bOwnedHero = UserData.Instance.IsOwnedHero(CostumeList.Instance.ePreviewHero);
        var hData = bOwnedHero ? GameManager.FindHero(CostumeList.Instance.ePreviewHero) : (Hero)(new HeroEx(CostumeList.Instance.ePreviewHero));
        // Set 0 or HEROEXBAS hides the effect box and empties its first label.
        if ((int)hData.eCurrentCostumeSet == 0 || hData.eCurrentCostumeSet == CostumeSet.HEROEXBAS)
        {//장착 중인 세트 효과 없음
            SetObj.SetActive(false);
            SetCostumeLabel.text = string.Empty;
        }
        else if ((int)hData.eCurrentCostumeSet < 1001)
        {//일반 세트 효과
            SetObj.SetActive(true);//일반 세트 효과 텍스트 표시
            // Normal sets below 1001 read the set table at the set value plus one, e.g. set 4
            // reads key 5. The first template gets value, and the second gets the two set values.
            CostumeSetData pSetData = DataReader.Instance.CostumeSetDataDic[(int)hData.eCurrentCostumeSet + 1];
            SetCostumeLabel.text = string.Format(LocaleManager.Instance.Text(pSetData.iHelp), pSetData.value);
            SetCostumeLabel2.text = string.Format(LocaleManager.Instance.Text(pSetData.iSetPotency), pSetData.iSetValue1, pSetData.iSetValue2);
        }
        else
        {//확장 세트 효과
            SetObj.SetActive(true);//확장 세트 효과 텍스트 표시
            // Extended sets are found from the ID of the costume in entry 0, so that entry must be
            // filled. Attack and HP add the hero's upgrade values for that set; the other stats
            // are shown as stored.
            CostumeSetExData pSetData = DataReader.Instance.FindCostumeSetEx(m_aCostumeData[0].ID);
            SetCostumeLabel.text = string.Format(LocaleManager.Instance.Text(pSetData.iComment),
                                                    pSetData.iAttack0 + GameManager.CostumeUpgradeValue(pSetData.iID, ABILITYTYPE.ATTACK, hData),
                                                    pSetData.iDefence0,
                                                    pSetData.iHP0 + GameManager.CostumeUpgradeValue(pSetData.iID, ABILITYTYPE.HITPOINT, hData),
                                                    pSetData.iAtkSpeed0,
                                                    pSetData.iMovSpeed0);
            // The special effect line is appended after a newline, with fValue formatted into its
            // own template.
            SetCostumeLabel.text += string.Format("\n" + LocaleManager.Instance.Text(pSetData.rEffect.iDesc), pSetData.rEffect.fValue);
            SetCostumeLabel2.text = string.Format(LocaleManager.Instance.Text(pSetData.iSEComment), 
                pSetData.fSEAtkRate,
                pSetData.fSEAtkInc,
                pSetData.fSEMirrorRate,
                pSetData.fSEMirrorPow,
                pSetData.fSEHPPotionRate,
                pSetData.iSEDeathCnt,
                pSetData.fSEMovRate,
                pSetData.fSEMoveInc);
        }
    }

    /// <summary>
    /// Shows or hides the hover box describing cData's set, and remembers both arguments. Null data
    /// and categories 1 and 1001 hide the box. Otherwise state decides visibility, and the box's
    /// text is filled either way.
    /// </summary>
    public void SetCostumeInfoHelp(bool state, CostumeData cData = null)
    {
        m_lpSetPreviewTarget = cData;
        m_bSetPreviewState   = state;
        if (m_lpSetPreviewTarget == null)
        {
            HelpObj.SetActive(false);
        }
        else if (m_lpSetPreviewTarget.Category == 1 || m_lpSetPreviewTarget.Category == 1001)//중복세트효과 이지만 장착킹인 의상
        {
            HelpObj.SetActive(false);
        }
        else
        {   
            HelpObj.SetActive(m_bSetPreviewState);
            if (m_lpSetPreviewTarget.Category < 1001)
            {   //일반세팅
                // Below 1001 the data must be a CostumePartData or the cast throws. Unlike
                // SetCostumeInfo, the set table is keyed by the category itself, not by category
                // plus one.
                CostumePartData cp = (CostumePartData)m_lpSetPreviewTarget;
                CostumeSetData cs = DataReader.Instance.CostumeSetDataDic[m_lpSetPreviewTarget.Category];

                // Attribute 0 hides the group icon. Any other value selects a sprite named by
                // appending the attribute number, e.g. 3 gives group_icon_03.
                if (cp.Attribute == 0)
                    icon.gameObject.SetActive(false);
                else
                    icon.spriteName = "group_icon_0" + cp.Attribute;

                SetName.text = LocaleManager.Instance.Text(cs.iName);
                SetValue.text = string.Format(LocaleManager.Instance.Text(cs.iHelp), cs.value);
                SetValue2.text = string.Format(LocaleManager.Instance.Text(cs.iSetPotency), cs.iSetValue1, cs.iSetValue2);
            }
            else
            {   //특수세팅
                // From 1001 up the data must be a CostumeSetExData. The icon takes the body slot's
                // suffix, and the upgrade values are looked up by hero type rather than by a Hero
                // object.
                CostumeSetExData ce = (CostumeSetExData)m_lpSetPreviewTarget;
                icon.spriteName = ce.strIconCode + CostumeUIInfo.IconSlotCode(CostumeSlotTarget.BODY);
                SetName.text = LocaleManager.Instance.Text(ce.iName);
                SetValue.text = string.Format(LocaleManager.Instance.Text(ce.iComment), ce.iAttack0 + GameManager.CostumeUpgradeValue(ce.iID, ABILITYTYPE.ATTACK, CostumeList.Instance.ePreviewHero), ce.iDefence0, ce.iHP0 + GameManager.CostumeUpgradeValue(ce.iID, ABILITYTYPE.HITPOINT, CostumeList.Instance.ePreviewHero), ce.iAtkSpeed0, ce.iMovSpeed0);
                SetValue.text += string.Format("\n" + LocaleManager.Instance.Text(ce.rEffect.iDesc), ce.rEffect.fValue);
                SetValue2.text = string.Format(LocaleManager.Instance.Text(ce.iSEComment), 
                    ce.fSEAtkRate, 
                    ce.fSEAtkInc, 
                    ce.fSEMirrorRate, 
                    ce.fSEMirrorPow, 
                    ce.fSEHPPotionRate, 
                    ce.iSEDeathCnt, 
                    ce.fSEMovRate, 
                    ce.fSEMoveInc);
            }

            // Must run after SetName gets its text, since the icon position is computed from that
            // text's length.
            SetBoxIcon(SetName);
        }
    }

    /// <summary>
    /// Looks up the bonus record for m_iCurrentCategory. No record hides the box and stops the
    /// countdown. sbStatus 0 shows the purchase state with the cost, and any other status shows the
    /// remaining bonus time. The dialog and both labels are null-checked before use.
    /// </summary>
    public void SetCostumeInfoBonus()
    {//지정된 카테고리에 대한 세트완성 보너스를 표시한다.
        var bOwnedHero = UserData.Instance.IsOwnedHero(CostumeList.Instance.ePreviewHero);
        var hData = bOwnedHero ? GameManager.FindHero(CostumeList.Instance.ePreviewHero) : (Hero)(new HeroEx(CostumeList.Instance.ePreviewHero));

        UserData.CostumeSetBonus b = GameManager.FindCostumeSetBonus(m_iCurrentCategory);
        if (b != null)
        {
            if (m_CostumeSetBonusDlg)
                m_CostumeSetBonusDlg.SetActive(true);

            if (m_CostumeSetBonusCommentText)
            {//세트완성보너스 설명 텍스트 (세트 1에 관한 세부 데이터라서 출력되는 텍스트가 이젤 로직에 어긋날 수 있음)
                var fValue = GameManager.CostumeSetCompleteBonusVal(DataReader.Instance.GetCostumeCategoryClass(b.iCategory));
                // Shows the bonus value of the category's class as a whole percent in template
                // 205, e.g. 0.25 gives 25.
                m_CostumeSetBonusCommentText.text = string.Format(LocaleManager.Instance.Text(205), (fValue * 100.0m).ToString("N0"));
            }

            if (m_CostumeSetBonusPurchasingText)
            {
                if (b.sbStatus == 0)
                {
                    // Not purchased, so no countdown should run; any earlier one is stopped before
                    // the label gets the cost text.
                    StopCoUpdateCostumeSetBonusElapsed();

                    // Both branches set the same click handler; the handler itself ignores clicks
                    // once status is above 0.
                    UIEventListener.Get(m_CostumeSetBonusPurchaseBtn).onClick = CostumeSetBonusPurchaseBtnClick;
                    var icon = m_CostumeSetBonusPurchaseBtn.GetComponentInChildren<UISprite>();
                    if (icon)
                        icon.spriteName = "weapon_auto02";
                    Color temp = new Color();
                    if (Color.TryParseHexString("#567DA9FF", out temp))
                        m_CostumeSetBonusPurchasingText.color = temp;
                   m_CostumeSetBonusPurchasingText.text = string.Format(LocaleManager.Instance.Text(205), DataManager.Instance.iCostumeSetBonusCost.ToString() );
                }
                else
                {
                    UIEventListener.Get(m_CostumeSetBonusPurchaseBtn).onClick = CostumeSetBonusPurchaseBtnClick;
                    var icon = m_CostumeSetBonusPurchaseBtn.GetComponentInChildren<UISprite>();
                    if (icon)
                        icon.spriteName = "weapon_auto01";

                    // Grey when a set is worn and the bonus category equals the category of the
                    // costume in equip slot 0; white otherwise.
                    if ((int)hData.eCurrentCostumeSet != 0 && b.iCategory == hData.aCostumeEquipInfo[0].Category)
                        // 일반세트에의한 구매일 경우 현재 입은 의상에 대한 보너스가 적용된 상태 => disable처리
                        m_CostumeSetBonusPurchasingText.color = Color.grey;
                    else
                        m_CostumeSetBonusPurchasingText.color = Color.white;

                    TimeSpan StatusRemainingTime = ((null == b || b.sbStatus <= 0) ? TimeSpan.Zero : GameManager.CalcRemainUtcTime(GameManager.FindCostumeSetBonusLimitUtcTime(b.rPurchaseUtcTime)));
                    // Starts the per-second countdown, or only refreshes the label once if a
                    // countdown is already running.
                    StartCoUpdateCostumeSetBonusElapsed();
                }
            }
        }
        else
        {//b == null
            StopCoUpdateCostumeSetBonusElapsed();
            if (m_CostumeSetBonusDlg)
                m_CostumeSetBonusDlg.SetActive(false);
        }
    }

    void SetBoxIcon(UILabel _label)
    {
        // Moves the icon left by half the font size (integer division) times the character count,
        // at a fixed height. For example, font size 25 and a 6-character name give x = -(12 * 6) =
        // -72, y = 85.
        icon.transform.localPosition = new Vector3(-((_label.fontSize / 2) * _label.text.Length), 85f, 0f);
    }

    void CostumeSetBonusPurchaseBtnClick(GameObject pGameObject)
    {
        SoundManagerSc.EffectPlaySound(pGameObject, SoundManagerSc.SoundType.BUTTON);

        // The record is looked up again at click time. A missing bonus or one with status above 0
        // opens nothing; otherwise the shared popup opens in bonus purchase mode for the current
        // category.
        UserData.CostumeSetBonus b = GameManager.FindCostumeSetBonus(m_iCurrentCategory);
        if (null == b || b.sbStatus > 0)
            return;

        PopupControl.Instance.BasePopup();
        BasePopup.Instance.SetInfo(BasePopup.TYPE.BUY_COSTUMESETBONUS, m_iCurrentCategory);
    }

    void StartCoUpdateCostumeSetBonusElapsed()
    {
        // While a countdown already runs, only an immediate refresh is done, so a new category's
        // time shows at once instead of up to a second later.
        if (null != m_lpCoUpdateCostumeSetBonusPurchasingText)
        {
            UpdateCostumeSetBonusElapsed(m_CostumeSetBonusPurchasingText);
            return;
        }

        m_lpCoUpdateCostumeSetBonusPurchasingText = CoUpdateCostumeSetBonusElapsed(m_CostumeSetBonusPurchasingText);
        StartCoroutine(m_lpCoUpdateCostumeSetBonusPurchasingText);
    }

    void StopCoUpdateCostumeSetBonusElapsed()
    {
        // Without a handle there is nothing to stop.
        if (null == m_lpCoUpdateCostumeSetBonusPurchasingText)
            return;

        StopCoroutine(m_lpCoUpdateCostumeSetBonusPurchasingText);
        m_lpCoUpdateCostumeSetBonusPurchasingText = null;
    }

    void UpdateCostumeSetBonusElapsed(UILabel pTarget)
    {
        UserData.CostumeSetBonus b = GameManager.FindCostumeSetBonus(m_iCurrentCategory);
        // Remaining time is zero when there is no record or the status is 0 or below, and a past
        // limit is clamped to zero. Template 206 gets hours, minutes, seconds and whole days, e.g.
        // 1 day 2:03:04 passes 2, 3, 4, 1.
        TimeSpan StatusRemainingTime = ((null == b || b.sbStatus <= 0) ? TimeSpan.Zero : GameManager.CalcRemainUtcTime(GameManager.FindCostumeSetBonusLimitUtcTime(b.rPurchaseUtcTime)));
        if (StatusRemainingTime.Ticks < 0)
            StatusRemainingTime = TimeSpan.Zero;
        pTarget.text = string.Format(LocaleManager.Instance.Text(206), StatusRemainingTime.Hours, StatusRemainingTime.Minutes, StatusRemainingTime.Seconds, (int)StatusRemainingTime.TotalDays);
    }

    /// <summary>
    /// Refreshes the label once a second and ends when the label is gone or inactive in the
    /// hierarchy. It reads m_iCurrentCategory on each tick, so it follows category changes.
    /// </summary>
    IEnumerator CoUpdateCostumeSetBonusElapsed(UILabel pTarget)
    {
        for (var Done = false; !Done; )
        {
            if (null == pTarget || !pTarget.gameObject.activeInHierarchy)
            {
                Done = true;
            }
            else
            {
                UpdateCostumeSetBonusElapsed(pTarget);
                yield return new WaitForSeconds(1f);
            }
        }

        // Frees the handle so a later start can create a new coroutine after this one ended by
        // itself.
        OnStopCoUpdateCostumeSetBonusElapsed(pTarget);
    }

    void OnStopCoUpdateCostumeSetBonusElapsed(UILabel pTarget)
    {
        // Only the purchasing label's countdown owns the handle, so a countdown for any other
        // label must not clear it.
        if (pTarget == m_CostumeSetBonusPurchasingText)
            m_lpCoUpdateCostumeSetBonusPurchasingText = null;
    }

    /// <summary>
    /// Both extension start and end only need the stop marks on the last two slots recomputed.
    /// </summary>
    void MsgExtendAccessorySlot()
    {
        ApplyAccessaryExpand();
    }

    void MsgExtendAccessorySlotFinish()
    {
        ApplyAccessaryExpand();
    }

    /// <summary>
    /// Redraws all localized text; the hover box is rebuilt from the arguments saved by its last
    /// call.
    /// </summary>
    void MsgChangeLanguage()
    {
        SetClassInfo();
        ApplyInfo();
        SetCostumeInfoHelp(m_bSetPreviewState, m_lpSetPreviewTarget);
    }

}
