/*
 * Grows or shrinks the object from scaleStartValue to the local scale it has in the scene, each
 * axis with its own delay and duration, then activates enableObjects. Each enable replays the
 * effect.
 */
using UnityEngine;

public class ScaleByTime : MonoBehaviour
{
    public bool enableAnimation = true;
    public Vector3 scaleStartValue = Vector3.zero;
    public Vector3 scaleStartTime = Vector3.zero;
    public Vector3 scaleDuration = Vector3.one;
    private Vector3 scaleDefault = Vector3.one;
    private float startTime = 0;
    public AnimationSound animationSound;
    public GameObject[] enableObjects;
    UIPanel crntPanel;
    bool awaked = false;
    void Awake()
    {   if(!awaked){
            awaked = true;
            crntPanel = GetComponent<UIPanel>();
            // Keeps the scale change still to apply, so each axis becomes the start plus a clamped
            // fraction of it.
            scaleDefault = transform.localScale - scaleStartValue;
            transform.localScale = scaleStartValue;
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

        // Example on y: start 0, scene scale 1, delay 0, duration 0.5. At 0.25 seconds the
        // fraction is 0.5, so y is 0.5.
        Vector3 v3 = new Vector3(scaleStartValue.x + Mathf.Clamp((startTime - scaleStartTime.x) / scaleDuration.x, 0f, 1f) * scaleDefault.x,
                                    scaleStartValue.y + Mathf.Clamp((startTime - scaleStartTime.y) / scaleDuration.y, 0f, 1f) * scaleDefault.y,
                                    scaleStartValue.z + Mathf.Clamp((startTime - scaleStartTime.z) / scaleDuration.z, 0f, 1f) * scaleDefault.z);

        transform.localScale = v3;
        // True only when every axis has finished, because each clamped fraction must equal exactly
        // 1.
        if (v3 == scaleDefault + scaleStartValue)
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
            // Each animated frame, the panel is disabled, re-enabled and refreshed after the scale
            // has changed.
            crntPanel.enabled = false;
            crntPanel.enabled = true;
            crntPanel.Refresh();
        }
    }
}
