/// <summary>
/// Mutable data holder made only of public fields, with no logic or validation.
/// </summary>
public class BuildingSkinOption {
    public string BuildingId;
    public string Name;
    public int Price;
    public bool Purchased;
    public bool NotPurchasable;
    public string UISprite;
    public string GameworldSprite;
}
