// Stand-in of UnityEngine.Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, LineRenderer), Projector,
// LODGroup, Light and Flare (Unity 4 API): materials and settings are kept; nothing is drawn or lit.
// 'material' / 'materials' give the renderer its own copies of the shared materials on first use, as Unity does.
using System;

namespace UnityEngine
{
    public partial class Renderer
    {
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetSlot(0, value, false); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) SetSlot(0, null, false);
                return Instance(0);
            }
            set { SetSlot(0, value, true); }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Instance(i);
                return (Material[])m_Materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                foreach (Material m in m_Materials) if ((object)m != null) m.m_Owner = this;
            }
        }

        void SetSlot(int index, Material value, bool instanced)
        {
            if (m_Materials.Length <= index) Array.Resize(ref m_Materials, index + 1);
            m_Materials[index] = value;
            if (instanced && (object)value != null) value.m_Owner = this;
        }

        Material Instance(int index)
        {
            Material shared = m_Materials[index];
            if ((object)shared == null || (object)shared.m_Owner != this)
            {
                Material copy = (object)shared == null ? new Material() : new Material(shared);
                if ((object)shared != null) copy.name = shared.name + " (Instance)";
                copy.m_Owner = this;
                m_Materials[index] = copy;
            }
            return m_Materials[index];
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
        Transform[] m_Bones = new Transform[0];

        public Mesh sharedMesh { get; set; }

        public Transform[] bones
        {
            get { return (Transform[])m_Bones.Clone(); }
            set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
        }
    }

    /// <summary>Keeps its points, colours and widths; draws nothing.</summary>
    public sealed partial class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        Color m_StartColor = Color.white;
        Color m_EndColor = Color.white;
        float m_StartWidth = 1f;
        float m_EndWidth = 1f;

        public void SetVertexCount(int count) { Array.Resize(ref m_Positions, Math.Max(0, count)); }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public void SetColors(Color start, Color end)
        {
            m_StartColor = start;
            m_EndColor = end;
        }

        public void SetWidth(float start, float end)
        {
            m_StartWidth = start;
            m_EndWidth = end;
        }
    }

    public sealed partial class Projector : Behaviour
    {
        public Material material { get; set; }
    }

    public partial class LODGroup : Component
    {
        public float size { get; set; } = 1f;
    }

    public sealed partial class Flare : Object
    {
    }

    public partial class Light
    {
        public Flare flare { get; set; }
    }
}
