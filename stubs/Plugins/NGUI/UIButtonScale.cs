// Stand-in of NGUI 2.x UIButtonScale (Tasharen): the target takes the hover or pressed scale at once (no tween).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

    Vector3 mScale;
    bool mStarted = false;
    /// <summary>
    /// Only OnHover sets this here; NGUI instead asks UICamera whether the object is highlighted
    /// when a press ends.
    /// </summary>
    bool mHighlighted = false;

    void Start()
    {
        if (!mStarted)
        {
            mStarted = true;
            if (tweenTarget == null) tweenTarget = transform;
            mScale = tweenTarget.localScale;
        }
    }

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        Start();
        tweenTarget.localScale = isPressed ? Vector3.Scale(mScale, pressed) : (mHighlighted ? Vector3.Scale(mScale, hover) : mScale);
    }

    void OnHover(bool isOver)
    {
        if (!enabled) return;
        Start();
        tweenTarget.localScale = isOver ? Vector3.Scale(mScale, hover) : mScale;
        mHighlighted = isOver;
    }
}
