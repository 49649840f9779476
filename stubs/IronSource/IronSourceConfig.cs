// Stand-in for the ironSource SDK's IronSourceConfig: part of a plain stand-in of an ad service; keeps the options the game sets.
public class IronSourceConfig
{
    private static readonly IronSourceConfig _instance = new IronSourceConfig();

    private bool _clientSideCallbacks;

    public static IronSourceConfig Instance
    {
        get { return _instance; }
    }

    public void setClientSideCallbacks(bool status)
    {
        _clientSideCallbacks = status;
    }
}
