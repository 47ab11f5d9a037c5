/*
 * Drives one enemy's animation and the damage it deals to the hero. Callers give it an EnemyData
 * or SpecialTVData through SetInfo, then call idle, Attack or Die. Attack starts the AttackPlay
 * coroutine, which keeps replaying the attack through AniPlay until Die sets eType to DIE, so
 * eType is the state the loop and AniPlay share. DamageToHero works out the damage from whichever
 * data matches GameManager.TVSCENE. For dragon animators, AniPlay reaches it through the delayed
 * DragonDamage coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Numerics;
using System.Collections.Generic;
using SharpBag.Math;

public class EnemySc : MonoBehaviour {

    public enum ENEMY_TYPE
    {
        IDLE = 0,
        MOVE = 1,
        ATTACK = 2,
        DIE = 3,
    }
    /// <summary>
    /// Last state passed to AniPlay; AttackPlay reads it to know when to stop.
    /// </summary>
    public ENEMY_TYPE       eType;
    [SerializeField]
    private EnemyData lpEnemyData;
    [SerializeField]
    private SpecialTVData lpSpecialData;
    public CharacterAnimator ani = null;

    public void SetInfo(EnemyData data)
    {
        lpEnemyData = data;

        if (lpEnemyData == null)
        {
            Debug.LogWarning("<Color=red>EnemySc set enemy info to null!!!</Color>");
        }
    }

    public void SetInfo(SpecialTVData data)
    {
        lpSpecialData = data;

        if (lpSpecialData == null)
        {
            Debug.LogWarning("<Color=red>EnemySc set special info to null!!!</Color>");
        }
    }

    public void idle()
    {
        AniPlay(ENEMY_TYPE.IDLE);
    }

    public void Attack()
    {
        StartCoroutine(AttackPlay());
    }

    public void Die()
    {
        AniPlay(ENEMY_TYPE.DIE);
    }

    /// <summary>
    /// Runs until Die. Calling idle() does not end it, because the next pass sets the state back to
    /// ATTACK. Each pass picks an attack speed, sometimes waits a random short time, replays the
    /// attack and yields one frame.
    /// </summary>
    public IEnumerator AttackPlay()
    {
        while (true)
        {
            if (ani.type == CharacterAnimator.TYPE.DRAGON)
            {
                ani.AttackSpeed = 5.0f;
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.03f));
            }
            else if(GameManager.TVSCENE == TvState.MainTv)
            {
                // Speed rises with TotalDays in steps. For example, 10000 days fails the 20000 and
                // 15000 checks and passes 7500, which gives 2.3. Only the lowest step, 2500 days
                // or fewer, adds a random 0.01–0.05 s wait, so at the higher steps the attack
                // replays every frame.
                if (InGameScene.Instance.TotalDays > 20000)
                {
                    ani.AttackSpeed = 4.0f;
                }
                else if (InGameScene.Instance.TotalDays > 15000)
                {
                    ani.AttackSpeed = 3.1f;
                }
                else if (InGameScene.Instance.TotalDays > 7500)
                {
                    ani.AttackSpeed = 2.3f;
                }
                else if (InGameScene.Instance.TotalDays > 2500)
                {
                    ani.AttackSpeed = 1.6f;
                }
                else
                {
                    ani.AttackSpeed = 1.0f;
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.05f));
                }
            }
            else
            {
                ani.AttackSpeed = 2.0f;
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.02f, 0.1f));
            }

            // Die() sets eType to DIE, which is what ends the loop. The check comes before
            // AniPlay(ATTACK), which sets the state back to ATTACK.
            if (eType == ENEMY_TYPE.DIE)
                break;

            AniPlay(ENEMY_TYPE.ATTACK);
            yield return null;
        }
    }
    /// <summary>
    /// The state is recorded before the switch, and the animator call is skipped when ani is null,
    /// so the state still changes without an animator.
    /// </summary>
    void AniPlay(ENEMY_TYPE type)
    {
        eType = type;

        switch (eType)
        {
            case ENEMY_TYPE.IDLE:
                {
                    if (ani != null)
                        ani.Idle();
                    break;
                }
            case ENEMY_TYPE.MOVE:
                {
                    if (ani != null)
                        ani.Move();
                    break;
                }
            case ENEMY_TYPE.ATTACK:
                {
                    if (ani != null)
                    {
                        // Dragons deal their damage through DragonDamage instead of the animator's
                        // Attack, and each attack pass starts one such coroutine.
                        if (ani.type == CharacterAnimator.TYPE.DRAGON)
                        {
                            StartCoroutine(DragonDamage());
                        }
                        else
                        {
                            ani.Attack();
                        }
                    }
                    break;
                }
            case ENEMY_TYPE.DIE:
                {
                    if (ani != null)
                        ani.Die();
                    break;
                }
        }
    }

    /// <summary>
    /// Within this class only DragonDamage calls it. On the main TV, the last enemy index
    /// (EnemyMaxIndex - 1) or any enemy on a boss day uses the boss attack value, which is parsed
    /// with BigDecimal.Parse2 on every hit. The special TV passes its Attack value straight
    /// through, and other scenes or missing data deal nothing.
    /// </summary>
    public void DamageToHero()
    {
        if (GameManager.TVSCENE == TvState.MainTv)
        {
            if (InGameScene.Instance.EnemyIndex == InGameScene.Instance.EnemyMaxIndex - 1 || InGameScene.Instance.BossDays)
            {
                if (lpEnemyData != null)
                {
                    InGameScene.Instance.DamageToHero(BigDecimal.Parse2(lpEnemyData.BigBOSSAttack));
                }
            }
            else
            {
                if (lpEnemyData != null)
                {
                    InGameScene.Instance.DamageToHero(BigDecimal.Parse2(lpEnemyData.BigAttack));
                }
            }
        }
        else if (GameManager.TVSCENE == TvState.SpecialTv)
        {
            if (lpSpecialData != null)
            {
                InGameScene.Instance.DamageToHeroSpTV(lpSpecialData.Attack);
            }
        }

    }

    public IEnumerator DragonDamage()
    {
        EffectManagerSc.Instance.DragonFireAttackPlay(false);
        // The damage lands 0.05 s after the fire effect is started.
        yield return new WaitForSeconds(0.05f);
        DamageToHero();
    }
}
