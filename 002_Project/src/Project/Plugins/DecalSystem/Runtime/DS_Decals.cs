/*
 * Subclasses Decals so that, when the base adds a mesh renderer component, it attaches a
 * DS_DecalsMeshRenderer instead.
 */
using UnityEngine;
using Edelweiss.DecalSystem;

public class DS_Decals : Decals 
{
    [HideInInspector]
    public GameObject lastAtlasImported = null;

    protected override DecalsMeshRenderer AddDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
    {
        DecalsMeshRenderer _Renderer = a_GameObject.AddComponent<DS_DecalsMeshRenderer>();

        return _Renderer;
    }
}
