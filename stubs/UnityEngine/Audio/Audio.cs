// Stand-in of UnityEngine.AudioClip and AudioSource (Unity 4 API): no sound is made. A source keeps its
// settings; after Play it counts as playing for the clip's length (or until stopped when it loops).
namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        internal float m_Length;

        internal AudioClip() { }

        public float length { get { return m_Length; } }
    }

    public partial class AudioSource
    {
        bool m_Playing;
        float m_StartedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;

        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (loop) return true;
                float length = (object)clip == null ? 0f : clip.length;
                if (Time.realtimeSinceStartup - m_StartedAt < length) return true;
                m_Playing = false;
                return false;
            }
        }

        public void Play()
        {
            m_Playing = (object)clip != null;
            m_StartedAt = Time.realtimeSinceStartup;
        }

        public void Pause() { m_Playing = false; }

        public void Stop() { m_Playing = false; }

        public void PlayOneShot(AudioClip clip) { }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
