using UnityEngine;

// The speedometer of the race screen: the speed (km/h) of the car the player drives; the drag race sets the rpm.
public class speedMeterGUI : MonoBehaviour
{
    public int speedValue;
    public int rpmValue;

    CarMain carMain;

    void Update()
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
        if (car == null || car.rigidbody == null)
        {
            return;
        }
        speedValue = Mathf.RoundToInt(Mathf.Abs(Vector3.Dot(car.rigidbody.velocity, car.transform.forward)) * 3.6f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
