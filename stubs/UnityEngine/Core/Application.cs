// Stand-in of UnityEngine.Application, Screen and their enums (Unity 4 API). Settings from the
// environment: UNITY_PERSISTENT_DATA_PATH, UNITY_DATA_PATH, UNITY_SCREEN_WIDTH, UNITY_SCREEN_HEIGHT.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13,
        FlashPlayer = 15, MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, WP8Player = 21, BB10Player = 22
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
        Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
        Hugarian = 18, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24,
        Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31,
        Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, Unknown = 40
    }

    public sealed partial class Application
    {
        internal static string s_LoadedLevelName = "";
        internal static int s_LoadedLevel;
        static readonly List<string> s_Levels = new List<string>();
        static readonly List<LogCallback> s_LogCallbacks = new List<LogCallback>();

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static string loadedLevelName { get { return s_LoadedLevelName; } }
        public static int loadedLevel { get { return s_LoadedLevel; } }
        public static int levelCount { get { return s_Levels.Count; } }
        /// <summary>
        /// Always false here; in Unity it is true while a level is loading.
        /// </summary>
        public static bool isLoadingLevel { get { return false; } }
        public static bool isPlaying { get { return !PlayerLoop.HasQuit; } }
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        /// <summary>
        /// Fixed to Android here; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        /// <summary>
        /// The language here and the network state on the next line are fixed values, while Unity
        /// reads the device's language and its current network state.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>
        /// Fixed string here; Unity reports the version of the running engine.
        /// </summary>
        public static string unityVersion { get { return "4.6.9f1"; } }

        /// <summary>From UNITY_PERSISTENT_DATA_PATH; by default the folder PersistentData of the working directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>From UNITY_DATA_PATH; by default the folder of the running program.</summary>
        public static string dataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = AppContext.BaseDirectory.TrimEnd('/', '\\');
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "Cache"); } }

        internal static int LevelIndex(string levelName)
        {
            int i = s_Levels.IndexOf(levelName);
            if (i < 0) { s_Levels.Add(levelName); i = s_Levels.Count - 1; }
            return i;
        }

        /// <summary>
        /// An unknown index gets made-up names in the form Level plus its position, and the list
        /// grows to fit, so index 2 on an empty list adds Level0, Level1 and Level2 and gives
        /// Level2; Unity takes level names from the build settings.
        /// </summary>
        static string LevelName(int index)
        {
            while (s_Levels.Count <= index) s_Levels.Add("Level" + s_Levels.Count);
            return s_Levels[index];
        }

        internal static void ResetLevels()
        {
            s_Levels.Clear();
            s_LoadedLevelName = "";
            s_LoadedLevel = 0;
        }

        public static void LoadLevel(string name) { PlayerLoop.RequestLevel(name, false, null); }
        public static void LoadLevel(int index) { LoadLevel(LevelName(index)); }
        public static void LoadLevelAdditive(string name) { PlayerLoop.RequestLevel(name, true, null); }
        public static void LoadLevelAdditive(int index) { LoadLevelAdditive(LevelName(index)); }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation();
            PlayerLoop.RequestLevel(levelName, false, op);
            return op;
        }

        public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(LevelName(index)); }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation();
            PlayerLoop.RequestLevel(levelName, true, op);
            return op;
        }

        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return LoadLevelAdditiveAsync(LevelName(index)); }

        public static void Quit() { PlayerLoop.RequestQuit(); }

        /// <summary>No browser here: the URL is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void RegisterLogCallback(LogCallback handler)
        {
            s_LogCallbacks.Clear();
            if (handler != null) s_LogCallbacks.Add(handler);
        }

        public static void RegisterLogCallbackThreaded(LogCallback handler) { RegisterLogCallback(handler); }

        internal static void CallLogCallbacks(string condition, string stackTrace, LogType type)
        {
            foreach (LogCallback cb in s_LogCallbacks.ToArray()) cb(condition, stackTrace, type);
        }
    }

    public sealed partial class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed partial class Screen
    {
        static int Setting(string name, int fallback)
        {
            int value;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out value) && value > 0 ? value : fallback;
        }

        /// <summary>From UNITY_SCREEN_WIDTH / UNITY_SCREEN_HEIGHT; by default a 640 x 480 (4:3) phone held landscape.</summary>
        public static int width { get { return Setting("UNITY_SCREEN_WIDTH", 640); } }
        public static int height { get { return Setting("UNITY_SCREEN_HEIGHT", 480); } }
        /// <summary>
        /// Fixed at 320 here; Unity reports the device's screen density.
        /// </summary>
        public static float dpi { get { return 320f; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool fullScreen { get; set; } = true;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool showCursor { get; set; }
        /// <summary>
        /// Does nothing here, so width and height keep their environment values; in Unity this
        /// changes the resolution.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }
}
