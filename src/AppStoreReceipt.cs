#if UNITY_IOS
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Parse output json receipt
/// </summary>
public class AppStoreReceipt
{
    public string Payload { get; private set; }
    public string TransactionId { get; private set; }

    public AppStoreReceipt(string receiptString)
    {
        JSONNode node = JSON.Parse(receiptString);
        var store = (string)node["Store"];
        Debug.Log("Store: " + store);
        TransactionId = (string)node["TransactionID"];
        Debug.Log("TransactionID: " + TransactionId);
        Payload = (string)node["Payload"];
        Debug.Log("Payload: " + Payload);
    }
}
#endif
