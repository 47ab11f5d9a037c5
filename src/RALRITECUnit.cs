/*
 * Holds a combat unit's stats, with HP and attack as BigDecimal, and drives its movement,
 * animations, HP regeneration, knockback and death. Regeneration and knockback are coroutines
 * whose IEnumerator is kept in a field. This means each runs at most once and can be stopped, and
 * each clears its field when it finishes. OnDisable stops both and resets the encounter and death
 * flags, and Die deactivates the object after a short delay, which triggers that reset. HitEnemy
 * reports the hit to TowerMode.Instance.HitPlayer.
 */
using System.Collections;
using SharpBag.Math;
using UnityEngine;

public class RALRITECUnit : MonoBehaviour
{
    private BigDecimal m_mCurrentHP = 0;
    private BigDecimal m_mMaxHP = 0;
    private BigDecimal m_mAttack = 0;
    private float m_fAttackSpeed = 1f;
    private float m_fMoveSpeed = 1f;
    private float m_fHPRegenRate = 0;
    private float m_fHPRegenTerm = 0;

    [SerializeField] private CharacterAnimator m_lpCharacterAnimator = null;
    [SerializeField] private Transform m_lpTransform = null;

    /// <summary>
    /// Set again to a random value between 0.1 and 0.3 on every MotionAttack.
    /// </summary>
    public float tempNextAttack = 0f;

    public BigDecimal mCurrentHP
    {
        get { return m_mCurrentHP; }
        set { m_mCurrentHP = value; }
    }

    public BigDecimal mMaxHP
    {
        get { return m_mMaxHP; }
        set { m_mMaxHP = value; }
    }

    public BigDecimal mAttack
    {
        get { return m_mAttack; }
        set { m_mAttack = value; }
    }

    public float fAttackSpeed
    {
        get { return m_fAttackSpeed; }
        set { m_fAttackSpeed = value; }
    }

    public float fMoveSpeed
    {
        get { return m_fMoveSpeed; }
        set { m_fMoveSpeed = value; }
    }

    public float fHPRegenRate
    {
        get { return m_fHPRegenRate; }
        set { m_fHPRegenRate = value; }
    }

    public float fHPRegenTerm
    {
        get { return m_fHPRegenTerm; }
        set { m_fHPRegenTerm = value; }
    }

    public CharacterAnimator lpCharacterAnimator { get { return m_lpCharacterAnimator; } }
    public Transform lpTransform { get { return m_lpTransform; } }

    /// <summary>
    /// True exactly while a knockback coroutine is stored; CoKnockBack clears it when it finishes.
    /// </summary>
    public bool IsKnockBack { get { return m_lpCoKnockBack != null; } }
    protected bool m_bHit = false;
    public bool IsHit { get { return m_bHit; } set { m_bHit = value; } }

    private IEnumerator m_lpHPRegenProc = null;
    private IEnumerator m_lpCoKnockBack = null;
    public bool m_bEncount = false;
    public bool m_bDie = false;

    private void Awake()
    {
        if (!m_lpCharacterAnimator)
            m_lpCharacterAnimator = gameObject.GetComponent<CharacterAnimator>();

        if (!m_lpTransform)
            m_lpTransform = gameObject.transform;
    }

    private void OnEnable()
    {
        // Start also calls StartHPRegen; the null check there makes the second call do nothing
        // while the first coroutine runs.
        this.StartHPRegen();
    }

    private void OnDisable()
    {
        // Unity stops coroutines when the object is deactivated. Clearing the stored handles here
        // lets the next OnEnable start fresh ones, and the unit comes back neither dead nor
        // encountered.
        StopKnockBack();
        this.StopHPRegen();
        this.m_bEncount = false;
        this.m_bDie = false;
    }

    private void Start()
    {
        StartHPRegen();
    }

    public void StartHPRegen()
    {
        if (m_lpHPRegenProc != null)
            return;

        m_lpHPRegenProc = CoHPRegen();
        StartCoroutine(m_lpHPRegenProc);
    }

    public void StopHPRegen()
    {
        if (m_lpHPRegenProc == null)
            return;

        StopCoroutine(m_lpHPRegenProc);
        m_lpHPRegenProc = null;
    }

