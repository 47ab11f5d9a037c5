/*
 * Dialog for upgrading the tower-mode weapon. On enable it fills the weapon labels and starts
 * polling costs every 0.25 s. Each poll colours six cost labels by affordability, shows the
 * class-limit lock, and tells the upgrade button whether it is usable. A click asks
 * TowerWeaponManger.Upgrade for a result and, when that result is not negative, plays a running
 * effect followed by a success or fail effect. StopUpgradeAni ends the effect, refreshes the
 * weapon after a positive result and rechecks costs; it runs at the end of the effect and on
 * disable.
 */
using System.Collections;
using UnityEngine;
using SharpBag.Math;


public class TowerUpgradeDlg : MonoBehaviour
{
    [SerializeField]
    UILabel m_lpWeaponCurrentUpgrade = null;

    [SerializeField]
    UISprite m_lpWeaponIcon = null;

    [SerializeField]
    UILabel m_lpWeaponName = null;

    [SerializeField]
    UILabel m_lpWeaponAttack = null;
    
    [SerializeField]
    UILabel m_lpRateText = null;

    /// <summary>
    /// Slots 0 to 5 map in order to the HEART, GIFTICON, ATKSTONE, HPSTONE, DEFSTONE and HONOR cost
    /// types; CheckCost indexes all six, so the array needs at least six entries, though any entry
    /// may be null.
    /// </summary>
    [SerializeField]
    UILabel [] m_alpCostText = new UILabel[6];    

    [SerializeField]
    UIOnOff m_lpUpgradeOnOff = null;

    [SerializeField]
    GameObject m_lpClassLimitLock = null;

    [SerializeField]
    UILabel m_lpClassLimitText = null;

    [SerializeField]
    GameObject m_lpFXUpgradeRunning = null;

    [SerializeField]
    GameObject m_lpFXUpgradeSuccess = null;

    [SerializeField]
    GameObject m_lpFXUpgradeFails = null;

    /// <summary>
    /// Handle of the running effect coroutine; while non-null, upgrade clicks are ignored.
    /// </summary>
    IEnumerator m_lpCoFXUpgradeProc = null;
    /// <summary>
    /// Last upgrade result, reset to -1 when idle; only values above 0 take the success path.
    /// </summary>
    int m_iCoFXUpgradeProcParam = -1;

    void OnEnable()
    {
        ApplyData();
        StartCheckCost();

        // Assigning onClick replaces any earlier handler, so re-enabling does not stack clicks.
        UIEventListener.Get(m_lpUpgradeOnOff.gameObject).onClick = OnClickUpgrade;
    }

    void OnDisable()
    {
        // Stopping mid-effect still runs StopUpgradeAni's refresh, so a positive result is applied
        // even when the effect is cut short.
        StopUpgradeAni();
        StopCheckCost();
    }

    void ApplyData()
    {
        if (m_lpWeaponCurrentUpgrade)
        {
            string strUpgrade;

            // For example, upgrade level 3 shows "+3" in cyan markup.
            strUpgrade = string.Format("[07DEFD]+{0}[-]", UserData.GameData.iTowerModeWeaponUpgrade.ToString());
            m_lpWeaponCurrentUpgrade.text = strUpgrade;
        }

        if (m_lpRateText)
        {
            m_lpRateText.text = TowerWeaponManger.RateVal(UserData.GameData.iTowerModeWeaponUpgrade).ToString() + "%";
        }

        // Image data is looked up with key 0 and the current upgrade level; when none is found,
        // the icon and name labels keep their old values.
        TowerUpImageData lpTowerUpImageData = DataReader.Instance.FindTowerUpImageData(0, UserData.GameData.iTowerModeWeaponUpgrade);        
        if (lpTowerUpImageData != null)
        {
            // Falls back to the default tower weapon when iApplyRef is not in the dictionary; that
            // default must be present, or the indexer throws.
            WeaponData lpWeaponData = DataReader.Instance.WeaponDataDic.ContainsKey(lpTowerUpImageData.iApplyRef) ?
                DataReader.Instance.WeaponDataDic[lpTowerUpImageData.iApplyRef] :
                DataReader.Instance.WeaponDataDic[GameManager.iDefaultTowerWeapon];

            if (m_lpWeaponIcon)
            {
                m_lpWeaponIcon.spriteName = lpWeaponData.UI_Image;
            }

            if (m_lpWeaponName)
            {
                m_lpWeaponName.text = LocaleManager.Instance.Text(lpTowerUpImageData.iName);
            }
        }

        if (m_lpWeaponAttack)
        {
            int iWeaponType;
            int iUpgrade;

            // Channel 0's selection supplies the weapon type and upgrade index whose base damage
            // is shown.
            InGameScene.Instance.ChannelWeaponSelect(out iWeaponType, out iUpgrade, 0);
            BigDecimal lpDamage = DataReader.Instance.WeaponDataDic[iWeaponType].info[iUpgrade].BigDamage;

            // Shows damage at the current and next level; for example, at level 3 it pairs
            // CalcDamage(base, 3) with CalcDamage(base, 4).
            m_lpWeaponAttack.text = string.Format("[07DEFD]{0}[-] ([FF0000]->[-][FFEB00]{1}[-])", GameManager.ChangeMoney( TowerWeaponManger.CalcDamage(lpDamage, UserData.GameData.iTowerModeWeaponUpgrade).ToString()),
                GameManager.ChangeMoney( TowerWeaponManger.CalcDamage(lpDamage, UserData.GameData.iTowerModeWeaponUpgrade + 1).ToString() ));            
        }
    }

