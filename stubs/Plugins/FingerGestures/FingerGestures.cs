// Stand-in of FingerGestures (touch gesture events): there is no touch screen here, so its events never fire.
using UnityEngine;

public static class FingerGestures
{
    /// <summary>
    /// Only Right and Left are declared here, while FingerGestures also has Up and Down among its
    /// swipe directions.
    /// </summary>
    public enum SwipeDirection
    {
        Right = 1 << 0,
        Left = 1 << 1
    }

    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
    public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerSwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);
    public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
    public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
    public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);

    public static event FingerDownEventHandler OnFingerDown;
    public static event FingerUpEventHandler OnFingerUp;
    public static event FingerTapEventHandler OnFingerTap;
    public static event FingerMoveEventHandler OnFingerMoveBegin;
    public static event FingerMoveEventHandler OnFingerMove;
    public static event FingerMoveEventHandler OnFingerMoveEnd;
    public static event FingerSwipeEventHandler OnFingerSwipe;
    public static event FingerDragBeginEventHandler OnFingerDragBegin;
    public static event FingerDragMoveEventHandler OnFingerDragMove;
    public static event FingerDragEndEventHandler OnFingerDragEnd;
}
