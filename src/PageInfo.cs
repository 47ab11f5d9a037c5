/*
 * Holds a current and total page count and lets a caller replace both while learning whether
 * either value actually changed.
 */
using UnityEngine;

public struct PAGEINFO
{
	public int iCurrent;
	public int iTotal;
	
	public PAGEINFO(int iCurParam, int iTotalParam)
	{
		iCurrent	= iCurParam;
		iTotal		= iTotalParam;
	}
	
	public bool Change(PAGEINFO pNew)
	{
		if( this.iCurrent == pNew.iCurrent &&
		   this.iTotal == pNew.iTotal)
		{
			return false;
		}
		
		this.iCurrent	= pNew.iCurrent;
		this.iTotal		= pNew.iTotal;
		
		return true;
	}
}
