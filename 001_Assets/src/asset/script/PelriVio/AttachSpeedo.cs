using UnityEngine;

// Puts the car on the speedometer of the screen (SpeedoPointer) when it starts. A race takes it off the
// cars and sets the speedometer to the player's car itself.
public class AttachSpeedo : MonoBehaviour
{
    void Start()
    {
        SpeedoPointer speedometer = FindObjectOfType(typeof(SpeedoPointer)) as SpeedoPointer;
        if (speedometer != null)
        {
            speedometer.Car = gameObject;
            speedometer.enabled = true;
        }
    }
}
