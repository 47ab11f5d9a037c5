/*
 * Drives one row of the quest list. UISet fills it from a QwestData record and the saved entry at
 * UsetQuestInfo[QuestIndex - 1], then wires the play and upgrade buttons according to that state.
 * FirstQuest buys the quest and UpgradeClick raises its level, both paying from UserCoin with an
 * optional accessory discount. QuestPlay and AutoQuestPlay start a run through QuestList, and
 * isQuest blocks a second start. AutoCoolTimeAniEnd clears the flag and immediately starts the
 * next automatic run.
 */
using System;
using UnityEngine;
using SharpBag.Math;

public class QuestObject : MonoBehaviour
{
    public GameObject QuestBtn;
    public GameObject Btn;
    public bool isEnable = false;
    public bool isAuto;
    /// <summary>
    /// Full cooldown length from QuestTimeManager.CoolTerm. It is used both for the progress ratio
    /// and for the hh:mm:ss label.
    /// </summary>
    public float CoolTimeValue = 0f;
    public UISprite CoolTimeBar;
    public UILabel QuestTime;
    public UILabel QuestName;
    public UILabel QuestMoney;
    public UILabel QuestLevel;
    public UILabel UpGradeText;
    public UILabel HaveCost;
    /// <summary>
    /// 1-based quest id copied from QwestData.Level. Saved info is read at QuestIndex - 1, while
    /// QwestDataDic is keyed by QuestIndex itself.
    /// </summary>
    public int QuestIndex;
    public UISprite UpGradeBtnImage;
    public GameObject RockImage; //직접하기를 할 수 있는 상태 표시
    public UISprite QuestImage;
    /// <summary>
    /// True while a run is in progress; checked by QuestPlay and AutoQuestPlay before starting.
    /// </summary>
    public bool isQuest;
    public UILabel TouchLabel; // 중첩 구문자랑 겹쳐서 콜라이더 작동 실패 문제때문에 기본 레이블을 사용함.

    public void UISet(QwestData data)
    {
        QuestIndex = data.Level;

        QuestName.text = LocaleManager.Instance.Text(data.iName);
        QuestMoney.text = GameManager.ChangeMoney(data.FirstGold.ToString());
        QuestLevel.text = "Lv. " + UserData.GameData.UsetQuestInfo[data.Level - 1].QuestLevel.ToString();
        QuestImage.spriteName = data.UI_Image;

        TouchLabel.enabled = false;
        CoolTimeValue = QuestTimeManager.Instance.CoolTerm(QuestIndex - 1);

        // A nonzero saved QuestTime is treated as a run in progress, and the bar shows the elapsed
        // fraction. x / (C * 0.01) * 0.01 equals x / C, so a cooldown of 60 with 15 left gives a
        // fill of 45 / 60 = 0.75.
        if (UserData.GameData.UsetQuestInfo[QuestIndex - 1].QuestTime != 0f)
        {
            float lunningTime = CoolTimeValue - UserData.GameData.UsetQuestInfo[QuestIndex - 1].QuestTime;

            float CoolTime = lunningTime / (CoolTimeValue * 0.01f) * 0.01f;

            CoolTimeBar.fillAmount = CoolTime;
        }

        // The cast drops fractional seconds before SetCoolTime formats the value.
        QuestTime.text = SetCoolTime((int)CoolTimeValue);

        // Accessary.
        sbyte numAccessarySlot = GameManager.AccessaryEquipSlot(4, false);
        // A non-negative result is taken as the slot of equipped accessory 4, and its
        // g_aACInfluence value is taken off the cost as a fraction. A cost of 1000 with mValue 0.1
        // shows 900.
        if ((0 <= numAccessarySlot))
        {
            UpGradeText.text = GameManager.ChangeMoney((data.BuyCost * (BigDecimal)(1.0m - GameManager.g_aACInfluence[numAccessarySlot].mValue)).ToString());
        }
        else
        {
            UpGradeText.text = GameManager.ChangeMoney(data.BuyCost.ToString());
        }

        HaveCost.text = "+ " + GameManager.ChangeMoney(DataReader.Instance.NextQuestCost(data.Level).ToString());

        isEnable = UserData.GameData.UsetQuestInfo[data.Level - 1].QuestAble;

        // An enabled quest earns without a tap, so the manual play button gets no handler.
        if (isEnable)
        {
            // 이미 돈을 벌수 있는 상태임.
            UIEventListener.Get(this.QuestBtn).onClick = null;
            RockImage.SetActive(false);
        }
        else
        {
            if (this.CoolTimeBar.fillAmount != 0f && UserData.GameData.UsetQuestInfo[QuestIndex - 1].QuestTime != 0f)
            {
                RockImage.SetActive(false);
            }

            // A bought, idle quest (empty bar and no time left) shows the touch prompt and lock
            // image. A bought quest gets QuestPlay either way, while an unbought one stays locked
            // with no handler.
            if (UserData.GameData.UsetQuestInfo[QuestIndex - 1].QuestBuy)
            {
                if (this.CoolTimeBar.fillAmount <= 0f && UserData.GameData.UsetQuestInfo[QuestIndex - 1].QuestTime <= 0f)
                {
                    TouchLabel.enabled = true;
                    RockImage.SetActive(true);
                }
                else
                {
                    TouchLabel.enabled = false;
                    RockImage.SetActive(false);
                }

                UIEventListener.Get(this.QuestBtn).onClick = QuestPlay;
            }
            else
            {
                RockImage.SetActive(true);
                UIEventListener.Get(this.QuestBtn).onClick = null;
            }
        }

        // Left without a handler here; UpgradeAble assigns one when the button is enabled.
        UIEventListener.Get(Btn).onClick = null;
    }

