/*
 * Each LateUpdate puts the camera behind its target. The yaw and height ease toward the target's
 * at rotationDamping and heightDamping per second, the camera is placed distance behind along the
 * eased yaw, and then it looks at the target.
 */
using UnityEngine;

// The race camera that follows a car from behind, smoothing the height and the turn.
public class ForwardCamera : MonoBehaviour
{
    public Transform target;
    public float distance = 8.0f;
    public float height = 3.0f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }

        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;
        float currentRotationAngle = Mathf.LerpAngle(transform.eulerAngles.y, wantedRotationAngle, rotationDamping * Time.deltaTime);
        float currentHeight = Mathf.Lerp(transform.position.y, wantedHeight, heightDamping * Time.deltaTime);

        Quaternion currentRotation = Quaternion.Euler(0.0f, currentRotationAngle, 0.0f);
        // Backs off along the eased heading rather than the car's own, so a sharp turn swings the
        // camera round gradually; the eased height then replaces y.
        Vector3 position = target.position - currentRotation * Vector3.forward * distance;
        position.y = currentHeight;
        transform.position = position;
        transform.LookAt(target);
    }
}
