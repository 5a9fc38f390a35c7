using UnityEngine;

// The camera that shows the cone from behind a car: it stays 'distance' behind the car (pos) on the line
// from the cone (target), 'positionY' above it, and looks at the cone.
public class ConeCamera : MonoBehaviour
{
    public Transform pos;
    public Transform target;
    public float positionY = 3.0f;
    public float distance = 6.0f;
    public float damping = 5.0f;

    void LateUpdate()
    {
        if (pos == null || target == null)
        {
            return;
        }

        Vector3 toTarget = target.position - pos.position;
        toTarget.y = 0.0f;
        if (toTarget.sqrMagnitude < 0.0001f)
        {
            toTarget = pos.forward;
            toTarget.y = 0.0f;
        }

        Vector3 wanted = pos.position - toTarget.normalized * distance + Vector3.up * positionY;
        transform.position = Vector3.Lerp(transform.position, wanted, Mathf.Clamp01(damping * Time.deltaTime));
        transform.LookAt(target);
    }
}
