/*
 * Unpacks a receipt that nests JSON three levels deep. The outer object holds Store, TransactionID
 * and a Payload string. Payload is parsed again for json and signature, and json is parsed once
 * more for orderId. Each value is logged as it is read, and only the constructor sets the
 * properties.
 */
using SimpleJSON;
using UnityEngine;

public class IOSReceipt
{
    public IOSReceipt(string receiptString)
    {
        JSONNode jSONNode = JSONNode.Parse(receiptString);
        string text = jSONNode["Store"];
        Debug.Log("Store: " + text);
        string text2 = jSONNode["TransactionID"];
        Debug.Log("TransactionID: " + text2);
        Payload = jSONNode["Payload"];
        Debug.Log("Payload: " + Payload);
        JSONNode jSONNode2 = JSONNode.Parse(Payload);
        JSON = jSONNode2["json"];
        Debug.Log("JSON: " + JSON);
        Signature = jSONNode2["signature"];
        Debug.Log("Signature: " + Signature);
        JSONNode jSONNode3 = JSONNode.Parse(jSONNode2["json"]);
        OrderId = jSONNode3["orderId"];
        Debug.Log("OrderId: " + OrderId);
    }

    public string Payload { get; private set; }

    public string JSON { get; private set; }

    public string Signature { get; private set; }

    public string OrderId { get; private set; }

    public bool IsTestPurchase()
    {
        // A receipt whose json carries no orderId counts as a test purchase.
        return string.IsNullOrEmpty(OrderId);
    }
}
