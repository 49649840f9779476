/// <summary>
/// Something that tints or reskins itself for a chip colour id (an effect, corn debris).
/// </summary>
public interface IPainter
{
    void SetColor(int colorId);
}
