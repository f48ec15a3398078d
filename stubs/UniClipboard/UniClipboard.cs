// Stand-in for the UniClipboard plugin: SetText keeps the text as this process's clipboard and prints it.
using System;

public static class UniClipboard
{
#pragma warning disable CS0414 // kept as the clipboard's content; the game never reads it back
    static string text = string.Empty;
#pragma warning restore CS0414

    public static void SetText(string str)
    {
        text = str ?? string.Empty;
        Console.WriteLine("[clipboard] " + text);
    }
}
