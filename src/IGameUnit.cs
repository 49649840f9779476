/// <summary>
/// A controller that GameController holds: reset with the game, told of its start and of each scene change.
/// </summary>
public interface IGameUnit
{
    void OnGameReset();

    void OnGameStart();

    void OnLevelChanged(string levelName);
}
