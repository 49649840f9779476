// State of an ad unit on a location: not served, served after a wait (the view cap is reached), or ready.
public enum AdAvailabilityType
{
    NotAvailable,
    Waiting,
    Available
}
