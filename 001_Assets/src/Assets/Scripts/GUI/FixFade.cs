/*
 * Keeps the alpha of a child mesh's material in step with the UITexture on the same object every
 * frame, and moves that mesh to layer 0 at start.
 */
using UnityEngine;


public class FixFade : MonoBehaviour
{
    UITexture bgTexture;
    Material fadeMaterial;
    Color color;

    void Start()
    {
        bgTexture = gameObject.GetComponent<UITexture>();
        var meshRend = gameObject.GetComponentInChildren<MeshRenderer>();
        meshRend.gameObject.layer = 0;
        // Reading .material gives this renderer its own material instance, so the alpha change
        // affects only this mesh.
        fadeMaterial = meshRend.material;
        color = fadeMaterial.color;
    }

    void Update()
    {
        color.a = bgTexture.color.a;
        fadeMaterial.color = color;
    }
}
