// Side of the tutorial window where Alice stands beside the tutorial text, or None to hide her.
public enum AliceFUESide
{
    None,
    Left,
    Right
}
