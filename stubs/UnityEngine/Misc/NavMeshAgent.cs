// Stand-in of UnityEngine.NavMeshAgent (Unity 4 API): there is no navigation mesh; the agent keeps its
// settings and destination and does not move.
namespace UnityEngine
{
    public sealed partial class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;

        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        /// <summary>
        /// Always zero: unlike Unity's agent, this one never moves.
        /// </summary>
        public Vector3 velocity { get { return Vector3.zero; } }

        /// <summary>Kept; with no navigation mesh the path cannot be planned, so the answer is false.</summary>
        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            return false;
        }

        public void Stop() { }
    }
}
