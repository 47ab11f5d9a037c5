/*
 * Talks to a cross-promotion web service using the Android ID as user key. Start sets that key,
 * then posts GameStart and GetList. Each request carries an eWebText code that OnLoadWebText uses
 * to dispatch the pipe-separated reply. List entries become adItem objects, with icons loaded from
 * persistentDataPath or downloaded under code 10000 plus index and saved there. A Click reply
 * opens the returned URL. Resuming while the promotion popup is open asks for a reward and adds
 * half the reported amount to the user's jewels.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic; 
using System.Linq;
using System.IO;
 
 

public class csCrossShock : MonoBehaviour {
	public string AppKey = "CROSSSHOCK_APP_KEY";
	private string UserKey = "SampleUser";

  

	private string WebResult = string.Empty;
    /// <summary>
    /// Both base URLs come from the environment variable when set, otherwise from the default host;
    /// they are fixed when the component is created.
    /// </summary>
    private string BaseIconUrl = (System.Environment.GetEnvironmentVariable("CROSSSHOCK_URL") ?? "http://crossshock.com") + "/Icon";
    private string BaseUrl = (System.Environment.GetEnvironmentVariable("CROSSSHOCK_URL") ?? "http://crossshock.com:9696") + "/Client/";
    
    public List<adItem> AdList = new List<adItem>();
	private static csCrossShock _Instance;
	public static csCrossShock Instance 
	{
		get {

			if (_Instance == null) 
			{					
				_Instance = FindObjectOfType (typeof(csCrossShock)) as csCrossShock;


			}			
			return _Instance;			
		}		
	} 

	//-------------------------------------------------------------------------------

	public enum eWebText
	{

		_Error		= 0,

		_Click		= 1,
		_Done		= 2,

		_GetReward	= 3,
		_GetList	= 4,
        _GameFeed   = 5,
        _RankingFeed = 6,
        /// <summary>
        /// Base for icon requests: the code is 10000 plus a list index, and OnLoadWebTexture
        /// subtracts 10000 to find the item.
        /// </summary>
        _ADTexture = 10000

	}

	//-------------------------------------------------------------------------------


	public IEnumerator iLoadWebTexture(int ReturnIndex, string TextureUrl)
    {
		WWW www = new WWW(TextureUrl);		
        yield return www;	
		if (www.error == null) 
		{						
			OnLoadWebTexture(true, ReturnIndex, www.texture);
		}
		else
		{	
			OnLoadWebTexture(false, ReturnIndex, null);
		}
		www.Dispose();
	}

	

	public IEnumerator iLoadWebText(int ReturnIndex, string TextureUrl, WWWForm wform)
    {
		WWW www = new WWW(TextureUrl, wform);		
		yield return www;	
		if (www.error == null) 
		{						
			// The body is decoded as UTF-8 and trimmed; on failure the error text is passed
			// instead, with Sucess false.
			OnLoadWebText(true, ReturnIndex, System.Text.Encoding.UTF8.GetString(www.bytes).Trim());
		}
		else
		{	
			OnLoadWebText(false, ReturnIndex, www.error);		
		}
		www.Dispose();
	}


	/// <summary>
	/// Uses Android JNI to replace the default UserKey with the device's android_id; Start calls it
	/// before any request because BaseData reads UserKey.
	/// </summary>
	private  void GetAndroid_ID()
	{
	
		AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>( "currentActivity");
		AndroidJavaObject contentResolver = ca.Call<AndroidJavaObject>("getContentResolver");
		AndroidJavaClass secure = new AndroidJavaClass ("android.provider.Settings$Secure");
		UserKey = secure.CallStatic<string> ("getString", contentResolver, "android_id");


	}

	void Start()
	{			
		GetAndroid_ID ();

		// GameStart is sent with the _GetList code, so its reply is handled like a list reply.
		Get_GameStart();
		Get_GetList();
	}
	

	public void OnApplicationPause(bool pause) 
	{ 
		if (pause)
		{

		}
		else if ( GameManager.popup == Popup.CrossShockPopup)
		{
			PopupControl.Instance.PopupDestroy();
			Get_RewardCheck(1);
		}
	}

 
	private void OnLoadWebTexture(bool Sucess, int ReturnIndex, object ReturnValue)
	{		
		eWebText ReturnText = (eWebText)ReturnIndex;
		
		if (Sucess == false)
		{ 
			Debug.Log ("[Error] OnLoadWebTexture:" + ReturnText);
			return;
		}
			
		// Example: code 10003 selects AdList[3], whose icon is written under its IconName and then
		// assigned to the item.
		string FileName  = Application.persistentDataPath + "/" + AdList[ReturnIndex - 10000].IconName; 
	
		SaveTextureFile ( FileName,( ReturnValue as Texture2D ) );

		AdList[ReturnIndex - 10000].Texture = ( ReturnValue as Texture2D );

	}

    public static void SaveTextureFile(string fileName, Texture2D SaveImage)
    {
        byte[] bytes = SaveImage.EncodeToPNG();
        File.WriteAllBytes(fileName, bytes);
    }

    public static Texture2D LoadTextureFile(string fileName)
    { 
		// The 4x4 size is only a starting point: LoadImage resizes the texture to the image, and
		// the method returns null if the bytes do not decode.
		Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
		byte[] bytes = File.ReadAllBytes(fileName);
		if (!texture.LoadImage(bytes))
		{
			return null;
		}
		return texture;
    }


	private void OnLoadWebText(bool Sucess, int ReturnIndex, object ReturnValue)
	{
        string ResultText = (string)ReturnValue;

		eWebText ReturnText = (eWebText)ReturnIndex;

		ResultText = ResultText.Trim ();
		// Kept even for failed requests, before the early return.
		WebResult = ResultText;

		
		if (Sucess == false)
			return;

		

		string[] ResultList = ResultText.Split('|');

		switch (ReturnText) 
		{
			case eWebText._GetList:

                // When the first field is anything but "0", the list is rebuilt from the remaining
                // fields; otherwise the existing list is kept.
                if (ResultList[0] != "0")  // 초기화
                {
                    AdList.Clear();
                    for (int i = 1; i < ResultList.Count(); i++)
                    {
                        // Fields shorter than 5 characters after trimming are skipped.
                        if (ResultList[i].Trim().Length < 5)
                            continue;

                        AdList.Add(new adItem(ResultList[i]));


                        string FileName = Application.persistentDataPath + "/" + AdList[AdList.Count() - 1].IconName;
                        if (File.Exists(FileName) == false)
                        {
                            // Requests the icon with i - 1, the field's position after the header
                            // field.
                            RevEventImage(i - 1, AdList[AdList.Count() - 1].IconName);
                        }
                        else
                        {
                            AdList[AdList.Count() - 1].Texture = LoadTextureFile(FileName);
                        }
                    }
                }
				break;

			case eWebText._Click:

				// The second field of a click reply is the URL to open.
				Application.OpenURL(ResultList[1]);
				break;

			case eWebText._GetReward: 
				 
				// Example: "1|10" adds 10 / 2 = 5 jewels and shows 5; integer division rounds
				// down, so "1|7" adds 3.
				if (ResultList[0] == "1" && ResultList[1] != "0")
				{
					int Goods = int.Parse(ResultList[1]);
                    Goods = Goods / 2;
					UserData.GameData.UserJewel += Goods;
					FontManager.Instance.CreateFont(0, 5, Goods.ToString(), true);
				}
				else
				{
					Debug.Log("1 : " + ResultList[0] + " | 2 : " + ResultList[1]);
				}
 
				break;

		}

	}

    public void RevEventImage(int index, string FileName)
    {		
        StartCoroutine(iLoadWebTexture(10000+index, BaseIconUrl + "/" + FileName));
	}

	/// <summary>
	/// Every request form carries UserKey and AppKey.
	/// </summary>
	public void BaseData(WWWForm wform)
    {		
        wform.AddField("UserKey", UserKey);
        wform.AddField("AppKey", AppKey);
	}

	public void Get_GetList()
    {
        WWWForm wform = new WWWForm();
		BaseData(wform );
        StartCoroutine(iLoadWebText((int)eWebText._GetList, BaseUrl + "GetList.aspx", wform));


	}


	public void Get_GameStart()
    {
        WWWForm wform = new WWWForm();
		BaseData(wform );
		StartCoroutine(iLoadWebText((int)eWebText._GetList, BaseUrl + "GameStart.aspx", wform));
	}


	public void Get_Click(string DestAppKey)
    {
        WWWForm wform = new WWWForm();
		BaseData(wform );
        wform.AddField("DestAppKey", DestAppKey);
		        
		StartCoroutine(iLoadWebText((int)eWebText._Click, BaseUrl + "Click.aspx", wform));

	}


	public void Get_RewardCheck(int RewardClear)
    {		
        WWWForm wform = new WWWForm();
		BaseData(wform );
		wform.AddField("RewardClear", RewardClear);
		StartCoroutine(iLoadWebText((int)eWebText._GetReward, BaseUrl + "RewardCheck.aspx", wform));
	}

    public void Get_GameFeed(int FeedType, string GameFeed)
    {
        WWWForm wform = new WWWForm();
        BaseData(wform );
        wform.AddField("GameFeed", GameFeed);
        StartCoroutine(iLoadWebText((int)eWebText._GameFeed, BaseUrl + "GameFeed.aspx", wform));
    }

    public void Get_RankingFeed(int RankingFeed)
    {
        WWWForm wform = new WWWForm();
        BaseData(wform );
        wform.AddField("RankingFeed", RankingFeed);
        StartCoroutine(iLoadWebText((int)eWebText._RankingFeed, BaseUrl + "RankingFeed.aspx", wform));
    }

}
 
/// <summary>
/// One promoted app parsed from an '&amp;'-separated record in the order Name, AppKey, IconName,
/// Introduce, reward. Fewer than five fields, or a non-numeric reward, makes the constructor throw.
/// Texture is filled in later by csCrossShock, and a_Detail is not set here.
/// </summary>
public class adItem
{
	
    public string Name;
    public string AppKey;
    public string IconName;
    public string Introduce;
    public string a_Detail;
    public int a_Reward;

    public Texture2D Texture;

	public adItem(string data)
	{
        string[] DataList = data.Split('&');

        Name = DataList[0];
        AppKey = DataList[1];
        IconName = DataList[2];
        Introduce = DataList[3];
        a_Reward = int.Parse(DataList[4]);
	}
}
