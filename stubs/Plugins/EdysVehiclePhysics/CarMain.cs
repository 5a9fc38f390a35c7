// Stand-in of Edy's Vehicle Physics CarMain: the list of cars and which one the player drives; no simulation.
using UnityEngine;

public class CarMain : MonoBehaviour
{
    public CarControl[] Cars = new CarControl[0];

    CarControl m_SelectedCar;

    // Until a car is selected, the first car is.
    public CarControl getSelectedCar()
    {
        if ((object)m_SelectedCar == null && Cars.Length > 0)
        {
            return Cars[0];
        }
        return m_SelectedCar;
    }

    public void SelectCar(CarControl car)
    {
        m_SelectedCar = car;
    }

    public void DisableCar(CarControl car)
    {
    }
}
