// Stand-in of NGUI 2.x UIDragCamera (Tasharen), with the game's dragDir and shoudFade: presses and drags on
// the object are handed to its UIDraggableCamera; a drag keeps to dragDir's axis.
using System;
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
    public UIDraggableCamera draggableCamera;

    /// <summary>The game's modified NGUI: the drag axis, a value of the game's UIGridSelected.Alighnment
    /// (declared in the game's assembly); null drags freely.</summary>
    public Enum dragDir;

    /// <summary>The game's modified NGUI: whether items fade while dragged (nothing is drawn).</summary>
    public bool shoudFade = true;

    void Awake()
    {
        if (draggableCamera == null) draggableCamera = GetComponentInParent<UIDraggableCamera>();
    }

    void OnPress(bool isPressed)
    {
        if (enabled && gameObject.activeInHierarchy && draggableCamera != null) draggableCamera.Press(isPressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (!enabled || !gameObject.activeInHierarchy || draggableCamera == null) return;
        string axis = dragDir == null ? null : dragDir.ToString();
        if (axis == "Vertical") delta.x = 0f;
        else if (axis == "Horizental") delta.y = 0f;
        draggableCamera.Drag(delta);
    }
}