    /// <summary>
    /// Refreshes only the discounted upgrade cost label, using the same accessory-4 rule as UISet.
    /// </summary>
    public void MoneyUISet(QwestData data)
    {
        // Accessary.
        sbyte numAccessarySlot = GameManager.AccessaryEquipSlot(4, false);
        if ((0 <= numAccessarySlot))
        {
            UpGradeText.text = GameManager.ChangeMoney((data.BuyCost * (BigDecimal)(1.0m - GameManager.g_aACInfluence[numAccessarySlot].mValue)).ToString());
        }
        else
        {
            UpGradeText.text = GameManager.ChangeMoney(data.BuyCost.ToString());
        }
    }

    /// <summary>
    /// Only the Hours component is printed, so a day or more wraps. 90061 seconds (1 day, 1:01:01)
    /// prints 01:01:01.
    /// </summary>
    public string SetCoolTime(int TimeValue)
    {
        TimeSpan t = TimeSpan.FromSeconds(TimeValue);

        return string.Format("{0:D2}:{1:D2}:{2:D2}",
                        t.Hours,
                        t.Minutes,
                        t.Seconds);
    }

    /// <summary>
    /// Charges the discounted BuyCost only when UserCoin stays non-negative; otherwise nothing
    /// happens.
    /// </summary>
    public void UpgradeClick(GameObject obj)
    {
        RALRITECIgawHandler.Instance.FirstTimeExperience("QuestUpgradeClick");
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

        BigDecimal cost;
        cost = new BigDecimal();

        QwestData Data = DataReader.Instance.QwestDataDic[this.QuestIndex];

        cost = Data.BuyCost;

        sbyte numAccessarySlot = GameManager.AccessaryEquipSlot(4, false);
        if ((0 <= numAccessarySlot))
        {
            cost *= (BigDecimal)(1.0m - GameManager.g_aACInfluence[numAccessarySlot].mValue);
        }

        if (InGameScene.Instance.UserCoin - cost >= (BigDecimal)0)
        {
            InGameScene.Instance.UserCoin -= cost;
            FontManager.Instance.CreateFont(1, 3, cost.ToString(), true);

            InGameScene.Instance.ReTextLabel();


            int iTimeCost = 1;

            // Accessary.
            sbyte numAccessarySlot2 = GameManager.AccessaryEquipSlot(2, false);
            // With accessory 2 equipped, Random.Range(0, 101) returns 0 to 100 inclusive. Rolls of
            // 0 to 10 (11 of 101 outcomes) make this one upgrade count as five levels.
            if ((0 <= numAccessarySlot2))
            {
                // 당첨확인.
                int iPercent = UnityEngine.Random.Range(0 , 101);

                if ( 10 >= iPercent )
                {
                    iTimeCost = 5;
                }
            }

            // ReSetQuestUpCost runs once per level gained. Afterwards cost is re-read from
            // Data.BuyCost and discounted again for the label.
            UserData.GameData.UsetQuestInfo[this.QuestIndex - 1].QuestLevel += iTimeCost;

            for (int iStep = 0; iStep < iTimeCost; iStep ++ )
            {
                DataReader.Instance.ReSetQuestUpCost(this.QuestIndex);
            }

            QuestMoney.text = GameManager.ChangeMoney(Data.FirstGold.ToString());

            QuestLevel.text = "Lv. " + UserData.GameData.UsetQuestInfo[Data.Level - 1].QuestLevel.ToString();

            cost = Data.BuyCost;

            if ((0 <= numAccessarySlot))
            {
                cost *= (BigDecimal)(1.0m - GameManager.g_aACInfluence[numAccessarySlot].mValue);
            }

            UpGradeText.text = GameManager.ChangeMoney(cost.ToString());

            HaveCost.text = "+ " + GameManager.ChangeMoney(DataReader.Instance.NextQuestCost(Data.Level).ToString());

            InGameScene.Instance.UpdateGetCoin();
        }
    }

