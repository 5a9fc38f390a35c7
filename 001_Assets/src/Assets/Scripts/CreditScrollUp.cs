/*
 * Scrolls a UIDraggableCamera's transform upward at speed units per second, and loops it back when
 * the view leaves its vertical bounds.
 */
using UnityEngine;

public class CreditScrollUp : MonoBehaviour
{
    public float speed;
    Vector3 temp;
    UIDraggableCamera draggable;
    // Use this for initialization
    void Start()
    {
        draggable = gameObject.GetComponent<UIDraggableCamera>();
        draggable.Press(true);
        draggable.constrainToBounds = false;
    }

    // Update is called once per frame
    void Update()
    {
        temp = transform.localPosition;
        temp.y += Time.deltaTime * speed;
        transform.localPosition = temp;

        // When the view is fully out vertically, y is reset to 0 and, with constrainToBounds
        // briefly on, the camera is snapped back inside its bounds. The earlier x is then restored
        // so that only y moves.
        if (draggable.IsOutOfBounds(ConstraintAxis.Vertical, false))
        {
            float tmpX = temp.x;
            temp.y = 0;
            transform.localPosition = temp;

            draggable.constrainToBounds = true;
            draggable.ConstrainToBounds(true);
            draggable.constrainToBounds = false;

            temp = transform.localPosition;
            temp.x = tmpX;

            transform.localPosition = temp;
        }
        else if (draggable.IsOutOfBounds(ConstraintAxis.Vertical, true))
        {
            draggable.constrainToBounds = true;
        }
        else
        {
            draggable.constrainToBounds = false;
        }

    }
}