    private IEnumerator CoHPRegen()
    {
        float time = 0f;
        // Runs while the regen rate is positive. With a rate of 0 it ends at once and clears its
        // handle, so StartHPRegen can start it again later.
        while (m_fHPRegenRate > 0f)
        {
            yield return null;

            // Full or dead units build up no time, so no burst of healing is stored while waiting.
            if (mCurrentHP >= mMaxHP)
                continue;

            if (mCurrentHP <= 0f)
                continue;

            time += Time.deltaTime;

            // Catches up every whole term that has passed. Example: with rate 0.01, term 1 and max
            // HP 1000, each second adds 10 HP, capped at max.
            while (time > m_fHPRegenTerm)
            {
                time -= m_fHPRegenTerm;
                mCurrentHP += mMaxHP * m_fHPRegenRate;
                if (mCurrentHP > mMaxHP)
                    mCurrentHP = mMaxHP;
            }
        }

        m_lpHPRegenProc = null;
    }

    public bool IsInRange(Vector3 vTargetPos, float fRange)
    {
        return (lpTransform.position - vTargetPos).LE(fRange);
    }

    public void HitEnemy()
    {
        TowerMode.Instance.HitPlayer(this);
    }

    public void Move(Vector3 vDir)
    {
        // The factor 10 scales speed into units per second: speed 1 moves 10 units per second,
        // about 0.17 per frame at 60 fps.
        lpTransform.position += vDir * fMoveSpeed * Time.deltaTime * 10f;
    }

    public void MotionMove()
    {
        m_lpCharacterAnimator.MoveSpeed = fMoveSpeed;
        m_lpCharacterAnimator.Move();
    }

    public void MotionAttack()
    {
        m_lpCharacterAnimator.AttackSpeed = fAttackSpeed;
        m_lpCharacterAnimator.Attack();
        tempNextAttack = UnityEngine.Random.Range(0.1f, 0.3f);
    }

    public void MotionIdle()
    {
        m_lpCharacterAnimator.Idle();
    }

    public bool CheckEncount()
    {
        // Returns the previous flag and then sets it, so the first call after enabling returns
        // false and every later call returns true.
        bool bResult = m_bEncount;
        m_bEncount = true;
        return bResult;
    }

    public void StartKnockBack(KnockBackParam pParam, Vector3 vDir, Vector3 vLimitPos)
    {
        // Only one knockback runs at a time; new requests are dropped until the current one ends
        // or StopKnockBack runs.
        if (m_lpCoKnockBack != null)
            return;

        MotionIdle();

        m_lpCoKnockBack = CoKnockBack(pParam, vDir, vLimitPos);
        StartCoroutine(m_lpCoKnockBack);
    }

    public void StopKnockBack()
    {
        if (m_lpCoKnockBack == null)
            return;

        StopCoroutine(m_lpCoKnockBack);
        m_lpCoKnockBack = null;
    }

    private IEnumerator CoKnockBack(KnockBackParam pParam, Vector3 vDir, Vector3 vLimitPos)
    {
        float time = pParam.fTerm;
        Vector3 startpos = lpTransform.position;
        while (time > 0f)
        {
            yield return null;
            time -= Time.deltaTime;

            if (time <= 0f)
                time = 0f;

            // mag rises linearly from 0 to fDist over fTerm. Example: with fTerm 0.25 and fDist
            // 0.5, after 0.125 s the remaining time is 0.125, Lerp(1,0,0.5) is 0.5, and mag is
            // 0.25.
            float mag = Mathf.Lerp(1f, 0f, time / pParam.fTerm) * pParam.fDist;
            // While the GT check on the start's offset from vLimitPos passes, the unit sits mag
            // along vDir from where it started; otherwise it is placed at vLimitPos.
            lpTransform.position = (startpos - vLimitPos).GT(mag) ? startpos + (vDir * mag) : vLimitPos;
        }

        m_lpCoKnockBack = null;
    }

    public void Die()
    {
        m_bDie = true;

        if (m_lpCharacterAnimator)
            m_lpCharacterAnimator.Die();

        // Deactive runs 0.25 s later, and the OnDisable it triggers stops the coroutines and
        // clears m_bDie and m_bEncount.
        Invoke("Deactive", 0.25f);
    }

    private void Deactive()
    {
        gameObject.SetActive(false);
    }
}
