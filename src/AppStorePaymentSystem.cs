#if UNITY_IOS
using System;
using Assets.Scripts.Core;
using UnityEngine;

/// <summary>
/// Apple App Store payment system
/// </summary>
public class AppStorePaymentSystem : MobileStorePaymentSystem
{
    protected override string GetPayload(string receiptString)
    {
        AppStoreReceipt receipt = null;
        try
        {
            receipt = new AppStoreReceipt(receiptString);
        }
        catch (Exception ex)
        {
            Debug.LogError("TrackIOSPurchase parse receipt error: " + ex);
        }
        
        string payload = receipt == null ? null : receipt.Payload;
        return payload;
    }

    protected override string GetPlatformName()
    {
        return "ios";
    }

    protected override string GetInternalTxnId(string externalTxnId)
    {
        return string.Format("gc.{0}", externalTxnId);
    }

    public override int GetPaymentMethodId()
    {
        return (int)ePaymentMethod.AppStore;
    }
}
#endif
