using UnityEngine;

// Lights the car's brake lights while it brakes or holds the hand brake.
public class BrakeLight : MonoBehaviour
{
    public Renderer[] lights = new Renderer[0];

    CarControl carControl;

    void Start()
    {
        carControl = GetComponent<CarControl>();
    }

    void Update()
    {
        if (carControl == null)
        {
            return;
        }
        bool braking = carControl.brakeInput > 0.0f || carControl.handbrakeInput > 0.0f;
        foreach (Renderer lamp in lights)
        {
            if (lamp != null)
            {
                lamp.enabled = braking;
            }
        }
    }
}
