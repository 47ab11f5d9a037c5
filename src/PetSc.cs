/*
 * Runs one pet's behaviour beside the player. Start turns the prefab clone name into a Type, loads
 * that pet's level data through SetInfo and starts a "BattleCheck" coroutine chosen by Type. Each
 * loop copies the player's Move or Idle state to the pet every frame. For pets with an active
 * skill, the loop also counts a cooldown down and starts a skill coroutine, whose flag (SubPet2,
 * SubPet7, SubPet8) pauses the copying while it runs. Update runs the timers for Types 5 and 6.
 * The public SubPet3Skill, SubPet9Skill and SubPet10Skill work out a result when called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using SharpBag;
using SharpBag.Math;

public class PetSc : MonoBehaviour
{
    public bool isEMove;
    public bool isPMove;
    public bool isEnd;

    /// <summary>
    /// Set by Start to a value from 1 to 10. Type - 1 is the index into UserPetInfo and PetDataList
    /// throughout the class.
    /// </summary>
    public int Type = 0;
    public CharacterAnimator ObjectAni;
    [SerializeField]
    protected PetData Data;

    /// <summary>
    /// Raised by Update when the pig cooldown runs out, and consumed by BattleCheck6.
    /// </summary>
    bool SubPet6 = false;
    public bool SubPet1Attack = false;
    public bool SubPet3 = false;
    bool SubPet4 = false;
    public bool SubPet2 = false;
    public float SkillCoolTime = 0;
    /// <summary>
    /// Type 5's countdown. It is seeded from Data.time and drives isCoolTime.
    /// </summary>
    float SkillCoolTime3;

    /// <summary>
    /// Type 6 cycle: PigCoolTime counts down to a pig phase that lasts PigTime seconds.
    /// </summary>
    public float PigCoolTime = 0;
    public float PigTime = 0;
    bool isPigTime = false;
    bool isPigCoolTime = false;
    /// <summary>
    /// Becomes true when the Type 5 timer runs out. SubPet3Skill clears it when it pays out.
    /// </summary>
    bool isCoolTime;

    public bool SubPet7 = false;
    public float SkillCoolTime7;

    public bool SubPet8 = false;
    /// <summary>
    /// Countdown used by Type 8 (BattleCheck8 and SubPet8Skill).
    /// </summary>
    public float SkillCoolTime2;

    void Start()
    {
        // Clone numbers are not a fixed offset of Type: Pet_5 gives 10, Pet_6 gives 7 and Pet_7
        // gives 6.
        switch (gameObject.name)
        {
            case "Pet_0(Clone)": Type = 1; break;//Gesel
            case "Pet_1(Clone)": Type = 2; break;//bunny
            case "Pet_2(Clone)": Type = 3; break;//mina
            case "Pet_3(Clone)": Type = 4; break;//monster book
            case "Pet_4(Clone)": Type = 5; break;//stone
            case "Pet_5(Clone)": Type = 10; break;//k_Puppy
            case "Pet_9(Clone)": Type = 9; break;//k_ClownPobby
            case "Pet_7(Clone)": Type = 6; break;//pig
            case "Pet_6(Clone)": Type = 7; break;//witch
            case "Pet_8(Clone)": Type = 8; break;//knight
        }

        // Must run after Type is set, because SetInfo indexes pet data by Type - 1.
        SetInfo();
        isPMove = InGameScene.Instance.isPMove;
        isEMove = InGameScene.Instance.isEMove;
        // The pet starts idle only when both InGameScene movement flags are true; otherwise it
        // starts moving.
        if (isPMove == true && isEMove == true)
            ObjectAni.Idle();
        else
            ObjectAni.Move();

        isEnd = true;
        // Types 5, 9 and 10 share the plain follow loop. Every other mapped Type (1–4, 6–8) has a
        // matching method, for example Type 3 starts BattleCheck3. Starting by name is what lets
        // StopCoroutine(string) stop it later.
        if (Type == 5 || Type == 10 || Type == 9)
        {
            StartCoroutine("BattleCheck");
        }
        else
        {
            StartCoroutine("BattleCheck" + Type.ToString());
        }

        // GameManager.PETEXP becomes 1 + Damage / 100. For example, Damage 20 gives an experience
        // multiplier of 1.2.
        if (Type == 4 && GameManager.PETEXPTIME > 0)
        {
            GameManager.PETEXP = 1 + (float)Data.Damage * 0.01f;
            GameUIScene.Instance.BuffText(4);
        }

    }

    /// <summary>
    /// Reloads Data for the pet's current level. It reseeds Type 5's SkillCoolTime3 and Type 6's
    /// PigCoolTime and PigTime, so calling it again restarts those countdowns. It also reapplies
    /// the Type 4 experience buff while PETEXPTIME is positive.
    /// </summary>
    public void SetInfo()
    {
        Data = DataReader.Instance.GetPetData(Type - 1, UserData.GameData.UserPetInfo[Type - 1].PetLevel);

        if (Type == 4 && GameManager.PETEXPTIME > 0)
        {
            GameManager.PETEXP = 1 + (float)Data.Damage * 0.01f;
            GameUIScene.Instance.BuffText(4);
        }

        if (Type == 5)
        {
            SkillCoolTime3 = Data.time;
        }

        if(Type == 6)
        {
            PigCoolTime = Data.SkillCoolTime;
            PigTime = Data.time;

        }

    }

    /// <summary>
    /// Types 9 and 10 stop the shared BattleCheck. Other types stop the coroutine named by Index,
    /// so Index 3 stops BattleCheck3. A name-based stop only finds coroutines that were started
    /// with the same string.
    /// </summary>
    public void StopPet(int Index)
    {

        if (Type == 10 || Type == 9)
        {
            StopCoroutine("BattleCheck");
        }
        else
        {
           StopCoroutine("BattleCheck" + Index.ToString());
        }
    }
    public void PlayPet(int Index)
    {
        if (Type == 10 || Type == 9)
        {
            StartCoroutine("BattleCheck");
        }
        else
        {
            StartCoroutine("BattleCheck" + Index.ToString());
        }
    }

    /// <summary>
    /// Follows the player until Update raises SubPet6. Then it puts a shield effect on the player
    /// for Data.time seconds, attacks unless the player is moving, and waits 0.8 s before clearing
    /// the flag and following again.
    /// </summary>
    IEnumerator BattleCheck6()
    {
        while (true)
        {
            if (SubPet6 == false)
            {
                if (InGameScene.Instance.PlayerAni.AniState == CharacterAnimator.AnimatorState.Move)
                    ObjectAni.Move();
                else
                    ObjectAni.Idle();
            }

            if (SubPet6 == true)
            {
                EffectManagerSc.Instance.ShieldEffect(InGameScene.Instance.PlayerObject.transform, Data.time);
                if (InGameScene.Instance.PlayerAni.AniState != CharacterAnimator.AnimatorState.Move)
                {
                    ObjectAni.Attack();
                }
                yield return new WaitForSeconds(0.8f);
                SubPet6 = false;
            }

            yield return null;
        }
    }

    IEnumerator BattleCheck()
    {
        while (true)
        {

            if (InGameScene.Instance.PlayerAni.AniState == CharacterAnimator.AnimatorState.Move)
                ObjectAni.Move();
            else
                ObjectAni.Idle();

            yield return null;
        }
    }

    /// <summary>
    /// The local attack value is a countdown that only runs while the player attacks (in RaidTv,
    /// also while the player is damaged). When it reaches zero it is rearmed to Data.time. Moving
    /// resets it to 0, so the first attack after stopping happens at once. AttackSpeed receives
    /// Data.SkillCoolTime as the animation speed multiplier.
    /// </summary>
    IEnumerator BattleCheck1()
    {
        SubPet1Attack = false;
        float attack = 0;
        while (true)
        {
            if (SubPet1Attack == false)
            {
                if (InGameScene.Instance.PlayerAni.AniState == CharacterAnimator.AnimatorState.Move)
                {
                    ObjectAni.Move();
                    attack = 0;
                }
                else if(Data.time > 0)
                    ObjectAni.Idle();

                if (GameManager.TVSCENE == TvState.RaidTv)
                {
                    if (InGameScene.Instance.PlayerAni.AniState == CharacterAnimator.AnimatorState.Attack||
                        InGameScene.Instance.PlayerAni.AniState== CharacterAnimator.AnimatorState.Damage)
                    {
                        attack -= Time.deltaTime;
                        if (attack <= 0)
                        {
                            attack = Data.time;
                            ObjectAni.AttackSpeed = Data.SkillCoolTime;
                            ObjectAni.Attack();

                            SubPet1Attack = true;
                        }
                    }
                }
                else
                {
                    if (InGameScene.Instance.PlayerAni.AniState == CharacterAnimator.AnimatorState.Attack)
                    {
                        attack -= Time.deltaTime;
                        if (attack <= 0)
                        {
                            attack = Data.time;
                            ObjectAni.AttackSpeed = Data.SkillCoolTime;
                            ObjectAni.Attack();

                            SubPet1Attack = true;
                        }
                    }
                }
            }

            // With a positive Data.time, the attack flag is held for 0.7 s before attacks are
            // checked again. Otherwise it clears as soon as the player stops attacking.
            // CharacterAnimator's "AniEnd" event also clears it.
            if (Data.time > 0)
            {
                if (SubPet1Attack == true)
                {
                    yield return new WaitForSeconds(0.5f);
                    yield return new WaitForSeconds(0.2f);
                    SubPet1Attack = false;
                }
            }
            else
            {
                if (SubPet1Attack == true && InGameScene.Instance.PlayerAni.AniState != CharacterAnimator.AnimatorState.Attack)
                    SubPet1Attack = false;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Clears SubPet1Attack after Data.time seconds, but only when it is set and Data.time is
    /// positive. Otherwise it just ends after one yield.
    /// </summary>
    public IEnumerator BattleCheck1AttackEnd()
    {
        if (SubPet1Attack && Data.time > 0)
        {
            yield return new WaitForSeconds(Data.time);
            SubPet1Attack = false;
        }
        yield return null;
    }

    /// <summary>
    /// Index 1 is Type 2's table, and the 1-based PetLevel is turned into a 0-based index. Once the
    /// cooldown reaches zero, SubPet2Skill runs up to its first yield at once, so it sets SubPet2
    /// and rearms SkillCoolTime before the next frame. This gives one payout per cooldown.
    /// </summary>
    IEnumerator BattleCheck2()
    {
        SkillCoolTime = DataReader.Instance.PetDataList[1].pData[UserData.GameData.UserPetInfo[1].PetLevel - 1].SkillCoolTime;
        while (true)
        {
            if (SubPet2 == false)
            {
                if (InGameScene.Instance.PlayerAni.AniState == CharacterAnimator.AnimatorState.Move)
                    ObjectAni.Move();
                else
                    ObjectAni.Idle();

                SkillCoolTime -= Time.deltaTime;
                if (SkillCoolTime <= 0)
                {
                    StartCoroutine("SubPet2Skill");
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Outside TowerTv, the skill fires whenever InGameScene.isPetSkill_3 is false. In TowerTv,
    /// time starts at 10, so the first cast comes as soon as fPetSkillTerm is 10 or less and a
    /// target is in play; after that it repeats every fPetSkillTerm seconds. The text for a hit
    /// count of 3 reads "0.5HPx3".
    /// </summary>
    IEnumerator BattleCheck3()
    {
        float time = 10.0f;
        while (true)
        {
            if (SubPet3 == false)
            {
                if (InGameScene.Instance.PlayerAni.AniState == CharacterAnimator.AnimatorState.Move)
                    ObjectAni.Move();
                else
                    ObjectAni.Idle();
            }

            if(GameManager.TVSCENE != TvState.TowerTv)
            { 
                if (InGameScene.Instance.isPetSkill_3 == false)
                {
                    SubPet3 = true;
                    ObjectAni.Attack();
                    InGameScene.Instance.PetSkill_3();
                    EffectManagerSc.Instance.ThunderMagicHit();
                }
                if (SubPet3 == true)
                {
                    StartCoroutine(CoResetSubPet3Flag());
                }
            }
            else
            {
                time += Time.deltaTime;
                if (time >= TowerMode.Instance.fPetSkillTerm && TowerMode.Instance.IsPlaying() && TowerMode.Instance.lpCurrentPlayerTarget)
                {
                    SubPet3 = true;
                    ObjectAni.Attack();
                    int hit = TowerMode.Instance.PetSkill_3();
                    if (hit > 0)
                    {
                        EffectManagerSc.Instance.ThunderMagicHit();
                        FontManager.Instance.CreateFont(0, 12, "0.5HPx" + hit);
                    }
                    StartCoroutine(CoResetSubPet3Flag());
                    time = 0;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Clears SubPet3 after a zero-second wait, so BattleCheck3 goes back to copying the player's
    /// movement.
    /// </summary>
    IEnumerator CoResetSubPet3Flag()
    {
        yield return new WaitForSeconds(0.0f);
        SubPet3 = false;
    }

    /// <summary>
    /// SubPet4Skill sets isPetSkill_4 to true at once, so a new buff is cast only after something
    /// else resets that flag.
    /// </summary>
    IEnumerator BattleCheck4()
    {
        while (true)
        {

            if (InGameScene.Instance.PlayerAni.AniState == CharacterAnimator.AnimatorState.Move)
                ObjectAni.Move();
            else
                ObjectAni.Idle();


            if (InGameScene.Instance.isPetSkill_4 == false)
            {
                SubPet4Skill();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Heal pet loop. When SkillCoolTime7 reaches zero, SubPet7Skill sets SubPet7 and rearms the
    /// timer, which pauses this countdown for the skill's 0.8 s.
    /// </summary>
    IEnumerator BattleCheck7()
    {
        SubPet7 = false;
        int Level = UserData.GameData.UserPetInfo[Type - 1].PetLevel;
        SkillCoolTime7 = DataReader.Instance.PetDataList[Type - 1].pData[Level - 1].SkillCoolTime;

        while (true)
        {
            if (SubPet7 == false)
            {
                if (InGameScene.Instance.PlayerAni.AniState == CharacterAnimator.AnimatorState.Move)
                    ObjectAni.Move();
                else
                    ObjectAni.Idle();

                SkillCoolTime7 -= Time.deltaTime;
                if (SkillCoolTime7 <= 0)
                {
                    StartCoroutine("SubPet7Skill");
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Works like BattleCheck2, but reads the cooldown from this pet's own Type table.
    /// </summary>
    IEnumerator BattleCheck8()
    {
        SkillCoolTime2 = DataReader.Instance.PetDataList[Type - 1].pData[UserData.GameData.UserPetInfo[Type - 1].PetLevel - 1].SkillCoolTime;
        while (true)
        {
            if (SubPet8 == false)
            {
                if (InGameScene.Instance.PlayerAni.AniState == CharacterAnimator.AnimatorState.Move)
                    ObjectAni.Move();
                else
                    ObjectAni.Idle();

                SkillCoolTime2 -= Time.deltaTime;
                if (SkillCoolTime2 <= 0)
                {
                    StartCoroutine("SubPet8Skill");
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Stops the Type coroutine, moves PetPos to x = 6.8 and idles the pet. SetSpecialStart and
    /// SpecialBattle later make it move and restart the same coroutine.
    /// </summary>
    public void SetSpecialPet()
    {
        StopCoroutine("BattleCheck" + Type.ToString());
        InGameScene.Instance.PetPos.transform.localPosition = new Vector3(6.8f, 0, 0);
        PetIdle();
    }

    public void SetSpecialStart()
    {
        PetMove();
    }

    public void SpecialBattle()
    {
        StartCoroutine("BattleCheck" + Type.ToString());
    }

    public void PetMove()
    {
        ObjectAni.Move();
    }

    public void PetAttack()
    {
        ObjectAni.Attack();
    }

    public void PetIdle()
    {
        ObjectAni.Idle();
    }

    /// <summary>
    /// Type 5 counts SkillCoolTime3 down, sets isCoolTime and rearms, then stays paused until
    /// SubPet3Skill clears isCoolTime. Type 6 alternates a cooldown and a pig phase. During the
    /// phase, InGameScene.isPigTime is kept true. When the phase ends, Data is reloaded and both
    /// timers are reseeded. For example, SkillCoolTime 30 and time 5 give a 30 s wait and then 5 s
    /// of pig time, repeating.
    /// </summary>
    void Update()
    {

        
        if (Type == 5)
        {
            if (isCoolTime == false)
             {
                SkillCoolTime3 -= Time.deltaTime;
                if (SkillCoolTime3 <= 0)
                {
                    isCoolTime = true;
                    SkillCoolTime3 = Data.time;
                }
            }
        }

        if (Type == 6)
        {
            if (isPigTime == false)
            {
                PigCoolTime -= Time.deltaTime;
                if (PigCoolTime <= 0)
                {
                    SubPet6 = true;
                    isPigTime = true;
                }

            }
            if (isPigTime == true)
            {
                InGameScene.Instance.isPigTime = true;
                PigTime -= Time.deltaTime;
                if (PigTime <= 0)
                {

                    InGameScene.Instance.isPigTime = false;
                    isPigTime = false;
                    Data = DataReader.Instance.GetPetData(Type - 1, UserData.GameData.UserPetInfo[Type - 1].PetLevel);
                    PigCoolTime = Data.SkillCoolTime;
                    PigTime = Data.time;

                }
            }

        }

    }

    /// <summary>
    /// The coin reward is RoundGetMoney times DamagePercent, used without dividing by 100. For
    /// example, 1000 with DamagePercent 2 adds 2000 coins and shows that amount.
    /// </summary>
    IEnumerator SubPet2Skill()
    {
        SubPet2 = true;
        PetData pet = DataReader.Instance.PetDataList[1].pData[UserData.GameData.UserPetInfo[1].PetLevel - 1];
        SkillCoolTime = pet.SkillCoolTime;
        if (InGameScene.Instance.PlayerAni.AniState != CharacterAnimator.AnimatorState.Move)
        {
            PetAttack();
        }

        BigDecimal amount = InGameScene.Instance.RoundGetMoney * new SharpBag.Math.BigDecimal(pet.DamagePercent);
        DataManager.Instance.UserCoinADD(amount);
        FontManager.Instance.CreateFont(0, 14, amount.ToString(), true);

        yield return new WaitForSeconds(0f);
        {
            SubPet2 = false;
        }
    }

    /// <summary>
    /// Pays out only once per lapse of the Type 5 timer and returns 0 otherwise. SkillCool starts
    /// as Key of pet index 4 at this pet's level. An equipped RING_KEY cloak adds SkillCool ×
    /// CLevel / 100, so Key 2 with CLevel 50 gives 3. Before day 50 the result is 1. After that it
    /// is ReincarnationDataDic[TotalDays].Key × SkillCool, never below 1, and it needs an entry for
    /// the current TotalDays.
    /// </summary>
    public BigDecimal SubPet3Skill()
    {
        double SkillCool;
        if (isCoolTime == true)
        {
            SkillCool = DataReader.Instance.GetPetData(4, UserData.GameData.UserPetInfo[Type - 1].PetLevel).Key;
            int Level = InGameScene.Instance.TotalDays;
            isCoolTime = false;

            UserData.UserCloak Cloak = GameManager.lpCurrentHero.aCloakEquipInfo[(int)RingName.RING_KEY];
            if (Cloak.CloakEquip == true)
            {
                decimal CValue = UserData.GameData.UserCloakInfo[(int)RingName.RING_KEY].Value;
                decimal CLevel = GameManager.GetCloakValue(CValue, "4");
                PetData pet = null;
                pet = DataReader.Instance.GetPetData(4, UserData.GameData.UserPetInfo[(int)PetType.PET_KEY].PetLevel);
                double origin = pet.Key;
                double result = SkillCool * (double)(CLevel * 0.01m);
                double explain = origin + result;

                SkillCool += result;
            }
            if(Level < 50)
            {
                return 1;
            }

            double Result = (double)DataReader.Instance.ReincarnationDataDic[Level].Key * SkillCool;
            if (Result <= 1)
            {
                return 1;
            }
            return new BigDecimal(Result);
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Random.Range(0, 4) returns 0 to 3, so each of the four buffs is picked equally often. Each
    /// buff lasts Data.time truncated to whole seconds, so 7.9 becomes 7.
    /// </summary>
    public void SubPet4Skill()
    {
        InGameScene.Instance.isPetSkill_4 = true;
        int rnd = UnityEngine.Random.Range(0, 4);

        switch (rnd)
        {
            case 0://공격력
                GameUIScene.Instance.BuffTimeStart(0, true, (int)Data.time);
                EffectManagerSc.Instance.AttackEffect();
                break;
            case 1://속도
                GameUIScene.Instance.BuffTimeStart(1, true, (int)Data.time);
                EffectManagerSc.Instance.SpeedEffect();
                break;
            case 2://코인
                GameUIScene.Instance.BuffTimeStart(2, true, (int)Data.time);
                EffectManagerSc.Instance.CoinEffect();
                break;
            case 3://경험치
                GameManager.PETEXP = 1 + (float)Data.Damage * 0.01f;
                GameUIScene.Instance.BuffTimeStart(7, true, (int)Data.time);
                EffectManagerSc.Instance.ExpEffect();
                break;

        }
    }

    /// <summary>
    /// Heals the player by an amount from the level's MinDamage to MaxDamage, rearms SkillCoolTime7
    /// and holds SubPet7 for 0.8 s.
    /// </summary>
    IEnumerator SubPet7Skill()
    {
        int Level = UserData.GameData.UserPetInfo[Type - 1].PetLevel;
        SubPet7 = true;
        SkillCoolTime7 = DataReader.Instance.PetDataList[Type - 1].pData[Level - 1].SkillCoolTime;
        if (InGameScene.Instance.PlayerAni.AniState != CharacterAnimator.AnimatorState.Move)
        {
            PetAttack();
        }
        InGameScene.Instance.UserHPHeal(DataReader.Instance.PetDataList[Type - 1].pData[Level-1].MinDamage, DataReader.Instance.PetDataList[Type - 1].pData[Level - 1].MaxDamage);
        EffectManagerSc.Instance.HillEffect(InGameScene.Instance.PlayerObject.transform);
        EffectManagerSc.Instance.Hill2Effect(transform);

        yield return new WaitForSeconds(0.8f);
        SubPet7 = false;
    }

    /// <summary>
    /// Works like SubPet2Skill, but uses this pet's own Type table and holds SubPet8 for 0.8 s
    /// before BattleCheck8 continues.
    /// </summary>
    IEnumerator SubPet8Skill()
    {
        PetData pet = DataReader.Instance.PetDataList[Type - 1].pData[UserData.GameData.UserPetInfo[Type - 1].PetLevel - 1];
        SubPet8 = true;
        SkillCoolTime2 = pet.SkillCoolTime;
        if (InGameScene.Instance.PlayerAni.AniState != CharacterAnimator.AnimatorState.Move)
        {
            PetAttack();
        }

        BigDecimal amount = InGameScene.Instance.RoundGetMoney * new SharpBag.Math.BigDecimal(pet.DamagePercent);
        DataManager.Instance.UserCoinADD(amount);
        FontManager.Instance.CreateFont(0, 14, amount.ToString(), true);

        yield return new WaitForSeconds(0.8f);
        SubPet8 = false;
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, hence maxRate + 1 for percent and 101 for rnd
    /// (0–100). With min 10 and max 20, a percent of 15 succeeds for rnd 0–15, which is 16 of 101
    /// values. A percent of 0 still succeeds when rnd is 0.
    /// </summary>
    public void SubPet9Skill()
    {
        int Level = UserData.GameData.UserPetInfo[Type - 1].PetLevel;
        int minRate = DataReader.Instance.PetDataList[Type - 1].pData[Level - 1].MinDamage;
        int maxRate = DataReader.Instance.PetDataList[Type - 1].pData[Level - 1].MaxDamage;
        int percent = UnityEngine.Random.Range(minRate, maxRate + 1);
        int rnd = UnityEngine.Random.Range(0, 101);

        if (percent >= rnd)
        {
            InGameScene.Instance.isLuckyBox = true;
        }
        else
        {
            InGameScene.Instance.isLuckyBox = false;
        }
    }

    /// <summary>
    /// Uses the same roll as SubPet9Skill. The result is then overridden on days where TotalDays %
    /// 100 is 99, for example 199.
    /// </summary>
    public void SubPet10Skill()
    {
        int Level = UserData.GameData.UserPetInfo[Type - 1].PetLevel;
        int minRate = DataReader.Instance.PetDataList[Type - 1].pData[Level - 1].MinDamage;
        int maxRate = DataReader.Instance.PetDataList[Type - 1].pData[Level - 1].MaxDamage;
        int percent = UnityEngine.Random.Range(minRate, maxRate + 1);
        int rnd = UnityEngine.Random.Range(0, 101);

        if (percent >= rnd)
        {
            InGameScene.Instance.isJumpDay = true;
        }
        else
        {
            InGameScene.Instance.isJumpDay = false;
        }

        //누적 Boss Day일 경우 Jump Day를 무효화한다.
        if (InGameScene.Instance.TotalDays % 100 == 99)
            InGameScene.Instance.isJumpDay = false;
    }

    /// <summary>
    /// Has an empty body, so calling it changes nothing.
    /// </summary>
    public void OnEncounterEnemy(RALRITECUnit pEnemy)
    {
    }
}
