// Stand-in for the UniClipboard plugin: the system clipboard, kept in memory.
public static class UniClipboard
{
    static string text = "";

    public static void SetText(string str)
    {
        text = str ?? "";
    }

    public static string GetText()
    {
        return text;
    }
}
