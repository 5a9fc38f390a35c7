using UnityEngine;

// On the player's car: a close shave is driving past another car nearer than closeDistance at more than
// minSpeed km/h. The close shave meter of the screen (CloseShaveManager) shows how close it was.
public class CheckCloseShave : MonoBehaviour
{
    public float closeDistance = 3.0f;
    public float minSpeed = 30.0f;
    public float showTime = 2.0f;

    CloseShaveManager closeShaveManager;
    CarControl[] cars = new CarControl[0];
    float lastCarsTime = -1.0f;

    void Start()
    {
        closeShaveManager = FindObjectOfType(typeof(CloseShaveManager)) as CloseShaveManager;
    }

    void FixedUpdate()
    {
        if (closeShaveManager == null || rigidbody == null)
        {
            return;
        }
        if (rigidbody.velocity.magnitude * 3.6f < minSpeed)
        {
            return;
        }
        if (lastCarsTime < 0.0f || Time.time - lastCarsTime > 1.0f)
        {
            lastCarsTime = Time.time;
            cars = FindObjectsOfType(typeof(CarControl)) as CarControl[];
        }

        float nearest = float.MaxValue;
        foreach (CarControl car in cars)
        {
            if (car == null || car.gameObject == gameObject)
            {
                continue;
            }
            nearest = Mathf.Min(nearest, Vector3.Distance(car.transform.position, transform.position));
        }
        if (nearest < closeDistance)
        {
            closeShaveManager.ShowLabel(showTime);
            if (closeShaveManager.meter != null)
            {
                closeShaveManager.meter.sliderValue = 1.0f - nearest / closeDistance;
            }
        }
    }
}
