/*
 * Holds one product's store listing, read from JSON, and both constructors, one taking a raw
 * string and one taking a parsed JSONObject, fill the fields through FromJson.
 */
using UnityEngine;



public class SKUDetailData
{
    public string   strSku              = string.Empty;
    public string   strType             = string.Empty;
    public string   strPrice            = string.Empty;
	public long		lPriceAmountMicros	 = 0;
    public string   strPriceCurrencyCode= string.Empty;
    public string   strTitle            = string.Empty;
    public string   strDescription      = string.Empty;

    public SKUDetailData(string strJson)
    {
        FromJson(new JSONObject(strJson, -2, false, false));
    }
    
    public SKUDetailData(JSONObject pJson)
    {
        FromJson(pJson);
    }
    
    public void FromJson(JSONObject pJson)
    {
        
        // Every field is overwritten from its own key, so calling FromJson again refreshes an
        // existing instance.
        strSku                  = pJson.GetStringValue("productId");
        strType                 = pJson.GetStringValue("type");
        strPrice                = pJson.GetStringValue("price");
		// The number is cast to long, so any fractional part is dropped.
		lPriceAmountMicros      = (long)pJson.GetNumberValue("price_amount_micros");
        strPriceCurrencyCode    = pJson.GetStringValue("price_currency_code");
        strTitle                = pJson.GetStringValue("title");
        strDescription          = pJson.GetStringValue("description");
    }
   

}//SKUDetailData
