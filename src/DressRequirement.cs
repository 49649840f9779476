/// <summary>
/// Met when the MagicBox character skin named DressId exists and is unlocked, which
/// SetCharacterSkin does for Alice's skins.
/// </summary>
public class DressRequirement : BaseRequirement
{
    public DressRequirement(string dressId)
    {
        DressId = dressId;
    }

    public string DressId { get; private set; }

    public override bool IsCompleted()
    {
        var d = GameController.Instance.MagicBox.GetCharacterSkinByName(DressId);
        if (d == null || !d.Unlocked) return false;
        return true;
    }
}
