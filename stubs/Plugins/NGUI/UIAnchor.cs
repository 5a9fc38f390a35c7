// Stand-in of NGUI 2.x UIAnchor (Tasharen): keeps the screen side it sticks to; there is no screen to follow.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }

    public Side side = Side.Center;
}
