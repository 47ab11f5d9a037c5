/*
 * Runs the scene's battle loop. The hero walks between battle points and fights each enemy of a
 * stage. Kills earn coin, film, jewels and experience, and clearing a stage advances a day counter
 * that picks enemy data, maps and bosses. The same object also switches into and out of the
 * special broadcast, raid and tower channels. Control moves through iTween completion callbacks:
 * RoundSet and EnemySetting spawn, MovePlayer and MoveEnemy start tweens that end in PlayerMoveEnd
 * and EnemyMoveEnd, and polling coroutines call EnemyDie once HP is gone. State is shared through
 * this object's fields and the static UserData.GameData record, and Awake must fill the spawn and
 * battle points before anything moves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharpBag.Math;


/// <summary>
/// One scene-wide component reached through the static Instance. Most other game code talks to the
/// battle through its public fields and methods. Many methods here read and write UserData.GameData
/// directly, so changing a field's meaning usually affects saved data as well.
/// </summary>
public class InGameScene : MonoBehaviour
{
    /// <summary>
    /// Cache behind Instance. It is refilled whenever Unity reports the cached object as destroyed.
    /// </summary>
    static InGameScene _Instance;    
    /// <summary>
    /// Looks the component up with FindObjectOfType on first use, and again after the cached object
    /// is destroyed (Unity's bool test on objects is false then). Static helpers such as SeasonEnd
    /// and CorrectSeaonDays depend on it, so they need an InGameScene in the loaded scene or they
    /// fail on a null reference.
    /// </summary>
    public static InGameScene Instance
    {
        get
        {
            if(!_Instance)
            {
                _Instance = FindObjectOfType(typeof(InGameScene)) as InGameScene;
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Reads through to the current hero's object on every access, so it follows
    /// GameManager.lpCurrentHero. It is null until that hero's object is set up by HeroObjSetting
    /// in PlayerSetting.
    /// </summary>
    public GameObject PlayerObject
    {
        get { return GameManager.lpCurrentHero.lpHeroObject; }
    }
	public GameObject EnemyObject;
    /// <summary>
    /// Holds the animator controller taken from the first hero object that PlayerSetting
    /// configures. Every later hero object, and any target passed to HeroAniControllerSetting, gets
    /// this same controller, so swapping heroes keeps one controller.
    /// </summary>
    RuntimeAnimatorController m_lpHeroAniController;

    /// <summary>
    /// Enemy prefabs for the current main-channel stage, in fight order. A non-empty list tells
    /// InitRound to clear it and fade, and EnemySetting only rebuilds it when it is empty, so
    /// clearing it is what starts a fresh stage.
    /// </summary>
    public List<GameObject> EnemyList = new List<GameObject>();
    /// <summary>
    /// Position of the enemy being fought within EnemyList. It also selects the hero's battle point
    /// and the camera x offset, and EnemyDie increments it after each kill.
    /// </summary>
    public int EnemyIndex = 0;
    /// <summary>
    /// Copy of EnemyList.Count taken when the list is built. An index equal to it means the stage
    /// is finished, and index EnemyMaxIndex - 1 is the last, boss-HP enemy.
    /// </summary>
    public int EnemyMaxIndex = 0;

	public GameObject pStartPoint;
    public GameObject pEndPoint;
    /// <summary>
    /// Hero stopping positions copied from DataManager in Awake, one per GameManager.MONSTERMAX.
    /// Entry k is where the hero fights enemy k. MovePlayer also uses entry k - 1 to place a
    /// resumed hero just before its enemy.
    /// </summary>
    public List<GameObject> pBattlePoint = new List<GameObject>();
	
    /// <summary>
    /// Backing field for lpHeroPoint, created on first access.
    /// </summary>
    Transform m_lpHeroPoint = null;

    /// <summary>
    /// Every hero move tween targets this transform rather than the hero model. It is created on
    /// first access as a child named HeroPoint under pStartPoint, so pStartPoint must already be
    /// set; Awake assigns it before InitRound first reads this.
    /// </summary>
    public Transform lpHeroPoint
    {
        get
        {
            // The bool cast uses Unity's destroyed-object test, so a point destroyed with its
            // parent is rebuilt on the next access rather than returned stale.
            if( !(bool)m_lpHeroPoint )
            {
                m_lpHeroPoint = NGUITools.AddChild(pStartPoint).transform;
                m_lpHeroPoint.name = "HeroPoint";
            }

            return m_lpHeroPoint;
        }
    }
	public GameObject eStartPoint;
	public GameMapObject MapObjcet;
	public GameObject CameraObj;
	/// <summary>
	/// Main-channel background maps copied from DataManager. The active one sits at local origin
	/// and the rest are disabled and parked at x = 200. RoundSet keeps that layout, and raid, tower
	/// and costume entry park them all.
	/// </summary>
	GameMapObject[] Map;
	public GameMapObject SpecialMapObj;
    public GameMapObject RaidMapObj;
	public UILabel MapNameLabel;

    public float pSpeed = 1.0F;
	public float eSpeed = 1.0F;

	/// <summary>
	/// Table row for the current TotalDays, set when EnemySetting builds a new main stage. It
	/// supplies HP, boss HP, experience and coin strings and is passed to each enemy's SetInfo.
	/// </summary>
	public EnemyData RoundEnemyData = new EnemyData();
    /// <summary>
    /// Coin base per kill, parsed from RoundEnemyData.BigCOIN. EnemyDie multiplies it by stats and
    /// accessories before adding it to UserCoin.
    /// </summary>
    public BigDecimal RoundGetMoney = 0;

	/// <summary>
	/// Round phase flag. Start means freshly set up, Battle means the attack coroutines are
	/// looping, and END means the stage is over and the hero walks off. PlayerMoveEnd uses it to
	/// tell arriving at an enemy from arriving at the exit.
	/// </summary>
	public GameState NOWSTATE;
	public UISprite FadeImage;

    /// <summary>
    /// Set true when the hero reaches its battle point. Nothing in this class reads it.
    /// </summary>
    public bool isPMove;
    /// <summary>
    /// Set when the enemy's rotation tween completes or the raid hero arrives. The attack
    /// coroutines only play attacks while it is true and play Move otherwise, and EnemyDie clears
    /// it before spawning the next enemy.
    /// </summary>
    public bool isEMove;

    public SpecialTVData SpecialEnemyData = new SpecialTVData();
    /// <summary>
    /// Normal, dopple and super monster prefabs stored back to back. EnemySetting picks a tier
    /// range from TotalDays using the NORMAL_MONSTERMAX and DOPPLE_MONSTERMAX offsets.
    /// </summary>
    public GameObject[] MonsterList = new GameObject[GameManager.NORMAL_MONSTERMAX];
    public GameObject[] SpecialMonster = new GameObject[5];
    /// <summary>
    /// Boss prefabs in the same normal, dopple and super tier order. EnemySetting offsets into it
    /// by the tier's BossCount.
    /// </summary>
    public GameObject[] BossMonster = new GameObject[15];

    /// <summary>
    /// Special-channel enemy prefabs for one segment: SPECIALRMAX - 1 monsters cycling through four
    /// prefabs, then BoxMonster last.
    /// </summary>
    public List<GameObject> SpecialEnemyList = new List<GameObject>();
	public GameObject BoxMonster;

	/// <summary>
	/// Slot within SpecialEnemyList being fought. It also sets the hero, pet and camera x offset at
	/// 7.6 units per slot.
	/// </summary>
	public int SpecialEnemyIndex = 0;
	public int SpecialEnemyMaxIndex = 0;
    
    /// <summary>
    /// Current stage number of the main channel. It is the key into EnemyDataDic, picks the map via
    /// FindMainTVMapIndex and the monster tier, sets boss days, and feeds the film, jewel and
    /// gifticon bonuses.
    /// </summary>
    public int TotalDays = 0;
    /// <summary>
    /// Stages advanced or lost since the last floor save. EnemyDie saves once it passes 50 and more
    /// than 300 seconds have gone by since m_fPrevSaveTime.
    /// </summary>
    int m_iDateChange = 0;
    /// <summary>
    /// Levels gained since the last level save. LevelUp uses it with the same 50-and-300-seconds
    /// rule.
    /// </summary>
    int m_iLevelChange = 0;
    /// <summary>
    /// Time.time of the last UpdateSaveTime call; this class sets it nowhere else.
    /// </summary>
    float m_fPrevSaveTime = 0.0f;
    bool m_bBroadcastStart = false;    // the next special enemy is the first of a broadcast

    /// <summary>
    /// Seconds between CheckDateChange calls. Start schedules the first call one interval after
    /// start, then repeats at the same interval.
    /// </summary>
    [SerializeField]
    float m_fCheckDateChangeInterval = 600.0f;
    
    /// <summary>
    /// Remaining HP of the current main-channel enemy. DamageToEnemy, pet skills and set effects
    /// lower it, and the attack coroutine calls EnemyDie once it is zero or below.
    /// </summary>
    public BigDecimal EnemyHp = 0;
    /// <summary>
    /// Base hero damage from weapon, cloak, skill and hero stat. SetPlayerDamage rebuilds it and
    /// GetPlayerDamage scales it per hit.
    /// </summary>
    public BigDecimal PlayerDamage = 0;

    public BigDecimal SpecialEnemyHp = 0;
    /// <summary>
    /// Live coin total held as BigDecimal, parsed from the save string in Awake. Update redraws its
    /// label every frame, so changes show without a call to ReTextLabel.
    /// </summary>
    public BigDecimal UserCoin = 0;

    public BigDecimal UserFilm = 0;
    /// <summary>
    /// Film granted when a main stage's last enemy dies, set per round from BonusFilm(TotalDays).
    /// </summary>
    public BigDecimal UserGetFilm = 0;

    /// <summary>
    /// Holds a special segment's indemnity film while it is doubled and added, then reset to 0.
    /// </summary>
    public BigDecimal GetFilm = new BigDecimal();

    public UILabel UserCoinLabel;
    public UILabel UserJewelLabel;
    public UILabel UserFilmLabel;

    [SerializeField]
    UILabel UserHonorLabel;

    public GameObject UserExp;

    public GameObject PlayerWeaponPonit;

    /// <summary>
    /// The weapon under the hero's weapon point. SetPlayerWeapon hides the previous one without
    /// destroying it.
    /// </summary>
    GameObject m_lpPlayerWeaponObject = null;
    Xft.XWeaponTrail m_lpXWeaponTrail = null;

    /// <summary>
    /// The setter also finds a child named X-WeaponTrail on the new weapon and caches its
    /// XWeaponTrail. The cache is null when the weapon is null or has no such child, so
    /// mXWeaponTrail users must check it.
    /// </summary>
    public GameObject PlayerWeaponObject
    {
        set
        {
            m_lpPlayerWeaponObject = value;
            m_lpXWeaponTrail = null;
            if( m_lpPlayerWeaponObject )
            {
                Transform xWeaponTrail = m_lpPlayerWeaponObject.transform.FindChild("X-WeaponTrail");
                if( xWeaponTrail )
                {
                    m_lpXWeaponTrail = xWeaponTrail.GetComponent<Xft.XWeaponTrail>();
                }
            }
        }

        get
        {
            return m_lpPlayerWeaponObject;
        }
    }

    public Xft.XWeaponTrail mXWeaponTrail
    {
        get { return m_lpXWeaponTrail; }
    }

	public CharacterAnimator PlayerAni;
    /// <summary>
    /// Animators of spawned pets, indexed by slot (loop index in SetPet, pet id - 1 in AddPet).
    /// InitPetDic nulls every entry.
    /// </summary>
    public CharacterAnimator[] PetAniList = new CharacterAnimator[10];
	public CharacterAnimator EnemyAni;
	public GameObject PetPos;
    /// <summary>
    /// Number of equipped pets in base slots (scExtend 0). ChangePetGroup keeps it in step, and
    /// CheckExistEmptySlot compares it with GameManager.iNumPetEquipSlotBase.
    /// </summary>
    public int PetEquipCnt = 0;

	public GameObject DamagePos;
	public GameObject eDamagePos;
	public GameObject GoodsPos;

	public GameObject PetFontPos;
	public GameObject PetFxFontPos;
    public GameObject TreasureFontPos;

    /// <summary>
    /// Spawned pet objects keyed by pet id, which is the UserPetInfo index + 1. Presence of a key
    /// gates pet effects, such as key 5 adding film in EnemyDie and keys 9 and 10 running stage-end
    /// skills.
    /// </summary>
    public Dictionary<int,GameObject> PetDic = new Dictionary<int, GameObject>();

	public GameObject CharHpObject;
	public UISprite CharHpBar;
	public UISprite CharExpBar;
	public UILabel CharNicName;
	[SerializeField]UILabel m_lpClassBonus;
	public UILabel CharHpLabel;
	public UILabel CharLevel;
	public UILabel CharExpLabel;
    public GameObject CharLevelObj;

	public UILabel BestLevelLabel;
	public UILabel MostDaysLabel;

    public UILabel SeasonSpand;

	// Monster HP
	public GameObject HpObject;
	public UISprite HpBar;
	public UILabel HpLabel;

	// CostumeMap
	public GameObject CostumeMap;

    /// <summary>
    /// 시즌 카운터
    /// </summary>
    public UILabel SeasonCountText;

    public GameObject NGObj;
	public GameObject ResultObj;

    /// <summary>
    /// While true, DamageToHero and DamageToHeroSpTV return at once and the hero takes no damage.
    /// InitPetDic and unequipping pet 6 clear it.
    /// </summary>
    public bool isPigTime = false;
	/// <summary>
	/// When set at stage end, PlayerMoveEnd advances two days instead of one and then clears it.
	/// </summary>
	public bool isJumpDay = false;
	/// <summary>
	/// Lets the stage-end treasure box pay out in EnemyDie. It is cleared at stage end when pet 9
	/// is not present.
	/// </summary>
	public bool isLuckyBox = false;

	public GameObject NGExpObj;
	public UILabel NGExpLabel;
	public GameObject NGIcon;

    /// <summary>
    /// Chosen stage within each raid mode, sized in Awake from GameManager.iRaidModeNum. A raid's
    /// save slot is iSelectedRaidMode * iRaidStageNumPerMode + SelectRaid[iSelectedRaidMode].
    /// </summary>
    public int[] SelectRaid = new int[0];

    public int iSelectedRaidMode = 0;
    
    /// <summary>
    /// Handles of the timed-buff watcher coroutines. A non-null handle means the watcher is
    /// running, so the Start methods do not launch a second copy. Each watcher nulls its own handle
    /// when it exits.
    /// </summary>
    IEnumerator m_lpCoUpdateAutoWeaponPurchase = null;
    IEnumerator m_lpCoUpdateExpX2 = null;
    IEnumerator m_lpCoUpdateSlateX2 = null;
    IEnumerator m_lpCoUpdatePetExtend = null;
    IEnumerator m_lpCoUpdateAccessaryExtend = null;

	/// <summary>
	/// Cursor into MonsterList that carries over between stages, so consecutive stages continue the
	/// monster cycle instead of restarting it.
	/// </summary>
	public int eIndex;
    /// <summary>
    /// Set when TotalDays is a multiple of BOSS_INTERVAL while a stage list is built. It is read
    /// when spawning the last enemy and cleared at the end of every EnemySetting call, so it only
    /// holds within the call that set it.
    /// </summary>
    public bool BossDays = false;

	/// <summary>
	/// Snapshot of EnemyIndex taken when an enemy spawns. EnemyDie returns early when the index has
	/// moved on, so repeated death calls before the next spawn do nothing.
	/// </summary>
	public int OldIndex;
	/// <summary>
	/// The same snapshot for SpecialEnemyIndex, checked by the special branch of EnemyDie.
	/// </summary>
	public int OldSIndex;

	/// <summary>
	/// Full HP of the current main enemy, recorded before accessory scaling and saved-HP loading.
	/// The HP bar shows EnemyHp / EnemyMainMaxHP clamped to 0 to 1.
	/// </summary>
	public BigDecimal EnemyMainMaxHP = new BigDecimal();
	public BigDecimal EnemySpecialMaxHP = new BigDecimal();

	public bool isPetSkill5 = false;
    /// <summary>
    /// True while the move-speed costume set effect is active. EnemyDie sets it on a successful
    /// roll, and EnemyMoveEnd clears it and recomputes GameManager.MOVESPEED.
    /// </summary>
    public bool isSetEffect5 = false;

	/// <summary>
	/// Set when leaving the special, raid or tower channel. The next FadeOutPlay reopens the main
	/// menu list on the treasure tab and clears it.
	/// </summary>
	public bool isClose = false;
    /// <summary>
    /// Re-entry guard around the hit block of DamageToEnemy. It is set on entry and cleared on
    /// exit.
    /// </summary>
    public bool isPlay = false;

    /// <summary>
    /// Hits counted while the ADDATKSPD costume set is worn. Reaching GameManager.SETVALUE0[4] sets
    /// the enemy's HP to zero and restarts the count.
    /// </summary>
    public int AttackCnt = 0;
    public UILabel CntLabel;
    public UISprite CntLabelBack;

    /// <summary>
    /// Count of qualifying pets from SubPetCount, passed to ChangeAC7Value for accessory 7.
    /// </summary>
    public int ACMultiple;
	/// <summary>
	/// Days added per stage clear: 2 after a jump day, otherwise 1.
	/// </summary>
	public int LuckyDay = 1;
    /// <summary>
    /// Accessory slot whose influence multiplies hit damage, or -1 when none applies. DamageToEnemy
    /// sets it on each hit.
    /// </summary>
    public int iACMultySlot = -1;

    public bool isCharPlay = false;
     
    /// <summary>
    /// Set by LevelUp when Level reaches the level table size. It blocks CharExp and LevelUp, and
    /// CharInfoInit clears it.
    /// </summary>
    private bool isMaxLevel = false;
    /// <summary>
    /// Guard for PlayerDie and DamageToHeroSpTV. PlayerDie sets it on entry and clears it before
    /// returning.
    /// </summary>
    private bool isPDie = false;

    public bool isPetSkill_3 = true;
    public bool isPetSkill_4;

    public UISprite FanLetterImage;
    public UILabel FanLetter;

    public UISprite UserCoinImage;

    public GameObject TreasureBox;
    public GameObject RareTreasureBox;
    /// <summary>
    /// Which treasure box the current day shows: Normal, Rare, or Default for none.
    /// </summary>
    public ResultBox BoxState;
    /// <summary>
    /// Last TotalDays a treasure box was rolled for. Re-entering the same day shows the same box
    /// again instead of rolling a new one.
    /// </summary>
    public int TreasureBoxDay=0;

    public GameObject RaidBossObj;
    public RaidData RaidInfo;

    /// <summary>
    /// Damage gathered toward RaidInfo.Gauge. It counts up and is capped at the gauge, and clearing
    /// the raid means reaching the gauge.
    /// </summary>
    public BigDecimal RaidHP = new BigDecimal();
    /// <summary>
    /// Raid reward rows with a non-zero MAX_COUNT, in table order.
    /// </summary>
    public List<RaidData.ITEM> ResultItemList = new List<RaidData.ITEM>();
    /// <summary>
    /// Reward row indices in the random order RaidResult draws them.
    /// </summary>
    public List<int> ResultIndexList= new List<int>();
    /// <summary>
    /// Pool of not-yet-drawn reward indices used for that draw.
    /// </summary>
    public List<int> TempIndexList = new List<int>();
    /// <summary>
    /// Amounts won per reward type (six types) in the last raid payout. RaidReward returns this
    /// array.
    /// </summary>
    private int[] ResultCount = new int[6];

    
	/// <summary>
	/// Runs before Start. It wires scene references from DataManager and MenuControl, loads
	/// currencies and labels from save data, lays out the maps, spawns hero and pets, and builds
	/// the first round. InitHeroList comes first because PlayerObject and the costume checks read
	/// the current hero.
	/// </summary>
	void Awake()
	{
		GameManager.InitHeroList();

        // One entry per raid mode. The loop writes zeros that a new int array already holds.
        SelectRaid = new int[GameManager.iRaidModeNum];
        for(int i = 0;i < SelectRaid.Length;i++)
        {
            SelectRaid[i] = 0;
        }

		GameManager.TVSCENE = TvState.MainTv;

        // Shows the season-time label's parent, which the special, raid and tower entries hide.
        if( SeasonSpand )
        {
            SeasonSpand.transform.parent.gameObject.SetActive(true);
        }

		FontManager.Instance.Init();
		
		CharNicName.text = NetworkManager.Instance.GetOwnerLogIn().strNick;
		ApplyUserClassBonusToUI();
		
		if(!UserData.GameData.NGState)
		{
			NGIcon.SetActive(false);
		}
		else
		{
			NGIcon.SetActive(true);
		}

		// Points must be assigned before InitRound below, which reads pStartPoint and pBattlePoint
		// through PlayerSetting and MovePlayer.
		pStartPoint = DataManager.Instance.pStartPoint;

		for(int i = 0;i < GameManager.MONSTERMAX;i++)
		{
			pBattlePoint.Add(DataManager.Instance.pBattlePoint[i]);
		}

        pEndPoint = DataManager.Instance.pEndPoint;
		eStartPoint = DataManager.Instance.eStartPoint;

        // Enemy battle points, one per enemy index. MoveEnemy places enemy k at eBattlePoint[k].
        for (int i = 0; i < GameManager.MONSTERMAX; ++i)
        {
            eBattlePoint.Add(DataManager.Instance.eBattlePoint[i]);
        }

		PetPos = DataManager.Instance.PetPos;
		CameraObj = MenuControl.Instance.MainCamera;

		TotalDays = UserData.GameData.UserTotalDays;

        UserCoin = BigDecimal.ParseExponent(UserData.GameData.UserCoin);
	    UserFilm = BigDecimal.ParseExponent(UserData.GameData.UserFilm);
        
        UserCoinLabel.text = GameManager.ChangeMoney(UserCoin.ToString());
        UserJewelLabel.text = UserData.GameData.UserJewel.ToString("N0");
        UserFilmLabel.text = GameManager.ChangeMoney(UserFilm.ToString());
		// Honor below 100000 shows as a plain number and larger values use GameManager.ChangeMoney
		// formatting. ReTextLabel and Update repeat the same rule.
		UserHonorLabel.text = (UserData.GameData.UserHonor < 100000)? UserData.GameData.UserHonor.ToString() : GameManager.ChangeMoney(UserData.GameData.UserHonor.ToString());
		
		// Only the first map starts active at the origin; RoundSet then picks the real map for
		// TotalDays.
		Map = new GameMapObject[DataManager.Instance.MapObjList.Length];
		
		for ( int i = 0; i < DataManager.Instance.MapObjList.Length; i++)
		{
            Map[i] = DataManager.Instance.MapObjList[i];
			
			if(i == 0)
			{
				Map[i].gameObject.SetActive(true);
                Map[i].transform.localPosition = new Vector3(0,0,0);
			}
			else
			{
				Map[i].gameObject.SetActive(false);
                Map[i].transform.localPosition = new Vector3(200, 0, 0);
			}
		}

		SpecialMapObj = DataManager.Instance.SpecialMapObj;
        RaidMapObj = DataManager.Instance.RaidMapObj;
		
        SetCharInfo();
		SetPet();

        // An unset season start time (DateTime.MinValue) is treated as starting now.
        if( UserData.GameData.rSeasonStartTime == System.DateTime.MinValue )
        {
            UserData.GameData.rSeasonStartTime = System.DateTime.UtcNow;
        }

        // A missing elapsed time is rebuilt from the start time. A season started 90 seconds ago
        // gives 90.
        if( UserData.GameData.dSeasonSpand <= 0 )
        {
            UserData.GameData.dSeasonSpand = (System.DateTime.UtcNow - UserData.GameData.rSeasonStartTime).TotalSeconds;   
        }
        
        SeasonCountText.text = string.Format( LocaleManager.Instance.Text(212), UserData.GameData.UserSeasonCount.ToString("N0") );

        // EnemyList is still empty here, so InitRound builds the round directly without a fade.
        InitRound();
        
        isPetSkill_3 = true;

		// Shows the attack counter for the ADDATKSPD set. Categories below 1001 read the goal from
		// CostumeSetDataDic[category + 1].iSetValue1, and 1001 and above read iSEDeathCnt from the
		// exception table. DamageToEnemy and MsgChangeLanguage use the same split.
		if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDATKSPD))
		{
				CntLabel.gameObject.SetActive(true);
				CntLabelBack.gameObject.SetActive(true);
				if ((int)GameManager.lpCurrentHero.eCurrentCostumeSet < 1001)
				{
					CntLabel.text = string.Format(LocaleManager.Instance.Text(213), AttackCnt.ToString(), DataReader.Instance.CostumeSetDataDic[(int)GameManager.lpCurrentHero.eCurrentCostumeSet + 1].iSetValue1);
				}
				else
				{
					CntLabel.text = string.Format(LocaleManager.Instance.Text(213), AttackCnt.ToString(), DataReader.Instance.FindCostumeSetExByCategory((int)GameManager.lpCurrentHero.eCurrentCostumeSet).iSEDeathCnt);
				}
		}

		// Shows the death exp bonus when replaying a stage at or below the best day and before the
		// enemy where the hero died (NGIndex).
		if(UserData.GameData.NGState && (UserData.GameData.UserTotalDays <= UserData.GameData.UserNowHighDays) && UserData.GameData.NGIndex > EnemyIndex)
		{
            NGExpObj.SetActive(true);
			NGExpLabel.text = UserData.GameData.NG_EXP.ToString();
		}

        // Swaps the serialized prefab reference for a spawned instance under the enemy start
        // point. From here on RaidBossObj is that instance, kept hidden until RaidStart.
        RaidBossObj = NGUITools.AddChild(eStartPoint, RaidBossObj);
        RaidBossObj.layer = 10;
        RaidBossObj.transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);
        RaidBossObj.transform.localPosition = new Vector3(0, 0, 0);
        RaidBossObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 240, 0));
        RaidBossObj.SetActive(false);
        RaidBossObj.transform.GetComponent<RaidBossSc>().Idle();
	}

    /// <summary>
    /// Runs after every Awake. It starts the season timer and costume-bonus coroutines, launches
    /// any buff watchers whose limit time is set, starts the save timer, schedules the periodic
    /// date check and a garbage collection every 15 seconds.
    /// </summary>
    void Start()
    {
        GameManager.SetGraphic();
        PetEquipCnt = DataManager.Instance.PetBaseCountCheck();
        // Started by name with the label as argument so it ticks every frame for the scene's
        // lifetime.
        StartCoroutine("CoUpdateSeasonSpandTime", SeasonSpand);
        StartCoroutine("CoUpdateCostumeSetBonusElapsed");
        StartAutoWeaponPurchase();
        StartCheckSlateX2();
        StartCheckExpX2();
        StartCheckPetExtend();
        StartCheckAccessaryExtend();
        UpdateSaveTime();
        // The first date check comes one interval after start, not at start.
        InvokeRepeating("CheckDateChange", m_fCheckDateChangeInterval, m_fCheckDateChangeInterval);
        RALRITECIgawHandler.Instance.FirstTimeExperience("StartStage");
        InvokeRepeating("GCCollect", 15.0f, 15.0f);
    }

	void ResetHeroPos()
	{
		// Puts the hero point back on the start point, used after a season reset.
		lpHeroPoint.localPosition = pStartPoint.transform.localPosition;
	}

	/// <summary>
	/// Starts a main round in one of two ways. With enemies still listed (a finished or failed
	/// stage), it clears the list and fades; FadeInEnd then calls RoundSet, MovePlayer and
	/// MoveEnemy. With an empty list it does those three steps at once. Clearing the list makes
	/// EnemySetting build a fresh stage.
	/// </summary>
	public void InitRound()
	{
        if (EnemyList.Count != 0)
        {
            EnemyList.Clear();
            FadeInPlay();
            return;
        }		

        RoundSet();
        MovePlayer();
        MoveEnemy();
       
	}

    // 플로어에 변화가 생기는 이벤트를 실행하면 호출
    public void UpdateSaveTime()
    {
        // Call after any event that changes the floor. EnemyDie and LevelUp only auto-save when
        // more than 300 seconds have passed since this was last called.
        m_fPrevSaveTime = Time.time;
    }

	/// <summary>
	/// Sets up a main round: stage-end film, hero, enemy at EnemyIndex, state Start, active map,
	/// treasure box, elapsed label and a mission try count. PlayerSetting must run before
	/// EnemySetting because it moves the hero and camera that the enemy spawn follows.
	/// </summary>
	public void RoundSet()
	{	
		// Film for this stage is fixed when the round starts, so a day change mid-stage does not
		// alter it.
		UserGetFilm = BonusFilm(TotalDays);

        PlayerSetting();
        EnemySetting(EnemyIndex);

		NOWSTATE = GameState.Start;
        int index = 0;
		
        // Map index for this day; see FindMainTVMapIndex for the segment sizes.
        index = FindMainTVMapIndex(TotalDays);

		MapObjcet = Map[index];
		
		// Exactly one map is enabled at the origin and the rest are disabled and parked at x =
		// 200.
		for (int i = 0; i < Map.Length; i++)
		{
			if ( index == i)
			{						
				Map[i].transform.localPosition = new Vector3 (0,0,0);							
				Map[i].gameObject.SetActive(true);
			}
			else
			{
				Map[i].gameObject.SetActive(false);
				Map[i].transform.localPosition = new Vector3 (200,0,0);
			}			
		}

		TreasureBoxSetting(index);

        GameUIScene.Instance.ElapseTimeLabel(index, TotalDays);

        // The hero object may have been replaced by PlayerSetting, so its animator is fetched
        // again.
        PlayerAni = PlayerObject.GetComponent<CharacterAnimator>();

        PlayerAni.Idle();
        NGObj.SetActive(false);

        MissionManager.AddStageTryCount(TvState.MainTv, 1);
	}

    /// <summary>
    /// Map index for the current TotalDays.
    /// </summary>
    public int FindMainTVMapIndex()
    {
        return FindMainTVMapIndex(TotalDays);
    }

    /// <summary>
    /// Splits days into growing segments: the first 100 days use map 0, then each segment is 50
    /// days longer than the one before. For 300 days: 100 &lt; 300 gives index 1 with 200 left, 150
    /// &lt; 200 gives index 2 with 50 left, 200 &lt; 50 stops, so the result is 2. Days 101 to 250
    /// map to 1 and 251 to 450 to 2.
    /// </summary>
    public int FindMainTVMapIndex(int iDays)
    {
        // 현지 스테이지에 따른 배경화면 인덱스 구하기.
        int index = 0;
        for (int i = 100; i < iDays; iDays -= i, i += 50)
        {
            ++index;
        }
        
        // Wraps past the last map. Map must be non-empty because a modulo by zero throws.
        index %= Map.Length;

        return index;
    }

	#region ###Special Room###
	/// <summary>
	/// Special-channel version of RoundSet. It sets up hero and enemy, state Start and the distance
	/// label, but not maps, boxes or mission counts.
	/// </summary>
	public void SpecialTvRoundSet()
	{
        PlayerSetting(true);
        EnemySetting(SpecialEnemyIndex);

		NOWSTATE = GameState.Start;
		
		GameUIScene.Instance.SpecialDistanceLabel(UserData.GameData.SpecialDistance);
			
		PlayerAni = PlayerObject.GetComponent<CharacterAnimator>();
		
		PlayerAni.Idle();
	}

    /// <summary>
    /// Uses the current hero.
    /// </summary>
    public void PlayerSetting(bool bInitHeroPoint = true)
    {
        Hero pHero = GameManager.lpCurrentHero;
        PlayerSetting(pHero, bInitHeroPoint);
    }

	#endregion
	
	/// <summary>
	/// Spawns or refreshes a hero's object under lpHeroPoint and places hero and camera. A null
	/// hero does nothing. A hero without an object yet counts as a first setup, which can resume at
	/// a saved mid-stage battle point.
	/// </summary>
	public void PlayerSetting(Hero pHero, bool bInitHeroPoint = true)
    {
        if (pHero == null)
            return;

        bool isFirstSet = (null == pHero.lpHeroObject);
        if (bInitHeroPoint)
        {
            // On first setup with a saved UserDaysIndex k, the hero starts at battle point k - 1
            // so a loaded stage resumes next to enemy k; otherwise it starts at the start point.
            Vector3 vecStartPos = (isFirstSet && 0 != UserData.GameData.UserDaysIndex) ? pBattlePoint[UserData.GameData.UserDaysIndex - 1].transform.position : pStartPoint.transform.localPosition;
            lpHeroPoint.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
            // Only the main channel moves the point here; the lobby, raid and tower code place the
            // hero after calling this.
            if(GameManager.TVSCENE == TvState.MainTv)
                lpHeroPoint.localPosition = vecStartPos;
        }
        
        GameObject lpHero = pHero.HeroObjSetting(lpHeroPoint.gameObject);
        PlayerAni = lpHero.GetComponent<CharacterAnimator>();
        // Keeps one controller for every hero; see m_lpHeroAniController.
        if( m_lpHeroAniController )
        {
            PlayerAni.SetAnimatorController(m_lpHeroAniController);
        }
        else
        {
            m_lpHeroAniController = PlayerAni.GetAnimatorController();
        }

        if( bInitHeroPoint )
        {
            // Before the first round's enemy load, the camera matches the saved index at 7.6 units
            // per battle point: index 3 gives x = 9.5 + 22.8 = 32.3. After that load it starts at
            // 9.5.
            if (!GameManager.isEnemyIndex)
            {
                CameraObj.transform.localPosition = new Vector3(9.5f + (7.6f * UserData.GameData.UserDaysIndex), 6, -10);
            }
            else
            {
                CameraObj.transform.localPosition = new Vector3(9.5f, 6f, -10f);
            }
        }        
    }

    /// <summary>
    /// Gives another animator the hero's cached controller, if one has been captured.
    /// </summary>
    public void HeroAniControllerSetting(CharacterAnimator pTarget)
    {
        if (m_lpHeroAniController)
        {
            pTarget.SetAnimatorController(m_lpHeroAniController);
        }
    }

    /// <summary>
    /// Replaces the hero's weapon model with the one for the current channel's weapon and level,
    /// then recomputes damage. The old weapon and the trail mesh, found by name in the scene, are
    /// only hidden.
    /// </summary>
    public void SetPlayerWeapon(GameObject pHeroObject)
    {
        if (PlayerWeaponObject != null)
        {
            if (GameObject.Find("_XWeaponTrailMesh: X-WeaponTrail") != null)
                GameObject.Find("_XWeaponTrailMesh: X-WeaponTrail").SetActive(false);

            PlayerWeaponObject.SetActive(false);
        }

        GameObject WeaponObj = null;
        int iWeaponIndex, iWeaponLevel;
        // Mode 1 makes the tower channel use its upgrade image data for the model.
        ChannelWeaponSelect(out iWeaponIndex, out iWeaponLevel, 1);
        if (iWeaponIndex != 1)
        {
            // At level 0, or on the last weapon index, the model of the weapon below is shown.
            // After an upgrade rolls from weapon 6 level 4 to weapon 7 level 0, weapon 6 is still
            // displayed until level 1.
            if (iWeaponLevel == 0 || iWeaponIndex == DataReader.Instance.WeaponDataList.Count)
            {
                WeaponObj = Resources.Load("Prefab/Weapon/" + DataReader.Instance.WeaponDataDic[iWeaponIndex - 1].DataName, typeof(GameObject)) as GameObject;
            }
            else
            {
                WeaponObj = Resources.Load("Prefab/Weapon/" + DataReader.Instance.WeaponDataDic[iWeaponIndex].DataName, typeof(GameObject)) as GameObject;
            }
        }
        else
        {
            WeaponObj = Resources.Load("Prefab/Weapon/" + DataReader.Instance.WeaponDataDic[iWeaponIndex].DataName, typeof(GameObject)) as GameObject;
        }

        // The weapon is parented to the hero child named "weapon point", so the hero model must
        // have that child.
        PlayerWeaponPonit = GameManager.GetChildObject(pHeroObject, "weapon point");
        PlayerWeaponObject = NGUITools.AddChild(PlayerWeaponPonit, WeaponObj);

        PlayerWeaponObject.transform.localRotation = Quaternion.Euler(new Vector3(270, 180, 0));
        PlayerWeaponObject.transform.localPosition = new Vector3(0, 0, 0);

        // The special channel fights without a visible weapon, though damage is still set.
        if (GameManager.TVSCENE == TvState.SpecialTv)
        {
            PlayerWeaponObject.SetActive(false);
        }

        SetPlayerDamage();
    }

    /// <summary>
    /// Picks the weapon index and level for the current channel. Tower uses its upgrade table with
    /// level 4. Raid modes other than 0 use a fixed weapon per difficulty. Everywhere else,
    /// including raid mode 0, uses the saved weapon. SetPlayerDamage and SetPlayerWeapon both call
    /// this, so the model and damage follow the same choice.
    /// </summary>
    public void ChannelWeaponSelect(out int iWeaponIndex, out int iWeaponLevel, int iMode = 0)
    {
        if (GameManager.TVSCENE == TvState.TowerTv)
        {
            TowerUpImageData CurrentLevel = null;
            if (iMode == 1)
                CurrentLevel = DataReader.Instance.FindTowerUpImageData(0, UserData.GameData.iTowerModeWeaponUpgrade);

            // Only mode 1 looks up the upgrade data. Mode 0, which SetPlayerDamage uses, falls
            // back to GameManager.iDefaultTowerWeapon, and the upgrade bonus is added separately
            // there.
            iWeaponIndex = (CurrentLevel == null) ? GameManager.iDefaultTowerWeapon : CurrentLevel.iApplyRef;
            iWeaponLevel = 4;
        }
        else if (GameManager.TVSCENE == TvState.RaidTv && iSelectedRaidMode != 0)
        {
            // The selected stage of the selected mode picks the fixed weapon. Unknown stage values
            // fall to the default case.
            switch(SelectRaid[iSelectedRaidMode])
            {
                //하드
                case 4:
                    iWeaponIndex = 102;
                    iWeaponLevel = 4;
                    break;

                //플레임
                case 3:
                    iWeaponIndex = 84;
                    iWeaponLevel = 4;
                    break;

                //양극
                case 2:
                    iWeaponIndex = 45;
                    iWeaponLevel = 4;
                    break;

                //이지      //노멀
                case 0:
                case 1:
                default:
                    iWeaponIndex = 25;
                    iWeaponLevel = 3;
                    break;
            }
        }
        else
        {
            iWeaponIndex = UserData.GameData.UserWeaponIndex;
            iWeaponLevel = UserData.GameData.UserWeaponLevel;
        }
    }

	/// <summary>
	/// Spawns the enemy at Index for the current channel and sets its HP and the HP display. In the
	/// special channel it may rebuild the segment list and apply a saved HP. In the main channel it
	/// rebuilds the whole stage when EnemyList is empty, choosing monsters, a boss and a loaded
	/// resume point, before spawning.
	/// </summary>
	public void EnemySetting(int Index)
	{		
		if (GameManager.TVSCENE == TvState.SpecialTv)
		{
			// A finished segment (index at max) or an empty list triggers a rebuild.
			if (SpecialEnemyIndex == SpecialEnemyMaxIndex)
				SpecialEnemyList.Clear();

			if (SpecialEnemyList.Count == 0)
			{
				// SPECIALRMAX - 1 monsters cycling through four prefabs, then the box as the last
				// slot.
				for (int i = 0; i < GameManager.SPECIALRMAX-1; i++)
				{
					SpecialEnemyList.Add(SpecialMonster[i%4]);
				}
				SpecialEnemyList.Add(BoxMonster);
                SpecialEnemyMaxIndex = SpecialEnemyList.Count;
                MapObjcet.transform.localPosition = new Vector3(0, 0, 0);
			}
            // Distance within the special table picks the data row (key 10000 + distance). Past
            // the end, a fixed row near the table's end is reused.
            int iIndex = (UserData.GameData.SpecialDistance < DataReader.Instance.SpecialDataList.Count) ? UserData.GameData.SpecialDistance : DataReader.Instance.SpecialDataList.Count - 20;
			SpecialEnemyData = DataReader.Instance.SpecialDataDic[10000 + iIndex];

            if (UserData.GameData.SpecialDistance < DataReader.Instance.SpecialDataList.Count)
            {
                // Both branches give iIndex % SPECIALRMAX, so the slot follows the distance. With
                // five slots, distance 7 selects slot 2.
                SpecialEnemyIndex = (iIndex % GameManager.SPECIALRMAX != 0 ||  ++SpecialEnemyIndex > 0) ? iIndex % GameManager.SPECIALRMAX : 0;
            }
            else
            {
                // Past the table end the slot comes from the caller and wraps to 0 at SPECIALRMAX.
                SpecialEnemyIndex = Index;
                if (SpecialEnemyIndex >= GameManager.SPECIALRMAX)
                {
                    SpecialEnemyIndex = 0;
                }
            }
 
            OldSIndex = SpecialEnemyIndex;

			// The first slot does not destroy the old enemy here. SpecialFadeInEnd destroys it
			// before starting a segment.
			if(Index != 0)
			{
				if (EnemyObject != null)
					NGUITools.Destroy(EnemyObject);
			}
			
			GameObject Enemy = SpecialEnemyList[SpecialEnemyIndex];
			EnemyObject = NGUITools.AddChild(eStartPoint, Enemy);
            EnemyObject.layer = 10;
            EnemyObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            EnemyObject.transform.localPosition = new Vector3(0, 0, 0);
            EnemyObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 240, 0));

			// Full HP from the row is both current and max before any saved HP is applied.
			SpecialEnemyHp = SpecialEnemyData.HP;
			EnemySpecialMaxHP = SpecialEnemyHp;

			// A saved HP of "0" means no partly beaten enemy. Only the first enemy of a broadcast
			// takes any other value, once; every save rewrites it, so later spawns leave it.
			if(m_bBroadcastStart && UserData.GameData.UserSpecialHP != "0")
			{
				BigDecimal iCalcSpecialEnemyHP = new BigDecimal(BigDecimal.ParseExponent(UserData.GameData.UserSpecialHP));
				SpecialEnemyHp = iCalcSpecialEnemyHP;

				UserData.GameData.UserSpecialHP = "0";
			}
			m_bBroadcastStart = false;
			
			// The last slot is the box and gets no Idle call. EnemyAni keeps the previous
			// monster's animator.
			if(SpecialEnemyIndex != SpecialEnemyMaxIndex - 1)
			{
				EnemyAni = EnemyObject.GetComponent<CharacterAnimator>();
				EnemyAni.Idle();
			}
				
			HpLabel.text = GameManager.ChangeMoney(SpecialEnemyHp.ToString()) + "/" + GameManager.ChangeMoney(EnemySpecialMaxHP.ToString());

			return;
		}
		
		bool bLoadSpawn = false;
		// A new main stage is built only when the list is empty. Within a stage only the spawn
		// below runs.
		if (EnemyList.Count == 0)
		{
			if (SpecialEnemyList.Count != 0)
				SpecialEnemyList.Clear();
           
            // Stage data is keyed by TotalDays. A day without a row throws from the dictionary
            // indexer.
            RoundEnemyData = DataReader.Instance.EnemyDataDic[TotalDays];
            RoundGetMoney = BigDecimal.Parse2(RoundEnemyData.BigCOIN);

            if ((bool)ItemList.Instance)
            {
                ItemList.Instance.SendMessage("MsgChangeRoundGetMoney", SendMessageOptions.DontRequireReceiver);
            }

			// Days up to 1500 draw normal monsters, up to 4500 dopple monsters, then super
			// monsters. Each tier jumps eIndex to its start if the cursor is below it and wraps
			// back to that start when the range ends.
			if (TotalDays < 1501)
			{
				for (int i = 0; i < GameManager.MONSTERMAX; i++)
				{
					EnemyList.Add(MonsterList[eIndex]);
					eIndex++;
					
					if (eIndex >= GameManager.NORMAL_MONSTERMAX)
						eIndex = 0;
				}
			}
			else if (TotalDays < 4501)
			{
				if (eIndex < GameManager.NORMAL_MONSTERMAX)
					eIndex = GameManager.NORMAL_MONSTERMAX;
				
				for (int i = 0; i < GameManager.MONSTERMAX; i++)
				{
					EnemyList.Add(MonsterList[eIndex]);
					eIndex++;
					
					if (eIndex >= GameManager.NORMAL_MONSTERMAX + GameManager.DOPPLE_MONSTERMAX)
						eIndex = GameManager.NORMAL_MONSTERMAX;
				}
			}
			else
			{
				if (eIndex < GameManager.NORMAL_MONSTERMAX + GameManager.DOPPLE_MONSTERMAX)
					eIndex = GameManager.NORMAL_MONSTERMAX + GameManager.DOPPLE_MONSTERMAX;
				
				for (int i = 0; i < GameManager.MONSTERMAX; i++)
				{
					EnemyList.Add(MonsterList[eIndex]);
					eIndex++;
					
					if (eIndex >= GameManager.DOPPLE_MONSTERMAX + GameManager.SUPER_MONSTERMAX)
						eIndex = GameManager.NORMAL_MONSTERMAX + GameManager.DOPPLE_MONSTERMAX;
				}
			}
			
			// On boss days the final slot becomes a boss. BossPower counts intervals inside the
			// tier, and the boss index is BossCount + (BossPower / BOSS_INTERVAL) % BossMax. With
			// an interval of 10 and five normal bosses, day 20 gives 10 / 10 % 5 = 1.
			if (TotalDays % GameManager.BOSS_INTERVAL == 0)
			{
                BossDays = true;

                int BossCount = 0;
				int BossMax = BossMonster.Length;
				// Dopple and super tiers subtract 1500 and 4500 so their boss cycle starts at
				// their own first boss.
				int BossPower = TotalDays - GameManager.BOSS_INTERVAL;
				
                if (TotalDays < 1501)
				{
                    BossMax = GameManager.NORMAL_BOSSMAX;
				}
				else if (TotalDays < 4501)
				{
                    BossCount = GameManager.NORMAL_BOSSMAX;
                    BossMax = GameManager.DOPPLE_BOSSMAX;
					BossPower -= 1500;
				}
				else
				{
                    BossCount = GameManager.NORMAL_BOSSMAX + GameManager.DOPPLE_BOSSMAX;
                    BossMax = GameManager.SUPER_BOSSMAX;
					BossPower -= 4500;
				}
				
                EnemyList[GameManager.MONSTERMAX - 1] = BossMonster[BossCount + BossPower / GameManager.BOSS_INTERVAL % BossMax];
			}
			else
			{
				BossDays = false;
			}
			
			// isEnemyIndex is false only on the first round after loading. The saved mid-stage
			// index and HP are used once and then cleared; every later round starts from enemy 0.
			if (!GameManager.isEnemyIndex)
			{
				GameManager.isEnemyIndex = true;
				bLoadSpawn = true;
				
				// A saved mid-stage index is used once and then zeroed.
				if (UserData.GameData.UserDaysIndex != 0)
				{
					EnemyIndex = UserData.GameData.UserDaysIndex;
					UserData.GameData.UserDaysIndex = 0;
				}
				else
				{
					EnemyIndex = 0;
				}
			}
			else
			{
				EnemyIndex = 0;
			}
			
			EnemyMaxIndex = EnemyList.Count;
			
			// A stage with pet 4 present starts with isPetSkill_4 off.
			if (PetDic.ContainsKey(4))
				isPetSkill_4 = false;
		}

		// Keeps the index inside the list, for example after EnemyIndex was set to the max by
		// PlayerDie.
		if(EnemyIndex >= EnemyList.Count)
			EnemyIndex = 0;

		// Snapshot checked by EnemyDie to ignore repeated kill calls.
		OldIndex = EnemyIndex;
		
		if (EnemyObject != null)
			NGUITools.Destroy(EnemyObject);
		
		EnemyObject = NGUITools.AddChild(eStartPoint, EnemyList[EnemyIndex]);
        EnemyObject.layer = 10;
        EnemyObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        EnemyObject.transform.localPosition = new Vector3(0, 0, 0);
        EnemyObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 240, 0));

		// The last slot uses the row's boss HP, times ten when BossDays is still set in this call.
		if (EnemyIndex == EnemyMaxIndex - 1)
		{
            EnemyHp = BigDecimal.Parse2(RoundEnemyData.BigBOSSHP);

            if (BossDays)
            {
                EnemyHp *= (BigDecimal)(10.0M);
            }
        }
		else
		{
            EnemyHp = BigDecimal.Parse2(RoundEnemyData.BigHP);
		}

		EnemyMainMaxHP = EnemyHp;

        // Accessory 3 multiplies HP only on days 1 to 500, after max HP was recorded. The bar
        // ratio can exceed 1 and is clamped.
        sbyte cAC3 = GameManager.AccessaryEquipSlot(3, false);
        if (cAC3 >= 0)
        {
            if(TotalDays <= 500)
                EnemyHp *= (BigDecimal)GameManager.g_aACInfluence[cAC3].mValue;
        }

		// On the first spawn after a load, a saved partial HP replaces the computed HP; every save
		// rewrites it, so later spawns leave it. EnemyMainMaxHP was already recorded above, so the
		// bar still measures against the full value.
		if(bLoadSpawn && UserData.GameData.UserIndexHP != "0")
		{
            EnemyHp = BigDecimal.ParseExponent(UserData.GameData.UserIndexHP);
			UserData.GameData.UserIndexHP = "0";
		}

		HpLabel.text = string.Format("{0}/{1}", GameManager.ChangeMoney(EnemyHp.ToString()), GameManager.ChangeMoney(EnemyMainMaxHP.ToString()));
		
		// The ratio goes through string parsing of both values before the division and is clamped
		// to 0 to 1 for the fill amount.
		BigDecimal HP = new BigDecimal(BigDecimal.ParseExponent(EnemyHp.ToString()));
		BigDecimal MHP = new BigDecimal(BigDecimal.ParseExponent(EnemyMainMaxHP.ToString()));				
		BigDecimal RHP = HP / MHP;
		
		if (RHP < 0)
			RHP = 0;
		
		if (RHP > 1)
			RHP = 1;
		
		HpBar.fillAmount = Convert.ToSingle(RHP.ToString());
		
		BossDays = false;
		
		EnemyAni = EnemyObject.GetComponent<CharacterAnimator>();
		EnemyAni.Idle();			
	}
	
	/// <summary>
	/// On day 101, if pet 1 has no spawned object, marks the first pet bought at level 1 but not
	/// equipped. When the pet list UI exists and the shop list holds id 0, it removes that id and
	/// calls Gacha.Instance.RandomClick.
	/// </summary>
	public void GetFreePet()
	{
		if (TotalDays == 101)
		{
			if (!PetDic.ContainsKey(1))
			{
				UserData.GameData.UserPetInfo[0].PetLevel = 1;
				UserData.GameData.UserPetInfo[0].PetBuy = true;
				UserData.GameData.UserPetInfo[0].PetMax = false;
				UserData.GameData.UserPetInfo[0].PetEquip = false;

				if (PetList.Instance != null)
				{
					if (UserData.GameData.PetShopID.Contains(0))
					{
						UserData.GameData.PetShopID.Remove(0);
						Gacha.Instance.RandomClick();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Starts the hero's walk for the current state. It pans the camera (skipped at END), moves
	/// pets, then tweens lpHeroPoint to the enemy's battle point or the exit. Every walk except one
	/// calls PlayerMoveEnd on arrival; time is 0.8 / CurrentMoveSpeed, so speed 2 gives 0.4
	/// seconds.
	/// </summary>
	public void MovePlayer()
	{
		PlayerAni.Move();
		
		if(GameManager.TVSCENE == TvState.SpecialTv)
		{
			MapMove(SpecialEnemyIndex);
		}
		else
		{
			MapMove(EnemyIndex);
		}

		MovePet();
		
		Hashtable MoveArgs = new Hashtable();

		// A special broadcast that is out of time walks to the second end point with no completion
		// callback, so PlayerMoveEnd is not called.
		if (GameManager.TVSCENE == TvState.SpecialTv 
			&& SpecialTVList.Instance.fBroadcastTime < 1.0f && NOWSTATE == GameState.END)
		{
			MoveArgs.Add("position", DataManager.Instance.pEndPoint2.transform.position);
			MoveArgs.Add("delay", 0.0f);
			MoveArgs.Add("time", 0.8f / GameManager.CurrentMoveSpeed);
			MoveArgs.Add("easetype", iTween.EaseType.linear);
			
            iTween.MoveTo(lpHeroPoint.gameObject, MoveArgs);
            return;
		}

        if (NOWSTATE == GameState.END)
        {
            if ( GameManager.TVSCENE == TvState.MainTv)
            {
                MoveArgs.Add("position", pEndPoint.transform.position);
            }
            else
            {
                MoveArgs.Add("position", DataManager.Instance.pEndPoint2.transform.position);
            }
        }
        else
        {
            if (GameManager.TVSCENE == TvState.MainTv)
            {
                if (NOWSTATE == GameState.Start)
                {
                    // A resumed main round (Start with EnemyIndex above 0) snaps hero and camera
                    // to the previous battle point before walking the last stretch.
                    if (EnemyIndex != 0)
                    {
                        lpHeroPoint.localPosition = pBattlePoint[EnemyIndex - 1].transform.position;
                        CameraObj.transform.localPosition = new Vector3(9.5f + (7.6f * EnemyIndex), 6, -10);
                    }
                }
                MoveArgs.Add("position", pBattlePoint[EnemyIndex].transform.position);
            }
            else
            {
                if (NOWSTATE == GameState.Start)
                {
                    // A special segment starting mid-way snaps hero and pets one slot behind the
                    // distance's slot, at 7.6 units per slot.
                    lpHeroPoint.localPosition = new Vector3(pBattlePoint[0].transform.position.x + (7.6f * ((UserData.GameData.SpecialDistance % GameManager.SPECIALRMAX) - 1)), 0, 0);
                    PetPos.transform.localPosition = new Vector3(pBattlePoint[0].transform.position.x - 1 + (7.6f * ((UserData.GameData.SpecialDistance % GameManager.SPECIALRMAX) - 1)), 0, 0);
                }

                // The special target is battle point 0 shifted 7.6 units per slot: slot 2 gives x
                // + 15.2.
                Vector3 vecPos = new Vector3(pBattlePoint[0].transform.position.x + (7.6f * SpecialEnemyIndex), pBattlePoint[0].transform.position.y, pBattlePoint[0].transform.position.z);

                MoveArgs.Add("position", vecPos);
            }
        }

        MoveArgs.Add("delay", 0.0f); 
        MoveArgs.Add("time", 0.8f / GameManager.CurrentMoveSpeed);
        MoveArgs.Add("easetype", iTween.EaseType.linear);
        MoveArgs.Add("onCompleteTarget", gameObject);
		MoveArgs.Add("onComplete", "PlayerMoveEnd");
		
		iTween.MoveTo(lpHeroPoint.gameObject, MoveArgs);
	}

    /// <summary>
    /// Enemy stopping positions, filled in Awake with one per enemy index.
    /// </summary>
    public List<GameObject> eBattlePoint = new List<GameObject>();
    
	/// <summary>
	/// Places the enemy at its stopping point at once, then plays a rotation tween over 0.8 /
	/// CurrentMoveSpeed whose completion calls EnemyMoveEnd with the enemy object. That callback,
	/// not the placement, marks the enemy ready.
	/// </summary>
	public void MoveEnemy()
	{
        if (GameManager.TVSCENE == TvState.MainTv)
        {
            EnemyObject.transform.localPosition = eBattlePoint[EnemyIndex].transform.localPosition;
        }
        else
        {
            // Special enemies line up 7.6 units apart from eBattlePoint[0], matching the hero's
            // slot offset.
            Vector3 vecPos = new Vector3(eBattlePoint[0].transform.position.x + (7.6f * SpecialEnemyIndex), 0f, 0f);
            EnemyObject.transform.localPosition = vecPos;
        }
	
		Hashtable RotateArgs = new Hashtable();
		RotateArgs.Add("Rotate", new Vector3(0, 230, 0));
		RotateArgs.Add("time", 0.8f / GameManager.CurrentMoveSpeed);
		RotateArgs.Add("easetype", iTween.EaseType.linear);
		RotateArgs.Add("onCompleteTarget", gameObject);
		RotateArgs.Add("onComplete", "EnemyMoveEnd");
		RotateArgs.Add("oncompleteparams", EnemyObject);
		
		iTween.RotateTo(EnemyObject, RotateArgs);
    }

	/// <summary>
	/// iTween completion for hero walks. Arriving at an enemy starts the Battle state and the
	/// attack-check coroutine. Arriving at the exit ends the stage: in the special channel it fades
	/// into the next segment or ends the broadcast; in the main channel it grants a possible raid
	/// ticket, advances days, updates records, may auto-restart the season, and starts the next
	/// round.
	/// </summary>
	public void PlayerMoveEnd()
    {
		if (GameManager.TVSCENE == TvState.SpecialTv)
		{
			// Lobby or unset special state means the walk was part of a transition and is ignored.
			if (GameManager.STVSCENE == SpecialTvState.lobby || GameManager.STVSCENE == 0)
				return;
			
			
			if (NOWSTATE == GameState.END)
			{
				// Reaching the end of the special table ends the broadcast instead of fading on.
				if (UserData.GameData.SpecialDistance >= DataReader.Instance.SpecialDataList.Count)
				{
                    SpecialTVList.Instance.BroadcastEnd(true, true);
					return;
				}

				SpecialFadeInPlay();
			}
			else
			{
				PlayerAni.Idle();
				isPMove = true;
				NOWSTATE = GameState.Battle;
				StartCoroutine("SpecialAttackCheck");
			}
		}
		else
		{
			if (NOWSTATE == GameState.END)
			{				
                // Every RAIDGETTICKET days there is a RAIDTICKETPER in 100 chance of a ticket,
                // since Random.Range(0, 100) returns 0 to 99.
                if (TotalDays % GameManager.RAIDGETTICKET == 0)
                {
                    int iTicketRatio = UnityEngine.Random.Range(0, 100);
                    if (iTicketRatio < GameManager.RAIDTICKETPER)
                    {
                        UserData.GameData.UserRaidTicket += 1;
                        GameUIScene.Instance.RaidTicketSet();
                    }
                }

				if (isJumpDay)
				{
					LuckyDay = 2;
					isJumpDay = false;
				}
				else
				{
					LuckyDay = 1;
				}
                
                // Days advanced also count toward the next floor save through m_iDateChange.
                TotalDays += LuckyDay;

                m_iDateChange += LuckyDay;

                MissionManager.AddStageClearCount(TvState.MainTv, LuckyDay);
                MissionManager.OnChangeStage(TvState.MainTv, TotalDays);

				// Passing the best day ends the death replay, and the best-day records are raised
				// with it.
				if (UserData.GameData.UserNowHighDays < TotalDays)
				{
					UserData.GameData.NGState = false;
					NGIcon.SetActive(false);
                    UserData.GameData.NGIndex = 0;

					UserData.GameData.UserNowHighDays = TotalDays;
					UserData.GameData.UserAccumulateDays += LuckyDay;
					
					if(UserData.GameData.UserHighDays < UserData.GameData.UserNowHighDays)
					{
						UserData.GameData.UserHighDays = UserData.GameData.UserNowHighDays;
					}

					MostDaysLabel.text = UserData.GameData.UserHighDays.ToString();
				}

				// The dopple tier banner plays once per save, the first time day 1501 is reached.
				if (TotalDays == 1501)
				{
					if (!UserData.GameData.isDopple)
					{
						StartCoroutine("DoppleImageAni");
						UserData.GameData.isDopple = true;
					}
				}
				
                // Auto season restart needs every condition: option on, past the target day, no
                // option popup open, a ticket left, and at least the minimum season days. It uses
                // a ticket and ends the season with the multiplier only when more than 300 jewels
                // are held, then returns because SeasonEnd starts the new season itself.
                if (UserData.GameData.bAutoSeasonRestart
                    && TotalDays > UserData.GameData.iAutoSeasonDays
                    && !OptionPopup.Instance
                    && UserData.GameData.iAutoProceedTicket > 0
                    && TotalDays >= GameManager.iMinSeasonDays)
                {
                    if ((--UserData.GameData.iAutoProceedTicket) <= 0)
                    {
                        UserData.GameData.iAutoProceedTicket = 0;
                    }

                    if (GameUIScene.Instance)
				    {
					    GameUIScene.Instance.ApplyAutoProceedTicketCount();
				    }

                    if (UserData.GameData.iAutoSeasonMult > 1 && UserData.GameData.UserJewel > 300)
                    {
                        SeasonEnd(UserData.GameData.iAutoSeasonMult);
                    }
                    else
                    {
                        SeasonEnd(1);
                    }

                    return;
                }

				// Past the last stage row the season restarts without a film reward.
				if (TotalDays > DataReader.Instance.EnemyDataList.Count)
				{
					ReSeasonPlay();
					return;
				}

				if (GameManager.TVSCENE == TvState.MainTv)
				{
					TreasureBoxHide();	
					InitRound();
					CharHpInit(UserData.GameData.Level);
				}
			}
			else
			{				
				// Arrived at an enemy: the coroutine is started by name so
				// StopCoroutine("PlayerAttackCheck") can end it.
				PlayerAni.Idle();
				isPMove = true;
				NOWSTATE = GameState.Battle;
				StartCoroutine("PlayerAttackCheck");
			}
		}
	}
	
	/// <summary>
	/// Completion of the enemy's rotation tween. It marks the enemy ready, ends the move-speed set
	/// effect, refreshes the HP bar for partly damaged enemies such as loaded ones, then hands the
	/// enemy its stage data and starts its attack.
	/// </summary>
	public void EnemyMoveEnd(GameObject obj)
	{
		isEMove = true;

        EnemySc objEnemy = obj.GetComponent<EnemySc>();

        if (isSetEffect5)
        {
            isSetEffect5 = false;
			GameManager.MOVESPEED = CalcPlayerSpeed();
        }
		
		if (GameManager.TVSCENE == TvState.MainTv)
		{
			// Full HP shows a full bar directly. Otherwise the ratio is clamped to 0 to 1, and a
			// zero max gives 0.
			if(EnemyMainMaxHP != EnemyHp)
			{
				BigDecimal RHP = new BigDecimal(0);
				BigDecimal HPdec = new BigDecimal(BigDecimal.ParseExponent(EnemyHp.ToString()));
				BigDecimal MHPdec = new BigDecimal(BigDecimal.ParseExponent(EnemyMainMaxHP.ToString()));
				
				if (MHPdec == 0)
					RHP = 0;
				else
					RHP = HPdec / MHPdec;

				if (RHP < 0)
					RHP = 0;
				
				if (RHP > 1)
					RHP = 1;
				
				HpBar.fillAmount = System.Convert.ToSingle(RHP.ToString());
			}
			else
			{
				HpBar.fillAmount = 1;
			}
		}
		else if (GameManager.TVSCENE == TvState.SpecialTv)
		{
			if(EnemySpecialMaxHP != SpecialEnemyHp)
			{
				BigDecimal RHP = new BigDecimal(0);
				
				BigDecimal HPdec = new BigDecimal(BigDecimal.ParseExponent(SpecialEnemyHp.ToString()));
				BigDecimal MHPdec = new BigDecimal(BigDecimal.ParseExponent(EnemySpecialMaxHP.ToString()));
				
				if (MHPdec == 0)
					RHP = 0;
				else
					RHP = HPdec / MHPdec;
				
				if (RHP < 0)
					RHP = 0;
				
				if (RHP > 1)
					RHP = 1;
				
				HpBar.fillAmount = System.Convert.ToSingle(RHP.ToString());
			}
			else
			{
				HpBar.fillAmount = 1;
			}
		}

		if (GameManager.TVSCENE == TvState.MainTv)
		{
			if (obj.GetComponent<EnemySc>() != null)
			{
                objEnemy.SetInfo(RoundEnemyData);
				objEnemy.Attack();
			}
		}
		else if (GameManager.TVSCENE == TvState.SpecialTv)
		{
        	// Special enemies only attack while the slot is inside the segment.
        	if (SpecialEnemyIndex < SpecialEnemyMaxIndex)
            {
                if (obj.GetComponent<EnemySc>() != null)
                {
                    objEnemy.SetInfo(SpecialEnemyData);
                    objEnemy.Attack();
                }
            }
		}

		isPetSkill_3 = false;
    }

    /// <summary>
    /// Polls every 0.1 seconds while the state is Battle. It deals no damage itself: it starts the
    /// attack animation while the enemy is ready and alive, and calls EnemyDie once EnemyHp is zero
    /// or below while the hero's HP bar is above zero. It may call EnemyDie several times for one
    /// enemy; the OldIndex check there absorbs the repeats.
    /// </summary>
    IEnumerator PlayerAttackCheck()
    {
		while (NOWSTATE == GameState.Battle)
		{    
			if (isEMove)
			{
				if ( EnemyHp > 0 && isEMove)
                {
					if (PlayerAni.AniState != CharacterAnimator.AnimatorState.Attack)
						PlayerAni.Attack();
				}
				
				if (EnemyHp <= 0)
				{
					if (CharHpBar.fillAmount > 0)
					{
						EnemyDie();
					}
				}
			}
			else
			{
				PlayerAni.Move();
			}
			
			yield return new WaitForSeconds(0.1F);
		}
    }
    
	/// <summary>
	/// Special-channel version of PlayerAttackCheck. It calls EnemyDie on zero HP without checking
	/// the hero's HP bar.
	/// </summary>
	IEnumerator SpecialAttackCheck()
	{
		while (NOWSTATE == GameState.Battle)
		{    
			if (isEMove)
			{
				if (SpecialEnemyHp > 0 && isEMove)
				{
					if (PlayerAni.AniState != CharacterAnimator.AnimatorState.Attack)
						PlayerAni.Attack();
				}
				
				if (SpecialEnemyHp <= 0)
				{
					EnemyDie();
				}
			}
			else
			{
				PlayerAni.Move();
			}
			
			yield return new WaitForSeconds(0.1F);
		}
	}

	/// <summary>
	/// Handles a kill. Pets walk, and costume set rolls may heal or speed the hero. In the main
	/// channel it gives experience, coin and pet film, advances EnemyIndex, and either spawns the
	/// next enemy or pays the stage-end rewards, may save, and walks the hero out. The special
	/// channel advances slot and distance and pays indemnity film at segment end.
	/// </summary>
	public void EnemyDie()
	{
        int iPetCount = DataReader.Instance.PetDataList.Count;
        // Pet ids run from 1 to the pet table count, matching PetDic's keys.
        for (int i = 0; i < iPetCount; ++i)
        {
			if (PetDic.ContainsKey(i + 1))
			{
				PetDic[i + 1].GetComponent<PetSc>().ObjectAni.Move();
			}
		}

		bool isHeal = false;

		if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDHP))
		{
			// Each set effect rolls 0 to 99 against a percent from SETVALUE0, so a value of 30
			// succeeds 30 times in 100.
			int Ratio = UnityEngine.Random.Range(0, 100);

			if (Ratio < GameManager.SETVALUE0[3])
			{				
				isHeal = true;
			}
		}

        if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDMOVSPD))
        {
            int Ratio = UnityEngine.Random.Range(0, 100);

            if (Ratio < GameManager.SETVALUE0[5])
            {
                isSetEffect5 = true;
				GameManager.MOVESPEED = CalcPlayerSpeed();
            }
        }
		
		// The heal animation only starts if one is not already running.
		if (isHeal && !GameUIScene.Instance.isHealSkill)
		{
			GameUIScene.Instance.StartSkillAni3();
		}

        if (GameManager.TVSCENE == TvState.MainTv)
        {
	        // Ignores repeat calls for an enemy already counted; OldIndex only catches up when the
	        // next enemy spawns.
	        if (OldIndex != EnemyIndex)
		        return;

            // A dead hero earns nothing, and the index does not advance.
            if (CharHpBar.fillAmount > 0)
            {
                // Experience multiplier from the base rate, death replay bonus and pet buff. With
                // 1, 3 and 2 each kill gives six times the table experience.
                float addExp = GameManager.GETEXP * UserData.GameData.NG_EXP * GameManager.PETEXP;

                if (EnemyIndex == EnemyMaxIndex - 1)
                {
                    // The last enemy of the stage uses the boss experience column.
                    BigDecimal getExp = BigDecimal.Parse2(RoundEnemyData.BigBOSSExp) * new BigDecimal(BigDecimal.ParseExponent(addExp.ToString()));

                    // Cloak slot 2 adds its value as a percent: 20 turns 100 experience into 120.
                    UserData.UserCloak Cloak = GameManager.lpCurrentHero.aCloakEquipInfo[2];
                    if (Cloak.CloakEquip)
                    {
                        decimal val = Cloak.Value;

                        decimal val2 = GameManager.GetCloakValue(val, "3");

                        var effectExp = getExp * (BigDecimal)val2 * (BigDecimal)0.01M;
                        CharExp(getExp + effectExp);
                        FontManager.Instance.CreateFont(0, 6, (getExp + effectExp).ToString(), true);
                    }
                    else
                    {
                        CharExp(getExp);
                        FontManager.Instance.CreateFont(0, 6, getExp.ToString(), true);
                    }
                }
                else
                {
                    BigDecimal getExp = BigDecimal.Parse2(RoundEnemyData.BigExp) * new BigDecimal(BigDecimal.ParseExponent(addExp.ToString()));

                    UserData.UserCloak Cloak = GameManager.lpCurrentHero.aCloakEquipInfo[2];
                    if (Cloak.CloakEquip)
                    {
                        decimal val = Cloak.Value;

                        BigDecimal val2 = GameManager.GetCloakValue(val, "3");

                        var effectExp = getExp * val2 * (BigDecimal)0.01M;
                        CharExp(getExp + effectExp);
                        FontManager.Instance.CreateFont(0, 6, (getExp + effectExp).ToString() , true);
                    }
                    else
                    {
                        CharExp(getExp);
                        FontManager.Instance.CreateFont(0, 6, getExp.ToString(), true);
                    }
                }

                // The index moves before rewards, so the replay checks below compare against the
                // next enemy's index.
                EnemyIndex += 1;
                PlayerAni.Move();

                decimal addCoin = new decimal(GameManager.GETCOIN);

                // A replay at or past the best day ends once the hero passes the enemy where they
                // died.
                if (UserData.GameData.NGState && UserData.GameData.UserNowHighDays <= TotalDays && EnemyIndex >= UserData.GameData.NGIndex)
                {
                    UserData.GameData.NGState = false;
                }

                // Coin is paid only outside replay and past the death index. The amount is
                // RoundGetMoney times the coin stat and GETCOIN, times accessory 5 if worn,
                // doubled while auto weapon upgrade is on: 100 base with stat 1.5 and auto upgrade
                // gives 300.
                if (UserData.GameData.NGState == false && EnemyIndex >= UserData.GameData.NGIndex + 1)
                {          
                    UserData.GameData.NG_EXP = 1;
                    NGExpObj.SetActive(false);

                    BigDecimal AddUserCoin2 = RoundGetMoney * (BigDecimal)GameManager.UserStat[(int)USERSTAT.COIN] * (BigDecimal)addCoin;

                    sbyte cAC5 = GameManager.AccessaryEquipSlot(5, false);
                    if (cAC5 >= 0)
                    {
                        AddUserCoin2 *= (BigDecimal)GameManager.g_aACInfluence[cAC5].mValue;
                    }

                    if (UserData.GameData.bAutoWeaponUpgrade)
                    {
                        AddUserCoin2 *= (BigDecimal)2;
                    }

                    UserCoin += AddUserCoin2;

                    if (GameManager.tState == TechType.Normal)
                    {
                        FontManager.Instance.CreateFont(0, 3, AddUserCoin2.ToString(), true);
                    }

                    EffectManagerSc.Instance.DropCoinEffect(Instance.MapObjcet.transform, EnemyObject.transform, false);
                }

                BigDecimal AddUserFilm = 0;
                // Pet 5 film on non-final kills is added here, doubled during the film buff. On
                // the final kill it is added through AddFilmCount instead.
                if (PetDic.ContainsKey(5))
                {
                    if(!UserData.GameData.NGState && EnemyIndex >= UserData.GameData.NGIndex + 1)
					{
                        AddUserFilm = PetDic[5].GetComponent<PetSc>().SubPet3Skill();
                    
                        if (EnemyIndex != EnemyMaxIndex)
                        {
                            BigDecimal iAddFilm = AddUserFilm;
                            if (UserData.GameData.rSlateX2LimitUtcTime.Ticks > 0)
                            {
                                iAddFilm *= (BigDecimal)2;
                            }

                            UserFilm += iAddFilm;
                            if (AddUserFilm > 0)
                            {
                                FontManager.Instance.CreateFont(0, 4, iAddFilm.ToString(), true);
                            }
                        }
                    }
                }

                ReTextLabel();

                // Stage finished: stage-end pet skills, jump-day animation, treasure box, film,
                // jewels and gifticons, then the walk out.
                if (EnemyIndex == EnemyMaxIndex)
                {
                    if (GameManager.TVSCENE == TvState.MainTv && !UserData.GameData.NGState)
                    {
                        if (PetDic.ContainsKey(9))
                        {
                            PetDic[9].GetComponent<PetSc>().SubPet9Skill();
                        }
                        else
                        {
                            isLuckyBox = false;
                        }

                        if (PetDic.ContainsKey(10))
                        {
                            PetDic[10].GetComponent<PetSc>().SubPet10Skill();
                        }
                    }

                    if (isJumpDay && GameManager.tState == TechType.Normal)
                    {
                        GameUIScene.Instance.StartSkillAni();
                    }

                    // A box only pays out when one was rolled for the day and isLuckyBox is still
                    // set.
                    if (BoxState != ResultBox.Default && isLuckyBox)
                    {
                        if (BoxState == ResultBox.Normal)
                        {
                            if (TreasureBox)
                            {
                                TreasureBox.GetComponent<TreasureBoxSc>().SetInfo(1);
                                TreasureBox.GetComponent<TreasureBoxSc>().GetGoodsPopup();
                            }
                        }
                        else if (BoxState == ResultBox.Rare)
                        {
                            if (RareTreasureBox)
                            {
                                RareTreasureBox.GetComponent<TreasureBoxSc>().SetInfo(2);
                                RareTreasureBox.GetComponent<TreasureBoxSc>().GetGoodsPopup();
                            }
                        }
                    }

                    // Stage film is UserGetFilm plus any pet 5 film, doubled during the film buff.
                    // Jewels and gifticons come from BonusJewel and BonusGifticon for the day.
                    if (!UserData.GameData.NGState)
                    {
						BigDecimal AddFilmCount = UserGetFilm + AddUserFilm;

                        if (UserData.GameData.rSlateX2LimitUtcTime.Ticks > 0 )
                        {
                            AddFilmCount *= (BigDecimal)2;
                        }

                        UserFilm += AddFilmCount;
                        FontManager.Instance.CreateFont(0, 4, AddFilmCount.ToString(), true);

                        EffectManagerSc.Instance.DropFilmEffect(Instance.MapObjcet.transform, EnemyObject.transform, false);

                        int AddUserJewel = BonusJewel(TotalDays);
                        UserData.GameData.UserJewel += AddUserJewel;

                        if(AddUserJewel != 0)
                            EffectManagerSc.Instance.DropJewelEffect(Instance.MapObjcet.transform, EnemyObject.transform, false);

                        int AddUserGitfcon = BonusGifticon(TotalDays);
                        UserData.GameData.SpecialCoin += AddUserGitfcon;

                        if(AddUserGitfcon != 0)
                            FontManager.Instance.CreateFont(0, 13, AddUserGitfcon.ToString(), true);
                    }

					ReTextLabel();
                    NGUITools.Destroy(EnemyObject);

					NOWSTATE = GameState.END; 	
                    
                    
                    // Floor saves happen after more than 50 stage changes and over 300 seconds
                    // since the last UpdateSaveTime.
                    if( m_iDateChange > 50 && Time.time - m_fPrevSaveTime > 300.0f )
                    {
                        m_iDateChange = 0;
                        DataManager.SaveUserData(SAVEPOINT.FLOOR, false, true);
                    }

					// With state END, MovePlayer sends the hero to the exit, and PlayerMoveEnd
					// then advances the day.
					MovePlayer();	
                    StopCoroutine("PlayerAttackCheck");
                }
                else
                {
                    // isEMove is cleared so the coroutine plays Move until the new enemy's
                    // rotation tween ends.
                    isEMove = false;
                    
                    EnemySetting(EnemyIndex);
                    MovePlayer();
                    MoveEnemy();
                }
            }
        }
		else if (GameManager.TVSCENE == TvState.SpecialTv)
		{
			// Same repeat guard as the main channel, using OldSIndex.
			if(OldSIndex != SpecialEnemyIndex)
				return;

			SpecialEnemyIndex += 1;
			PlayerAni.Move();

            // Distance stops at the table size, the value PlayerMoveEnd treats as the end of the
            // broadcast.
            if (UserData.GameData.SpecialDistance < DataReader.Instance.SpecialDataList.Count)
            {
                UserData.GameData.SpecialDistance += 1; 
            }
			GameUIScene.Instance.SpecialDistanceLabel(UserData.GameData.SpecialDistance);
			
			if (SpecialTVList.Instance != null)
			{
				SpecialTVList.Instance.RenewalMission();
				SpecialTVList.Instance.SetCutBar(UserData.GameData.SpecialDistance);
			}
			
			// Segment end: the box slot has been passed, and indemnity film is paid from the row
			// just beaten.
			if (SpecialEnemyIndex == SpecialEnemyMaxIndex)
			{
				NGUITools.Destroy(EnemyObject);
				//코루틴의 종료.
				NOWSTATE = GameState.END;

                if (SpecialTVList.Instance != null)
                {
                    SpecialTVList.Instance.UpdateSlateText();
                }

                // Distance was already incremented, so key distance + 9999 is 10000 + the old
                // distance, the row that was fought.
                SpecialTVData CurrentMaxEnemy = DataReader.Instance.SpecialDataDic[UserData.GameData.SpecialDistance + 9999];
                GetFilm = CurrentMaxEnemy.Indemnity;                 

                if (GetFilm > 0)
				{	
                  
					if (UserData.GameData.rSlateX2LimitUtcTime.Ticks > 0 )
					{
						GetFilm *= 2;
					}
					
					UserFilm += GetFilm;
					FontManager.Instance.CreateFont(0, 4, GetFilm.ToString(), true);
					
					GetFilm = 0;

					// Film just rose, so a pending auto treasure upgrade gets a chance unless one
					// is already scheduled.
					if (GameManager.iAutoUpgradeTreasure >= 0 && !IsInvoking("CheckAutoTreasureUpgrade"))
					{
						CheckAutoTreasureUpgrade();
					}
				}
				
				MovePlayer();	
		        StopCoroutine("SpecialAttackCheck");
			}
			else
			{
				isEMove = false;
				EnemySetting(SpecialEnemyIndex);
				MovePlayer();
		        MoveEnemy();
			}
		}
    }
	
	/// <summary>
	/// Pans the camera, not the map, to battle point Index at 7.6 units per point from x = 9.5.
	/// Both channel branches compute the same position. Skipped once the stage has ended.
	/// </summary>
	public void MapMove(int Index)
	{
		if (NOWSTATE == GameState.END)
			return;

		Hashtable MoveArgs = new Hashtable();
		if (GameManager.TVSCENE == TvState.SpecialTv)
		{
			MoveArgs.Add("position", new Vector3 (9.5f + (7.6F * Index), 6, -10));
		}
		else
		{
			MoveArgs.Add("position", new Vector3(9.5f + (7.6F * Index), 6, -10));
		}
			
		MoveArgs.Add("isLocal",true);
		
		MoveArgs.Add("easetype", iTween.EaseType.linear);
		MoveArgs.Add("time", 0.8f / GameManager.CurrentMoveSpeed);
		
		iTween.MoveTo(CameraObj, MoveArgs);
	}
	
	/// <summary>
	/// Fades the screen in over 0.4 / CurrentMoveSpeed and calls FadeInEnd when fully covered.
	/// InitRound, PlayerDie and the channel exits start a new round through this.
	/// </summary>
	public void FadeInPlay()
	{
		Hashtable Aniarguments = new Hashtable();
		Aniarguments.Add("from", 0.0f);
		Aniarguments.Add("to", 1.0f);
		Aniarguments.Add("onupdateTarget", gameObject);
		Aniarguments.Add("onupdate", "FadeValue");
		Aniarguments.Add("onCompleteTarget", gameObject);
		Aniarguments.Add("onComplete", "FadeInEnd");
		Aniarguments.Add("time", 0.4f / GameManager.CurrentMoveSpeed);
		
		iTween.ValueTo(gameObject, Aniarguments);		
	}

	/// <summary>
	/// iTween update callback shared by every fade; sets the cover's alpha.
	/// </summary>
	public void FadeValue(float value)
	{
		FadeImage.alpha = value;
	}
	/// <summary>
	/// Runs when the screen is covered. On day 101 in the main channel, while the first pet is not
	/// bought, it opens the free-pet story popup and stops with the screen covered. Otherwise it
	/// starts uncovering and sets up and starts the next round behind the fade.
	/// </summary>
	public void FadeInEnd()
	{
		if (GameManager.TVSCENE == TvState.MainTv)
		{
			if (!UserData.GameData.UserPetInfo[0].PetBuy)
			{
				if (TotalDays == 101)
				{
					GameManager.GETPETSTATE = GameManager.GetPetType.FREE;
					PopupControl.Instance.MercenaryStoryPopup();
					return;
				}
			}
		}

		FadeOutPlay();

		RoundSet();

        ResetPetPos();
        MovePlayer();
        MoveEnemy();
	}

	#region ###Special Room###
	/// <summary>
	/// Special-channel fade-in of 0.8 / CurrentMoveSpeed that ends in SpecialFadeInEnd.
	/// </summary>
	public void SpecialFadeInPlay()
	{
		Hashtable Aniarguments = new Hashtable();
		Aniarguments.Add("from", 0.0f);
		Aniarguments.Add("to", 1.0f);
		Aniarguments.Add("onupdateTarget", gameObject);
		Aniarguments.Add("onupdate", "FadeValue");
		Aniarguments.Add("onCompleteTarget", gameObject);
		Aniarguments.Add("onComplete", "SpecialFadeInEnd");
		Aniarguments.Add("time", 0.8f / GameManager.CurrentMoveSpeed);
		
		iTween.ValueTo(gameObject, Aniarguments);
	}
	
	/// <summary>
	/// Starts the next special segment behind the fade, or ends the broadcast if the table end was
	/// reached. Any leftover main enemies and the old enemy object are dropped first, because
	/// EnemySetting does not destroy it for slot 0.
	/// </summary>
	public void SpecialFadeInEnd()
	{
		FadeOutPlay();
		
		if (UserData.GameData.SpecialDistance >= DataReader.Instance.SpecialDataList.Count)
		{
            SpecialTVList.Instance.BroadcastEnd(true, true);
			return;
		}
		
		if (EnemyList.Count != 0)
			EnemyList.Clear();
			
		NGUITools.Destroy(EnemyObject);
		
		SpecialTvRoundSet();

		ResetPetPos();
		MapObjcet.transform.localPosition = new Vector3 (0,0,0);
		
		// Slot 0 places the hero at the distance's slot, later slots one slot behind, so the walk
		// covers one step.
		if(SpecialEnemyIndex == 0)
		{
			lpHeroPoint.localPosition = new Vector3(pBattlePoint[0].transform.position.x + (7.6f * (UserData.GameData.SpecialDistance % GameManager.SPECIALRMAX)), 0, 0);
		}
		else
		{
			lpHeroPoint.localPosition = new Vector3(pBattlePoint[0].transform.position.x + (7.6f * ((UserData.GameData.SpecialDistance % GameManager.SPECIALRMAX) - 1)), 0, 0);
		}

		CameraObj.transform.localPosition = new Vector3(9.5f + (7.6f * (UserData.GameData.SpecialDistance % GameManager.SPECIALRMAX)), 6, -10);
		MovePlayer();
		MoveEnemy();
	}
	#endregion
	
	/// <summary>
	/// Uncovers the screen and starts a new main round at once, without waiting for a fade-in.
	/// </summary>
	public void ReFadePlay()
	{
		FadeOutPlay();
		RoundSet();

		ResetPetPos();

        MovePlayer();
        MoveEnemy();
	}


    /// <summary>
    /// Fades the cover out over 0.5 / CurrentMoveSpeed. After leaving a side channel it first
    /// restores the main menu list on the treasure tab.
    /// </summary>
    public void FadeOutPlay()
    {
        if (isClose)
        {
            GameUIScene.Instance.OnOffMainList(true);
            GameUIScene.Instance.SetListActive(GameUIScene.Menu.TREASURE);
            isClose = false;
        }

        Hashtable Aniarguments = new Hashtable();
        Aniarguments.Add("from", 1.0f);
        Aniarguments.Add("to", 0.0f);
        Aniarguments.Add("onupdateTarget", gameObject);
        Aniarguments.Add("onupdate", "FadeValue");
        Aniarguments.Add("time", 0.5f / GameManager.CurrentMoveSpeed);

        iTween.ValueTo(gameObject, Aniarguments);
    }

    public void FadeEnd()
    {
    }
	
	#region ###Special Room###
	#region ++Scene++
	/// <summary>
	/// Goes to the special lobby only when already in the special channel.
	/// </summary>
	public void EndSpecialTv()
	{
        if (GameManager.TVSCENE == TvState.SpecialTv)
        {
            SpecialLobby();
        }
	}

	/// <summary>
	/// Returns from the special channel to the main channel. It restores the season timer and hero
	/// info, hides the special map, shows the weapon again, respawns pets for the main channel, and
	/// fades into a fresh main round. The UI list is restored later by FadeOutPlay through isClose.
	/// </summary>
	public void CloseSpecialTv()
	{
        isClose = true;

		GameManager.TVSCENE = TvState.MainTv;
		GameManager.eSpecialTVQuit = SPECIALTVQUIT.NONE;

        if( SeasonSpand )
        {
            SeasonSpand.transform.parent.gameObject.SetActive(true);
        }

		SpecialMapObj.transform.localPosition = new Vector3 (200,0,0);
		SpecialMapObj.gameObject.SetActive(false);

		SetCharInfo();
		PlayerAni.Idle();

		SetPlayerDamage();
		PlayerWeaponObject.SetActive(true);
        SetPet();

		Instance.FadeInPlay();
		
		UserCoinLabel.text = GameManager.ChangeMoney(UserCoin.ToString());

		SoundManagerSc.SetSoundSource(SoundManagerSc.SoundType.DRAGON_BGM, true);
	}
	#endregion
	#endregion
	/// <summary>
	/// Runs the automatic purchases that are switched on (weapon upgrades, quest buys, treasure
	/// upgrades), refreshes the currency labels, then refreshes the open menu through
	/// UpdateGetCoin. UpdateGetCoin calls back here after a successful purchase, which repeats
	/// until nothing more can be bought because each pass spends coin.
	/// </summary>
	public void ReTextLabel()
	{		
		if (UserData.GameData.bAutoWeaponUpgrade && AutoWeaponUpgrade())
		{
			if (GameUIScene.Instance.MenuIndex == GameUIScene.Menu.WEAPON)
			{
				if (WeaponList.Instance != null)
				{
					WeaponList.Instance.SetObjectList();
				}
			}
		}
		
		// Called only for its purchases; the result needs no extra handling here.
		if (UserData.GameData.bAutoQuestProceed && AutoQuestProceed())
		{
		}
		
		if (GameManager.iAutoUpgradeTreasure >= 0 && !IsInvoking("CheckAutoTreasureUpgrade"))
		{
			CheckAutoTreasureUpgrade();
		}

		UserCoinLabel.text = GameManager.ChangeMoney(UserCoin.ToString());
		UserJewelLabel.text = UserData.GameData.UserJewel.ToString("N0");
		UserFilmLabel.text = GameManager.ChangeMoney(UserFilm.ToString());
		UserHonorLabel.text = (UserData.GameData.UserHonor < 100000)? UserData.GameData.UserHonor.ToString() : GameManager.ChangeMoney(UserData.GameData.UserHonor.ToString());
		FanLetter.text = (UserData.GameData.SpecialCoin < 100000)? UserData.GameData.SpecialCoin.ToString() : GameManager.ChangeMoney(UserData.GameData.SpecialCoin.ToString());
		
		UpdateGetCoin();
	}

	/// <summary>
	/// Raid-screen version of ReTextLabel. It skips the coin label and UpdateGetCoin, and falls
	/// back to ReTextLabel when an automatic purchase happened.
	/// </summary>
	public void RaidTextLabel()
	{
		if (UserData.GameData.bAutoWeaponUpgrade && AutoWeaponUpgrade())
		{
            ReTextLabel();
		}
		
		if (UserData.GameData.bAutoQuestProceed && AutoQuestProceed())
		{
            ReTextLabel();
        }
		
		
		if (GameManager.iAutoUpgradeTreasure >= 0 && !IsInvoking("CheckAutoTreasureUpgrade"))
		{
			CheckAutoTreasureUpgrade();
		}

		UserJewelLabel.text = UserData.GameData.UserJewel.ToString("N0");
		UserFilmLabel.text = GameManager.ChangeMoney(UserFilm.ToString());
		UserHonorLabel.text = (UserData.GameData.UserHonor < 100000)? UserData.GameData.UserHonor.ToString() : GameManager.ChangeMoney(UserData.GameData.UserHonor.ToString());
		FanLetter.text = (UserData.GameData.SpecialCoin < 100000)? UserData.GameData.SpecialCoin.ToString() : GameManager.ChangeMoney(UserData.GameData.SpecialCoin.ToString());
	}

	/// <summary>
	/// Refreshes the quest list and the panel of the open menu. A successful automatic purchase
	/// instead goes through ReTextLabel, which calls back here.
	/// </summary>
	public void UpdateGetCoin()
	{
		if (UserData.GameData.bAutoWeaponUpgrade && AutoWeaponUpgrade())
		{
            ReTextLabel();
			return;
		}

        if (UserData.GameData.bAutoQuestProceed && AutoQuestProceed())
        {
            ReTextLabel();
        }
        
		
		QuestList.Instance.RenewalObject();
		
		if (GameUIScene.Instance.MenuIndex == GameUIScene.Menu.WEAPON)
		{
			if (WeaponList.Instance != null)
			{
				WeaponList.Instance.RenewalObject();
			}
		}
		else if (GameUIScene.Instance.MenuIndex == GameUIScene.Menu.TREASURE)
		{
			if (TreasureList.Instance != null)
			{
				TreasureList.Instance.RenewalObject();
			}
		}
		else if (GameUIScene.Instance.MenuIndex == GameUIScene.Menu.PET)
		{
			if (PetList.Instance != null)
			{
				PetList.Instance.RenewalObject();
			}
		}
        else if (GameUIScene.Instance.MenuIndex == GameUIScene.Menu.PDSKILL)
		{
			if (PDSkillList.Instance != null)
			{
				PDSkillList.Instance.RenewalObject();
			}
		}
		
		GameUIScene.Instance.CheckEnabeTreasureUp();
	}
	
	/// <summary>
	/// Rebuilds PlayerDamage. The special channel uses weapon 1 level 0. Other channels use the
	/// channel's weapon from ChannelWeaponSelect, the tower upgrade bonus and cloak 5. All channels
	/// then apply the awaken skill and the hero's attack factor.
	/// </summary>
	public void SetPlayerDamage()
	{
		if (GameManager.TVSCENE == TvState.SpecialTv)
		{
			ClassData ClassInfo = DataReader.Instance.ClassDataDic[UserData.GameData.Class];
			
			PlayerDamage = DataReader.Instance.WeaponDataDic[1].info[0].BigDamage;
		}
		else
		{
			UserData.UserCloak Cloak;

            int iWeaponIndex, iWeaponLevel;
            ChannelWeaponSelect(out iWeaponIndex, out iWeaponLevel);
            
			PlayerDamage = DataReader.Instance.WeaponDataDic[iWeaponIndex].info[iWeaponLevel].BigDamage;
			
			if (GameManager.TVSCENE == TvState.TowerTv)
			{
				TowerUpgradeData CurrentLevel = DataReader.Instance.FindTowerUpgradeData(0, UserData.GameData.iTowerModeWeaponUpgrade);
				if (CurrentLevel != null)
				{
					// Tower bonus is fIncrease per upgrade level: base 100 with 0.1 and level 3
					// becomes 130.
					PlayerDamage += PlayerDamage * (BigDecimal)(CurrentLevel.fIncrease * UserData.GameData.iTowerModeWeaponUpgrade);
				}
			}

			
			BigDecimal Cloak5 = 0;
			Cloak = GameManager.lpCurrentHero.aCloakEquipInfo[5];
			if (Cloak.CloakEquip)
			{
				if (Cloak.Value > 0)
				{
					decimal val = Cloak.Value;
					
					decimal val2 = GameManager.GetCloakValue(val, "6");

					// Cloak 5 adds its value as a percent of the weapon damage.
					Cloak5 = PlayerDamage * (BigDecimal)val2 * (BigDecimal)0.01M;
				}
			}
			
			PlayerDamage += Cloak5;
        }

        // Awaken skill value is a percent: 20 multiplies damage by 1.2.
        PlayerDamage *= new SharpBag.Math.BigDecimal(1 + ( PDSkillHelper.StatValue(PDSKILL.AWAKEN, 0, GameManager.lpCurrentHero.eHero) / 100f ));
        PlayerDamage *= new SharpBag.Math.BigDecimal(GameManager.lpCurrentHero.StatFactor(HEROABILITY.ATTACK));
	}

	/// <summary>
	/// Per-hit damage before crits and hit-time multipliers. PlayerDamage is scaled by the damage
	/// stat, class attack bonus (attack / 1000, so 200 gives 1.2), damage-add stat, ability and
	/// costume attack bonus, and ATKPOWER. Cloaks 7 and 0 adjust this further.
	/// </summary>
	public BigDecimal GetPlayerDamage(bool bApplyModeBonus)
	{
        ClassData ClassInfo = DataReader.Instance.ClassDataDic[UserData.GameData.Class];

        decimal ModeMultiple = 1.0M + ((decimal)ClassInfo.Attack / 1000.0M);
        
        decimal AbilityMultiple = UserData.GameData.UserAbility[(int)USERABIL.DAMAGE] + ((decimal)GameManager.CostumeUpgradeValue(GameManager.lpCurrentHero.aCostumeEquipInfo[0].ID, ABILITYTYPE.ATTACK, UserData.GameData.eCurrentHero) * 0.01M);
        
        BigDecimal TotalDamage = PlayerDamage;

		UserData.UserCloak Cloak = GameManager.lpCurrentHero.aCloakEquipInfo[7];
		if (Cloak.CloakEquip)
		{
			if (Cloak.Value > 0)
			{
				decimal val = Cloak.Value;
				
				decimal val2 = GameManager.GetCloakValue(val, "8");
				
				// Cloak 7 raises the damage-add stat by its percent of the part above 1: 1.5 with
				// 50 percent becomes 1.75.
				decimal DmgAddAboveOne = GameManager.UserStat[(int)USERSTAT.DMGADD] - 1.0M;
				
				decimal val3 = DmgAddAboveOne * val2 * 0.01M;
				
				TotalDamage = PlayerDamage * (BigDecimal)GameManager.UserStat[(int)USERSTAT.DAMAGE] * (BigDecimal)ModeMultiple * (BigDecimal)(GameManager.UserStat[(int)USERSTAT.DMGADD] + val3) * (BigDecimal)AbilityMultiple * (BigDecimal)GameManager.ATKPOWER;
			}
			else
			{
				TotalDamage = PlayerDamage * (BigDecimal)GameManager.UserStat[(int)USERSTAT.DAMAGE] * (BigDecimal)ModeMultiple * (BigDecimal)GameManager.UserStat[(int)USERSTAT.DMGADD] * (BigDecimal)AbilityMultiple * (BigDecimal)GameManager.ATKPOWER;
			}
		}
		else
		{
			TotalDamage = PlayerDamage * (BigDecimal)GameManager.UserStat[(int)USERSTAT.DAMAGE] * (BigDecimal)ModeMultiple * (BigDecimal)GameManager.UserStat[(int)USERSTAT.DMGADD] * (BigDecimal)AbilityMultiple * (BigDecimal)GameManager.ATKPOWER;
		}
        
		Cloak = GameManager.lpCurrentHero.aCloakEquipInfo[0];
        if (Cloak.CloakEquip)
        {
            decimal AddValue = Cloak.Value;
            
            decimal val2 = GameManager.GetCloakValue(AddValue, "1");
            
            if (val2 > 0)
            {
                // Cloak 0 adds its percent to the finished damage.
                TotalDamage = TotalDamage + (TotalDamage * (BigDecimal)val2 * (BigDecimal)0.01M);
            }
        }

        return TotalDamage;
	}

	/// <summary>
	/// Movement speed multiplier from ability 4, plus the set effect bonus while isSetEffect5 is
	/// on, plus the move buff item's Value0 as a percent: ability 1.2 with a buff of 30 gives 1.5.
	/// Static and Instance-checked so other code can call it before the scene exists.
	/// </summary>
	public static float CalcPlayerSpeed()
	{
		float MoveSpeed = 1.0F;
		
		MoveSpeed *= System.Convert.ToSingle(UserData.GameData.UserAbility[4]);
		
		if (Instance != null)
		{
			if (Instance.isSetEffect5)
			{
				MoveSpeed += GameManager.SETVALUE1[5];
			}
		}

        if (GameUIScene.Instance && GameUIScene.Instance.isMoveBuff)
        {
            ItemData MoveSkill = DataReader.Instance.ItemDataList[4];
            MoveSpeed += MoveSkill.Value0 * 0.01f;
        }

		return MoveSpeed;
	}
	
	
	/// <summary>
	/// Damages to enemy.
	/// </summary>
	public void DamageToEnemy()
	{
        // One hero attack. Tower hits go to TowerMode. Raid hits fill the raid gauge and finish
        // the raid when it is full. Main and special hits roll crit and set effects and lower the
        // enemy's HP, then update the bar, label and damage text. In the raid, the later hit block
        // still rolls crit and the set counter but changes no HP.
        if (GameManager.TVSCENE == TvState.TowerTv)
        {
            TowerMode.Instance.PlayerHitEnemy();
            return;
        }
		
		BigDecimal Damage = GetPlayerDamage(GameManager.TVSCENE != TvState.MainTv);

        // Accessory 7's strength depends on the count of maxed, equipped pets, and its slot
        // multiplies damage only while that count is above zero.
        sbyte cAC7 = GameManager.AccessaryEquipSlot(7, false);
        if (cAC7 >= 0)
        {
            ACMultiple = SubPetCount();
            GameManager.ChangeAC7Value(ACMultiple, cAC7);
           
            if (ACMultiple > 0)
            {
                iACMultySlot = cAC7;
            }
            else
            {
                iACMultySlot = -1;
            }
        }
        else
        {
            iACMultySlot = -1;
        }
		
		if (GameManager.TVSCENE == TvState.RaidTv)
        {
            EffectManagerSc.Instance.Hit(RaidBossObj);

            bool isCri = CriCheck();

            HitShaderPlay(EnemyObject);

            ClassData ClassInfo = DataReader.Instance.ClassDataDic[UserData.GameData.Class];

            if (isCri)
            {
                // A crit multiplies by 1 + crit-damage stat + class critical / 1000, then by the
                // berserker skill percent.
                Damage *= (BigDecimal)(GameManager.UserStat[(int)USERSTAT.CDMG] + 1.0M + ((decimal)ClassInfo.Critical / 1000.0M));

                Damage *= new SharpBag.Math.BigDecimal(1 + (PDSkillHelper.StatValue(PDSKILL.BERSERKER, 0, GameManager.lpCurrentHero.eHero) / 100f));
            }

            if (iACMultySlot >= 0)
            {
                Damage *= (BigDecimal)GameManager.g_aACInfluence[iACMultySlot].mValue;
            }
            Damage *= GameManager.COSTUMEUPGRADEBONUS;

            RaidHP += Damage;
            
            if (isCri)
            {
                FontManager.Instance.CreateFont(0, (int)HitType.CRI, Damage.ToString(), true);
            }
            else
            {
                FontManager.Instance.CreateFont(0, (int)HitType.HIT, Damage.ToString(), true);
            }

            if (RaidHP >= RaidInfo.Gauge)
            {
                RaidHP = RaidInfo.Gauge;
            }
            RaidUIList.Instance.GaugeUpUISet();

            // isRaidStop makes the clear happen once. The stage is marked clear, rewards are paid
            // by RaidResult(false), and the raid UI stops.
            if (RaidHP >= RaidInfo.Gauge && !RaidUIList.Instance.isRaidStop)
            {
                RaidUIList.Instance.isRaidStop = true;
                RaidHP = RaidInfo.Gauge;
                UserData.GameData.UserRaidInfo[(iSelectedRaidMode * GameManager.iRaidStageNumPerMode) + SelectRaid[iSelectedRaidMode]].isClear = true;

                PlayerAni.Idle();
                RaidBossObj.transform.GetComponent<RaidBossSc>().Attack();

                if (PetDic.ContainsKey(1))
                {
                    PetDic[1].GetComponent<CharacterAnimator>().Idle();
                }

				Instance.RaidResult(false);
				
                RaidUIList.Instance.StopRaid();
            }
        }

		// Skipped while a previous hit is still running, or when the hero's HP bar is empty.
		if (!isPlay)
		{
			if (CharHpBar.fillAmount > 0)
			{
				isPlay = true;
				
				bool isCri = CriCheck();
				HitShaderPlay(EnemyObject);
				
				ClassData Class = DataReader.Instance.ClassDataDic[UserData.GameData.Class];
				
				//코스튬효과 공속
				bool isSpeed = false;

				// ADDATKDMG set: on a successful roll this hit is multiplied by SETVALUE1[1].
				if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDATKDMG))
				{
					int Ratio = UnityEngine.Random.Range(0, 100);
					
					if (Ratio < GameManager.SETVALUE0[1])
					{						
						isSpeed = true;
					}
				}

				// Any other costume set resets the counter.
				if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDATKSPD))
				{
					AttackCnt += 1;
					
					if ((int)GameManager.lpCurrentHero.eCurrentCostumeSet < 1001)
					{
						CntLabel.text = string.Format(LocaleManager.Instance.Text(213)    , AttackCnt.ToString(), DataReader.Instance.CostumeSetDataDic[(int)GameManager.lpCurrentHero.eCurrentCostumeSet + 1].iSetValue1);
					}
					else
					{
						CntLabel.text = string.Format(LocaleManager.Instance.Text(213), AttackCnt.ToString(), DataReader.Instance.FindCostumeSetExByCategory((int)GameManager.lpCurrentHero.eCurrentCostumeSet).iSEDeathCnt);
					}
				}
				else
				{
					AttackCnt = 0;
				}
				
				if (GameManager.TVSCENE == TvState.MainTv)
				{
					
					// Reaching the counter goal kills the enemy outright instead of dealing
					// damage.
					if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDATKSPD)
						&& AttackCnt >= GameManager.SETVALUE0[4])
					{
						if (GameManager.tState == TechType.Normal)
						{
							GameUIScene.Instance.StartSkillAni2(0);
						}

						EnemyHp = 0;
						AttackCnt = 0;
						
						if ((int)GameManager.lpCurrentHero.eCurrentCostumeSet < 1001)
						{
							CntLabel.text = string.Format(LocaleManager.Instance.Text(213)    , AttackCnt.ToString(), DataReader.Instance.CostumeSetDataDic[(int)GameManager.lpCurrentHero.eCurrentCostumeSet + 1].iSetValue1);
						}
						else
						{
							CntLabel.text = string.Format(LocaleManager.Instance.Text(213), AttackCnt.ToString(), DataReader.Instance.FindCostumeSetExByCategory((int)GameManager.lpCurrentHero.eCurrentCostumeSet).iSEDeathCnt);
						}
					}
					else
					{

                        // Order: accessory, set effect, crit and berserker, then the costume
                        // upgrade bonus.
                        if (iACMultySlot >= 0)
                        {
                            Damage *= (BigDecimal)GameManager.g_aACInfluence[iACMultySlot].mValue;
                        }
						
						if (isSpeed)
						{
							Damage *= (BigDecimal)new decimal(GameManager.SETVALUE1[1]);
						}
						
						if (isCri)
						{
							Damage *= (BigDecimal)(GameManager.UserStat[(int)USERSTAT.CDMG] + 1.0M + ((decimal)Class.Critical / 1000.0M));

                            Damage *= new SharpBag.Math.BigDecimal(1 + (PDSkillHelper.StatValue(PDSKILL.BERSERKER, 0, GameManager.lpCurrentHero.eHero) / 100f));
                        }

						Damage *= GameManager.COSTUMEUPGRADEBONUS; 

                        EnemyHp -= Damage;
					}

					
					
					if (EnemyHp < 0)
						EnemyHp = 0;
					
					BigDecimal HP = new BigDecimal(BigDecimal.ParseExponent(EnemyHp.ToString()));
					BigDecimal MHP = new BigDecimal(BigDecimal.ParseExponent(EnemyMainMaxHP.ToString()));

					BigDecimal RHP = (MHP != 0) ? HP / MHP : 0;
					
					if (RHP < 0)
						RHP = 0;
					
					if (RHP > 1)
						RHP = 1;
					
					string RHP_String = RHP.ToString();
					
					// A negative ratio string gives an empty bar rather than a negative fill.
					if(RHP_String.Contains("-"))
					{
						HpBar.fillAmount = 0;
					}
					else
					{
						HpBar.fillAmount = System.Convert.ToSingle(RHP_String);
					}
					
					if (isCri)
					{
						FontManager.Instance.CreateFont(0, (int)HitType.CRI, Damage.ToString(), true);
					}
					else
					{
						FontManager.Instance.CreateFont(0, (int)HitType.HIT, Damage.ToString(), true);
					}
					HpLabel.text = GameManager.ChangeMoney(EnemyHp.ToString()) + "/" + GameManager.ChangeMoney(EnemyMainMaxHP.ToString());
				}
				else if (GameManager.TVSCENE == TvState.SpecialTv)
				{
					if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDATKSPD)
						&& AttackCnt >= GameManager.SETVALUE0[4])
					{
						if (GameManager.tState == TechType.Normal)
						{
							GameUIScene.Instance.StartSkillAni2(0);
						}

						SpecialEnemyHp = 0;
						AttackCnt = 0;
						
						if ((int)GameManager.lpCurrentHero.eCurrentCostumeSet < 1001)
						{
							CntLabel.text = string.Format(LocaleManager.Instance.Text(213)    , AttackCnt.ToString(), DataReader.Instance.CostumeSetDataDic[(int)GameManager.lpCurrentHero.eCurrentCostumeSet + 1].iSetValue1);
						}
						else
						{
							CntLabel.text = string.Format(LocaleManager.Instance.Text(213), AttackCnt.ToString(), DataReader.Instance.FindCostumeSetExByCategory((int)GameManager.lpCurrentHero.eCurrentCostumeSet).iSEDeathCnt);
						}
					}
					else
					{

                        if (iACMultySlot >= 0)
                        {
                            Damage *= (BigDecimal)GameManager.g_aACInfluence[iACMultySlot].mValue;
                        }
						
						if (isSpeed)
						{
							Damage *= (BigDecimal)new decimal(GameManager.SETVALUE1[1]);
						}
						
						if (isCri)
						{
							Damage *= (BigDecimal)(GameManager.UserStat[(int)USERSTAT.CDMG] + 1.0M + ((decimal)Class.Critical / 1000.0M));

                            Damage *= new SharpBag.Math.BigDecimal(1 + (PDSkillHelper.StatValue(PDSKILL.BERSERKER, 0, GameManager.lpCurrentHero.eHero) / 100f));
                        }
						
						Damage *= GameManager.COSTUMEUPGRADEBONUS;
						
						// Special hits add cloak 0 from the saved cloak list rather than the
						// hero's equip info.
						UserData.UserCloak Cloak = UserData.GameData.UserCloakInfo[0];
						if (Cloak.CloakEquip)
						{
							decimal AddValue = Cloak.Value;
							
							decimal val2 = GameManager.GetCloakValue(AddValue, "1");
							
							if (val2 > 0)
							{
								Damage = Damage + (Damage * (BigDecimal)val2 * (BigDecimal)0.01M);
							}
						}
						
						SpecialEnemyHp -= Damage;
					}

					if (SpecialEnemyHp < 0)
						SpecialEnemyHp = 0;
					
					BigDecimal HP = new BigDecimal(BigDecimal.ParseExponent(SpecialEnemyHp.ToString()));
					BigDecimal MHP = new BigDecimal(BigDecimal.ParseExponent(EnemySpecialMaxHP.ToString()));
					
					BigDecimal RHP = (MHP != 0) ? HP / MHP : 0;
					
					if (RHP < 0)
						RHP = 0;
					
					if (RHP > 1)
						RHP = 1;
					
					string RHP_String = RHP.ToString();
					
					if(RHP_String.Contains("-"))
					{
						HpBar.fillAmount = 0;
					}
					else
					{
						HpBar.fillAmount = System.Convert.ToSingle(RHP_String);
					}

					if (isCri)
					{
						FontManager.Instance.CreateFont(0, (int)HitType.CRI, Damage.ToString(), true);
					}
					else
					{
						FontManager.Instance.CreateFont(0, (int)HitType.HIT, Damage.ToString(), true);
					}
					HpLabel.text = GameManager.ChangeMoney(SpecialEnemyHp.ToString()) + "/" + GameManager.ChangeMoney(EnemySpecialMaxHP.ToString());
				}
				
				isPlay = false;
			}
		}
	}
	
	/// <summary>
	/// HP 회복 애니메이션 업데이트.
	/// </summary>
	/// <param name="minValue">회복률 MINMIN.</param>
	/// <param name="maxValue">회복률 MAXMAX.</param>
	public void UserHPHeal(int minValue, int maxValue)
	{
		// Heals a random whole percent of max HP, both bounds inclusive because Range's int
		// maximum is exclusive: 10 to 20 heals 10 to 20 percent. Tower hands the amount to
		// TowerMode. Main stores the result in Hp and special in SpecialHp, capped at max, and the
		// bar and label are updated.
		int RandomValue = UnityEngine.Random.Range(minValue, maxValue+1);
		
		//보유 HP 계산
		BigDecimal CurrentUserHP = BigDecimal.ParseExponent(UserData.GameData.Hp);
		BigDecimal MaxUserHP = UserData.Instance.UserHP(UserData.GameData.Level , (GameManager.TVSCENE != TvState.MainTv));
		BigDecimal AddUserHP = new BigDecimal(BigDecimal.ParseExponent(RandomValue.ToString())) * (BigDecimal)0.01M * MaxUserHP;

        if (GameManager.TVSCENE == TvState.TowerTv)
        {
            TowerMode.Instance.UserHPHeal(AddUserHP);
            return;
        }
		
		//최대로 HP가 채워지지 않게하기
		CurrentUserHP += AddUserHP;
		
		if (CurrentUserHP >= MaxUserHP)
		{
			CurrentUserHP = MaxUserHP;
		}
		
		//유저 현재 HP 체력 join
		if (GameManager.TVSCENE == TvState.MainTv)
		{
			UserData.GameData.Hp = CurrentUserHP.ToString();
		}
		else if (GameManager.TVSCENE == TvState.SpecialTv)
		{
			UserData.GameData.SpecialHp = CurrentUserHP.ToString();
		}
		
		
		BigDecimal RHP = CurrentUserHP / MaxUserHP;
		
		// A tiny but positive HP shows a sliver of bar instead of an empty one.
		if (RHP == 0 && CurrentUserHP > 0)
		{
			RHP = 0.0001M;
		}
		if (RHP < 0)
			RHP = 0;
		
		if (RHP > 1)
			RHP = 1;
		
		string RHP_String = RHP.ToString();
		
		if(RHP_String.Contains("-"))
		{
			CharHpBar.fillAmount = 0;
		}
		else
		{
			CharHpBar.fillAmount = System.Convert.ToSingle(RHP_String);
		}
		CharHpLabel.text = GameManager.ChangeMoney(CurrentUserHP.ToString())+ "/" + GameManager.ChangeMoney(MaxUserHP.ToString());
	}
	
	/// <summary>
	/// Applies an enemy hit to the hero in the main channel. Pig time blocks it. A defence set roll
	/// or the invincible skill instead hit the enemy, using its max HP, and take no damage.
	/// Otherwise defence reduces the hit and HP is lowered, shown and saved, with death at zero.
	/// </summary>
	public void DamageToHero(BigDecimal damage)
	{
		if (isPigTime)
			return;

		bool isCritical = false;
		
		if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDDEF))
		{
			int Ratio = UnityEngine.Random.Range(0, 100);
			
			if (Ratio < GameManager.SETVALUE0[2])
			{	
				isCritical = true;

				if (GameManager.tState == TechType.Normal)
				{
					GameUIScene.Instance.StartSkillAni2(1);
				}

				// Defence set: removes SETVALUE1[2] percent of the enemy's max HP and cancels the
				// hit.
				EnemyHp -= EnemyMainMaxHP * (BigDecimal)new decimal(GameManager.SETVALUE1[2] * 0.01f);		  
				FontManager.Instance.CreateFont(0, (int)HitType.DOGI, (EnemyMainMaxHP * (BigDecimal)new decimal(GameManager.SETVALUE1[2] * 0.01f)).ToString(), true);
				return;
			}
		}

        {
            // Invincible skill chance is in hundredths of a percent: a value of 2.5 gives 250 in
            // 10000.
            int randValue = (int)(PDSkillHelper.StatValue(PDSKILL.INVINCIBLE, 0, GameManager.lpCurrentHero.eHero) * 100);
            int Ratio = UnityEngine.Random.Range(0, 10000);

            if (Ratio < randValue)
            {
                if (GameManager.tState == TechType.Normal && !isCritical)
                {
                    GameUIScene.Instance.StartSkillAni2(1);
                }

                // The counter hit is max HP times 1 + the skill's second value as a percent.
                var iPower = EnemyMainMaxHP * new SharpBag.Math.BigDecimal(1 + (PDSkillHelper.StatValue(PDSKILL.INVINCIBLE, 1, GameManager.lpCurrentHero.eHero) * 0.01f));

                EnemyHp -= iPower;
                FontManager.Instance.CreateFont(0, (int)HitType.DOGI, iPower.ToString(), true);
                return;
            }
        }

        // Defence above 1 cuts the hit by the excess plus the costume defence percent: 1.2 and 10
        // cut it by 30 percent.
        if(UserData.GameData.UserAbility[1] != 1.0M)
        {
			damage -= damage * (BigDecimal)(UserData.GameData.UserAbility[1] + (GameManager.CostumeUpgradeValue(GameManager.lpCurrentHero.aCostumeEquipInfo[1].ID, ABILITYTYPE.DEFENCE, UserData.GameData.eCurrentHero) * 0.01M) - 1.0M);
        }
        	

		HitShaderPlay(PlayerObject);
		
		//보유 HP 계산
		BigDecimal CurrentUserHP = BigDecimal.ParseExponent(UserData.GameData.Hp);
		BigDecimal MaxUserHP = UserData.Instance.UserHP(UserData.GameData.Level , (GameManager.TVSCENE != TvState.MainTv));
		
		
		CurrentUserHP -= damage;
		
		if (CurrentUserHP < 0)
			CurrentUserHP = 0;
		
		UserData.GameData.Hp = CurrentUserHP.ToString();
		
		BigDecimal HP = CurrentUserHP;
		
		BigDecimal RHP = HP / MaxUserHP;
		
		if (RHP == 0 && HP > 0)
		{
			RHP = 0.0001M;
		}
		
		if (RHP < 0)
			RHP = 0;
		
		if (RHP > 1)
			RHP = 1;
		
		string RHP_String = RHP.ToString();
		
		if(RHP_String.Contains("-"))
		{
			CharHpBar.fillAmount = 0;
		}
		else
		{
			CharHpBar.fillAmount = System.Convert.ToSingle(RHP_String);
		}
		CharHpLabel.text = GameManager.ChangeMoney(CurrentUserHP.ToString())+ "/" + GameManager.ChangeMoney(MaxUserHP.ToString());
		
		FontManager.Instance.CreateFont(0, 7, damage.ToString(), true);
		
		isCharPlay = false;
		
		if (CurrentUserHP <= 0 && !isPDie)
		{			
			PlayerDie();
		}
	}
	
	#region ###Special Room###
	/// <summary>
	/// Special-channel version of DamageToHero. It uses SpecialHp and the special max HP, and skips
	/// the hit entirely while the hero is dying.
	/// </summary>
	public void DamageToHeroSpTV(BigDecimal damage)
	{
		if (isPigTime)
			return;

		bool isCritical = false;
		
		if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDDEF))
		{
			int Ratio = UnityEngine.Random.Range(0, 100);
			
			if (Ratio < GameManager.SETVALUE0[2])
			{
				isCritical = true;

				if (GameManager.tState == TechType.Normal)
				{
					GameUIScene.Instance.StartSkillAni2(1);
				}

				SpecialEnemyHp -= EnemySpecialMaxHP * (BigDecimal)new decimal(GameManager.SETVALUE1[2] * 0.01f);
				FontManager.Instance.CreateFont(0, (int)HitType.DOGI, (EnemySpecialMaxHP * (BigDecimal)new decimal(GameManager.SETVALUE1[2] * 0.01f)).ToString(), true);
				return;
			}
		}
		
        {
            int randValue = (int)(PDSkillHelper.StatValue(PDSKILL.INVINCIBLE, 0, GameManager.lpCurrentHero.eHero) * 100.0f);
            int Ratio = UnityEngine.Random.Range(0, 10000);

            if (Ratio < randValue)
            {
                var iPower = EnemySpecialMaxHP * new SharpBag.Math.BigDecimal(1 + (PDSkillHelper.StatValue(PDSKILL.INVINCIBLE, 1, GameManager.lpCurrentHero.eHero) * 0.01f));

                SpecialEnemyHp -= iPower;
                FontManager.Instance.CreateFont(0, (int)HitType.DOGI, iPower.ToString(), true);
                return;
            }
        }

		if(UserData.GameData.UserAbility[1] != 1.0M)
        {
            damage -= damage * (BigDecimal)(UserData.GameData.UserAbility[1] + (GameManager.CostumeUpgradeValue(GameManager.lpCurrentHero.aCostumeEquipInfo[1].ID, ABILITYTYPE.DEFENCE, UserData.GameData.eCurrentHero) * 0.01M) - 1.0M);
        }

        if (!isPDie)
        {
            HitShaderPlay(PlayerObject);

            BigDecimal CurrentUserHP = BigDecimal.ParseExponent(UserData.GameData.SpecialHp.ToString());
            BigDecimal MaxUserHP = UserData.Instance.UserHP(0, (GameManager.TVSCENE != TvState.MainTv));
            
            CurrentUserHP -= damage;

            if (CurrentUserHP < 0)
                CurrentUserHP = 0;

            UserData.GameData.SpecialHp = CurrentUserHP.ToString();
            BigDecimal HP = CurrentUserHP;
            BigDecimal RHP = HP / MaxUserHP;

            if (RHP == 0 && HP > 0)
                RHP = 0.0001M;

            if (RHP < 0)
                RHP = 0;

            if (RHP > 1)
                RHP = 1;

            string RHP_String = RHP.ToString();

            if (RHP_String.Contains("-"))
            {
                CharHpBar.fillAmount = 0;
            }
            else
            {
                CharHpBar.fillAmount = System.Convert.ToSingle(RHP_String);
            }

            CharHpLabel.text = GameManager.ChangeMoney(CurrentUserHP.ToString()) + "/" + GameManager.ChangeMoney(MaxUserHP.ToString());
            FontManager.Instance.CreateFont(0, 7, damage.ToString(), true);

            if (CurrentUserHP <= 0 && !isPDie)
            {
                PlayerDie();
            }
        }
	}
	#endregion

    /// <summary>
    /// UpExp와 LevelUp 합칠 수 있을 것 같지만, CharInfo와의 분리 필요성과 계속 변하는 기획 특성을 고려해 보류.
    /// </summary>
    public void CharExp(BigDecimal AddExp)
    {
        // Adds experience, doubled during the exp buff, and rolls over as many levels as it
        // covers, then saves and shows the remainder. From 80 of 100, adding 150 gives 230, then
        // 130 at the next level's 120, then 10, two levels up. The level table needs a row for
        // every level reached. Does nothing at max level.
        if (!isMaxLevel)
        {
             //현재 보유 경험치 계산
            BigDecimal CurrentExp = BigDecimal.ParseExponent(UserData.GameData.Exp);
            BigDecimal MaxExp = BigDecimal.ParseExponent(DataReader.Instance.LevelDataDic[UserData.GameData.Level].Exp);

            if (UserData.GameData.rExpX2LimitUtcTime.Ticks > 0)
            {
                AddExp *= (BigDecimal)2;
            }

            CurrentExp+= AddExp;

            int LEVEL = UserData.GameData.Level;
            int UPLEVEL = 0;

            while( CurrentExp >= MaxExp )
            {
                CurrentExp -= MaxExp;
                MaxExp = BigDecimal.ParseExponent(DataReader.Instance.LevelDataDic[++LEVEL].Exp);
                ++UPLEVEL;
            }
            // Levels gained are applied in one call so HP, labels and saves update once.
            LevelUp(UPLEVEL);

            BigDecimal RHP = CurrentExp / MaxExp;

            if (RHP < 0)
                RHP = 0;

            if (RHP > 1)
                RHP = 1;

            CharExpBar.fillAmount = System.Convert.ToSingle(RHP.ToString());

            if (CurrentExp >= MaxExp)
            {
                UserData.GameData.Exp = "0";
            }
            else
            {
                UserData.GameData.Exp = CurrentExp.ToString();
            }

            CharExpLabel.text = string.Format("{0}/{1}", GameManager.ChangeMoney(CurrentExp.ToString()), GameManager.ChangeMoney(MaxExp.ToString()));
        }
    }
		
	/// <summary>
	/// Hero death. Main: the stage is replayed a day earlier (day 200 becomes 199, never below 1)
	/// in death-replay state from the index where the hero fell, with full HP and the replay exp
	/// bonus raised by 1 up to 25. Special: the broadcast ends as failed. isPDie blocks re-entry
	/// only during this call.
	/// </summary>
	public void PlayerDie()
	{
		if (!isPDie)
		{
			isPDie = true;
			
			TreasureBoxHide();	
	
			if (GameManager.TVSCENE == TvState.MainTv)
			{
                NGUITools.Destroy(EnemyObject);

				//코루틴의 종료.
				NOWSTATE = GameState.END;	
				StopCoroutine("PlayerAttackCheck");
				
				PlayerAni.Idle();
				
                // NGIndex remembers the enemy the hero died at. Rewards resume only after passing
                // it.
                UserData.GameData.NGIndex = EnemyIndex;
				UserData.GameData.NGState = true;
				NGIcon.SetActive(true);
				
				TotalDays -= 1;
			
				if (TotalDays < 1)
				{
                    TotalDays = 1;
				}

                m_iDateChange += 1;
				
				// The index is pushed to the end; the rebuilt stage later resets it to 0.
				EnemyIndex = EnemyMaxIndex;
				
				InitRound();
				CharHpInit(UserData.GameData.Level);
				
				if (UserData.GameData.NG_EXP < 25)
					UserData.GameData.NG_EXP += 1;
				
				NGExpLabel.text = UserData.GameData.NG_EXP.ToString();

				NGExpObj.SetActive(true);
				StartCoroutine( NGAniPlay() );
			}
			else if (GameManager.TVSCENE == TvState.SpecialTv)
			{
				NGUITools.Destroy(EnemyObject);
				//코루틴의 종료.
				NOWSTATE = GameState.END;

                SpecialTVList.Instance.BroadcastEnd(false, false);
			}

			isPDie = false;
		}
	}
	
	/// <summary>
	/// Pops the death-replay banner, then shakes it after a quarter second.
	/// </summary>
	IEnumerator NGAniPlay()
	{
		NGObj.GetComponent<TweenScale>().ResetToBeginning();
		NGObj.GetComponent<TweenScale>().PlayForward();
		
		NGObj.SetActive(true);
		
		yield return new WaitForSeconds(0.25F);
		
		iTween.ShakePosition(NGObj, new Vector3(0.025F, 0.025F, 0.0F), 0.5F);
		
		yield return new WaitForSeconds(0.5F);		
	}
	
	/// <summary>
	/// Resets level and experience to the start of a season with full HP, then redraws hero info.
	/// </summary>
	void CharInfoInit()
	{
        isMaxLevel = false;

		UserData.GameData.Level = 1;
		UserData.GameData.Exp = "0";
		UserData.GameData.AccumulateExp = "0";
        UserData.GameData.NG_EXP = 1;
        NGExpObj.SetActive(false);

		BigDecimal CurrentUserHP = UserData.Instance.UserHP(UserData.GameData.Level , (GameManager.TVSCENE != TvState.MainTv));

		UserData.GameData.Hp = CurrentUserHP.ToString();

		SetCharInfo();
	}
	
	/// <summary>
	/// Full heal for the given level and full bar.
	/// </summary>
	void CharHpInit(int Level)
	{
		BigDecimal CurrentUserHP = UserData.Instance.UserHP(Level , (GameManager.TVSCENE != TvState.MainTv));
		
		UserData.GameData.Hp = CurrentUserHP.ToString();
		CharHpBar.fillAmount = 1;
		CharHpLabel.text = string.Format("{0}/{1}", GameManager.ChangeMoney(CurrentUserHP.ToString()), GameManager.ChangeMoney(CurrentUserHP.ToString()));
	}
	
	/// <summary>
	/// Full special-channel heal, kept in SpecialHp.
	/// </summary>
	void SpecialCharHpInit(int Level)
	{
		BigDecimal CurrentUserHP = UserData.Instance.UserHP(Level, (GameManager.TVSCENE != TvState.MainTv));

		UserData.GameData.SpecialHp = CurrentUserHP.ToString();
		CharHpBar.fillAmount = 1;
		CharHpLabel.text = string.Format("{0}/{1}", GameManager.ChangeMoney(CurrentUserHP.ToString()), GameManager.ChangeMoney(CurrentUserHP.ToString()));
	}
	
	/// <summary>
	/// Raises the level by up, clamped to the table size, with up trimmed by any overshoot so
	/// totals stay exact: table 300, level 298 plus 5 gives 303, so up becomes 2 and level 300. It
	/// also fully heals, refreshes labels and plays effects, and tells listeners via
	/// MsgUserLevelUp.
	/// </summary>
	public void LevelUp(int up)
	{
        if( isMaxLevel )
        {
            return;
        }

        if( up == 0 )
        {
            return;
        }
        
        UserData.GameData.Level += up;

        if (UserData.GameData.Level >= DataReader.Instance.LevelDataList.Count)
        {
            up -= UserData.GameData.Level - DataReader.Instance.LevelDataList.Count;

            UserData.GameData.Level = DataReader.Instance.LevelDataList.Count;
            isMaxLevel = true;
        }
		
        UserData.GameData.TotalLevel += up;

        m_iLevelChange += up;

        if (UserData.GameData.Level > UserData.GameData.BestLevel)
        {
            UserData.GameData.BestLevel = UserData.GameData.Level;
        }
		
		BigDecimal CurrentUserHP = UserData.Instance.UserHP(UserData.GameData.Level , (GameManager.TVSCENE != TvState.MainTv));
		UserData.GameData.Hp = CurrentUserHP.ToString();
		CharHpBar.fillAmount = 1;
        CharLevel.text = string.Format("Lv.{0}", UserData.GameData.Level);
        BestLevelLabel.text = UserData.GameData.BestLevel.ToString();
        CharHpLabel.text = string.Format("{0}/{1}", GameManager.ChangeMoney(CurrentUserHP.ToString()), GameManager.ChangeMoney(CurrentUserHP.ToString()));
        
        StartCoroutine(CharLevelUIEffect());
		EffectManagerSc.Instance.LevelUP_Effect();

		MenuControl.Instance.BroadcastMessage("MsgUserLevelUp", UserData.GameData.Level, SendMessageOptions.DontRequireReceiver);

        // Level saves follow the same more-than-50 and over-300-seconds rule as floor saves.
        if (m_iLevelChange > 50 && Time.time - m_fPrevSaveTime > 300.0f)
        {
            m_iLevelChange = 0;
            DataManager.SaveUserData(SAVEPOINT.LEVEL, false, true);
        }
    }

	/// <summary>
	/// After a class change, refills HP for the new class values and redraws the class bonus label.
	/// </summary>
	public void UserClassUpSetInfo()
	{
		CharHpInit(UserData.GameData.Level);
		ApplyUserClassBonusToUI();

		EffectManagerSc.Instance.LevelUP_Effect();
	}
	
	/// <summary>
	/// Redraws the HP bar and label from the stored HP of the current channel without changing it.
	/// </summary>
	public void UserHpUp()
	{
		BigDecimal CurrentUserHP;
		BigDecimal MaxUserHP;
		
		if (GameManager.TVSCENE == TvState.SpecialTv)
		{
			CurrentUserHP = BigDecimal.ParseExponent(UserData.GameData.SpecialHp);
			MaxUserHP = UserData.Instance.UserHP(0 , (GameManager.TVSCENE != TvState.MainTv));
		}
		else
		{
			CurrentUserHP = BigDecimal.ParseExponent(UserData.GameData.Hp);
			MaxUserHP = UserData.Instance.UserHP(UserData.GameData.Level , (GameManager.TVSCENE != TvState.MainTv));
		}
		
		BigDecimal RHP = CurrentUserHP / MaxUserHP;
		
		if (RHP == 0 && CurrentUserHP > 0)
		{
			RHP = 0.0001M;
		}
		
		if (RHP < 0)
			RHP = 0;
		
		if (RHP > 1)
			RHP = 1;
		
		CharHpBar.fillAmount = System.Convert.ToSingle(RHP.ToString());
		CharHpLabel.text = string.Format("{0}/{1}", GameManager.ChangeMoney(CurrentUserHP.ToString()), GameManager.ChangeMoney(MaxUserHP.ToString()));
	}
	
	/// <summary>
	/// Crit chance: the crit stat times 1000 plus class critical, compared with a roll of 1 to 100.
	/// A stat of 0.05 with class 0 gives 50, and rolls 1 to 49 crit.
	/// </summary>
	public bool CriCheck()
	{
		ClassData Class = DataReader.Instance.ClassDataDic[UserData.GameData.Class];

		int iCri = (int)(GameManager.UserStat[(int)USERSTAT.CRITICAL] * 1000M) + Class.Critical;
		int k = UnityEngine.Random.Range(1, 101);
		
		if (k < iCri)
			return true;
		
		return false;		
	}
	
	/// <summary>
	/// Rolls 1 to 100 and succeeds below Index, so 30 succeeds 29 times in 100.
	/// </summary>
	public bool Pet_CriCheck(int Index)
	{
		int iCri = Index;
		int k = UnityEngine.Random.Range(1, 101);
		
		if (k < iCri)
			return true;
		
		return false;
		
	}

	/// <summary>
	/// Season-end film bonus fraction from the key pet, raised by the key ring cloak's percent. 0.2
	/// means 20 percent more film. It returns 0 when the pet is not bought or its data is missing.
	/// </summary>
	public static float EndSeasonPetSlate()
    {
		UserData.UserPet Skill3 = UserData.GameData.UserPetInfo[(int)PetType.PET_KEY];
		if (Skill3.PetBuy)
		{
			PetData Skill3_Data = DataReader.Instance.GetPetData(4, Skill3.PetLevel);

			if (null == Skill3_Data)
				return 0.0f;

			float fValue = Skill3_Data.Key;
			
			UserData.UserCloak Cloak = GameManager.lpCurrentHero.aCloakEquipInfo[(int)RingName.RING_KEY];
			
			if (Cloak.CloakEquip)
			{
				decimal val = Cloak.Value;
				decimal val2 = GameManager.GetCloakValue(val, "4");
				
				float fBonus = fValue * (float)(val2 * 0.01M);
				
				fValue += fBonus;
			}

            return fValue;
		}
        return 0;
    }

	/// <summary>
	/// Extra film from cloak 4 as its percent of mFilmCount, or 0 without it.
	/// </summary>
	public static BigDecimal EndSeasonCloak4Effect(BigDecimal mFilmCount)
    {
		UserData.UserCloak BonusCloak4 = GameManager.lpCurrentHero.aCloakEquipInfo[4];
        if (BonusCloak4.CloakEquip)
        {
            decimal val = BonusCloak4.Value;
            decimal val2 = GameManager.GetCloakValue(val, "5");
							
            return mFilmCount * (BigDecimal)val2 * (BigDecimal)0.01M;
        }
        return 0;
    }

    /// <returns>the correct season days.</returns>
    public static int CorrectSeaonDays(int iDays)
    {
        // Days counted for season rewards. Up to iSeasonSkillJumpDays of the jump is removed and
        // replaced by PDSkillHelper's correction for that many days. It reads Instance.TotalDays,
        // so it must run before the season is reset.
        int paramDay = Math.Min(iDays ,UserData.GameData.iSeasonSkillJumpDays);
        int correctDays = Instance.TotalDays - paramDay;
        correctDays += PDSkillHelper.CalcCorrectSeasonJumpDays(paramDay);
        return correctDays;
    }

    public static int ReSeasonWeaponID(int iStartDay)
    {
        // Starting weapon ID by season start day, in steps at 500 and each 1000 up to 10000.
        if( 10000 <= iStartDay )
		    return 2110;
	    else if( 9000 <= iStartDay )
		    return 2108;
	    else if( 8000 <= iStartDay )
		    return 2106;
	    else if( 7000 <= iStartDay )
		    return 2104;
	    else if( 6000 <= iStartDay )
		    return 2102;
	    else if( 5000 <= iStartDay )
		    return 2100;
	    else if( 4000 <= iStartDay )
		    return 2078;
	    else if( 3000 <= iStartDay )
		    return 2058;
	    else if( 2000 <= iStartDay )
		    return 2038;
	    else if( 1000 <= iStartDay )
		    return 2018;
	    else if( 500 <= iStartDay )
		    return 2008;
	    else 
            return 2000;    
    }

    /// <summary>
    /// Turns the starting weapon ID into a weapon index (2000 gives 1, 2018 gives 19). Weapon 1
    /// starts at level 0 and others at level 1.
    /// </summary>
    public static void ReSeasonWeapon(int iStartDay, out int iIndex, out int iLevel)
    {
        iIndex = ReSeasonWeaponID(iStartDay) - 1999;
        iLevel = (iIndex == 1) ? 0 : 1;
    }

    /// <summary>
    /// Ends a season if TotalDays is at least the minimum. Film comes from the reincarnation table
    /// at the corrected days, shifted by the third treasure's season film stat, times the film
    /// stats. Pet and cloak bonuses and iMultiple follow, then the season resets, the film buff may
    /// double the total, and the review or close popup is shown.
    /// </summary>
    public static void SeasonEnd(int iMultiple)
    {
        if( Instance.TotalDays < GameManager.iMinSeasonDays )
        {
            return;
        }

        int iCorrectDays = CorrectSeaonDays(Instance.TotalDays);

        int iMoreTreasureEnchant = 0;

        if (UserData.GameData.UserTreasureInfo[2].TreasureBuy)
        {
            // Season film stat above 1 shifts the table lookup: 1.05 moves 50 rows further.
            iMoreTreasureEnchant = (int)((GameManager.UserStat[(int)USERSTAT.SEASON_FILM] - 1.0M) * 1000M) ;
        }
        
        BigDecimal FilmCount = 0;
        if (iCorrectDays + iMoreTreasureEnchant < DataReader.Instance.ReincarnationDataList.Count)
        {
            FilmCount = DataReader.Instance.ReincarnationDataDic[iCorrectDays + iMoreTreasureEnchant].Key * 
                        (BigDecimal)GameManager.UserStat[(int)USERSTAT.FILM] * 
                        (BigDecimal)GameManager.UserStat[(int)USERSTAT.GOLD_FILM];
        }
        else
        {
            // Past the table end, the last row is used.
            FilmCount = (int)(DataReader.Instance.ReincarnationDataDic[DataReader.Instance.ReincarnationDataList.Count].Key * 
                              (BigDecimal)GameManager.UserStat[(int)USERSTAT.FILM] * 
                              (BigDecimal)GameManager.UserStat[(int)USERSTAT.GOLD_FILM]);
        }

        // Pet bonus is a fraction of the film, then cloak 4 adds a percent of that new total.
        FilmCount += FilmCount * (BigDecimal)EndSeasonPetSlate();
        FilmCount += EndSeasonCloak4Effect(FilmCount);
        FilmCount *= iMultiple;

		// The reward is computed before this reset, which changes TotalDays.
		Instance.ReSeasonPlay();
        // A multiplier of 2 costs 300 jewels here.
        if (iMultiple == 2)
        {
            UserData.GameData.UserJewel -= 300;
            Instance.ReTextLabel();
        }

        BigDecimal AddFilm = new BigDecimal(FilmCount);

        if (UserData.GameData.rSlateX2LimitUtcTime.Ticks > 0)
        {
            AddFilm *= (BigDecimal)2;
        }

        Instance.UserFilm += AddFilm;
		FontManager.Instance.CreateFont(0, 4, AddFilm.ToString(), true);

        Instance.ReTextLabel();

        if (UserData.GameData.Review == 0)
        {
            PopupControl.Instance.ReviewPopup();
        }
        else
        {
            PopupControl.Instance.PopupDestroy();
        }
    }
    
	/// <summary>
	/// Starts a new season. It resets days (1 plus any skill jump), replay state, treasure box,
	/// quests, coin, weapon, quest data, elapsed time and level. It counts the season, fades in
	/// over 2 / CurrentMoveSpeed, builds the first round, and renews or switches off the automatic
	/// options that need a proceed ticket.
	/// </summary>
	public void ReSeasonPlay()
	{
		NOWSTATE = GameState.END;   
        GameSaveData.ResetPrevSize(WebServerInfo.strGUID);

		PlayerAni.Idle();
		
        // Saved so the season-change mission sees the days reached before the reset.
        var iDaysBefore = UserData.GameData.UserTotalDays;

        UserData.GameData.iSeasonSkillJumpDays = (int)PDSkillHelper.StatValue(PDSKILL.EDITTECH, 0, GameManager.lpCurrentHero.eHero);
        GameManager.DetermineMinSeasonDays();
        
        UserData.GameData.UserTotalDays = 1 + UserData.GameData.iSeasonSkillJumpDays;
		UserData.GameData.UserNowHighDays = UserData.GameData.UserTotalDays;
		UserData.GameData.UserDaysIndex = 0;
        UserData.GameData.UserIndexHP = "0";

		UserData.GameData.NG_EXP = 1;
		NGExpObj.SetActive(false);
		UserData.GameData.NGState = false;
		NGIcon.SetActive(false);
		
		TreasureBoxDay = 0;	
		TreasureBoxHide();

		for (int i=0; i< DataReader.Instance.QwestDataList.Count; i++)
		{
			UserData.UserQuest ItemQuest = new UserData.UserQuest();
			ItemQuest.QuestTime = 0;
			ItemQuest.QuestLevel = 0;
			ItemQuest.QuestAble = false;
			ItemQuest.QuestBuy = false;
			
			UserData.GameData.UsetQuestInfo[i] = ItemQuest;
		}
		
		UserData.GameData.UserCoin = "10";
		UserCoin = BigDecimal.ParseExponent(UserData.GameData.UserCoin);
		UserCoinLabel.text = GameManager.ChangeMoney(UserCoin.ToString());
		
		ReSeasonWeapon(UserData.GameData.UserTotalDays, out UserData.GameData.UserWeaponIndex, out UserData.GameData.UserWeaponLevel);
		
        SetPlayerWeapon(PlayerObject);
		
		// The best day is raised from the old TotalDays before it is overwritten below.
		if (UserData.GameData.UserHighDays < TotalDays)
		{
			UserData.GameData.UserHighDays = TotalDays;
		}
		
		TotalDays = UserData.GameData.UserTotalDays;
		GameUIScene.Instance.ElapseTimeLabel(0, TotalDays);
		
		DataReader.Instance.QwestDataDic.Clear();
		// Quest data is rebuilt from the origin table, keyed 1 onward, so levels bought last
		// season are dropped.
		for (int i = 0; i < DataReader.Instance.QwestOriginDic.Count; ++i)
		{
			QwestData qwestdata = new QwestData(DataReader.Instance.QwestOriginDic[i+1]);
			DataReader.Instance.QwestDataDic.Add(qwestdata.Level, qwestdata);
		}
				
		if (GameUIScene.Instance.MenuIndex == GameUIScene.Menu.COSTUME)
		{
			CostumeList.Instance.BackClick(null);
		}
		GameUIScene.Instance.WeaponClick(null);
		
		// An empty list makes InitRound below build the round directly.
		EnemyList.Clear();
		
		if (EnemyObject != null)
			NGUITools.Destroy(EnemyObject);

        UserData.GameData.rSeasonStartTime = System.DateTime.UtcNow;
        UserData.GameData.dSeasonSpand = 0;
        UserData.GameData.UserSeasonCount++;
        SeasonCountText.text = string.Format( LocaleManager.Instance.Text(212), UserData.GameData.UserSeasonCount.ToString("N0") );

		MostDaysLabel.text = Math.Max(UserData.GameData.UserHighDays, UserData.GameData.UserNowHighDays).ToString();

        Hashtable Aniarguments = new Hashtable();
        Aniarguments.Add("from", 1.0f);
        Aniarguments.Add("to", 0.0f);
        Aniarguments.Add("onupdateTarget", gameObject);
        Aniarguments.Add("onupdate", "FadeValue");
        Aniarguments.Add("time", 2.0f / GameManager.CurrentMoveSpeed);

        iTween.ValueTo(gameObject, Aniarguments);

        InitRound();

        ResetHeroPos();
        CharInfoInit();
		
        MissionManager.OnChangeSeason(UserData.GameData.UserSeasonCount, iDaysBefore);

        // Auto weapon upgrade and auto quests each use one proceed ticket per season, or switch
        // off when none are left. The weapon one is skipped while its timed purchase is active.
        if (UserData.GameData.bAutoWeaponUpgrade && UserData.GameData.rAutoWeaponePurchaseLimitUtcTime.Ticks <= 0)
        {
            if (UserData.GameData.iAutoProceedTicket <= 0)
            {
                UserData.GameData.bAutoWeaponUpgrade = false;
                GameUIScene.Instance.CheckAutoWeaponUpgrade();
            }
            else
            {
                --UserData.GameData.iAutoProceedTicket;
                if (GameUIScene.Instance)
                {
                    GameUIScene.Instance.ApplyAutoProceedTicketCount();
                }
            }
        }

        if (UserData.GameData.bAutoQuestProceed)
        {
            if (UserData.GameData.iAutoProceedTicket <= 0)
            {
                UserData.GameData.bAutoQuestProceed = false;
                if (OptionPopup.Instance)
                {
                    OptionPopup.Instance.OnChangeAutoQuestProceedState();
                }
            }
            else
            {
                --UserData.GameData.iAutoProceedTicket;
                if (GameUIScene.Instance)
                {
                    GameUIScene.Instance.ApplyAutoProceedTicketCount();
                }
            }
        }

		      
		ResultObj.SetActive(true);
    }
	
	/// <summary>
	/// Respawns pet objects. Each bought, equipped pet that the channel allows is spawned under
	/// PetPos. The pet buff ends when its type 4 pet is not equipped. Pets are then spaced by
	/// SetPetPos. In the raid channel the loop returns after the first pet, so only it is
	/// considered and SetPetPos is not called.
	/// </summary>
	public void SetPet()
	{
		InitPetDic();
		
		for (int i = 0; i < UserData.GameData.UserPetInfo.Count; ++i)
		{
			PetData Pets = DataReader.Instance.PetDataList[i].pData[0];
			UserData.UserPet Mypet = UserData.GameData.UserPetInfo[i];

			if (Mypet.PetBuy)
			{
				if (Mypet.PetEquip && CheckChannelPet(Pets.Type, Mypet.scExtend))
				{
					GameObject Mpet = Resources.Load("Prefab/Unit/Pet/" + Pets.DataName, typeof(GameObject)) as GameObject;
					
					PetDic.Add(i+1, NGUITools.AddChild(PetPos, Mpet));
					PetDic[i+1].layer = 11;
					PetDic[i+1].transform.localScale = new Vector3(1, 1, 1);
					// Spacing here is overwritten by SetPetPos.
					PetDic[i+1].transform.localPosition  =new Vector3(-0.8f * i, 0, 0);
					PetDic[i+1].transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
					
					PetAniList[i] = PetDic[i+1].GetComponent<CharacterAnimator>();
				}
			}

			if (Pets.Type == 4)
			{
				if (Mypet.PetEquip == false)
				{
					if (GameManager.PETEXPTIME > 0)
					{
						GameManager.PETEXPTIME = 0;
						GameManager.PETEXP = 1.0F;
						if ((bool)GameUIScene.Instance)
						{
							GameUIScene.Instance.BuffText(4, false);
						}
					}
				}
			}

			if (GameManager.TVSCENE == TvState.RaidTv)
			{
				return;
			}
		}
		
		SetPetPos();
	}

    /// <summary>
    /// Whether a pet may appear in the current channel. Pets in extended slots need an active slot
    /// extension. Special and tower allow types 1, 3, 6 and 7, raid allows only type 1, and main
    /// allows all.
    /// </summary>
    bool CheckChannelPet(int iPetType, sbyte scSlot)
    {
        if (scSlot > 0 
            && UserData.GameData.rUserPetExtendLimitUtcTime.Ticks <= 0)
        {
            return false;
        }

        if (GameManager.TVSCENE == TvState.SpecialTv)
        {
            return (iPetType == 1 || iPetType == 3 || iPetType == 6 || iPetType == 7);
        }
        else if (GameManager.TVSCENE == TvState.RaidTv)
        {
            return iPetType == 1;
        }
        else if (GameManager.TVSCENE == TvState.TowerTv)
        {
            return (iPetType == 1 || iPetType == 3 || iPetType == 6 || iPetType == 7);
        }
        else
        {
            return true;
        }
    }

	/// <summary>
	/// Destroys all spawned pets, empties PetDic and PetAniList, and ends pig time and its shield
	/// effect.
	/// </summary>
	public void InitPetDic()
	{
		foreach (KeyValuePair<int, GameObject> Value in PetDic)
		{
			if (Value.Value != null)
				Destroy(Value.Value);
		}
		
		PetDic.Clear();
		
		for ( int i = 0; i < PetAniList.Length; i++)
		{
			PetAniList[i] = null;
		}

        Instance.isPigTime = false;
        EffectManagerSc.Instance.ShieldEffectStop();
	}
	
	/// <summary>
	/// Redraws hero HP, level, best level, best day and experience. Zero or negative stored HP is
	/// first refilled to max.
	/// </summary>
	public void SetCharInfo()
	{
		BigDecimal CurrentUserHP = new BigDecimal(BigDecimal.ParseExponent(UserData.GameData.Hp.ToString()));
		BigDecimal MaxUserHP = UserData.Instance.UserHP(UserData.GameData.Level, (GameManager.TVSCENE != TvState.MainTv));
		if (CurrentUserHP <= 0)
		{
			UserData.GameData.Hp = MaxUserHP.ToString();
		}
		
		CurrentUserHP = BigDecimal.ParseExponent(UserData.GameData.Hp);
		BigDecimal RHP = CurrentUserHP / MaxUserHP;

        if (RHP == 0 && CurrentUserHP > 0)
        {
            RHP = 0.0001M;
        }

        if (RHP < 0)
            RHP = 0;

		if (RHP > 1)
			RHP = 1;
		
		CharHpBar.fillAmount = System.Convert.ToSingle(RHP.ToString());
        CharLevel.text = string.Format("Lv.{0}", UserData.GameData.Level);
        BestLevelLabel.text = UserData.GameData.BestLevel.ToString();

		CharHpLabel.text = string.Format("{0}/{1}", GameManager.ChangeMoney(CurrentUserHP.ToString()), GameManager.ChangeMoney(MaxUserHP.ToString()));
		
		MostDaysLabel.text = Math.Max(UserData.GameData.UserHighDays, UserData.GameData.UserNowHighDays).ToString();
		
		BigDecimal CurrentExp = BigDecimal.Parse2(UserData.GameData.Exp);
		BigDecimal MaxExp = BigDecimal.Parse2(DataReader.Instance.LevelDataDic[UserData.GameData.Level].Exp);
		
		BigDecimal RE = CurrentExp / MaxExp;

		if (RE < 0)
			RE = 0;
		
		if (RE > 1)
			RE = 1;
		
		CharExpBar.fillAmount = System.Convert.ToSingle(RE.ToString());
		CharExpLabel.text = string.Format("{0}/{1}", GameManager.ChangeMoney(CurrentExp.ToString()), GameManager.ChangeMoney(MaxExp.ToString()));
	}
	
	/// <summary>
	/// Places the pet group one unit behind the hero's special start slot, using the same slot rule
	/// as SpecialFadeInEnd.
	/// </summary>
	public void ResetPetPos()
	{
		if(SpecialEnemyIndex == 0)
		{
			PetPos.transform.localPosition = new Vector3(pBattlePoint[0].transform.position.x - 1 + (7.6f * ((UserData.GameData.SpecialDistance%GameManager.SPECIALRMAX))), 0, 0);
		}
		else
		{
			PetPos.transform.localPosition = new Vector3(pBattlePoint[0].transform.position.x - 1 + (7.6f * ((UserData.GameData.SpecialDistance%GameManager.SPECIALRMAX)-1)), 0, 0);
		}
	}
	
	/// <summary>
	/// Spawns one pet by id using its level 1 data and respaces the group. The id must not already
	/// be in PetDic, since Dictionary.Add throws on duplicates.
	/// </summary>
	public void AddPet(int Index)
	{
		GameObject Pet = Resources.Load("Prefab/Unit/Pet/" + DataReader.Instance.GetPetData(Index-1, 1).DataName) as GameObject;
		
		PetDic.Add(Index, NGUITools.AddChild(PetPos, Pet));
		PetDic[Index].layer = 11;
		PetDic[Index].transform.localScale = new Vector3(1, 1, 1);
		PetDic[Index].transform.localPosition = new Vector3(-(1.0f * (Index - 1)), 0, 0);
		PetDic[Index].transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));

		PetAniList[Index-1] = PetDic[Index].GetComponent<CharacterAnimator>();
		
		SetPetPos();
	}

	/// <summary>
	/// Stops a pet's effects, destroys it and respaces the others. Unknown ids are ignored.
	/// </summary>
	public void DeletePet(int Index)
    {
		if (!PetDic.ContainsKey(Index))
            return;

		PetDic[Index].GetComponent<PetSc>().StopPet(Index - 1);
			
        Destroy(PetDic[Index]);

		PetDic.Remove(Index);
		
		SetPetPos();
    }

    /// <summary>
    /// Stage-end jewels: 50 on multiples of 10000, 10 of 1000, 5 of 100, 2 of 10, else 0. The
    /// largest match wins, so 2000 gives 10 and 150 gives 2.
    /// </summary>
    public int BonusJewel(int Stage)
	{
		//보너스 보석
		int JewelValue = 0;
		
		if (Stage % 10000 == 0)
		{
			JewelValue = 50;
		}
		else if (Stage % 1000 == 0)
		{
			JewelValue = 10;
		}
		else if (Stage % 100 == 0)
		{
			JewelValue = 5;
		}
		else if (Stage % 10 == 0)
		{
			JewelValue = 2;
		}

		return JewelValue;
	}

	/// <summary>
	/// Stage-end film grows with tens and hundreds of days using integer division: day 250 gives (1
	/// + 25 + 2) * 5 = 140.
	/// </summary>
	public int BonusFilm(int Stage)
	{
		int FilmValue = 0;

		FilmValue = (1 + Stage / 10 + Stage / 100) * 5;

        return FilmValue;
	}

	/// <summary>
	/// Stage-end gifticons: 10 on multiples of 10000, 5 of 1000, else 0.
	/// </summary>
	public int BonusGifticon(int Stage)
	{
		int FilmValue = 0;
		
		if (Stage % 10000 == 0)
		{
			FilmValue = 10;
		}
		else if (Stage % 1000 == 0)
		{
			FilmValue = 5;
		}
		
		return FilmValue;
	}
	
	/// <summary>
	/// Lines pets up by id, 0.8 units apart behind PetPos, alternating z between 0.5 and -0.5.
	/// Pet_4's clone stays at the origin but still takes a place in the count.
	/// </summary>
	public void SetPetPos()
	{
		if (PetDic.Count != 0)
		{
			System.Linq.IOrderedEnumerable<KeyValuePair<int,GameObject>> MyList = from num in PetDic orderby num.Key select num;		
			int Count = 0;
			
			foreach (KeyValuePair<int, GameObject> Item in MyList)
			{
				if (Item.Value.name == "Pet_4(Clone)")
				{
					Item.Value.transform.localPosition = new Vector3(0, 0, 0);
				}
				else
				{
					Item.Value.transform.localPosition = new Vector3(-(0.8f * Count), 0, 0.5f - (Count % 2));
				}
				
				Count++;
			}
		}
	}
	
	/// <summary>
	/// Tweens the pet group along x with the hero, one unit behind the hero's target: the battle
	/// point or the exit, and in the special channel battle point 0 plus 7.6 per slot. A main round
	/// at Start first snaps the group behind the hero.
	/// </summary>
	public void MovePet()
	{
		Hashtable MoveArgs = new Hashtable();

		if (GameManager.TVSCENE == TvState.MainTv)
		{
			if (NOWSTATE == GameState.END)
			{
				MoveArgs.Add("x", pEndPoint.transform.localPosition.x - 1);
			}
			else
			{
				if (NOWSTATE == GameState.Start)
				{
					PetPos.transform.localPosition = new Vector3(lpHeroPoint.localPosition.x - 1, 0, 0);
					MoveArgs.Add("x", pBattlePoint[EnemyIndex].transform.localPosition.x - 1);
				}
				else
				{
					MoveArgs.Add("x", pBattlePoint[EnemyIndex].transform.localPosition.x - 1);
				}
			}
		}
		else
		{
			// Special start setup for each pet whose key is within 0 to the table count minus 1.
			for (int i = 0; i < DataReader.Instance.PetDataList.Count; ++i)
			{
				if (PetDic.ContainsKey(i))
				{
					PetDic[i].GetComponent<PetSc>().SetSpecialStart();
				}
			}

			if (NOWSTATE == GameState.END)
			{
				MoveArgs.Add("x", DataManager.Instance.pEndPoint2.transform.position.x - 1);
			}
			else
			{
                float x = pBattlePoint[0].transform.position.x - 1 + (7.6f * SpecialEnemyIndex);
				MoveArgs.Add("x", x);
			}
		}

		MoveArgs.Add("delay", 0.0f);
		MoveArgs.Add("time", 0.8f / GameManager.CurrentMoveSpeed);
		MoveArgs.Add("islocal",true);
		MoveArgs.Add("easetype", iTween.EaseType.linear);
		
		iTween.MoveTo(PetPos, MoveArgs);
	}
	
	/// <summary>
	/// First pet's attack. It deals a table percent of hero damage to the current target while the
	/// hero is not walking. Cloak 8 gives a crit chance that replaces the hit with full hero damage
	/// through the hit multipliers and crit. In the main and special channels it can kill the
	/// enemy. In the raid it fills the gauge.
	/// </summary>
	public void PetSkill_1()
	{
        bool isCri = false;

		// Table percent: 50 becomes 0.5 of hero damage.
		decimal DamagePercent = new decimal(DataReader.Instance.PetDataList[0].pData[UserData.GameData.UserPetInfo[0].PetLevel - 1].DamagePercent * 0.01f);
		
		ClassData Class = DataReader.Instance.ClassDataDic[UserData.GameData.Class];

		if (GameManager.TVSCENE == TvState.MainTv)
		{
			if (EnemyHp > 0 && isEMove)
			{
					if (PlayerAni.AniState != CharacterAnimator.AnimatorState.Move)
					{
							BigDecimal Damage = GetPlayerDamage(false) * (BigDecimal)DamagePercent;
					
					        UserData.UserCloak Cloak = GameManager.lpCurrentHero.aCloakEquipInfo[8];
					        if (Cloak.CloakEquip)
					        {
						        if (Cloak.Value > 0)
						        {
									decimal val = Cloak.Value;
                                
							        decimal val2 = GameManager.GetCloakValue(val, "9");
						        		
							        isCri = Pet_CriCheck((int)val2);
							        
							        //코스튬 달인 효과
							        if (isCri)
							        {
							            bool isSpeed = false;
        
							            BigDecimal DamageCri = GetPlayerDamage(false);
        
							            if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDATKDMG))
							            {
								            int Ratio = UnityEngine.Random.Range(0, 100);
								
								            if (Ratio < GameManager.SETVALUE0[1])
								            {
									            isSpeed = true;
								            }
							            }
        
                                        if (iACMultySlot >= 0)
                                        {
                                            DamageCri *= (BigDecimal)GameManager.g_aACInfluence[iACMultySlot].mValue;
                                        }
        
							            if (isSpeed)
							            {
								            DamageCri *= (BigDecimal)new decimal(GameManager.SETVALUE1[1]);
							            }
        
										DamageCri *= GameManager.COSTUMEUPGRADEBONUS;
							            
							            Damage = DamageCri * (BigDecimal)(GameManager.UserStat[(int)USERSTAT.CDMG] + 1.0M + ((decimal)Class.Critical / 1000.0M));
							        }
						        }
					        }
					        
                            FontManager.Instance.CreateFont(0, isCri ? 12 : 2, Damage.ToString(), true);

					        EnemyHp -= Damage;
					        if (EnemyHp < 0)
					        	EnemyHp = 0;
					        
					        BigDecimal HP = BigDecimal.ParseExponent(EnemyHp.ToString());
					        
					        BigDecimal MHP = BigDecimal.ParseExponent(EnemyMainMaxHP.ToString());

					        BigDecimal RHP = HP / MHP;
					        
					        if (RHP < 0)
					        	RHP = 0;
					        
					        if (RHP > 1)
					        	RHP = 1;
					        
					        string RHP_String = RHP.ToString();
					        
					        if(RHP_String.Contains("-"))
					        {
						        HpBar.fillAmount = 0;
					        }
					        else
					        {
						        HpBar.fillAmount = System.Convert.ToSingle(RHP_String);
					        }
        
					        EffectManagerSc.Instance.Hit(EnemyObject);
					        //몬스터 다이
					        if (HpBar.fillAmount == 0 || EnemyHp <= 0)
					        {
						        if (CharHpBar.fillAmount > 0)
						        {
							        EnemyDie();
						        }
					        }
    
					    }
			}
		}
		else if (GameManager.TVSCENE == TvState.SpecialTv)
		{				
			if (SpecialEnemyHp > 0 && isEMove)
			{
				if (PlayerAni.AniState != CharacterAnimator.AnimatorState.Move)
				{
					{
                        BigDecimal Damage = GetPlayerDamage(true) * (BigDecimal)DamagePercent;

                        UserData.UserCloak Cloak = GameManager.lpCurrentHero.aCloakEquipInfo[8];
                        if (Cloak.CloakEquip)
                        {
                            if (Cloak.Value > 0)
                            {
                                decimal val = Cloak.Value;

                                decimal val2 = GameManager.GetCloakValue(val, "9");

                                isCri = Pet_CriCheck((int)val2);

                                //코스튬 달인 효과
                                if (isCri)
                                {
                                    bool isSpeed = false;

                                    BigDecimal DamageCri = GetPlayerDamage(true);

                                    if (GameManager.lpCurrentHero.HasCostumeSetEffect(CostumeSet.ADDATKDMG))
                                    {
                                        int Ratio = UnityEngine.Random.Range(0, 100);

                                        if (Ratio < GameManager.SETVALUE0[1])
                                        {
                                            isSpeed = true;
                                        }
                                    }

                                    if (iACMultySlot >= 0)
                                    {
                                        DamageCri *= (BigDecimal)GameManager.g_aACInfluence[iACMultySlot].mValue;
                                    }

                                    if (isSpeed)
                                    {
                                        DamageCri *= (BigDecimal)new decimal(GameManager.SETVALUE1[1]);
                                    }

									DamageCri *= GameManager.COSTUMEUPGRADEBONUS;

                                    Damage = DamageCri * (BigDecimal)(GameManager.UserStat[(int)USERSTAT.CDMG] + 1.0M + ((decimal)Class.Critical / 1000.0M));
                                }
                            }
                        }

                        FontManager.Instance.CreateFont(0, isCri ? 12 : 2, Damage.ToString(), true);

                        SpecialEnemyHp -= Damage;
                        if (SpecialEnemyHp < 0)
                            SpecialEnemyHp = 0;

                        BigDecimal HP = BigDecimal.ParseExponent(SpecialEnemyHp.ToString());

                        BigDecimal MHP = BigDecimal.ParseExponent(EnemySpecialMaxHP.ToString());

                        BigDecimal RHP = HP / MHP;

                        if (RHP < 0)
                            RHP = 0;

                        if (RHP > 1)
                            RHP = 1;

                        string RHP_String = RHP.ToString();

                        if (RHP_String.Contains("-"))
                        {
                            HpBar.fillAmount = 0;
                        }
                        else
                        {
                            HpBar.fillAmount = System.Convert.ToSingle(RHP_String);
                        }

                        EffectManagerSc.Instance.Hit(EnemyObject);
                        //몬스터 다이
                        if (HpBar.fillAmount == 0 || SpecialEnemyHp <= 0)
                        {
                            if (CharHpBar.fillAmount > 0)
                            {
                                EnemyDie();
                            }
                        }
				}
			}
		}
		}
		else if ( GameManager.TVSCENE == TvState.RaidTv)
        {
            // Raid pet hits only add while the gauge is not yet full, and are capped at it.
            if (RaidHP < RaidInfo.Gauge)
            {
            	if (PlayerAni.AniState != CharacterAnimator.AnimatorState.Move)
                { 
                    BigDecimal Damage = GetPlayerDamage(true) * (BigDecimal)DamagePercent;
            
                    RaidHP += Damage;

                    EffectManagerSc.Instance.Hit(RaidBossObj);
                                
                    FontManager.Instance.CreateFont(0, 2, Damage.ToString(), true);

                    if (RaidHP >= RaidInfo.Gauge)
                    {
                        RaidHP = RaidInfo.Gauge;
                    }
                    RaidUIList.Instance.GaugeUpUISet(); 
                }
            }
        }
	}
	
	/// <summary>
	/// Third pet's attack. It removes a random percent (table min to max, inclusive) of the enemy's
	/// current HP, not its max: 1000 HP at 10 loses 100. So it never kills on its own. The label
	/// shows the HP before clamping and the bar uses the clamped ratio.
	/// </summary>
	public void PetSkill_3()
	{
        isPetSkill_3 = true;

		int k = UnityEngine.Random.Range(DataReader.Instance.PetDataList[2].pData[UserData.GameData.UserPetInfo[2].PetLevel-1].MinDamage, 
		                                 DataReader.Instance.PetDataList[2].pData[UserData.GameData.UserPetInfo[2].PetLevel - 1].MaxDamage+1);
		
		decimal DamagePercent = new decimal(k*0.01f);

		if (DamagePercent == 0)
			Debug.LogError("PetSkill_3 damage 0");

		BigDecimal PetDamage = 0;

		if (GameManager.TVSCENE == TvState.MainTv)
		{
            BigDecimal Damage = EnemyHp * (BigDecimal)DamagePercent;

            FontManager.Instance.CreateFont(0, 2, Damage.ToString(), true);

			EnemyHp -= Damage;
            HpLabel.text = GameManager.ChangeMoney(EnemyHp.ToString()) + "/" + GameManager.ChangeMoney(EnemyMainMaxHP.ToString());

			if (EnemyHp < 0)
                EnemyHp = 0;

			BigDecimal HP = new BigDecimal(BigDecimal.ParseExponent(EnemyHp.ToString()));
			BigDecimal MHP = new BigDecimal(BigDecimal.ParseExponent(EnemyMainMaxHP.ToString()));
			
			PetDamage = (MHP == 0) ? 0 : HP / MHP;
		}
		else if (GameManager.TVSCENE == TvState.SpecialTv)
		{
			BigDecimal Damage = SpecialEnemyHp * (BigDecimal)DamagePercent;
            
            FontManager.Instance.CreateFont(0, 2, Damage.ToString(), true);

            SpecialEnemyHp -= Damage;
            HpLabel.text = GameManager.ChangeMoney(SpecialEnemyHp.ToString()) + "/" + GameManager.ChangeMoney(EnemySpecialMaxHP.ToString());

            if (SpecialEnemyHp < 0)
                SpecialEnemyHp = 0;
			
			BigDecimal HP = new BigDecimal(BigDecimal.ParseExponent(SpecialEnemyHp.ToString()));
			BigDecimal MHP = new BigDecimal(BigDecimal.ParseExponent(EnemySpecialMaxHP.ToString()));
			
			PetDamage = (MHP == 0) ? 0 : HP / MHP;
		}

        if (PetDamage < 0)
			PetDamage = 0;
			
		if (PetDamage > 1)
			PetDamage = 1;

        HpBar.fillAmount = System.Convert.ToSingle(PetDamage.ToString());
	}
	
	/// <summary>
	/// Enters the costume view. It resets state to Start, removes the enemy, hides and parks the
	/// main maps unless the special map is active, and shows the costume map.
	/// </summary>
	public void CostumeLobby()
	{
		NOWSTATE = GameState.Start;

        if (EnemyObject != null)
        {
            iTween.Stop(EnemyObject);
            NGUITools.Destroy(EnemyObject);
        }

		if(MapObjcet.gameObject.name != SpecialMapObj.name)
		{
			for (int i = 0; i < Map.Length; i++)
			{
				iTween.Stop(Map[i].gameObject);
				Map[i].gameObject.SetActive(false);
				Map[i].transform.localPosition =new Vector3(200,0,0);
			}
		}
		
		CostumeMap.SetActive(true);
	}
	
	#region ###Special Room###
	/// <summary>
	/// Enters the special broadcast lobby. It stops the round, swaps to the special map and music,
	/// places hero and pets at the first battle point with full special HP, and shows the next
	/// enemy's HP, using a saved partial HP when one exists. The weapon is hidden.
	/// </summary>
	public void SpecialLobby()
	{
        NOWSTATE = GameState.END;
		
		StopCoroutine("MovePlayer");
		StopCoroutine("FadeInPlay");
		
		iTween.Stop( lpHeroPoint.gameObject);
		iTween.Stop(CameraObj);
		iTween.Stop(PetPos);
		iTween.Stop(gameObject);
		FadeImage.alpha = 0;
		
		NGObj.SetActive(false);
		FanLetter.text = (UserData.GameData.SpecialCoin < 100000)? UserData.GameData.SpecialCoin.ToString() : GameManager.ChangeMoney(UserData.GameData.SpecialCoin.ToString());
		
		if (EnemyObject != null)
		{
            iTween.Stop(EnemyObject);
			NGUITools.Destroy(EnemyObject);

		}
		
		if (MapObjcet.gameObject != SpecialMapObj)
        {
			for (int i = 0; i < Map.Length; i++)
			{
				iTween.Stop(Map[i].gameObject);
				Map[i].gameObject.SetActive(false);
				Map[i].transform.localPosition = new Vector3(200,0,0);
			}	

			MapObjcet = SpecialMapObj;
			MapObjcet.gameObject.SetActive(true);
			TreasureBoxHide();
        }	

		MapObjcet.transform.localPosition = new Vector3(22,0,0);		
		
		if (GameUIScene.Instance.MenuIndex != GameUIScene.Menu.WEAPON)
				GameUIScene.Instance.WeaponClick(null);

        GameUIScene.Instance.OnOffMainList(false);
		GameUIScene.Instance.SetListActive(GameUIScene.Menu.SPECIAL);
		SoundManagerSc.SetSoundSource(SoundManagerSc.SoundType.SPECIAL_BGM, true);
		            
        if( SeasonSpand )
        {
            SeasonSpand.transform.parent.gameObject.SetActive(false);
        }

		PlayerSetting();
        lpHeroPoint.localPosition = pBattlePoint[0].transform.localPosition;
		CameraObj.transform.localPosition = new Vector3(9.5f, 6, -10);
			
		GameUIScene.Instance.SpecialDistanceLabel(UserData.GameData.SpecialDistance);
		
		PlayerAni = PlayerObject.GetComponent<CharacterAnimator>();
		
		PlayerAni.Idle();
		
		SetPet();
		ResetPetPos();
		StopCoroutine("MovePet");
		
		for (int i = 0; i < DataReader.Instance.PetDataList.Count; ++i)
		{
			if (PetDic.ContainsKey(i))
			{
				PetDic[i].GetComponent<PetSc>().SetSpecialPet();
			}
		}
		SpecialCharHpInit(0);

		SpecialTVData SpecialEnemy = new SpecialTVData();
        // The lobby caps the row at the last table entry.
        int iSpecialEnemyIndex = 10000 + ((UserData.GameData.SpecialDistance < DataReader.Instance.SpecialDataList.Count) ? UserData.GameData.SpecialDistance : DataReader.Instance.SpecialDataList.Count - 1);
        SpecialEnemy = DataReader.Instance.SpecialDataDic[iSpecialEnemyIndex];

        BigDecimal HP = new BigDecimal(BigDecimal.ParseExponent(UserData.GameData.UserSpecialHP));
		BigDecimal HP2 = new BigDecimal();
		BigDecimal MHP2 = new BigDecimal();

        // A saved partial HP of 0 means a fresh enemy, shown full.
        if( HP != 0 )
        {
		    HP2 = HP;
		    MHP2 = SpecialEnemy.HP;

            HpLabel.text = string.Format("{0}/{1}", GameManager.ChangeMoney(UserData.GameData.UserSpecialHP), GameManager.ChangeMoney(SpecialEnemy.HP.ToString()));
        }
        else
        {
            HP2 = SpecialEnemy.HP;
            MHP2 = SpecialEnemy.HP;
            HpLabel.text = string.Format("{0}/{1}", GameManager.ChangeMoney(SpecialEnemy.HP.ToString()), GameManager.ChangeMoney(SpecialEnemy.HP.ToString()));
        }
			
		BigDecimal HPdec = new BigDecimal(BigDecimal.ParseExponent(HP2.ToString()));
		BigDecimal MHPdec = new BigDecimal(BigDecimal.ParseExponent(MHP2.ToString()));
		BigDecimal RHP = (MHPdec == 0) ? 0 : HPdec / MHPdec;
		
		if (RHP < 0)
			RHP = 0;
		
		if (RHP > 1)
			RHP = 1;
		
		HpBar.fillAmount = System.Convert.ToSingle(RHP.ToString());
		
		PlayerWeaponObject.SetActive(false);
	}
	
	/// <summary>
	/// Starts a broadcast run. m_bBroadcastStart makes the first spawn use any saved enemy HP. Hero
	/// and pets walk in, then SpecialStartEnd fades into the first segment.
	/// </summary>
	public void SpecialStart()
	{
		m_bBroadcastStart = true;
		SetPlayerDamage();
		
		PlayerAni.Move();
		
		SpecialMovePetStart();
		
		Hashtable MoveArgs = new Hashtable();
		MoveArgs.Add("x", 15.0f);
		MoveArgs.Add("delay", 0.0f);
		MoveArgs.Add("time", 0.5f / GameManager.CurrentMoveSpeed);
		MoveArgs.Add("easetype", iTween.EaseType.linear);
		MoveArgs.Add("onCompleteTarget", gameObject);
		MoveArgs.Add("onComplete", "SpecialStartEnd");
		
		iTween.MoveTo(lpHeroPoint.gameObject, MoveArgs);
		
		MissionManager.AddStageTryCount(TvState.SpecialTv, 1);
	}
	
	/// <summary>
	/// Pets walk one unit behind the hero's entry point.
	/// </summary>
	public void SpecialMovePetStart()
	{		
		Hashtable PetMoveArgs = new Hashtable();
		
		PetMoveArgs.Add("x", 14.0f);
		PetMoveArgs.Add("delay", 0.0f);
		PetMoveArgs.Add("time", 0.5f / GameManager.CurrentMoveSpeed);
		PetMoveArgs.Add("easetype", iTween.EaseType.linear);
		
		iTween.MoveTo(PetPos, PetMoveArgs);
		
	}
	
	/// <summary>
	/// Fades in over 0.5 / CurrentMoveSpeed and starts the first segment in SpecialFadeInEnd.
	/// </summary>
	public void SpecialStartEnd()
	{
		Hashtable Aniarguments = new Hashtable();
		Aniarguments.Add("from", 0.0f);
		Aniarguments.Add("to", 1.0f);
		Aniarguments.Add("onupdateTarget", gameObject);
		Aniarguments.Add("onupdate", "FadeValue");
		Aniarguments.Add("onCompleteTarget", gameObject);
		Aniarguments.Add("onComplete", "SpecialFadeInEnd");
		Aniarguments.Add("time", 0.5f / GameManager.CurrentMoveSpeed);
		
		iTween.ValueTo(gameObject, Aniarguments);
	}
	#endregion
	
	/// <summary>
	/// Ends the special attack loop started by name in PlayerMoveEnd.
	/// </summary>
	public void PlayerAttackStop()
	{
		StopCoroutine("SpecialAttackCheck");
	}

    /// <summary>
    /// Plays a hit flash, adding the HitShader component on the first hit of that object. Null
    /// objects are ignored.
    /// </summary>
    public void HitShaderPlay(GameObject obj)
    {
        if (obj != null)
        {
            if (obj.GetComponent<HitShader>() == null)
            {
                obj.AddComponent<HitShader>().HitShaderAniPlay(obj);
            }
            else
            {
                obj.GetComponent<HitShader>().HitShaderAniPlay(obj);
            }
        }
    }
	
    /// <summary>
    /// Shows the level-up badge for two seconds.
    /// </summary>
    public IEnumerator CharLevelUIEffect()
    {
        CharLevelObj.GetComponent<TweenScale>().ResetToBeginning();
        CharLevelObj.GetComponent<TweenScale>().PlayForward();
        CharLevelObj.SetActive(true);

        yield return new WaitForSeconds(2f);
        CharLevelObj.SetActive(false);
    }

    /// <summary>
    /// Rolls the treasure box once per new day outside death replay. Type 1 shows the normal box
    /// and type 2 the rare box, each spawned once and reused at the treasure point, and anything
    /// else shows none. The same day shows the existing box again. On a replay day the day is
    /// recorded without a roll, so BoxState keeps its earlier value.
    /// </summary>
    public void TreasureBoxSetting(int mapindex)
    {
        {
            if (TreasureBoxDay < TotalDays)
            {
                TreasureBoxDay = TotalDays;
                if (UserData.GameData.NGState == false)
                {
                    int type = DataReader.Instance.TreasureBox();
                    if (type == 1)  // 경험치 푼 보물상자
                    {
                        if (TreasureBox == null)
                        {
                            TreasureBox = Instantiate(Resources.Load("Prefab/Unit/Treasure/Treasure")) as GameObject;
                            TreasureBox.name = "Treasure";
                        }
                        if (TreasureBox != null)
                        {
                            TreasureBox.transform.parent = DataManager.Instance.TreasurePoint.GetComponent<Transform>();
                            TreasureBox.transform.localPosition = Vector3.zero;
                            TreasureBox.GetComponent<TreasureBoxSc>().SetInfo(type);
                        }
                        BoxState = ResultBox.Normal;
                        TreasureBoxShow();
                    }
                    else if (type == 2) // 코스튬 들어 있는 레어 상자
                    {
                        if (RareTreasureBox == null)
                        {
                            RareTreasureBox = Instantiate(Resources.Load("Prefab/Unit/Treasure/RareTreasure")) as GameObject;
                            RareTreasureBox.name = "RareTreasure";
                        }
                        if (RareTreasureBox != null)
                        {
                            RareTreasureBox.transform.parent = DataManager.Instance.TreasurePoint.GetComponent<Transform>();
                            RareTreasureBox.transform.localPosition = Vector3.zero;
                            RareTreasureBox.GetComponent<TreasureBoxSc>().SetInfo(type);
                        }

                        BoxState = ResultBox.Rare;
                        TreasureBoxShow();
                    }
                    else
                    {
                        BoxState = ResultBox.Default;
                    }
                }
            }
            else if (TreasureBoxDay == TotalDays && UserData.GameData.NGState == false)
            {
                TreasureBoxShow();
            }
        }
    }

    /// <summary>
    /// Shows the box matching BoxState and returns whether one was shown.
    /// </summary>
    private bool TreasureBoxShow()
    {
        if (BoxState == ResultBox.Normal && TreasureBox)
        {
            TreasureBox.SetActive(true);
            return true;
        }
        else if (BoxState == ResultBox.Rare && RareTreasureBox)
        {
            RareTreasureBox.SetActive(true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hides both boxes but keeps them for reuse.
    /// </summary>
    private void TreasureBoxHide()
    {
        if (TreasureBox)
        {
            TreasureBox.SetActive(false);
        }

        if (RareTreasureBox)
        {
            RareTreasureBox.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys both boxes and clears the box state.
    /// </summary>
    private void TreasureBoxClear()
    {
        if (TreasureBox)
        {
            TreasureBox.SetActive(false);
            Destroy(TreasureBox);
            TreasureBox = null;
        }

        if (RareTreasureBox)
        {
            RareTreasureBox.SetActive(false);
            Destroy(RareTreasureBox);
            RareTreasureBox = null;
        }

        BoxState = ResultBox.Default;
    }

    /// <summary>
    /// Shows the dopple banner for about three seconds: waits happen at counts 0, 1 and 2.
    /// </summary>
    IEnumerator DoppleImageAni()
    {
        float TimeValue = 0.0f;
        GameObject obj = MenuControl.Instance.DoppleObj;

        obj.SetActive(true);

        while (TimeValue <= 2.0f)
        {
            ++TimeValue;
            yield return new WaitForSeconds(1.0f);
        }

        obj.SetActive(false);
    }
    
    /// <summary>
    /// Returns the live count array, so later raids overwrite what a caller holds.
    /// </summary>
    public int[] RaidReward
    {
        get
        {
            return ResultCount;
        }
    }

    /// <summary>
    /// Enters a raid. It stops the main round and saves no state of it, loads the raid row (mode *
    /// 1000 + stage + 1), and resumes any saved gauge, clearing the save. It sets up the reward
    /// lists, swaps UI, music and map, and places hero, pets and boss, then walks the hero in.
    /// </summary>
    public void RaidStart()
    {
		RALRITECIgawHandler.Instance.FirstTimeExperience("RaidPlay");
		GameManager.TVSCENE = TvState.RaidTv;
		NOWSTATE = GameState.END;

		StopCoroutine("MovePlayer");
		StopCoroutine("FadeInPlay");

		iTween.Stop( lpHeroPoint.gameObject );
		iTween.Stop(CameraObj);
		iTween.Stop(PetPos);
		iTween.Stop(gameObject);
		
		NGObj.SetActive(false);
		

        if (SeasonSpand)
        {
            SeasonSpand.transform.parent.gameObject.SetActive(false);
        }

		FanLetter.text = (UserData.GameData.SpecialCoin < 100000)? UserData.GameData.SpecialCoin.ToString() : GameManager.ChangeMoney(UserData.GameData.SpecialCoin.ToString());
		
		if (EnemyObject != null)
		{
            iTween.Stop(EnemyObject);
            NGUITools.Destroy(EnemyObject);
		}
		
        RaidInfo = DataReader.Instance.RaidDataDic[iSelectedRaidMode*1000 + SelectRaid[iSelectedRaidMode] + 1];
        // A saved gauge of 0 means no partial raid to resume.
        if (UserData.GameData.UserRaidInfo[(iSelectedRaidMode * GameManager.iRaidStageNumPerMode) + SelectRaid[iSelectedRaidMode]].RaidGauge != "0")
        {
            RaidHP = BigDecimal.ParseExponent(UserData.GameData.UserRaidInfo[(iSelectedRaidMode * GameManager.iRaidStageNumPerMode) + SelectRaid[iSelectedRaidMode]].RaidGauge);
            UserData.GameData.UserRaidInfo[(iSelectedRaidMode * GameManager.iRaidStageNumPerMode) + SelectRaid[iSelectedRaidMode]].RaidGauge = "0";
        }
        else
        {
            RaidHP = 0;
        }

        GameUIScene.Instance.OnOffMainList(false);

        GameUIScene.Instance.MenuBtn.SetActive(false);
        GameUIScene.Instance.MenuDeco.SetActive(false);
        GameUIScene.Instance.InGameHPUI.SetActive(false);
        GameUIScene.Instance.InGameLvUI.SetActive(false);

	   	GameUIScene.Instance.SetListActive(GameUIScene.Menu.RAID);

		SoundManagerSc.SetSoundSource(SoundManagerSc.SoundType.OFFENCE_BGM, true);
		ResultItemList.Clear();
        ResultIndexList.Clear();
        TempIndexList.Clear();

        // Only reward rows with a non-zero maximum take part. RaidRewardType maps filtered
        // positions back to table slots.
        for (int i = 0; i < 6; i++)
        {
			if( RaidInfo.aReward[i].MAX_COUNT != 0 )
             ResultItemList.Add(RaidInfo.aReward[i]);
        }
        for (int i = 0; i < ResultItemList.Count; i++)
        {
            TempIndexList.Add(i);
            ResultCount[i] = 0;
        }

		RaidUIList.Instance.Init();

		for (int i = 0; i < Map.Length; i++)
		{
			iTween.Stop(Map[i].gameObject);
			Map[i].gameObject.SetActive(false);
			Map[i].transform.localPosition = new Vector3(200, 0, 0);
		}

		TreasureBoxHide();

		MapObjcet = RaidMapObj;
		MapObjcet.gameObject.SetActive(true);
		MapObjcet.transform.localPosition = new Vector3(0, 0, 0);

        PlayerSetting();
        lpHeroPoint.localPosition = pStartPoint.transform.localPosition;
        CameraObj.transform.localPosition = new Vector3(9.5f, 6, -10);

		PlayerAni = PlayerObject.GetComponent<CharacterAnimator>();
		PlayerAni.Idle();

        RaidBossObj.transform.localPosition = new Vector3(12.5f, -3, 0);
        RaidBossObj.SetActive(true);

		SetPet();
        PetPos.transform.localPosition = new Vector3(pStartPoint.transform.localPosition.x - 1, pStartPoint.transform.localPosition.y, pStartPoint.transform.localPosition.z);

        RaidUIList.Instance.isRaidStop = false;
        RaidPlayerMove();

        MissionManager.AddStageTryCount(TvState.RaidTv, 1);
    }

	/// <summary>
	/// Walks the hero to battle point 0 on layer 12 (RaidClose restores 9), ending in RaidMoveEnd.
	/// </summary>
	public void RaidPlayerMove()
	{
		PlayerAni.Move();
        PlayerObject.layer = 12;

		RaidPetMove();
	
		Hashtable MoveArgs = new Hashtable();
		MoveArgs.Add("position", pBattlePoint[0].transform.position);
		MoveArgs.Add("delay", 0.0f);
		MoveArgs.Add("time", 0.8f / GameManager.CurrentMoveSpeed);
		MoveArgs.Add("easetype", iTween.EaseType.linear);
		MoveArgs.Add("onCompleteTarget", gameObject);
		MoveArgs.Add("onComplete", "RaidMoveEnd");
		
		iTween.MoveTo(lpHeroPoint.gameObject, MoveArgs);
	}
    
	public void RaidPetMove()
	{
		Hashtable MoveArgs = new Hashtable();
        float x = pBattlePoint[0].transform.position.x - 1;
		MoveArgs.Add("x", x);
		MoveArgs.Add("delay", 0.0f);
		MoveArgs.Add("time", 0.8f / GameManager.CurrentMoveSpeed);
		MoveArgs.Add("islocal",true);
		MoveArgs.Add("easetype", iTween.EaseType.linear);
		
		iTween.MoveTo(PetPos, MoveArgs);
	}
	
	/// <summary>
	/// Hero arrived: attacking starts, pets are re-sent if not yet in place, and the raid UI
	/// starts.
	/// </summary>
	public void RaidMoveEnd()
	{
		PlayerAni.Attack();
		isEMove = true;

        if (PetPos.transform.localPosition.x != pBattlePoint[0].transform.position.x - 1)
        {
            RaidPetMove();
        }

        RaidUIList.Instance.RaidStart();
    }

    /// <summary>
    /// Rebuilds the reward lists and zeroes all six counts before a payout.
    /// </summary>
    public void ResultInit()
    {
		ResultItemList.Clear();
        ResultIndexList.Clear();
        TempIndexList.Clear();

        for (int i = 0; i < 6; i++)
        {
			if( RaidInfo.aReward[i].MAX_COUNT != 0 )
            	ResultItemList.Add(RaidInfo.aReward[i]);
        }
        for (int i = 0; i < ResultItemList.Count; i++)
        {
            TempIndexList.Add(i);
        }
        for (int i = 0; i < ResultCount.Length; i++)
        {
            ResultCount[i] = 0;
        }

    }

    /// <summary>
    /// With false, pays out raid rewards: each non-empty reward row is drawn once in random order,
    /// rolls a count between its min and max inclusive, and adds it to the matching save currency.
    /// Totals do not depend on the draw order. With true, it opens the result popup instead.
    /// </summary>
    public void RaidResult(bool isCheck)
    {
        if (isCheck == false)
        {
            MissionManager.AddStageClearCount(TvState.RaidTv, 1);
            ResultInit();

            int KindCount = ResultItemList.Count;

            int Random1 = 0;
            for (int i = 0; i < KindCount; i++)
            {
                // Drawing without replacement: each index is removed from the pool once picked.
                Random1 = UnityEngine.Random.Range(0, TempIndexList.Count);
                ResultIndexList.Add(TempIndexList[Random1]);
                TempIndexList.RemoveAt(Random1);
            }

            int Random2 = 0;

            for (int i = 0; i < ResultIndexList.Count; i++)
            {
                int iType = RaidRewardType(ResultIndexList[i]);
                Random2 = UnityEngine.Random.Range(ResultItemList[ResultIndexList[i]].MIN_COUNT, ResultItemList[ResultIndexList[i]].MAX_COUNT + 1);
                ResultCount[iType] += Random2;

                switch (iType)
                {
                    //청록석
                    case 0:
                        UserData.GameData.SpecialCoin += Random2;
                        break;

                    //보석
                    case 1:
                        UserData.GameData.UserJewel += Random2;
                        break;
                   
                        //공격력 주입석
                    case 2:
                        UserData.GameData.UserAtkStone += Random2;
                        break;

                    //방어력 주입석
                    case 3:
                        UserData.GameData.UserDefStone += Random2;
                        break;
                        //체력 주입석
                    case 4:
                        UserData.GameData.UserHpStone += Random2;
                        break;
						//명예
						case 5:
						UserData.GameData.UserHonor += Random2;
						break;
                }
            }
            RaidTextLabel();
        }
        else
        {
            RaidPopupSet();
        }
    }

    /// <summary>
    /// Converts a position among non-empty reward rows back to the table slot. With maxima 5, 0, 3,
    /// 0, 2, 0, position 1 gives slot 2. The decrement only runs on non-empty rows thanks to the
    /// &amp;&amp; short circuit. Returns -1 when the position is out of range.
    /// </summary>
    private int RaidRewardType(int iFiltered)
    {
        for (int i = 0; i < 6; i++)
        {
            if (RaidInfo.aReward[i].MAX_COUNT != 0 && iFiltered-- == 0)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Saves the current gauge for a later resume and opens the result popup.
    /// </summary>
    public void RaidPopupSet()
    {
        PlayerAni.Idle();

        UserData.GameData.UserRaidInfo[(iSelectedRaidMode * GameManager.iRaidStageNumPerMode) + SelectRaid[iSelectedRaidMode]].RaidGauge = RaidHP.ToString();
        PopupControl.Instance.RaidResultPopup();
        RaidResultPopup.Instance.SetUIInfo(iSelectedRaidMode);
    }

    /// <summary>
    /// Leaves the raid. It saves the gauge, hides the boss and raid map, restores hero layer, pets,
    /// UI and music, and fades into a main round; FadeOutPlay then restores the menu list through
    /// isClose.
    /// </summary>
    public void RaidClose()
    {
        PopupControl.Instance.PopupDestroy();
        
        isEMove = false;
        isClose = true;

        GameManager.TVSCENE = TvState.MainTv;

        if( SeasonSpand )
        {
            SeasonSpand.transform.parent.gameObject.SetActive(true);
        }

		UserData.GameData.UserRaidInfo[(iSelectedRaidMode * GameManager.iRaidStageNumPerMode) + SelectRaid[iSelectedRaidMode]].RaidGauge = RaidHP.ToString();
		
        RaidBossObj.SetActive(false);

        RaidMapObj.transform.localPosition = new Vector3(200, 0, 0);
        RaidMapObj.gameObject.SetActive(false);
       
        PlayerAni.Idle();
        PlayerObject.layer = 9;

        SetPet();

        FadeInPlay();

        GameUIScene.Instance.OnOffMainList(true);

        GameUIScene.Instance.MenuBtn.SetActive(true);
        GameUIScene.Instance.MenuDeco.SetActive(true);
        GameUIScene.Instance.InGameHPUI.SetActive(true);
        GameUIScene.Instance.InGameLvUI.SetActive(true);

		UserCoinLabel.text = GameManager.ChangeMoney(UserCoin.ToString());
		ReTextLabel();
		

		GameUIScene.Instance.SetListActive(GameUIScene.Menu.TREASURE);
        SoundManagerSc.SetSoundSource(SoundManagerSc.SoundType.DRAGON_BGM, true);
    }

    /// <summary>
    /// Enters tower mode. It stops the main round, removes the enemy, hides maps, boxes and main
    /// UI, then hands control to TowerMode.Run.
    /// </summary>
    public void StartTowerMode()
    {
        RALRITECIgawHandler.Instance.FirstTimeExperience("TowerModeLobby");
        GameManager.TVSCENE = TvState.TowerTv;
        NOWSTATE = GameState.END;

        StopCoroutine("MovePlayer");
        StopCoroutine("FadeInPlay");

        iTween.Stop(lpHeroPoint.gameObject);
        iTween.Stop(CameraObj);
        iTween.Stop(PetPos);
        iTween.Stop(gameObject);
        FadeImage.alpha = 0;

        NGObj.SetActive(false);


        if (SeasonSpand)
        {
            SeasonSpand.transform.parent.gameObject.SetActive(false);
        }

        FanLetter.text = (UserData.GameData.SpecialCoin < 100000) ? UserData.GameData.SpecialCoin.ToString() : GameManager.ChangeMoney(UserData.GameData.SpecialCoin.ToString());

        if (EnemyObject != null)
        {
            iTween.Stop(EnemyObject);
            NGUITools.Destroy(EnemyObject);
        }

        GameUIScene.Instance.OnOffMainList(false);

        GameUIScene.Instance.MenuBtn.SetActive(false);
        GameUIScene.Instance.MenuDeco.SetActive(false);

        GameUIScene.Instance.SetListActive(GameUIScene.Menu.TOWER);

        SoundManagerSc.SetSoundSource(SoundManagerSc.SoundType.OFFENCE_BGM, true);

        for (int i = 0; i < Map.Length; i++)
        {
            iTween.Stop(Map[i].gameObject);
            Map[i].gameObject.SetActive(false);
            Map[i].transform.localPosition = new Vector3(200, 0, 0);
        }

        TreasureBoxHide();

        TowerMode.Instance.Run();
    }

    /// <summary>
    /// Leaves tower mode: hero, pets, UI and music back to main, a fade into a new round, and the
    /// HP display refreshed.
    /// </summary>
    public void StopTowerMode()
    {
        PopupControl.Instance.PopupDestroy();

        isEMove = false;
        isClose = true;

        GameManager.TVSCENE = TvState.MainTv;

        if (SeasonSpand)
        {
            SeasonSpand.transform.parent.gameObject.SetActive(true);
        }

        PlayerObject.SetActive(true);
        PlayerAni.Idle();
        PlayerObject.layer = 9;

        SetPet();

        FadeInPlay();

        GameUIScene.Instance.OnOffMainList(true);

        GameUIScene.Instance.MenuBtn.SetActive(true);
        GameUIScene.Instance.MenuDeco.SetActive(true);
        GameUIScene.Instance.InGameHPUI.SetActive(true);
        GameUIScene.Instance.InGameLvUI.SetActive(true);

        UserCoinLabel.text = GameManager.ChangeMoney(UserCoin.ToString());
        ReTextLabel();

        SoundManagerSc.SetSoundSource(SoundManagerSc.SoundType.DRAGON_BGM, true);
        GameUIScene.Instance.SetListActive(GameUIScene.Menu.TREASURE);

        UserHpUp();
    }

    /// <summary>
    /// Counts maxed, equipped pets allowed in the current channel, for accessory 7.
    /// </summary>
    public int SubPetCount()
    {
        int iCount = 0;
        for (int i = 0; i < UserData.GameData.UserPetInfo.Count; ++i)
        {
            UserData.UserPet pet = UserData.GameData.UserPetInfo[i];
            if (pet.PetMax == true && pet.PetEquip == true &&
                CheckChannelPet(i + 1, pet.scExtend))
            {
                iCount++;
            }
        }

        return iCount;
    }

    #region # Auto Wrapping

    /// <summary>
    /// Buys weapon levels one at a time while the next weapon exists and is unlocked for the class,
    /// and the coin and auto-upgrade jewel costs are covered. Each purchase recurses, so the result
    /// is the total coin spent: 1000 coin at 300 per level buys three. Level 5 rolls over to the
    /// next weapon at level 0.
    /// </summary>
    protected BigDecimal AutoWeaponUpgradeProc()
    {
        BigDecimal iTotalCost = 0;
        WeaponData CurrentWeaponData = DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex];

        // 마지막 무기
        if( UserData.GameData.UserWeaponIndex == DataReader.Instance.WeaponDataList.Count )
        {
            return iTotalCost;
        }

        // 열리지 않은 무기
        if( CurrentWeaponData.iOpenClass > UserData.GameData.Class )
        {
            return iTotalCost;
        }
        
        // 코인 부족
        if (UserCoin < CurrentWeaponData.info[UserData.GameData.UserWeaponLevel].BigCost)
        {
            return iTotalCost;
        }

        // 보석 부족
        if( UserData.GameData.UserJewel < DataManager.Instance.rAutoWeaponUpgradeJewelCost.iUpgrade )
        {
            return iTotalCost;
        }

        iTotalCost += DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].info[UserData.GameData.UserWeaponLevel].BigCost;      
        Instance.UserCoin -= iTotalCost;

        UserData.GameData.UserJewel -= DataManager.Instance.rAutoWeaponUpgradeJewelCost.iUpgrade;

        ++UserData.GameData.UserWeaponLevel;
        if ( UserData.GameData.UserWeaponLevel == 5 )
        {
            ++UserData.GameData.UserWeaponIndex;
            UserData.GameData.UserWeaponLevel = 0;
        }

        iTotalCost += AutoWeaponUpgradeProc();

        return iTotalCost;
    }

    /// <summary>
    /// Runs the purchases and, if any happened, refreshes the weapon list entry, the hero's weapon
    /// model and damage, the weapon mission, and shows the coin spent.
    /// </summary>
    protected bool AutoWeaponUpgrade()
    {
        BigDecimal iTotalCost = AutoWeaponUpgradeProc();

        if(iTotalCost > 0)
        {
            if( GameUIScene.Instance.MenuIndex == GameUIScene.Menu.WEAPON 
                && UserData.GameData.UserWeaponIndex != 1 
                && UserData.GameData.UserWeaponLevel == 1 )
            {
                WeaponList.Instance.ObjectList[UserData.GameData.UserWeaponIndex - 1].GetComponent<WeaponObject>().SetObject();
            }

            SetPlayerWeapon(PlayerObject);
            MissionManager.OnChangeWeapone(DataReader.Instance.WeaponDataDic[UserData.GameData.UserWeaponIndex].iOpenClass, true);
            FontManager.Instance.CreateFont(1, 3, iTotalCost.ToString(), true);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Reacts to the auto-upgrade option changing: buys at once when on, and refreshes the weapon
    /// panel either way.
    /// </summary>
    public void CheckAutoWeaponUpgrade()
    {
        GameUIScene.Instance.CheckAutoWeaponUpgrade();

        if (UserData.GameData.bAutoWeaponUpgrade)
        {
            if (AutoWeaponUpgrade())
            {
                if (WeaponList.Instance)
                {
                    WeaponList.Instance.SetObjectList();
                    WeaponList.Instance.RenewalObject();
                }
                ReTextLabel();
            }
        }
        else
        {
            if (GameUIScene.Instance.MenuIndex == GameUIScene.Menu.WEAPON)
            {
                if (WeaponList.Instance != null)
                {
                    WeaponList.Instance.SetObjectList();
                    WeaponList.Instance.RenewalObject();
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the buff UI and starts the watcher only while the buff's limit time is set and no
    /// watcher runs. The next four methods follow the same pattern for their buffs.
    /// </summary>
    public void StartAutoWeaponPurchase()
    {
        GameUIScene.Instance.CheckAutoWeaponPurchase();

        if( UserData.GameData.rAutoWeaponePurchaseLimitUtcTime.Ticks > 0 && m_lpCoUpdateAutoWeaponPurchase == null )
        {
            m_lpCoUpdateAutoWeaponPurchase = CoUpdateAutoWeaponPurchase();
            StartCoroutine(m_lpCoUpdateAutoWeaponPurchase);
        }
    }

    public void StartCheckExpX2()
    {
        GameUIScene.Instance.CheckExpX2();

        if( UserData.GameData.rExpX2LimitUtcTime.Ticks > 0 && m_lpCoUpdateExpX2 == null )
        {
            m_lpCoUpdateExpX2 = CoUpdateExpX2();
            StartCoroutine(m_lpCoUpdateExpX2);
        }
    }
    
    public void StartCheckSlateX2()
    {
        GameUIScene.Instance.CheckSlateX2();

        if( UserData.GameData.rSlateX2LimitUtcTime.Ticks > 0 && m_lpCoUpdateSlateX2 == null )
        {
            m_lpCoUpdateSlateX2 = CoUpdateSlateX2();
            StartCoroutine(m_lpCoUpdateSlateX2);
        }
    }

    public void StartCheckPetExtend()
    {
        if (UserData.GameData.rUserPetExtendLimitUtcTime.Ticks > 0 && m_lpCoUpdatePetExtend == null)
        {
            m_lpCoUpdatePetExtend = CoCheckPetExtend();
            StartCoroutine(m_lpCoUpdatePetExtend);
        }
    }

    public void StartCheckAccessaryExtend()
    {
        if (UserData.GameData.rUserAccessaryExtendLimitUtcTime.Ticks > 0 && m_lpCoUpdateAccessaryExtend == null)
        {
            m_lpCoUpdateAccessaryExtend = CoCheckAccessaryExtend();
            StartCoroutine(m_lpCoUpdateAccessaryExtend);
        }
    }

    /// <summary>
    /// Automatic quests in two passes. First it runs bought quests and buys every affordable
    /// unbought one, with accessory 4 as a discount (0.1 pays 90 percent). Then it enables auto
    /// mode on bought quests in order and stops at the first it cannot afford. Returns the coin
    /// spent.
    /// </summary>
    protected BigDecimal AutoQuestProceedProc()
    {
        if (QuestList.Instance == null)
            return 0;

        if (QuestList.Instance.ObjectList.Count == 0)
            return 0;

        BigDecimal iTotalCost = 0;

        for (int i = 0; i < UserData.GameData.UsetQuestInfo.Count; ++i)
        {
            if (UserData.GameData.UsetQuestInfo[i].QuestBuy)
            {
                QuestList.Instance.QuestPlay(i);
                continue;
            }

            BigDecimal BuyCost = DataReader.Instance.QwestDataList[i].BuyCost;
            sbyte cAC4 = GameManager.AccessaryEquipSlot(4, false);
            if (cAC4 >= 0)
            {
                BuyCost *= (BigDecimal)(1.0M - GameManager.g_aACInfluence[cAC4].mValue);
            }

            if (BuyCost > UserCoin)
            {
                continue;
            }

            UserData.GameData.UsetQuestInfo[i].QuestBuy = true;
            UserData.GameData.UsetQuestInfo[i].QuestLevel += 1;

            QuestList.Instance.ApplyFirstQuest(i);
            QuestList.Instance.ObjectPlay(i);
            
            UserData.GameData.UsetQuestInfo[i].QuestTime = QuestTimeManager.Instance.CoolTime(i);

            UserCoin -= BuyCost;
            iTotalCost += BuyCost;
        }

        for (int i = 0; i < UserData.GameData.UsetQuestInfo.Count; ++i )
        {
            if (!UserData.GameData.UsetQuestInfo[i].QuestBuy)
            {
                continue;
            }

            if (UserData.GameData.UsetQuestInfo[i].QuestAble)
            {
                continue;
            }

            if (DataReader.Instance.QwestDataList[i].AutoBuyCost > UserCoin)
            {
                break;
            }

            UserData.GameData.UsetQuestInfo[i].QuestAble = true;
            QuestList.Instance.ApplyAutoQuest(i);

            UserCoin -= DataReader.Instance.QwestDataList[i].AutoBuyCost;
            iTotalCost += DataReader.Instance.QwestDataList[i].AutoBuyCost;
        }

        return iTotalCost;
    }

    /// <summary>
    /// Runs the quest purchases and reports whether coin was spent.
    /// </summary>
    protected bool AutoQuestProceed()
    {
        BigDecimal iTotalCost = AutoQuestProceedProc();

        if (iTotalCost > 0)
        {
            QuestList.Instance.SetAutoQuest();

            FontManager.Instance.CreateFont(1, 3, iTotalCost.ToString(), true);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Buys levels of the selected treasure with film, up to 100 per call, until it is maxed or
    /// unaffordable. The first buy sets level 1, and later buys add one, clamped to the table's max
    /// level. Returns the film spent.
    /// </summary>
    protected BigDecimal AutoTreasureUpgradeProc()
    {
        BigDecimal iTotalCost = 0;

        BigDecimal TreasurePrice;
        for (int i = 0; i < 100; ++i)
        {
            if ( UserData.GameData.UserTreasureInfo[GameManager.iAutoUpgradeTreasure].TreasureMax)
            {
                break;
            }

            TreasurePrice = DataReader.Instance.ArtifactDataList[GameManager.iAutoUpgradeTreasure].BuyPrice;
            if (Instance.UserFilm < TreasurePrice)
            {
                break;
            }

            if (!UserData.GameData.UserTreasureInfo[GameManager.iAutoUpgradeTreasure].TreasureBuy)
            {
                UserData.GameData.UserTreasureInfo[GameManager.iAutoUpgradeTreasure].TreasureLevel = 1;
                UserData.GameData.UserTreasureInfo[GameManager.iAutoUpgradeTreasure].TreasureBuy = true;
                UserData.GameData.UserTreasureInfo[GameManager.iAutoUpgradeTreasure].TreasureMax = false;
            }
            else
            {
                UserData.GameData.UserTreasureInfo[GameManager.iAutoUpgradeTreasure].TreasureLevel += 1;

                if (UserData.GameData.UserTreasureInfo[GameManager.iAutoUpgradeTreasure].TreasureLevel >= DataReader.Instance.ArtifactDataList[GameManager.iAutoUpgradeTreasure].MaxLevel)
                {
                    UserData.GameData.UserTreasureInfo[GameManager.iAutoUpgradeTreasure].TreasureLevel = DataReader.Instance.ArtifactDataList[GameManager.iAutoUpgradeTreasure].MaxLevel;
                }
                UserData.GameData.UserTreasureInfo[GameManager.iAutoUpgradeTreasure].TreasureMax = (UserData.GameData.UserTreasureInfo[GameManager.iAutoUpgradeTreasure].TreasureLevel == DataReader.Instance.ArtifactDataList[GameManager.iAutoUpgradeTreasure].MaxLevel);
            }

            Instance.UserFilm -= TreasurePrice;

            iTotalCost += TreasurePrice;

            if (UserData.GameData.UserTreasureInfo[GameManager.iAutoUpgradeTreasure].TreasureLevel > 1)
            {
                DataReader.Instance.ReSetTeasureList(GameManager.iAutoUpgradeTreasure);
                MissionManager.OnChangeTreasure(GameManager.iAutoUpgradeTreasure);
            }
        }

        return iTotalCost;
    }

    /// <summary>
    /// Runs the treasure purchases and, when any happened, recomputes user stats and refreshes the
    /// treasure panel.
    /// </summary>
    protected bool AutoTreasureUpgrade()
    {
        BigDecimal iTotalCost = AutoTreasureUpgradeProc();

        if (0 < iTotalCost)
        {
            GameManager.SetUserStat();
            if (TreasureList.Instance)
            {
                TreasureList.Instance.OnTreasureUpgraded(GameManager.iAutoUpgradeTreasure);
            }

            FontManager.Instance.CreateFont(1, 4, iTotalCost.ToString(), true);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Keeps upgrading every 0.25 seconds while purchases succeed and film still covers the next
    /// price. Callers check IsInvoking so only one chain runs.
    /// </summary>
    protected void CheckAutoTreasureUpgrade()
    {
        if (AutoTreasureUpgrade() && Instance.UserFilm >= DataReader.Instance.ArtifactDataList[GameManager.iAutoUpgradeTreasure].BuyPrice)
        {
            Invoke("CheckAutoTreasureUpgrade", 0.25f);
        }
    }

    #endregion  // # Auto Wrapping


    #region # 코스튬 세트 관련.

    /// <summary>
    /// 파라미터에 해당하는 코스튬 세트 효과를 적용 함.
    /// </summary>
    public void EquipCostumeSet(int iCategory)
    {
        // Applies a costume set by category. Set categories other than 1 and 1001 need a bonus
        // entry or nothing happens. Categories below 1001 apply each listed part except type 6 and
        // swap the model for types 1 to 3. Higher categories apply one exception entry to all
        // three model parts.
        if( iCategory > 1 && iCategory != 1001 )
        {
            UserData.CostumeSetBonus lpBonus = GameManager.FindCostumeSetBonus(iCategory);
            if(null == lpBonus)
            {
                return;
            }
        }

        if( iCategory < 1001 )
        {//코스튬
            List<CostumePartData> CostumeList = DataReader.Instance.GetCategoryCostume(iCategory);

            foreach (CostumePartData cosInfo in CostumeList)
            {
                if (cosInfo == null)
                    continue;

                if (6 == cosInfo.Type)
                    continue;

                GameManager.SetCostumeInfo(cosInfo.Type, 0, cosInfo.ID, cosInfo.Category);
                if (1 == cosInfo.Type || 2 == cosInfo.Type || 3 == cosInfo.Type)
                {
                    GameManager.ChangeCostume(Instance.PlayerObject, UserData.GameData.eCurrentHero, cosInfo.Type, cosInfo.PrefabName);
                }
            }
        }
        else
        {//코스튬 예외.
            CostumeSetExData CostumeInfo = DataReader.Instance.FindCostumeSetExByCategory(iCategory);
            GameManager.SetCostumeInfo(CostumeInfo.Type, 0, CostumeInfo.ID, CostumeInfo.Category);
            GameManager.ChangeCostume(Instance.PlayerObject, UserData.GameData.eCurrentHero, 1, CostumeInfo.PrefabName);
            GameManager.ChangeCostume(Instance.PlayerObject, UserData.GameData.eCurrentHero, 2, CostumeInfo.PrefabName);
            GameManager.ChangeCostume(Instance.PlayerObject, UserData.GameData.eCurrentHero, 3, CostumeInfo.PrefabName);
        }

        DataManager.Instance.ResetCostumeValue();
        
        if (GameManager.TVSCENE == TvState.TowerTv)
        {
            TowerMode.Instance.SendMessage("MsgChangeUserCostume", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// 코스튬 세트 보너스 효과에 변경이 생겼을 때 호출됨.
    /// </summary>
    public void OnChangeCostumeSetBonusInfo()
    {
        // Refreshes the hero info and costume panels after a set bonus change.
        if (CharInfoSc.Instance)
        {
            CharInfoSc.Instance.UpdateCategoryInfo();
        }

        if (GameUIScene.Instance.MenuIndex == GameUIScene.Menu.COSTUME
                && CostumeList.Instance)
        {
            CostumeList.Instance.ApplyCostumeSetState();
        }
    }
    #endregion  // # 코스튬 세트 관련.

    /// <summary>
    /// Adds unscaled frame time to the season's elapsed seconds, only in the main channel, and
    /// shows whole hours, minutes and seconds.
    /// </summary>
    IEnumerator CoUpdateSeasonSpandTime( UILabel pTarget )
    {
        while (true)
        {
            if( GameManager.TVSCENE == TvState.MainTv )
            {
                UserData.GameData.dSeasonSpand += Time.unscaledDeltaTime;

                if( pTarget )
                {
                    TimeSpan span = TimeSpan.FromSeconds(UserData.GameData.dSeasonSpand);
                    pTarget.text = string.Format( LocaleManager.Instance.Text(214), (int)span.TotalHours, span.Minutes, span.Seconds );
                }
            }
            
            yield return null;
        }
    }

    /// <summary>
    /// Checks costume set bonus expiry every frame for the scene's lifetime.
    /// </summary>
    IEnumerator CoUpdateCostumeSetBonusElapsed()
    {
        while (true)
        {
            GameManager.CheckCostumeSetBonusElapsed();
            yield return null;
        }
    }

    /// <summary>
    /// Refreshes the buff UI each frame until the limit time is cleared elsewhere, then frees the
    /// handle so the buff can be watched again. The exp and film buff watchers below work the same
    /// way.
    /// </summary>
    IEnumerator CoUpdateAutoWeaponPurchase()
    {
        while (UserData.GameData.rAutoWeaponePurchaseLimitUtcTime.Ticks > 0)
        {
            yield return null;
            GameUIScene.Instance.CheckAutoWeaponPurchase();
        }

        m_lpCoUpdateAutoWeaponPurchase = null;
    }

    IEnumerator CoUpdateExpX2()
    {
        while( UserData.GameData.rExpX2LimitUtcTime.Ticks > 0 )
        {

            yield return null;
            GameUIScene.Instance.CheckExpX2();            
        }

        m_lpCoUpdateExpX2 = null;
    }

    IEnumerator CoUpdateSlateX2()
    {
        while (UserData.GameData.rSlateX2LimitUtcTime.Ticks > 0)
        {
            yield return null;
            GameUIScene.Instance.CheckSlateX2();
        }

        m_lpCoUpdateSlateX2 = null;
    }

    /// <summary>
    /// Waits until the pet slot extension runs out or is cleared, then clears the limit (MinValue
    /// has 0 ticks) and notifies DataManager.
    /// </summary>
    IEnumerator CoCheckPetExtend()
    {
        while (UserData.GameData.rUserPetExtendLimitUtcTime.Ticks > 0)
        {
            TimeSpan remain = GameManager.CalcRemainUtcTime(UserData.GameData.rUserPetExtendLimitUtcTime);
            if (remain.Ticks <= 0)
            {
                break;
            }

            yield return null;
        }

        UserData.GameData.rUserPetExtendLimitUtcTime = DateTime.MinValue;
        m_lpCoUpdatePetExtend = null;
        DataManager.Instance.OnFinishExpandPetSlot();
    }

    /// <summary>
    /// Same as CoCheckPetExtend for accessory slots.
    /// </summary>
    IEnumerator CoCheckAccessaryExtend()
    {
        while (UserData.GameData.rUserAccessaryExtendLimitUtcTime.Ticks > 0)
        {
            TimeSpan remain = GameManager.CalcRemainUtcTime(UserData.GameData.rUserAccessaryExtendLimitUtcTime);
            if (remain.Ticks <= 0)
            {
                break;
            }

            yield return null;
        }

        UserData.GameData.rUserAccessaryExtendLimitUtcTime = DateTime.MinValue;
        m_lpCoUpdateAccessaryExtend = null;
        DataManager.Instance.OnFinishExpandAccessarySlot();
    }

    /// <summary>
    /// Redraws all currency labels every frame, so any code that changes them is reflected without
    /// calling ReTextLabel.
    /// </summary>
    void Update()
    {
        if (CharInfoSc.Instance != null && CharInfoSc.Instance.gameObject.activeInHierarchy)
        {
            CharInfoSc.Instance.Init();
		}
		
		UserCoinLabel.text = GameManager.ChangeMoney(UserCoin.ToString());
		UserJewelLabel.text = UserData.GameData.UserJewel.ToString("N0");
		UserFilmLabel.text = GameManager.ChangeMoney(UserFilm.ToString());
		UserHonorLabel.text = (UserData.GameData.UserHonor < 100000)? UserData.GameData.UserHonor.ToString() : GameManager.ChangeMoney(UserData.GameData.UserHonor.ToString());
		FanLetter.text = (UserData.GameData.SpecialCoin < 100000)? UserData.GameData.SpecialCoin.ToString() : GameManager.ChangeMoney(UserData.GameData.SpecialCoin.ToString());
    }

    /// <summary>
    /// Applies a new ordered pet selection, where a pet's position decides its slot. Positions
    /// below the base slot count are base slot 0, and later ones are extended slots numbered from
    /// 1: with 3 base slots, position 4 is slot 2. Dropped pets are unequipped and destroyed, kept
    /// pets only change slot, and new pets are equipped and spawned if the channel allows.
    /// PetEquipCnt tracks base-slot use through the changes.
    /// </summary>
    public void ChangePetGroup( List<int> aPetList )
    {
        int iPetID;
        int iChannelGroupIndex;
        sbyte scSlot;
        UserData.UserPet pet;
        for (int i = 0; i < UserData.GameData.UserPetInfo.Count; ++i)
        {
            iPetID = i + 1;
            iChannelGroupIndex = aPetList.IndexOf(iPetID);
            pet = UserData.GameData.UserPetInfo[i];

            if (pet.PetEquip)
            {
                if (iChannelGroupIndex < 0)     // 해제
                {
                    if (pet.scExtend == 0)
                        Instance.PetEquipCnt--;

                    pet.PetEquip = false;
                    pet.scExtend = 0;

                    if (iPetID == 6)
                    {
                        Instance.isPigTime = false;
                        EffectManagerSc.Instance.ShieldEffectStop();
                    }

					if (iPetID == 4)
					{
						if (GameManager.PETEXPTIME > 0)
						{
							GameManager.PETEXPTIME = 0;
							GameManager.PETEXP = 1.0F;
							if ((bool)GameUIScene.Instance)
							{
								GameUIScene.Instance.BuffText(4, false);
							}
						}
					}

                    Instance.DeletePet(iPetID);
                }
                else
                {
                    scSlot = (sbyte)((iChannelGroupIndex < GameManager.iNumPetEquipSlotBase) ? 0 : (iChannelGroupIndex - GameManager.iNumPetEquipSlotBase) + 1);
                    if (pet.scExtend != scSlot)
                    {
                        // Moving from base to extended lowers the base count, the reverse raises
                        // it, and extended to extended leaves it.
                        int iSign = 0;

                        if (pet.scExtend == 0)
                            iSign = -1;

                        if (scSlot == 0)
                            iSign = 1;

                        Instance.PetEquipCnt += iSign;
                        pet.scExtend = scSlot;
                    }

                   
                }
            }
            else
            {
                if (iChannelGroupIndex < 0)
                    continue;

                scSlot = (sbyte)((iChannelGroupIndex < GameManager.iNumPetEquipSlotBase) ? 0 : (iChannelGroupIndex - GameManager.iNumPetEquipSlotBase) + 1);
                
                if (scSlot == 0)
                    Instance.PetEquipCnt++;

                pet.PetEquip = true;
                pet.scExtend = scSlot;
                
                if (CheckChannelPet(iPetID, scSlot))
                {
                    Instance.AddPet(iPetID);
                }
            }
        }
        if (PetList.Instance)
        {
            PetList.Instance.ApplyEquip();
        }

        if (GameUIScene.Instance)
        {
            GameUIScene.Instance.BroadcastMessage("MsgChangeEquip", SHORTKEY.PET, SendMessageOptions.DontRequireReceiver);
        }
        
    }

    /// <summary>
    /// True if the base slot or any extended slot 1 to iNumPetEquipSlotExtend is free.
    /// </summary>
    public bool CheckExistEmptySlot()
    {
        for (sbyte scSlot = (sbyte)(GameManager.iNumPetEquipSlotExtend + 1), i = 0; i < scSlot; ++i)
        {
            if (Instance.CheckExistEmptySlot( i ))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The base slot is free below the base count. An extended slot holds one pet, so it is free
    /// only if no pet uses it.
    /// </summary>
    public bool CheckExistEmptySlot(sbyte scSlot)
    {
        if (scSlot == 0)
        {
            if (PetEquipCnt >= GameManager.iNumPetEquipSlotBase)
                return false;
        }
        else
        {
            for (int i = 0; i < UserData.GameData.UserPetInfo.Count; ++i)
            {
                if (UserData.GameData.UserPetInfo[i].scExtend == scSlot)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Restarts automatic treasure upgrades for the new target. It cancels any pending chain and
    /// reads GameManager.iAutoUpgradeTreasure, which must already hold the new value.
    /// </summary>
    public void OnChangeAutoUpgradeTreasure(int iNewAutoUpgradeTreasure)
    {
        if (IsInvoking("CheckAutoTreasureUpgrade"))
        {
            CancelInvoke("CheckAutoTreasureUpgrade");
        }

        if (GameManager.iAutoUpgradeTreasure >= 0)
        {
            CheckAutoTreasureUpgrade();
        }
    }

    void CheckDateChange()
    {
        // Lets missions react to a date change; runs on the interval set in Start.
        MissionManager.CheckDateChange();
    }

    /// <summary>
    /// Shows the class mode bonus when the label is assigned.
    /// </summary>
    void ApplyUserClassBonusToUI()
    {
        if( m_lpClassBonus )
        {
            ClassData ClassInfo = DataReader.Instance.ClassDataDic[UserData.GameData.Class];
            
            m_lpClassBonus.text = string.Format(LocaleManager.Instance.Text(215), ClassInfo.ModeBonus);
        }
    }

    ////////////////////////////////////////////////////////////////////////
	// Event Handler

	void MsgChangeLanguage()
	{
        // Rebuilds the text that uses localized formats after a language change: season count, set
        // attack counter and class bonus.
        SeasonCountText.text = string.Format(LocaleManager.Instance.Text(212), UserData.GameData.UserSeasonCount.ToString("N0"));

		if ((int)GameManager.lpCurrentHero.eCurrentCostumeSet != 0 &&
				GameManager.lpCurrentHero.eCurrentCostumeSet != CostumeSet.HEROEXBAS)
		{
			    if ((int)GameManager.lpCurrentHero.eCurrentCostumeSet < 1001)
			    {
				    Instance.CntLabel.text = string.Format(LocaleManager.Instance.Text(213), AttackCnt.ToString(), DataReader.Instance.CostumeSetDataDic[(int)GameManager.lpCurrentHero.eCurrentCostumeSet + 1].iSetValue1);
			    }
			    else
			    {
					Instance.CntLabel.text = string.Format(LocaleManager.Instance.Text(213), AttackCnt.ToString(), DataReader.Instance.FindCostumeSetExByCategory((int)GameManager.lpCurrentHero.eCurrentCostumeSet).iSEDeathCnt);
				}
		}
		
		ApplyUserClassBonusToUI();
	}

    void GCCollect()
    {
        // Forces a full garbage collection, scheduled every 15 seconds from Start.
        System.GC.Collect();
    }
}
