/*
 * Drives one cloak entry in the costume screen for the hero being previewed. UISet stores the
 * cloak's table row and list index, and ApplyData then reads that hero's upgrade level and looks
 * up the next upgrade row. ApplyData fills the labels and buttons according to whether the cloak
 * is locked, unbought, or bought and equipped. BtnClick opens a purchase confirmation or a
 * not-enough-coins popup, BuyResult deducts special coins and records the purchase, and EquipClick
 * toggles the equipped flag. Unowned heroes are shown through a temporary HeroEx so their cloak
 * can be previewed, but EquipClick, BtnClick and BuyResult return early for them.
 */
using UnityEngine;

/// <summary>
/// 망토의 UI에 관한 스크립트
/// </summary>
public class CloakObject : MonoBehaviour 
{

    /// <summary>
    /// Position of this cloak in DataReader.CloakDataList and in the hero's aCloakEquipInfo array,
    /// taken from the Type argument of UISet.
    /// </summary>
    public int cindex;
    /// <summary>
    /// These are copied from the cloak row in UISet, and BuyResult writes them into the hero's
    /// cloak record when the cloak is bought.
    /// </summary>
    public int ObjectType;
    public int ObjectIndex;
    public int ObjectCategory;
    /// <summary>
    /// Stat value of the next upgrade row, computed in ApplyData, shown in the description and
    /// stored on the hero's cloak record.
    /// </summary>
    public int ObjectValue;

    /// <summary>
    /// Table row for this cloak. Its ID selects the discount rate and the upgrade popup target.
    /// </summary>
    public CloakData _data_Cloak;

    public GameObject Btn;
    public GameObject EquipBtn;
    public GameObject UpBtn;

    public UILabel CloakName;
    public UILabel CloakStat;
    public UILabel CloakMoney;
    public UILabel CloakUpText;
    
    public UISprite CloakImage;
    public UILabel CloakLevel;

    public UISprite CloakEquip;
    public GameObject CloakBack;

    /// <summary>
    /// Upgrade row for the current level plus one, cached by ApplyData. SetUpBtn reads it to decide
    /// the MAX state, so ApplyData must run before SetUpBtn.
    /// </summary>
    private CUpgradeData upgrade_data;
    /// <summary>
    /// Hero's upgrade record for this cloak, looked up by ObjectIndex (the data ID), not by cindex.
    /// </summary>
    private UserData.CloakUpgradeList cu;

    public GameObject Lock;
    public UILabel LockLabel;

 
    /// <summary>
    /// ui에 정보 셋팅
    /// </summary>
    /// <param name="Data">UI데이터</param>
    /// <param name="Type">망토의 종류</param>
    public void UISet(CloakData Data , int Type)
    {
        // UISet must run before any click handler, because all of them rely on cindex and the data
        // cached here.
        _data_Cloak = Data;
        cindex = Type;

        ObjectType = Data.Type;
        ObjectIndex = Data.ID;
        ObjectCategory = Data.Category;

        ApplyData();
    }

