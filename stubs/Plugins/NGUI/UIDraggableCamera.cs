// Stand-in of NGUI 2.x UIDraggableCamera (Tasharen), with the game's constrainToBounds, mPressed and
// IsOutOfBounds: dragging moves the camera by the drag times scale; with constrainToBounds the camera is kept
// over the widgets under rootForBounds. There is no momentum: a constrained camera moves at once.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
    public Transform rootForBounds;
    public Vector2 scale = Vector2.one;

    /// <summary>The game's modified NGUI: whether releasing (and ConstrainToBounds) keeps the camera in bounds.</summary>
    public bool constrainToBounds = true;

    /// <summary>The game's modified NGUI: true while a drag holds the camera.</summary>
    public bool mPressed = false;

    /// <summary>How far the camera lies outside the widgets' bounds (zero inside), in world space.</summary>
    Vector3 CalculateConstrainOffset()
    {
        if (rootForBounds == null) return Vector3.zero;
        Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(rootForBounds);
        Vector3 p = transform.position;
        Vector3 offset = Vector3.zero;
        if (p.x < b.min.x) offset.x = p.x - b.min.x;
        else if (p.x > b.max.x) offset.x = p.x - b.max.x;
        if (p.y < b.min.y) offset.y = p.y - b.min.y;
        else if (p.y > b.max.y) offset.y = p.y - b.max.y;
        return offset;
    }

    /// <summary>Brings the camera back over the widgets when constrainToBounds is set; true when it moved.</summary>
    public bool ConstrainToBounds(bool immediate)
    {
        if (!constrainToBounds) return false;
        Vector3 offset = CalculateConstrainOffset();
        if (offset.sqrMagnitude > 0f)
        {
            // The immediate argument is ignored, so the camera always jumps back; NGUI springs it
            // back unless immediate is set.
            transform.position -= offset;
            return true;
        }
        return false;
    }

    /// <summary>Whether the camera lies past the lower (lowerSide) or upper end of the bounds on the axis.</summary>
    public bool IsOutOfBounds(ConstraintAxis axis, bool lowerSide)
    {
        if (rootForBounds == null) return false;
        Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(rootForBounds);
        Vector3 p = transform.position;
        float value, min, max;
        if (axis == ConstraintAxis.X)
        {
            value = p.x; min = b.min.x; max = b.max.x;
        }
        else if (axis == ConstraintAxis.Z)
        {
            value = p.z; min = b.min.z; max = b.max.z;
        }
        else
        {
            value = p.y; min = b.min.y; max = b.max.y;
        }
        return lowerSide ? value < min : value > max;
    }

    public void Press(bool isPressed)
    {
        mPressed = isPressed;
        if (!isPressed) ConstrainToBounds(false);
    }

    internal void Drag(Vector2 delta)
    {
        Vector3 offset = Vector3.Scale((Vector3)delta, -(Vector3)scale);
        transform.localPosition += offset;
    }
}
