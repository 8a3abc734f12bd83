/*
 * Clipboard calls that return an empty string and discard any text written.
 */
using UnityEngine;
public class UniPasteBoard
{
    public static string GetClipBoardString()
    {
        return "";
    }

    public static void SetClipBoardString(string text)
    {
    }
}
