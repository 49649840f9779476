/// <summary>
/// Keeps booster type as an int, cast back by GetBoosterType.
/// </summary>
[System.Serializable]
public class BoostsV3SaveItem
{
	public int Type;
	public int Count;

    public BoosterType GetBoosterType()
    {
        return (BoosterType)Type;
    }
}
