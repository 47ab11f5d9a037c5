/*
 * Drives one row of the pet list. UISet fills it from a PetData record for the pet's current level
 * and from the player's saved entry in UserData.GameData.UserPetInfo, which is indexed by
 * ObjectIndex - 1. The equip, buy and shortcut paths all read and write that same entry. Equipping
 * goes through EquipClick, which either opens the slot dialog (whose callback OnAssignSlot calls
 * EquipSlot) or calls EquipSlot(0) directly; unequipping undoes the slot count and removes the
 * in-game pet. BtnClick only validates and opens a confirm popup, while BuyResult charges jewels,
 * raises the level and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SharpBag.Math;

public class PetObject : MonoBehaviour
{
    /// <summary>
    /// Pet type id, 1-based. Saved data and PetDataList are read at ObjectIndex - 1, and GetPetData
    /// in UISet is called with the same 0-based form.
    /// </summary>
    public int ObjectIndex;
    /// <summary>
    /// 0 marks the equip tab; only then does UISet set the equip widgets and wire Btn to
    /// EquipClick.
    /// </summary>
    public int ListType;
    public int ObjectLevel;
    /// <summary>
    /// Max level from DataReader; the MAX display and the BtnClick check compare the saved PetLevel
    /// against it, not ObjectLevel.
    /// </summary>
    public int ObjectMaxLv;
    public GameObject Btn;
    public GameObject EquipBtn;
    [SerializeField] private GameObject m_lpAssignShortKey;
    public UILabel PetName;
    public UILabel PetStat;
    public UILabel PetDesc;
    public UILabel PetMoney;
    public UILabel PetUpText;
    public UISprite PetImage;
    public UILabel PetLevel;
    public UISprite PetEquip;
    public UILabel m_lpPetEquipText;
    public GameObject PetBack;
    /// <summary>
    /// One toggle per shortcut key; key number n lights element n - 1 in ApplyShortKeyState.
    /// </summary>
    [SerializeField] private UIOnOff[] m_alpShortKeyGroup = new UIOnOff[0];
    [SerializeField] private AssignShortKeyPetDlg m_lpShortKeyPopup;
    [SerializeField] private AssignSlotDlg m_lpAssignSlot;

    /// <summary>
    /// Set to true by BuyResult. UISet passes it to ApplyEquip, where true suppresses the
    /// MsgChangeEquip broadcast.
    /// </summary>
    public bool isUpdate = false;

    /// <summary>
    /// Hides both popups each time the row is enabled, so a dialog left open does not show on the
    /// reused row.
    /// </summary>
    private void OnEnable()
    {
        if (m_lpShortKeyPopup)
        {
            m_lpShortKeyPopup.gameObject.SetActive(false);
        }
        if (m_lpAssignSlot)
        {
            m_lpAssignSlot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Type is stored as ListType. Data must be the record for the pet's current level, because the
    /// upgrade previews below subtract it from the next level's record.
    /// </summary>
    public void UISet(PetData Data, int Type)
    {
        ListType = Type;
        ObjectIndex = Data.Type;
        ObjectLevel = Data.Level;
        ObjectMaxLv = DataReader.Instance.PetMaxLevel(ObjectIndex);

        PetImage.spriteName = Data.UI_Image;
        PetName.text = LocaleManager.Instance.Text(Data.iName);
        PetLevel.text = "Lv." + ObjectLevel;

        UserData.UserPet Petdata = UserData.GameData.UserPetInfo[ObjectIndex - 1];

        // Each pet type formats its own fields into its localized explain string. The preview
        // compares against the next level's record, fetched with the 0-based index. For example,
        // pet 1 with DamagePercent 10 now and 15 at the next level shows "+ 5%".
        switch (ObjectIndex)
        {
            case 1:
                //damage range +.
                PetStat.text = string.Format(LocaleManager.Instance.Text(Data.iExplain), Data.DamagePercent, (Data.SkillCoolTime - Data.time));
                PetDesc.text = LocaleManager.Instance.Text(Data.iAbility);
                PetMoney.text = Data.BuyPrice.ToString();
                // At max level no next-level record is read, and the preview text is left as it
                // was.
                if (ObjectLevel != ObjectMaxLv)
                    PetUpText.text = "+ " + (DataReader.Instance.GetPetData(0, Data.Level + 1).DamagePercent - Data.DamagePercent).ToString() + "%";
                break;
            case 2:
                PetStat.text = string.Format(LocaleManager.Instance.Text(Data.iExplain), Data.SkillCoolTime, Data.DamagePercent);
                PetDesc.text = LocaleManager.Instance.Text(Data.iAbility);
                PetMoney.text = Data.BuyPrice.ToString();
                PetUpText.text = LocaleManager.Instance.Text(182); //heal UI = MAX
                break;
            case 3:
                PetStat.text = string.Format(LocaleManager.Instance.Text(Data.iExplain), Data.MinDamage, Data.MaxDamage);
                PetDesc.text = LocaleManager.Instance.Text(Data.iAbility);
                PetMoney.text = Data.BuyPrice.ToString();
                if (ObjectLevel != ObjectMaxLv)
                    PetUpText.text = string.Format(LocaleManager.Instance.Text(183), (DataReader.Instance.GetPetData(2, Data.Level + 1).MinDamage - Data.MinDamage), (DataReader.Instance.GetPetData(2, Data.Level + 1).MaxDamage - Data.MaxDamage));
                break;
            case 4:
                PetStat.text = string.Format(LocaleManager.Instance.Text(Data.iExplain), Data.time, Data.Damage);
                PetDesc.text = LocaleManager.Instance.Text(Data.iAbility);
                PetMoney.text = Data.BuyPrice.ToString();
                if (ObjectLevel != ObjectMaxLv)
                    PetUpText.text = string.Format(LocaleManager.Instance.Text(184), (DataReader.Instance.GetPetData(3, Data.Level + 1).time - Data.time));
                break;
            case 5:
                PetStat.text = string.Format(LocaleManager.Instance.Text(Data.iExplain), Data.Key);
                PetDesc.text = LocaleManager.Instance.Text(Data.iAbility);
                PetMoney.text = Data.BuyPrice.ToString();
                if (ObjectLevel != ObjectMaxLv)
                {
                    // Subtracting as decimals keeps the small Key difference exact before
                    // formatting it with four decimals. For example, 0.045 minus 0.05 prints
                    // -0.0050.
                    System.Decimal DropDown = new System.Decimal(DataReader.Instance.GetPetData(4, Data.Level + 1).Key) - new System.Decimal(Data.Key);

                    PetUpText.text = string.Format(LocaleManager.Instance.Text(185), DropDown.ToString("N4"));
                }
                break;
            case 6:
                PetStat.text = string.Format(LocaleManager.Instance.Text(Data.iExplain), Data.SkillCoolTime, Data.time);
                PetDesc.text = LocaleManager.Instance.Text(Data.iAbility);
                PetMoney.text = Data.BuyPrice.ToString();
                if (ObjectLevel != ObjectMaxLv)
                {
                    float Speed = DataReader.Instance.GetPetData(5, Data.Level + 1).time - Data.time;
                    PetUpText.text = string.Format(LocaleManager.Instance.Text(184), Speed);
                }
                break;
            case 7:
                PetStat.text = string.Format(LocaleManager.Instance.Text(Data.iExplain), Data.SkillCoolTime, Data.MinDamage, Data.MaxDamage);
                PetDesc.text = LocaleManager.Instance.Text(Data.iAbility);
                PetMoney.text = Data.BuyPrice.ToString();
                if (ObjectLevel != ObjectMaxLv)
                {
                    PetData BuffData = DataReader.Instance.GetPetData(6, Data.Level + 1);
                    PetUpText.text = string.Format(LocaleManager.Instance.Text(Data.iExplain), BuffData.SkillCoolTime, BuffData.MinDamage, BuffData.MaxDamage);
                }
                break;
            case 8:
                PetStat.text = string.Format(LocaleManager.Instance.Text(Data.iExplain), Data.SkillCoolTime, Data.DamagePercent);
                PetDesc.text = LocaleManager.Instance.Text(Data.iAbility);
                PetMoney.text = Data.BuyPrice.ToString();
                PetUpText.text = LocaleManager.Instance.Text(182);
                break;
            case 9:
                PetStat.text = string.Format(LocaleManager.Instance.Text(Data.iExplain), Data.MinDamage, Data.MaxDamage);
                PetDesc.text = LocaleManager.Instance.Text(Data.iAbility);
                PetMoney.text = Data.BuyPrice.ToString();
                if (ObjectLevel != ObjectMaxLv)
                    PetUpText.text = string.Format(LocaleManager.Instance.Text(186), (Data.MaxDamage - Data.MinDamage));
                break;
            case 10:
                PetStat.text = string.Format(LocaleManager.Instance.Text(Data.iExplain), Data.MinDamage, Data.MaxDamage);
                PetDesc.text = LocaleManager.Instance.Text(Data.iAbility);
                PetMoney.text = Data.BuyPrice.ToString();
                if (ObjectLevel != ObjectMaxLv)
                    PetUpText.text = string.Format(LocaleManager.Instance.Text(187), (Data.MaxDamage - Data.MinDamage));
                break;
        }

        // The preview label is visible only while the pet is unbought at level 1, and in that case
        // its text is replaced by locale entry 188. In every other case the text set in the switch
        // stays hidden.
        if (ObjectLevel == 1 && !UserData.GameData.UserPetInfo[ObjectIndex - 1].PetBuy)
        {
            PetUpText.text = LocaleManager.Instance.Text(188);
            NGUITools.SetActive(PetUpText.gameObject, true);
        }
        else
            NGUITools.SetActive(PetUpText.gameObject, false);

        // At max level the row shows MAX and both click handlers are cleared. In the equip tab the
        // block below then gives Btn EquipClick again.
        if (Petdata.PetLevel == ObjectMaxLv)
        {
            PetUpText.text = string.Empty;
            PetMoney.text = "MAX";
            Btn.transform.FindChild("BtnImage").GetComponent<UISprite>().spriteName = "Common_01";
            UIEventListener.Get(Btn).onClick = null;
            UIEventListener.Get(EquipBtn).onClick = null;
        }

        ApplyShortKeyState();

        // The equip tab shows the badge, background and EquipLabel from PetEquip. scExtend 0 uses
        // locale text 1764; any other slot uses 1765 formatted with the slot number, which is then
        // wrapped in 1766.
        if (ListType == 0)
        {
            // 장착 탭.
            ApplyEquip(isUpdate);

            if (Petdata.PetEquip)
            {
                PetBack.SetActive(true);
                PetEquip.spriteName = "appear_icon";
                m_lpPetEquipText.text = LocaleManager.Instance.Text(323);
                string slot = string.Format(Petdata.scExtend == 0 ? LocaleManager.Instance.Text(1764) : string.Format(LocaleManager.Instance.Text(1765), Petdata.scExtend));
                Btn.transform.FindChild("EquipLabel").GetComponent<UILabel>().text = string.Format(LocaleManager.Instance.Text(1766), slot);  // 해제.
            }
            else
            {
                PetBack.SetActive(false);
                PetEquip.spriteName = "stand_icon";
                m_lpPetEquipText.text = LocaleManager.Instance.Text(1778);
                Btn.transform.FindChild("EquipLabel").GetComponent<UILabel>().text = LocaleManager.Instance.Text(190);  // 장착.
            }

            UIEventListener.Get(Btn).onClick = EquipClick;
        }

        if (m_lpAssignShortKey)
            m_lpAssignShortKey.SetActive(false);

        // The shortcut popup is re-initialised with this pet's id on every UISet, with
        // OnClickAssignShortKey as its callback.
        if (m_lpShortKeyPopup)
        {
            m_lpShortKeyPopup.gameObject.SetActive(false);
            m_lpShortKeyPopup.Init(ObjectIndex, OnClickAssignShortKey);
        }
    }

    /// <summary>
    /// Updates the badge, background and EquipLabel to match the saved PetEquip flag. When the pet
    /// is equipped and bUpdateCount is false, it also broadcasts MsgChangeEquip with SHORTKEY.PET
    /// through GameUIScene if the scene exists. DontRequireReceiver means no error is raised when
    /// no receiver handles it.
    /// </summary>
    public void ApplyEquip(bool bUpdateCount)
    {
        UserData.UserPet Petdata = UserData.GameData.UserPetInfo[ObjectIndex - 1];

        if (Petdata.PetEquip)
        {
            PetBack.SetActive(true);
            m_lpPetEquipText.text = LocaleManager.Instance.Text(323);
            PetEquip.spriteName = "appear_icon";
            string slot = string.Format(Petdata.scExtend == 0 ? LocaleManager.Instance.Text(1764) : string.Format(LocaleManager.Instance.Text(1765), Petdata.scExtend));
            Btn.transform.FindChild("EquipLabel").GetComponent<UILabel>().text = string.Format(LocaleManager.Instance.Text(1766), slot);  // 해제.

            if (!bUpdateCount && GameUIScene.Instance)
                GameUIScene.Instance.BroadcastMessage("MsgChangeEquip", SHORTKEY.PET, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            PetBack.SetActive(false);
            PetEquip.spriteName = "stand_icon";
            m_lpPetEquipText.text = LocaleManager.Instance.Text(1778);
            Btn.transform.FindChild("EquipLabel").GetComponent<UILabel>().text = LocaleManager.Instance.Text(190);  // 장착.
        }
    }

    public void EquipClick(GameObject obj)
    {
        RALRITECIgawHandler.Instance.FirstTimeExperience("PetEquip");

        UserData.UserPet Petdata = UserData.GameData.UserPetInfo[ObjectIndex - 1];

        if (Petdata.PetEquip)
        {
            // The slot is read before it is reset to 0 because only a pet in slot 0 counts toward
            // PetEquipCnt; pets in extended slots leave the count alone. EquipSlot follows the
            // same rule when it increments the count.
            sbyte scSlot = Petdata.scExtend;

            Petdata.PetEquip = false;
            Petdata.scExtend = 0;

            // Pets 6 and 4 leave effects running that unequipping must clear. Pet 6 ends isPigTime
            // and the shield effect. Pet 4, when its timer is still positive, resets the
            // experience timer to 0, sets the multiplier back to 1.0 and turns off buff text 4.
            if (this.ObjectIndex == 6) // ObjectIndex is Id + 1
            {
                InGameScene.Instance.isPigTime = false;
                EffectManagerSc.Instance.ShieldEffectStop();
            }

            if (ObjectIndex == 4 && GameManager.PETEXPTIME > 0)
            {
                GameManager.PETEXPTIME = 0;
                GameManager.PETEXP = 1.0f;

                GameUIScene.Instance.BuffText(4, false);
            }

            if (scSlot == 0)
                InGameScene.Instance.PetEquipCnt--;
            InGameScene.Instance.DeletePet(ObjectIndex);

            PetBack.SetActive(false);
            PetEquip.spriteName = "stand_icon";
            m_lpPetEquipText.text = LocaleManager.Instance.Text(1778);
            Btn.transform.FindChild("EquipLabel").GetComponent<UILabel>().text = LocaleManager.Instance.Text(190);  // 장착.
        }
        else
        {
            // 슬롯 할당이 비어있음.
            if (InGameScene.Instance.CheckExistEmptySlot() && OpenAssignSlotDlg())
                return;

            // If an empty slot exists and the slot dialog opens, the equip is left to
            // OnAssignSlot. Otherwise the pet goes straight to slot 0, and a refused slot returns
            // before the broadcast.
            if (!EquipSlot(0))
                return;
        }

        // Reached after an unequip or a direct slot-0 equip; the dialog path broadcasts from
        // OnAssignSlot instead.
        if (GameUIScene.Instance)
            GameUIScene.Instance.BroadcastMessage("MsgChangeEquip", SHORTKEY.PET, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Equips into scSlot only if InGameScene reports that slot empty, and returns false with
    /// nothing changed otherwise. On success it writes the saved flag and slot, raises PetEquipCnt
    /// for slot 0 only, spawns the pet through AddPet and updates the widgets. The caller is
    /// responsible for the broadcast.
    /// </summary>
    public bool EquipSlot(sbyte scSlot)
    {
        if (!InGameScene.Instance.CheckExistEmptySlot(scSlot))
            return false;

        UserData.UserPet Petdata = UserData.GameData.UserPetInfo[ObjectIndex - 1];
        Petdata.PetEquip = true;
        Petdata.scExtend = scSlot;

        if (scSlot == 0)
            InGameScene.Instance.PetEquipCnt++;

        InGameScene.Instance.AddPet(ObjectIndex);

        PetBack.SetActive(true);
        PetEquip.spriteName = "appear_icon";
        m_lpPetEquipText.text = LocaleManager.Instance.Text(323);
        string slot = string.Format(Petdata.scExtend == 0 ? LocaleManager.Instance.Text(1764) : string.Format(LocaleManager.Instance.Text(1765), Petdata.scExtend));
        Btn.transform.FindChild("EquipLabel").GetComponent<UILabel>().text = string.Format(LocaleManager.Instance.Text(1766), slot);  // 해제.

        return true;
    }

    /// <summary>
    /// The price is read from PetDataList[ObjectIndex - 1].pData[ObjectLevel - 1], the record for
    /// the current level. Too few jewels, or a pet already at max level, shows a failure result and
    /// stops. Otherwise an owned pet opens the PET_EQUIP popup and an unowned one opens PET_SHOP;
    /// both get the 0-based pet index and the current level.
    /// </summary>
    public void BtnClick(GameObject obj)
    {
        RALRITECIgawHandler.Instance.FirstTimeExperience("PetPurchase");

        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

        // 구매 불가.
        if (UserData.GameData.UserJewel < DataReader.Instance.PetDataList[this.ObjectIndex - 1].pData[this.ObjectLevel - 1].BuyPrice)
        {
            PopupControl.Instance.ResultPopup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.PRICE_FAIL2);
            return;
        }
        // 가장 레벨이 넘어가는 경우.
        if ( UserData.GameData.UserPetInfo[this.ObjectIndex - 1].PetLevel == ObjectMaxLv)
        {
            PopupControl.Instance.ResultPopup();
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.MAX_FAIL);
            return;
        }

        PopupControl.Instance.BasePopup();

        if (UserData.GameData.UserPetInfo[this.ObjectIndex - 1].PetBuy)
            BasePopup.Instance.SetInfo(BasePopup.TYPE.PET_EQUIP, this.ObjectIndex - 1, this.ObjectLevel);
        else
            BasePopup.Instance.SetInfo(BasePopup.TYPE.PET_SHOP, this.ObjectIndex - 1, this.ObjectLevel);
    }

    /// <summary>
    /// Opens this row's shortcut popup; the key chosen there comes back through
    /// OnClickAssignShortKey.
    /// </summary>
    public void AssignShortKeyClick(GameObject obj)
    {
        if (m_lpShortKeyPopup)
            m_lpShortKeyPopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Checks the jewel balance again here. On a shortfall it shows PRICE_FAIL and returns before
    /// any pet data is changed.
    /// </summary>
    public void BuyResult()
    {
        PopupControl.Instance.ResultPopup();

        // 금액 충분함.
        if (UserData.GameData.UserJewel >= DataReader.Instance.PetDataList[this.ObjectIndex - 1].pData[this.ObjectLevel - 1].BuyPrice)
        {
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.COMPLETE);

            UserData.GameData.UserJewel -= DataReader.Instance.PetDataList[this.ObjectIndex - 1].pData[this.ObjectLevel - 1].BuyPrice;
            FontManager.Instance.CreateFont(1, 5, DataReader.Instance.PetDataList[this.ObjectIndex - 1].pData[this.ObjectLevel - 1].BuyPrice.ToString(), true);
        }
        else
        {
            ResultPopup.Instance.SetInfo(ResultPopup.TYPE.PRICE_FAIL);
            return;
        }

        // 구매 또는 강화
        if (!UserData.GameData.UserPetInfo[this.ObjectIndex - 1].PetBuy)
        {
            // On first purchase the pet starts at level 1, owned, unequipped and not at max.
            // GETPETSTATE is set before the story popup opens.
            UserData.GameData.UserPetInfo[this.ObjectIndex - 1].PetLevel = 1;
            UserData.GameData.UserPetInfo[this.ObjectIndex - 1].PetBuy = true;
            UserData.GameData.UserPetInfo[this.ObjectIndex - 1].PetMax = false;
            UserData.GameData.UserPetInfo[this.ObjectIndex - 1].PetEquip = false;


            // 플레이어픽 팝업에 출력할 페트의 상태값 세팅
            GameManager.GETPETSTATE = (GameManager.GetPetType)this.ObjectIndex;


            PopupControl.Instance.MercenaryStoryPopup();
        }
        else
        {
            // On upgrade the level rises by one, and PetMax is set only when the level reaches
            // ObjectMaxLv. For example, level 4 with a max of 5 becomes 5 and sets PetMax to true.
            // A pet already spawned in PetDic reloads its stats through SetInfo.
            UserData.GameData.UserPetInfo[this.ObjectIndex - 1].PetLevel += 1;

            if (UserData.GameData.UserPetInfo[this.ObjectIndex - 1].PetLevel == ObjectMaxLv)
                UserData.GameData.UserPetInfo[this.ObjectIndex - 1].PetMax = true;
            else
                UserData.GameData.UserPetInfo[this.ObjectIndex - 1].PetMax = false;

            if (InGameScene.Instance.PetDic.ContainsKey(this.ObjectIndex))
                InGameScene.Instance.PetDic[this.ObjectIndex].GetComponent<PetSc>().SetInfo();
        }

        MissionManager.OnChangePetStatus(this.ObjectIndex);
        // PetList gets the 0-based index, and isUpdate then keeps this row's next ApplyEquip call
        // from broadcasting.
        PetList.Instance.DeleteListObject(this.ObjectIndex - 1);

        isUpdate = true;

        InGameScene.Instance.ReTextLabel();
        MissionManager.OnChangePetStatus();
        MissionManager.OnPetMaxLevel();

        // Saves the pet changes under SAVEPOINT.PET once every state update above has been
        // applied.
        DataManager.SaveUserData(SAVEPOINT.PET, false, true, true, null);
    }

    /// <summary>
    /// Toggles the purchase button: Common_01 with BtnClick when enabled, Common_02 with no handler
    /// when disabled.
    /// </summary>
    public void SetBtnAble(bool isCheck)
    {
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
    /// Turns every toggle off, then lights those for the keys assigned to this pet. Key numbers are
    /// 1-based, and 0 or any number above the toggle count is ignored. With 4 toggles and
    /// assignments [2, 7], only element 1 turns on.
    /// </summary>
    public void ApplyShortKeyState()
    {
        for (int i = 0; i < this.m_alpShortKeyGroup.Length; ++i)
        {
            if (this.m_alpShortKeyGroup[i])
                this.m_alpShortKeyGroup[i].ChangeState(false);
        }

        List<int> AssignList = DataManager.Instance.ShortKeyListOfPet(this.ObjectIndex);

        for (int i = 0; i < AssignList.Count; ++i)
        {
            if (AssignList[i] > 0 && AssignList[i] <= this.m_alpShortKeyGroup.Length)
            {
                this.m_alpShortKeyGroup[AssignList[i] - 1].ChangeState(true);
            }
        }
    }

    /// <summary>
    /// Forwards the chosen key code from the popup to PetList together with this pet's id.
    /// </summary>
    private void OnClickAssignShortKey(int iCode)
    {
        PetList.Instance.OnAssignShortKeyClick(iCode, ObjectIndex);
    }

    /// <summary>
    /// Opens the slot dialog only when rUserPetExtendLimitUtcTime has a positive tick count and the
    /// dialog is assigned. It returns false otherwise, so EquipClick falls back to slot 0. Slots 0
    /// through iNumPetEquipSlotExtend are each marked by whether they are empty; an extend count of
    /// 2 checks slots 0, 1 and 2.
    /// </summary>
    private bool OpenAssignSlotDlg()
    {
        if (UserData.GameData.rUserPetExtendLimitUtcTime.Ticks > 0 && m_lpAssignSlot)
        {
            m_lpAssignSlot.gameObject.SetActive(true);
            m_lpAssignSlot.Init(true, OnAssignSlot);

            sbyte numMaxSlot = (sbyte)(GameManager.iNumPetEquipSlotExtend + 1);
            for (sbyte i = 0; i < numMaxSlot; ++i)
                m_lpAssignSlot.OnOffSlot(i, InGameScene.Instance.CheckExistEmptySlot(i));

            return true;
        }

        return false;
    }

    /// <summary>
    /// Callback from the slot dialog; the broadcast follows only when EquipSlot succeeds.
    /// </summary>
    private void OnAssignSlot(int iSlot)
    {
        if (EquipSlot((sbyte)iSlot) && GameUIScene.Instance)
            GameUIScene.Instance.BroadcastMessage("MsgChangeEquip", SHORTKEY.PET, SendMessageOptions.DontRequireReceiver);
    }

}
