/// <summary>
/// Конфигурация одного ассет бандла (с сервера или из streaming assets)
/// </summary>
public class BundleParams
{
    public string name;
    public int version;
    public int fullVersion;
    public string fileName;
    public bool isStreamingAssets;
}