    void StartCheckCost()
    {
        // The first check runs at once, then every 0.25 s until OnDisable cancels it.
        InvokeRepeating("CheckCost", 0.0f, 0.25f);
    }

    void StopCheckCost()
    {
        CancelInvoke("CheckCost");
    }

    void CheckCost()
    {
        // Index 0 is red markup for a shortfall, index 1 white for an affordable cost.
        string[] astrForma = new string[2] { "[FF0000]{0}[-]", "[FFFFFF]{0}[-]"};
        int iColor = 0;
        
        TowerWeaponManger.COST rCost;
        // Stays true only if every shown cost is affordable and the class limit is met; a null
        // label's cost is not checked at all.
        bool bCompelete = true;
        if (m_alpCostText[0])
        {
            rCost = TowerWeaponManger.CostValue(TowerUpgradeData.COSTTYPE.HEART);
            // For example, have 40 and need 50 gives red text and turns the button off.
            if (rCost.iHave < rCost.iNeed)
            {
                bCompelete = false;
                iColor = 0;
            }
            else
                iColor = 1;

            m_alpCostText[0].text = string.Format(astrForma[iColor], ValueString(rCost.iNeed));
        }

        if (m_alpCostText[1])
        {
            rCost = TowerWeaponManger.CostValue(TowerUpgradeData.COSTTYPE.GIFTICON);
            if (rCost.iHave < rCost.iNeed)
            {
                bCompelete = false;
                iColor = 0;
            }
            else
                iColor = 1;

            m_alpCostText[1].text = string.Format(astrForma[iColor], ValueString(rCost.iNeed));
        }

        if (m_alpCostText[2])
        {
            rCost = TowerWeaponManger.CostValue(TowerUpgradeData.COSTTYPE.ATKSTONE);
            if (rCost.iHave < rCost.iNeed)
            {
                bCompelete = false;
                iColor = 0;
            }
            else
                iColor = 1;

            // Stone costs show need/have, such as "5/12"; heart, gift and honor costs show only
            // the amount needed.
            m_alpCostText[2].text = string.Format(astrForma[iColor], string.Format("{0}/{1}", ValueString(rCost.iNeed), ValueString(rCost.iHave)) );
        }

        if (m_alpCostText[3])
        {
            rCost = TowerWeaponManger.CostValue(TowerUpgradeData.COSTTYPE.HPSTONE);
            if (rCost.iHave < rCost.iNeed)
            {
                bCompelete = false;
                iColor = 0;
            }
            else
                iColor = 1;

            m_alpCostText[3].text = string.Format(astrForma[iColor], string.Format("{0}/{1}", ValueString(rCost.iNeed), ValueString(rCost.iHave)));
        }

        if (m_alpCostText[4])
        {
            rCost = TowerWeaponManger.CostValue(TowerUpgradeData.COSTTYPE.DEFSTONE);
            if (rCost.iHave < rCost.iNeed)
            {
                bCompelete = false;
                iColor = 0;
            }
            else
                iColor = 1;

            m_alpCostText[4].text = string.Format(astrForma[iColor], string.Format("{0}/{1}", ValueString(rCost.iNeed), ValueString(rCost.iHave)));
        }

        if (m_alpCostText[5])
        {
            rCost = TowerWeaponManger.CostValue(TowerUpgradeData.COSTTYPE.HONOR);
            if (rCost.iHave < rCost.iNeed)
            {
                bCompelete = false;
                iColor = 0;
            }
            else
                iColor = 1;

            m_alpCostText[5].text = string.Format(astrForma[iColor], ValueString(rCost.iNeed));
        }
        
        // When CheckNumLimit returns false, the lock is shown, locale text 216 is filled with the
        // needed class, and the button is turned off regardless of costs.
        bool bNumLimit = TowerWeaponManger.CheckNumLimit();

        if (m_lpClassLimitLock)
            m_lpClassLimitLock.SetActive(!bNumLimit);

        if (bNumLimit == false)
        {
            if (m_lpClassLimitText)
            {
                m_lpClassLimitText.text = string.Format(LocaleManager.Instance.Text(216), TowerWeaponManger.NeedClass());
            }

            bCompelete = false;
        }

        if (m_lpUpgradeOnOff)
        {
            // Sent to the button and all of its children; objects without MsgOnOff ignore it.
            m_lpUpgradeOnOff.BroadcastMessage("MsgOnOff",
                bCompelete, SendMessageOptions.DontRequireReceiver);
        }
    }

