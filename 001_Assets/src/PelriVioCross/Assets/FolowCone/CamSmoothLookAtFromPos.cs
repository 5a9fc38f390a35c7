using UnityEngine;

// A camera placed at a car (pos), 'height' above it, turning smoothly to look at its target
// (or the way the car goes when there is none).
public class CamSmoothLookAtFromPos : MonoBehaviour
{
    public Transform pos;
    public Transform target;
    public float height = 2.0f;
    public float damping = 6.0f;

    void LateUpdate()
    {
        if (pos == null)
        {
            return;
        }
        transform.position = pos.position + Vector3.up * height;

        Vector3 direction = target != null ? target.position - transform.position : pos.forward;
        if (direction.sqrMagnitude < 0.0001f)
        {
            return;
        }
        Quaternion wanted = Quaternion.LookRotation(direction);
        transform.rotation = Quaternion.Slerp(transform.rotation, wanted, Mathf.Clamp01(damping * Time.deltaTime));
    }
}
