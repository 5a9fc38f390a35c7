// Stand-in of NGUI 2.x UIPanel (Tasharen), with the game's UpdateEverySec: keeps its clipping settings;
// Refresh marks its widgets changed, as there is nothing to rebuild.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = Vector4.zero;

    /// <summary>The game's modified NGUI: how often the panel rebuilds, in seconds (0: every frame).</summary>
    public float UpdateEverySec = 0f;

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    public Vector4 clipRange
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public void Refresh()
    {
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
            w.MarkAsChanged();
    }
}
