/// <summary>
/// Game-unit hooks for reminders that currently take no action on game start, level change or
/// reset.
/// </summary>
public class RemindersController : IGameUnit
{
    #region Game Unit

    public void OnGameStart()
    {
    }

    public void OnLevelChanged(string levelName)
    {
    }

    public void OnGameReset()
    {
    }
    #endregion
}
