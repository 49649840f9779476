/// <summary>
/// Which text an information popup shows for its content id.
/// </summary>
public enum InformationType
{
    Default,
    Pet,
    Plantation
}

/// <summary>
/// An element that an information button can ask for the id of the content to explain.
/// </summary>
public interface IInformative
{
    string GetInformationID();
}
