/*
 * Picks three distinct pet IDs by weighted random rolls and stores their PetDataList indexes in
 * UserData.GameData.PetShopID. Awake empties both lists, and Init must fill Petlist before
 * RandomClick runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gacha : MonoBehaviour {
	private static Gacha _Instance;
	public static Gacha Instance{
		get{
			if(_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(Gacha)) as Gacha;
			}
			return _Instance;
		}
	}
	
	public List<GachList> Petlist = new List<GachList>();
	
	public List<int> PetTempList = new List<int>();
	
	public class GachList
	{
		public int ID;
		public int Probability;
	}
	
	void Awake(){
		Petlist = new List<GachList>();
		
		PetTempList = new List<int>();
	}
	
	public void Init(){
		// The loop counts PetDataList entries but reads GachaDataList, so GachaDataList needs at
		// least that many entries.
		for(int i=0;i<DataReader.Instance.PetDataList.Count;i++){
			GachList Data = new GachList();
			Data.ID = DataReader.Instance.GachaDataList[i].PetID;
			Data.Probability = DataReader.Instance.GachaDataList[i].Probability;
			
			Petlist.Add(Data);
		}
		
		// Sorting ascending and then reversing tries pets with a higher Probability first.
		Petlist.Sort(delegate(GachList a, GachList b) {
			return a.Probability.CompareTo(b.Probability);
		});
		Petlist.Reverse();
	}
	
	public void RandomClick()
	{
		PetTempList.Clear();
		int CheckNum = 0;
		int RandomNum = 3;
		if( RandomNum > 0 )//가챠는 활성화된 Pet만 선택할수있다!!
		{
			// The scan keeps cycling through Petlist, wrapping to 0, until three distinct usable
			// IDs are accepted.
			while( PetTempList.Count < RandomNum )
			{
				if( DataReader.Instance.PetCanUseByIndex(Petlist[CheckNum].ID) )
				{
					// The roll is 0 to 10000 inclusive. A Probability of 2500 passes on 2500 of
					// the 10001 possible rolls.
					int Probability = Random.Range(0,10001);
					
					bool bCheck = true;
					
					if( Probability < Petlist[CheckNum].Probability )
					{
						if( PetTempList.Count == 0 )
						{
							bCheck = true;
						}
						else
						{
							for(int j=0;j<PetTempList.Count;j++){
								if( PetTempList[j] == Petlist[CheckNum].ID ){
									bCheck = false;
									break;
								}
							}
						}
					}
					else
					{
						bCheck = false;
					}
					
					if( bCheck )
					{
						PetTempList.Add(Petlist[CheckNum].ID);
					}
				}
				
				CheckNum++;
				if( CheckNum >= Petlist.Count ){CheckNum = 0;}
			}
		}
		
		UserData.GameData.PetShopID.Clear();
		for(int i=0;i<PetTempList.Count;i++){
			for(int j=0;j<DataReader.Instance.PetDataList.Count;j++){
				// Each chosen ID adds the index of every PetDataList entry whose first pData ID
				// matches it.
				if( PetTempList[i] == DataReader.Instance.PetDataList[j].pData[0].ID ){
					UserData.GameData.PetShopID.Add(j);
				}
			}
		}
	}
}
