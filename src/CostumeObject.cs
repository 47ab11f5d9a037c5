/*
 * Base behaviour for one costume entry in the costume list, holding shared state and button
 * styling; many members are virtual, and some, such as ApplyData and CostumeClick, are empty here.
 * UISet stores the data row and index and asks GameManager for the entry's state for the previewed
 * hero. BtnUISet maps that state to sprites, price, lock and the auto-equip toggle, and BtnUIReset
 * reapplies it across every entry in the active tab. The set bonus area shows either a purchase
 * button or a countdown label, driven by a coroutine kept in m_lpCoUpdateCostumeSetBonusApplyState
 * that redraws once per second and is resumed in OnEnable. Shortcut keys and accessory slot choice
 * go through dialog components whose callbacks lead back into this object.
 */
using UnityEngine;
using Collections = System.Collections;
using Generic = System.Collections.Generic;

/// <summary>
/// 코스튬의 UI에 관한 스크립트
/// </summary>
public class CostumeObject : MonoBehaviour
{
    /// <summary>
    /// Position of this entry in its list. When it is 0, UISetCharInfo passes no costume data to
    /// the character panel.
    /// </summary>
    public               int          cindex;
    public               int          ObjectType;
    public               int          ObjectIndex;
    /// <summary>
    /// Category is the key for set bonus lookups and shortcut matching. Categories 1 and 1001 can
    /// take a shortcut even without a set bonus record.
    /// </summary>
    public               int          ObjectCategory;
    [SerializeField] protected GameObject   Btn;
    [SerializeField] protected GameObject   UpBtn;
    [SerializeField] protected UILabel      CostumeName;
    [SerializeField] protected UILabel      CostumeMoney;
    [SerializeField] protected UILabel          m_CostumeSetBonusApplyState = null;
    [SerializeField] protected GameObject       m_CostumeSetBonusPurchaseBtn = null;
    /// <summary>
    /// Colour of an active set bonus label. SetCostumeInfoBonus uses grey instead when a costume
    /// set is active and the current hero's first costume slot is in the bonus category.
    /// </summary>
    public static Color                         g_colorCostumeSetBonusApplied = Color.white;
    /// <summary>
    /// Running countdown enumerator, or null when stopped. It is kept so the countdown can be
    /// resumed in OnEnable, stopped, and never started twice.
    /// </summary>
    protected             Collections.IEnumerator m_lpCoUpdateCostumeSetBonusApplyState   = null;
    [SerializeField] protected UISprite     BgBack;
    [SerializeField] protected UISprite     BtnIcon;
    [SerializeField] protected UISprite     BtnImage;
    [SerializeField] protected UISprite     CostumeImage;
    [SerializeField] protected UILabel      CostumeEquip;
    [SerializeField] protected GameObject   Lock;
    [SerializeField] protected UILabel      LockLabel;
    protected CostumeState  m_eObjectState;
    protected                    CostumeData     m_lpData;
    [SerializeField] protected   GameObject      m_lpShortKeyAssign = null;
    [SerializeField] protected   UIOnOff         m_lpShortKeyObject = null;
    [SerializeField] protected   UISprite        m_lpShortKeyNo = null;
    /// <summary>
    /// Shortcut number sprites indexed by a shortcut's iKey. There are four entries, so iKey must
    /// lie between 0 and 3.
    /// </summary>
    protected static string[] s_strShortKeyNoSprName = { string.Empty, "Arm_Set_02", "Arm_Set_03", "Arm_Set_04" };
    [SerializeField] protected   AssignShortKeyCostumeDlg   m_lpAssignShortKey = null;
    [SerializeField] protected   AssignSlotDlg              m_lpAssignSlot = null;

    /// <summary>
    /// 코스튬 상태 반환
    /// </summary>
    public CostumeState ObjectState { get { return (m_eObjectState); } }



    /// <summary>
    /// Deactivating the GameObject stops its coroutines, so OnOnEnable restarts a stored countdown
    /// enumerator, which continues from where it paused.
    /// </summary>
    private void OnEnable()
    {
        OnOnEnable();
    }
    protected virtual void OnOnEnable()
    {
        if(m_lpCoUpdateCostumeSetBonusApplyState != null)
        {
            StartCoroutine(m_lpCoUpdateCostumeSetBonusApplyState);
        }
    }


