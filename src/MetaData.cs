/// <summary>
/// What is known of one confirmed purchase: the store's transaction id, the receipt payload the
/// server checked, and whether the server took it for a test purchase.
/// </summary>
public class MetaData
{
    public MetaData(string transactionId, string payload, bool isTest)
    {
        TransactionId = transactionId;
        Payload = payload;
        IsTest = isTest;
    }

    public string TransactionId { get; private set; }

    public string Payload { get; private set; }

    public bool IsTest { get; private set; }
}
