// Stand-in for the UniClipboard plug-in (device clipboard): keeps the copied text for the run.
public static class UniClipboard
{
    private static string _text = "";

    public static void SetText(string str)
    {
        _text = str;
    }
}
