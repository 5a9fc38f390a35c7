// Stand-in of NGUI 2.x UITexture (Tasharen): a widget showing a whole texture through its material.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Material mMat;

    public Material material
    {
        get { return mMat; }
        set
        {
            if (mMat != value)
            {
                mMat = value;
                MarkAsChanged();
            }
        }
    }

    public override Texture mainTexture
    {
        get { return mMat != null ? mMat.mainTexture : null; }
    }

    internal override Vector2 nativeSize
    {
        get
        {
            Texture tex = mainTexture;
            return tex == null ? Vector2.zero : new Vector2(tex.width, tex.height);
        }
    }
}
