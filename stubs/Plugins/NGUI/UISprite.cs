// Stand-in of NGUI 2.x UISprite (Tasharen): a widget showing one sprite of an atlas, kept by name.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;
    UIAtlas.Sprite mSprite;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            if (mAtlas != value)
            {
                mAtlas = value;
                mSprite = null;
                MarkAsChanged();
            }
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName != value)
            {
                mSpriteName = value;
                mSprite = null;
                MarkAsChanged();
            }
        }
    }

    /// <summary>The atlas entry shown; looked up by spriteName when not set.</summary>
    public UIAtlas.Sprite sprite
    {
        get
        {
            if (mSprite == null && mAtlas != null) mSprite = mAtlas.GetSprite(mSpriteName);
            return mSprite;
        }
        set
        {
            mSprite = value;
            if (value != null) mSpriteName = value.name;
            MarkAsChanged();
        }
    }

    public override Texture mainTexture
    {
        get { return (mAtlas != null && mAtlas.spriteMaterial != null) ? mAtlas.spriteMaterial.mainTexture : null; }
    }

    internal override Vector2 nativeSize
    {
        get
        {
            UIAtlas.Sprite s = sprite;
            return s == null ? Vector2.zero : new Vector2(s.outer.width, s.outer.height);
        }
    }

    /// <summary>Takes the sprite from the atlas again (the texture coordinates NGUI would rebuild).</summary>
    public virtual void UpdateUVs(bool force)
    {
        if (force || mSprite == null)
        {
            mSprite = null;
            if (sprite != null) MarkAsChanged();
        }
    }
}
