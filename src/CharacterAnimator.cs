/*
 * Drives an object's Animator through the triggers "Idle", "move", "attack" and "die", and keeps
 * AniState equal to the last state requested. Each state method sets AniState first. Only if Awake
 * found an Animator does it then reset the triggers, fire its own trigger and set the playback
 * speed from the scene mode, the object's layer and the player's stats. MoveAni and AttackAni
 * react to named events with sounds, trail and flag changes. Damage sends the hit result to
 * InGameScene, to TowerMode or to enemy components, depending on which object is hitting.
 */
using UnityEngine;

public class CharacterAnimator : MonoBehaviour
{
	public AnimatorState AniState;
	public TYPE type;
	public float IdleSpeed = 0.2f;
	public float MoveSpeed = 0.2f;
	/// <summary>
	/// Stored pre-scaled by GameManager.fAttackSpeedDef, and exposed by AttackSpeed as a plain
	/// multiplier: setting 1.5 stores 1.5 × fAttackSpeedDef, and reading it returns 1.5.
	/// </summary>
	protected float m_fAttackSpeed = GameManager.fAttackSpeedDef;
	public float AttackSpeed
    {
		get { return m_fAttackSpeed / GameManager.fAttackSpeedDef; }
		set { m_fAttackSpeed = value * GameManager.fAttackSpeedDef; }
	}
	//캐쉬된 Transform 컴포넌트.
	protected Transform	m_lpTransform = null;
	public Transform	lpTransform { get {
        if (!m_lpTransform) m_lpTransform = gameObject.transform;
        return transform; } }

	// ani
	protected Animator ani;

	public enum AnimatorState
	{
		Idle = 0,
		Move = 1,
		Attack = 2,
		Damage = 3,
		Die = 4
	}

	public enum TYPE
	{
		CHARACTER = 0,
		PET = 1,
		ENEMY = 2,
		DRAGON = 3,

	}

	void Awake()
	{
		// The Animator may be missing. Idle, Move, Attack and Die check for null, but the
		// controller accessors do not.
		if(ani == null)
		{
			ani = GetComponent<Animator>();
		}
	}

    public RuntimeAnimatorController GetAnimatorController()
    {
        return ani.runtimeAnimatorController;
    }
    public void SetAnimatorController(RuntimeAnimatorController pNewController)
    {
        ani.runtimeAnimatorController = pNewController;
    }
    /// <summary>
    /// For Damage, AniState is already set here. This matters because Damage itself only sets
    /// AniState for the player object.
    /// </summary>
    public void ChangeAniState(AnimatorState eState)
    {
        AniState = eState;
        switch(AniState)
        {
            case AnimatorState.Idle:
                Idle();
                break;
            case AnimatorState.Move:
                Move();
                break;
            case AnimatorState.Attack:
                Attack();
                break;
            case AnimatorState.Damage:
                Damage();
                break;
            case AnimatorState.Die:
                Die();
                break;
        }
    }
    public void Idle()
    {
        AniState = AnimatorState.Idle;
        if (ani != null)
        {
            // Every trigger is reset, including the one set next, so no request left over from an
            // earlier state reaches the controller together with this one.
            ani.ResetTrigger("move");
            ani.ResetTrigger("attack");
            ani.ResetTrigger("die");
            ani.ResetTrigger("Idle");

            ani.SetTrigger("Idle");
            ani.speed = IdleSpeed;
            if (InGameScene.Instance != null && InGameScene.Instance.mXWeaponTrail)
                InGameScene.Instance.mXWeaponTrail.Deactivate();
        }
    }

	public void Move()
	{
		AniState = AnimatorState.Move;
		if (ani != null)
		{
			ani.ResetTrigger("Idle");
			ani.ResetTrigger("attack");
			ani.ResetTrigger("die");
			ani.ResetTrigger("move");

			ani.SetTrigger("move");
            // SpecialTv and the default mode scale MoveSpeed by GameManager.MOVESPEED. TowerTv
            // uses MoveSpeed unchanged, and so do objects on Define.OTHERPLAYER_LAYER in the
            // default mode.
            if(GameManager.TVSCENE == TvState.SpecialTv)
            {
                ani.speed = MoveSpeed * GameManager.MOVESPEED;
            }
            else if(GameManager.TVSCENE == TvState.TowerTv)
            {
                ani.speed = MoveSpeed;
            }
            else
            {
                if (gameObject.layer == Define.OTHERPLAYER_LAYER)
                    ani.speed = MoveSpeed;
                else
                    ani.speed = MoveSpeed * GameManager.MOVESPEED;
            }
            if (GameManager.TVSCENE != TvState.SpecialTv)
                if (InGameScene.Instance != null && InGameScene.Instance.mXWeaponTrail)
                    InGameScene.Instance.mXWeaponTrail.Deactivate();
		}
	}

