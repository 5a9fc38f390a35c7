// Part of the engine stand-in: the frame loop, Unity's part that a host (the start, a test) drives.
// One frame: engine messages due from the last frame, Start of new scripts, FixedUpdate, Update, coroutines,
// Invoke, LateUpdate, OnGUI, end-of-frame coroutines, destruction, a requested level load or quit; then time advances.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        internal static bool s_InFrame;
        static bool s_Quit;
        static bool s_QuitRequested;
        static string s_PendingLevel;
        static bool s_PendingAdditive;
        static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();
        static readonly List<System.Action> s_NextFrame = new List<System.Action>();

        /// <summary>True once Application.Quit has taken effect.</summary>
        public static bool HasQuit { get { return s_Quit; } }

        /// <summary>Names the level the host is building (Unity's first scene), without unloading anything.</summary>
        public static void SetLevel(string levelName)
        {
            Application.s_LoadedLevelName = levelName;
            Application.s_LoadedLevel = Application.LevelIndex(levelName);
            Time.s_LevelLoadTime = Time.s_Time;
        }

        /// <summary>Runs frames until the game quits or the count is reached; returns the frames run.</summary>
        public static int Run(int frames)
        {
            int n = 0;
            while (n < frames && !s_Quit)
            {
                Step();
                n++;
            }
            return n;
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            if (s_Quit) return;
            s_InFrame = true;
            try
            {
                Frame();
            }
            finally
            {
                s_InFrame = false;
            }
            Time.Advance();
        }

        /// <summary>Ends every object and clears the loop, time and level: the state of a new process.</summary>
        public static void Reset()
        {
            Lifecycle.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            s_Quit = false;
            s_QuitRequested = false;
            s_PendingLevel = null;
            s_PendingOps.Clear();
            s_NextFrame.Clear();
            Network.Reset();
            Time.Reset();
            Application.ResetLevels();
            PlayerPrefs.Reload();
        }

        /// <summary>Runs an engine action at the start of the next frame (e.g. a network message Unity sends later).</summary>
        internal static void NextFrame(System.Action action) { s_NextFrame.Add(action); }

        static void Frame()
        {
            if (s_NextFrame.Count > 0)
            {
                System.Action[] due = s_NextFrame.ToArray();
                s_NextFrame.Clear();
                foreach (System.Action a in due) a();
            }
            StartPending();
            foreach (MonoBehaviour b in Lifecycle.Behaviours())
                if (Runs(b)) Messages.Call(b, "FixedUpdate");
            Coroutines.Resume(false, true);
            foreach (MonoBehaviour b in Lifecycle.Behaviours())
                if (Runs(b)) Messages.Call(b, "Update");
            Coroutines.Resume(false, false);
            Invokes.Run();
            foreach (MonoBehaviour b in Lifecycle.Behaviours())
                if (Runs(b)) Messages.Call(b, "LateUpdate");
            GUIUtility.BeginFrame();
            foreach (MonoBehaviour b in Lifecycle.Behaviours())
                if (Runs(b)) Messages.Call(b, "OnGUI");
            Coroutines.Resume(true, false);
            Lifecycle.FlushDestroys(false);
            if (s_PendingLevel != null)
            {
                string level = s_PendingLevel;
                bool additive = s_PendingAdditive;
                s_PendingLevel = null;
                DoLoadLevel(level, additive);
            }
            if (s_QuitRequested) DoQuit();
            Lifecycle.Compact();
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.m_Destroyed && b.m_Started && b.m_Enabled && b.m_GameObject.activeInHierarchy;
        }

        /// <summary>Start, once, for every script that is active and enabled and has not started yet.</summary>
        static void StartPending()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in Lifecycle.Behaviours())
                {
                    if (b.m_Started || b.m_Destroyed || !b.m_Awoken || !b.m_Enabled || !b.m_GameObject.activeInHierarchy) continue;
                    b.m_Started = true;
                    any = true;
                    IEnumerator routine = Messages.Call(b, "Start") as IEnumerator;
                    if (routine != null && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) Coroutines.Start(b, routine, "Start");
                }
                if (!any) break;
            }
        }

        internal static void RequestLevel(string levelName, bool additive, AsyncOperation op)
        {
            if (op != null) s_PendingOps.Add(op);
            if (s_InFrame)
            {
                s_PendingLevel = levelName;
                s_PendingAdditive = additive;
            }
            else DoLoadLevel(levelName, additive);
        }

        static void DoLoadLevel(string levelName, bool additive)
        {
            if (!additive)
            {
                Lifecycle.UnloadScene();
                SetLevel(levelName);
            }
            int index = Application.LevelIndex(levelName);
            foreach (AsyncOperation op in s_PendingOps) op.m_IsDone = true;
            s_PendingOps.Clear();
            foreach (MonoBehaviour b in Lifecycle.Behaviours())
                if (!b.m_Destroyed && b.m_GameObject.activeInHierarchy && Messages.Has(b, "OnLevelWasLoaded"))
                    Messages.Call(b, "OnLevelWasLoaded", index, false);
        }

        internal static void RequestQuit()
        {
            if (s_InFrame) s_QuitRequested = true;
            else DoQuit();
        }

        static void DoQuit()
        {
            if (s_Quit) return;
            s_QuitRequested = false;
            foreach (MonoBehaviour b in Lifecycle.Behaviours())
                if (!b.m_Destroyed && b.m_GameObject.activeInHierarchy) Messages.Call(b, "OnApplicationQuit");
            // then, as Unity does, every object of the scene ends (OnDisable, OnDestroy)
            foreach (GameObject go in Lifecycle.SceneObjects())
                if ((object)go.transform.m_Parent == null && !go.m_IsAsset) Lifecycle.DestroyNow(go);
            s_Quit = true;
            PlayerPrefs.Save();
        }
    }

    public static partial class Time
    {
        /// <summary>The fixed length of one frame of the stand-in's loop, in seconds (60 frames a second).</summary>
        internal const float FrameStep = 1f / 60f;
        internal static float s_Time;
        internal static float s_RealTime;
        internal static float s_LevelLoadTime;
        static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return FrameStep * s_TimeScale; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledTime { get { return s_RealTime; } }
        public static float unscaledDeltaTime { get { return FrameStep; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return s_Time; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float realtimeSinceStartup { get { return s_RealTime; } }
        public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static int captureFramerate { get; set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            s_FrameCount++;
            s_Time += deltaTime;
            s_RealTime += FrameStep;
        }

        internal static void Reset()
        {
            s_Time = 0f;
            s_RealTime = 0f;
            s_LevelLoadTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
        }
    }
}
