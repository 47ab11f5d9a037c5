/*
 * Lazily created singleton that lasts across scene loads and forwards game events and purchases to
 * the GoogleAnalytics component. Instance first looks for an existing handler in the scene.
 * Otherwise it instantiates the Prefab/GoogleAnalyticsObject resource and takes the handler
 * component from the copy. Each NotifyEvent overload builds a GAEvent from the fields it receives,
 * adds it to GoogleAnalytics.instance and dispatches right after adding. Purchases follow the same
 * add-then-dispatch path.
 */
using System;
using UnityEngine;

public class RALRITECGoogleAnalyticsHandler : MonoBehaviour {
    static private RALRITECGoogleAnalyticsHandler _Instance = null;

    static public RALRITECGoogleAnalyticsHandler Instance {
        get {
            if (_Instance == null) Launch();
            return _Instance;
        }
    }

    static public void Launch() {
        _Instance = GameObject.FindObjectOfType(typeof(RALRITECGoogleAnalyticsHandler)) as RALRITECGoogleAnalyticsHandler;
        if (_Instance == null) {
            Debug.Log("##### GoogleAnalytics - Generate event handler object!!!");
            UnityEngine.Object lpBMTVGALoadedObject = Resources.Load("Prefab/GoogleAnalyticsObject");
            if (lpBMTVGALoadedObject) {
                GameObject lpBMTVGAObject = (GameObject)(UnityEngine.Object.Instantiate(lpBMTVGALoadedObject));
                if (lpBMTVGAObject) {
                    lpBMTVGAObject.name = "GoogleAnalyticsObject";
                    // The prefab must already carry this handler as a component. If it does not,
                    // _Instance stays null, the copy is not kept across scenes, and Instance
                    // returns null.
                    _Instance = lpBMTVGAObject.GetComponent<RALRITECGoogleAnalyticsHandler>();
                    if (_Instance) DontDestroyOnLoad(lpBMTVGAObject);
                }
            }
        }
    }


    void Awake () {
    }

    public void NotifyEvent(string category, string action) {
        GAEvent lpEvent = new GAEvent(category, action);
        GoogleAnalytics.instance.Add(lpEvent);
        GoogleAnalytics.instance.Dispatch();
    }

    public void NotifyEvent(string category, string action, string label) {
        GAEvent lpEvent = new GAEvent(category, action, label);
        GoogleAnalytics.instance.Add(lpEvent);
        GoogleAnalytics.instance.Dispatch();
    }

    public void NotifyEvent(string category, string action, string label, int opt_value) {
        GAEvent lpEvent = new GAEvent(category, action, label, opt_value);
        GoogleAnalytics.instance.Add(lpEvent);
        GoogleAnalytics.instance.Dispatch();
    }

    public void NotifyEvent(GALevel level, string category, string action, string label) {
        GAEvent lpEvent = new GAEvent(level, category, action, label);
        GoogleAnalytics.instance.Add(lpEvent);
        GoogleAnalytics.instance.Dispatch();
    }

    /// <summary>
    /// Builds a purchase item from the SKU, product name and decimal price, then sends it the same
    /// way as events.
    /// </summary>
    public void NotifyInAppPurchae(string sku, string productName, decimal price) {
        Debug.Log("##### Google Analytics - NotifyInAppPurchae()");
        GAPurchaseItem item = new GAPurchaseItem(sku, productName, price);
        GoogleAnalytics.instance.Add(item);
        GoogleAnalytics.instance.Dispatch();
    }
}
