/*
 * Initialises Unity Ads on Awake and shows rewarded videos. StartVideoAd records the reward type
 * in CFtype before showing. When the result is Finished, the callback grants the reward for that
 * type, then resets CFtype to 0 for every result. IsRunning is therefore true from the show call
 * until the callback, except for type 0.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class adsManagerSc : MonoBehaviour
{
	private static adsManagerSc _Instance;
    public static adsManagerSc Instance 
    {	
    	get 
    	{		
			if( _Instance == null )
			{
    			_Instance = FindObjectOfType( typeof( adsManagerSc ) ) as adsManagerSc;
			}			
			return _Instance;			
		}		
	} 

	public int _Gold = 0;
	public int CFtype = 0;

    public bool IsRunning 
    { 
        get{ return CFtype > 0; }
    }

    
    ShowOptions _ShowOpt = new ShowOptions();

    //-----------------------------------------------------------------

    void Awake() 
    {
		string gameId = "UNITY_ADS_GAME_ID";
 		
		bool testMode = false;
	 
		Debug.Log(string.Format("<color=cyan>UnityAds Intitalize with AppID</color> {0})", gameId));
		
		Advertisement.Initialize(gameId, testMode);
		
		Debug.Log(string.Format("<color=green>UnityAds Intitalize result</color> = {0}", Advertisement.isInitialized));

        _ShowOpt.resultCallback = OnAdsShowResultCallBack;
    }

    


    //-----------------------------------------------------------------

    void OnAdsShowResultCallBack(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            GameManager.ProvideVideoAdReward(CFtype);
        }
        
        // Reset for skipped and failed results too, so a later StartVideoAd starts clean.
        CFtype = 0;
   }
    
	//-----------------------------------------------------------------

    public void StartVideoAd(int iType)
    {
        CFtype = iType;
		


        // All five entries name the same placement; iType must be 0..4 or indexing throws.
        string[] strZonePlacementIds = { "rewardedVideo", "rewardedVideo", "rewardedVideo", "rewardedVideo", "rewardedVideo" };
        
        Debug.Log("Call Advertisement.Show() : " + strZonePlacementIds[CFtype]);
        Advertisement.Show(strZonePlacementIds[CFtype], _ShowOpt);
      
    }
}
