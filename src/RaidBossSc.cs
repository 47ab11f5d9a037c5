/*
 * Drives a raid boss's Animator between idle and attack triggers and loads its raid data for level
 * 1 on Start. Pressing F1 starts an attack. AttackAniEnd sends it back to idle through AniPlay,
 * which records the chosen type in AniTpye before setting the trigger.
 */
using UnityEngine;

public class RaidBossSc : MonoBehaviour {
    

    public RaidBossAniType AniTpye;

    public enum RaidBossAniType
    {
        IDLE,
        ATTACK,
    }



    public Animator ani;
    public RaidData rData;
    private void Start()
    {
        if (ani == null)
        {
            ani = GetComponent<Animator>();
        }

        SetInfo(1);


    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.F1))
        {
            AniPlay(RaidBossAniType.ATTACK);
        }
    }

    /// <summary>
    /// 몬스터 정보 셋팅
    /// </summary>
    void SetInfo(int Level)
    {
        // Reads the raid data entry for Level from DataReader's dictionary and keeps it in rData.
        rData = DataReader.Instance.RaidDataDic[Level];
    }


    void AniPlay(RaidBossAniType type)
    {
        AniTpye = type;
        switch (AniTpye)
        {
            case RaidBossAniType.IDLE:
                Idle();
                break;
            case RaidBossAniType.ATTACK:
                Attack();
                break;
        }
    }

    public void Idle()
    {
        if (ani != null)
        {
            // Both triggers are reset before one is set, so a trigger still pending from an
            // earlier call cannot fire after this one.
            ani.ResetTrigger("attack");
            ani.ResetTrigger("Idle");
            ani.SetTrigger("Idle");
        }
    }

    public void Attack()
    {
        if (ani != null)
        {
            ani.ResetTrigger("Idle");
            ani.ResetTrigger("attack");
            ani.SetTrigger("attack");
        }
    }

    void AttackAniEnd()
    {

        AniPlay(RaidBossAniType.IDLE);
    }
}
