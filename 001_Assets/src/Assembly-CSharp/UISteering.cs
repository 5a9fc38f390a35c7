using UnityEngine;

// The on-screen steering wheel: dragging sideways turns the wheel (target) up to maxAngle each way;
// position.x is the turn in -1..1 (right positive), back to zero when the wheel is let go.
public class UISteering : MonoBehaviour
{
    public Transform target;
    public float maxAngle = 90.0f;
    public float degreesPerUnit = 1.0f;
    public Vector2 position = Vector2.zero;

    private float angle = 0;
    private Quaternion rest = Quaternion.identity;
    private bool started = false;

    void Start()
    {
        if (target == null)
        {
            target = transform;
        }
        rest = target.localRotation;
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
        if (!enabled || !started || maxAngle <= 0)
        {
            return;
        }

        angle = Mathf.Clamp(angle + delta.x * degreesPerUnit, -maxAngle, maxAngle);
        position = new Vector2(angle / maxAngle, 0);

        // turning right is clockwise on screen
        target.localRotation = rest * Quaternion.Euler(0, 0, -angle);
    }

    public void ResetJoystick()
    {
        angle = 0;
        position = Vector2.zero;

        if (started)
        {
            target.localRotation = rest;
        }
    }
}
