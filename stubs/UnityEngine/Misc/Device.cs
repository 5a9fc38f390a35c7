// Stand-in of UnityEngine.QualitySettings, Handheld and SystemInfo (Unity 4 API): settings are kept; the
// device does not vibrate; SystemInfo describes this machine.
using System;

namespace UnityEngine
{
    public sealed partial class QualitySettings
    {
        static int s_Level = 3;

        public static float lodBias { get; set; } = 1f;

        public static void SetQualityLevel(int index) { s_Level = index; }
    }

    public sealed partial class Handheld
    {
        public static void Vibrate() { }
    }

    public sealed partial class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        /// <summary>
        /// Fixed here, whereas Unity reports the device's model.
        /// </summary>
        public static string deviceModel { get { return "PC"; } }
    }
}
