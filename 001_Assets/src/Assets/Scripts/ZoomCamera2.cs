/*
 * Pans and zooms a UIViewport camera in a straight line from where it is to this object's x and y
 * and to zoomTargetValue, over zoomTime seconds. DoZoom records the start values and the
 * differences. Update then steps the animation each frame and holds the draggable camera pressed
 * while it runs. An orthographic camera zooms through fullSize, and a perspective camera through
 * fieldOfView.
 */
using UnityEngine;

public class ZoomCamera2 : MonoBehaviour
{
    private bool doZoom;
    private Vector3 targetPos;
    private Vector3 startPos;
    /// <summary>
    /// Offset from the start position to the target, which Update scales by the fraction of time
    /// elapsed.
    /// </summary>
    private Vector3 paneValue;

    private float zoomStartValue;
    public float zoomTargetValue;

    private float zoomValue;

    public float zoomTime;
    private float elapsed;

    public UIViewport zoomCamera;

    void Start()
    {
        draggable = zoomCamera.GetComponent<UIDraggableCamera>();
    }

    private UIDraggableCamera draggable;

    void Update()
    {
        if ( doZoom )
        {
            // Marking the draggable camera as pressed keeps dragging from fighting the animation.
            draggable.mPressed = true;
            elapsed += Time.deltaTime;

            // Linear step. Example: zoomTime 0.5 and elapsed 0.25 place the camera halfway along
            // paneValue.
            Vector3 np = startPos + ( elapsed / zoomTime ) * paneValue;
            zoomCamera.transform.position = np;

            float nz = zoomStartValue + ( elapsed / zoomTime) * zoomValue;


            if (zoomCamera.camera.isOrthoGraphic)
            {
                zoomCamera.fullSize = nz;
            }
            else
            {
                zoomCamera.camera.fieldOfView = nz;
            }


            // Once time is up, the zoom value is set exactly to the target, which removes any
            // overshoot from the last frame.
            if ( elapsed >= zoomTime )
            {
                doZoom = false;

                if ( zoomCamera.camera.isOrthoGraphic )
                {
                    zoomCamera.fullSize = zoomTargetValue;
                }
                else
                {
                    zoomCamera.camera.fieldOfView = zoomTargetValue;
                }
            }
        }
    }

    public void DoZoom()
    {
        doZoom = true;
        elapsed = 0;

        startPos = zoomCamera.transform.position;

        targetPos.x = this.transform.position.x;
        targetPos.y = this.transform.position.y;
        // The camera keeps its own z, so the move is a pan in x and y only.
        targetPos.z = zoomCamera.transform.position.z;

        paneValue = targetPos - startPos;

        if ( zoomCamera.camera.isOrthoGraphic )
        {
            zoomStartValue = zoomCamera.fullSize;
        }
        else
        {
            zoomStartValue = zoomCamera.camera.fieldOfView;
        }

        zoomValue = zoomTargetValue - zoomStartValue;
    }
}
