// Stand-in of NGUI 2.x UIFont (Tasharen): a font asset without glyphs. Printed sizes are measured in units of
// the line height, every character taking half of it; colour codes such as [ff0000] and [-] take no room.
using System.Text;
using UnityEngine;

public class UIFont : MonoBehaviour
{
    public enum SymbolStyle
    {
        None,
        Uncolored,
        Colored,
    }

    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        return Measure(text, encoding);
    }

    /// <summary>Width of the longest line and the number of lines, in units of the line height.</summary>
    internal static Vector2 Measure(string text, bool encoding)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        if (encoding) text = StripSymbols(text);
        string[] lines = text.Split('\n');
        int longest = 0;
        foreach (string line in lines)
            if (line.Length > longest) longest = line.Length;
        return new Vector2(longest * 0.5f, lines.Length);
    }

    /// <summary>Drops NGUI colour codes: [rrggbb] and [-].</summary>
    internal static string StripSymbols(string text)
    {
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '[')
            {
                if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']')
                {
                    i += 2;
                    continue;
                }
                if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6))
                {
                    i += 7;
                    continue;
                }
            }
            sb.Append(c);
        }
        return sb.ToString();
    }

    static bool IsHex(string text, int start, int count)
    {
        for (int i = start; i < start + count; i++)
            if (!System.Uri.IsHexDigit(text[i])) return false;
        return true;
    }
}
