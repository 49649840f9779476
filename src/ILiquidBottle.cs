/// <summary>
/// A bottle that fills with liquid up to its capacity. Space is reserved first, for liquid still
/// on its way, and then filled in.
/// </summary>
public interface ILiquidBottle
{
    float ReservedCapacity { get; }
    float FillingProgress { get; }
    float FillingProgressLimit { get; }
    float Capacity { get; set; }
    bool Filled { get; }
    bool Emptied { get; }
    bool FullReserve { get; }
    bool EmptyReserve { get; }
    void ReserveCapacity(float amount);
    void FillIn(float amount);
}
