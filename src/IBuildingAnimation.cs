/// <summary>
/// One created building transition animation (tweens or a particle emitter) that can be started
/// and stopped.
/// </summary>
public interface IBuildingAnimation
{
    void Play();

    void Kill();
}
