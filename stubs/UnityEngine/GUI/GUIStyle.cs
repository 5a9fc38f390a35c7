// Stand-in of Unity 4's IMGUI styling: GUIStyle, GUISkin (GUI.skin's default skin with default styles),
// GUISettings, GUIContent, RectOffset, Font and TextAnchor. Nothing is drawn; text is measured on a fixed
// character cell (no fonts are shipped).
using System;

namespace UnityEngine
{
    public enum TextAnchor { MiddleCenter = 4 }

    public sealed partial class Font : Object
    {
        internal Font() { }

        /// <summary>The built-in font is taken to have every printable character.</summary>
        public bool HasCharacter(char c) { return !char.IsControl(c); }
    }

    [Serializable]
    public partial class RectOffset
    {
        internal RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }
        /// <summary>
        /// Internal here, whereas Unity's RectOffset.right is public, so scripts cannot read or set
        /// it through this stub.
        /// </summary>
        internal int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }

        public Rect Remove(Rect rect) { return new Rect(rect.x + left, rect.y + top, rect.width - left - right, rect.height - top - bottom); }
    }

    [Serializable]
    public partial class GUIContent
    {
        static readonly GUIContent s_Text = new GUIContent("");

        public GUIContent(string text) { this.text = text; }

        public string text { get; set; }

        /// <summary>Unity's shared scratch content (internal; scripts reach it by reflection).</summary>
        internal static GUIContent Temp(string t)
        {
            s_Text.text = t;
            return s_Text;
        }
    }

    [Serializable]
    public partial class GUIStyle
    {
        /// <summary>The fixed cell text is measured on: 7 pixels a character, 16 a line.</summary>
        internal const float CharWidth = 7f;
        internal const float LineSize = 16f;

        internal GUIStyle(int pad) { padding = new RectOffset(pad, pad, pad, pad); }

        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
        public RectOffset padding { get; set; }
        public Vector2 contentOffset { get; set; }
        /// <summary>
        /// Always 16 here, because text sits on the fixed cell; Unity derives lineHeight from the
        /// style's font.
        /// </summary>
        public float lineHeight { get { return LineSize; } }

        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = (content == null || content.text == null ? "" : content.text).Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Math.Max(longest, line.Length);
            return new Vector2(longest * CharWidth + padding.left + padding.right, lines.Length * LineSize + padding.top + padding.bottom);
        }

        public Vector2 GetCursorPixelPosition(Rect position, GUIContent content, int cursorStringIndex)
        {
            string text = content == null || content.text == null ? "" : content.text;
            int index = Math.Max(0, Math.Min(cursorStringIndex, text.Length));
            int line = 0, column = 0;
            for (int i = 0; i < index; i++)
            {
                if (text[i] == '\n') { line++; column = 0; }
                else column++;
            }
            return new Vector2(position.x + padding.left + column * CharWidth + contentOffset.x, position.y + padding.top + line * LineSize + contentOffset.y);
        }

        public void Draw(Rect position, GUIContent content, int controlID, bool on) { }

        public void DrawWithTextSelection(Rect position, GUIContent content, int controlID, int firstSelectedCharacter, int lastSelectedCharacter) { }

        public void DrawCursor(Rect position, GUIContent content, int controlID, int character) { }
    }

    [Serializable]
    public sealed partial class GUISettings
    {
        /// <summary>
        /// Fixed at true and read-only here; Unity's settings are settable properties that start
        /// out true.
        /// </summary>
        public bool doubleClickSelectsWord { get { return true; } }
        public bool tripleClickSelectsLine { get { return true; } }
    }

    public sealed partial class GUISkin : ScriptableObject
    {
        internal GUISkin()
        {
            font = new Font();
            font.name = "Arial";
            box = new GUIStyle(4);
            label = new GUIStyle(3);
            textField = new GUIStyle(3);
            textArea = new GUIStyle(3);
            toggle = new GUIStyle(3);
            settings = new GUISettings();
        }

        public Font font { get; set; }
        public GUIStyle box { get; set; }
        public GUIStyle label { get; set; }
        public GUIStyle textField { get; set; }
        public GUIStyle textArea { get; set; }
        public GUIStyle toggle { get; set; }
        public GUISettings settings { get; private set; }
    }
}
