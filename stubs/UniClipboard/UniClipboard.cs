// Stand-in for the UniClipboard plugin: a plain stand-in of the system clipboard, held in memory for the run.
public static class UniClipboard
{
    private static string _text = string.Empty;

    public static void SetText(string text)
    {
        _text = text;
    }
}
