// Stand-in of the Edelweiss Decal System projectors (DecalProjector and the projector components and groups): they hold their settings; nothing is projected.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
    public class DecalProjector
    {
        readonly Vector3 m_Position;
        readonly Quaternion m_Rotation;
        readonly Vector3 m_Scale;
        readonly float m_CullingAngle;
        readonly float m_MeshOffset;
        readonly int m_UV1RectangleIndex;
        readonly int m_UV2RectangleIndex;

        public DecalProjector(Vector3 a_Position, Quaternion a_Rotation, Vector3 a_Scale, float a_CullingAngle, float a_MeshOffset, int a_UV1RectangleIndex, int a_UV2RectangleIndex)
        {
            m_Position = a_Position;
            m_Rotation = a_Rotation;
            m_Scale = a_Scale;
            m_CullingAngle = a_CullingAngle;
            m_MeshOffset = a_MeshOffset;
            m_UV1RectangleIndex = a_UV1RectangleIndex;
            m_UV2RectangleIndex = a_UV2RectangleIndex;
        }
    }

    public class DecalProjectorComponent : MonoBehaviour
    {
    }

    public class DecalProjectorGroup : MonoBehaviour
    {
    }

    public class SkinnedDecalProjectorComponent : MonoBehaviour
    {
    }

    public class SkinnedDecalProjectorGroup : MonoBehaviour
    {
    }
}
