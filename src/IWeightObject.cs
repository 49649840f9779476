// An item with a weight for weighted random draws (WeightedCollection).
public interface IWeightObject
{
    float Weight { get; }
}
