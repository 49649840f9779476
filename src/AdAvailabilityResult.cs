// Answer of AdUnit/AdUnitLocation.GetAvailabilityResult: the state and, when Waiting, the seconds left.
public struct AdAvailabilityResult
{
    public AdAvailabilityType type;
    public int timeLeft;
}
