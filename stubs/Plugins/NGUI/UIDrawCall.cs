// Stand-in of NGUI 2.x UIDrawCall (Tasharen): only its clipping modes; nothing is drawn.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None,
        HardClip,
        AlphaClip,
        SoftClip,
    }
}
