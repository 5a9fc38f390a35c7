// Stand-in of the Edelweiss Decal System mesh building (DecalsMesh, DecalsMeshCutter): projectors are kept; meshes are not added, cut or offset.
using System.Collections.Generic;
using UnityEngine;

namespace Edelweiss.DecalSystem
{
    public class DecalsMesh
    {
        readonly Decals m_Decals;
        readonly List<DecalProjector> m_Projectors = new List<DecalProjector>();

        public DecalsMesh(Decals a_Decals)
        {
            m_Decals = a_Decals;
        }

        public void AddProjector(DecalProjector a_Projector)
        {
            m_Projectors.Add(a_Projector);
        }

        public void RemoveProjector(DecalProjector a_Projector)
        {
            m_Projectors.Remove(a_Projector);
        }

        public void Add(Mesh a_Mesh, Matrix4x4 a_WorldToMeshMatrix, Matrix4x4 a_MeshToWorldMatrix)
        {
        }

        public void OffsetActiveProjectorVertices()
        {
        }
    }

    public class DecalsMeshCutter
    {
        public void CutDecalsPlanes(DecalsMesh a_DecalsMesh)
        {
        }
    }
}
