// Stand-in of Unity 4's legacy animation: Animation, AnimationState, AnimationClip, PlayMode and WrapMode.
// Nothing moves: clips are not shipped, so any clip asked for by name has a state, with no length; Play and
// CrossFade mark it enabled and it ends at once (nothing is ever playing). Values set on states are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum WrapMode { ClampForever = 8 }

    public sealed partial class AnimationClip : Object
    {
        public AnimationClip() { }

        public float length { get { return 0f; } }
        public WrapMode wrapMode { get; set; }
    }

    /// <summary>Unity's base of AnimationState: a reference to engine data that tests as false once gone.</summary>
    public partial class TrackedReference
    {
        public static implicit operator bool(TrackedReference exists) { return exists != null; }
    }

    /// <summary>Marked serializable so that a copied Animation (Instantiate) gets its own states.</summary>
    [Serializable]
    public sealed partial class AnimationState : TrackedReference
    {
        float m_Time;

        internal AnimationState() { }

        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public int layer { get; set; }
        public float length { get { return 0f; } }

        /// <summary>With no clip length to divide by, time and normalizedTime are kept as one value.</summary>
        public float time { get { return m_Time; } set { m_Time = value; } }
        public float normalizedTime { get { return m_Time; } set { m_Time = value; } }
    }

    public partial class Animation
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                AnimationState state;
                if (!m_States.TryGetValue(name, out state))
                {
                    state = new AnimationState();
                    m_States[name] = state;
                }
                return state;
            }
        }

        /// <summary>Nothing plays: a started clip ends at once.</summary>
        public bool isPlaying { get { return false; } }

        public bool IsPlaying(string name) { return false; }

        public bool Play() { return (object)clip != null && Play(clip.name, PlayMode.StopSameLayer); }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState other in m_States.Values) other.enabled = false;
            state.enabled = true;
            state.weight = 1f;
            state.time = 0f;
            return true;
        }

        public void CrossFade(string animation) { Play(animation, PlayMode.StopSameLayer); }

        public void CrossFade(string animation, float fadeLength) { Play(animation, PlayMode.StopSameLayer); }

        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        public void Stop()
        {
            foreach (AnimationState state in m_States.Values) Stop(state);
        }

        public void Stop(string name)
        {
            AnimationState state;
            if (name != null && m_States.TryGetValue(name, out state)) Stop(state);
        }

        static void Stop(AnimationState state)
        {
            state.enabled = false;
            state.time = 0f;
        }

        /// <summary>Applies the current pose; there is no pose here.</summary>
        public void Sample() { }

        public void SyncLayer(int layer) { }
    }
}
