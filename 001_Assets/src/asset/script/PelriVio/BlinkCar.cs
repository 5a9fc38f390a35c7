using UnityEngine;

// Makes an eliminated car blink: its renderers go off and on every 'interval' seconds for 'duration' seconds,
// then they stay on and the blinking ends.
public class BlinkCar : MonoBehaviour
{
    public float interval = 0.2f;
    public float duration = 3.0f;

    float startTime;
    float lastSwitch;
    bool shown = true;

    void Start()
    {
        startTime = Time.time;
        lastSwitch = Time.time;
    }

    void Update()
    {
        if (Time.time - startTime >= duration)
        {
            show(true);
            Destroy(this);
            return;
        }
        if (Time.time - lastSwitch >= interval)
        {
            lastSwitch = Time.time;
            show(!shown);
        }
    }

    void show(bool value)
    {
        shown = value;
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in renderers)
        {
            r.enabled = value;
        }
    }
}
