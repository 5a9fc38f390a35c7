using UnityEngine;

// The main camera of a race once the intro is over: it follows the car the player drives (CarMain's selected car).
public class CameraControl : MonoBehaviour
{
    public float distance = 7.0f;
    public float height = 2.5f;
    public float damping = 4.0f;

    CarMain carMain;

    void LateUpdate()
    {
        if (carMain == null)
        {
            carMain = FindObjectOfType(typeof(CarMain)) as CarMain;
            if (carMain == null)
            {
                return;
            }
        }
        CarControl car = carMain.getSelectedCar();
        if (car == null)
        {
            return;
        }

        Transform target = car.transform;
        Vector3 back = -target.forward;
        back.y = 0.0f;
        Vector3 wanted = target.position + back.normalized * distance + Vector3.up * height;
        transform.position = Vector3.Lerp(transform.position, wanted, Mathf.Clamp01(damping * Time.deltaTime));
        transform.LookAt(target);
    }
}