    /// <summary>
    /// When enabled, the button shows Common_12 for a level-0 quest and Common_01 otherwise. A
    /// click goes to UpgradeClick for a bought quest and to FirstQuest for an unbought one. When
    /// disabled it shows Common_02 with no handler.
    /// </summary>
    public void UpgradeAble(bool isCheck)
    {
        if (isCheck)
        {
            if (UserData.GameData.UsetQuestInfo[QuestIndex - 1].QuestLevel == 0)
            {
                UpGradeBtnImage.spriteName = "Common_12";
            }
            else
                UpGradeBtnImage.spriteName = "Common_01";

            if (UserData.GameData.UsetQuestInfo[QuestIndex - 1].QuestBuy)
            {
                UIEventListener.Get(this.Btn).onClick = this.UpgradeClick;
            }
            else
            {
                UIEventListener.Get(this.Btn).onClick = FirstQuest;
            }
        }
        else
        {
            UpGradeBtnImage.spriteName = "Common_02";
            UIEventListener.Get(this.Btn).onClick = null;
        }
    }

    /// <summary>
    /// Switches the row to automatic mode with the manual controls hidden. A run starts here only
    /// if the bar is empty; otherwise nothing is started.
    /// </summary>
    public void AutoQuestStart()
    {
        isEnable = true;

        TouchLabel.enabled = false;
        RockImage.SetActive(false);
        UIEventListener.Get(this.QuestBtn).onClick = null;

        if (CoolTimeBar.fillAmount == 0f)
        {
            AutoQuestPlay(QuestBtn);
        }
    }

