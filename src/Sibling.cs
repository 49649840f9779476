/// <summary>
/// Where InstantiateClone puts the clone among its new parent's children.
/// </summary>
public enum Sibling
{
    None,
    SetAsFirstSibling,
    SetAsLastSibling
}