    /// <summary>
    /// UI데이터 적용
    /// </summary>
    public void ApplyData()
    {
        // Whether the previewed hero is owned decides which Hero object is read and whether the
        // entry accepts any action.
        bool bIsRegisteredHero = UserData.Instance.IsOwnedHero(CostumeList.Instance.ePreviewHero);

        // For an unowned hero, a fresh HeroEx is built so the preview can still read cloak upgrade
        // and equip records.
        Hero heroTemp = bIsRegisteredHero ? GameManager.FindHero(CostumeList.Instance.ePreviewHero) : new HeroEx(CostumeList.Instance.ePreviewHero);

        cu = heroTemp.aCloakUpgrade[ObjectIndex];
        // The upgrade table is keyed by category and level, and the row one above the current
        // level is used. For example, a cloak at level 3 reads row (category, 4), and both the
        // stat value and the displayed level come from that row.
        upgrade_data = DataReader.Instance.CUpgradeDataDic[cu.Category, cu.Level + 1];
        ObjectValue = upgrade_data.UpValue;
        // The computed value is written back into the hero's equip record on every refresh,
        // including the temporary HeroEx of an unowned hero.
        heroTemp.aCloakEquipInfo[cindex].Value = ObjectValue;

        CloakImage.spriteName = _data_Cloak.UI_Image;
        CloakName.text = LocaleManager.Instance.Text(_data_Cloak.iName);
        CloakLevel.text = string.Format(LocaleManager.Instance.Text(203), upgrade_data.Level);

        CloakStat.text = string.Format("{0}\n{1}", LocaleManager.Instance.Text(_data_Cloak.iExplain_0), string.Format(LocaleManager.Instance.Text(_data_Cloak.iExplain_1), ObjectValue));
        // The displayed price is the table price times the discount rate, truncated to int. For
        // example, 100 coins at a rate of 0.855 gives 85.5, shown as 85.
        CloakMoney.text = ((int)(_data_Cloak.Price * GameManager.CloakDiscountRate(_data_Cloak.ID, CostumeList.Instance.ePreviewHero))).ToString();
        CloakUpText.text = "+++ ";

        // Locked branch: taken when the player's class is below the cloak's OpenClass, or when the
        // hero is not owned.
        if (UserData.GameData.Class < DataReader.Instance.CloakDataList[cindex].OpenClass || !bIsRegisteredHero)
        {
            UpBtn.SetActive(true);
            // The upgrade button stays visible, but its collider and click handler are removed so
            // it cannot be pressed.
            UpBtn.GetComponent<BoxCollider>().enabled = false;
            UIEventListener.Get(UpBtn).onClick = null;
            Lock.SetActive(true);
            // For an owned hero the lock shows the required class. For an unowned hero only the
            // lock is shown, with its label hidden.
            if (bIsRegisteredHero)
            {
                LockLabel.text = string.Format(LocaleManager.Instance.Text(171), DataReader.Instance.CloakDataList[cindex].OpenClass);
            }
            else
            {
                LockLabel.gameObject.SetActive(false);
            }

            (Btn.transform.FindChild("EquipLabel")).GetComponent<UILabel>().text = " ";
            CloakMoney.gameObject.SetActive(false);
            (Btn.transform.FindChild("MoneyIcon")).GetComponent<UISprite>().gameObject.SetActive(false);
        }
        else
        {
            // Resets the upgrade button tint to opaque white, replacing the red-orange MAX tint
            // that SetUpBtn may have applied on an earlier refresh.
            Color32 col = new Color32(255, 255, 255, 255);
            UpBtn.transform.FindChild("BtnImage").GetComponent<UISprite>().color = col;
            UpBtn.SetActive(true);
            UpBtn.GetComponent<BoxCollider>().enabled = true;
            // The button is activated first and then kept shown only if the cloak is bought, so an
            // unbought cloak ends with the upgrade button hidden.
            UpBtn.SetActive(heroTemp.aCloakEquipInfo[cindex].CloakBuy);                        
            UIEventListener.Get(UpBtn).onClick = heroTemp.aCloakEquipInfo[cindex].CloakBuy && bIsRegisteredHero ? new UIEventListener.VoidDelegate(UpBtnClick) : null;

            Lock.SetActive(false);
            (Btn.transform.FindChild("MoneyIcon")).GetComponent<UISprite>().gameObject.SetActive(true); 
            CloakMoney.gameObject.SetActive(true);

            // Unbought: the main button becomes a purchase button routed to BtnClick, and the
            // price with its coin icon stays visible.
            if (heroTemp.aCloakEquipInfo[cindex].CloakBuy == false)
            {
                CloakUpText.text = LocaleManager.Instance.Text(1762);
                Btn.transform.FindChild("EquipLabel").GetComponent<UILabel>().text = LocaleManager.Instance.Text(172);
                UIEventListener.Get(Btn).onClick = BtnClick;
            }
            
            // Bought: the price is hidden and the main button toggles equipping, with the label,
            // icon and back panel matching the current equipped flag.
            if (heroTemp.aCloakEquipInfo[cindex].CloakBuy == true) //착용이면
            {
                CloakMoney.gameObject.SetActive(false);
                (Btn.transform.FindChild("MoneyIcon")).GetComponent<UISprite>().gameObject.SetActive(false);

                if (heroTemp.aCloakEquipInfo[cindex].CloakEquip == true)
                {
                    CloakBack.SetActive(true);
                    CloakEquip.spriteName = "appear_icon";
                    Btn.transform.FindChild("EquipLabel").GetComponent<UILabel>().text = LocaleManager.Instance.Text(173);
                }
                else
                {
                    CloakBack.SetActive(false);
                    CloakEquip.spriteName = "stand_icon";
                    Btn.transform.FindChild("EquipLabel").GetComponent<UILabel>().text = LocaleManager.Instance.Text(174);
                }

                UIEventListener.Get(Btn).onClick = EquipClick;
                // SetUpBtn then reapplies the upgrade button, switching it to the disabled MAX
                // look at level 15 or above.
                SetUpBtn(heroTemp);
            }
        }
    }

