/// <summary>
/// Holds an animal id as a requirement, and its IsCompleted check returns false.
/// </summary>
public class AnimalRequirement : BaseRequirement
{
    public AnimalRequirement(string animalId)
    {
        AnimalId = animalId;
    }

    public string AnimalId { get; private set; }

    public override bool IsCompleted()
    {
        return false;
    }
}
