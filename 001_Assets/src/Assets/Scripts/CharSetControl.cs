using System.Collections.Generic;
using System.Text;

public class CharSetControl {

    public struct csRes {
        public string convStr;
        public int[] charPlaces;
    }

    // isolated, final, initial, medial presentation forms of the Arabic letters from U+0621;
    // 0 where the letter has no such form (it does not join on that side)
    private static readonly int[,] arabicForms = new int[,] {
        { 0xFE80, 0, 0, 0 },                    // 0621 hamza
        { 0xFE81, 0xFE82, 0, 0 },               // 0622 alef madda
        { 0xFE83, 0xFE84, 0, 0 },               // 0623 alef hamza above
        { 0xFE85, 0xFE86, 0, 0 },               // 0624 waw hamza
        { 0xFE87, 0xFE88, 0, 0 },               // 0625 alef hamza below
        { 0xFE89, 0xFE8A, 0xFE8B, 0xFE8C },     // 0626 yeh hamza
        { 0xFE8D, 0xFE8E, 0, 0 },               // 0627 alef
        { 0xFE8F, 0xFE90, 0xFE91, 0xFE92 },     // 0628 beh
        { 0xFE93, 0xFE94, 0, 0 },               // 0629 teh marbuta
        { 0xFE95, 0xFE96, 0xFE97, 0xFE98 },     // 062A teh
        { 0xFE99, 0xFE9A, 0xFE9B, 0xFE9C },     // 062B theh
        { 0xFE9D, 0xFE9E, 0xFE9F, 0xFEA0 },     // 062C jeem
        { 0xFEA1, 0xFEA2, 0xFEA3, 0xFEA4 },     // 062D hah
        { 0xFEA5, 0xFEA6, 0xFEA7, 0xFEA8 },     // 062E khah
        { 0xFEA9, 0xFEAA, 0, 0 },               // 062F dal
        { 0xFEAB, 0xFEAC, 0, 0 },               // 0630 thal
        { 0xFEAD, 0xFEAE, 0, 0 },               // 0631 reh
        { 0xFEAF, 0xFEB0, 0, 0 },               // 0632 zain
        { 0xFEB1, 0xFEB2, 0xFEB3, 0xFEB4 },     // 0633 seen
        { 0xFEB5, 0xFEB6, 0xFEB7, 0xFEB8 },     // 0634 sheen
        { 0xFEB9, 0xFEBA, 0xFEBB, 0xFEBC },     // 0635 sad
        { 0xFEBD, 0xFEBE, 0xFEBF, 0xFEC0 },     // 0636 dad
        { 0xFEC1, 0xFEC2, 0xFEC3, 0xFEC4 },     // 0637 tah
        { 0xFEC5, 0xFEC6, 0xFEC7, 0xFEC8 },     // 0638 zah
        { 0xFEC9, 0xFECA, 0xFECB, 0xFECC },     // 0639 ain
        { 0xFECD, 0xFECE, 0xFECF, 0xFED0 },     // 063A ghain
        { 0, 0, 0, 0 },                         // 063B
        { 0, 0, 0, 0 },                         // 063C
        { 0, 0, 0, 0 },                         // 063D
        { 0, 0, 0, 0 },                         // 063E
        { 0, 0, 0, 0 },                         // 063F
        { 0x0640, 0x0640, 0x0640, 0x0640 },     // 0640 tatweel
        { 0xFED1, 0xFED2, 0xFED3, 0xFED4 },     // 0641 feh
        { 0xFED5, 0xFED6, 0xFED7, 0xFED8 },     // 0642 qaf
        { 0xFED9, 0xFEDA, 0xFEDB, 0xFEDC },     // 0643 kaf
        { 0xFEDD, 0xFEDE, 0xFEDF, 0xFEE0 },     // 0644 lam
        { 0xFEE1, 0xFEE2, 0xFEE3, 0xFEE4 },     // 0645 meem
        { 0xFEE5, 0xFEE6, 0xFEE7, 0xFEE8 },     // 0646 noon
        { 0xFEE9, 0xFEEA, 0xFEEB, 0xFEEC },     // 0647 heh
        { 0xFEED, 0xFEEE, 0, 0 },               // 0648 waw
        { 0xFEEF, 0xFEF0, 0, 0 },               // 0649 alef maksura
        { 0xFEF1, 0xFEF2, 0xFEF3, 0xFEF4 },     // 064A yeh
    };

    private const int LAM = 0x0644;

    private static int[] getForms(char c) {
        int index = c - 0x0621;
        if (index < 0 || index >= arabicForms.GetLength(0) || arabicForms[index, 0] == 0) {
            return null;
        }
        return new int[] { arabicForms[index, 0], arabicForms[index, 1], arabicForms[index, 2], arabicForms[index, 3] };
    }

    // harakat and other marks sit on a letter and do not break its joining
    private static bool isTransparent(char c) {
        return (c >= 0x064B && c <= 0x065F) || c == 0x0670;
    }

    private static bool isArabic(char c) {
        return (c >= 0x0600 && c <= 0x06FF) || (c >= 0xFB50 && c <= 0xFDFF) || (c >= 0xFE70 && c <= 0xFEFF);
    }

