/// <summary>
/// Met when MagicBox has an unlocked plant element named BuildingId. A missing element counts as
/// not met.
/// </summary>
public class BuildingRequirement : BaseRequirement
{
    public BuildingRequirement(string buildingId)
    {
        BuildingId = buildingId;
    }

    public string BuildingId { get; private set; }

    public override bool IsCompleted()
    {
        var p = GameController.Instance.MagicBox.GetPlantElementByName(BuildingId);
        if (p == null || !p.Unlocked) return false;
        return true;
    }
}
