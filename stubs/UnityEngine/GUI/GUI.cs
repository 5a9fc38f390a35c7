// Stand-in of Unity 4's immediate-mode GUI (GUI, GUILayout, GUILayoutOption, GUILayoutUtility, GUIUtility,
// FocusType): the controls draw nothing; a button is pressed and a text field typed into only when the host asks
// (GUIInput), else Button is false and a field returns the text it was given; a toggle, slider or grid returns its
// value. GUI.skin is a default skin, never null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FocusType { Keyboard = 1 }

    public partial class GUI
    {
        static GUISkin s_Skin;

        public delegate void WindowFunction(int id);

        public static GUISkin skin
        {
            get
            {
                // Unity throws when GUI.skin is read outside OnGUI, but this getter works at any
                // time. It builds a fresh default skin when none is set or the current one is
                // destroyed. So setting null here gives a new default skin on the next read, much
                // as Unity falls back to its default skin.
                if ((object)s_Skin == null || s_Skin.m_Destroyed) s_Skin = new GUISkin();
                return s_Skin;
            }
            set { s_Skin = value; }
        }

        public static bool changed { get; set; }
        public static Color contentColor { get; set; } = Color.white;

        public static void Label(Rect position, string text) { GUIInput.Caption(text); }
        public static void Label(Rect position, string text, GUIStyle style) { GUIInput.Caption(text); }
        public static void Box(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
        public static bool Button(Rect position, string text) { return GUIInput.Pressed(text); }
        public static string TextField(Rect position, string text) { return GUIInput.Typed(text); }
        public static bool Toggle(Rect position, bool value, string text) { return value; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return selected; }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            return scrollPosition;
        }

        public static void EndScrollView(bool handleScrollWheel) { }
    }

    public sealed partial class GUILayoutOption
    {
        internal readonly int m_Type;
        internal readonly float m_Value;

        internal GUILayoutOption(int type, float value)
        {
            m_Type = type;
            m_Value = value;
        }
    }

    public partial class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(0, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(1, height); }

        public static void Label(string text, params GUILayoutOption[] options) { GUIInput.Caption(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUIInput.Caption(text); }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUIInput.Pressed(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUIInput.Pressed(text); }
        public static bool RepeatButton(string text, params GUILayoutOption[] options) { return GUIInput.Pressed(text); }
        public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) { return GUIInput.Pressed(text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return GUIInput.Typed(text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return value; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }

        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }

        /// <summary>The window function is not run (nothing is laid out or drawn); the window keeps its rectangle.</summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return screenRect; }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options) { return screenRect; }
    }

    public sealed partial class GUILayoutUtility
    {
        /// <summary>The content's measured size, at the layout's origin, widened or heightened by fixed Width / Height options.</summary>
        public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            Vector2 size = style == null ? Vector2.zero : style.CalcSize(content);
            if (options != null)
                foreach (GUILayoutOption o in options)
                {
                    if (o == null) continue;
                    if (o.m_Type == 0) size.x = o.m_Value;
                    else if (o.m_Type == 1) size.y = o.m_Value;
                }
            return new Rect(0f, 0f, size.x, size.y);
        }
    }

    public partial class GUIUtility
    {
        static readonly Dictionary<KeyValuePair<Type, int>, object> s_States = new Dictionary<KeyValuePair<Type, int>, object>();
        static int s_NextControlID;

        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }

        /// <summary>Unity's flag that a text field wants the keyboard (internal; scripts reach it by reflection).</summary>
        internal static bool textFieldInput { get; set; }

        /// <summary>IDs count up within one OnGUI pass of the frame loop.</summary>
        public static int GetControlID(FocusType focus) { return ++s_NextControlID; }

        public static object GetStateObject(Type t, int controlID)
        {
            KeyValuePair<Type, int> key = new KeyValuePair<Type, int>(t, controlID);
            object state;
            if (!s_States.TryGetValue(key, out state) || state == null || state.GetType() != t)
            {
                state = Activator.CreateInstance(t, true);
                s_States[key] = state;
            }
            return state;
        }

        /// <summary>Called by the frame loop before the scripts' OnGUI.</summary>
        internal static void BeginFrame()
        {
            s_NextControlID = 0;
            GUI.changed = false;
            Event.BeginFrame();
        }
    }
}
