// Stand-in of UnityEngine.Event and EventType (Unity 4 API): there is no user input, so the current event of
// every OnGUI pass is a repaint (Event.current is never null). Use() marks it used, as in Unity.
namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, Repaint = 7, Used = 12 }

    public sealed partial class Event
    {
        static Event s_Current = new Event();

        public static Event current { get { return s_Current; } }

        public EventType type { get; set; } = EventType.Repaint;
        public Vector2 mousePosition { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public bool shift { get; set; }
        public bool alt { get; set; }
        public bool control { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }

        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag; } }

        public void Use() { type = EventType.Used; }

        /// <summary>A fresh repaint event for the frame's OnGUI pass.</summary>
        internal static void BeginFrame() { s_Current = new Event(); }
    }
}
