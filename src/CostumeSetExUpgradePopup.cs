/*
 * Shows and performs the level-up of one extended costume set for the current hero. SetInfo reads
 * the hero's upgrade record and the set's static data for an ID. It fills the body icons, the
 * current and next level, attack and HP at the next level, three stone costs against the player's
 * stock, and the jewel price, and it sets which of the level-up and class-up buttons is unlocked.
 * LvUpBtnClick checks jewels and all three stones and spends them only when all suffice. It then
 * raises the level, stores the record on the hero, reruns SetInfo and refreshes the matching
 * costume list entry. SetInfo must run before a click, because the click uses the record and data
 * it stores.
 */
using UnityEngine;
using System.Collections;
using static UserData;

public class CostumeSetExUpgradePopup : MonoBehaviour
{
    private static CostumeSetExUpgradePopup _Instance;
    public static CostumeSetExUpgradePopup Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(CostumeSetExUpgradePopup)) as CostumeSetExUpgradePopup;
            }
            return _Instance;
        }
    }

    [SerializeField]
    private UISprite BeforImage;
    [SerializeField]
    private UILabel BeforLevel;
    [SerializeField]
    private UISprite AfterImage;
    [SerializeField]
    private UILabel AfterLevel;

    [SerializeField]
    private GameObject[] BeforStar = new GameObject[3];
    [SerializeField]
    private GameObject[] AfterStar = new GameObject[3];

    /// <summary>
    /// Filled in the inspector; SetInfo writes to two upgrade labels and to three stone image and
    /// count slots, so arrays with fewer entries throw an index error.
    /// </summary>
    [SerializeField]
    private UILabel[] m_aUpgradeLabel = new UILabel[0];

    [SerializeField]
    private UISprite[] m_aStoneImage = new UISprite[0];
    [SerializeField]
    private UILabel[] m_aStoneCount = new UILabel[0];

    [SerializeField]
    private GameObject LvUpBtn;
    [SerializeField]
    private Transform LvUpIcon;
    [SerializeField]
    private UILabel LvUpPrice;

    [SerializeField]
    private UISprite LvUpLock; 

    [SerializeField]
    private GameObject ClassUpBtn;
    [SerializeField]
    private Transform ClassUpIcon;
    [SerializeField]
    private UILabel ClassUpPrice;

    [SerializeField]
    private UISprite ClassUpLock;

    [SerializeField]
    private GameObject ExitBtn;


    private UserData.CostumeUpgradeList m_lpUpgradeInfo;
    private CostumeSetExData m_lpCostumeSetExData;

    /// <summary>
    /// Entry position in the costume list that LvUpBtnClick refreshes after a level-up.
    /// </summary>
    private int m_iListObjectIndex = 0;

    [SerializeField]
    private GameObject EffectObj;

    void Start()
    {
        UIEventListener.Get(ExitBtn).onClick = ExitBtnClick;
    }

    void OnClose()
    {
        if (_Instance == this)
            _Instance = null;
    }

    void MsgClose()
    {
        OnClose();
    }

    public void SetInfo(int ID, int index)
    {
        m_iListObjectIndex = index;

        m_lpUpgradeInfo = GameManager.lpCurrentHero.aCostumeUpgrade[ID];
        m_lpCostumeSetExData = DataReader.Instance.FindCostumeSetEx(ID);

        // Levels are shown as stored: a record at level 4 reads 4 before and 5 after, and at
        // iMaxLevel both labels read locale text 176.
        int iNextLevel = m_lpUpgradeInfo.Level + 1;

        // Both images join the set's icon code with the body slot code, so before and after show
        // the same picture.
        BeforImage.spriteName = m_lpCostumeSetExData.strIconCode + CostumeUIInfo.IconSlotCode(CostumeSlotTarget.BODY);
        AfterImage.spriteName = m_lpCostumeSetExData.strIconCode + CostumeUIInfo.IconSlotCode(CostumeSlotTarget.BODY);

        if (m_lpUpgradeInfo.Level < m_lpCostumeSetExData.iMaxLevel)
        {
            BeforLevel.text = string.Format(LocaleManager.Instance.Text(203), m_lpUpgradeInfo.Level.ToString());
            AfterLevel.text = string.Format(LocaleManager.Instance.Text(203), iNextLevel.ToString());
        }
        else
        {
            BeforLevel.text = LocaleManager.Instance.Text(176);
            AfterLevel.text = LocaleManager.Instance.Text(176);
        }

        // Index i of both arrays matches cost index i for the stocks UserAtkStone, UserDefStone
        // and UserHpStone; the jewel entry at index 3 is never reached by the loops below.
        string[] StoneName = { "upgrade_stone_01", "upgrade_stone_02", "upgrade_stone_03", "jewel_icon" };
        int[] StoneCount = { UserData.GameData.UserAtkStone, UserData.GameData.UserDefStone, UserData.GameData.UserHpStone, UserData.GameData.UserJewel };

        if (m_lpUpgradeInfo.Level < m_lpCostumeSetExData.iMaxLevel)
        {
            // The upgrade value is looked up for the level that would be reached next.
            m_aUpgradeLabel[0].text = string.Format(LocaleManager.Instance.Text(44), (m_lpCostumeSetExData.iAttack0 + DataReader.Instance.CostumeUpgradeValue(ID, ABILITYTYPE.ATTACK, 0, iNextLevel)).ToString());
            m_aUpgradeLabel[1].text = string.Format(LocaleManager.Instance.Text(45), (m_lpCostumeSetExData.iHP0 + DataReader.Instance.CostumeUpgradeValue(ID, ABILITYTYPE.HITPOINT, 0, iNextLevel)).ToString());
        }
        else
        {
            m_aUpgradeLabel[0].text = LocaleManager.Instance.Text(176);
            m_aUpgradeLabel[1].text = LocaleManager.Instance.Text(176);
        }

        if (m_lpUpgradeInfo.Level < m_lpCostumeSetExData.iMaxLevel)
        {

            for (int i = 0; i < 3; i++)
            {
                // Costs are computed from the current level, not the next one; a stock the player
                // cannot cover is wrapped in NGUI colour markup, so stock 3 against cost 5 shows
                // [BC2424]3[-]/5 and the 3 renders in that colour.
                int nCost = m_lpCostumeSetExData.CalcCost((CostumeSetExData.COST)i, m_lpUpgradeInfo.Level);
                m_aStoneImage[i].spriteName = StoneName[i];
                m_aStoneCount[i].text = string.Format((StoneCount[i] < nCost) ? "[BC2424]{0}[-]/{1}" : "{0}/{1}", StoneCount[i], nCost);
            }

            int nJewelCost = m_lpCostumeSetExData.CalcCost(CostumeSetExData.COST.JEWEL, m_lpUpgradeInfo.Level);

            LvUpPrice.text = GameManager.ChangeMoney(nJewelCost.ToString());
        }
        else
        {
            // At the cap, each stone shows stock/0 and the price reads 0.
            for (int i = 0; i < 3; i++)
            {
                m_aStoneImage[i].spriteName = StoneName[i];
                m_aStoneCount[i].text = string.Format("{0}/{1}", StoneCount[i], 0);
            }

            LvUpPrice.text = "0";
        }

        // Runs after LvUpPrice.text is set, because the icon offset depends on its length.
        SetIcon(LvUpIcon, LvUpPrice);

        // Only one button is active: below the cap only level-up works and class-up is locked; at
        // the cap it is the reverse.
        if (m_lpUpgradeInfo.Level < m_lpCostumeSetExData.iMaxLevel)
        {
            UIEventListener.Get(LvUpBtn).onClick = LvUpBtnClick;
            UIEventListener.Get(ClassUpBtn).onClick = null;

            LvUpLock.gameObject.SetActive(false);
            ClassUpLock.gameObject.SetActive(true);
        }
        else
        {
            UIEventListener.Get(LvUpBtn).onClick = null;
            UIEventListener.Get(ClassUpBtn).onClick = ClassUpBtnClick;

            LvUpLock.gameObject.SetActive(true);
            ClassUpLock.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Class 0 hides every star; otherwise the first Class stars get star_icon_01 and the rest get
    /// star_icon_02, so Class 2 with three stars gives 01, 01, 02.
    /// </summary>
    void UISetStar(GameObject[] star, int Class)
    {
        if (Class == 0)
        {
            for (int i = 0; i < star.Length; i++)
                star[i].SetActive(false);
        }
        else
        {
            for (int i = 0; i < star.Length; i++)
            {
                if (i < Class)
                {
                    star[i].GetComponent<UISprite>().spriteName = "star_icon_01";
                }
                else
                {
                    star[i].GetComponent<UISprite>().spriteName = "star_icon_02";
                }

            }
        }
    }

    void SetIcon(Transform icon, UILabel font)
    {
        // Uses integer division: font size 20 and a four-character price give -(10 * 4) + 5 = -35.
        icon.localPosition = new Vector3(-(font.fontSize / 2 * font.text.Length) + 5, 13, 0);
    }

    void ExitBtnClick(GameObject obj)
    {
        PopupControl.Instance.PopupDestroy();
    }

    void LvUpBtnClick(GameObject obj)
    {
        // All four costs come from CalcCost at the current level; entries 0 to 2 are checked
        // against the three stone stocks and entry 3 against jewels.
        int[] aiCosts = new int[4];
        for (int i = 0; i < 4; i++)
        {
            aiCosts[i] = m_lpCostumeSetExData.CalcCost((CostumeSetExData.COST)i, m_lpUpgradeInfo.Level);
        }

        // Jewels are checked first, then each stone; the first shortfall opens a result popup and
        // returns, so nothing is spent unless every check passes.
        if (UserData.GameData.UserJewel < aiCosts[3])
        {
            PopupControl.Instance.Result2Popup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.UPGRADE_JEWEL_FAIL);
            return;
        }
        if (UserData.GameData.UserAtkStone < aiCosts[0])
        {
                        PopupControl.Instance.Result2Popup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.STONE_FAIL);
            return;
        }
        if (UserData.GameData.UserDefStone < aiCosts[1])
        {
                        PopupControl.Instance.Result2Popup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.STONE_FAIL);
            return;
        }
        if (UserData.GameData.UserHpStone < aiCosts[2])
        {
                        PopupControl.Instance.Result2Popup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.STONE_FAIL);
            return;
        }

        UserData.GameData.UserAtkStone -= aiCosts[0];
        UserData.GameData.UserDefStone -= aiCosts[1];
        UserData.GameData.UserHpStone -= aiCosts[2];
        UserData.GameData.UserJewel -= aiCosts[3];

        // Refreshes the scene's currency labels and the character stone display after the
        // deduction.
        InGameScene.Instance.ReTextLabel();
        CharInfoSc.Instance.SetStone();

        m_lpUpgradeInfo.Level++;
        // The raised record is stored on the hero under its own ID before SetInfo rereads it from
        // there.
        GameManager.lpCurrentHero.aCostumeUpgrade[m_lpUpgradeInfo.ID] = m_lpUpgradeInfo;

        SetInfo(m_lpUpgradeInfo.ID, m_iListObjectIndex);

        // Only the SET tab's list entry is refreshed; on other tabs the list is left as it was.
        switch (CostumeList.Instance.TapState)
        {
            case CostumeList.CostumeMenu.SET:
                CostumeList.Instance.aObjectList[(int)CostumeList.Instance.TapState][m_iListObjectIndex].GetComponent<CostumeSetExObject>().UISet(m_lpCostumeSetExData, m_iListObjectIndex);
                CostumeList.Instance.aObjectList[(int)CostumeList.Instance.TapState][m_iListObjectIndex].GetComponent<CostumeSetExObject>().UISetCharInfo(true, 0);
                break;
            default:
                break;
        }

        // Hiding the effect and stopping the running coroutine by name restarts the one-second
        // effect on repeated clicks.
        EffectObj.SetActive(false);
        StopCoroutine("EffectActive");
        StartCoroutine("EffectActive");
    }

    void ClassUpBtnClick(GameObject obj)
    {

    }

    /// <summary>
    /// Shows the upgrade effect for one second, then hides it.
    /// </summary>
    IEnumerator EffectActive()
    {
        EffectObj.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        EffectObj.SetActive(false);
    }

}
