// Stand-in of UnityEngine.Input, KeyCode, Touch and TouchPhase (Unity 4 API): there is no keyboard, mouse,
// touch screen or accelerometer, so nothing is ever pressed, touched or moved.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        B = 98,
        D = 100,
        M = 109,
        O = 111,
        X = 120,
        Z = 122,
        UpArrow = 273
    }

    public enum TouchPhase { Ended = 3, Canceled = 4 }

    public partial struct Touch
    {
        int m_FingerId;
        Vector2 m_Position;
        TouchPhase m_Phase;

        public int fingerId { get { return m_FingerId; } }
        public Vector2 position { get { return m_Position; } }
        public TouchPhase phase { get { return m_Phase; } }
    }

    public sealed partial class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        /// <summary>No input method editor: nothing is being composed.</summary>
        public static string compositionString { get { return ""; } }
        public static Vector2 compositionCursorPos { get; set; }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
    }
}
