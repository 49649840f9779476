// How a share ended: SocialController.OnShare notifies the windows on Ok and opens the lost connection popup on Error.
public enum SocialShareResult
{
    Ok,
    Cancelled,
    Error
}
