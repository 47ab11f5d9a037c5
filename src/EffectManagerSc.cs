/*
 * Keeps pools of pre-instantiated effect objects and plays each effect with a coroutine. The
 * coroutine moves an inactive pooled object into place, activates it, waits a fixed or given time
 * and deactivates it again. SetHitList builds the pools when the manager is enabled, at Start or
 * through bEnable, and ClearHitList tears them down when it is disabled; while disabled, the
 * public play methods return without doing anything. Per-pool indices pick the next object and
 * wrap at the pool size, so a burst longer than the pool reuses slots. Positions are read from the
 * scene singletons InGameScene, GameManager and TowerMode at play time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EffectManagerSc : MonoBehaviour
{
	/// <summary>
	/// Cached by the Instance getter, which searches the scene on first read and again on any later
	/// read while this is still null, since FindObjectOfType returns null when no active instance
	/// exists.
	/// </summary>
	static EffectManagerSc _Instance;
	public static EffectManagerSc Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(EffectManagerSc)) as EffectManagerSc;
			}
			return _Instance;
		}
	}

	public GameObject HitPrefab;
	/// <summary>
	/// Holds 10 slots once built; HitIndex is advanced before use, so starting from 0 the first hit
	/// plays slot 1 and slot 0 first comes up on the tenth hit.
	/// </summary>
	public List<GameObject> HitList = new List<GameObject>();
	public int HitIndex;
	public GameObject ThunderMagicPrefab;
	public List<GameObject> ThunderMagic = new List<GameObject>();
	public int ThunderIndex;
	public GameObject PoisonPrefab;
	public GameObject HitPoisonPrefab;
	/// <summary>
	/// PoisonMagic and HitPoisonMagic are built to the same size (5) and share PoisonIndex, so a
	/// projectile and its impact always use the same slot number.
	/// </summary>
	public List<GameObject> PoisonMagic = new List<GameObject>();
	public List<GameObject> HitPoisonMagic = new List<GameObject>();
	public int PoisonIndex = 0;
	public GameObject LevelUpPrefab;
	public GameObject LevelUpObj;
	public GameObject AttackPrefab;
	public GameObject AttackObj;
	public GameObject SpeedPrefab;
	public GameObject SpeedObj;
	public GameObject CoinPrefab;
	public GameObject CoinObj;
	public GameObject ExpPrefab;
	public GameObject ExpObj;
	public GameObject HillPrefab;
	public GameObject HillObj;
	public GameObject HillPrefab2;
	public GameObject HillObj2;
	public GameObject ShieldPrefab;
	public GameObject ShieldObj;
	public GameObject FirePrefab;
	public List<GameObject> FireList = new List<GameObject>();
	public GameObject FireCenter;
	public GameObject FireHitPrefab;
	public List<GameObject> FireHitList = new List<GameObject>();
	public GameObject DropCoinPrefab;
	public List<GameObject> DropCoinObj = new List<GameObject>();
	public int DropCoinIndex = 0;
	public GameObject DropJewelPrefab;
	public List<GameObject> DropJewelObj = new List<GameObject>();
	public int DropJewelIndex = 0;
	public GameObject DropFilmPrefab;
	public List<GameObject> DropFilmObj = new List<GameObject>();
	public int DropFilmIndex = 0;

	/// <summary>
	/// Played by StartTowerDestroyEffect; it is not pooled and does not depend on bEnable.
	/// </summary>
	[SerializeField]
	private ParticleSystem m_lpTowerDestroy = null;

	/// <summary>
	/// Holds one stored coroutine per drop slot, so reusing a slot can stop the timer still running
	/// on it; these arrays are allocated in SetHitList and set to null in ClearHitList.
	/// </summary>
	IEnumerator[] m_alpCoDropCoinEffectPlayProc = null;
	IEnumerator[] m_alpCoDropJewelEffectPlayProc = null;
	IEnumerator[] m_alpCoDropFilmEffectPlayProc = null;
	/// <summary>
	/// Stored so that ShieldEffectStop or a new ShieldEffect call can cancel the pending hide.
	/// </summary>
	IEnumerator m_lpCoShieldEffectPlayProc = null;

	//=========================================================

	protected bool m_bEnable = true;
	/// <summary>
	/// Setting true builds the pools, which does nothing if FireCenter already exists; setting
	/// false stops every coroutine on this component and destroys the pooled objects.
	/// </summary>
	public bool bEnable
	{
		get { return m_bEnable; }
		set
		{
			m_bEnable = value;

			if (m_bEnable)
			{
				SetHitList();
			}
			else
			{
				ClearHitList();
			}
		}
	}
	
	//=========================================================
	
	void StopEffectCoroutine(ref IEnumerator lpCoProc)
	{
		// Takes the slot by ref so the caller's stored handle is cleared as well; a null slot is
		// ignored.
		if (lpCoProc != null)
		{
			StopCoroutine(lpCoProc);
			lpCoProc = null;
		}
	}

	// Use this for initialization
	void Start()
	{
		// Builds the pools if still enabled; if bEnable was already set true before Start, the
		// FireCenter guard in SetHitList prevents a second build.
		if (m_bEnable)
		{
			SetHitList();
		}
	}

	//=========================================================
	int FireEndIndex = 0;
	/// <summary>
	/// Hides every fire object and restarts DragonFireAttack by name, so a new call cancels an
	/// attack still in progress; stopping by name only affects coroutines started by name, as here.
	/// </summary>
	public void DragonFireAttackPlay(bool bNarrow = false)
	{
		if (m_bEnable == false)
		{
			return;
		}
		for (int i = 0; i < FireList.Count; ++i)
		{
			FireList[i].SetActive(false);
		}
		StopCoroutine("DragonFireAttack");
		StartCoroutine("DragonFireAttack", bNarrow);
	}
	/// <summary>
	/// Places all fires relative to the player's position at call time, under a FireCenter tilted
	/// 30 degrees around z.
	/// </summary>
	IEnumerator DragonFireAttack(bool bNarrow)
	{
		int FireCount = 0;
		Vector3 pos = InGameScene.Instance.PlayerObject.transform.position;
		FireCenter.transform.position = pos;
		FireCenter.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 30));
		List<float> PosX = new List<float>();
		List<float> PosZ = new List<float>();

		// Narrow mode picks x in a 0.4-wide band, 16.75 to 17.15 ahead of the player, and z within
		// 0.5, releasing one fire every 1.5 seconds; with 10 fires the last one launches 13.5
		// seconds after the first.
		if (bNarrow)
		{
			for (int i = 0; i < FireList.Count; ++i)
			{
				PosX.Add(UnityEngine.Random.Range(pos.x + 16.75f, pos.x + 17.15f));
				PosZ.Add(UnityEngine.Random.Range(pos.z - 0.5f, pos.z + 0.5f));
			}
			while (true)
			{
				pos.y = 8;
				pos.x = PosX[FireCount];
				pos.z = PosZ[FireCount];
				FireList[FireCount].transform.position = pos;
				Hashtable hash = new Hashtable();
				// With islocal, the target is 17 units back along FireCenter's local x from where
				// the fire was just placed, so the drop follows the 30-degree tilt; when iTween
				// finishes it calls FireEnd on this object with the fire as its parameter.
				hash.Add("x", -17 + FireList[FireCount].transform.localPosition.x);
				hash.Add("islocal", true);
				hash.Add("delay", 0.0f);
				hash.Add("time", 0.01f);
				hash.Add("easetype", iTween.EaseType.easeInQuad);
				hash.Add("onCompleteTarget", gameObject);
				hash.Add("onComplete", "FireEnd");
				hash.Add("oncompleteparams", FireList[FireCount]);
				iTween.MoveTo(FireList[FireCount], hash);
				FireList[FireCount].SetActive(true);
				FireCount++;
				// The break comes before the wait, so no delay follows the last fire.
				if (FireCount >= FireList.Count)
					break;
				yield return new WaitForSeconds(1.5f);
			}
		}
		else
		{
			// Wide mode spreads x from 5 to 20 ahead and z from 2 behind to 4 ahead, launching one
			// fire every 0.1 seconds with a 0.15-second drop; 10 fires take 0.9 seconds to launch.
			for (int i = 0; i < FireList.Count; ++i)
			{
				PosX.Add(UnityEngine.Random.Range(pos.x + 5, pos.x + 20));
				PosZ.Add(UnityEngine.Random.Range(pos.z - 2, pos.z + 4));
			}
			while (true)
			{
				pos.y = 8;
				pos.x = PosX[FireCount];
				pos.z = PosZ[FireCount];
				FireList[FireCount].transform.position = pos;
				Hashtable hash = new Hashtable();
				hash.Add("x", -17 + FireList[FireCount].transform.localPosition.x);
				hash.Add("islocal", true);
				hash.Add("delay", 0.0f);
				hash.Add("time", 0.15f);
				hash.Add("easetype", iTween.EaseType.easeInQuad);
				hash.Add("onCompleteTarget", gameObject);
				hash.Add("onComplete", "FireEnd");
				hash.Add("oncompleteparams", FireList[FireCount]);
				iTween.MoveTo(FireList[FireCount], hash);
				FireList[FireCount].SetActive(true);
				FireCount++;
				if (FireCount >= FireList.Count)
					break;
				yield return new WaitForSeconds(0.1f);
			}
		}

		// After a final half second, every fire is hidden and returned to FireCenter's origin for
		// the next attack.
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < FireList.Count; ++i)
		{
			FireList[i].SetActive(false);
			FireList[i].transform.localPosition = Vector3.zero;
		}
	}
	/// <summary>
	/// Impact callback from the fire tweens: puts the next FireHitList object one unit above where
	/// the fire landed and shows it for one second. It then advances the ring index FireEndIndex,
	/// wrapping at the pool size, so the impact slot does not depend on which fire landed.
	/// </summary>
	void FireEnd(GameObject obj)
	{
		if (m_bEnable == false)
		{
			return;
		}

		Vector3 pos = obj.transform.position;
		pos.y = pos.y + 1;
		FireHitList[FireEndIndex].transform.position = pos;
		StartCoroutine(DragonFireEnd(FireEndIndex));

		FireEndIndex++;
		if (FireEndIndex >= FireHitList.Count)
		{
			FireEndIndex = 0;
		}
	}
	IEnumerator DragonFireEnd(int index)
	{
		FireHitList[index].SetActive(true);
		yield return new WaitForSeconds(1.0f);
		FireHitList[index].SetActive(false);
	}
	/// <summary>
	/// Creates every pool once: the FireCenter check returns early while one exists, and
	/// ClearHitList nulls it so a later enable rebuilds. Sizes are 10 for hits, fires, fire impacts
	/// and coins, 5 for thunder, poison, poison impacts, jewels and films, and one object for each
	/// single effect. Indexing with i relies on the lists being empty on entry, which ClearHitList
	/// ensures.
	/// </summary>
	void SetHitList()
	{
		if (FireCenter)
		{
			return;
		}
		FireCenter = new GameObject("FireCenter");
		FireCenter.transform.localPosition = Vector3.zero;
		for (int i = 0; i < 10; ++i)
		{
			// Hit effects are added as NGUI children of this manager, so HitPlay works in this
			// manager's local space; fires and fire impacts are parented to FireCenter, and the
			// rest stay unparented until played.
			HitList.Add(NGUITools.AddChild(gameObject, HitPrefab));
			
			HitList[i].SetActive(false);
		}
		m_alpCoDropCoinEffectPlayProc = new IEnumerator[10];
		for (int i = 0; i < 10; ++i)
		{
			FireList.Add(Instantiate(FirePrefab) as GameObject);
			FireList[i].transform.parent = FireCenter.transform;
			FireList[i].transform.localPosition = Vector3.zero;
			FireList[i].SetActive(false);
			FireHitList.Add(Instantiate(FireHitPrefab) as GameObject);
			FireHitList[i].transform.parent = FireCenter.transform;
			FireHitList[i].transform.localPosition = Vector3.zero;
			FireHitList[i].SetActive(false);

			DropCoinObj.Add(Instantiate(DropCoinPrefab) as GameObject);
			DropCoinObj[i].SetActive(false);
			m_alpCoDropCoinEffectPlayProc[i] = null;
		}
		m_alpCoDropJewelEffectPlayProc = new IEnumerator[5];
		m_alpCoDropFilmEffectPlayProc = new IEnumerator[5];
		for (int i = 0; i < 5; ++i)
		{
			ThunderMagic.Add(Instantiate(ThunderMagicPrefab) as GameObject);
			
			ThunderMagic[i].SetActive(false);

			PoisonMagic.Add(Instantiate(PoisonPrefab) as GameObject);
			
			PoisonMagic[i].SetActive(false);

			HitPoisonMagic.Add(Instantiate(HitPoisonPrefab) as GameObject);
			
			HitPoisonMagic[i].SetActive(false);

			DropJewelObj.Add(Instantiate(DropJewelPrefab) as GameObject);
			DropJewelObj[i].SetActive(false);
			m_alpCoDropJewelEffectPlayProc[i] = null;

			DropFilmObj.Add(Instantiate(DropFilmPrefab) as GameObject);
			DropFilmObj[i].SetActive(false);
			m_alpCoDropFilmEffectPlayProc[i] = null;
		}

		LevelUpObj = Instantiate(LevelUpPrefab) as GameObject;
		LevelUpObj.SetActive(false);

		AttackObj = Instantiate(AttackPrefab) as GameObject;
		AttackObj.SetActive(false);

		SpeedObj = Instantiate(SpeedPrefab) as GameObject;
		SpeedObj.SetActive(false);

		CoinObj = Instantiate(CoinPrefab) as GameObject;
		CoinObj.SetActive(false);

		ExpObj = Instantiate(ExpPrefab) as GameObject;
		ExpObj.SetActive(false);

		HillObj = Instantiate(HillPrefab) as GameObject;
		HillObj.SetActive(false);

		HillObj2 = Instantiate(HillPrefab2) as GameObject;
		HillObj2.SetActive(false);

		ShieldObj = Instantiate(ShieldPrefab) as GameObject;
		ShieldObj.SetActive(false);
	}

	/// <summary>
	/// Stops all coroutines first so none can touch an object after it is destroyed. It then
	/// destroys and empties every pool and nulls the drop handle arrays and single objects.
	/// FireCenter is nulled last so SetHitList can build again.
	/// </summary>
	void ClearHitList()
	{
		StopAllCoroutines();

		for (int i = 0; i < HitList.Count; ++i)
		{
			NGUITools.Destroy(HitList[i]);
		}
		HitList.Clear();

		for (int i = 0; i < FireList.Count; ++i)
		{
			Destroy(FireList[i]);
		}
		FireList.Clear();

		for (int i = 0; i < FireHitList.Count; ++i)
		{
			Destroy(FireHitList[i]);
		}
		FireHitList.Clear();

		for (int i = 0; i < DropCoinObj.Count; ++i)
		{
			Destroy(DropCoinObj[i]);
		}
		DropCoinObj.Clear();
		m_alpCoDropCoinEffectPlayProc = null;

		for (int i = 0; i < ThunderMagic.Count; ++i)
		{
			Destroy(ThunderMagic[i]);
		}
		ThunderMagic.Clear();
		
		for (int i = 0; i < PoisonMagic.Count; ++i)
		{
			Destroy(PoisonMagic[i]);
		}
		PoisonMagic.Clear();

		for (int i = 0; i < HitPoisonMagic.Count; ++i)
		{
			Destroy(HitPoisonMagic[i]);
		}
		HitPoisonMagic.Clear();

		for (int i = 0; i < DropJewelObj.Count; ++i)
		{
			Destroy(DropJewelObj[i]);
		}
		DropJewelObj.Clear();
		m_alpCoDropJewelEffectPlayProc = null;

		for (int i = 0; i < DropFilmObj.Count; ++i)
		{
			Destroy(DropFilmObj[i]);
		}
		DropFilmObj.Clear();
		m_alpCoDropFilmEffectPlayProc = null;

		Destroy(LevelUpObj);
		LevelUpObj = null;

		Destroy(AttackObj);
		AttackObj = null;

		Destroy(SpeedObj);
		SpeedObj = null;

		Destroy(CoinObj);
		CoinObj = null;

		Destroy(ExpObj);
		ExpObj = null;

		Destroy(HillObj);
		HillObj = null;

		Destroy(HillObj2);
		HillObj2 = null;

		Destroy(ShieldObj);
		ShieldObj = null;

		Destroy(FireCenter);
		FireCenter = null;
	}
	//=========================================================
	//히트 이펙트 호출
	public void Hit(GameObject obj)
	{
		// A null object is ignored; otherwise its world position is used.
		if (obj != null)
		{
			Hit(obj.transform.position);
		}
	}

	public void Hit(Vector3 vPos)
	{
		if (m_bEnable == false)
		{
			return;
		}

		HitIndex++;
		if (HitIndex >= HitList.Count)
		{
			HitIndex = 0;
		}

		StartCoroutine(HitPlay(vPos, HitIndex));
	}

	IEnumerator HitPlay(Vector3 vPos, int index)
	{
		// Plays only while InGameScene reports isEMove. In RaidTv the effect is shifted one unit
		// left in world x. After placement, the local y and z are zeroed, keeping only the local x
		// under this manager, and the layer is set to 0; the flash lasts 0.2 seconds.
		if (InGameScene.Instance.isEMove == false) yield break;
		Vector3 pos = vPos;
		if (GameManager.TVSCENE == TvState.RaidTv)
			pos.x--;
		HitList[index].transform.position = pos;
		pos = HitList[index].transform.localPosition;
		HitList[index].transform.localPosition = new Vector3(pos.x, 0, 0);
		NGUITools.SetLayer(HitList[index].gameObject, 0);
		HitList[index].SetActive(true);
		yield return new WaitForSeconds(0.2f);
		HitList[index].SetActive(false);

	}
	//===============================================================
	//번개 마법 히트 이펙트
	public void ThunderMagicHit()
	{
		// Uses the same pre-increment ring as Hit, over the 5 thunder slots.
		if (m_bEnable == false)
		{
			return;
		}

		ThunderIndex++;
		if (ThunderIndex >= ThunderMagic.Count)
		{
			ThunderIndex = 0;
		}

		StartCoroutine(ThunderMagicHitPlay(ThunderIndex));
	}
	IEnumerator ThunderMagicHitPlay(int index)
	{
		// Skipped when there is no enemy or it is not moving, except in TowerTv, which always
		// plays and takes its position from TowerMode instead of the enemy object. The effect is
		// parented to the map with its local y set to 0.
		if ((InGameScene.Instance.EnemyObject == null || InGameScene.Instance.isEMove == false) && GameManager.TVSCENE != TvState.TowerTv) yield break;
			ThunderMagic[index].transform.parent = InGameScene.Instance.MapObjcet.transform;
			Vector3 pos = GameManager.TVSCENE == TvState.TowerTv ? TowerMode.Instance.EnemyPosition() : InGameScene.Instance.EnemyObject.transform.position;
			ThunderMagic[index].transform.position = pos;
			pos = ThunderMagic[index].transform.localPosition;
			ThunderMagic[index].transform.localPosition = new Vector3(pos.x, 0, pos.z);
			ThunderMagic[index].SetActive(true);
			yield return new WaitForSeconds(1.0f);
			ThunderMagic[index].SetActive(false);
			yield break;

	}
	//===============================================================
	//독 마법 히트 이펙트
	public void PoisonMagicHit(GameObject obj, float time)
	{
		if (m_bEnable == false)
		{
			return;
		}

		PoisonIndex++;
		if (PoisonIndex >= PoisonMagic.Count)
		{
			PoisonIndex = 0;
		}

		StartCoroutine(PoisonMagicHitPlay(obj, PoisonIndex, time));
	}
	/// <summary>
	/// A projectile travels from obj to the enemy's x over the given time, with both ends fixed at
	/// y 0.5 and z 2.3. The impact then shows at the enemy's depth for 0.8 seconds. If the enemy is
	/// gone when the projectile arrives, the impact is not shown.
	/// </summary>
	IEnumerator PoisonMagicHitPlay(GameObject obj, int index, float time)
	{
		if (InGameScene.Instance.EnemyObject == null || InGameScene.Instance.isEMove == false) yield break;
		PoisonMagic[index].transform.parent = InGameScene.Instance.MapObjcet.transform;

		Vector3 pos = obj.transform.position;
		pos.y = 0.5f;
		pos.z = 2.3f;
		PoisonMagic[index].transform.position = pos;
		PoisonMagic[index].SetActive(true);

		pos = InGameScene.Instance.EnemyObject.transform.position;
		pos.y = 0.5f;
		pos.z = 2.3f;
		Hashtable hash = new Hashtable();
		hash.Add("position", pos);
		hash.Add("delay", 0.0f);
		hash.Add("time", time);
		hash.Add("easetype", iTween.EaseType.easeInQuad);
		iTween.MoveTo(PoisonMagic[index], hash);
		// Only the impact position gets the enemy's real z; the projectile target keeps 2.3.
		pos.z = InGameScene.Instance.EnemyObject.transform.position.z;

		yield return new WaitForSeconds(time);
		// Removing the iTween component ends the move, so a later reuse of this slot starts
		// without the old tween.
		Destroy(PoisonMagic[index].GetComponent<iTween>());
		PoisonMagic[index].SetActive(false);
		if (InGameScene.Instance.EnemyObject == null)
		{
			HitPoisonMagic[index].SetActive(false);
			yield break;
		}
		HitPoisonMagic[index].transform.parent = InGameScene.Instance.MapObjcet.transform;
		HitPoisonMagic[index].transform.position = pos;
		HitPoisonMagic[index].SetActive(true);

		yield return new WaitForSeconds(0.8f);
		HitPoisonMagic[index].SetActive(false);

	}
	//===============================================================
	//레벨업 이펙트
	public void LevelUP_Effect()
	{
		if (m_bEnable == false)
		{
			return;
		}

		StartCoroutine(LevelUP_EffectPlay());
	}
	/// <summary>
	/// Attached to the player at its origin for 3 seconds.
	/// </summary>
	IEnumerator LevelUP_EffectPlay()
	{
		LevelUpObj.SetActive(true);
		LevelUpObj.transform.parent = InGameScene.Instance.PlayerObject.transform;
		LevelUpObj.transform.localPosition = Vector3.zero;
		yield return new WaitForSeconds(3.0f);
		LevelUpObj.SetActive(false);
	}

	//공격력 증가 이펙트
	public void AttackEffect()
	{
		if (m_bEnable == false)
		{
			return;
		}

		// Restarting by name cancels the previous timer, so repeated calls keep the effect up for
		// 2 seconds after the last call instead of hiding it early. The speed, coin and exp
		// effects below work the same way, 2 units above the player.
		StopCoroutine("AttackEffectPlay");
		StartCoroutine("AttackEffectPlay");
	}
	IEnumerator AttackEffectPlay()
	{
		AttackObj.SetActive(true);
		AttackObj.transform.parent = InGameScene.Instance.PlayerObject.transform;
		AttackObj.transform.localPosition = new Vector3(0, 2, 0);
		yield return new WaitForSeconds(2.0f);
		AttackObj.SetActive(false);
	}

	//이동속도 증가 이펙트
	public void SpeedEffect()
	{
		if (m_bEnable == false)
		{
			return;
		}

		StopCoroutine("SpeedEffectPlay");
		StartCoroutine("SpeedEffectPlay");
	}
	IEnumerator SpeedEffectPlay()
	{
		SpeedObj.SetActive(true);
		SpeedObj.transform.parent = InGameScene.Instance.PlayerObject.transform;
		SpeedObj.transform.localPosition = new Vector3(0, 2, 0);
		yield return new WaitForSeconds(2.0f);
		SpeedObj.SetActive(false);
	}

	//코인획득
	public void CoinEffect()
	{
		if (m_bEnable == false)
		{
			return;
		}

		StopCoroutine("CoinEffectPlay");
		StartCoroutine("CoinEffectPlay");
	}
	IEnumerator CoinEffectPlay()
	{
		CoinObj.SetActive(true);
		CoinObj.transform.parent = InGameScene.Instance.PlayerObject.transform;
		CoinObj.transform.localPosition = new Vector3(0, 2, 0);
		yield return new WaitForSeconds(2.0f);
		CoinObj.SetActive(false);
	}
	
	//배틀스코어 획득
	public void ExpEffect()
	{
		if (m_bEnable == false)
		{
			return;
		}

		StopCoroutine("ExpEffectPlay");
		StartCoroutine("ExpEffectPlay");
	}
	IEnumerator ExpEffectPlay()
	{
		ExpObj.SetActive(true);
		ExpObj.transform.parent = InGameScene.Instance.PlayerObject.transform;
		ExpObj.transform.localPosition = new Vector3(0, 2, 0);
		yield return new WaitForSeconds(2.0f);
		ExpObj.SetActive(false);
	}

	//내용물 드랍 아이템
	public void DropCoinEffect(Transform Root, Transform Point, bool islocal)
	{
		if (m_bEnable == false)
		{
			return;
		}

		// Cancels the timer still running on this slot before reusing it; with 10 coin slots, the
		// eleventh call takes slot 0 again and cuts its earlier display short. Unlike Hit, the
		// index is advanced after use, so the first call uses slot 0.
		StopEffectCoroutine(ref m_alpCoDropCoinEffectPlayProc[DropCoinIndex]);
		m_alpCoDropCoinEffectPlayProc[DropCoinIndex] = DropCoinEffectPlay(Root, Point, islocal, DropCoinIndex);

		StartCoroutine(m_alpCoDropCoinEffectPlayProc[DropCoinIndex]);

		DropCoinIndex++;
		if (DropCoinIndex >= DropCoinObj.Count)
		{
			DropCoinIndex = 0;
		}
	}
	/// <summary>
	/// Parented to Root. With islocal, the object takes Point's local position, which is relative
	/// to Point's parent but applied under Root; otherwise it copies Point's world position. Shown
	/// for 2 seconds.
	/// </summary>
	IEnumerator DropCoinEffectPlay(Transform Root, Transform Point, bool islocal, int index)
	{
		DropCoinObj[index].SetActive(true);
		DropCoinObj[index].transform.parent = Root;
		if (islocal == true)
		{
			DropCoinObj[index].transform.localPosition = Point.transform.localPosition;
		}
		else
		{
			DropCoinObj[index].transform.position = Point.transform.position;
		}
		yield return new WaitForSeconds(2.0f);
		DropCoinObj[index].SetActive(false);
	}

	//컬로소 드랍 아이템
	public void DropJewelEffect(Transform Root, Transform Point, bool islocal)
	{
		if (m_bEnable == false)
		{
			return;
		}

		// Uses the same slot handling as coins, over 5 jewel slots.
		StopEffectCoroutine(ref m_alpCoDropJewelEffectPlayProc[DropJewelIndex]);
		m_alpCoDropJewelEffectPlayProc[DropJewelIndex] = DropJewelEffectPlay(Root, Point, islocal, DropJewelIndex);

		StartCoroutine(m_alpCoDropJewelEffectPlayProc[DropJewelIndex]);

		DropJewelIndex++;
		if (DropJewelIndex >= DropJewelObj.Count)
		{
			DropJewelIndex = 0;
		}
	}
	IEnumerator DropJewelEffectPlay(Transform Root, Transform Point, bool islocal, int index)
	{
		DropJewelObj[index].SetActive(true);
		DropJewelObj[index].transform.parent = Root;
		if (islocal == true)
		{
			DropJewelObj[index].transform.localPosition = Point.transform.localPosition;
		}
		else
		{
			DropJewelObj[index].transform.position = Point.transform.position;
		}
		yield return new WaitForSeconds(2.0f);
		DropJewelObj[index].SetActive(false);
	}

	//필름 드랍 아이템
	public void DropFilmEffect(Transform Root, Transform Point, bool islocal)
	{
		if (m_bEnable == false)
		{
			return;
		}

		// Uses the same slot handling as coins, over 5 film slots.
		StopEffectCoroutine(ref m_alpCoDropFilmEffectPlayProc[DropFilmIndex]);
		m_alpCoDropFilmEffectPlayProc[DropFilmIndex] = DropFilmEffectPlay(Root, Point, islocal, DropFilmIndex);

		StartCoroutine(m_alpCoDropFilmEffectPlayProc[DropFilmIndex]);

		DropFilmIndex++;
		if (DropFilmIndex >= DropFilmObj.Count)
		{
			DropFilmIndex = 0;
		}
	}
	IEnumerator DropFilmEffectPlay(Transform Root, Transform Point, bool islocal, int index)
	{
		DropFilmObj[index].SetActive(true);
		DropFilmObj[index].transform.parent = Root;
		if (islocal == true)
		{
			DropFilmObj[index].transform.localPosition = Point.transform.localPosition;
		}
		else
		{
			DropFilmObj[index].transform.position = Point.transform.position;
		}
		yield return new WaitForSeconds(2.0f);
		DropFilmObj[index].SetActive(false);
	}

	//회복 효과
	public void HillEffect(Transform Root)
	{
		if (m_bEnable == false)
		{
			return;
		}

		// Restarted by name with Root passed as the argument; the effect is parented to Root at
		// its origin for 2 seconds.
		StopCoroutine("HillEffectPlay");
		StartCoroutine("HillEffectPlay", Root);
	}
	IEnumerator HillEffectPlay(Transform Root)
	{
		HillObj.SetActive(true);
		HillObj.transform.parent = Root;
		HillObj.transform.localPosition = Vector3.zero;
		yield return new WaitForSeconds(2.0f);
		HillObj.SetActive(false);
	}

	//회복 효과
	public void Hill2Effect(Transform Root)
	{
		if (m_bEnable == false)
		{
			return;
		}

		StopCoroutine("Hill2EffectPlay");
		StartCoroutine("Hill2EffectPlay", Root);
	}
	/// <summary>
	/// Not parented: the effect copies Root's world position each frame for about 2 seconds,
	/// counted with Time.deltaTime, and stays at the last copied position if Root is destroyed.
	/// </summary>
	IEnumerator Hill2EffectPlay(Transform Root)
	{
		HillObj2.SetActive(true);
		float dTime = 2.0f;
		while (true)
		{
			if (Root != null)
			{
				HillObj2.transform.position = Root.position;
			}

			dTime -= Time.deltaTime;
			if(dTime <= 0)
			{
				break;
			}

			yield return null;
		}
		HillObj2.SetActive(false);
	}

	//보호막 효과
	public void ShieldEffect(Transform Root, float dTime)
	{
		if (m_bEnable == false)
		{
			return;
		}

		// Cancels any earlier shield timer, so the new duration dTime fully replaces it.
		StopEffectCoroutine(ref m_lpCoShieldEffectPlayProc);
		m_lpCoShieldEffectPlayProc = ShieldEffectPlay(Root, dTime);

		StartCoroutine(m_lpCoShieldEffectPlayProc);
	}

	public void ShieldEffectStop()
	{
		StopEffectCoroutine(ref m_lpCoShieldEffectPlayProc);
		// The object check covers calls made after ClearHitList has destroyed the pool.
		if (ShieldObj)
		{
			ShieldObj.SetActive(false);
		}
	}

	/// <summary>
	/// Sits one unit above and 0.1 in front of Root's origin for dTime seconds.
	/// </summary>
	IEnumerator ShieldEffectPlay(Transform Root, float dTime)
	{
		ShieldObj.SetActive(true);
		ShieldObj.transform.parent = Root;
		ShieldObj.transform.localPosition = new Vector3(0, 1, 0.1f);
		yield return new WaitForSeconds(dTime);
		ShieldObj.SetActive(false);
	}

	// 성 파괴 이펙트.
	public void StartTowerDestroyEffect(Vector3 vPos)
	{
		// Clear before Play restarts the particles from scratch even if the previous burst is
		// still running; nothing happens if no system is assigned.
		if (m_lpTowerDestroy)
		{
			m_lpTowerDestroy.transform.position = vPos;
			m_lpTowerDestroy.Clear();
			m_lpTowerDestroy.Play();
		}
	}
}
