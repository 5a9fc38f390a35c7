// Stand-in of NGUI 2.x UIWidget (Tasharen), as the game's modified copy has it: a widget keeps its colour, pivot,
// depth and the game's extra alpha2; its size is its local scale times its relative size. Nothing is drawn.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] Color mColor = Color.white;
    [SerializeField] Pivot mPivot = Pivot.Center;
    [SerializeField] int mDepth = 0;
    [SerializeField] float mAlpha2 = 1f;

    /// <summary>The game's modified NGUI: whether the widget keeps its material in the scene.</summary>
    public bool SaveMaterial = true;

    Transform mTrans;
    UIPanel mPanel;
    bool mChanged = true;

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor != value)
            {
                mColor = value;
                mChanged = true;
            }
        }
    }

    /// <summary>The game's second alpha: a factor on the colour's alpha, 1 by default.</summary>
    public float alpha2
    {
        get { return mAlpha2; }
        set
        {
            value = Mathf.Clamp01(value);
            if (mAlpha2 != value)
            {
                mAlpha2 = value;
                mChanged = true;
            }
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot != value)
            {
                mPivot = value;
                mChanged = true;
            }
        }
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth != value)
            {
                mDepth = value;
                mChanged = true;
            }
        }
    }

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null) mTrans = transform;
            return mTrans;
        }
    }

    /// <summary>The texture the widget shows; none for a widget without art.</summary>
    public virtual Texture mainTexture { get { return null; } }

    /// <summary>Size of the widget in units of its local scale.</summary>
    public virtual Vector2 relativeSize { get { return Vector2.one; } }

    /// <summary>Size of the widget's art in pixels, for the aspect-ratio fixes; zero when unknown.</summary>
    internal virtual Vector2 nativeSize { get { return relativeSize; } }

    /// <summary>The corner of the widget's rectangle at the origin, in units of its size (NGUI 2's pivotOffset).</summary>
    internal Vector2 pivotOffset
    {
        get
        {
            Vector2 v = Vector2.zero;
            if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
            else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
            if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
            else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
            return v;
        }
    }

    public void MarkAsChanged()
    {
        mChanged = true;
    }

    /// <summary>Finds the panel that would draw the widget.</summary>
    public void CreatePanel()
    {
        if (mPanel == null) mPanel = GetComponentInParent<UIPanel>();
        mChanged = true;
    }

    /// <summary>The game's modified NGUI: the width follows the height in the art's aspect ratio.</summary>
    public void ChangeWidthToAspectRatio()
    {
        Vector2 size = nativeSize;
        if (size.x <= 0f || size.y <= 0f) return;
        Vector3 scale = cachedTransform.localScale;
        scale.x = scale.y * size.x / size.y;
        cachedTransform.localScale = scale;
        mChanged = true;
    }

    /// <summary>The game's modified NGUI: the height follows the width in the art's aspect ratio.</summary>
    public void ChangeHeightToAspectRatio()
    {
        Vector2 size = nativeSize;
        if (size.x <= 0f || size.y <= 0f) return;
        Vector3 scale = cachedTransform.localScale;
        scale.y = scale.x * size.y / size.x;
        cachedTransform.localScale = scale;
        mChanged = true;
    }

    /// <summary>Called every frame as in NGUI; with nothing to draw it only takes the change in.</summary>
    public void Update()
    {
        mChanged = false;
    }
}
