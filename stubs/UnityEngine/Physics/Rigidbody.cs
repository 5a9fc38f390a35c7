// Stand-in of UnityEngine.Rigidbody and RigidbodyConstraints (Unity 4 API): velocities, constraints and
// settings are kept; there is no simulation, so forces change nothing.
namespace UnityEngine
{
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112
    }

    public partial class Rigidbody
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public void WakeUp() { }

        public void AddForceAtPosition(Vector3 force, Vector3 position) { }
    }
}
