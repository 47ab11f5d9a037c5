// The tables and texts load through DataReader and LocaleManager as the game calls them.
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void EveryTableReadsToTheEndOfTheFile()
	{
		EngineHost.Reset();
		DataReader lpReader = new GameObject("DataReader").AddComponent<DataReader>();
		lpReader.SetData();

		Assert.True(lpReader.mDataLoaded);
		Assert.Equal(200, lpReader.EnemyDataList.Count);
		Assert.Equal(111, lpReader.WeaponDataList.Count);
		Assert.Equal(6, lpReader.aPDSkillList.Count);
		// The last table's last row: a table misread before it shifts every field after it.
		CostumeSetExData lpLast = lpReader.aCostumeSetExList[lpReader.aCostumeSetExList.Count - 1];
		Assert.Equal(40001, lpLast.iID);
		Assert.Equal(1002, lpReader.aCostumeSetExList[1].iCategory);
		Assert.Equal(500, lpLast.iPrice);
	}
}