    /// <summary>
    /// 장착버튼을 눌렀을시 = 데이터 셋팅과 장착/미장착을 바꿔줌
    /// </summary>
    /// <param name="obj"></param>
    public void EquipClick(GameObject obj)
    {
        // Unowned heroes cannot equip, so the handler returns without changing anything.
        bool bIsRegisteredHero = UserData.Instance.IsOwnedHero(CostumeList.Instance.ePreviewHero);

        if (!bIsRegisteredHero)
        {
            return;
        }

        Hero heroTemp = GameManager.FindHero(CostumeList.Instance.ePreviewHero);

        // Flips the equipped flag on the owned hero's record and mirrors it in the icon, back
        // panel and label. Only this cloak's flag is touched.
        if (heroTemp.aCloakEquipInfo[cindex].CloakEquip == true)
        {
            CloakBack.SetActive(false);
            CloakEquip.spriteName = "stand_icon";
            heroTemp.aCloakEquipInfo[cindex].CloakEquip = false;
            Btn.transform.FindChild("EquipLabel").GetComponent<UILabel>().text = LocaleManager.Instance.Text(174);

            // Only cindex 1 and 5 ask the in-game scene to recompute a stat, and they do so on
            // both equip and unequip.
            if (cindex == 1) //방어력 증가 망토
            {
                decimal TempValue = GameManager.GetCloakValue(ObjectValue, "2");
                Debug.Log("ObjectValue " + ObjectValue);
                InGameScene.Instance.UserHpUp();
            }

            if (cindex == 5) //전체 공격력 증가 망토
            {
                InGameScene.Instance.SetPlayerDamage();
            }
        }
        else
        {
            CloakBack.SetActive(true);
            CloakEquip.spriteName = "appear_icon";
            heroTemp.aCloakEquipInfo[cindex].CloakEquip = true;
            Btn.transform.FindChild("EquipLabel").GetComponent<UILabel>().text = LocaleManager.Instance.Text(173);

            if (cindex == 1) //방어력 증가 망토
            {
                decimal TempValue = GameManager.GetCloakValue(ObjectValue, "2");
                Debug.Log("ObjectValue " + ObjectValue);
                InGameScene.Instance.UserHpUp();
            }

            if (cindex == 5) //전체 공격력 증가 망토
            {
                InGameScene.Instance.SetPlayerDamage();
            }
        }
    }

    /// <summary>
    /// 구매버튼을 누를시 팝업창 생성
    /// </summary>
    /// <param name="obj"></param>
    public void BtnClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

        bool bIsRegisteredHero = UserData.Instance.IsOwnedHero(CostumeList.Instance.ePreviewHero);

        if (!bIsRegisteredHero)
        {
            return;
        }

        // Price is recomputed from the list row at cindex with the same price-times-discount
        // truncation used for the label.
        int SpecialCoin = (int)(DataReader.Instance.CloakDataList[cindex].Price * GameManager.CloakDiscountRate(_data_Cloak.ID, CostumeList.Instance.ePreviewHero));

