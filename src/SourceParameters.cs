/// <summary>
/// Where a shop window or an offer was opened from (for example "Match3" / "SpecialOffer"); the
/// IAP controller keeps the latest one for the purchase that may follow.
/// </summary>
public class SourceParameters
{
    public string sourceTypeId;
    public string sourceId;
}
