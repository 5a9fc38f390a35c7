/*
 * Moves the object from posStartValue to its scene-placed local position, each axis with its own
 * delay and duration, then activates enableObjects. Each enable replays the move.
 */
using UnityEngine;

public class PositionByTime : MonoBehaviour
{
    public bool enableAnimation = true;
    public Vector3 posStartValue = Vector3.zero;
    public Vector3 posStartTime = Vector3.zero;
    public Vector3 posDuration = Vector3.one;
    private Vector3 posDefault = Vector3.one;
    private float startTime = 0;
    public AnimationSound animationSound;
    public GameObject[] enableObjects;
    UIPanel crntPanel;
    bool awaked = false;
    void Awake()
    {   if(!awaked){
            awaked = true;
            crntPanel = GetComponent<UIPanel>();
            // Stores the distance to travel rather than the target, so each axis is the start plus
            // a 0-to-1 fraction of that distance.
            posDefault = transform.localPosition - posStartValue;
            transform.localPosition = posStartValue;
        }
    }
    void OnEnable()
    {
        enableAnimation = true;
        startTime = 0;
        animationSound.isPlayed = false;
    }
    // Update is called once per frame
    void Update()
    {
        if (!enableAnimation)
            return;

        startTime += Time.deltaTime;
        animationSound.update(startTime);

        // Example on x: start 0, target 200, delay 0.5, duration 1. At 1.0 seconds the fraction is
        // 0.5, so x is 100.
        Vector3 v3 = new Vector3(posStartValue.x + Mathf.Clamp((startTime - posStartTime.x) / posDuration.x, 0f, 1f) * posDefault.x,
                                    posStartValue.y + Mathf.Clamp((startTime - posStartTime.y) / posDuration.y, 0f, 1f) * posDefault.y,
                                    posStartValue.z + Mathf.Clamp((startTime - posStartTime.z) / posDuration.z, 0f, 1f) * posDefault.z);

        transform.localPosition = v3;
        // Ends only once every axis's fraction reaches exactly 1, so the slowest axis decides when
        // the objects appear.
        if (v3 == posDefault + posStartValue)
        {
            enableAnimation = false;

            foreach (GameObject obj in enableObjects)
                obj.SetActive(true);
        }
    }

    void LateUpdate()
    {
        if (enableAnimation && crntPanel)
        {
            // While moving, the panel is disabled, re-enabled and refreshed every frame after
            // Update has set the new position.
            crntPanel.enabled = false;
            crntPanel.enabled = true;
            crntPanel.Refresh();
        }
    }
}
