/// <summary>
/// Priority of a queued game event; the queue starts the event with the highest value first.
/// </summary>
public enum GameEventsPriority
{
    Lowest = 0,
    Normal = 1,
    High = 2,
    Highest = 3
}