    /// <summary>
    /// ui에 정보 넣어주기
    /// </summary>
    /// <param name="pData">UI정보</param>
    public virtual void UISet(CostumeData pData , int index)
    {
        // Stores the row and index, caches the state for the previewed hero, then calls ApplyData,
        // which is empty in this class.
        m_lpData                =   pData;
        cindex                  =   index;
        ObjectType              =   m_lpData.Type;
        ObjectIndex             =   m_lpData.ID;
        ObjectCategory          =   m_lpData.Category;

        m_eObjectState          =   GameManager.GetCostumeInfo(m_lpData.ID, CostumeList.Instance.ePreviewHero);
        ApplyData();
    }

    /// <summary>
    /// UI정보를 채워준다
    /// </summary>
    public virtual void ApplyData()
    {

    }

    /// <summary>
    /// 가지고 있는 UI 정보를 계속적으로 갱신해준다
    /// </summary>
    public virtual void ApplyObjectState() 
    { 
        // Re-reads the state using the stored ObjectIndex, so it is only valid after UISet has
        // run.
        m_eObjectState       =   GameManager.GetCostumeInfo(ObjectIndex, CostumeList.Instance.ePreviewHero); 
    }
    /// <summary>
    /// 코스튬 버튼을 통해 UI변경
    /// </summary>
    /// <param name="ID"></param>
    public virtual void UIReset(int ID)
    {
        // Recomputes this entry's state from the given ID, restyles every entry in the tab, and
        // then wires the click. In the NeedGrade or NeedHero states the previous handler is left
        // unchanged.
        m_eObjectState          =   GameManager.GetCostumeInfo(ID, CostumeList.Instance.ePreviewHero);
        BtnUIReset();

        if (ObjectState != CostumeState.NeedGrade && ObjectState != CostumeState.NeedHero)
        {
            UIEventListener.Get(Btn).onClick        =   CostumeClick;
        }
    }

    /// <summary>
    /// 코스튬 구매완료시 UI변경
    /// </summary>
    /// <param name="ID"></param>
    public virtual void BuyUIReset(int ID)
    {
        // Unlike UIReset, this restyles only this entry, then refreshes the set bonus display.
        m_eObjectState          =   GameManager.GetCostumeInfo(ID, CostumeList.Instance.ePreviewHero);
        BtnUISet(ObjectState);

        if (ObjectState != CostumeState.NeedGrade && ObjectState != CostumeState.NeedHero)
        {
            UIEventListener.Get(Btn).onClick     =   CostumeClick;
        }
        SetCostumeInfoBonus();
    }


    /// <summary>
    /// 버튼의 색과 ui 정보 전부 최신화
    /// </summary>
    public virtual void BtnUIReset()
    {
        // Every entry in the active tab is restyled. This entry keeps the state its caller just
        // set, while the others re-read theirs through ApplyObjectState.
        Generic.List<GameObject> costumeList = CostumeList.Instance.aObjectList[(int)CostumeList.Instance.TapState];

        for (int count = 0; count < costumeList.Count; count ++)
        {
            // Each object in the tab list is expected to carry a CostumeObject component.
            CostumeObject checkCS = costumeList[count].GetComponent<CostumeObject>();

            if (ObjectIndex != checkCS.ObjectIndex)
            {
                checkCS.ApplyObjectState();
            }

            checkCS.BtnUISet(checkCS.ObjectState);
        }
    }

