/*
 * Pools tower mode enemy unit instances per unit ID. Unit reuses an inactive pooled item if one
 * activates. Otherwise it instantiates the prefab whose name matches the unit data's Prefab,
 * retrying once after SecureMemory destroys the oldest inactive items. MakePrefabDic runs in Awake
 * and must do so before Unit can find any prefab. Empty disposes every pooled item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class TowerEnemyObjectPool : MonoBehaviour
{
	/// <summary>
	/// 유닛 번호별 풀 아이템 목록
	/// </summary>
	private Dictionary<int, List<ObjectPoolItem>>	m_aPool		=	new Dictionary<int, List<ObjectPoolItem>>();

	/// <summary>
	/// 메모리 확보 시 삭제할 비활성 유닛 수
	/// </summary>
	[SerializeField] private int			m_iSecureNum				=	10;
	/// <summary>
	/// 적 프리팹 목록
	/// </summary>
	[SerializeField] private Object[]		m_alpEnemyPrefab			=	new Object[0];
	/// <summary>
	/// 적 프리팹 딕셔너리
	/// </summary>
	private Dictionary<string,int>			m_aEnemyPrefabDic			=	new Dictionary<string, int>();

	private void				Awake()
	{
		MakePrefabDic();
	}

	/// <summary>
	/// 가져오기
	/// </summary>
	/// <returns>유닛</returns>
	public	RALRITECUnit			Unit( int iUnitID )
	{
		RALRITECUnit	pReturn		=	null;
		TowerEnemyUnitData		unitData		=	DataReader.Instance.FindTowerEnemyUnit( iUnitID );
		if( unitData == null )
			return	pReturn;

		if( !m_aPool.ContainsKey( iUnitID ) )
			m_aPool[iUnitID]	=	new List<ObjectPoolItem>();

		List<ObjectPoolItem>	pItems	=	m_aPool[iUnitID];

		for( int i=0;i<pItems.Count;++i )
		{
			if( pItems[i].bActive )
				continue;

			pReturn		=	pItems[i].Activate();
			if( pReturn )
				break;
		}

		if( pReturn == null )
		{
			// The prefab is looked up by name through the dictionary built in Awake, so a Prefab
			// value that matches no array entry's name ends here with an error log and a null
			// result.
			Object		prefab		=	m_aEnemyPrefabDic.ContainsKey( unitData.Prefab ) ? m_alpEnemyPrefab[m_aEnemyPrefabDic[unitData.Prefab]] : null;
			if( prefab == null)
			{
				Debug.LogError( string.Format( "<Color=red>Fail to load object!!! : {1} - {0}</Color>", unitData.Prefab, unitData.ID ) );
				return	pReturn;
			}

			GameObject		instance	=	Instantiate( prefab ) as GameObject;
			if( instance == null)
			{
				SecureMemory();

				instance		=	Instantiate( prefab ) as GameObject;
				if( instance == null)
				{
					return	pReturn;
				}
			}

			EnemySc		pEnemy		=	instance.GetComponent<EnemySc>();
			// The EnemySc component, if present, is switched off on each new instance. The
			// RALRITECUnit is then taken from the object or its children, or added to the root if
			// none exists.
			if( pEnemy != null )
				pEnemy.enabled		=	false;

			pReturn		=	instance.GetComponentInChildren<RALRITECUnit>();
			if( pReturn == null )
				pReturn					=	instance.AddComponent<RALRITECUnit>();

			// New items are stored already marked active, so later calls to Unit skip them while
			// bActive stays true.
			pItems.Add( new ObjectPoolItem( iUnitID, pReturn, true ) );
		}

		if( pReturn != null )
			pReturn.gameObject.SetActive( true );

		return	pReturn;
	}

	/// <summary>
	/// 프리팹 사전 만들기
	/// </summary>
	private void				MakePrefabDic()
	{
		Object		prefab;
		for( int i=0;i<m_alpEnemyPrefab.Length;++i)
		{
			prefab		=	m_alpEnemyPrefab[i];
			// Null slots are skipped. For a duplicate name only the first index is kept, and the
			// others are logged as warnings.
			if( prefab == null )
				continue;
			else if( m_aEnemyPrefabDic.ContainsKey( prefab.name ) )
			{
				Debug.LogWarning( string.Format( "Duplicate tower mode enemy <Color=yellow>{0}</Color>", prefab.name ) );
				continue;
			}

			m_aEnemyPrefabDic.Add( prefab.name, i );
		}
	}

	/// <summary>
	/// 메모리 확보
	/// </summary>
	private void				SecureMemory()
	{
		Debug.Log( "<Color=yellow>TowerEnemyObjectPool::SecureMemory()</Color>" );

		//	비활성 유닛들 모으기
		List<ObjectPoolItem>	aReadyItems		=	new List<ObjectPoolItem>();
		ObjectPoolItem			item;
		foreach( var list in m_aPool.Values )
		{
			for( int i=0;i<list.Count;++i)
			{
				item				=	list[i];
				if( !item.bActive )
					aReadyItems.Add( item );
			}
		}
		//	오래된 순으로 정렬
		aReadyItems.Sort( ObjectPoolItem.SortByTick );

		//	비활성 유닛들 어느정도 삭제하기
		int		iDeleteCnt		=	m_iSecureNum <= aReadyItems.Count ? m_iSecureNum : aReadyItems.Count;
		// At most m_iSecureNum items are deleted. With the default 10 and 4 inactive items,
		// iDeleteCnt is 4.
		int		iIndex;
		for( int i=0;i<iDeleteCnt;++i )
		{
			item		=	aReadyItems[i];
			// The value Dispose returns is used as the pool key for removing the item from its
			// list.
			iIndex		=	item.Dispose();
			m_aPool[iIndex].Remove( item );
		}

		GC.Collect();
	}

	/// <summary>
	/// 기존 객체 전부 파괴
	/// </summary>
	public void					Empty()
	{
		// Every item is disposed whether active or not. The lists are cleared, but their keys stay
		// in the dictionary.
		foreach( var list in m_aPool.Values )
		{
			for( int i=0;i<list.Count;++i)
			{
				list[i].Dispose();
			}

			list.Clear();
		}
	}
}
