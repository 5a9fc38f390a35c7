using UnityEngine;

// The sprite UITextureDynamic puts on its object when the picture is in an atlas; the atlas is given back on
// disable and set again on enable, and the sprite is then taken from it again by name.
[ExecuteInEditMode]
public class UISpritDynamic : UISprite
{
    void OnEnable()
    {
        // The UVs are rebuilt only when both the atlas and the sprite name are set. Otherwise
        // enabling does nothing.
        if (atlas != null && !string.IsNullOrEmpty(spriteName))
        {
            UpdateUVs(true);
        }
    }
}