    private string ValueString(int iVal)
    {
        // Values below 100000 print as plain integers; 100000 and above are formatted by
        // GameManager.ChangeMoney.
        return iVal<100000 ? iVal.ToString() : GameManager.ChangeMoney(iVal.ToString());
    }

    public void StartUpgradeAni(int iResult)
    {
        m_iCoFXUpgradeProcParam = iResult;
        // The result is stored before the running check, so a call made during an effect can
        // change which outcome it shows without restarting it.
        if (m_lpCoFXUpgradeProc != null)
            return;

        m_lpCoFXUpgradeProc = CoUpgradeAni();
        StartCoroutine(m_lpCoFXUpgradeProc);
    }

    public void StopUpgradeAni()
    {
        // With no effect running this does nothing, so a later call from OnDisable after the
        // effect has ended is harmless.
        if (m_lpCoFXUpgradeProc == null)
            return;

        StopCoroutine(m_lpCoFXUpgradeProc);
        m_lpCoFXUpgradeProc = null;

        // Only positive results re-equip the player's weapon and refresh the labels; results of 0
        // or below only recheck costs.
        if (m_iCoFXUpgradeProcParam > 0)
        {
            if (InGameScene.Instance)
            {
                InGameScene.Instance.SetPlayerWeapon(InGameScene.Instance.PlayerObject);
            }

            ApplyData();
        }
        // Costs are rechecked at once rather than waiting for the next 0.25 s poll.
        CheckCost();
        m_iCoFXUpgradeProcParam = -1;
    }

    IEnumerator CoUpgradeAni()
    {
        if (m_lpFXUpgradeRunning)
        {
            m_lpFXUpgradeRunning.SetActive(true);
            // The running effect lasts a random 0.25 to 0.55 s.
            yield return new WaitForSeconds(Random.Range(0.25f, 0.55f));
            m_lpFXUpgradeRunning.SetActive(false);
        }

        // The outcome is read after the running wait, so it uses the latest stored result.
        GameObject lpFXResult = m_iCoFXUpgradeProcParam > 0 ? m_lpFXUpgradeSuccess : m_lpFXUpgradeFails;
        if (lpFXResult)
        {
            // The tween is reset before the object is shown, so each run scales from its starting
            // value.
            lpFXResult.GetComponent<TweenScale>().ResetToBeginning();
            lpFXResult.GetComponent<TweenScale>().PlayForward();
            lpFXResult.SetActive(true);

            yield return new WaitForSeconds(0.25f);
                        
            iTween.ShakePosition(lpFXResult, new Vector3(0.025f, 0.025f, 0f), 0.5f);

            yield return new WaitForSeconds(0.5f);

            lpFXResult.SetActive(false);
        }
        
        // Ending through StopUpgradeAni clears the handle, which unblocks upgrade clicks.
        StopUpgradeAni();
    }

    private void OnClickUpgrade(GameObject pSender)
    {
        // Clicks are ignored while an effect is playing.
        if (m_lpCoFXUpgradeProc != null)
            return;

        int iWeaponType;
        int iUpgrade;       

        InGameScene.Instance.ChannelWeaponSelect(out iWeaponType, out iUpgrade, 0);

        // The upgrade uses the base damage of channel 0's current weapon; a negative result plays
        // no effect.
        int iResult = TowerWeaponManger.Upgrade(DataReader.Instance.WeaponDataDic[iWeaponType].info[iUpgrade].BigDamage);
        if (iResult >= 0)
        {
            StartUpgradeAni(iResult);
        }
    }

}