    /// <summary>
    /// 버튼의 색과 레벨제한 UI의 값넣어주기
    /// </summary>
    /// <param name="State"></param>
    public virtual void BtnUISet(CostumeState State)
    {
        // Four named states are handled. Any other state falls to the final branch, which uses the
        // highlighted box and button sprites and shows the equip label.
        if (State == CostumeState.NeedBuy)
        {
            BgBack.spriteName       =   "basics_box_02";
            BtnImage.spriteName     =   "Common_01";
            BtnIcon.gameObject.SetActive(true);
            CostumeMoney.gameObject.SetActive(true);
            CostumeEquip.gameObject.SetActive(false);
            Lock.SetActive(false);

            //자동 장착 가능 Toggle 비활성화
            if( m_lpShortKeyObject ) { m_lpShortKeyObject.ChangeState(false); }
        }
        else if (State == CostumeState.NeedEquip)
        {
            BgBack.spriteName           =   "basics_box_02";
            BtnImage.spriteName         =   "Common_01";
            BtnIcon.gameObject.SetActive(false);
            CostumeMoney.gameObject.SetActive(false);
            CostumeEquip.gameObject.SetActive(true);
            CostumeEquip.text           =   LocaleManager.Instance.Text(175);
            Lock.SetActive(false);
			
			//자동 장착 가능 Toggle 활성화
            UserData.CostumeSetBonus lpCostumeSetBonusData = GameManager.FindCostumeSetBonus(ObjectCategory);
            // The shortcut toggle is switched on only for categories 1 and 1001, or for a category
            // that has a set bonus record.
            bool bAssignShortKeyAble =  ObjectCategory == 1 
                                    ||  ObjectCategory == 1001		
                                    ||  lpCostumeSetBonusData != null;
			// The assign click is attached while this component is enabled and cleared otherwise.
			if( m_lpShortKeyAssign ) { UIEventListener.Get(m_lpShortKeyAssign).onClick =   enabled ? new UIEventListener.VoidDelegate(AssignShortKeyClick) : null; }
            if( m_lpShortKeyObject ) { m_lpShortKeyObject.ChangeState(bAssignShortKeyAble); }
        }
        else if (State == CostumeState.NeedGrade)
        {
            BgBack.spriteName           =   "basics_box_02";
            BtnImage.spriteName         =   "Common_01";
            BtnIcon.gameObject.SetActive(true);
            CostumeMoney.gameObject.SetActive(true);
            CostumeEquip.gameObject.SetActive(false);
            Lock.SetActive(true);
            // Class-locked entries show the required OpenClass in the lock label. The NeedHero
            // branch shows the lock with its label hidden.
            LockLabel.text              =   string.Format(LocaleManager.Instance.Text(171), m_lpData.OpenClass);
            LockLabel.gameObject.SetActive(true);

            //자동 장착 가능 Toggle 비활성화
            if( m_lpShortKeyObject ) { m_lpShortKeyObject.ChangeState(false); }
        }
        else if (State == CostumeState.NeedHero)
        {
            BgBack.spriteName = "basics_box_02";
            BtnImage.spriteName = "Common_01";
            BtnIcon.gameObject.SetActive(true);
            CostumeMoney.gameObject.SetActive(true);
            CostumeEquip.gameObject.SetActive(false);
            Lock.SetActive(true);
            LockLabel.gameObject.SetActive(false);

            //자동 장착 가능 Toggle 비활성화
            if (m_lpShortKeyObject) { m_lpShortKeyObject.ChangeState(false); }
        }
        else
        {
            BgBack.spriteName           =   "appear_box_01";
            BtnImage.spriteName         =   "Common_12";
            BtnIcon.gameObject.SetActive(false);
            CostumeMoney.gameObject.SetActive(false);
            CostumeEquip.gameObject.SetActive(true);
            CostumeEquip.text           =   LocaleManager.Instance.Text(173);
            Lock.SetActive(false); 

			//자동 장착 가능 Toggle 활성화
            UserData.CostumeSetBonus lpCostumeSetBonusData = GameManager.FindCostumeSetBonus(ObjectCategory);
            bool bAssignShortKeyAble =  ObjectCategory == 1 			
                                    ||  ObjectCategory == 1001		
                                    || lpCostumeSetBonusData != null;
			if ( m_lpShortKeyAssign ) { UIEventListener.Get(m_lpShortKeyAssign).onClick = enabled ? new UIEventListener.VoidDelegate(AssignShortKeyClick) : null; }
			if ( m_lpShortKeyObject ) { m_lpShortKeyObject.ChangeState(bAssignShortKeyAble); }
        }
    }

