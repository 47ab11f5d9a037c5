/*
 * Keeps a static cache of store SKU details on Android. RequestSKUDetail builds a JSON request
 * with GenRequestSKUDetailParam and passes it to the running Unity activity, and the call itself
 * returns no details. The answer arrives later as a JSON string in OnRsultSKUDetail, which
 * rebuilds the cache that FindData reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class CashStoreScriptsHelper : MonoBehaviour
{
    

    /// <summary>
    /// Keyed by SKU, and replaced as a whole by OnRsultSKUDetail only after a complete parse
    /// succeeds.
    /// </summary>
    private static Dictionary<string, SKUDetailData> s_aSKUDetailData = new Dictionary<string, SKUDetailData>();

    /// <summary>
    /// Returns null for an unknown SKU, which includes any lookup made before a result has arrived.
    /// </summary>
    public static SKUDetailData FindData(string strSKU)
    {
        SKUDetailData kSKUData;
        if (s_aSKUDetailData.TryGetValue(strSKU, out kSKUData))
            return kSKUData;    //. success to find
        else
            return null;
    }

    public static bool RequestSKUDetail(string[] astrSKU)
    {
        AndroidJavaObject mainActivity = null;
        AndroidJavaObject currentActivity= null;

        // Attaches the calling thread to the JVM before any Java object is touched.
        AndroidJNI.AttachCurrentThread();
        mainActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        if (mainActivity != null)
        {
            Debug.Log("Success to find com.unity3d.player.UnityPlayer");

            // UnityPlayerActivity
            currentActivity = mainActivity.GetStatic<AndroidJavaObject>("currentActivity");

            if (currentActivity != null)
            {
                Debug.Log("Success to find currentActivity");

                string strClassName = "com.briravio.htv.MainActivity";
                Debug.Log("Success to find " + strClassName);

                string strJsonParam = GenRequestSKUDetailParam(astrSKU).ToString();
                // Invokes the Java method RequestSKUDetails on the current activity with the
                // serialized request.
                currentActivity.Call("RequestSKUDetails", strJsonParam);

                return true;
            }
        }
        return true;
    }

    public static void OnRsultSKUDetail(string strListJson)
    {
        // Builds into a new dictionary, so an exception partway through the list leaves the
        // previous cache untouched.
        Dictionary<string, SKUDetailData> Hash_SKUData = new Dictionary<string, SKUDetailData>();
        try
        {
            JSONObject jsonList = new JSONObject(strListJson, -2, false, false);
            List<JSONObject> list = jsonList["LIST"].list;

            SKUDetailData data;
            for (int i = 0; i < list.Count; i++)
            {
                data = new SKUDetailData(list[i]);

                // Entries with an empty SKU are skipped, and for a repeated SKU the first entry is
                // kept.
                if (!string.IsNullOrEmpty(data.strSku))
                {
                    if (Hash_SKUData.ContainsKey(data.strSku))
                        continue;
                    Hash_SKUData[data.strSku] = data;
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("CashStoreScriptsHelper.OnRsultSKUDetail() is Filed :: {0}", e.Message));
            return;
        }
        s_aSKUDetailData.Clear();
        s_aSKUDetailData = Hash_SKUData;
    }

    public static JSONObject GenRequestSKUDetailParam(string[] astrSKU)
    {
        // Produces an object with PK set to the store's Android public key and LIST holding the
        // SKUs in order. For example, input a and b gives LIST [a, b], and an empty array gives an
        // empty LIST.
        JSONObject jsonParam = new JSONObject();

        jsonParam.AddField("PK", Soomla.Store.StoreSettings.AndroidPublicKey);

        JSONObject jsonList = new JSONObject();
        for (int i = 0; i < astrSKU.Length; i++)
        {
            jsonList.Add(astrSKU[i]);
        }
        jsonParam.AddField("LIST", jsonList);

        return jsonParam;
    }
}
