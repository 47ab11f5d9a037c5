/*
 * Wraps one pooled unit with its group code and the time it was last activated. Activate shows the
 * unit and stamps the current UTC tick. SortByTick orders items so that the least recently
 * activated comes first. Dispose destroys the unit and hands back the group code.
 */
using System;
using UnityEngine;

public class ObjectPoolItem
{
	protected long m_lLastUseTick;
	
	protected RALRITECUnit m_lpUnit;
	
	/// <summary>
	/// -1 is the group code of an item built with the default constructor.
	/// </summary>
	protected int m_iGroupCode = -1;
	
	public ObjectPoolItem() 
	{
		m_lLastUseTick = 0;
		m_lpUnit = null;
	}

	public ObjectPoolItem(int iGroupCode, RALRITECUnit pUnit, bool bActive)
	{
		m_iGroupCode = iGroupCode;
		m_lpUnit = pUnit;
		
		if(bActive == true)
		{
			Activate();
		}
	}

	public bool bActive { get{ return m_lpUnit ? m_lpUnit.gameObject.activeSelf : false; } }
	public long lLastUseTick { get{ return m_lLastUseTick; } }
	public int iGroupCode { get{ return m_iGroupCode; } }

	//다시금 유니티에 붙여진다.
	public RALRITECUnit Activate( )
	{
		if( !m_lpUnit )
		{
			Debug.LogError("<Color=red>Null Object In ObjectPool!!!!!</Color>");
			return null;
		}
		m_lpUnit.gameObject.SetActive(true);
		m_lLastUseTick = DateTime.UtcNow.Ticks;
		return m_lpUnit;
	}
	
	public int Dispose( ) 
	{
		// After this the item holds no unit, so bActive reads false and Activate logs an error and
		// returns null.
		m_lpUnit.gameObject.SetActive(false);
		GameObject.Destroy( m_lpUnit.gameObject );
		m_lpUnit = null;
		return iGroupCode;	
	}

	public static int SortByTick(ObjectPoolItem a, ObjectPoolItem b)
	{
		return a.lLastUseTick.CompareTo(b.lLastUseTick);
	}
}
