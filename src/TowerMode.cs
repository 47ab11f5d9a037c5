/*
 * Runs a timed tower-assault mode in which the player walks toward an enemy tower, fights waves of
 * pooled enemy units and wins by reducing the tower's HP to zero. Run starts the cycle: InitGame
 * loads the next uncleared stage, places map, tower, player, pet, camera and opening enemies, then
 * BeginGame waits for a manual or automatic start that spends raid tickets. PlayGame moves m_eRun
 * to PLAY and starts CoPlayGame, which drives player and enemy state machines, timed spawns and
 * the time limit each frame until m_eResult is set. CoFinishGame records the result, grants
 * rewards on a win and calls InitGame again, so the mode loops until EndGame tears everything
 * down.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class TowerMode : MonoBehaviour
{
    /// <summary>
    /// Outcome of one finished run, filled by CoFinishGame and passed to the result dialogs; lTicks
    /// holds the play time as TimeSpan ticks (100 ns units), so 12.5 seconds becomes 125,000,000.
    /// </summary>
    public class TowerModeResult
    {
        public bool bWin;
        public int iStage;
        public long lTicks;
        public int iNumSlayUnit;
        public int iPlayCost;

        public TowerModeResult()
        {
            this.bWin = false;
            this.iStage = 0;
            this.lTicks = 0;
            this.iNumSlayUnit = 0;
            this.iPlayCost = 0;
        }

        public TowerModeResult(bool bWinParam, int iStageParam, long lTicksParam, int iNumSlayUnitParam, int iPlayCostParam)
        {
            this.bWin = bWinParam;
            this.iStage = iStageParam;
            this.lTicks = lTicksParam;
            this.iNumSlayUnit = iNumSlayUnitParam;
            this.iPlayCost = iPlayCostParam;
        }
    }

    /// <summary>
    /// Reused across runs; BeginGame reads bWin from the previous run to decide whether the
    /// auto-begin timer starts again.
    /// </summary>
    private TowerModeResult m_rResult = new TowerModeResult();
    private TowerModeClearInfo m_rModeClearInfo = new TowerModeClearInfo();

    private enum RUN
    {
        NONE = 0,
        INIT,
        BEGIN,
        PLAY,
        FINISH,
    }
    /// <summary>
    /// Lifecycle phase: NONE until Run, INIT while building a stage, BEGIN while waiting to start,
    /// PLAY during combat, FINISH while the result is shown; most public actions check it and do
    /// nothing outside PLAY.
    /// </summary>
    private RUN m_eRun;

    private enum RESULT
    {
        NONE = 0,
        WIN,
        FAIL,
    }
    /// <summary>
    /// Set to WIN by OnPlayerWin, FAIL by OnPlayerDie or the time limit; any value other than NONE
    /// ends the CoPlayGame loop.
    /// </summary>
    private RESULT m_eResult;


    private TowerStageData m_lpCurrentStage;
    /// <summary>
    /// Seconds allowed per run; zero or less disables the countdown in CoPlayGame.
    /// </summary>
    [SerializeField]
    private float m_fLimitTerm;
    private float m_fPlayTime;

    /// <summary>
    /// Maps selected by MapSetting; the tower unit list is indexed with the same map index.
    /// </summary>
    [SerializeField]
    private GameMapObject[] m_alpMapObj = new GameMapObject[] { };
    /// <summary>
    /// Number of consecutive stages that share one map before MapSetting moves to the next entry.
    /// </summary>
    [SerializeField]
    private int m_iMapChangeTerm = 5;
    [SerializeField]
    private TowerEnemyObjectPool m_lpObjectPool;
    private int m_iCurrentMap;

    [SerializeField]
    private UnityEngine.Transform m_lpCharacterStartPoint;
    [SerializeField]
    private UnityEngine.Transform m_lpEnemyBasePoint;

    /// <summary>
    /// Cap on live enemy units checked in SpawnEnemy; zero or less means no cap.
    /// </summary>
    [SerializeField]
    private int m_iLimitGenEnemy;

    private IEnumerator m_lpCoAutoBeginTimerProc;

    private CharacterAnimator m_lpPlayer;
    private Transform m_lpPlayerPos;
    private Transform m_lpPetPos;
    private Transform m_lpCameraPos;
    private List<RALRITECUnit> m_alpEnemyUnit = new List<RALRITECUnit>();
    private RALRITECUnit m_lpEnemyTower;
    private SharpBag.Math.BigDecimal m_mEnemyUnitStageFactor = SharpBag.Math.BigDecimal.ONE;

    private int m_iGenOrder;
    private int m_iSlayerCount;

    [SerializeField]
    private Vector3 m_vCharacterGenOffset = Vector3.zero;
    [SerializeField]
    private Vector3 m_vPetFollowOffset = Vector3.zero;
    [SerializeField]
    private Vector3 m_vCameraFollowOffset = Vector3.zero;
    [SerializeField]
    private Vector3 m_vTowerGenOffset = Vector3.zero;
    /// <summary>
    /// Spawn offsets from the enemy base point; InitGame spawns one unit per entry and timed spawns
    /// in CoPlayGame always use the last entry.
    /// </summary>
    [SerializeField]
    private Vector3[] m_avEnemyGenOffset = new Vector3[] { Vector3.zero };

    [SerializeField]
    private float m_fPlayerMoveSpeedFactor = 1f;
    [SerializeField]
    private float m_fPetSkillTerm = 5f;

    [SerializeField]
    private float m_fEnemyBasicMoveSpeed = 1f;
    [SerializeField]
    private float m_fEnemyBasicAttackSpeed = 1f;

    /// <summary>
    /// Distance used for player-versus-unit engagement, pet skill reach and the fallback in
    /// EnemyPosition.
    /// </summary>
    [SerializeField]
    private float m_fAttackRange = 2f;
    /// <summary>
    /// Distance at which the tower's own attack coroutine runs against the player.
    /// </summary>
    [SerializeField]
    private float m_fTowerAttackRange = 2f;

    /// <summary>
    /// fRate is a 0–1 chance per hit; fTerm and fDist give the duration and push distance used by
    /// CoPlayerKnockBack.
    /// </summary>
    [SerializeField]
    private KnockBackParam m_rPlayerKnockback = new KnockBackParam();
    [SerializeField]
    private KnockBackParam m_rEnemyKnockback = new KnockBackParam();

    /// <summary>
    /// Unit vector from character start point to enemy base point, recomputed in MapSetting;
    /// players advance along it and enemies along its negation.
    /// </summary>
    private Vector3 m_vGameProgressDir = Vector3.right;

    /// <summary>
    /// Raid tickets deducted each time a run actually starts, manually or by the auto-begin timer.
    /// </summary>
    [SerializeField]
    private int m_iNeedRaidKeyAmount = 20;
    [SerializeField]
    private float m_fAutoBeginWaitTerm = 5f;

    private static TowerMode _Instance = null;
    /// <summary>
    /// Cached on first access by a scene search; returns null if no TowerMode exists in the loaded
    /// scenes.
    /// </summary>
    public static TowerMode Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(TowerMode)) as TowerMode;
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Reports -1 until FindStageData has loaded a stage.
    /// </summary>
    public int iStage { get => m_lpCurrentStage != null ? m_lpCurrentStage.iLevel : -1; }
    public float fPetSkillTerm { get => m_fPetSkillTerm; }
    public int iNeedRaidKeyAmount { get => m_iNeedRaidKeyAmount; }

    public RALRITECUnit lpCurrentPlayerTarget { get => m_lpCurrentPlayerTarget; }
    private RALRITECUnit m_lpCurrentPlayerTarget;

    private SharpBag.Math.BigDecimal m_mPlayerCurrentHP = decimal.Zero;
    private SharpBag.Math.BigDecimal m_mPlayerMaxHP = decimal.Zero;

    /// <summary>
    /// Player HP is tracked here, not on the character object, and is reset to full in
    /// PlayerSetting.
    /// </summary>
    public bool IsPlayerLive { get => m_mPlayerCurrentHP > 0; }
    /// <summary>
    /// Knockback is active exactly while its coroutine handle is held; CoPlayerKnockBack clears it
    /// when it ends.
    /// </summary>
    public bool IsPlayerKnockBack { get => m_lpCoPlayerKnockBack != null; }

    public bool IsReady() => m_eRun == RUN.BEGIN;
    public bool IsPlaying() => m_eRun == RUN.PLAY && IsPlayerLive;


    /// <summary>
    /// Per-frame step length, MOVESPEED × deltaTime × 10 × factor; at MOVESPEED 1, 0.02 s frame and
    /// factor 1.5 the step is 0.3 units.
    /// </summary>
    public float PlayerMoveDistance()
        => GameManager.MOVESPEED * Time.deltaTime * 10f * m_fPlayerMoveSpeedFactor;

    /// <summary>
    /// Picks the stage after the last cleared one; the pre-increment in the loop condition tests
    /// the next candidate, so with stage 3 cleared and key 4 present the result is stage 4.
    /// </summary>
    private void FindStageData()
    {
        int lStage = UserData.GameData.rTowerClear.iStage;
        int lMaxStage = DataReader.Instance.FindLastTowerStage();
        while (DataReader.Instance.TowerStageDataDic.ContainsKey(++lStage) == false)
        {
            // Past the last stage the search is reset to lMaxStage - 1, so the next pre-increment
            // tests lMaxStage itself and replaying the final stage ends the loop when that key
            // exists.
            if (lMaxStage < lStage)
            {
                lStage = lMaxStage - 1;
            }
            else
            {
                ++lStage;
            }
        }
        // The stage's UnitFactor string is parsed into a multiplier applied to every enemy's HP
        // and attack and to the tower's attack.
        m_lpCurrentStage = DataReader.Instance.TowerStageDataDic[lStage];
        //** Applying stage factor of unit status
        m_mEnemyUnitStageFactor = SharpBag.Math.BigDecimal.ParseExponent(m_lpCurrentStage.UnitFactor);
    }

    /// <summary>
    /// Keeps the camera between the start-side and base-side positions per axis; for example min.x
    /// 0, max.x 50 and a requested x of 60 gives 50.
    /// </summary>
    private void LocateCamera(Vector3 vPos)
    {
        Vector3 vMin = m_lpCharacterStartPoint.position + m_vCameraFollowOffset;
        Vector3 vMax = m_lpEnemyBasePoint.position + m_vCameraFollowOffset;

        if (vPos.x < vMin.x) { vPos.x = vMin.x; }
        if (vPos.x > vMax.x) { vPos.x = vMax.x; }

        if (vPos.y < vMin.y) { vPos.y = vMin.y; }
        if (vPos.y > vMax.y) { vPos.y = vMax.y; }

        if (vPos.z < vMin.z) { vPos.z = vMin.z; }
        if (vPos.z > vMax.z) { vPos.z = vMax.z; }

        m_lpCameraPos.position = vPos;
    }

    /// <summary>
    /// Falls back to a point one attack range ahead of the player when nothing is targeted, so hit
    /// effects still appear in front of the player.
    /// </summary>
    public Vector3 EnemyPosition()
        => m_lpCurrentPlayerTarget ? m_lpCurrentPlayerTarget.lpTransform.position : m_lpPlayerPos.position + m_vGameProgressDir * m_fAttackRange;

    /// <summary>
    /// Builds one enemy from three data rows: its type (rates), a random unit of that type (prefab
    /// ID) and the stat row for the next generation order (base values).
    /// </summary>
    private void SpawnEnemy(int iType, int iSpawnPosIdx)
    {
        if (iType == (int)TowerEnemyTypeData.TYPE.TOWER)
        {
            Debug.Log("<Color=red>Tower can not be generated by this function</Color>");
            return;
        }

        // The return happens only when the list already holds more units than the cap, so with a
        // cap of 5 a spawn still proceeds while five units exist.
        if (m_iLimitGenEnemy > 0)
        {
            if (m_alpEnemyUnit.Count > m_iLimitGenEnemy)
            {
                return;
            }
        }

        // TYPE.NONE asks for a random type; the draw repeats until it lands on something other
        // than the tower type.
        if (iType == (int)TowerEnemyTypeData.TYPE.NONE)
        {
            var types = new int[DataReader.Instance.TowerEnemyTypeDataDic.Keys.Count];
            DataReader.Instance.TowerEnemyTypeDataDic.Keys.CopyTo(types, 0);
            do {
                iType = types[UnityEngine.Random.Range(0, types.Length)];
            } while (iType == (int)TowerEnemyTypeData.TYPE.TOWER);
        }

        TowerEnemyTypeData lpTypeData = DataReader.Instance.TowerEnemyTypeDataDic[iType];
        List<TowerEnemyUnitData> alpUnitData = DataReader.Instance.TowerEnemyUnitDataListDic[lpTypeData.Type];
        TowerEnemyUnitData lpUnitData = alpUnitData[UnityEngine.Random.Range(0, alpUnitData.Count)];

        // Generation order advances once per spawn attempt and walks forward to the next order
        // that has a stat row; beyond the last stat order the spawn is abandoned but the consumed
        // order stays counted.
        ++m_iGenOrder;
        int lLastStatOrder = DataReader.Instance.FindLastTowerUnitStat();
        while (DataReader.Instance.TowerEnemyStatDataDic.ContainsKey(m_iGenOrder) == false)
        {
            if (lLastStatOrder < m_iGenOrder)
            {
                return;
            }
            else
            {
                ++m_iGenOrder;
            }
        }
        TowerEnemyStatData lpStatData = DataReader.Instance.TowerEnemyStatDataDic[m_iGenOrder];

        // Units come from the object pool by unit ID, so every stat below must be reset here
        // rather than relied on from a previous use.
        RALRITECUnit lpUnit = m_lpObjectPool.Unit(lpUnitData.ID);

        // Max HP is stat HP × type HP rate × stage factor; stat 1000, rate 1.5 and factor 2 give
        // 3000, and the unit starts at full HP.
        lpUnit.mMaxHP = SharpBag.Math.BigDecimal.ParseExponent(lpStatData.MaxHP);
        lpUnit.mMaxHP *= new SharpBag.Math.BigDecimal(lpTypeData.MaxHPRate) * m_mEnemyUnitStageFactor;
        lpUnit.mCurrentHP = lpUnit.mMaxHP;
        if (m_iGenOrder == 1)
            Debug.Log($"<Color=green>1st Monster HP</Color> : {lpUnit.mMaxHP} = {lpStatData.MaxHP} x {m_mEnemyUnitStageFactor}");

        // Attack follows the same pattern: stat attack × type attack rate × stage factor.
        lpUnit.mAttack = SharpBag.Math.BigDecimal.ParseExponent(lpStatData.Attack);
        lpUnit.mAttack *= new SharpBag.Math.BigDecimal(lpTypeData.AttackRate) * m_mEnemyUnitStageFactor;

        lpUnit.fAttackSpeed = lpTypeData.AtkSpeedRate * m_fEnemyBasicAttackSpeed;
        lpUnit.fMoveSpeed = lpTypeData.MovSpeedRate * m_fEnemyBasicMoveSpeed;

        // HPRegenRate is stored as a percentage in the data, so 5 becomes 0.05 here.
        lpUnit.fHPRegenRate = lpTypeData.HPRegenRate * 0.01f;
        lpUnit.fHPRegenTerm = lpTypeData.HPRegenInterval;

        // Placement is relative to the enemy base point, so moving the base in the scene moves all
        // spawns.
        lpUnit.lpTransform.position = m_lpEnemyBasePoint.position + m_avEnemyGenOffset[iSpawnPosIdx];
        lpUnit.lpTransform.eulerAngles = new Vector3(0f, -90, 0f);

        if (iType != (int)TowerEnemyTypeData.TYPE.TOWER)
        {
            m_alpEnemyUnit.Add(lpUnit);
        }
        // Units enter in the move state, which EnemyUpdate turns into walking toward the player.
        lpUnit.MotionMove();
    }

    /// <summary>
    /// Returns the first active unit in list order that passes the LE test against the attack
    /// range; only when none does is the tower considered, and that check uses the enemy base point
    /// rather than the tower's transform.
    /// </summary>
    private RALRITECUnit FindPlayerAttackTarget()
    {
        for (int a = 0; a < m_alpEnemyUnit.Count; ++a)
        {
            RALRITECUnit lpUnit = m_alpEnemyUnit[a];

            if (!lpUnit || !lpUnit.gameObject.activeSelf)
            {
                continue;
            }

            if ((m_lpPlayerPos.position - lpUnit.lpTransform.position).LE(m_fAttackRange))
            {
                return lpUnit;
            }
        }

        if ((m_lpPlayerPos.position - m_lpEnemyBasePoint.position).LE(m_fAttackRange))
        {
            return m_lpEnemyTower;
        }

        return null;
    }

    /// <summary>
    /// Converts the BigDecimal HP ratio to a float for the fill bar by way of its string form.
    /// </summary>
    private void UpdatePlayerHPUI()
    {
        SharpBag.Math.BigDecimal mRatio = m_mPlayerCurrentHP / m_mPlayerMaxHP;
        // When current HP is tiny against a huge max the ratio can read as zero; a still-alive
        // player is then shown at 0.0001 (decimal with value 1 and scale 4) so the bar is not
        // drawn empty.
        if (mRatio == 0 && m_mPlayerCurrentHP > 0)
            mRatio = new decimal(1, 0, 0, false, 4);
        if (mRatio < 0)
            mRatio = 0;
        if (mRatio > SharpBag.Math.BigDecimal.ONE)
            mRatio = SharpBag.Math.BigDecimal.ONE;
        string mRatioString = mRatio.ToString();
        // Any ratio text with a minus sign is treated as an empty bar instead of being converted.
        if (mRatioString.Contains("-"))
            InGameScene.Instance.CharHpBar.fillAmount = 0;
        else
            InGameScene.Instance.CharHpBar.fillAmount = System.Convert.ToSingle(mRatioString);
        InGameScene.Instance.CharHpLabel.text = GameManager.ChangeMoney(m_mPlayerCurrentHP.ToString()) + "/"
            + GameManager.ChangeMoney(m_mPlayerMaxHP.ToString());
    }

    /// <summary>
    /// Accepts null for "no target"; the max of zero then skips the division and shows an empty bar
    /// and a 0/0 label.
    /// </summary>
    private void UpdateEnemyHPUI(RALRITECUnit pTarget)
    {
        SharpBag.Math.BigDecimal mCurrent = pTarget ? pTarget.mCurrentHP : 0;
        SharpBag.Math.BigDecimal mMax = pTarget ? pTarget.mMaxHP : 0;

        SharpBag.Math.BigDecimal mRatio = mMax != 0 ? mCurrent / mMax : decimal.Zero;
        if (mRatio < 0) { mRatio = 0; }
        if (mRatio > SharpBag.Math.BigDecimal.ONE) { mRatio = SharpBag.Math.BigDecimal.ONE; }
        string mRatioString = mRatio.ToString();
        if (mRatioString.Contains("-"))
            InGameScene.Instance.HpBar.fillAmount = 0;
        else
            InGameScene.Instance.HpBar.fillAmount = System.Convert.ToSingle(mRatioString);
        InGameScene.Instance.HpLabel.text = GameManager.ChangeMoney(mCurrent.ToString()) + "/"
            + GameManager.ChangeMoney(mMax.ToString());
    }

    /// <summary>
    /// Same ratio pipeline as the enemy bar, but the result goes to the tower progress widget; when
    /// the tower is absent it reports zero of zero.
    /// </summary>
    private void UpdateTowerHPUI()
    {
        SharpBag.Math.BigDecimal mCurrent = m_lpEnemyTower ? m_lpEnemyTower.mCurrentHP : 0;
        SharpBag.Math.BigDecimal mMax = m_lpEnemyTower ? m_lpEnemyTower.mMaxHP : 0;

        SharpBag.Math.BigDecimal mRatio = mMax != 0 ? mCurrent / mMax : decimal.Zero;
        if (mRatio < 0) { mRatio = 0; }
        if (mRatio > SharpBag.Math.BigDecimal.ONE) { mRatio = SharpBag.Math.BigDecimal.ONE; }
        float fValue;
        string mRatioString = mRatio.ToString();
        if (mRatioString.Contains("-"))
            fValue = 0;
        else
            fValue = System.Convert.ToSingle(mRatioString);
        TowerUIList.Instance.ProgressValue(GameManager.ChangeMoney(mCurrent.ToString()),
            GameManager.ChangeMoney(mMax.ToString()), fValue);
    }

    /// <summary>
    /// Applies one enemy or tower attack to the player; hits are ignored outside PLAY, while a
    /// knockback is running and during the pig-time state of the scene.
    /// </summary>
    public void HitPlayer(RALRITECUnit pAttacker)
    {
        if (m_eRun != RUN.PLAY)
        {
            return;
        }

        if (IsPlayerKnockBack)
        {
            return;
        }

        if (InGameScene.Instance.isPigTime)
        {
            return;
        }

        bool bCurHeroCostumeSetADDDEF = false;

        // SETVALUE0[2] acts as a percent chance against a 0–99 roll; a value of 25 procs on rolls
        // 0–24.
        if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDDEF))
        {
            var rand = UnityEngine.Random.Range(0, 100);
            if (rand < GameManager.SETVALUE0[2])
            {
                bCurHeroCostumeSetADDDEF = true;
            }
        }

        // Both defensive procs only apply while the player is not targeting the tower, so tower
        // fights always take the plain damage path.
        if (m_lpCurrentPlayerTarget != m_lpEnemyTower)
        {
            if (bCurHeroCostumeSetADDDEF)
            {
                if (GameManager.tState == TvState.WorldTv)
                {
                    GameUIScene.Instance.StartSkillAni2(1);
                }

                // On the costume-set proc the attacker loses SETVALUE1[2] percent of its own max
                // HP and the player takes nothing; with 30 and a max of 1000 that is 300.
                pAttacker.mCurrentHP -= pAttacker.mMaxHP * new SharpBag.Math.BigDecimal(GameManager.SETVALUE1[2] * 0.01f);
                FontManager.Instance.CreateFont(0, (int)HitType.DOGI, (pAttacker.mMaxHP * new SharpBag.Math.BigDecimal(GameManager.SETVALUE1[2] * 0.01f)).ToString(), true);

                return;
            }

            // The invincibility stat is scaled by 100 and compared with a 0–9999 roll, so a stat
            // value of 5 gives a 500-in-10000 (5%) chance.
            int iInvincibleRate = (int)(PDSkillHelper.StatValue(PDSKILL.INVINCIBLE, 0, GameManager.lpCurrentHero.eHero, 0) * 100f);

            int iRandom = UnityEngine.Random.Range(0, 10000);
            if (iRandom < iInvincibleRate)
            {
                // The reflected damage is the attacker's max HP × (1 + value/100); value 20
                // against a max of 1000 deals 1200.
                SharpBag.Math.BigDecimal fSkillDmg = pAttacker.mMaxHP * new SharpBag.Math.BigDecimal(1f + PDSkillHelper.StatValue(PDSKILL.INVINCIBLE, 1, GameManager.lpCurrentHero.eHero, 0) * 0.01f);
                pAttacker.mCurrentHP -= fSkillDmg;
                FontManager.Instance.CreateFont(0, (int)HitType.DOGI, fSkillDmg.ToString(), true);

                return;
            }
        }

        SharpBag.Math.BigDecimal mDamage = pAttacker.mAttack;

        // A defence ability of exactly 1.0 means no reduction and skips the costume defence term
        // entirely.
        if (UserData.GameData.UserAbility[1] != 1.0m)
        {
            // Reduces damage by the fraction (ability + costume defence percent / 100 − 1);
            // ability 1.2 and costume 10 remove 30%, so an attack of 100 lands as 70.
            mDamage -= mDamage * (UserData.GameData.UserAbility[1] + (decimal)GameManager.CostumeUpgradeValue(GameManager.lpCurrentHero.aCostumeEquipInfo[1].ID, ABILITYTYPE.DEFENCE, UserData.GameData.eCurrentHero) * 0.01m - 1.0m);
        }

        // A reduction of 100% or more leaves zero or negative damage, and the hit then has no
        // effect at all.
        if (mDamage > 0m)
        {
            InGameScene.Instance.HitShaderPlay(m_lpPlayer.gameObject);

            m_mPlayerCurrentHP -= mDamage;
            if (m_mPlayerCurrentHP < 0) { m_mPlayerCurrentHP = 0; }

            UpdatePlayerHPUI();
            FontManager.Instance.CreateFont(0, 7, mDamage.ToString(), true);
            InGameScene.Instance.isCharPlay = false;

            // Death and knockback are only triggered while no result is set, so late hits after a
            // win or loss cannot change the outcome.
            if (m_eResult == RESULT.NONE)
            {
                if (m_mPlayerCurrentHP <= 0)
                {
                    OnPlayerDie();
                }
                else
                {
                    var rand = UnityEngine.Random.Range(0, 100);
                    // fRate is a 0–1 chance compared against a 0–99 roll; 0.3 knocks back on rolls
                    // 0–29.
                    if (rand < 100 * m_rPlayerKnockback.fRate)
                    {
                        StartPlayerKnockBack();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies one player attack to the current target, combining accessory, costume-set, critical
    /// and upgrade multipliers, then handles death or knockback of the target.
    /// </summary>
    public void PlayerHitEnemy()
    {
        if (m_eRun != RUN.PLAY)
        {
            return;
        }

        if (!m_lpCurrentPlayerTarget)
        {
            return;
        }

        var mDamage = InGameScene.Instance.GetPlayerDamage(true);

        //** Sub-Pet multiple Accessory#7
        sbyte si = GameManager.AccessaryEquipSlot(7, false);
        // The accessory slot index is stored on the scene only when sub-pets exist; -1 disables
        // the accessory multiplier below and in PetSkill_1.
        if (si >= 0)
        {
            InGameScene.Instance.ACMultiple = InGameScene.Instance.SubPetCount();
            GameManager.ChangeAC7Value(InGameScene.Instance.ACMultiple, si);
            if (InGameScene.Instance.ACMultiple > 0)
            {
                InGameScene.Instance.iACMultySlot = si;
            }
            else
            {
                InGameScene.Instance.iACMultySlot = -1;
            }
        }
        else
        {
            InGameScene.Instance.iACMultySlot = -1;
        }

        // The flag is set here and cleared before the method returns, so it blocks re-entry into
        // this block while it runs.
        if (!m_bPlayerHitEnemy && IsPlayerLive)
        {
            m_bPlayerHitEnemy = true;

            bool bCri = InGameScene.Instance.CriCheck();

            var lClassData = DataReader.Instance.ClassDataDic[UserData.GameData.Class];

            int randAtkDmg = 0;
            bool bCurHeroCostumeSetADDATKDMG = false;

            if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDATKDMG))
            {
                randAtkDmg = UnityEngine.Random.Range(0, 100);
                if (randAtkDmg < GameManager.SETVALUE0[1])
                {
                    bCurHeroCostumeSetADDATKDMG = true;
                }
            }

            // With the attack-speed costume set every hit adds to a counter shown on the label
            // with the set's threshold; without the set the counter is reset.
            if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDATKSPD))
            {
                ++InGameScene.Instance.AttackCnt;
                // Sets below SONNY read the threshold from the next set's row, later sets from the
                // extended set table by category.
                if (GameManager.lpCurrentHero.eCurrentCostumeSet < CostumeSet.SONNY)
                    InGameScene.Instance.CntLabel.text = string.Format(LocaleManager.Instance.Text(213),
                        InGameScene.Instance.AttackCnt.ToString(), DataReader.Instance.CostumeSetDataDic[(int)GameManager.lpCurrentHero.eCurrentCostumeSet + 1].iSetValue1);
                else
                    InGameScene.Instance.CntLabel.text = string.Format(LocaleManager.Instance.Text(213),
                        InGameScene.Instance.AttackCnt.ToString(), DataReader.Instance.FindCostumeSetExByCategory((int)GameManager.lpCurrentHero.eCurrentCostumeSet).iSEDeathCnt);
            }
            else
            {
                InGameScene.Instance.AttackCnt = 0;
            }

            // Once the counter reaches SETVALUE0[4] the next hit on a non-tower target sets its HP
            // to zero outright and restarts the counter; the floating number then shows the
            // unmultiplied base damage.
            if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDATKSPD)
                && InGameScene.Instance.AttackCnt >= GameManager.SETVALUE0[4] && m_lpCurrentPlayerTarget != m_lpEnemyTower)
            {
                if (GameManager.tState == TvState.WorldTv)
                {
                    GameUIScene.Instance.StartSkillAni2(0);
                }
                m_lpCurrentPlayerTarget.mCurrentHP = 0;
                InGameScene.Instance.AttackCnt = 0;
                if (GameManager.lpCurrentHero.eCurrentCostumeSet < CostumeSet.SONNY)
                    InGameScene.Instance.CntLabel.text = string.Format(LocaleManager.Instance.Text(213),
                        InGameScene.Instance.AttackCnt.ToString(), DataReader.Instance.CostumeSetDataDic[(int)GameManager.lpCurrentHero.eCurrentCostumeSet + 1].iSetValue1);
                else
                    InGameScene.Instance.CntLabel.text = string.Format(LocaleManager.Instance.Text(213),
                        InGameScene.Instance.AttackCnt.ToString(), DataReader.Instance.FindCostumeSetExByCategory((int)GameManager.lpCurrentHero.eCurrentCostumeSet).iSEDeathCnt);
            }
            else
            {
                // Multipliers apply in this order: accessory, costume-set damage, critical,
                // costume upgrade bonus.
                if (InGameScene.Instance.iACMultySlot >= 0)
                {
                    mDamage *= GameManager.g_aACInfluence[InGameScene.Instance.iACMultySlot].mValue;
                }

                if (bCurHeroCostumeSetADDATKDMG)
                {
                    mDamage *= (decimal)GameManager.SETVALUE1[1];
                }

                if (bCri)
                {
                    // A critical multiplies by (CDMG + 1 + class critical/100) and then by (1 +
                    // berserker/100); base 100 with CDMG 0.5, class 20 and berserker 10 gives 100
                    // × 1.7 × 1.1 = 187.
                    mDamage *= (GameManager.UserStat[(int)USERSTAT.CDMG] + 1.0m + ((decimal)lClassData.Critical / 100.0m));

                    mDamage *= new SharpBag.Math.BigDecimal(1f + PDSkillHelper.StatValue(PDSKILL.BERSERKER, 0, GameManager.lpCurrentHero.eHero, 0) / 100f);
                }

                mDamage *= GameManager.COSTUMEUPGRADEBONUS;

                m_lpCurrentPlayerTarget.mCurrentHP -= mDamage;
            }
            // HP is clamped at zero so the bar and the death check below see a non-negative value.
            if (m_lpCurrentPlayerTarget.mCurrentHP < 0) { m_lpCurrentPlayerTarget.mCurrentHP = 0; }
            UpdateEnemyHPUI(m_lpCurrentPlayerTarget);
            if (m_lpCurrentPlayerTarget == m_lpEnemyTower)
            {
                UpdateTowerHPUI();
            }

            if (bCri)
            {
                FontManager.Instance.CreateFont(0, (int)HitType.CRI, mDamage.ToString(), true);
            }
            else
            {
                FontManager.Instance.CreateFont(0, (int)HitType.HIT, mDamage.ToString(), true);
            }


            EffectManagerSc.Instance.Hit(m_lpCurrentPlayerTarget.gameObject);
            InGameScene.Instance.HitShaderPlay(m_lpCurrentPlayerTarget.gameObject);
            m_bPlayerHitEnemy = false;

            // The tower only dies here; surviving towers never get knocked back.
            if (m_lpCurrentPlayerTarget.mCurrentHP <= 0)
            {
                OnEnemyDie(m_lpCurrentPlayerTarget);
            }
            else
            {
                if (m_lpCurrentPlayerTarget != m_lpEnemyTower)
                {
                    if (mDamage > 0)
                    {
                        if (!m_lpCurrentPlayerTarget.IsKnockBack)
                        {
                            var rand = UnityEngine.Random.Range(0, 100);
                            if (rand < 100 * m_rEnemyKnockback.fRate)
                            {
                                // Enemy knockback pushes toward the enemy base, using the progress
                                // direction and base point as its reference.
                                m_lpCurrentPlayerTarget.StartKnockBack(m_rEnemyKnockback, m_vGameProgressDir, m_lpEnemyBasePoint.position);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pet area attack hitting every living unit within attack range of the player, skipped while
    /// the player is walking.
    /// </summary>
    public void PetSkill_1()
    {
        if (m_eRun != RUN.PLAY)
        {
            return;
        }

        bool bCri = false;

        // Damage percentage comes from the first pet's data row at its level; level 1 reads index
        // 0.
        var iDamage = new decimal(DataReader.Instance.PetDataList[0].pData[UserData.GameData.UserPetInfo[0].PetLevel - 1].DamagePercent * 0.01f);

        var lClassData = DataReader.Instance.ClassDataDic[UserData.GameData.Class];

        if (m_lpPlayer.AniState != CharacterAnimator.AnimatorState.Move)
        {
            SharpBag.Math.BigDecimal mDamage = InGameScene.Instance.GetPlayerDamage(true) * iDamage;

            UserData.UserCloak cloak = GameManager.lpCurrentHero.aCloakEquipInfo[8];
            // The cloak in slot 8 grants a pet critical chance; on a critical the damage is
            // rebuilt from full player damage with accessory, set and upgrade multipliers and the
            // critical factor, and this value replaces the percentage-scaled one.
            if (cloak.CloakEquip && cloak.Value > 0)
            {
                var da9Count = (decimal)cloak.Value;
                var proc = GameManager.GetCloakValue(da9Count, "9");
                bCri = InGameScene.Instance.Pet_CriCheck((int)proc);
                if (bCri)
                {
                    bool bCurHeroCostumeSetADDATKDMG1 = false;

                    SharpBag.Math.BigDecimal mDamage2 = InGameScene.Instance.GetPlayerDamage(true);

                    if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDATKDMG))
                    {
                        var rand = UnityEngine.Random.Range(0, 100);
                        if (rand < GameManager.SETVALUE0[1])
                        {
                            bCurHeroCostumeSetADDATKDMG1 = true;
                        }
                    }

                    if (InGameScene.Instance.iACMultySlot >= 0)
                    {
                        mDamage2 *= GameManager.g_aACInfluence[InGameScene.Instance.iACMultySlot].mValue;
                    }

                    if (bCurHeroCostumeSetADDATKDMG1)
                    {
                        mDamage2 *= (decimal)GameManager.SETVALUE1[1];
                    }

                    mDamage2 *= GameManager.COSTUMEUPGRADEBONUS;

                    mDamage = mDamage2 * (GameManager.UserStat[(int)USERSTAT.CDMG] + 1.0m + (decimal)lClassData.Critical / 100.0m);
                }
            }

            bool bHit = false;

            // Iterates from the end because OnEnemyDie removes the dying unit from m_alpEnemyUnit,
            // which keeps the remaining indices valid.
            for (int a = m_alpEnemyUnit.Count - 1; a >= 0; --a)
            {
                RALRITECUnit lpEnemyUnit = m_alpEnemyUnit[a];

                if (!lpEnemyUnit)
                {
                    continue;
                }

                if (lpEnemyUnit.mCurrentHP <= 0)
                {
                    continue;
                }

                if ((m_lpPlayerPos.position - lpEnemyUnit.lpTransform.position).GT(m_fAttackRange))
                {
                    continue;
                }

                bHit = true;

                lpEnemyUnit.mCurrentHP -= mDamage;
                if (lpEnemyUnit.mCurrentHP < 0) { lpEnemyUnit.mCurrentHP = 0; }

                InGameScene.Instance.HitShaderPlay(lpEnemyUnit.gameObject);

                if (lpEnemyUnit.mCurrentHP <= 0)
                {
                    OnEnemyDie(lpEnemyUnit);
                }
            }

            // Effect and damage number are shown once per cast, not per unit hit; font type 12
            // marks a critical and 2 a normal hit.
            if (bHit)
            {
                EffectManagerSc.Instance.Hit(EnemyPosition());
                FontManager.Instance.CreateFont(0, bCri ? 12 : 2, mDamage.ToString(), true);
            }

            UpdateEnemyHPUI(m_lpCurrentPlayerTarget);
        }
    }

    /// <summary>
    /// Deals a random percentage of the target's current HP and returns whether it was applied;
    /// bUpdateUI false lets the area version suppress per-unit numbers.
    /// </summary>
    public bool PetSkill_3(RALRITECUnit pTarget, bool bUpdateUI = true)
    {
        if (m_eRun != RUN.PLAY)
        {
            return false;
        }

        if (!pTarget)
        {
            return false;
        }
        if ((m_lpPlayerPos.position - pTarget.lpTransform.position).GT(m_fAttackRange))
        {
            return false;
        }

        // Integer Random.Range excludes its upper bound, hence the +1; with min 5 and max 10 a
        // roll of 7 takes 7% of current HP, so 2000 HP loses 140.
        var nDamage = UnityEngine.Random.Range(DataReader.Instance.PetDataList[2].pData[UserData.GameData.UserPetInfo[2].PetLevel - 1].MinDamage, DataReader.Instance.PetDataList[2].pData[UserData.GameData.UserPetInfo[2].PetLevel - 1].MaxDamage + 1);
        var iDamage = nDamage * 0.01m;
        if(iDamage == 0)
        {
            Debug.LogError("PetSkill_3 damage is 0");
        }
        // Because damage is a share of current HP, only a roll of 100 or more empties the target's
        // HP in one use.
        SharpBag.Math.BigDecimal mDamage = pTarget.mCurrentHP * iDamage;
        if (mDamage < 0m)
        {
            return false;
        }

        pTarget.mCurrentHP -= mDamage;
        if (pTarget.mCurrentHP < 0) { pTarget.mCurrentHP = 0; }

        if (pTarget.mCurrentHP <= 0)
        {
            OnEnemyDie(pTarget);
        }

        EffectManagerSc.Instance.Hit(pTarget.gameObject);

        if (bUpdateUI)
        {
            FontManager.Instance.CreateFont(0, 2, mDamage.ToString(), true);

            if (pTarget == m_lpCurrentPlayerTarget)
            {
                UpdateEnemyHPUI(m_lpCurrentPlayerTarget);
            }
        }

        return true;
    }

    /// <summary>
    /// Area form: applies PetSkill_3 to each living unit in range without UI, returns how many were
    /// hit and refreshes the target bar once.
    /// </summary>
    public int PetSkill_3()
    {
        if (m_eRun != RUN.PLAY)
        {
            return 0;
        }

        int iCount = 0;

        for (int a = 0; a < m_alpEnemyUnit.Count; ++a)
        {
            RALRITECUnit lpEnemyUnit = m_alpEnemyUnit[a];

            if (!lpEnemyUnit)
            {
                continue;
            }

            if (lpEnemyUnit.mCurrentHP <= 0)
            {
                continue;
            }

            if ((m_lpPlayerPos.position - lpEnemyUnit.lpTransform.position).GT(m_fAttackRange))
            {
                continue;
            }

            if (PetSkill_3(lpEnemyUnit, false))
            {
                ++iCount;
            }
        }

        UpdateEnemyHPUI(m_lpCurrentPlayerTarget);

        return iCount;
    }

    /// <summary>
    /// A dead player cannot be healed; healing caps at max HP.
    /// </summary>
    public void UserHPHeal(SharpBag.Math.BigDecimal mRecover)
    {
        if (m_mPlayerCurrentHP <= 0m)
        {
            return;
        }

        m_mPlayerCurrentHP += mRecover;
        if (m_mPlayerCurrentHP > m_mPlayerMaxHP) { m_mPlayerCurrentHP = m_mPlayerMaxHP; }

        UpdatePlayerHPUI();
    }

    /// <summary>
    /// Handle of the running knockback coroutine; non-null means knockback is in progress.
    /// </summary>
    private IEnumerator m_lpCoPlayerKnockBack;
    private bool m_bPlayerHitEnemy;

    /// <summary>
    /// Idempotent: a second call while the tower attack is running does nothing.
    /// </summary>
    private void StartEnemyTowerAttck()
    {
        if (m_lpCoEnemyTowerAttck != null)
        {
            return;
        }
        m_lpCoEnemyTowerAttck = CoTowerAttack();
        StartCoroutine(m_lpCoEnemyTowerAttck);
    }

    private void StopEnemyTowerAttck()
    {
        if (m_lpCoEnemyTowerAttck == null)
        {
            return;
        }
        StopCoroutine(m_lpCoEnemyTowerAttck);
        m_lpCoEnemyTowerAttck = null;
    }
    private IEnumerator m_lpCoEnemyTowerAttck;
    /// <summary>
    /// Repeats while the player is within tower range by the LE test: fire effect, 0.15 s later the
    /// hit, then 1.35 s pause, one attack per 1.5 s. Clearing the handle on exit allows
    /// StartEnemyTowerAttck to restart it.
    /// </summary>
    private IEnumerator CoTowerAttack()
    {
        while ((m_lpPlayerPos.position - m_lpEnemyTower.lpTransform.position).LE(m_fTowerAttackRange))
        {
            EffectManagerSc.Instance.DragonFireAttackPlay(true);
            yield return new WaitForSeconds(0.15f);
            HitPlayer(m_lpEnemyTower);
            yield return new WaitForSeconds(1.35f);
        }
        m_lpCoEnemyTowerAttck = null;
    }

    /// <summary>
    /// Units are only deactivated, not destroyed, so the pool can hand them out again.
    /// </summary>
    private void ClearEnemy()
    {
        for (int a = 0; a < m_alpEnemyUnit.Count; ++a)
        {
            if (m_alpEnemyUnit[a])
            {
                m_alpEnemyUnit[a].gameObject.SetActive(false);
            }
        }

        m_alpEnemyUnit.Clear();
    }

    /// <summary>
    /// Only starts from NONE; EndGame returns the state to NONE.
    /// </summary>
    public void Run()
    {
        if (m_eRun != RUN.NONE)
        {
            return;
        }

        InitGame(true);
    }

    /// <summary>
    /// The order matters: stage data feeds MapSetting and spawns, PlayerSetting sets m_lpPlayerPos
    /// used by pet and camera placement, and spawns need the map's base point.
    /// </summary>
    private void InitGame(bool bModeStart)
    {
        m_eRun = RUN.INIT;
        m_eResult = RESULT.NONE;

        //** State Reset
        m_iGenOrder = 0;
        // The slay counter is reset here, so results report kills per run.
        m_iSlayerCount = 0;

        //** Stage Data Reset
        FindStageData();
        //** UI Reset On
        TowerUIList.Instance.Init(m_lpCurrentStage, m_fLimitTerm);
        MapSetting();
        PlayerSetting();
        PetSetting();
        CameraSetting();

        // Opening units cycle through types 1, 2, 3 by offset index; four offsets give types 1, 2,
        // 3, 1 at offsets 0–3, and they consume the first generation orders.
        for (int i = 0; i < m_avEnemyGenOffset.Length; ++i)
        {
            SpawnEnemy((i % 3) + 1, i);
        }

        GameUIScene.Instance.TowerLevelLabel(m_lpCurrentStage.iLevel);

        UpdatePlayerHPUI();
        UpdateTowerHPUI();
        UpdateEnemyHPUI(null);

        // The slay counter's maximum is the last stat order, matching how many ordered spawns the
        // stat table allows.
        TowerUIList.Instance.iEnemyMax = DataReader.Instance.FindLastTowerUnitStat();
        TowerUIList.Instance.UpdateSlayCount(m_iSlayerCount);

        // bModeStart is true on Run and false on the restart from CoFinishGame, which affects
        // auto-begin.
        BeginGame(bModeStart);
    }


    /// <summary>
    /// Chooses the map as ((level − 1) / term) % map count; with term 5 and three maps levels 1–5
    /// use 0, 6–10 use 1, and 16 wraps to 0.
    /// </summary>
    private void MapSetting()
    {
        if (m_alpMapObj.Length == 0)
        {
            Debug.LogError("<Color=red>No tower map assigned!!!</Color>");
            return;
        }

        int lCurrentMapIndex = ((m_lpCurrentStage.iLevel - 1) / m_iMapChangeTerm) % m_alpMapObj.Length;
        if (m_alpMapObj[lCurrentMapIndex] == null)
        {
            Debug.LogError($"<Color=red>Tower map {lCurrentMapIndex} is null!!!</Color>");
            return;
        }
        // The previously shown map is hidden only when the index changes; m_iCurrentMap starts at
        // 0.
        if (lCurrentMapIndex != m_iCurrentMap)
        {
            MapReset();
            m_iCurrentMap = lCurrentMapIndex;
        }

        m_alpMapObj[m_iCurrentMap].transform.position = Vector3.zero;
        m_alpMapObj[m_iCurrentMap].gameObject.SetActive(true);
        InGameScene.Instance.MapObjcet = m_alpMapObj[m_iCurrentMap];

        // Progress direction is derived from scene points, so movement and knockback follow
        // whatever layout the map has.
        m_vGameProgressDir = (m_lpEnemyBasePoint.position - m_lpCharacterStartPoint.position).normalized;
        //** Create Tower
        TowerEnemyTypeData lpTypeData = DataReader.Instance.TowerEnemyTypeDataDic[(int)TowerEnemyTypeData.TYPE.TOWER];
        // The tower's unit row is picked with the map index, so the tower list needs an entry for
        // each map used.
        List<TowerEnemyUnitData> alpUnitData = DataReader.Instance.TowerEnemyUnitDataListDic[(int)TowerEnemyTypeData.TYPE.TOWER];

        m_lpEnemyTower = m_lpObjectPool.Unit(alpUnitData[m_iCurrentMap].ID);
        if (!m_lpEnemyTower)
        {
            Debug.LogError($"<Color=red>Fail to load tower!!! : {alpUnitData[m_iCurrentMap].ID} - {alpUnitData[m_iCurrentMap].Prefab}</Color>");
            return;
        }
        m_lpEnemyTower.transform.position = m_lpEnemyBasePoint.position + m_vTowerGenOffset;
        // Tower HP comes straight from the stage's BaseHP, without the stage factor.
        m_lpEnemyTower.mMaxHP = SharpBag.Math.BigDecimal.ParseExponent(m_lpCurrentStage.BaseHP);
        m_lpEnemyTower.mCurrentHP = m_lpEnemyTower.mMaxHP;

        //** Load last(max) stat for base attack(damage)
        int lLastStatOrder = DataReader.Instance.FindLastTowerUnitStat();
        // The tower hits as hard as the final stat row, scaled by the stage factor.
        TowerEnemyStatData lpStatData = DataReader.Instance.TowerEnemyStatDataDic[lLastStatOrder];
        m_lpEnemyTower.mAttack = SharpBag.Math.BigDecimal.ParseExponent(lpStatData.Attack) * m_mEnemyUnitStageFactor;

        m_lpEnemyTower.fHPRegenRate = lpTypeData.HPRegenRate * 0.01f;
        m_lpEnemyTower.fHPRegenTerm = lpTypeData.HPRegenInterval;
    }

    /// <summary>
    /// Moves the map 200 units aside in local space and deactivates it.
    /// </summary>
    private void MapReset()
    {
        m_alpMapObj[m_iCurrentMap].transform.localPosition = new Vector3(200, 0, 0);
        m_alpMapObj[m_iCurrentMap].gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates the player object on first use, otherwise refreshes its weapon, then places it at
    /// the start point plus offset with full HP.
    /// </summary>
    private void PlayerSetting()
    {
        if (InGameScene.Instance.PlayerObject == null)
        {
            InGameScene.Instance.PlayerSetting(true);
        }
        else
        {
            InGameScene.Instance.SetPlayerWeapon(InGameScene.Instance.PlayerObject);
        }

        m_lpPlayer = InGameScene.Instance.PlayerObject.GetComponent<CharacterAnimator>();
        m_lpPlayerPos = InGameScene.Instance.lpHeroPoint;
        m_lpPlayerPos.position = m_lpCharacterStartPoint.transform.position + m_vCharacterGenOffset;

        m_mPlayerMaxHP = UserData.Instance.UserHP(0, true);
        m_mPlayerCurrentHP = m_mPlayerMaxHP;

        m_lpPlayer.Idle();
    }

    /// <summary>
    /// The pet is placed relative to the player, so PlayerSetting must run first.
    /// </summary>
    private void PetSetting()
    {
        InGameScene.Instance.SetPet();
        m_lpPetPos = InGameScene.Instance.PetPos.transform;
        if (!m_lpPetPos)
        {
            Debug.LogError("<Color=red>PetPos is null!!!</Color>");
            return;
        }
        m_lpPetPos.transform.position = m_lpPlayerPos.position + m_vPetFollowOffset;
    }

    private void CameraSetting()
    {
        m_lpCameraPos = InGameScene.Instance.CameraObj.transform;
        if (!m_lpCameraPos)
        {
            Debug.LogError("<Color=red>CameraPos is null!!!</Color>");
            return;
        }
        LocateCamera(m_lpPlayerPos.position + m_vCameraFollowOffset);
    }

    /// <summary>
    /// Auto-begin only arms on a fresh start or after a win; after a loss the player has to start
    /// the next run manually through MsgPlayGame. Each call counts one tower try for missions.
    /// </summary>
    private void BeginGame(bool bModeStart)
    {
        m_eRun = RUN.BEGIN;

        TowerUIList.Instance.SendMessage("ApplyBeginBtn", SendMessageOptions.DontRequireReceiver);

        if (UserData.GameData.bAutoTowerModeBegin)
        {
            if (bModeStart || m_rResult.bWin)
            {
                StartAutoBeginTimer();
            }
        }
        MissionManager.AddStageTryCount(TvState.TowerTv, 1);
    }

    /// <summary>
    /// Needs the BEGIN phase, no timer already running and enough raid tickets; any failed
    /// condition leaves the mode waiting for a manual start.
    /// </summary>
    private void StartAutoBeginTimer()
    {
        if (m_eRun != RUN.BEGIN)
        {
            return;
        }

        if (m_lpCoAutoBeginTimerProc != null)
        {
            return;
        }

        if (UserData.GameData.UserRaidTicket < iNeedRaidKeyAmount)
        {
            return;
        }

        m_lpCoAutoBeginTimerProc = CoAtuoBeginTimer();
        StartCoroutine(m_lpCoAutoBeginTimerProc);
    }

    private void StopAutoBeginTimer()
    {
        if (m_lpCoAutoBeginTimerProc == null)
        {
            return;
        }

        StopCoroutine(m_lpCoAutoBeginTimerProc);
        m_lpCoAutoBeginTimerProc = null;
    }

    /// <summary>
    /// Starting play cancels a pending auto-begin countdown; the string form of StartCoroutine lets
    /// EndGame stop it by name.
    /// </summary>
    private void PlayGame()
    {
        RALRITECIgawHandler.Instance.FirstTimeExperience("TowerPlay");
        m_eRun = RUN.PLAY;
        StopAutoBeginTimer();
        StartCoroutine("CoPlayGame");
        TowerUIList.Instance.SendMessage("MsgBeginGame", SendMessageOptions.DontRequireReceiver);
    }

    private void FinishGame()
    {
        m_eRun = RUN.FINISH;
        StartCoroutine("CoFinishGame");
    }

    /// <summary>
    /// Walks the player from the offset spawn back toward the start point; squared distances avoid
    /// square roots, and once the moved distance exceeds the spawn offset PlayGame switches to PLAY
    /// and the loop ends.
    /// </summary>
    private IEnumerator CoBeginGame()
    {
        m_lpPlayer.Move();

        var playerstartpos = m_lpPlayerPos.position;
        var dest_distance_sqr = (m_lpCharacterStartPoint.position - playerstartpos).sqrMagnitude;
        var dir = -(m_vCharacterGenOffset.normalized);

        while (m_eRun == RUN.BEGIN)
        {
            var mov_distance_sqr = (m_lpPlayerPos.position - playerstartpos).sqrMagnitude;

            if (mov_distance_sqr > dest_distance_sqr)
            {
                PlayGame();
            }
            else
            {
                yield return null;
                m_lpPlayerPos.position += dir * PlayerMoveDistance();
            }
        }
    }

    /// <summary>
    /// Counts down m_fAutoBeginWaitTerm, sending the clamped remaining time to the UI each frame,
    /// then charges tickets and starts play.
    /// </summary>
    private IEnumerator CoAtuoBeginTimer()
    {
        var remaintime = m_fAutoBeginWaitTerm;

        while (remaintime > 0)
        {
            yield return null;

            remaintime -= Time.deltaTime;
            if (remaintime < 0) { remaintime = 0; }

            TowerUIList.Instance.SendMessage("MsgAutoBeginTimer", remaintime, SendMessageOptions.DontRequireReceiver);
        }

        // The handle is cleared before the ticket check so a later StartAutoBeginTimer can arm the
        // timer again.
        m_lpCoAutoBeginTimerProc = null;

        if (UserData.GameData.UserRaidTicket < iNeedRaidKeyAmount)
        {
            PopupControl.Instance.BasePopup();
            BasePopup.Instance.SetInfo(BasePopup.TYPE.KEY_FAIL);
            yield break;
        }

        UserData.GameData.UserRaidTicket -= iNeedRaidKeyAmount;
        GameUIScene.Instance.RaidTicketSet();

        PlayGame();
    }

    /// <summary>
    /// Per-type spawn timer; leftover time carries over, so with a term of 2 and 2.1 s accumulated
    /// it fires and keeps 0.1 s. It fires at most once per call, and a term of zero or less never
    /// fires.
    /// </summary>
    private class GenTime
    {
        public int iType;
        public float fTerm;
        private float fTime;

        public GenTime()
        {
            iType = 0;
            fTerm = 0f;
            fTime = 0f;
        }

        public GenTime(int iTypeParam, float fTermParam = 0f)
        {
            iType = iTypeParam;
            fTerm = fTermParam;
            fTime = 0f;
        }

        public bool IsGenTime()
        {
            if (fTerm <= 0f)
            {
                return false;
            }

            fTime += Time.deltaTime;
            if (fTime > fTerm)
            {
                fTime -= fTerm;
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Main combat loop: each frame while the player lives it updates player and enemies, fires
    /// spawn timers, then after the frame advances the time limit; it exits once m_eResult is set.
    /// </summary>
    private IEnumerator CoPlayGame()
    {
        List<GenTime> enemygentimelist = new List<GenTime>();
        {
            // One timer per enemy type in the dictionary's key order, including the tower type,
            // whose spawns SpawnEnemy rejects.
            var types = new int[DataReader.Instance.TowerEnemyTypeDataDic.Keys.Count];
            DataReader.Instance.TowerEnemyTypeDataDic.Keys.CopyTo(types, 0);
            for (int a = 0; a < types.Length; ++a)
            {
                TowerEnemyTypeData lpTypeData = DataReader.Instance.TowerEnemyTypeDataDic[types[a]];
                enemygentimelist.Add(new GenTime(lpTypeData.Type, lpTypeData.UnitGenInterval));
            }
        }

        m_fPlayTime = 0f;
        while (m_eResult == RESULT.NONE)
        {
            if (IsPlayerLive)
            {
                PlayerUpdate(m_vGameProgressDir);
                EnemyUpdate(-m_vGameProgressDir);

                {
                    // The keys are copied again in the same enumeration order, so index a still
                    // pairs each timer with its type while the dictionary is unchanged.
                    var types = new int[DataReader.Instance.TowerEnemyTypeDataDic.Keys.Count];
                    DataReader.Instance.TowerEnemyTypeDataDic.Keys.CopyTo(types, 0);
                    for (int a = 0; a < types.Length; ++a)
                    {
                        if (enemygentimelist[a].IsGenTime())
                        {
                            // Timed spawns always use the last spawn offset.
                            this.SpawnEnemy(enemygentimelist[a].iType, m_avEnemyGenOffset.Length - 1);
                        }
                    }
                }
            }

            yield return null;

            // The clock only runs while the player is alive; reaching the limit clamps play time
            // and sets FAIL.
            if (IsPlayerLive)
            {
                if (m_fLimitTerm > 0)
                {
                    m_fPlayTime += Time.deltaTime;
                    if (m_fPlayTime >= m_fLimitTerm)
                    {
                        m_fPlayTime = m_fLimitTerm;
                        m_eResult = RESULT.FAIL;
                    }

                    float fRemain = m_fLimitTerm - m_fPlayTime;
                    // The timer shows whole remaining seconds and the remaining fraction; 30 s
                    // limit and 12.4 s played give 17 and about 0.59.
                    TowerUIList.Instance.TimerValue((int)fRemain, fRemain / m_fLimitTerm);
                }
            }
        }

        FinishGame();
    }

    /// <summary>
    /// Records the result, grants rewards on a win, waits 2 s and rebuilds the next stage; dialogs
    /// follow the auto-begin setting.
    /// </summary>
    private IEnumerator CoFinishGame()
    {
        // With a result already set this call stops any knockback and idles the player.
        PlayerUpdate(Vector3.zero);
        m_rResult.bWin = (m_eResult == RESULT.WIN);
        m_rResult.iStage = m_lpCurrentStage.iLevel;
        m_rResult.lTicks = TimeSpan.FromSeconds(m_fPlayTime).Ticks;
        m_rResult.iNumSlayUnit = m_iSlayerCount;
        m_rResult.iPlayCost = this.iNeedRaidKeyAmount;
        // Saving the cleared stage makes the next FindStageData pick the following stage.
        if (m_rResult.bWin)
        {
            UserData.GameData.rTowerClear.iStage = m_rResult.iStage;
            UserData.GameData.rTowerClear.lTicks = m_rResult.lTicks;
            UserData.GameData.rTowerClear.iNumSlayUnit = m_rResult.iNumSlayUnit;

            Reward();
            MissionManager.AddStageClearCount(TvState.TowerTv, 1);
            MissionManager.OnChangeStage(TvState.TowerTv, UserData.GameData.rTowerClear.iStage + 1);

            DataManager.SaveUserData(SAVEPOINT.TOWER, false, true, true, null);
        }

        // In auto mode a win shows a short result for 1.75 s and goes straight on, otherwise the
        // full dialog opens after the rebuild.
        if (UserData.GameData.bAutoTowerModeBegin && m_rResult.bWin)
        {
            TowerUIList.Instance.OpenTempWinResult(m_rResult, 1.75f);
        }

        yield return new WaitForSeconds(2f);

        m_lpCurrentPlayerTarget = null;

        ClearEnemy();

        InitGame(false);

        if (!UserData.GameData.bAutoTowerModeBegin || !m_rResult.bWin)
        {
            TowerUIList.Instance.OpenResultDlg(m_rResult);
        }
    }

    /// <summary>
    /// Player state machine: moving looks for a target and either attacks or advances with pet and
    /// camera; attacking keeps its target while valid; other states retarget and choose attack or
    /// move.
    /// </summary>
    private void PlayerUpdate(Vector3 vPlayerDir)
    {
        if (m_eResult != RESULT.NONE)
        {
            StopPlayerKnockBack();

            if (m_lpPlayer.AniState != CharacterAnimator.AnimatorState.Idle
                && m_lpPlayer.AniState != CharacterAnimator.AnimatorState.Die)
                m_lpPlayer.Idle();

            return;
        }

        if (IsPlayerKnockBack)
        {
            return;
        }

        if (m_lpPlayer.AniState == CharacterAnimator.AnimatorState.Move)
        {
            m_lpCurrentPlayerTarget = FindPlayerAttackTarget();
            if (m_lpCurrentPlayerTarget)
            {
                m_lpPlayer.Attack();
            }
            else
            {
                m_lpPlayerPos.position += vPlayerDir * PlayerMoveDistance();

                m_lpPetPos.position = m_lpPlayerPos.position + m_vPetFollowOffset;
                LocateCamera(m_lpPlayerPos.position + m_vCameraFollowOffset);
            }
        }
        else if (m_lpPlayer.AniState == CharacterAnimator.AnimatorState.Attack)
        {
            // The tower target is re-searched every frame, so a unit coming into range takes
            // priority over the tower.
            if (!m_lpCurrentPlayerTarget
                || m_lpCurrentPlayerTarget == m_lpEnemyTower
                || (m_lpCurrentPlayerTarget.IsInRange(m_lpPlayerPos.position, m_fAttackRange) == false))
            {
                m_lpCurrentPlayerTarget = FindPlayerAttackTarget();
            }

            if (!m_lpCurrentPlayerTarget)
            {
                m_lpPlayer.Move();
            }
        }
        else
        {
            if (!m_lpCurrentPlayerTarget || m_lpCurrentPlayerTarget == m_lpEnemyTower)
            {
                m_lpCurrentPlayerTarget = FindPlayerAttackTarget();
            }

            if (m_lpCurrentPlayerTarget)
            {
                m_lpPlayer.Attack();
            }
            else
            {
                m_lpPlayer.Move();
            }
        }
    }

    /// <summary>
    /// The player is set idle so the animation stops while being pushed back.
    /// </summary>
    private void StartPlayerKnockBack()
    {
        if (m_lpCoPlayerKnockBack != null)
        {
            return;
        }
        m_lpPlayer.Idle();
        m_lpCoPlayerKnockBack = CoPlayerKnockBack();
        StartCoroutine(m_lpCoPlayerKnockBack);
    }

    private void StopPlayerKnockBack()
    {
        if (m_lpCoPlayerKnockBack == null)
        {
            return;
        }

        StopCoroutine(m_lpCoPlayerKnockBack);
        m_lpCoPlayerKnockBack = null;
    }

    /// <summary>
    /// Pushes the player back over fTerm seconds; the magnitude grows from 0 to fDist, so with
    /// fTerm 0.5 and fDist 2 it is 1 after 0.25 s. When the GT test fails the player is placed at
    /// the start point instead.
    /// </summary>
    private IEnumerator CoPlayerKnockBack()
    {
        float fTime = m_rPlayerKnockback.fTerm;
        Vector3 vStartPos = m_lpPlayerPos.position;

        while (fTime > 0)
        {
            yield return null;

            fTime -= Time.deltaTime;
            if (fTime <= 0) { fTime = 0; }
            float fMag = Mathf.Lerp(1f, 0f, fTime / m_rPlayerKnockback.fTerm) * m_rPlayerKnockback.fDist;
            m_lpPlayerPos.position = (vStartPos - m_lpCharacterStartPoint.position).GT(fMag) ? vStartPos - m_vGameProgressDir * fMag : m_lpCharacterStartPoint.position;
            m_lpPetPos.position = m_lpPlayerPos.position + m_vPetFollowOffset;
            LocateCamera(m_lpPlayerPos.position + m_vCameraFollowOffset);
        }

        m_lpCoPlayerKnockBack = null;
    }

    /// <summary>
    /// Updates every listed unit, then starts or stops the tower attack depending on the player's
    /// distance to the tower.
    /// </summary>
    private void EnemyUpdate(Vector3 vEnemyDir)
    {
        for (int a = 0; a < m_alpEnemyUnit.Count; ++a)
        {
            if (m_alpEnemyUnit[a] == null)
            {
                continue;
            }
            EnemyUpdate(vEnemyDir, m_alpEnemyUnit[a]);
        }

        if (m_lpEnemyTower)
        {
            if (!m_lpEnemyTower.gameObject.activeSelf)
            {
                return;
            }

            if ((m_lpPlayerPos.position - m_lpEnemyTower.lpTransform.position).LE(m_fTowerAttackRange))
            {
                StartEnemyTowerAttck();
            }
            else
            {
                StopEnemyTowerAttck();
            }
        }
    }

    /// <summary>
    /// Unit state machine: moving units attack once in range (and alert pets), attacking units
    /// resume moving when out of range, and other states count down tempNextAttack before attacking
    /// again.
    /// </summary>
    private void EnemyUpdate(Vector3 vEnemyDir, RALRITECUnit pUnit)
    {
        if (!pUnit.gameObject.activeSelf)
        {
            return;
        }

        if (pUnit.IsKnockBack)
        {
            return;
        }

        if (pUnit.lpCharacterAnimator.AniState == CharacterAnimator.AnimatorState.Move)
        {
            if (pUnit.IsInRange(m_lpPlayerPos.position, m_fAttackRange))
            {
                OnEnemyEncounter(pUnit);
                pUnit.MotionAttack();
            }
            else
            {
                pUnit.Move(vEnemyDir);
            }
        }
        else if (pUnit.lpCharacterAnimator.AniState == CharacterAnimator.AnimatorState.Attack)
        {
            if (!pUnit.IsInRange(m_lpPlayerPos.position, m_fAttackRange))
            {
                pUnit.MotionMove();
            }
        }
        else
        {
            if (pUnit.IsInRange(m_lpPlayerPos.position, m_fAttackRange))
            {
                pUnit.tempNextAttack -= Time.deltaTime;

                if (pUnit.tempNextAttack <= 0)
                {
                    pUnit.MotionAttack();
                }
            }
            else
            {
                pUnit.MotionMove();
            }
        }
    }

    /// <summary>
    /// Each pet reacts to a unit that has just reached the player.
    /// </summary>
    private void OnEnemyEncounter(RALRITECUnit pUnit)
    {
        foreach (GameObject pet in InGameScene.Instance.PetDic.Values)
        {
            if (pet)
            {
                pet.GetComponent<PetSc>().OnEncounterEnemy(pUnit);
            }
        }
    }

    private void OnPlayerWin()
    {
        EffectManagerSc.Instance.StartTowerDestroyEffect(m_lpEnemyBasePoint.position + new Vector3(0, 1f, -1f));
        m_eResult = RESULT.WIN;
    }

    private void OnPlayerDie()
    {
        m_lpPlayer.Die();
        m_eResult = RESULT.FAIL;
    }

    /// <summary>
    /// Idling the player makes the next PlayerUpdate take the retarget branch; the tower's death
    /// ends the run as a win, while a unit's death removes it and counts a kill.
    /// </summary>
    private void OnEnemyDie(RALRITECUnit pTarget)
    {
        pTarget.Die();

        if (m_lpCurrentPlayerTarget == pTarget)
        {
            m_lpCurrentPlayerTarget = null;
        }

        m_lpPlayer.Idle();

        if (pTarget == m_lpEnemyTower)
        {
            StopEnemyTowerAttck();
            OnPlayerWin();
        }
        else
        {
            m_alpEnemyUnit.Remove(pTarget);
            ++m_iSlayerCount;
            TowerUIList.Instance.UpdateSlayCount(m_iSlayerCount);
        }
    }

    /// <summary>
    /// Reward slots: 0 jewels, 1 special coins, 2 honor, 3 film (doubled while the slate x2 time is
    /// set), 4 experience; int.Parse throws on non-integer entries.
    /// </summary>
    private void Reward()
    {
        UserData.GameData.UserJewel += int.Parse(m_lpCurrentStage.aiReward[0]);
        UserData.GameData.SpecialCoin += int.Parse(m_lpCurrentStage.aiReward[1]);
        InGameScene.Instance.UserFilm += SharpBag.Math.BigDecimal.ParseExponent(m_lpCurrentStage.aiReward[3]) * (decimal)(UserData.GameData.rSlateX2LimitUtcTime.Ticks > 0 ? 2 : 1);
        UserData.GameData.UserHonor += int.Parse(m_lpCurrentStage.aiReward[2]);
        InGameScene.Instance.ReTextLabel();
        InGameScene.Instance.CharExp(SharpBag.Math.BigDecimal.ParseExponent(m_lpCurrentStage.aiReward[4]));
    }

    /// <summary>
    /// Stops every coroutine, returns units and tower to the pool, empties it, hides the map and
    /// resets to NONE so Run can start again.
    /// </summary>
    public void EndGame()
    {
        StopPlayerKnockBack();
        StopEnemyTowerAttck();
        StopAutoBeginTimer();
        StopCoroutine("CoFinishGame");
        StopCoroutine("CoPlayGame");
        StopCoroutine("CoBeginGame");

        m_lpCurrentPlayerTarget = null;
        ClearEnemy();
        m_lpEnemyTower.gameObject.SetActive(false);
        m_lpEnemyTower = null;

        m_lpObjectPool.Empty();
        GC.Collect();

        MapReset();

        m_eRun = RUN.NONE;

        InGameScene.Instance.StopTowerMode();
    }

    /// <summary>
    /// Only max HP is recalculated; current HP is kept, and UpdatePlayerHPUI caps the bar at full
    /// if current now exceeds max.
    /// </summary>
    private void MsgChangePalyerHPMax()
    {
        m_mPlayerMaxHP = UserData.Instance.UserHP(0, true);
        UpdatePlayerHPUI();
    }

    private void MsgChangeUserCostume()
    {
        m_mPlayerMaxHP = UserData.Instance.UserHP(0, true);
        UpdatePlayerHPUI();
    }

    /// <summary>
    /// Manual start: only valid while waiting in BEGIN, and shows the key-shortage popup instead of
    /// starting when tickets are short.
    /// </summary>
    private void MsgPlayGame()
    {
        if (m_eRun != RUN.BEGIN)
            return;

        if (UserData.GameData.UserRaidTicket < iNeedRaidKeyAmount)
        {
            PopupControl.Instance.BasePopup();
            BasePopup.Instance.SetInfo(BasePopup.TYPE.KEY_FAIL);
            return;
        }

        UserData.GameData.UserRaidTicket -= iNeedRaidKeyAmount;
        GameUIScene.Instance.RaidTicketSet();

        PlayGame();
    }

    /// <summary>
    /// Ignored when the setting is unchanged; otherwise arms or cancels the auto-begin countdown
    /// and tells the UI.
    /// </summary>
    private void MsgAutoBegin(bool bOn)
    {
        if (UserData.GameData.bAutoTowerModeBegin == bOn)
        {
            return;
        }
        UserData.GameData.bAutoTowerModeBegin = bOn;
        if (UserData.GameData.bAutoTowerModeBegin)
        {
            StartAutoBeginTimer();
        }
        else
        {
            StopAutoBeginTimer();
        }
        TowerUIList.Instance.SendMessage("MsgAutoBeginApply", SendMessageOptions.DontRequireReceiver);
    }

    private void MsgResultDlgClosed()
    {
    }
}
