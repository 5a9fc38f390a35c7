// Stand-in of UnityEngine.Mesh, MeshFilter and BoneWeight (Unity 4 API): a mesh keeps its vertices, triangles
// (per sub-mesh), uv, normals, colours and the rest as set; bounds and normals are recalculated for real.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16 = 0, UInt32 = 1 }
}

namespace UnityEngine
{
    public partial struct BoneWeight
    {
        int m_BoneIndex0;
        float m_Weight0;

        public int boneIndex0 { get { return m_BoneIndex0; } set { m_BoneIndex0 = value; } }
        public float weight0 { get { return m_Weight0; } set { m_Weight0 = value; } }
    }

    public sealed partial class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Vector2[] m_Uv = new Vector2[0];
        Vector2[] m_Uv1 = new Vector2[0];
        Vector2[] m_Uv2 = new Vector2[0];
        Color[] m_Colors = new Color[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

        public Mesh() { }

        /// <summary>
        /// Only stored here: the stub sets no vertex limit, while Unity's 16-bit index format
        /// supports at most 65535 vertices in a mesh.
        /// </summary>
        public Rendering.IndexFormat indexFormat { get; set; }

        Bounds m_Bounds;

        public int vertexCount { get { return m_Vertices.Length; } }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = Copy(value); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
        public Vector2[] uv1 { get { return (Vector2[])m_Uv1.Clone(); } set { m_Uv1 = Copy(value); } }
        public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = Copy(value); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }
        public BoneWeight[] boneWeights { get { return (BoneWeight[])m_BoneWeights.Clone(); } set { m_BoneWeights = Copy(value); } }
        public Matrix4x4[] bindposes { get { return (Matrix4x4[])m_Bindposes.Clone(); } set { m_Bindposes = Copy(value); } }

        /// <summary>Every sub-mesh's triangles, one after the other; setting them makes one sub-mesh.</summary>
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] sub in m_SubMeshes) all.AddRange(sub);
                return all.ToArray();
            }
            set
            {
                m_SubMeshes = new List<int[]> { Copy(value) };
            }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                int n = Math.Max(1, value);
                while (m_SubMeshes.Count < n) m_SubMeshes.Add(new int[0]);
                if (m_SubMeshes.Count > n) m_SubMeshes.RemoveRange(n, m_SubMeshes.Count - n);
            }
        }

        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count) throw new IndexOutOfRangeException("Failed getting triangles. Submesh index is out of bounds.");
            return (int[])m_SubMeshes[submesh].Clone();
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count) throw new IndexOutOfRangeException("Failed setting triangles. Submesh index is out of bounds.");
            m_SubMeshes[submesh] = Copy(triangles);
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0];
            m_Uv = new Vector2[0];
            m_Uv1 = new Vector2[0];
            m_Uv2 = new Vector2[0];
            m_Colors = new Color[0];
            m_BoneWeights = new BoneWeight[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            m_Bounds = new Bounds();
            m_Bounds.SetMinMax(min, max);
        }

        /// <summary>Each vertex's normal is the normalised sum of the normals of the triangles that use it.</summary>
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            foreach (int[] tris in m_SubMeshes)
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                    if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                    Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                    n[a] += face;
                    n[b] += face;
                    n[c] += face;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        /// <summary>Reorders for the GPU in Unity; the data stays as it is here.</summary>
        public void Optimize() { }

        static T[] Copy<T>(T[] values) { return values == null ? new T[0] : (T[])values.Clone(); }
    }

    public sealed partial class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Instanced;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; m_Instanced = false; }
        }

        /// <summary>The filter's own copy of the shared mesh, made on first use as Unity does.</summary>
        public Mesh mesh
        {
            get
            {
                if ((object)m_Mesh == null) { m_Mesh = new Mesh(); m_Instanced = true; }
                else if (!m_Instanced)
                {
                    m_Mesh = Instantiate(m_Mesh);
                    m_Instanced = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }
    }
}
