/// <summary>
/// Data holder for an unlockable item's id, element and sprite names, lock and availability flags,
/// with a virtual hook for status changes.
/// </summary>
public class BaseLockedObject
{
    public BaseLockedObject()
    {
        // Only AvailableInMyShop defaults to true; the other flags default to false.
        AvailableInMyShop = true;
    }

    public string Id { get; set; }
    public string ElementName { get; set; }
    public string SpriteName { get; set; }
    public bool Unlocked { get; set; }
    public bool Available { get; set; }
    public bool AvailableInMyShop { get; set; }

    public virtual void ChangeLockedObjectStatus()
    { }
}
