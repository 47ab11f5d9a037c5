/*
 * Loads the game's data tables from one binary resource into lists and dictionaries held by a
 * single persistent component, then answers lookups and rebuilds derived quest, weapon and
 * treasure values from player progress. Instance finds or creates the component. CoSetData, or
 * SetData for a blocking run, clears every collection through Init. It then reads the tables in a
 * fixed order: each table starts with a count string, and its rows are handed to an Add method
 * passed as a callback. The Add methods file each row into a list, a keyed dictionary or both. The
 * quest, weapon and treasure methods then scale the loaded rows in place from UserData.GameData
 * and GameManager.UserStat, so they depend on a finished load and on the call order their comments
 * give.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharpBag.Math;
using UnityEngine;

public class DataReader : MonoBehaviour
{
	/// <summary>
	/// Cleared by Init and set only as the last step of CoSetData, so readers of mDataLoaded see
	/// true only after every table has been read.
	/// </summary>
	protected bool isDataLoaded;
	/// <summary>
	/// Percent of the resource stream consumed, from 0 to 100. It is refreshed after each ReadTable
	/// call and exposed through mDataProgress.
	/// </summary>
	protected int m_iDataProgress;
	protected int iDataCount;
	/// <summary>
	/// Paired fields such as this list and the dictionary below receive the same rows. The list
	/// keeps file order, and the dictionary is keyed by the column its Add method chooses, here
	/// Level.
	/// </summary>
	public List<EnemyData> EnemyDataList;
	public Dictionary<int, EnemyData> EnemyDataDic;
	public List<WeaponData> WeaponDataList;
	public Dictionary<int, WeaponData> WeaponDataDic;
	public List<QwestData> QwestDataList;
	public Dictionary<int, QwestData> QwestDataDic;
	/// <summary>
	/// Holds a separate QwestData built from each loaded row. ReSetQuestStat copies FirstGold and
	/// BuyCost back from here before recomputing, because the rows in QwestDataDic are changed in
	/// place.
	/// </summary>
	public Dictionary<int, QwestData> QwestOriginDic;
	public List<ArtifactData> ArtifactDataList;
	public List<ReincarnationData> ReincarnationDataList;
	public Dictionary<int, ReincarnationData> ReincarnationDataDic;
	/// <summary>
	/// Holds one PetLevel per pet Type, in order of that Type's first appearance in the data.
	/// GetPetData and FindPetType index into it by this position, not by Type.
	/// </summary>
	public List<PetLevel> PetDataList;
	public List<ItemData> ItemDataList;
	public List<ShopData> ShopDataList;
	public List<CostumePartData> CostumeDataList;
	public Dictionary<int, CostumePartData> CostumeDataDic;
	public List<SpecialTVData> SpecialDataList;
	public Dictionary<int, SpecialTVData> SpecialDataDic;
	public List<SpecialMissionData> SpecialMissionDataList;
	public Dictionary<int, SpecialMissionData> SpecialMissionDataDic;
	public List<AchievementsData> AchievementsDataList;
	public List<HelpData> HelpDataList;
	public List<AttendanceData> AttendanceDataList;
	public List<CouponData> CouponDataList;
	public Dictionary<int, CouponData> CouponDataDic;
	public List<LevelData> LevelDataList;
	public Dictionary<int, LevelData> LevelDataDic;
	public List<ClassData> ClassDataList;
	/// <summary>
	/// Keyed by the row's load position, starting at 0.
	/// </summary>
	public Dictionary<int, ClassData> ClassDataDic;
	public List<AdData> AdDataList;
	public List<TreasureData> TreasureDataList;
	public List<GachaData> GachaDataList;
	public List<CostumeSetData> CostumeSetDataList;
	public Dictionary<int, CostumeSetData> CostumeSetDataDic;
	public List<GiftIconShopData> GiftIconShopDataList;
	public List<PackageData> PackageDataList;
	public List<RaidData> RaidDataList;
	public Dictionary<int, RaidData> RaidDataDic;
	public List<UpgradeData> UpgradeDataList;
	/// <summary>
	/// Keyed by Class and then Level. CostumeUpgradeValue reads level 10 of each class below the
	/// target class, plus the exact class and level pair.
	/// </summary>
	public MultiKeyDictionary<int, int, UpgradeData> UpgradeDataDic;
	public List<RaidShopData> RaidShopDataList;
	public List<CloakData> CloakDataList;
	public Dictionary<int, CloakData> CloakDataDic;
	public List<CUpgradeData> CUpgradeDataList;
	/// <summary>
	/// Keyed by Category and then Level.
	/// </summary>
	public MultiKeyDictionary<int, int, CUpgradeData> CUpgradeDataDic;
	public Dictionary<int, TowerStageData> TowerStageDataDic;
	public Dictionary<int, TowerEnemyTypeData> TowerEnemyTypeDataDic;
	public Dictionary<int, TowerEnemyStatData> TowerEnemyStatDataDic;
	/// <summary>
	/// Holds one list of unit rows per enemy Type. The list is created on the first row of that
	/// Type.
	/// </summary>
	public Dictionary<int, List<TowerEnemyUnitData>> TowerEnemyUnitDataListDic;
	public Dictionary<int, TowerUpgradeData> TowerUpgradeDataDic;
	/// <summary>
	/// Holds one list per iTarget in file order. FindTowerUpImageData scans it for the last step
	/// the upgrade level has reached.
	/// </summary>
	public Dictionary<int, List<TowerUpImageData>> TowerUpImageDataListDic;
	/// <summary>
	/// The three mission dictionaries are keyed by Type and then Index. The matching lists below
	/// keep file order for MissionList.
	/// </summary>
	public MultiKeyDictionary<int, int, MissionData> MissionDayDic;
	public MultiKeyDictionary<int, int, MissionData> MissionWeekDic;
	public MultiKeyDictionary<int, int, MissionData> MissionContinueDic;
	public List<MissionData> MissionDayList;
	public List<MissionData> MissionWeekList;
	public List<MissionData> MissionContinueList;
	public List<PDSkillData> aPDSkillList;
	public List<HeroData> aHeroList;
	public List<CostumeSetExData> aCostumeSetExList;
	/// <summary>
	/// Set by TreasureBox and GetTreasureBox. It is null, with TreasureType 0, when no box was won;
	/// otherwise it holds the goods of the chosen box, with TreasureType 1 or 2.
	/// </summary>
	public TreasureData.GOODS GetGoods;
	public int TreasureIndex;
	public int TreasureType;
	/// <summary>
	/// Name of the table currently being read, exposed through mDataName next to the progress
	/// value; reset to empty when loading ends.
	/// </summary>
	protected string m_strDataName = string.Empty;
	/// <summary>
	/// Passed unchanged to every ReadTable call.
	/// </summary>
	protected int iDataCountCheck = 512;

	/// <summary>
	/// Allocates every collection up front, so Init can clear them and the Add methods can append
	/// without null checks.
	/// </summary>
	public DataReader()
	{
		this.EnemyDataList = new List<EnemyData>();
		this.EnemyDataDic = new Dictionary<int, EnemyData>();
		this.WeaponDataList = new List<WeaponData>();
		this.WeaponDataDic = new Dictionary<int, WeaponData>();
		this.QwestDataList = new List<QwestData>();
		this.QwestDataDic = new Dictionary<int, QwestData>();
		this.QwestOriginDic = new Dictionary<int, QwestData>();
		this.ArtifactDataList = new List<ArtifactData>();
		this.ReincarnationDataList = new List<ReincarnationData>();
		this.ReincarnationDataDic = new Dictionary<int, ReincarnationData>();
		this.PetDataList = new List<PetLevel>();
		this.ItemDataList = new List<ItemData>();
		this.ShopDataList = new List<ShopData>();
		this.CostumeDataList = new List<CostumePartData>();
		this.CostumeDataDic = new Dictionary<int, CostumePartData>();
		this.SpecialDataList = new List<SpecialTVData>();
		this.SpecialDataDic = new Dictionary<int, SpecialTVData>();
		this.SpecialMissionDataList = new List<SpecialMissionData>();
		this.SpecialMissionDataDic = new Dictionary<int, SpecialMissionData>();
		this.AchievementsDataList = new List<AchievementsData>();
		this.HelpDataList = new List<HelpData>();
		this.AttendanceDataList = new List<AttendanceData>();
		this.CouponDataList = new List<CouponData>();
		this.CouponDataDic = new Dictionary<int, CouponData>();
		this.LevelDataList = new List<LevelData>();
		this.LevelDataDic = new Dictionary<int, LevelData>();
		this.ClassDataList = new List<ClassData>();
		this.ClassDataDic = new Dictionary<int, ClassData>();
		this.AdDataList = new List<AdData>();
		this.TreasureDataList = new List<TreasureData>();
		this.GachaDataList = new List<GachaData>();
		this.CostumeSetDataList = new List<CostumeSetData>();
		this.CostumeSetDataDic = new Dictionary<int, CostumeSetData>();
		this.GiftIconShopDataList = new List<GiftIconShopData>();
		this.PackageDataList = new List<PackageData>();
		this.RaidDataList = new List<RaidData>();
		this.RaidDataDic = new Dictionary<int, RaidData>();
		this.UpgradeDataList = new List<UpgradeData>();
		this.UpgradeDataDic = new MultiKeyDictionary<int, int, UpgradeData>();
		this.RaidShopDataList = new List<RaidShopData>();
		this.CloakDataList = new List<CloakData>();
		this.CloakDataDic = new Dictionary<int, CloakData>();
		this.CUpgradeDataList = new List<CUpgradeData>();
		this.CUpgradeDataDic = new MultiKeyDictionary<int, int, CUpgradeData>();
		this.TowerStageDataDic = new Dictionary<int, TowerStageData>();
		this.TowerEnemyTypeDataDic = new Dictionary<int, TowerEnemyTypeData>();
		this.TowerEnemyStatDataDic = new Dictionary<int, TowerEnemyStatData>();
		this.TowerEnemyUnitDataListDic = new Dictionary<int, List<TowerEnemyUnitData>>();
		this.TowerUpgradeDataDic = new Dictionary<int, TowerUpgradeData>();
		this.TowerUpImageDataListDic = new Dictionary<int, List<TowerUpImageData>>();
		this.MissionDayDic = new MultiKeyDictionary<int, int, MissionData>();
		this.MissionWeekDic = new MultiKeyDictionary<int, int, MissionData>();
		this.MissionContinueDic = new MultiKeyDictionary<int, int, MissionData>();
		this.MissionDayList = new List<MissionData>();
		this.MissionWeekList = new List<MissionData>();
		this.MissionContinueList = new List<MissionData>();
		this.aCostumeSetExList = new List<CostumeSetExData>();
		this.aHeroList = new List<HeroData>();
		this.aPDSkillList = new List<PDSkillData>();
	}

	private static DataReader _Instance = null;
	/// <summary>
	/// Returns the cached component if there is one. Otherwise it takes the first DataReader found
	/// in the scene, and failing that creates one on a new GameObject. The cache is filled on first
	/// access and reused after that.
	/// </summary>
	public static DataReader Instance
	{
		get
		{
			if(_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(DataReader)) as DataReader;
				if(_Instance == null)
				{
					GameObject go = new GameObject("DataReaderObj");
					if(go)
					{
						_Instance = go.AddComponent<DataReader>();
						// Only a component created here is marked DontDestroyOnLoad. One found in
						// the scene keeps the lifetime of its scene.
						DontDestroyOnLoad(go);
					}
				}
			}
			return _Instance;
		}
	}

	public bool mDataLoaded { get { return isDataLoaded; } }
	public string mDataName { get { return m_strDataName; } }
	public int mDataProgress	{ get { return m_iDataProgress; } }

	/// <summary>
	/// Empties every collection and marks the data as not loaded. CoSetData calls it first, so a
	/// reload replaces rows instead of appending them, and keyed Add calls never meet keys left
	/// from an earlier load.
	/// </summary>
	public void Init()
	{
		isDataLoaded = false;

		EnemyDataList.Clear();
		EnemyDataDic.Clear();
		WeaponDataList.Clear();
		WeaponDataDic.Clear();
		QwestDataList.Clear();
		QwestDataDic.Clear();
		QwestOriginDic.Clear();
		ArtifactDataList.Clear();
		ReincarnationDataList.Clear();
		ReincarnationDataDic.Clear();
		PetDataList.Clear();
		ItemDataList.Clear();
		ShopDataList.Clear();
		CostumeDataList.Clear();
		CostumeDataDic.Clear();
		SpecialDataList.Clear();
		SpecialDataDic.Clear();
		SpecialMissionDataList.Clear();
		SpecialMissionDataDic.Clear();
		AchievementsDataList.Clear();
		HelpDataList.Clear();
		AttendanceDataList.Clear();
		CouponDataList.Clear();
		CouponDataDic.Clear();
		LevelDataList.Clear();
		LevelDataDic.Clear();
		ClassDataList.Clear();
		ClassDataDic.Clear();
		AdDataList.Clear();
		TreasureDataList.Clear();
		GachaDataList.Clear();
		CostumeSetDataList.Clear();
		CostumeSetDataDic.Clear();
		GiftIconShopDataList.Clear();
		PackageDataList.Clear();
		RaidDataList.Clear();
		RaidDataDic.Clear();
		UpgradeDataList.Clear();
		UpgradeDataDic.Clear();
		RaidShopDataList.Clear();
		CloakDataList.Clear();
		CloakDataDic.Clear();
		CUpgradeDataList.Clear();
		CUpgradeDataDic.Clear();
		TowerStageDataDic.Clear();
		TowerEnemyTypeDataDic.Clear();
		TowerEnemyStatDataDic.Clear();
		TowerUpgradeDataDic.Clear();
		TowerUpImageDataListDic.Clear();
		MissionDayDic.Clear();
		MissionWeekDic.Clear();
		MissionContinueDic.Clear();
		MissionDayList.Clear();
		MissionWeekList.Clear();
		MissionContinueList.Clear();
		
		// Empties each unit list before the dictionary is cleared, so any caller still holding one
		// of those lists sees it empty as well.
		if(TowerEnemyUnitDataListDic.Count > 0)
		{
			foreach(var lpItem in TowerEnemyUnitDataListDic.Values)
			{
				Debug.Log(lpItem.GetType().ToString());
				List<TowerEnemyUnitData> lpList = lpItem as List<TowerEnemyUnitData>;
				if(lpList != null)
				{
					lpList.Clear();
				}
			}
		}
		TowerEnemyUnitDataListDic.Clear();
		aPDSkillList.Clear();
		aHeroList.Clear();
		aCostumeSetExList.Clear();
	}

	/// <summary>
	/// Runs CoSetData with bAsync false. No yield is ever taken then, so the first MoveNext runs
	/// the whole load and this call blocks until every table is read.
	/// </summary>
	public void SetData()
	{
		Debug.Log("========================================================== SetData ===========================================================================");
		IEnumerator loader = CoSetData(false);
		while(loader.MoveNext())
		{
		}
	}

	/// <summary>
	/// Reads every table from the data resource in a fixed sequence. With bAsync true it yields
	/// before each table and after each ReadTable batch, so a coroutine caller can show mDataName
	/// and mDataProgress between frames.
	/// </summary>
	public IEnumerator CoSetData(bool bAsync = true)
	{
		Debug.Log("===== CoSetData =====");
		
		// Clearing first matters because the dictionary Add calls below throw on a key that is
		// already present.
		Init();
		m_iDataProgress = 0;
		if(bAsync)
			yield return null;

		// The whole resource is loaded into memory and parsed sequentially. The table blocks below
		// must stay in the order the file was written, because each block reads its own count
		// string from the current stream position.
		TextAsset asset = Resources.Load("XMLData/data") as TextAsset;

		System.IO.MemoryStream memStream = new System.IO.MemoryStream(asset.bytes);
		System.IO.BinaryReader br = new System.IO.BinaryReader(memStream);
		m_strDataName = "EnemyData";
		if(bAsync)
			yield return null;
		int readcnt = 0;
		// The row count is stored as a string. ReadTable takes the number of rows read so far and
		// returns the new total, so the loop ends once that total reaches count. A count of 0
		// skips the table.
		int count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = EnemyData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddEnemyData);
			// Integer percentage of the stream consumed. For example, position 3000 of length
			// 12000 gives 25.
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "WeaponData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = WeaponData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddWeaponData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "QwestData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = QwestData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddQwestData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "ArtifactData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = ArtifactData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddArtifactData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		// Artifacts are sorted by Sort only after the whole table is read. SetTreasureList and
		// ReSetTeasureList address artifacts by this sorted index and match them to
		// UserTreasureInfo by the same index.
		ArtifactDataList.Sort((ArtifactData c1, ArtifactData c2) => { return c1.Sort.CompareTo(c2.Sort); });
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);

		m_strDataName = "ReincarnationData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = ReincarnationData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddReincarnationData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "PetData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			// Rows pass through AddPetData, which groups them by Type into PetDataList instead of
			// storing them flat.
			readcnt = PetData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddPetData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "ItemData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = ItemData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddItemData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "ShopData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = ShopData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddShopData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "CostumePartData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = CostumePartData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddCostumeData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);

		m_strDataName = "SpecialTVData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = SpecialTVData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddSpecialTVData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "SpecialMissionData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = SpecialMissionData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddSpecialMissionData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "AchievementsData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = AchievementsData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddAchievementsData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "HelpData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = HelpData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddHelpData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "AttendanceData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = AttendanceData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddAttendanceData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "CouponData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = CouponData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddCouponData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "LevelData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = LevelData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddLevelData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "ClassData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = ClassData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddClassData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "AdData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = AdData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddAdData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "TreasureData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = TreasureData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddTreasureData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "GachaData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = GachaData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddGachaData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "CostumeSetData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = CostumeSetData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddCostumeSetData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "GiftIconShopData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = GiftIconShopData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddGiftIconShopData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "PackageData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = PackageData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddPackageData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "RaidData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = RaidData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddRaidData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "UpgradeData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = UpgradeData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddUpgradeData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "RaidShopData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = RaidShopData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddRaidShopData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "CloakData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = CloakData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddCloakData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "CupgradeData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = CUpgradeData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddCUpgradeData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}

		string towertableindex = string.Empty;
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "TowerStageData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = TowerStageData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddTowerStageData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "TowerEnemyTypeData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = TowerEnemyTypeData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddTowerEnemyTypeData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "TowerEnemyStatData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = TowerEnemyStatData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddTowerEnemyStatData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "TowerEnemyUnitData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = TowerEnemyUnitData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddTowerEnemyUnitData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "TowerUpgradeData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = TowerUpgradeData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddTowerUpgradeData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "TowerUpImageData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = TowerUpImageData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddTowerUpImageData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		// The day, week and continue mission tables share MissionData.ReadTable. Only the Add
		// callback differs, so each table lands in its own list and dictionary.
		m_strDataName = "DayMission";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = MissionData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddMissionDayData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "WeekMission";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = MissionData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddMissionWeekData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "ContMission";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = MissionData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddMissionContinueData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "PDSkillData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = PDSkillData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddPDSkillData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);

		m_strDataName = "HeroData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = HeroData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddHeroData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
		
		m_strDataName = "CostumeSetExData";
		if(bAsync)
			yield return null;
		readcnt = 0; count = 0;
		count = System.Convert.ToInt32(br.ReadString());
		while(readcnt < count)
		{
			readcnt = CostumeSetExData.ReadTable(readcnt, count, iDataCountCheck, ref br, AddCostumeSetExData);
			m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);
			if(bAsync)
				yield return null;
		}
		m_iDataProgress = (int)(br.BaseStream.Position * 100 / br.BaseStream.Length);

		// The name is cleared and the flag raised only after the last table, so isDataLoaded never
		// reports a partial load.
		m_strDataName = string.Empty;
		isDataLoaded = true;
	}

	/// <summary>
	/// The repeated Level is logged before Dictionary.Add, which throws on a key already present.
	/// That way the offending level appears in the log when the load stops.
	/// </summary>
	public void AddEnemyData(EnemyData lpData)
	{
		if(EnemyDataDic.ContainsKey(lpData.Level))
		{
			Debug.LogError(string.Format("<Color=red>Enemy level duplicate!!! : {0}</Color>", lpData.Level));
		}
		EnemyDataList.Add(lpData);
		EnemyDataDic.Add(lpData.Level, lpData);
	}
	
	public void AddWeaponData(WeaponData lpData)
	{
		WeaponDataList.Add(lpData);
		WeaponDataDic.Add(lpData.Level, lpData);
	}
	
	/// <summary>
	/// Stores the loaded row for live use. It also stores, under the same Level in QwestOriginDic,
	/// a second instance made by QwestData's constructor; ReSetQuestStat copies the baseline back
	/// from there.
	/// </summary>
	public void AddQwestData(QwestData lpData)
	{
		QwestDataList.Add(lpData);
		QwestDataDic.Add(lpData.Level, lpData);
		QwestData lpData2 = new QwestData(lpData);
		QwestOriginDic.Add(lpData2.Level, lpData2);
	}
	
	public void AddArtifactData(ArtifactData lpData)
	{
		ArtifactDataList.Add(lpData);
	}
	
	public void AddReincarnationData(ReincarnationData lpData)
	{
		ReincarnationDataList.Add(lpData);
		ReincarnationDataDic.Add(lpData.Stage, lpData);
	}
	
	/// <summary>
	/// Finds or creates the PetLevel group for this Type and appends the row. Each Type's rows
	/// therefore stay together in file order, even when the file interleaves Types.
	/// </summary>
	public void AddPetData(PetData lpData)
	{
		PetLevel pLev = FindPetLevelData(lpData.Type);
		pLev.pData.Add(lpData);
	}
	
	public void AddItemData(ItemData lpData)
	{
		ItemDataList.Add(lpData);
	}
	
	public void AddShopData(ShopData lpData)
	{
		ShopDataList.Add(lpData);
	}
	
	public void AddCostumeData(CostumePartData lpData)
	{
		CostumeDataList.Add(lpData);
		CostumeDataDic.Add(lpData.ID, lpData);
	}
	
	public void AddSpecialTVData(SpecialTVData lpData)
	{
		SpecialDataList.Add(lpData);
		SpecialDataDic.Add(lpData.ID, lpData);
	}
	
	public void AddSpecialMissionData(SpecialMissionData lpData)
	{
		SpecialMissionDataList.Add(lpData);
		SpecialMissionDataDic.Add(lpData.ID, lpData);
	}
	
	public void AddAchievementsData(AchievementsData lpData)
	{
		AchievementsDataList.Add(lpData);
	}
	
	public void AddHelpData(HelpData lpData)
	{
		HelpDataList.Add(lpData);
	}
	
	public void AddAttendanceData(AttendanceData lpData)
	{
		AttendanceDataList.Add(lpData);
	}
	
	public void AddCouponData(CouponData lpData)
	{
		CouponDataList.Add(lpData);
		CouponDataDic.Add(lpData.ID, lpData);
	}
	
	public void AddLevelData(LevelData lpData)
	{
		LevelDataList.Add(lpData);
		LevelDataDic.Add(lpData.Level, lpData);
	}
	
	/// <summary>
	/// The key is the row's position in ClassDataList, starting at 0, not a column of the row.
	/// </summary>
	public void AddClassData(ClassData lpData)
	{
		ClassDataList.Add(lpData);
		ClassDataDic.Add(ClassDataList.Count - 1, lpData);
	}
	
	public void AddAdData(AdData lpData)
	{
		AdDataList.Add(lpData);
	}
	
	public void AddTreasureData(TreasureData lpData)
	{
		TreasureDataList.Add(lpData);
	}
	
	public void AddGachaData(GachaData lpData)
	{
		GachaDataList.Add(lpData);
	}
	
	/// <summary>
	/// Keyed by Category, so the table can hold only one set row per category.
	/// </summary>
	public void AddCostumeSetData(CostumeSetData lpData)
	{
		CostumeSetDataList.Add(lpData);
		CostumeSetDataDic.Add(lpData.Category, lpData);
	}
	
	public void AddGiftIconShopData(GiftIconShopData lpData)
	{
		GiftIconShopDataList.Add(lpData);
	}
	
	public void AddPackageData(PackageData lpData)
	{
		PackageDataList.Add(lpData);
	}
	
	public void AddRaidData(RaidData lpData)
	{
		RaidDataList.Add(lpData);
		RaidDataDic.Add(lpData.Level, lpData);
	}
	
	/// <summary>
	/// Keyed by the Class and Level pair that CostumeUpgradeValue looks up.
	/// </summary>
	public void AddUpgradeData(UpgradeData lpData)
	{
		UpgradeDataList.Add(lpData);
		UpgradeDataDic.Add(lpData.Class, lpData.Level, lpData);
	}
	
	public void AddRaidShopData(RaidShopData lpData)
	{
		RaidShopDataList.Add(lpData);
	}
	
	public void AddCloakData(CloakData lpData)
	{
		CloakDataList.Add(lpData);
		CloakDataDic.Add(lpData.ID, lpData);
	}
	
	public void AddCUpgradeData(CUpgradeData lpData)
	{
		CUpgradeDataList.Add(lpData);
		CUpgradeDataDic.Add(lpData.Category, lpData.Level, lpData);
	}
	
	public void AddTowerStageData(TowerStageData lpData)
	{
		TowerStageDataDic.Add(lpData.iLevel, lpData);
	}
	
	public void AddTowerEnemyTypeData(TowerEnemyTypeData lpData)
	{
		TowerEnemyTypeDataDic.Add(lpData.Type, lpData);
	}
	
	public void AddTowerEnemyStatData(TowerEnemyStatData lpData)
	{
		TowerEnemyStatDataDic.Add(lpData.ID, lpData);
	}
	
	/// <summary>
	/// Creates the list on the first row of a Type, then appends to it, so the rows of one Type
	/// keep file order.
	/// </summary>
	public void AddTowerEnemyUnitData(TowerEnemyUnitData lpData)
	{
		if(!TowerEnemyUnitDataListDic.ContainsKey(lpData.Type) || TowerEnemyUnitDataListDic[lpData.Type] == null)
		{
			TowerEnemyUnitDataListDic.Add(lpData.Type, new List<TowerEnemyUnitData>());
		}
		TowerEnemyUnitDataListDic[lpData.Type].Add(lpData);
	}
	
	public void AddTowerUpgradeData(TowerUpgradeData lpData)
	{
		TowerUpgradeDataDic.Add(lpData.iTarget, lpData);
	}
	
	/// <summary>
	/// Groups rows by iTarget in file order. FindTowerUpImageData relies on that order to pick the
	/// last step reached.
	/// </summary>
	public void AddTowerUpImageData(TowerUpImageData lpData)
	{
		if(!TowerUpImageDataListDic.ContainsKey(lpData.iTarget) || TowerUpImageDataListDic[lpData.iTarget] == null)
		{
			TowerUpImageDataListDic.Add(lpData.iTarget, new List<TowerUpImageData>());
		}
		TowerUpImageDataListDic[lpData.iTarget].Add(lpData);
	}
	
	/// <summary>
	/// The three mission Add methods differ only in the list and dictionary they fill. Every row is
	/// keyed by Type and Index.
	/// </summary>
	public void AddMissionDayData(MissionData lpData)
	{
		MissionDayList.Add(lpData);
		MissionDayDic.Add(lpData.Type, lpData.Index, lpData);
	}
	
	public void AddMissionWeekData(MissionData lpData)
	{
		MissionWeekList.Add(lpData);
		MissionWeekDic.Add(lpData.Type, lpData.Index, lpData);
	}
	
	public void AddMissionContinueData(MissionData lpData)
	{
		MissionContinueList.Add(lpData);
		MissionContinueDic.Add(lpData.Type, lpData.Index, lpData);
	}

	public void AddPDSkillData(PDSkillData lpData)
	{
		aPDSkillList.Add(lpData);
	}

	public void AddHeroData(HeroData lpData)
	{
		aHeroList.Add(lpData);
	}

	public void AddCostumeSetExData(CostumeSetExData lpData)
	{
		aCostumeSetExList.Add(lpData);
	}





	/// <summary>
	/// Linear search of the enemy rows by ID rather than by Level. It returns the first match in
	/// file order, or null.
	/// </summary>
	public EnemyData GetBoxData(int ID)
	{
		for (int i = 0; i < EnemyDataList.Count; i++)
		{
			if (EnemyDataList[i].ID == ID)
			{
				return EnemyDataList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Walks the dictionary and pairs Keys and Values by position; these line up because a
	/// Dictionary enumerates both in the same order. It returns the row for Level, or null, and
	/// builds both lists again on each pass. GetWeaponData and GetQuestData below work the same
	/// way.
	/// </summary>
	public EnemyData GetEnemyData(int Level)
	{
		for (int i = 0; i < EnemyDataDic.Count; i++)
		{
			if(EnemyDataDic.Keys.ToList()[i] == Level)
			{
				return EnemyDataDic.Values.ToList()[i];
			}
		}

		return null;
	}
	public WeaponData GetWeaponData(int Level)
	{
		for (int i = 0; i < WeaponDataDic.Count; i++)
		{
			if(WeaponDataDic.Keys.ToList()[i] == Level)
			{
				return WeaponDataDic.Values.ToList()[i];
			}
		}
		return null;
	}
	public QwestData GetQuestData(int Level)
	{
		for (int i = 0; i < QwestDataDic.Count; i++)
		{
			if(QwestDataDic.Keys.ToList()[i] == Level)
			{
				return QwestDataDic.Values.ToList()[i];
			}
		}
		return null;
	}
	/// <summary>
	/// index is a position in PetDataList, not a pet Type. The method returns that group's row with
	/// the given Level, or null. An index outside the list throws from the List indexer.
	/// </summary>
	public PetData GetPetData(int index, int Level)
	{
		for (int i = 0; i < PetDataList[index].pData.Count; i++) 
		{
			if(PetDataList[index].pData[i].Level == Level)
			{
				return PetDataList[index].pData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the group whose first row has this Type, skipping empty groups. With no match it
	/// appends a new empty group and returns it, so each call for an unknown Type adds one group.
	/// </summary>
	public PetLevel FindPetLevelData(int iPetType)
	{
		for(int i = 0; i < PetDataList.Count; i++)
		{
			if(PetDataList[i].pData.Count == 0)
				continue;
			if(iPetType == PetDataList[i].pData[0].Type)
			{
				return PetDataList[i];
			}
		}
		PetDataList.Add(new PetLevel());
		return PetDataList[PetDataList.Count - 1];
	}
	
	/// <summary>
	/// Returns the Type of the group at this position. It returns -1 when the position is out of
	/// range or the group is empty.
	/// </summary>
	public int FindPetType(int iIndex)
	{
		if(iIndex < 0 || iIndex >= PetDataList.Count)
			return -1;
		if(PetDataList[iIndex].pData.Count <= 0)
			return -1;
		return PetDataList[iIndex].pData[0].Type;
	}

	/// <summary>
	/// Returns the bUse flag of the first row in the group with this Type, or false when no group
	/// has that Type.
	/// </summary>
	public bool PetCanUse(int iType)
	{
		for (int i = 0; i < PetDataList.Count; i++) 
		{
			if(iType == PetDataList[i].pData[0].Type)
			{
				return PetDataList[i].pData[0].bUse;
			}
		}
		return false;
	}

	/// <summary>
	/// Works like PetCanUse but matches on the ID of each group's first row.
	/// </summary>
	public bool PetCanUseByIndex(int iID)
	{
		for (int i = 0; i < PetDataList.Count; i++) 
		{
			if(iID == Instance.PetDataList[i].pData[0].ID)
			{
				return PetDataList[i].pData[0].bUse;
			}
		}
		return false;
	}

	/// <summary>
	/// Linear scan that returns the first row with this ID in file order, or null. GetShopData
	/// through GetAchievementsData below work the same way over their own lists.
	/// </summary>
	public ItemData GetItemData(int ID)
	{
		for (int i = 0; i < ItemDataList.Count; i++) 
		{
			if(ItemDataList[i].ID == ID)
			{
				return ItemDataList[i];
			}
		}
		return null;
	}

	public ShopData GetShopData(int ID)
	{
		for (int i = 0; i < ShopDataList.Count; i++) 
		{
			if(ShopDataList[i].ID == ID)
			{
				return ShopDataList[i];
			}
		}
		return null;
	}

	public PackageData GetPackageData(int ID)
	{
		for (int i = 0; i < PackageDataList.Count; i++) 
		{
			if(PackageDataList[i].ID == ID)
			{
				return PackageDataList[i];
			}
		}
		return null;
	}

	public GiftIconShopData GetGiftIconData(int ID)
	{
		for (int i = 0; i < GiftIconShopDataList.Count; i++) 
		{
			if(GiftIconShopDataList[i].ID == ID)
			{
				return GiftIconShopDataList[i];
			}
		}
		return null;
	}

	public RaidShopData GetRaidShopData(int ID)
	{
		for (int i = 0; i < RaidShopDataList.Count; i++) 
		{
			if(RaidShopDataList[i].ID == ID)
			{
				return RaidShopDataList[i];
			}
		}
		return null;
	}

	public AchievementsData GetAchievementsData(int ID)
	{
		for (int i = 0; i < AchievementsDataList.Count; i++) 
		{
			if(AchievementsDataList[i].ID == ID)
			{
				return AchievementsDataList[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Recomputes each quest's FirstGold and BuyCost from the player's quest levels. It treats the
	/// QwestDataDic keys as 1 to Count and pairs UsetQuestInfo[i] with key i + 1. It adds onto the
	/// current FirstGold, so it yields the formula below only when FirstGold still holds the loaded
	/// base; ReSetQuestStat restores that base first.
	/// </summary>
	public void SetQuestData()
	{
		for (int i = 0; i < QwestDataDic.Count; i++) 
		{
			// QuestLevel goes through its string form into ParseExponent. The result is FirstGold
			// = (base + level * GoldUpgrade) * QUESTGOLD. For example, base 10, GoldUpgrade 2,
			// level 3 and stat 1.5 give (10 + 6) * 1.5 = 24.
			BigDecimal GoldUp = BigDecimal.ParseExponent(UserData.GameData.UsetQuestInfo[i].QuestLevel.ToString());
			QwestDataDic[i + 1].FirstGold += (GoldUp * QwestDataDic[i + 1].GoldUpgrade);
			QwestDataDic[i + 1].FirstGold = (QwestDataDic[i + 1].FirstGold * GameManager.UserStat[(int)USERSTAT.QUESTGOLD]);
			// The buy cost is compounded here from the current BuyCost, so it must also start from
			// the value restored from QwestOriginDic. ReSetQuestStat does that restore first.
			SetQuestUpCost(i + 1);
		}
	}
	
	/// <summary>
	/// Uses the same FirstGold formula as SetQuestData, but takes QuestLevel without the string
	/// parse and leaves BuyCost untouched.
	/// </summary>
	public void SetQuestData2()
	{
		for (int i = 0; i < QwestDataDic.Count; i++) 
		{
			BigDecimal GoldUp = UserData.GameData.UsetQuestInfo[i].QuestLevel;
			QwestDataDic[i + 1].FirstGold += (GoldUp * QwestDataDic[i + 1].GoldUpgrade);
			QwestDataDic[i + 1].FirstGold = (QwestDataDic[i + 1].FirstGold * GameManager.UserStat[(int)USERSTAT.QUESTGOLD]);
		}
	}
	
	/// <summary>
	/// Compounds BuyCost once per quest level by BuyCostIncrease percent, since Ten ends up as 0.01
	/// * BuyCostIncrease. For example, BuyCost 100, increase 10 and level 2 go from 100 to 110 to
	/// 121. Level 0 leaves BuyCost unchanged.
	/// </summary>
	public void SetQuestUpCost(int Index)
	{
		BigDecimal Ten = new BigDecimal((decimal)(0.01));
		Ten *= QwestDataDic[Index].BuyCostIncrease;
		
		for (int i = 0; i < UserData.GameData.UsetQuestInfo[Index - 1].QuestLevel; i++) 
		{
			if(UserData.GameData.UsetQuestInfo[Index - 1].QuestLevel != 0)
			{
				QwestDataDic[Index].BuyCost += (QwestDataDic[Index].BuyCost * Ten);
			}
		}
	}
	
	/// <summary>
	/// Applies one more step of the same percentage growth. After a level-up, the cost then matches
	/// what SetQuestUpCost would produce from the base at the new level; for example, 121 with
	/// increase 10 becomes 133.1.
	/// </summary>
	public void ReSetQuestUpBuyCost(int Index)
	{
		BigDecimal Ten = new BigDecimal((decimal)(0.01));
		Ten *= QwestDataDic[Index].BuyCostIncrease;
		QwestDataDic[Index].BuyCost += (QwestDataDic[Index].BuyCost * Ten);
	}
	
	/// <summary>
	/// Advances a quest by one level without a full rebuild. SetQuestData's total (base + L *
	/// GoldUpgrade) * QUESTGOLD grows by GoldUpgrade * QUESTGOLD per level, which is exactly what
	/// is added here, and BuyCost takes one compounding step. Both assume QUESTGOLD has not changed
	/// since the last rebuild.
	/// </summary>
	public void ReSetQuestUpCost(int Index)
	{
		QwestDataDic[Index].FirstGold += (QwestDataDic[Index].GoldUpgrade) * GameManager.UserStat[(int)USERSTAT.QUESTGOLD];
		ReSetQuestUpBuyCost(Index);
	}
	
	/// <summary>
	/// Restores FirstGold and BuyCost from QwestOriginDic and then rebuilds both through
	/// SetQuestData. Use this to recompute after the stat or several levels change; calling
	/// SetQuestData alone would apply the levels on top of already scaled values.
	/// </summary>
	public void ReSetQuestStat()
	{
		for (int i = 0; i < QwestDataDic.Count; i++) 
		{
			QwestDataDic[i + 1].FirstGold = QwestOriginDic[i + 1].FirstGold;
			QwestDataDic[i + 1].BuyCost = QwestOriginDic[i + 1].BuyCost;
		}
		SetQuestData();
	}
	
	/// <summary>
	/// Same as ReSetQuestStat but restores FirstGold only. BuyCost keeps its current value, and
	/// SetQuestData2 does not touch it.
	/// </summary>
	public void ReSetQuestStat2()
	{
		for (int i = 0; i < QwestDataDic.Count; i++) 
		{
			QwestDataDic[i + 1].FirstGold = QwestOriginDic[i + 1].FirstGold;
		}
		SetQuestData2();
	}
	
	/// <summary>
	/// Returns the FirstGold gain of the next level, GoldUpgrade * QUESTGOLD, which is the same
	/// amount ReSetQuestUpCost adds.
	/// </summary>
	public BigDecimal NextQuestCost(int Index)
	{
		return QwestDataDic[Index].GoldUpgrade * GameManager.UserStat[(int)USERSTAT.QUESTGOLD];
	}
	
	/// <summary>
	/// Computes income per second by summing FirstGold / (Second * QUEST_TIME) over the bought
	/// quests. For example, FirstGold 60, Second 3 and QUEST_TIME 2 give 60 / 6 = 10. A Second or
	/// QUEST_TIME of 0 on a bought quest makes the decimal division throw.
	/// </summary>
	public BigDecimal GetSecondCoin()
	{
		int FacCount = 0;
		
		BigDecimal cData = new BigDecimal();
		for (int i = 0; i < QwestDataDic.Count; i++) 
		{
			if(UserData.GameData.UsetQuestInfo[i].QuestBuy)
			{
				decimal cTime = new decimal(QwestDataDic[i + 1].Second);
				cTime *= GameManager.UserStat[(int)USERSTAT.QUEST_TIME];
				decimal newtime = new decimal(0);
				newtime = new decimal(1.0);
				newtime = newtime / cTime;
				cData += QwestDataDic[i + 1].FirstGold * newtime;
				FacCount += 1;
			}
		}
		// With no bought quest, the rate is a fixed 10 instead of the empty sum.
		if (FacCount == 0) {
			cData = new BigDecimal(10);	
		}
		return cData;
	}
	
	/// <summary>
	/// Computes the same rate as GetSecondCoin, but a quest counts only when both QuestAble and
	/// QuestBuy are set. No fallback of 10 applies, so with no quest counted the result is the
	/// freshly constructed BigDecimal.
	/// </summary>
	public BigDecimal GetSecondCoin2()
	{
		int FacCount = 0;
		
		BigDecimal cData = new BigDecimal();
		for (int i = 0; i < QwestDataDic.Count; i++) 
		{
			if(UserData.GameData.UsetQuestInfo[i].QuestAble && UserData.GameData.UsetQuestInfo[i].QuestBuy)
			{
				decimal cTime = new decimal(QwestDataDic[i + 1].Second);
				cTime *= GameManager.UserStat[(int)USERSTAT.QUEST_TIME];
				decimal newtime = new decimal(0);
				newtime = new decimal(1.0);
				newtime = newtime / cTime;
				cData += QwestDataDic[i + 1].FirstGold * newtime;
				FacCount += 1;
			}
		}
		return cData;
	}
	
	
	
	/// <summary>
	/// The BUY_WEAPON stat that every BigCost currently reflects. SetWeaponList compares against it
	/// so it rescales only by the change.
	/// </summary>
	decimal OldStat;
	/// <summary>
	/// Multiplies every weapon's BigCost by BUY_WEAPON and records that stat. It treats the
	/// WeaponDataDic keys as 1 to Count and scales in place, so it must run once on the loaded
	/// costs; a second call would multiply again.
	/// </summary>
	public void SaveWeaponStat()
	{
		OldStat = GameManager.UserStat[(int)USERSTAT.BUY_WEAPON];
		for (int i = 0; i < WeaponDataDic.Count; i++) 
		{
			for (int j = 0; j < WeaponDataDic[i + 1].info.Count; j++) 
			{
				WeaponDataDic[i + 1].info[j].BigCost = WeaponDataDic[i + 1].info[j].BigCost * GameManager.UserStat[(int)USERSTAT.BUY_WEAPON];
			}
		}
	}
	
	public void SetWeaponList()
	{
		if (OldStat != GameManager.UserStat[(int)USERSTAT.BUY_WEAPON]) {
			// When OldStat is 0, the new stat itself is the factor. For example, costs saved at
			// stat 2 with a new stat of 3 give factor 1.5, so a base cost of 100, stored as 200,
			// becomes 300.
			decimal factor = OldStat != 0 ? GameManager.UserStat[(int)USERSTAT.BUY_WEAPON] / OldStat : GameManager.UserStat[(int)USERSTAT.BUY_WEAPON];
			for (int i = 0; i < WeaponDataDic.Count; i++) 
			{
				for (int j = 0; j < WeaponDataDic[i + 1].info.Count; j++) 
				{
					// This multiplies the already scaled cost by the ratio of the new stat to
					// OldStat.
					WeaponDataDic[i + 1].info[j].BigCost = WeaponDataDic[i + 1].info[j].BigCost * factor;
				}
			}
			OldStat = GameManager.UserStat[(int)USERSTAT.BUY_WEAPON];
		}
	}
	
	/// <summary>
	/// Rebuilds each bought artifact's LevelStat and BuyPrice from the player's TreasureLevel.
	/// Artifacts and UserTreasureInfo entries are matched by position in the Sort-ordered list, and
	/// that position also chooses the special formulas. BuyPrice is raised from its current value,
	/// so the result fits the formulas only when BuyPrice still holds the loaded base.
	/// </summary>
	public void SetTreasureList()
	{
		// Appends default entries until the player list is as long as the artifact list, so index
		// i is valid below. A player list that is already longer is left as it is.
		if (ArtifactDataList.Count != UserData.GameData.UserTreasureInfo.Count)
		{
			for (int i = UserData.GameData.UserTreasureInfo.Count; i < ArtifactDataList.Count; i++) 
			{
				UserData.UserTreasure NewData = new UserData.UserTreasure();
				UserData.GameData.UserTreasureInfo.Add(NewData);		
			}
		}
		
		for (int i = 0; i < ArtifactDataList.Count; i++) 
		{
			UserData.UserTreasure TData = UserData.GameData.UserTreasureInfo[i];
			// TreasureMax is only cleared here, when the level is below MaxLevel; this method
			// never sets it to true.
			if(TData.TreasureLevel < ArtifactDataList[i].MaxLevel)
			{
				TData.TreasureMax = false;
			}
			if (TData.TreasureBuy)
			{
				if( i == 3) //희귀한 스킬북
				{
					// This is rebuilt from zero. Each full 100 levels raises the per-level bonus
					// by 50. LevelStat = inc*L + sum over z < L/100 of 5000*z + (L mod
					// 100 + 1)*(L/100)*50, as ReSetTeasureList adds it level by level. For example,
					// inc 1 and L 250 gives 250 + 5000 + 5100 = 10350.
					ArtifactDataList[i].LevelStat = 0;
					ArtifactDataList[i].LevelStat += (double)ArtifactDataList[i].LevelUpIncrease * TData.TreasureLevel;
					
					int result = TData.TreasureLevel / 100;
					for (int z = 0; z < result; z++) 
					{
						ArtifactDataList[i].LevelStat += 100 * z * 50;
					}
					
					int result2 = TData.TreasureLevel - result * 100 + 1;
					ArtifactDataList[i].LevelStat += result2 * result * 50;
					
				}
				else if( i == 7) //그랜드 크로스
				{
					// Tiers every 100 levels with a step of 100 plus a constant 1, and tiers every
					// 1000 levels with a step of 1000. For example, inc 1 and L 250 give 250 +
					// 10000 + 51*2*100 + 1 = 20451, and the 1000-level part adds 0 below level
					// 1000.
					ArtifactDataList[i].LevelStat = 0;
					ArtifactDataList[i].LevelStat += (double)ArtifactDataList[i].LevelUpIncrease * TData.TreasureLevel;
					
					int result = TData.TreasureLevel / 100;
					for (int z = 0; z < result; z++) 
					{
						ArtifactDataList[i].LevelStat += 100 * z * 100;
					}
					
					int result2 = TData.TreasureLevel - result * 100 + 1;
					ArtifactDataList[i].LevelStat += result2 * result * 100 + 1;
					
					result = TData.TreasureLevel / 1000;
					for (int z = 0; z < result; z++) 
					{
						ArtifactDataList[i].LevelStat += 1000 * z * 1000;
					}
					
					result2 = TData.TreasureLevel - result * 1000 + 1;
					ArtifactDataList[i].LevelStat += result2 * result * 1000;
				}
				else if( i == 4) //스피릿 지뢰
				{
					// Uses the same formula as index 3: tiers of 100 levels with a step of 50.
					ArtifactDataList[i].LevelStat = 0;
					
					
					ArtifactDataList[i].LevelStat += (double)ArtifactDataList[i].LevelUpIncrease * TData.TreasureLevel;
					
					int result = TData.TreasureLevel / 100;
					for (int z = 0; z < result; z++) 
					{
						ArtifactDataList[i].LevelStat += 100 * z * 50;
					}
					
					int result2 = TData.TreasureLevel - result * 100 + 1;
					ArtifactDataList[i].LevelStat += result2 * result * 50;
				}
				else if( i == 12) //아포스톨 소드
				{
					// Tiers every 25 levels with a step of 5. For example, inc 1 and L 60 gives 60
					// + (0 + 125) + 11*2*5 = 295.
					ArtifactDataList[i].LevelStat = 0;
					ArtifactDataList[i].LevelStat += (double)ArtifactDataList[i].LevelUpIncrease * TData.TreasureLevel;
					
					int result = TData.TreasureLevel / 25;
					for (int z = 0; z < result; z++) 
					{
						ArtifactDataList[i].LevelStat += 25 * z * 5;
					}
					
					int result2 = TData.TreasureLevel - result * 25 + 1;
					ArtifactDataList[i].LevelStat += result2 * result * 5;
				}
				else
				{
					// Unlike the tiered cases, LevelStat is not reset first, so (L - 1) *
					// LevelUpIncrease is added onto whatever it already holds. For example, inc 3
					// at L 5 adds 12.
					ArtifactDataList[i].LevelStat += ( TData.TreasureLevel - 1 ) * ArtifactDataList[i].LevelUpIncrease;
				}
				if(i == 13)	//스피릿 쉴드
				{
					// The price grows geometrically from level 2 on, base * 1.5^(L-1). For example,
					// base 100 at L 2 gives 150. This also multiplies the current BuyPrice, so it
					// relies on the price still being the base value.
					ArtifactDataList[i].BuyPrice = ArtifactDataList[i].BuyPrice * BigDecimal.Pow(new BigDecimal((decimal)1.5), TData.TreasureLevel - 1);
				}
				else
				{
					// The price grows linearly, by 2*BuyPriceIncrease per level from level 2 on.
					// For example, base 100, increase 5, L 3 gives 120.
					ArtifactDataList[i].BuyPrice += (decimal)ArtifactDataList[i].BuyPriceIncrease * 2 * (TData.TreasureLevel - 1);
				}
			}
		}
		
	}
	
	/// <summary>
	/// Advances one artifact by a single level without a rebuild, and expects TreasureLevel to
	/// already hold the new level L. Each tiered step equals the difference of SetTreasureList's
	/// formula between L - 1 and L, including at tier boundaries.
	/// </summary>
	public void ReSetTeasureList(int Index)
	{
		if( Index == 3) //희귀한 스킬북
		{
			// For example, inc 1 at L 100 adds 1 + 50 = 51, while at L 99 it adds 1. Going from 99
			// to 100, SetTreasureList's total also rises by 51.
			int result = (int)ArtifactDataList[Index].LevelUpIncrease + 50 * (UserData.GameData.UserTreasureInfo[Index].TreasureLevel / 100);
			
			ArtifactDataList[Index].LevelStat += result;
		}
		else if( Index == 7) //그랜드 크로스
		{
			// Adds inc, plus 100 per full hundred levels, plus 1000 per full thousand. For
			// example, inc 1 at L 1000 adds 1 + 1000 + 1000 = 2001, the same rise
			// SetTreasureList's formula shows from 999 to 1000.
			int result2 = (int)ArtifactDataList[Index].LevelUpIncrease + 100 * (UserData.GameData.UserTreasureInfo[Index].TreasureLevel / 100);
			
			result2 += 1000 * (UserData.GameData.UserTreasureInfo[Index].TreasureLevel / 1000);
			
			ArtifactDataList[Index].LevelStat += result2;
		}
		else if( Index == 4) //스피릿 지뢰
		{
			int result3 = (int)ArtifactDataList[Index].LevelUpIncrease + 50 * (UserData.GameData.UserTreasureInfo[Index].TreasureLevel / 100);
			
			ArtifactDataList[Index].LevelStat += result3;
		}
		else if( Index == 12) //아포스톨 소드
		{
			// Adds inc plus 5 per full 25 levels. For example, inc 1 at L 60 adds 11.
			int result2 = (int)ArtifactDataList[Index].LevelUpIncrease + 5 * (UserData.GameData.UserTreasureInfo[Index].TreasureLevel / 25);
			
			ArtifactDataList[Index].LevelStat += result2;
		}
		else
		{
			ArtifactDataList[Index].LevelStat += ArtifactDataList[Index].LevelUpIncrease;
		}
		// Multiplies the price by 1.5 or adds 2 * BuyPriceIncrease: one level of the growth that
		// SetTreasureList applies in full.
		if(Index == 13)	//스피릿 쉴드
		{
			ArtifactDataList[Index].BuyPrice *= 1.5f;
		}
		else
		{
			ArtifactDataList[Index].BuyPrice += ArtifactDataList[Index].BuyPriceIncrease * 2;
		}
	}
	
	/// <summary>
	/// Counts the rows of this Type across all pet groups, which is the number of levels loaded for
	/// it. It returns 0 for an unknown Type.
	/// </summary>
	public int PetMaxLevel(int Type)
	{
		int PetLevel = 0;
		for(int i = 0; i < PetDataList.Count; i++)
		{
			for(int j = 0; j < PetDataList[i].pData.Count; j++)
			{
				if(PetDataList[i].pData[j].Type == Type)
				{
					PetLevel += 1;
				}
			}
		}		
		return PetLevel;
	}

	/// <summary>
	/// Any category above 1001 maps to class 3 without a lookup. Otherwise it returns the Class of
	/// the first part in that category, or 0 when none matches.
	/// </summary>
	public int GetCostumeCategoryClass(int iCategory)
	{
		if(iCategory > 1001)
			return 3;

		for(int i = 0; i < CostumeDataList.Count; i++)
		{
			if(iCategory == CostumeDataList[i].Category)
				return CostumeDataList[i].Class;
		}
		return 0;
	}

	/// <summary>
	/// Builds a new list of the parts in this category, in load order. The list is empty, not null,
	/// when nothing matches.
	/// </summary>
	public List<CostumePartData> GetCategoryCostume(int iCategory)
	{
		List<CostumePartData> lpList = new List<CostumePartData>();
		for(int i = 0; i < CostumeDataList.Count; i++)
		{
			if(iCategory == CostumeDataList[i].Category)
			{
				lpList.Add(CostumeDataList[i]);
			}
		}
		return lpList;
	}

	/// <summary>
	/// Returns a stat value for ATTACK, DEFENCE or HITPOINT. IDs below 40000 are costume parts
	/// scaled through the UpgradeDataDic table; higher IDs are set items scaled through
	/// CostumeSetExData.
	/// </summary>
	public int CostumeUpgradeValue(int ID, ABILITYTYPE type, int iClass, int iLevel)
	{
		if(ID < 40000)
		{
			CostumePartData lpCostume = Instance.CostumeDataDic[ID];
			int iMulti = 1;
			// A part whose Attribute equals its Type gets double the table values.
			if(lpCostume.Attribute == lpCostume.Type)
			{
				iMulti = 2;
			}
			int iPreValue = 0;
			// Sums the level 10 entry of every class from the part's own Class up to iClass - 1,
			// which is the value of the classes already completed. For example, Class 1 and iClass
			// 3 add UpgradeDataDic[1, 10] and [2, 10].
			for(int i = lpCostume.Class; i < iClass; i++)
			{
				if(type == ABILITYTYPE.ATTACK)
					iPreValue += Instance.UpgradeDataDic[i, 10].A_Stat * iMulti;
				else if(type == ABILITYTYPE.DEFENCE)
					iPreValue += Instance.UpgradeDataDic[i, 10].D_Stat * iMulti;
				else if(type == ABILITYTYPE.HITPOINT)
					iPreValue += Instance.UpgradeDataDic[i, 10].H_Stat * iMulti;
			}

			// With both class and level set, the current level's value joins the completed
			// classes. For example, stats 5 and 7 at [1,10] and [2,10], 2 at [3,4] and a
			// multiplier of 2 give 4 + 24 = 28. A set class with level 0 returns the completed
			// part alone, and class 0 returns 0.
			if(iClass != 0 && iLevel != 0)
			{
				if(type == ABILITYTYPE.ATTACK)
					return Instance.UpgradeDataDic[iClass, iLevel].A_Stat * iMulti + iPreValue;
				else if(type == ABILITYTYPE.DEFENCE)
					return Instance.UpgradeDataDic[iClass, iLevel].D_Stat * iMulti + iPreValue;
				else if(type == ABILITYTYPE.HITPOINT)
					return Instance.UpgradeDataDic[iClass, iLevel].H_Stat * iMulti + iPreValue;
			}
			else if(iClass != 0)
			{
				return iPreValue;
			}
		}
		else
		{
			// Set items read a base value from aiAbility, indexed by the ABILITYTYPE value minus
			// one. ATTACK and HITPOINT are scaled by their increase times iLevel and truncated to
			// int, so level 0 gives 0; other types keep the base. For example, base 100, fAtkInc
			// 0.5 and level 4 give 200.
			CostumeSetExData lpData = Instance.FindCostumeSetEx(ID);
			int value = lpData.aiAbility[(int)type - 1];
			switch(type)
			{
			case ABILITYTYPE.ATTACK:
				value = (int)(value * (lpData.fAtkInc * iLevel));
				break;
			case ABILITYTYPE.HITPOINT:
				value = (int)(value * (lpData.fHPInc * iLevel));
				break;
			}
			return value;
		}
		return 0;
	}
	
	/// <summary>
	/// Returns a BigDecimal parsed from the fixed digit string, freshly on every call.
	/// </summary>
	public BigDecimal tempfunc()
	{
		string Num = "1000000000000000000000000000000000000000000000000000000000000000000000000000";
		BigDecimal NewValue = BigDecimal.ParseExponent(Num);
		
		return NewValue;
	}
	
	/// <summary>
	/// Returns true when this ad ID is already recorded for the player. Otherwise it records the ID
	/// and returns false, so the first call for an ID returns false and later calls return true.
	/// </summary>
	public bool AdListCheck(int ID)
	{
		bool UserCheck = false;
		
		for (int i = 0; i < UserData.GameData.AdListInfo.Count; i++) 
		{
			if(ID == UserData.GameData.AdListInfo[i].ID)
			{
				//이미 시청했으면..
				UserCheck = true;
				break;
			}
		}
		if(!UserCheck)
		{
			UserData.AdList NewData = new UserData.AdList();
			NewData.ID = ID;
			UserData.GameData.AdListInfo.Add(NewData);
		}
		
		return UserCheck;
	}
	
	/// <summary>
	/// Rolls whether a box is won and returns 2 for a medal box, 1 for a normal box or 0 for none.
	/// Random.Range with ints excludes its upper bound, so each roll is 0 to 10000 and Probability
	/// is read out of 10000. For example, Probability 500 wins on 501 of the 10001 possible values.
	/// </summary>
	public int TreasureBox()
	{
		//일단 획득할때 보물상자가 주어지느냐부터 결정
		int PerKind = UnityEngine.Random.Range(0, 10001);
		
		if(PerKind <= TreasureDataList[1].Probability)
		{
			//메달이 나온
			return 2;
		}
		else
		{
			PerKind = UnityEngine.Random.Range(0, 10001);
			// The normal-box chance is TREASURE_TIME as a fraction, scaled to the same 0 to 10000
			// range. For example, 0.05 gives a threshold of 500.
			if(PerKind <= GameManager.UserStat[(int)USERSTAT.TREASURE_TIME] * 10000)
			{
				//일반 보물
				return 1;
			}
			else
			{
				TreasureType = 0;
				GetGoods = null;
				return 0;
			}
		}
	}
	
	/// <summary>
	/// Picks the goods for a won box: index 1 reads TreasureDataList[0] and index 2 reads
	/// TreasureDataList[1], matching the codes TreasureBox returns. KindBox 0 selects NormalGoods
	/// with TreasureType 1; any other value selects AdGoods with TreasureType 2. Other indexes
	/// leave GetGoods and TreasureType as they were.
	/// </summary>
	public void GetTreasureBox(int index)
	{
		int KindBox = 0;
		if(index == 1)
		{
			KindBox = UnityEngine.Random.Range(0, 1);
			if(KindBox == 0)
			{
				//일반 구입으로
				TreasureType = 1;
				GetGoods = TreasureDataList[0].NormalGoods;
			}
			else
			{
				//광고 시청으로
				TreasureType = 2;
				GetGoods = TreasureDataList[0].AdGoods;
			}		
		}
		else if(index == 2)
		{
			KindBox = UnityEngine.Random.Range(0, 1);
			if(KindBox == 0)
			{
				//일반 구입으로
				TreasureType = 1;
				GetGoods = TreasureDataList[1].NormalGoods;
			}
			else
			{
				//광고 시청으로
				TreasureType = 2;
				GetGoods = TreasureDataList[1].AdGoods;
			}			
		}
	}
	
	/// <summary>
	/// Maps the player's Class to a raid tier: up to 2 gives 1, 3 to 5 gives 2, 6 to 9 gives 3, 10
	/// to 13 gives 4, and 14 or more gives 5. For example, class 7 gives 3.
	/// </summary>
	public int RaidOpenLevel()
	{
		int CheckClass = UserData.GameData.Class;
		if(CheckClass < 3)
		{
			return 1;
		}
		else if(CheckClass > 2 && CheckClass < 6)
		{		
			return 2;
		}
		else if(CheckClass > 5 && CheckClass < 10)
		{		
			return 3;
		}
		else if(CheckClass > 9 && CheckClass < 14)
		{		
			return 4;
		}
		else if(CheckClass > 13)
		{		
			return 5;
		}
		//Closed
		return 0;
	}

	/// <summary>
	/// Returns the largest stage key, or 0 when the table is empty or every key is 0 or less.
	/// FindLastTowerUnitStat below does the same over the enemy stat IDs.
	/// </summary>
	public int FindLastTowerStage()
	{
		int iLast = 0;
		if(TowerStageDataDic.Count > 0)
		{
			foreach(int iKey in TowerStageDataDic.Keys)
			{
				if(iLast < iKey)
				{
					iLast = iKey;
				}
			}
		}

		return iLast;
	}

	public int FindLastTowerUnitStat()
	{
		int iLast = 0;
		if(TowerEnemyStatDataDic.Count > 0)
		{
			foreach(int iKey in TowerEnemyStatDataDic.Keys)
			{
				if(iLast < iKey)
				{
					iLast = iKey;
				}
			}
		}
		
		return iLast;
	}

	/// <summary>
	/// Searches every Type's unit list for this ID. The break ends only the inner loop, so if the
	/// ID appears under more than one Type, the match from the later list is returned. It returns
	/// null when there is no match.
	/// </summary>
	public TowerEnemyUnitData FindTowerEnemyUnit(int iUnitID)
	{
		TowerEnemyUnitData lpNull = null;
		if(TowerEnemyUnitDataListDic.Count > 0)
		{
			foreach(var lpItem in TowerEnemyUnitDataListDic.Values)
			{
				List<TowerEnemyUnitData> lpList = lpItem;
				for(int i = 0; i < lpList.Count; i++)
				{
					TowerEnemyUnitData lpData = lpList[i];
					if(lpData != null)
					{
						if(lpData.ID == iUnitID)
						{
							lpNull = lpData;
							break;
						}
					}
				}
			}
		}

		return lpNull;
	}

	/// <summary>
	/// Selects the Day, Week or Continue list; any other period falls through to Continue.
	/// </summary>
	public List<MissionData> MissionList(MissionPeriod ePeriod, int iTypeCode)
	{
		List<MissionData> lpNull = new List<MissionData>();
		List<MissionData> lpTarget;
		if(ePeriod == MissionPeriod.Day)
			lpTarget = MissionDayList;
		else if(ePeriod == MissionPeriod.Week)
			lpTarget = MissionWeekList;
		else
			lpTarget = MissionContinueList;

		// Type 0 returns the stored list itself, so changes made by the caller alter the loaded
		// mission rows. Any other type returns a new filtered list that skips null entries.
		if(iTypeCode == 0)
			return lpTarget;

		for(int i = 0; i < lpTarget.Count; i++)
		{
			MissionData lpMission = lpTarget[i];
			if(lpMission == null)
				continue;
			if(lpMission.Type != iTypeCode)
				continue;
			lpNull.Add(lpMission);
		}
		return lpNull;
	}
	
	/// <summary>
	/// Filters by an inclusive Type range, always into a new list. A min above max gives an empty
	/// list.
	/// </summary>
	public List<MissionData> MissionList(MissionPeriod ePeriod, int iTypeCodeMin, int iTypeCodeMax)
	{
		List<MissionData> lpNull = new List<MissionData>();
		List<MissionData> lpTarget;
		if(ePeriod == MissionPeriod.Day)
			lpTarget = MissionDayList;
		else if(ePeriod == MissionPeriod.Week)
			lpTarget = MissionWeekList;
		else
			lpTarget = MissionContinueList;
		
		for(int i = 0; i < lpTarget.Count; i++)
		{
			MissionData lpMission = lpTarget[i];
			if(lpMission == null)
				continue;
			if(lpMission.Type < iTypeCodeMin)
				continue;
			if(lpMission.Type > iTypeCodeMax)
				continue;
			lpNull.Add(lpMission);
		}
		return lpNull;
	}

	/// <summary>
	/// Returns the entry stored for iTargetCode, or null when that target has none.
	/// </summary>
	public TowerUpgradeData FindTowerUpgradeData(int iTargetCode, int iUpgrade)
	{
		TowerUpgradeData lpNull = null;
		if(TowerUpgradeDataDic.ContainsKey(iTargetCode))
		{
			lpNull = TowerUpgradeDataDic[iTargetCode];
		}
		return lpNull;
	}

	/// <summary>
	/// Returns the last entry in load order whose iApplyStep is at most iUpgrade, so with ascending
	/// steps it is the highest step reached. For example, steps 0, 5 and 10 with iUpgrade 7 give
	/// the step 5 entry. It returns null when no list exists for the target or no step is reached.
	/// </summary>
	public TowerUpImageData FindTowerUpImageData(int iTargetCode, int iUpgrade)
	{
		TowerUpImageData lpNull = null;
		if(TowerUpImageDataListDic.ContainsKey(iTargetCode))
		{
			List<TowerUpImageData> lpList = TowerUpImageDataListDic[iTargetCode];
			int idx = 0;
			for(int i = 0; i < lpList.Count; i++)
			{
				if(iUpgrade >= lpList[i].iApplyStep)
				{
					lpNull = lpList[i];
				}
			}
		}
		return lpNull;
	}

	/// <summary>
	/// Returns the first skill with this eID in load order, or null. FindHero, FindCostumeSetEx and
	/// FindCostumeSetExByCategory below search their own lists the same way.
	/// </summary>
	public PDSkillData FindPDSkill(PDSKILL eSkill)
	{
		for(int i = 0; i < aPDSkillList.Count; i++)
		{
			PDSkillData lpData = aPDSkillList[i];
			if(eSkill == lpData.eID)
				return lpData;
		}
		return null;
	}

	public HeroData FindHero(HERO eHero)
	{
		for(int i = 0; i < aHeroList.Count; i++)
		{
			HeroData lpData = aHeroList[i];
			if(eHero == lpData.eID)
				return lpData;
		}
		return null;
	}

	public CostumeSetExData FindCostumeSetEx(int iID)
	{
		for(int i = 0; i < aCostumeSetExList.Count; i++)
		{
			CostumeSetExData lpData = aCostumeSetExList[i];
			if(iID == lpData.iID)
				return lpData;
		}
		return null;
	}

	public CostumeSetExData FindCostumeSetExByCategory(int iCategory)
	{
		for(int i = 0; i < aCostumeSetExList.Count; i++)
		{
			CostumeSetExData lpData = aCostumeSetExList[i];
			if(iCategory == lpData.iCategory)
				return lpData;
		}
		return null;
	}

	/// <summary>
	/// Holds the rows of one pet Type in load order. The first row's Type identifies the group for
	/// FindPetLevelData, PetCanUse and FindPetType.
	/// </summary>
	public class PetLevel
	{
		public List<PetData> pData = new List<PetData>();
	}
}
