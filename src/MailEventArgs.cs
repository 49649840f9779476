/// <summary>
/// Game event payload that carries the identifier of one mail item.
/// </summary>
public class MailEventArgs : GameEventArgs
{
    public MailEventArgs()
    {
    }

    public string MailId { get; set; }
}
