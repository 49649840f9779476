// Where the rate-us popup was opened from (sent to analytics with the stars given).
public enum RateUsLocation
{
    FromPopup,
    FromSettings
}
