// Stand-in of the Edelweiss Decal System decals (Decals, SkinnedDecals and their mesh renderers): decals are kept, no mesh is built or drawn.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
    public class Decals : MonoBehaviour
    {
        // The UV rectangles of the decals' atlas.
        public Rect[] uvRectangles = new Rect[0];

        // The renderers would show the cut meshes; none are cut here, so nothing is handed to them.
        public void UpdateDecalsMeshes(DecalsMesh decalsMesh)
        {
        }

        protected virtual DecalsMeshRenderer AddDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
        {
            return a_GameObject.AddComponent<DecalsMeshRenderer>();
        }
    }

    public class DecalsMeshRenderer : MonoBehaviour
    {
    }

    public class SkinnedDecals : MonoBehaviour
    {
        protected virtual SkinnedDecalsMeshRenderer AddSkinnedDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
        {
            return a_GameObject.AddComponent<SkinnedDecalsMeshRenderer>();
        }
    }

    public class SkinnedDecalsMeshRenderer : MonoBehaviour
    {
    }
}
