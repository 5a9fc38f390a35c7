using UnityEngine;

// The on-screen stick: dragging moves the thumb (target) up to radius from where it rests; position is the
// thumb's offset in -1..1 on each axis, back to zero when the stick is let go.
public class UIJoystick : MonoBehaviour
{
    public Transform target;
    public float radius = 60.0f;
    public Vector2 position = Vector2.zero;

    private Vector3 center;
    private Vector2 drag = Vector2.zero;
    private bool started = false;

    void Start()
    {
        if (target == null)
        {
            target = transform;
        }
        center = target.localPosition;
        started = true;
    }

    void OnPress(bool pressed)
    {
        if (!pressed)
        {
            ResetJoystick();
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!enabled || !started || radius <= 0)
        {
            return;
        }

        drag += delta;
        if (drag.magnitude > radius)
        {
            drag = drag.normalized * radius;
        }

        position = drag / radius;
        target.localPosition = center + new Vector3(drag.x, drag.y, 0);
    }

    public void ResetJoystick()
    {
        drag = Vector2.zero;
        position = Vector2.zero;

        if (started)
        {
            target.localPosition = center;
        }
    }
}
