using UnityEngine;

// Keeps the object turned to its target (the cone's sign to the camera, the camera to the cone).
public class LookAtTheTarget : MonoBehaviour
{
    public Transform target;

    void LateUpdate()
    {
        if (target != null)
        {
            transform.LookAt(target);
        }
    }
}
