/*
 * Base for offer segments that decide from purchase history whether an offer applies to the
 * player. The factory reads the "isDepositor" flag to choose the depositor or non-depositor
 * subclass. It then calls InitByJSON, where each subclass reads its own bounds after the base
 * reads "id".
 */
using Assets.Scripts.Core;

public abstract class OfferSegment
{
    /// <summary>
    /// Read from StorageController on every access rather than cached.
    /// </summary>
    protected IAPHistory IAPHistory => StorageController.Instance.IAPHistory;
    public string Id { get; private set; }

    public abstract bool IsDepositor { get; }

    public abstract bool IsActive();

    public static OfferSegment CreateSegmentByJSON(SimpleJSON.JSONNode json)
    {
        var isDepositor = json["isDepositor"].AsBool;
        OfferSegment segment;
        if (isDepositor)
            segment = new DepositorSegment();
        else
            segment = new NonDepositorSegment();

        // Runs after construction so the virtual override for the chosen subclass fills its
        // fields.
        segment.InitByJSON(json);
        return segment;
    }

    public virtual void InitByJSON(SimpleJSON.JSONNode json)
    {
        Id = json["id"];
    }
}
