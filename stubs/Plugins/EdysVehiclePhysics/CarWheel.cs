// Stand-in of Edy's Vehicle Physics CarWheel (with the game's additions): a wheel's settings on its WheelCollider object; no simulation.
using UnityEngine;

public class CarWheel : MonoBehaviour
{
    public float health = 1000.0f;
    public float wheelSpacing;

    public WheelCollider getWheelCollider()
    {
        return GetComponent<WheelCollider>();
    }

    public void setSpacing(float spacing)
    {
        wheelSpacing = spacing;
    }

    public float getSpacing()
    {
        return wheelSpacing;
    }
}
