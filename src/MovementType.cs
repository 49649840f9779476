/// <summary>
/// Direction of a building tween: To goes from the start value to the set value, From comes back
/// from the set value to the start value.
/// </summary>
public enum MovementType
{
    To,
    From
}
