namespace Match3Engine.NewFUE
{
    /// <summary>
    /// Whether a tutorial step shows its text box.
    /// </summary>
    public enum TextPopUpStatus
    {
        Active,
        Hide
    }
}