        // With too few special coins a failure result popup appears. Otherwise a confirmation
        // popup opens carrying the data ID and list index of this cloak.
        if (UserData.GameData.SpecialCoin < SpecialCoin)
        {
            PopupControl.Instance.ResultPopup(); //돈이없을시 클릭이벤트
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.SPECIAL_COIN_FAIL);
        }
        else
        {
            PopupControl.Instance.BasePopup();
            BasePopup.Instance.SetInfo(BasePopup.TYPE.BUY_CLOAK, ObjectIndex, cindex);
        }
    }

    /// <summary>
    /// 구매클릭 성공-> 성공이 뜨면서 돈차감, 장착 미장착 바꿔줌
    /// </summary>
    public void BuyResult()
    {
        bool bIsRegisteredHero = UserData.Instance.IsOwnedHero(CostumeList.Instance.ePreviewHero);

        if (!bIsRegisteredHero)
        {
            return;
        }

        Hero heroTemp = GameManager.FindHero(CostumeList.Instance.ePreviewHero);

        UserData.UserCloak tempCloak = heroTemp.aCloakEquipInfo[cindex];
        // An already bought cloak skips payment and only gets its UI rebuilt and the data saved.
        if (tempCloak.CloakBuy == false)
        {
            PopupControl.Instance.ResultPopup();

            int SpecialCoin = (int)(DataReader.Instance.CloakDataList[cindex].Price * GameManager.CloakDiscountRate(_data_Cloak.ID, CostumeList.Instance.ePreviewHero));

            // Coins are checked again here rather than relying on BtnClick's check. On failure it
            // returns before any record change or save.
            if (UserData.GameData.SpecialCoin >= SpecialCoin)
            {
                ResultPopup.Instance.SetInfo(ResultPopup.TYPE.COMPLETE);
                UserData.GameData.SpecialCoin -= SpecialCoin;
                FontManager.Instance.CreateFont(1, 5, SpecialCoin.ToString(), true);
            }
            else
            {
                ResultPopup.Instance.SetInfo(ResultPopup.TYPE.SPECIAL_COIN_FAIL);
                return;
            }


            // The purchase is recorded with this entry's IDs and stat value, and the cloak starts
            // unequipped.
            tempCloak.ID = ObjectIndex;
            tempCloak.Type = ObjectType;
            tempCloak.Value = ObjectValue;
            tempCloak.CloakEquip = false;
            tempCloak.Category = ObjectCategory;
            tempCloak.CloakBuy = true;

        }
        // Re-running UISet from the list row at cindex redraws the entry in its bought state, and
        // the costume data is then saved.
        UISet(DataReader.Instance.CloakDataList[cindex], cindex);
        SetUpBtn(heroTemp);
        DataManager.SaveUserData(SAVEPOINT.COSTUME, false, true, true);
    }

    /// <summary>
    /// 팝업창이 떠있을시 버튼색 변경 -> 똑같이 구매버튼눌러서 넘어가지지않는 버그방지
    /// </summary>
    /// <param name="isCheck"></param>
    public void SetBtnAble(bool isCheck)
    {
        // While a popup is open, the button gets the other sprite and loses its handler so a
        // second click cannot go through. Passing true restores the purchase handler BtnClick.
        if (isCheck)
        {
            Btn.transform.FindChild("BtnImage").GetComponent<UISprite>().spriteName = "Common_01";
            UIEventListener.Get(Btn).onClick = BtnClick;
        } 
        else
        {
            Btn.transform.FindChild("BtnImage").GetComponent<UISprite>().spriteName = "Common_02";
            UIEventListener.Get(Btn).onClick = null;
        }
    }
    /// <summary>
    /// 센터에 나오는 업그레이드 버튼의 표시
    /// </summary>
    /// <param name="lpHero"></param>
    void SetUpBtn(Hero lpHero)
    {

        // Does nothing when no upgrade button is assigned.
        if (UpBtn != null)
        {
            UserData.UserCloak userCloak = lpHero.aCloakEquipInfo[cindex];
            if (userCloak.CloakBuy)
            {
                // Because upgrade_data is the next-level row, a value of 15 or more shows a
                // red-orange MAX button with collider and click disabled.
                if (upgrade_data.Level < 15)
                {
                    Color32 col = new Color32(255, 255, 255, 255);
                    UpBtn.transform.FindChild("BtnImage").GetComponent<UISprite>().color = col;
                    UpBtn.SetActive(true);
                    UpBtn.GetComponent<BoxCollider>().enabled = true;
                    UIEventListener.Get(UpBtn).onClick = UpBtnClick;
                }
                else
                {
                    Color32 col = new Color32(255, 60, 0, 255);
                    UpBtn.transform.FindChild("BtnImage").GetComponent<UISprite>().color = col;
                    UpBtn.transform.FindChild("Enhance").GetComponent<UILabel>().text = "MAX";

                    UpBtn.SetActive(true);
                    UpBtn.GetComponent<BoxCollider>().enabled = false;
                    UIEventListener.Get(UpBtn).onClick = null;
                }
            }
            else
            {
                // Unbought cloaks cannot be upgraded, so the button is hidden and its handler
                // removed.
                UpBtn.SetActive(false);
                UIEventListener.Get(UpBtn).onClick = null;
            }
        }
    }
    /// <summary>
    /// 업그레이드버튼을 누를시
    /// </summary>
    /// <param name="obj"></param>
    void UpBtnClick(GameObject obj)
    {
        PopupControl.Instance.CloakUpgradePopup();
        CloakUpgradePopup.Instance.SetInfo(_data_Cloak.ID, cindex, CostumeList.Instance.ePreviewHero);
    }
}
