// Stand-in of UnityEngine.Event and EventType (Unity 4 API): there is no user input, so the current event of
// every OnGUI pass is a repaint (Event.current is never null). Use() marks it used, as in Unity.
namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, Repaint = 7, Used = 12 }

    public sealed partial class Event
    {
        static Event s_Current = new Event();

        public static Event current { get { return s_Current; } }

        public EventType type { get; private set; } = EventType.Repaint;
        public Vector2 mousePosition { get; set; }
        public int button { get { return 0; } }
        public int clickCount { get { return 0; } }
        public bool shift { get { return false; } }
        public bool alt { get { return false; } }
        public bool control { get { return false; } }
        public KeyCode keyCode { get { return KeyCode.None; } }
        public char character { get { return '\0'; } }

        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag; } }

        public void Use() { type = EventType.Used; }

        /// <summary>A fresh repaint event for the frame's OnGUI pass.</summary>
        internal static void BeginFrame() { s_Current = new Event(); }
    }
}