    /// <summary>
    /// 버튼을 눌렀을때
    /// </summary>
    /// <param name="obj"></param>
    public virtual void CostumeClick(GameObject obj)
    {

    }

    /// <summary>
    /// 구매버튼을 누를시 클릭이벤트 키고 UI갱신
    /// </summary>
    public virtual void BuyCostumeResult(sbyte scAccessaryExtendSlot = 0)
    {

    }

    /// <summary>
    /// 왼쪽에 캐릭터의 UI를 변경시킬때 사용
    /// </summary>
    /// <param name="bEquip"></param>
    public virtual void UISetCharInfo(bool bEquip = true, sbyte scAccessaryExtendSlot = 0)
    {
        // When cindex is 0 or bEquip is false, the panel is set from the tab and slot only.
        // Otherwise this entry's data row is also passed.
        if (cindex == 0 || bEquip == false)
        {
            CharInfoSc.Instance.SetInfo((int)CostumeList.Instance.TapState, scAccessaryExtendSlot);
        } 
        else
        {
            CharInfoSc.Instance.SetInfo((int)CostumeList.Instance.TapState, scAccessaryExtendSlot, m_lpData);
        }
        
    }
   
    /// <summary>
    /// 오른쪽에 centerbtn을 사용할때 UI 셋팅
    /// </summary>
    protected virtual void SetUpBtn()
    {
    }

    /// <summary>
    /// 장착할때 자동장착 여부에 따라서 단축키 붙이기
    /// </summary>
    protected virtual void ApplyShortKey()
    {
        // Returns without change when the number sprite or toggle is missing, the toggle is off,
        // or the previewed hero is not owned.
        if( !m_lpShortKeyNo ) { return; }
        if( !m_lpShortKeyObject ) { return; }
        if( !m_lpShortKeyObject.bOn ) { return; }

        bool bIsRegisteredHero = UserData.Instance.IsOwnedHero(CostumeList.Instance.ePreviewHero);
        if( !bIsRegisteredHero ) { return; }
        Hero lpHero = GameManager.FindHero(CostumeList.Instance.ePreviewHero);

        // The first shortcut whose equip list contains this category decides the number sprite,
        // with the key read from UserData.GameData's shortcut list at the same position. With no
        // match the number is hidden.
        for( int i = 0; i < lpHero.aCostumeShortKey.Count; ++i )
        {
            if ( lpHero.aCostumeShortKey[i].aEquipID.Contains(ObjectCategory) )
            {
                m_lpShortKeyNo.spriteName = s_strShortKeyNoSprName[UserData.GameData.aCostumeShortKey[i].iKey];
                m_lpShortKeyNo.gameObject.SetActive(true);
                return;
            }
        }
        m_lpShortKeyNo.gameObject.SetActive(false);
    }

    public virtual void ApplyShortKeyState()
    {
        ApplyShortKey();
    }

