using UnityEngine;

/// <summary>
/// ITS 모드 클리어 정보
/// </summary>
[System.Serializable]
public class TowerModeClearInfo
{
	public int	iStage;				///< 클리어한 스테이지
	public long	lTicks;				///< 클리어에 걸린 총 시간
	public int	iNumSlayUnit;		///< 잡은 유닛 수

	/// <summary>
	/// 깊은 복사
	/// </summary>
	/// <param name="pSource"></param>
	public void		CopyFrom( TowerModeClearInfo pSource )
	{
		iStage			=	pSource.iStage;
		lTicks			=	pSource.lTicks;
		iNumSlayUnit	=	pSource.iNumSlayUnit;
	}

	/// <summary>
	/// 클리어 정보 초기화
	/// </summary>
	private void Clear()
	{
		iStage			=	0;
		lTicks			=	0;
		iNumSlayUnit	=	0;
	}
}
