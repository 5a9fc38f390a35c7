// Part of the engine stand-in: coroutines (StartCoroutine runs at once up to the first yield)
// and Invoke / InvokeRepeating, driven by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>What a coroutine may wait on until it is done (WWW, AsyncOperation, ...).</summary>
    internal interface IPendingYield
    {
        bool IsDone { get; }
    }

    public partial class AsyncOperation : YieldInstruction, IPendingYield
    {
        internal bool m_IsDone;

        public bool isDone { get { return m_IsDone; } }
        /// <summary>
        /// Only 0 or 1 here; Unity reports values between the two while an operation runs.
        /// </summary>
        public float progress { get { return m_IsDone ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        bool IPendingYield.IsDone { get { return m_IsDone; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_Name;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_ResumeAt;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Name = name;
            m_Stack.Push(routine);
        }
    }

    internal static class Coroutines
    {
        static readonly object NextFrame = new object();
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (owner.m_Destroyed || (object)owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, name);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.m_Wait = null;
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                Coroutine other = y as Coroutine;
                if (other != null && other.m_Done) continue;
                IEnumerator nested = y as IEnumerator;
                if (nested != null) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y ?? NextFrame;
                co.m_WaitFrame = Time.frameCount;
                WaitForSeconds seconds = y as WaitForSeconds;
                if (seconds != null) co.m_ResumeAt = Time.time + seconds.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Running.Remove(co);
            foreach (Coroutine waiter in s_Running.ToArray())
                if (!waiter.m_Done && waiter.m_Wait == co) Advance(waiter);
        }

        static bool Ready(Coroutine co, bool endOfFrame, bool fixedStep)
        {
            object w = co.m_Wait;
            if (w == null) return false;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (w is WaitForFixedUpdate) return fixedStep && Time.frameCount > co.m_WaitFrame;
            if (endOfFrame || fixedStep) return false;
            if (w is Coroutine) return ((Coroutine)w).m_Done;
            if (w is WaitForSeconds) return Time.frameCount > co.m_WaitFrame && Time.time >= co.m_ResumeAt;
            IPendingYield pending = w as IPendingYield;
            if (pending != null) return pending.IsDone;
            return Time.frameCount > co.m_WaitFrame;
        }

        /// <summary>Resumes the coroutines whose wait is over: after Update, at end of frame, or at the fixed step.</summary>
        internal static void Resume(bool endOfFrame, bool fixedStep)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { co.m_Done = true; s_Running.Remove(co); continue; }
                if (Ready(co, endOfFrame, fixedStep)) Advance(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, object which)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if ((object)co.m_Owner != owner) continue;
                bool match = which is string ? co.m_Name == (string)which : which is Coroutine ? co == which : co.m_Routine == which;
                if (match) { co.m_Done = true; s_Running.Remove(co); }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Running.ToArray())
                if ((object)co.m_Owner == owner) { co.m_Done = true; s_Running.Remove(co); }
        }

        internal static void Clear() { s_Running.Clear(); }
    }

    internal static class Invokes
    {
        sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Rate;
            public int Frame;
        }

        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float delay, float rate)
        {
            s_Entries.Add(new Entry { Owner = owner, Method = method, Time = UnityEngine.Time.time + delay, Rate = rate, Frame = UnityEngine.Time.frameCount });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            s_Entries.RemoveAll(e => (object)e.Owner == owner && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Entries.Exists(e => (object)e.Owner == owner && (method == null || e.Method == method));
        }

        internal static void Run()
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                if (!s_Entries.Contains(e)) continue;
                if (e.Owner.m_Destroyed) { s_Entries.Remove(e); continue; }
                if (e.Time > UnityEngine.Time.time || e.Frame >= UnityEngine.Time.frameCount) continue;
                if (e.Rate > 0f) { e.Time += e.Rate; e.Frame = UnityEngine.Time.frameCount; }
                else s_Entries.Remove(e);
                Messages.Call(e.Owner, e.Method, null, true);
            }
        }

        internal static void Clear() { s_Entries.Clear(); }
    }
}