    /// <summary>
    /// Three cases by sbStatus. A missing record or negative status hides the label and purchase
    /// button and stops the countdown. Zero shows the purchase button. A positive status hides the
    /// button, shows the label and starts or refreshes the countdown.
    /// </summary>
    public virtual void SetCostumeInfoBonus()
    {
        UserData.CostumeSetBonus lpCostumeSetBonusData = GameManager.FindCostumeSetBonus(ObjectCategory);
        if ( lpCostumeSetBonusData == null || lpCostumeSetBonusData.sbStatus < 0 )
        {
            StopCoUpdateCostumeSetBonusElapsed();
            if ( m_CostumeSetBonusApplyState ) { m_CostumeSetBonusApplyState.gameObject.SetActive(false); }
            if ( m_CostumeSetBonusPurchaseBtn )
            {
                UIEventListener.Get(m_CostumeSetBonusPurchaseBtn).onClick = null;
                m_CostumeSetBonusPurchaseBtn.SetActive(false);
            }
        }
        else if ( lpCostumeSetBonusData.sbStatus == 0 )
        {
            StopCoUpdateCostumeSetBonusElapsed();
            if ( m_CostumeSetBonusApplyState ) { m_CostumeSetBonusApplyState.gameObject.SetActive(false); }
            if ( m_CostumeSetBonusPurchaseBtn )
            {
                m_CostumeSetBonusPurchaseBtn.SetActive(true);
                UIEventListener.Get(m_CostumeSetBonusPurchaseBtn).onClick = CostumeSetBonusPurchaseBtnClick;
            }
        }
        else
        {
            if ( m_CostumeSetBonusPurchaseBtn )
            {
                UIEventListener.Get(m_CostumeSetBonusPurchaseBtn).onClick = null;
                m_CostumeSetBonusPurchaseBtn.SetActive(false);
            }
            if ( m_CostumeSetBonusApplyState )
            {
                m_CostumeSetBonusApplyState.gameObject.SetActive(true);
                // The label is greyed when a costume set is active and the current hero's first
                // costume slot matches this bonus category. Otherwise it takes the shared applied
                // colour.
                if ( GameManager.lpCurrentHero.eCurrentCostumeSet != 0 && 
                     lpCostumeSetBonusData.iCategory == GameManager.lpCurrentHero.aCostumeEquipInfo[0].Category )
                {
                    m_CostumeSetBonusApplyState.color = Color.grey;
                }
                else
                {
                    m_CostumeSetBonusApplyState.color = g_colorCostumeSetBonusApplied;
                }
            }
            StartCoUpdateCostumeSetBonusElapsed();
        }
    }
    /// <summary>
    /// If a countdown is already stored, it only redraws the label once instead of starting a
    /// second coroutine.
    /// </summary>
    protected virtual void StartCoUpdateCostumeSetBonusElapsed()
    {
        if(m_lpCoUpdateCostumeSetBonusApplyState != null)
        {
            UpdateCostumeSetBonusElapsed(m_CostumeSetBonusApplyState);
            return;
        }

        m_lpCoUpdateCostumeSetBonusApplyState = CoUpdateCostumeSetBonusElapsed(m_CostumeSetBonusApplyState);
        StartCoroutine(m_lpCoUpdateCostumeSetBonusApplyState);
    }
    /// <summary>
    /// Clearing the stored enumerator makes the next start create a fresh one and stops OnEnable
    /// from resuming it.
    /// </summary>
    protected virtual void StopCoUpdateCostumeSetBonusElapsed()
    {
        if(m_lpCoUpdateCostumeSetBonusApplyState == null)
        {
            return;
        }

        StopCoroutine(m_lpCoUpdateCostumeSetBonusApplyState);
        m_lpCoUpdateCostumeSetBonusApplyState = null;
    }
    protected virtual void UpdateCostumeSetBonusElapsed(UILabel pTarget)
    {
        UserData.CostumeSetBonus lpCostumeSetBonusData = GameManager.FindCostumeSetBonus(ObjectCategory);

        // Remaining time is zero when there is no positive-status bonus. Otherwise it is the time
        // left until the limit derived from the purchase time, and a negative span after expiry is
        // clamped to zero.
        System.TimeSpan rESTime = (lpCostumeSetBonusData == null || lpCostumeSetBonusData.sbStatus <= 0) ? 
                                   System.TimeSpan.Zero : GameManager.CalcRemainUtcTime( GameManager.FindCostumeSetBonusLimitUtcTime(lpCostumeSetBonusData.rPurchaseUtcTime) );
        if(rESTime.Ticks < 0) { rESTime = System.TimeSpan.Zero; }
        decimal fCompleteBonusVal = GameManager.CostumeSetCompleteBonusVal(DataReader.Instance.GetCostumeCategoryClass(lpCostumeSetBonusData.iCategory));
        // Formats hours, minutes, seconds, whole days and the completion bonus. For example, 1 day
        // 2:03:04 left passes 2, 3, 4, 1.
        pTarget.text = string.Format(LocaleManager.Instance.Text(1763), rESTime.Hours, rESTime.Minutes, rESTime.Seconds, (int)rESTime.TotalDays, (double)fCompleteBonusVal);
    }
    protected virtual Collections.IEnumerator CoUpdateCostumeSetBonusElapsed(UILabel pTarget)
    {
        // Redraws once per second while the target label exists and is active in the hierarchy.
        // When it is destroyed or hidden, the loop ends and OnStop runs.
        bool bLoop = true;
        while(bLoop)
        {
            if(!pTarget || !pTarget.gameObject.activeInHierarchy)
            {
                bLoop = false;
                continue;
            }
            UpdateCostumeSetBonusElapsed(pTarget);
            yield return new WaitForSeconds(1.0f);
        }
        OnStopCoUpdateCostumeSetBonusElapsed(pTarget);
    }
    protected virtual void OnStopCoUpdateCostumeSetBonusElapsed(UILabel pTarget)
    {
        // Clears the stored enumerator only when this coroutine was driving this entry's own
        // label.
        if(pTarget == m_CostumeSetBonusApplyState)
        {
            m_lpCoUpdateCostumeSetBonusApplyState = null;
        }
        Debug.Log("<Color=magneta>Stop</Color>");
    }

