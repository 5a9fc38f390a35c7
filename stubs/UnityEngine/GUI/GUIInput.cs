// Part of the engine stand-in: a user's taps and typing on the immediate-mode GUI (GUI, GUILayout), done only
// when the host asks. In the next frame's OnGUI pass a tap presses the first button showing its caption, and
// typed text takes the place of what the first text field drawn after the caption the user reads beside it holds.
namespace UnityEngine
{
    public static class GUIInput
    {
        static string s_Tap, s_Beside, s_Typed, s_LastCaption;
        static int s_TapFrame = -1, s_TypeFrame = -1;

        /// <summary>Taps the button showing this caption in the next frame.</summary>
        public static void Tap(string caption)
        {
            s_Tap = caption;
            s_TapFrame = Time.frameCount;
        }

        /// <summary>Types the text, in the next frame, over what the text field drawn after this caption holds.</summary>
        public static void Type(string besideCaption, string text)
        {
            s_Beside = besideCaption;
            s_Typed = text;
            s_TypeFrame = Time.frameCount;
        }

        internal static void Caption(string text) { s_LastCaption = text; }

        internal static bool Pressed(string caption)
        {
            s_LastCaption = caption;
            if (s_TapFrame != Time.frameCount || s_Tap != caption) return false;
            s_Tap = null;
            return true;
        }

        internal static string Typed(string text)
        {
            if (s_TypeFrame != Time.frameCount || s_Typed == null || s_LastCaption != s_Beside) return text;
            text = s_Typed;
            s_Typed = null;
            GUI.changed = true;
            return text;
        }
    }
}
