/*
 * Supplies the Google Play details that the shared mobile store payment flow asks for: the
 * receipt's payload, the platform name, a prefixed transaction id and the payment method id.
 */
using System;
using UnityEngine;

/// <summary>
/// Google Play payment system.
/// </summary>
public class GoogleSStorePaymentSystem : MobileStorePaymentSystem
{
    protected override string GetPayload(string receiptString)
    {
        GoogleReceipt receipt = null;
        try
        {
            receipt = new GoogleReceipt(receiptString);
        }
        catch (Exception ex)
        {
            Debug.LogError("Google Play receipt parse error: " + ex);
        }

        // A receipt that fails to parse is logged and gives a null payload instead of throwing.
        return receipt == null ? null : receipt.Payload;
    }

    protected override string GetPlatformName()
    {
        return "android";
    }

    protected override string GetInternalTxnId(string externalTxnId)
    {
        // Prefixes the store's transaction id, so "12345" becomes "gp.12345".
        return string.Format("gp.{0}", externalTxnId);
    }

    public override int GetPaymentMethodId()
    {
        return (int)ePaymentMethod.GooglePlay;
    }
}