    /// <summary>
    /// The QuestBuy check turns any tap after the purchase into a no-op.
    /// </summary>
    public void FirstQuest(GameObject obj)
    {
        RALRITECIgawHandler.Instance.FirstTimeExperience("QuestFirstQuestClick");
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

        BigDecimal cost;
        cost = new BigDecimal();

        sbyte numAccessarySlot = GameManager.AccessaryEquipSlot(4, false);
        if ((0 <= numAccessarySlot))
        {
            cost = DataReader.Instance.QwestDataDic[QuestIndex].BuyCost * (BigDecimal)(1.0m - GameManager.g_aACInfluence[numAccessarySlot].mValue);
        }
        else
        {
            cost = DataReader.Instance.QwestDataDic[QuestIndex].BuyCost;
        }

        if (!UserData.GameData.UsetQuestInfo[QuestIndex - 1].QuestBuy && InGameScene.Instance.UserCoin - cost >= (BigDecimal)0)
        {
            InGameScene.Instance.UserCoin -= cost;

            FontManager.Instance.CreateFont(1, 3, cost.ToString(), true);
            InGameScene.Instance.ReTextLabel();
            UserData.GameData.UsetQuestInfo[QuestIndex - 1].QuestBuy = true;
            UserData.GameData.UsetQuestInfo[QuestIndex - 1].QuestLevel++;
            ApplyFirstQuest();
            InGameScene.Instance.UpdateGetCoin();
        }
    }

    /// <summary>
    /// Puts the row into the bought, idle state and points the buttons at UpgradeClick and
    /// QuestPlay.
    /// </summary>
    public void ApplyFirstQuest()
    {
        TouchLabel.enabled = true;
        RockImage.SetActive(true);
        QuestMoney.text = GameManager.ChangeMoney(DataReader.Instance.QwestDataDic[QuestIndex].FirstGold.ToString());
        QuestLevel.text = "Lv. " + UserData.GameData.UsetQuestInfo[DataReader.Instance.QwestDataDic[QuestIndex].Level - 1].QuestLevel.ToString();
        BigDecimal cost = DataReader.Instance.QwestDataDic[QuestIndex].BuyCost;

        int numAccessarySlot = GameManager.AccessaryEquipSlot(4, false);
        if ((0 <= numAccessarySlot))
        {
            cost *= (BigDecimal)(1.0m - GameManager.g_aACInfluence[numAccessarySlot].mValue);
        }

        UpGradeText.text = GameManager.ChangeMoney(cost.ToString());
        HaveCost.text = "+ " + GameManager.ChangeMoney(DataReader.Instance.NextQuestCost(DataReader.Instance.QwestDataDic[QuestIndex].Level).ToString());
        UIEventListener.Get(this.Btn).onClick = UpgradeClick;
        UIEventListener.Get(this.QuestBtn).onClick = QuestPlay;
    }

    /// <summary>
    /// Manual start: hides the prompt, then hands QuestList the full CoolTerm for the bar
    /// animation.
    /// </summary>
    public void QuestPlay(GameObject obj)
    {
        RALRITECIgawHandler.Instance.FirstTimeExperience("QuestPlayClick");

        if (!isQuest)
        {
            isQuest = true;
            TouchLabel.enabled = false;
            RockImage.SetActive(false);
            QuestList.Instance.CoolTimeAniStart(gameObject, QuestTimeManager.Instance.CoolTerm(QuestIndex - 1));
            QuestList.Instance.ObjectPlay(QuestIndex - 1);
        }
    }

    public void AutoQuestPlay(GameObject obj)
    {
        if (!isQuest)
        {
            isQuest = true;
            QuestList.Instance.ObjectPlay(QuestIndex - 1);
            QuestList.Instance.AutoCoolTimeAniStart(gameObject, QuestTimeManager.Instance.CoolTerm(QuestIndex - 1));
        }
    }

    private void CoolTimeAni(float value)
    {
        CoolTimeBar.fillAmount = value;
    }

    /// <summary>
    /// isQuest is cleared first; otherwise the guard in AutoQuestPlay would refuse the restart.
    /// </summary>
    public void AutoCoolTimeAniEnd()
    {
        isQuest = false;

        AutoQuestPlay(QuestBtn);
    }

    /// <summary>
    /// Restores QuestPlay as the handler of the manual play button.
    /// </summary>
    public void SetClick()
    {
        UIEventListener.Get(QuestBtn).onClick = QuestPlay;
    }
}
