/// <summary>
/// State of a Facebook canvas payment, as the payment's "status" field names it.
/// </summary>
public enum FBPaymentStatus
{
    Initiated,
    Completed,
    Failed
}
