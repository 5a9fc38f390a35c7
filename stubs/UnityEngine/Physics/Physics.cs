// Stand-in of UnityEngine.Physics, RaycastHit, Collision and ContactPoint (Unity 4 API): there is no physics
// world, so every ray and sphere cast hits nothing and no collision is ever reported.
namespace UnityEngine
{
    public partial struct RaycastHit
    {
        Vector3 m_Point;
        Vector3 m_Normal;
        float m_Distance;
        Collider m_Collider;

        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }
        public Collider collider { get { return m_Collider; } }
    }

    public partial struct ContactPoint
    {
        Vector3 m_Point;

        public Vector3 point { get { return m_Point; } }
    }

    public partial class Collision
    {
        GameObject m_GameObject;
        ContactPoint[] m_Contacts = new ContactPoint[0];

        public GameObject gameObject { get { return m_GameObject; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }

    public partial class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        /// <summary>
        /// Distance and layerMask are ignored, and hitInfo keeps its default (zero point, normal
        /// and distance, null collider), whereas Unity tests the ray against the colliders on those
        /// layers up to that distance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance) { return new RaycastHit[0]; }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
