// Stand-in for the iOS keychain plugin's KeyChainBinding: a plain stand-in of the device keychain, held in memory for the run.
public static class KeyChainBinding
{
    private static string _appKey;
    private static string _data;

    public static void GetKeyChainData(out string appKey, out string data)
    {
        appKey = _appKey;
        data = _data;
    }

    public static void SetKeyChainData(string appKey, string data)
    {
        _appKey = appKey;
        _data = data;
    }

    public static void DeleteKeyChainData()
    {
        _appKey = null;
        _data = null;
    }
}
