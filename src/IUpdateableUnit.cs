/// <summary>
/// A game unit that GameController updates every frame.
/// </summary>
public interface IUpdateableUnit
{
    void Update();
}
