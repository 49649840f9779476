// Stand-in for GoogleReceipt, the Google Play receipt reader the game uses as outside code beside Unity IAP (not served by any registry): parses the receipt string Unity IAP gives a Product.
using System;
using Newtonsoft.Json.Linq;

/// <summary>
/// A Unity IAP receipt is {"Store":..., "TransactionID":..., "Payload":...}; for Google Play the
/// payload is itself JSON {"json": purchase data, "signature": ...} and the purchase data holds
/// the orderId. Throws when the receipt is missing or not in that form.
/// </summary>
public class GoogleReceipt
{
    public GoogleReceipt(string receipt)
    {
        if (string.IsNullOrEmpty(receipt))
            throw new ArgumentException("The receipt is empty", "receipt");

        JObject unified = JObject.Parse(receipt);
        TransactionId = (string)unified["TransactionID"];
        Payload = (string)unified["Payload"];
        if (Payload == null)
            throw new FormatException("The receipt has no Payload");

        JObject payload = JObject.Parse(Payload);
        string purchaseData = (string)payload["json"];
        if (purchaseData == null)
            throw new FormatException("The receipt payload has no purchase data");
        OrderId = (string)JObject.Parse(purchaseData)["orderId"];
    }

    public string TransactionId { get; private set; }

    public string OrderId { get; private set; }

    public string Payload { get; private set; }

    /// <summary>Google Play's test purchases carry no order id.</summary>
    public bool IsTestPurchase()
    {
        return string.IsNullOrEmpty(OrderId);
    }
}
