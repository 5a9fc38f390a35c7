/*
 * Serializable pairing of a texture with a two-component image count.
 */
using UnityEngine;

[System.Serializable]
public class AdImageContainer
{
    public Texture ImagesTexture;
    public Vector2 imagesOnTexture = new Vector2(1, 1);
}
