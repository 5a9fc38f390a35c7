using UnityEngine;

// One item view of a UIDraggableRoot list: drags on it scroll the list.
public class UIDragRoot : MonoBehaviour
{
    public UIDraggableRoot draggable;

    void Awake()
    {
        if (draggable == null && transform.parent != null)
        {
            draggable = transform.parent.GetComponentInParent<UIDraggableRoot>();
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && draggable != null)
        {
            draggable.Drag(delta);
        }
    }
}