    // the isolated and final lam-alef ligatures for alef madda, hamza above, hamza below and plain alef
    private static int lamAlef(char alef, bool final) {
        switch ((int)alef) {
            case 0x0622: return final ? 0xFEF6 : 0xFEF5;
            case 0x0623: return final ? 0xFEF8 : 0xFEF7;
            case 0x0625: return final ? 0xFEFA : 0xFEF9;
            case 0x0627: return final ? 0xFEFC : 0xFEFB;
        }
        return 0;
    }

    private static int neighbour(string text, int i, int step) {
        for (int j = i + step; j >= 0 && j < text.Length; j += step) {
            if (!isTransparent(text[j])) {
                return j;
            }
        }
        return -1;
    }

    // joins to the letter after it
    private static bool joinsNext(string text, int i) {
        if (i < 0) {
            return false;
        }
        int[] forms = getForms(text[i]);
        return forms != null && forms[2] != 0;
    }

    // joins to the letter before it
    private static bool joinsPrevious(string text, int i) {
        if (i < 0) {
            return false;
        }
        int[] forms = getForms(text[i]);
        return forms != null && forms[1] != 0;
    }

    // Shapes a line: every letter takes the form its neighbours ask for. places[i] is the index in the
    // result of the logical character i.
    private static string shapeLine(string text, int[] places) {
        StringBuilder shaped = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++) {
            char c = text[i];
            int[] forms = getForms(c);
            places[i] = shaped.Length;
            if (forms == null) {
                shaped.Append(c);
                continue;
            }

            int prev = neighbour(text, i, -1);
            int next = neighbour(text, i, 1);
            bool prevJoins = joinsNext(text, prev);

            if (c == LAM && next == i + 1 && lamAlef(text[next], false) != 0) {
                shaped.Append((char)lamAlef(text[next], prevJoins));
                places[next] = places[i];
                i = next;
                continue;
            }

            bool nextJoins = forms[2] != 0 && joinsPrevious(text, next);
            if (prevJoins && nextJoins && forms[3] != 0) {
                shaped.Append((char)forms[3]);
            } else if (prevJoins && forms[1] != 0) {
                shaped.Append((char)forms[1]);
            } else if (nextJoins) {
                shaped.Append((char)forms[2]);
            } else {
                shaped.Append((char)forms[0]);
            }
        }
        return shaped.ToString();
    }

    // Unity draws left to right: the line is turned around, but runs of left-to-right text (latin
    // letters, digits and what sits between them) keep their order.
    private static string reverseLine(string text, int[] order) {
        List<int> positions = new List<int>(text.Length);
        int i = text.Length - 1;
        while (i >= 0) {
            if (!isLeftToRight(text[i])) {
                positions.Add(i);
                i--;
                continue;
            }
            int end = i;
            int start = i;
            for (int j = i - 1; j >= 0 && !isArabic(text[j]); j--) {
                if (isLeftToRight(text[j])) {
                    start = j;
                }
            }
            for (int j = start; j <= end; j++) {
                positions.Add(j);
            }
            i = start - 1;
        }

        StringBuilder reversed = new StringBuilder(text.Length);
        for (int p = 0; p < positions.Count; p++) {
            order[positions[p]] = p;
            reversed.Append(text[positions[p]]);
        }
        return reversed.ToString();
    }

    private static bool isLeftToRight(char c) {
        return char.IsLetterOrDigit(c) && !isArabic(c);
    }

    private static bool hasArabic(string text) {
        for (int i = 0; i < text.Length; i++) {
            if (isArabic(text[i])) {
                return true;
            }
        }
        return false;
    }

    public static void fixArabicSymbols(string text, ref csRes res) {
        fixArabicSymbols(text, ref res, false);
    }

    // Shapes Arabic text for display; other text is kept as it is. With places the index of each
    // character of text in the result is given in res.charPlaces (the cursor of a text field).
    public static void fixArabicSymbols(string text, ref csRes res, bool places) {
        if (text == null) {
            text = string.Empty;
        }

        int[] charPlaces = places ? new int[text.Length + 1] : null;

        if (!hasArabic(text)) {
            res.convStr = text;
            if (places) {
                for (int i = 0; i <= text.Length; i++) {
                    charPlaces[i] = i;
                }
            }
            res.charPlaces = charPlaces ?? new int[0];
            return;
        }

        StringBuilder result = new StringBuilder(text.Length);
        string[] lines = text.Split('\n');
        int lineStart = 0;
        for (int l = 0; l < lines.Length; l++) {
            string line = lines[l];
            int[] shapedPlaces = new int[line.Length];
            string shaped = shapeLine(line, shapedPlaces);
            int[] order = new int[shaped.Length];
            string reversed = reverseLine(shaped, order);

            if (places) {
                for (int i = 0; i < line.Length; i++) {
                    charPlaces[lineStart + i] = result.Length + order[shapedPlaces[i]];
                }
            }

            result.Append(reversed);
            lineStart += line.Length;
            if (l < lines.Length - 1) {
                if (places) {
                    charPlaces[lineStart] = result.Length;
                }
                result.Append('\n');
                lineStart++;
            }
        }

        if (places) {
            charPlaces[text.Length] = result.Length;
        }
        res.convStr = result.ToString();
        res.charPlaces = charPlaces ?? new int[0];
    }
}
