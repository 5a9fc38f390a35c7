// Stand-in of UnityEngine.Collider and its kinds (BoxCollider, MeshCollider, WheelCollider), WheelHit and
// JointSpring (Unity 4 API): settings are kept; a box gives its real world bounds; nothing collides, casts hit
// nothing and a wheel never touches the ground.
namespace UnityEngine
{
    public partial class Collider
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The world-space box around the collider; a point at the object's position unless the kind has a shape.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 half = size * 0.5f;
                Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                    b.Encapsulate(m.MultiplyPoint3x4(corner));
                }
                return b;
            }
        }
    }

    public partial class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public partial struct JointSpring
    {
        public float spring;
        public float damper;
    }

    public partial struct WheelHit
    {
        Vector3 m_Point;

        public Vector3 point { get { return m_Point; } }
    }

    public partial class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public JointSpring suspensionSpring { get; set; } = new JointSpring { spring = 35000f, damper = 4500f };

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            return false;
        }
    }
}
