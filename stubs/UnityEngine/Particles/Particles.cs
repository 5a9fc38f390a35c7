// Stand-in of UnityEngine.ParticleSystem and Unity 4's legacy particles (ParticleEmitter, ParticleAnimator,
// ParticleRenderer): settings and the playing state are kept; no particle is made or drawn.
namespace UnityEngine
{
    public partial class ParticleSystem
    {
        bool m_Playing;

        public bool enableEmission { get; set; } = true;
        public bool isPlaying { get { return m_Playing; } }

        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
    }

    public partial class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
    }

    public sealed partial class ParticleAnimator : Component
    {
        public bool doesAnimateColor { get; set; } = true;
    }

    public sealed partial class ParticleRenderer : Renderer
    {
        public int uvAnimationXTile { get; set; } = 1;
        public int uvAnimationYTile { get; set; } = 1;
    }
}
