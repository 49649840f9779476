/// <summary>
/// Empty virtual IGameUnit handlers; subclasses override only the events they need.
/// </summary>
public class BaseGameUnit : IGameUnit
{
    public virtual void OnGameReset()
    {
    }

    public virtual void OnGameStart()
    {
    }

    public virtual void OnLevelChanged(string levelName)
    {
    }
}
