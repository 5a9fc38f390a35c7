// Stand-in of UnityEngine.TextEditor (Unity 4 API): the editing state of a text field (text, cursor and
// selection) with its editing operations on the text; positions map to characters on GUIStyle's fixed cell.
// Keys are not interpreted (there is no keyboard), so HandleKeyEvent handles none.
using System;

namespace UnityEngine
{
    public partial class TextEditor
    {
        public enum DblClickSnapping : byte { WORDS = 0, PARAGRAPHS = 1 }

        public GUIContent content = new GUIContent("");
        public GUIStyle style = new GUIStyle(0);
        public Rect position;
        public bool multiline;
        public int controlID;
        public int pos;
        public int selectPos;
        public Vector2 scrollOffset;
        public Vector2 graphicalCursorPos;

        DblClickSnapping m_Snapping;
        bool m_WholeWords;
        string m_Backup = "";

        string text { get { return content.text ?? ""; } }

        /// <summary>
        /// Only the text is kept, and nothing in this class reads it back. Unity's TextEditor also
        /// keeps cursor and selection so that Undo can restore them.
        /// </summary>
        public void SaveBackup() { m_Backup = text; }

        public void ClampPos()
        {
            pos = Math.Max(0, Math.Min(pos, text.Length));
            selectPos = Math.Max(0, Math.Min(selectPos, text.Length));
        }

        int IndexAt(Vector2 cursorPosition)
        {
            RectOffset pad = style == null || style.padding == null ? new RectOffset(0, 0, 0, 0) : style.padding;
            string[] lines = text.Split('\n');
            int line = (int)Math.Floor((cursorPosition.y - position.y - pad.top + scrollOffset.y) / GUIStyle.LineSize);
            line = Math.Max(0, Math.Min(line, lines.Length - 1));
            int column = (int)Math.Round((cursorPosition.x - position.x - pad.left + scrollOffset.x) / GUIStyle.CharWidth);
            column = Math.Max(0, Math.Min(column, lines[line].Length));
            int index = 0;
            for (int i = 0; i < line; i++) index += lines[i].Length + 1;
            return index + column;
        }

        public void MoveCursorToPosition(Vector2 cursorPosition)
        {
            pos = IndexAt(cursorPosition);
            selectPos = pos;
        }

        public void SelectToPosition(Vector2 cursorPosition) { pos = IndexAt(cursorPosition); }

        /// <summary>
        /// This and MouseDragSelectsWholeWords only record their setting, and no selection code
        /// here consults it, unlike Unity's TextEditor.
        /// </summary>
        public void DblClickSnap(DblClickSnapping snapping) { m_Snapping = snapping; }

        public void MouseDragSelectsWholeWords(bool on) { m_WholeWords = on; }

        public void SelectCurrentWord()
        {
            ClampPos();
            int start = pos, end = pos;
            while (start > 0 && char.IsLetterOrDigit(text[start - 1])) start--;
            while (end < text.Length && char.IsLetterOrDigit(text[end])) end++;
            selectPos = start;
            pos = end;
        }

        public void SelectCurrentParagraph()
        {
            ClampPos();
            int start = pos > 0 ? text.LastIndexOf('\n', pos - 1) + 1 : 0;
            int end = text.IndexOf('\n', pos);
            if (end < 0) end = text.Length;
            selectPos = start;
            pos = end;
        }

        public bool HandleKeyEvent(Event e) { return false; }

        public void ReplaceSelection(string replace)
        {
            ClampPos();
            int start = Math.Min(pos, selectPos), end = Math.Max(pos, selectPos);
            content.text = text.Substring(0, start) + (replace ?? "") + text.Substring(end);
            pos = selectPos = start + (replace ?? "").Length;
        }

        public void Insert(char c) { ReplaceSelection(c.ToString()); }
    }
}
