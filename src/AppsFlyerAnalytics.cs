/*
 * Unity component that reports level and purchase events to the AppsFlyer SDK, and Start plus
 * every public method return at once when _disabled is set. Start configures the SDK from
 * serialized fields, then reads the device's Android ID through the Java bridge and passes it to
 * the SDK. A store Product purchase is reported only when its receipt parses as a GoogleReceipt
 * that is not a test purchase. The overload that takes a product ID, revenue and currency reports
 * without any receipt check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class AppsFlyerAnalytics : MonoBehaviour {
    [SerializeField] bool _disabled;
    [SerializeField] string _appsFlyerDevKey;
    [SerializeField] string _appleAppId;
    [SerializeField] string _androidPackageName;
    [SerializeField] bool _debugMode;

    void Start() {
        if (_disabled)
            return;
        
        AppsFlyer.setAppsFlyerKey(_appsFlyerDevKey);
        AppsFlyer.setIsDebug(_debugMode);

        AppsFlyer.setAppID(_androidPackageName);
        AppsFlyer.init(_appsFlyerDevKey);

        string android_id = GetAndroidId();
        Debug.Log("APPS FLYER ANDROID ID = " + android_id);
        AppsFlyer.setAndroidIdData(android_id);
    }

    public void TrackLevelAchieved(int level) {
        if (_disabled)
            return;

        // Level events are sent only for levels that ShouldTrackLevel accepts.
        if (!ShouldTrackLevel(level))
            return;
        
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("af_level", level.ToString());
        AppsFlyer.trackRichEvent("af_level_achieved", eventValue);
    }

    public void TrackPurchase(Product product) {
        if (_disabled)
            return;
        
        Dictionary<string, string> purchaseDetails = new Dictionary<string, string>();
        // Revenue is the localized price converted to float and formatted with the current
        // culture.
        purchaseDetails.Add("af_revenue", Convert.ToSingle(product.metadata.localizedPrice).ToString());
        purchaseDetails.Add("af_content_id", product.definition.id);
        purchaseDetails.Add("af_currency", product.metadata.isoCurrencyCode);
        // Each reported purchase counts as a single unit.
        purchaseDetails.Add("af_quantity", "1");

        // A null receipt (parse failure) or a test purchase ends the method without sending
        // anything, so only validated purchases are reported, each with its receipt and order IDs.
        var receipt = GetGoogleReceipt(product);
        if (receipt != null && !receipt.IsTestPurchase()) {
            purchaseDetails.Add("af_validated", "true");
            purchaseDetails.Add("af_receipt_id", receipt.TransactionId);
            purchaseDetails.Add("af_order_id", receipt.OrderId);
        }
        else
            return;

        AppsFlyer.trackRichEvent("af_purchase", purchaseDetails);
    }

    public void TrackPurchase(string productId, float revenue, string currency) {
        if (_disabled)
            return;
        
        Dictionary<string, string> purchaseDetails = new Dictionary<string, string>();
        purchaseDetails.Add("af_revenue", revenue.ToString());
        purchaseDetails.Add("af_content_id", productId);
        purchaseDetails.Add("af_currency", currency);
        // Same parameter keys as the Product overload, but without the validation fields.
        purchaseDetails.Add("af_quantity", 1.ToString());
        
        AppsFlyer.trackRichEvent("af_purchase", purchaseDetails);
    }

    public void TrackCustomEvent(string eventName, string eventValue) {
        if (_disabled)
            return;
        
        Dictionary<string, string> customEvent = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent(eventName, customEvent);
    }

    /// <summary>
    /// Parses product.receipt into a GoogleReceipt; any exception is logged and null is returned,
    /// which TrackPurchase treats as a purchase not to report.
    /// </summary>
    GoogleReceipt GetGoogleReceipt(Product product) {
        string receipt = product.receipt;
        GoogleReceipt parsedReceipt = null;
        try {
            parsedReceipt = new GoogleReceipt(receipt);
        }
        catch (Exception e) {
            Debug.LogError("TrackAndroidPurchase parse receipt error: " + e);
        }
        return parsedReceipt;
    }

    /// <summary>
    /// Gets the ContentResolver of Unity's current activity and queries Settings.Secure for the
    /// android_id string through JNI, so this needs the Android Java runtime.
    /// </summary>
    string GetAndroidId() {
        AndroidJavaClass clsUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject objResolver = objActivity.Call<AndroidJavaObject>("getContentResolver");

        AndroidJavaClass clsSecure = new AndroidJavaClass("android.provider.Settings$Secure");
        return clsSecure.CallStatic<string>("getString", objResolver, "android_id");
    }

    bool ShouldTrackLevel(int level) {
        return false;
    }
}