    protected virtual void UpBtnClick(GameObject obj)
    {
        // Costume IDs below 40000 open the regular upgrade popup, which also receives the
        // previewed hero. Higher IDs open the set upgrade popup, which receives only ID and index.
        if(m_lpData.ID < 40000)
        {
            PopupControl.Instance.CostumeUpgradePopup();
            CostumeUpgradePopup.Instance.SetInfo(m_lpData.ID, cindex, CostumeList.Instance.ePreviewHero);
        }
        else
        {
            PopupControl.Instance.CostumeSetExUpgradePopup();
            CostumeSetExUpgradePopup.Instance.SetInfo(m_lpData.ID, cindex);
        }
    }

    protected virtual void CostumeSetBonusPurchaseBtnClick(GameObject pGameObject)
    {
        Debug.Log("<Color=yellow>CostumeSetBonusPurchaseBtnClick()</Color>");
        SoundManagerSc.EffectPlaySound(pGameObject, SoundManagerSc.SoundType.BUTTON);

        UserData.CostumeSetBonus lpCostumeSetBonusData = GameManager.FindCostumeSetBonus(ObjectCategory);
        // Purchase is refused when there is no record or its status is above zero.
        if ( lpCostumeSetBonusData == null || lpCostumeSetBonusData.sbStatus > 0 ) { return; }

        PopupControl.Instance.BasePopup();
        BasePopup.Instance.SetInfo(BasePopup.TYPE.BUY_COSTUMESETBONUS, ObjectCategory);
    }
    protected virtual void AssignShortKeyClick(GameObject pGameObject)
    {
        // The assign dialog opens only while the shortcut toggle is on. OnAssignShortKey then
        // sends the chosen code and this category to the list and closes the dialog.
        if( !m_lpShortKeyObject.bOn ) { return; }

        if( m_lpAssignShortKey ) { m_lpAssignShortKey.gameObject.SetActive(true); }
    }
    protected virtual void OnAssignShortKey(int iCode)
    {
        CostumeList.Instance.OnAssignShortKeyClick(iCode, ObjectCategory);
        if( m_lpAssignShortKey ) { m_lpAssignShortKey.gameObject.SetActive(false); }
    }

    protected virtual bool OpenAssignSlotDlg()
    {
        // Slot choice is offered only while the accessory extension limit time has positive ticks
        // and a slot dialog is assigned. Otherwise it returns false.
        if ( UserData.GameData.rUserAccessaryExtendLimitUtcTime.Ticks > 0 && m_lpAssignSlot )
        {
            m_lpAssignSlot.gameObject.SetActive(true);
            m_lpAssignSlot.Init(true, OnAssignSlot);
            return (true);
        }
        return (false);
    }
    protected virtual void OnAssignSlot(int iSlot)
    {
        // The chosen slot is narrowed to sbyte and passed to BuyCostumeResult, which is empty in
        // this class.
        BuyCostumeResult((sbyte)iSlot);
    }
}
