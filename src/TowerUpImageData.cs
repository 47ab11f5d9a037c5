using UnityEngine;
using System;
using System.IO;
using System.Text;

/// <summary>
/// One tower upgrade row: the target, a name id, and two integer apply values.
/// </summary>
public class TowerUpImageData
{
	public	int				ID;					//	단위 정보
	public	int				iTarget;			//	갱신 대상
	public	int				iName;				//	이름
	public	int				iApplyStep;			//	변경되는 수치
	public	int				iApplyRef;			//	변경되는 수치
	
	public TowerUpImageData()
	{
		ID				= 0;
		iTarget			= 0;
		iName			= 0;
		iApplyStep		= 0;
		iApplyRef		= 0;
	}

	///<summary>
	/// Copy Contructor
	///</summary>
	public TowerUpImageData(TowerUpImageData data_)
	{
		ID				= data_.ID;					//	단위 정보
		iTarget			= data_.iTarget;			//	갱신 대상
		iName			= data_.iName;				//	이름
		iApplyStep		= data_.iApplyStep;			//	변경되는 수치
		iApplyRef		= data_.iApplyRef;			//	변경되는 수치
	}

	#region Static Method

	///<summary>
	/// Static Method
	///</summary>
	public static int ReadTable(int			iCurCount,
								int			iDataAmount,
								int			iReadAmount,
						 ref	BinaryReader rReader,
								Action<TowerUpImageData> lpCallBack)
	{
		int iLoadCount = 0;

		while (iCurCount < iDataAmount)
		{
			TowerUpImageData spData = new TowerUpImageData();

			spData.ID			= Convert.ToInt32(rReader.ReadString());	//	단위 정보
			spData.iTarget		= Convert.ToInt32(rReader.ReadString());	//	갱신 대상
			spData.iName		= Convert.ToInt32(rReader.ReadString());	//	이름
			spData.iApplyStep	= Convert.ToInt32(rReader.ReadString());	//	변경되는 수치
			spData.iApplyRef		= Convert.ToInt32(rReader.ReadString());	//	변경되는 수치
			
			// The callback gets a new object each time, so it can keep the reference.
			lpCallBack(spData);

			// 다음거 처리
			++iCurCount;

			// 읽기 갯수 너머면 빠져 나간다.
			if (++iLoadCount >= iReadAmount)
			{
				break;
			}
		}

		return iCurCount;
	}

	public static void DebugLog(TowerUpImageData data_)
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("========================");
		builder.Append("\nID : " + data_.ID);
		builder.Append("\niTarget : " + data_.iTarget);
		builder.Append("\nstrName : " + data_.iName);
		builder.Append("\niApplyStep : " + data_.iApplyStep);
		builder.Append("\niApplyRef : " + data_.iApplyRef);
		builder.Append("\n========================");
		
		Debug.Log(builder.ToString());
	}
		
	#endregion // Static Method
}
