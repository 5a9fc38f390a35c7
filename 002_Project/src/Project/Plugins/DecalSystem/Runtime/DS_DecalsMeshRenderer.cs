/*
 * Extends the decal mesh renderer so that its mesh, optionally merged with another object's mesh,
 * can be baked into a target GameObject.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Edelweiss.DecalSystem;

public class DS_DecalsMeshRenderer : DecalsMeshRenderer 
{
    // Use this for initialization
    void Start()
    {

    }

    public void toGameObject(GameObject target, GameObject source = null)
    {
        MeshData md = new MeshData(this.gameObject);
        if (source)
        {
            // In the merged data, the source's vertices, submeshes and materials come first,
            // followed by this object's.
            md += new MeshData(source);

        }
        md.ToGameObject(target);
        // The vertices are already in world space, so the target's transform is reset to identity
        // to avoid applying a transform twice.
        target.transform.position = Vector3.zero;
        target.transform.rotation = Quaternion.identity;
        target.transform.localScale = Vector3.one;
    }
}
