/*
 * Shows and performs the level-up of one cloak for a hero. SetInfo reads the hero's upgrade record
 * for a cloak ID and looks up two upgrade table rows, one for the next level and one for the level
 * after. It applies the cloak discount rate to both prices and fills the images, level labels,
 * jewel cost, bonus text and level-up button. LvUpBtnClick recomputes the same discounted prices
 * and spends special coins and jewels when both suffice. It then raises the level, stores the
 * record back on the hero and calls SetInfo again so the popup shows the new state. SetInfo must
 * run before any click, because the click uses the cu, upgrade_data and cloak_data fields that
 * SetInfo stores.
 */
using UnityEngine;
using System.Collections;
using static UserData;

public class CloakUpgradePopup : MonoBehaviour
{
    private static CloakUpgradePopup _Instance;
    /// <summary>
    /// Found in the scene on first access and then cached; OnClose clears the cache only when it
    /// still points at this popup, so a newer popup stays registered.
    /// </summary>
    public static CloakUpgradePopup Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(CloakUpgradePopup)) as CloakUpgradePopup;
            }
            return _Instance;
        }
    }

    public GameObject ExitBtn;

    public UISprite BeforImage;
    public UILabel  BeforLevel;
    public UISprite AfterImage;
    public UILabel  AfterLevel;

    public UILabel UpgradeLabel;

    public UISprite StoneImage;
    public UILabel  StoneCount;

    public GameObject LvUpBtn;
    public Transform  LvUpIcon;
    public UILabel    LvUpPrice;

    public UISprite LvUpLock;


    /// <summary>
    /// Set by SetInfo: the hero's upgrade record, the table row that supplies the next level's
    /// prices, and the cloak's static data; LvUpBtnClick reads all three.
    /// </summary>
    private UserData.CloakUpgradeList cu;
    private CUpgradeData upgrade_data;
    private CloakData    cloak_data;

    private HERO m_eHero = HERO.HERO;


    /// <summary>
    /// Entry position in the costume list row that LvUpBtnClick refreshes after a level-up.
    /// </summary>
    public int _index = 0;


    public GameObject EffectObj;
    public GameObject JewelObject;

    public HERO eHero { get { return m_eHero; } }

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

    public void SetInfo(int ID, int index, HERO eTargetHero)
    {
        _index = index;
        m_eHero = eTargetHero;

        cu = GameManager.lpCurrentHero.aCloakUpgrade[ID];

        CUpgradeData next_upg = null;

        // The Level+1 row supplies both prices, while the bonus text comes from the Level+2 row;
        // for Level 5 the prices come from row 6, the bonus from row 7, and the labels read 6 and
        // 7.
        upgrade_data = DataReader.Instance.CUpgradeDataDic[cu.Category, cu.Level + 1];

        // Level 14 is the cap used throughout, so next_upg stays null there and every use of it
        // sits behind the same Level < 14 test.
        if (cu.Level < 14)
        {
            next_upg = DataReader.Instance.CUpgradeDataDic[cu.Category, cu.Level + 2];
        }

        cloak_data = DataReader.Instance.CloakDataDic[ID];
        float fDiscountRate = GameManager.CloakDiscountRate(cloak_data.ID, eHero);
        // The int cast truncates the scaled price: BuyPrice_0 of 155 at rate 0.9 gives 139.5,
        // which is shown and charged as 139.
        int iCost = (int)((float)upgrade_data.BuyPrice_0 * fDiscountRate);
        int sCost = (int)((float)upgrade_data.BuyPrice_1 * fDiscountRate);

        BeforImage.spriteName = cloak_data.UI_Image;
        BeforLevel.text = string.Format(LocaleManager.Instance.Text(203), cu.Level + 1);
        AfterImage.spriteName = cloak_data.UI_Image;
        StoneCount.text = sCost.ToString();

        // At level 13 only the after-level reads MAX; at 14 both labels read MAX.
        if (cu.Level != 14)
        {
            if (cu.Level < 13)
            {
                AfterLevel.text = string.Format(LocaleManager.Instance.Text(203), cu.Level + 2);
            }
            else
            {
                AfterLevel.text = "MAX";
            }
        }
        else
        {
            BeforLevel.text = "MAX";
            AfterLevel.text = "MAX";
        }

        StoneImage.spriteName = "jewel_icon";

        // Each category picks a locale text for the bonus line; categories 1 and 8 share text 44,
        // 4 and 9 share 48, and any category outside 1 to 9 leaves UpgradeLabel and JewelObject as
        // they were.
        if (cloak_data.Category == 1)
        {

            if (cu.Level < 14)
            {
                UpgradeLabel.text = string.Format(LocaleManager.Instance.Text(44), next_upg.UpValue.ToString());
            }
            else
            {
                JewelObject.SetActive(false);
                UpgradeLabel.text = "MAX!";
            }
        }
        else if (cloak_data.Category == 2)
        {


            if (cu.Level < 14)
            {
                UpgradeLabel.text = string.Format(LocaleManager.Instance.Text(45), next_upg.UpValue.ToString());
            }
            else
            {
                JewelObject.SetActive(false);
                UpgradeLabel.text = "MAX!";
            }
        }
        else if (cloak_data.Category == 3)
        {

            if (cu.Level < 14)
            {
                UpgradeLabel.text = string.Format(LocaleManager.Instance.Text(47), next_upg.UpValue.ToString());
            }
            else
            {
                JewelObject.SetActive(false);
                UpgradeLabel.text = "MAX!";
            }
        }
        else if (cloak_data.Category == 4)
        {

            if (cu.Level < 14)
            {
                UpgradeLabel.text = string.Format(LocaleManager.Instance.Text(48), next_upg.UpValue.ToString());
            }
            else
            {
                JewelObject.SetActive(false);
                UpgradeLabel.text = "MAX!";
            }
        }
        else if (cloak_data.Category == 5)
        {
            if (cu.Level < 14)
            {

                UpgradeLabel.text = string.Format(LocaleManager.Instance.Text(49), next_upg.UpValue.ToString());
            }
            else
            {
                JewelObject.SetActive(false);
                UpgradeLabel.text = "MAX!";
            }
        }
        else if (cloak_data.Category == 6)
        {
            if (cu.Level < 14)
            {

                UpgradeLabel.text = string.Format(LocaleManager.Instance.Text(50), next_upg.UpValue.ToString());
            }
            else
            {
                JewelObject.SetActive(false);
                UpgradeLabel.text = "MAX!";
            }
        }
        else if (cloak_data.Category == 7)
        {

            if (cu.Level < 14)
            {
                UpgradeLabel.text = string.Format(LocaleManager.Instance.Text(51), next_upg.UpValue.ToString());
            }
            else
            {
                JewelObject.SetActive(false);
                UpgradeLabel.text = "MAX!";
            }
        }
        else if (cloak_data.Category == 8)
        {

            if (cu.Level < 14)
            {
                UpgradeLabel.text = string.Format(LocaleManager.Instance.Text(44), next_upg.UpValue.ToString()); // 공격 버프
            }
            else
            {
                JewelObject.SetActive(false);
                UpgradeLabel.text = "MAX!";
            }
        }
        else if (cloak_data.Category == 9)
        {
            if (cu.Level < 14)
            {

                UpgradeLabel.text = string.Format(LocaleManager.Instance.Text(48), next_upg.UpValue.ToString());
            }
            else
            {
                JewelObject.SetActive(false);
                UpgradeLabel.text = "MAX!";
            }
        }

        // Below the cap the button gets the click handler and the lock is hidden; at the cap the
        // handler is removed so clicks do nothing, the lock shows and the price reads MAX.
        if (cu.Level < 14)
        {
            LvUpPrice.text = GameManager.ChangeMoney(iCost.ToString());


            Color32 color = new Color32(255, 255, 255, 255);
            LvUpBtn.transform.FindChild("Sprite").GetComponent<UISprite>().color = color;
            UIEventListener.Get(LvUpBtn).onClick = LvUpBtnClick;
            LvUpLock.gameObject.SetActive(false);
        }
        else
        {
            LvUpPrice.text = "MAX";
            Color32 color = new Color32(255, 255, 255, 255);
            LvUpBtn.transform.FindChild("Sprite").GetComponent<UISprite>().color = color;
            UIEventListener.Get(LvUpBtn).onClick = null;
            LvUpLock.gameObject.SetActive(true);
        }


        // Runs after LvUpPrice.text is final, because the icon offset depends on the text length.
        SetIcon(LvUpIcon, LvUpPrice);
    }

    void SetIcon(Transform icon, UILabel font)
    {
        // Moves the icon left by half the font size per character, using integer division: font
        // size 21 and the text "1,500" give -(10 * 5) + 5 = -45.
        icon.localPosition = new Vector3(-(font.fontSize / 2 * font.text.Length) + 5, 13, 0);
    }

    void ExitBtnClick(GameObject obj)
    {

        PopupControl.Instance.PopupDestroy();
    }

    void LvUpBtnClick(GameObject obj)
    {
        // Prices are recomputed from upgrade_data with the current discount rate rather than read
        // from the labels, using the same truncating formula as SetInfo.
        float fDiscountRate = GameManager.CloakDiscountRate(cloak_data.ID, eHero);

        int iCost = (int)((float)upgrade_data.BuyPrice_0 * fDiscountRate);
        int sCost = (int)((float)upgrade_data.BuyPrice_1 * fDiscountRate);

        // Special coins are checked before jewels, so when both are short the special-coin failure
        // is reported; nothing is deducted unless both checks pass.
        if (UserData.GameData.SpecialCoin >= iCost)
        {
            if (UserData.GameData.UserJewel >= sCost)
            {
                UserData.GameData.UserJewel -= sCost;
                UserData.GameData.SpecialCoin -= iCost;

                InGameScene.Instance.ReTextLabel();
                cu.Level++;                
                // The raised record is stored on the hero under cu.ID before SetInfo rereads it
                // from there.
                GameManager.lpCurrentHero.aCloakUpgrade[cu.ID] = cu;
                

                SetInfo(cu.ID, _index, eHero);

                // Updates the cloak's entry at _index in list row 6 so the list behind the popup
                // shows the new level.
                CostumeList.Instance.aObjectList[6][_index].GetComponent<CloakObject>().UISet(cloak_data, _index);


                // Hiding the effect and stopping the running coroutine by name restarts the
                // one-second effect on repeated clicks, so an earlier run cannot hide it early.
                EffectObj.SetActive(false);
                StopCoroutine("EffectActive");
                StartCoroutine("EffectActive");
            }
            else
            {
                PopupControl.Instance.Result2Popup();
                ResultPopup.Instance.SetInfo(ResultPopup.TYPE.JEWEL_FAIL);
            }
        }
        else
        {
            PopupControl.Instance.Result2Popup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.UPGRADE_SPECIAL_FAIL);
        }
    }
    IEnumerator EffectActive()
    {
        EffectObj.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        EffectObj.SetActive(false);
    }

}