    public void Attack()
	{
		AniState = AnimatorState.Attack;
		if (ani != null)
		{
			ani.ResetTrigger("Idle");
			ani.ResetTrigger("move");
			ani.ResetTrigger("die");
			ani.ResetTrigger("attack");

			ani.SetTrigger("attack");
			// On the character and hero layers, the speed is multiplied by the SPEED user stat and
			// by UserAbility[3]. For example, 1 × 1.2 × 1.5 gives 1.8. Other layers use
			// m_fAttackSpeed alone.
			if (gameObject.layer == (int)ObjectLayer.CHARACTER_LAYER || gameObject.layer == (int)ObjectLayer.HERO_LAYER)
				ani.speed = m_fAttackSpeed * decimal.ToSingle(GameManager.UserStat[(int)SetInfoManager.AbilityName.SPEED])
                    * decimal.ToSingle(UserData.GameData.UserAbility[3]);
			else
				ani.speed = m_fAttackSpeed;
		}
	}

	public void Die()
	{
		AniState = AnimatorState.Die;
		if (ani != null)
		{
			ani.ResetTrigger("Idle");
			ani.ResetTrigger("attack");
			ani.ResetTrigger("move");
			ani.ResetTrigger("die");

			ani.SetTrigger("die");
			ani.speed = 1;
		}
	}

	/// <summary>
	/// Only "walk" is handled, and it plays the walk sound only for CHARACTER objects. Any other
	/// name does nothing.
	/// </summary>
	public void MoveAni(string name)
	{
		switch(name)
		{
			case "walk" :
                if (type == TYPE.CHARACTER)
                    SoundManagerSc.EquipAudioSourcePlay(gameObject, SoundManagerSc.SoundType.WALK);
				break;
		}
	}

	/// <summary>
	/// "AttackStart" plays the attack sound, and "AttackEnd" turns off the weapon trail outside
	/// SpecialTv. "AniEnd" returns an EnemySc to idle and clears SubPet1Attack on the
	/// "Pet_0(Clone)" pet, which lets PetSc.BattleCheck1 attack again.
	/// </summary>
	public void AttackAni(string name)
	{
		switch(name)
        {
            case "AttackStart":
                SoundManagerSc.EquipAudioSourcePlay(gameObject, SoundManagerSc.SoundType.ATTACK);
                    break;
			case "AttackEnd" :
                if (GameManager.TVSCENE != TvState.SpecialTv)
                    if (InGameScene.Instance != null && InGameScene.Instance.mXWeaponTrail)
                        InGameScene.Instance.mXWeaponTrail.Deactivate();
			break;

			case "AniEnd" :
                if (type == TYPE.ENEMY && GetComponent<EnemySc>() != null)
                {
                    GetComponent<EnemySc>().idle();
                }
                if (this.gameObject.layer == (int)ObjectLayer.PET_LAYER && gameObject.name == "Pet_0(Clone)")
                    GetComponent<PetSc>().SubPet1Attack = false;
			break;
		}
	}

	/// <summary>
	/// Requires InGameScene.Instance and its PlayerObject before the first check. The player object
	/// damages the enemy. The "Pet_0(Clone)" pet casts its skill through TowerMode in TowerTv and
	/// through InGameScene otherwise. An enemy damages the hero through RALRITECUnit if it has one,
	/// and otherwise through EnemySc.
	/// </summary>
	public void Damage()
	{
        if (gameObject.name == InGameScene.Instance.PlayerObject.name)
        {
			AniState = AnimatorState.Damage;
			InGameScene.Instance.DamageToEnemy();
			EffectManagerSc.Instance.Hit(InGameScene.Instance.EnemyObject);
        }

		if(this.gameObject.layer == (int)ObjectLayer.PET_LAYER && gameObject.name == "Pet_0(Clone)")
        {
            if (GameManager.TVSCENE == TvState.TowerTv)
                TowerMode.Instance.PetSkill_1();
            else
                InGameScene.Instance.PetSkill_1();
        }

        // Whenever an enemy exists, the damage sound plays on the parent of the player's weapon,
        // whichever object is hitting.
        if (InGameScene.Instance != null && InGameScene.Instance.EnemyObject != null)
            SoundManagerSc.EquipAudioSourcePlay(InGameScene.Instance.PlayerWeaponObject.transform.parent.gameObject, SoundManagerSc.SoundType.DAMAGE);

        if (type == TYPE.ENEMY)
        {
            RALRITECUnit enemyBasic = this.GetComponent<RALRITECUnit>();
            if (enemyBasic)
            {
                enemyBasic.HitEnemy();
                EffectManagerSc.Instance.Hit(InGameScene.Instance.PlayerObject);
            }
            else
            {
                EnemySc enemy = this.GetComponent<EnemySc>();
                if (enemy != null)
                {
                    enemy.DamageToHero();
                    EffectManagerSc.Instance.Hit(InGameScene.Instance.PlayerObject);
                }
            }
        }
	}
}
