/*
 * Fades a UIWidget's color from colorStartValue back to its Awake color, each channel on its own
 * delay and duration, and plays animationSound on the same clock. OnEnable restarts both, and when
 * the fade finishes the enableObjects are switched on.
 */
using UnityEngine;

public class ColorByTime : MonoBehaviour
{
    public bool enableAnimation = true;
    public Color colorStartValue = new Color(0, 0, 0, 0);
    public Vector4 colorStartTime = Vector4.zero;
    public Vector4 colorDuration = Vector4.one;
    public AnimationSound animationSound;
    public GameObject[] enableObjects;
    private Color colorDefault = new Color(0, 0, 0, 0);

    private float startTime = 0;
    private UIWidget crntWidget;
    private bool awaked;
   
	void Awake () 
    {
        if (!awaked)
        {
            awaked = true;

            crntWidget = GetComponent<UIWidget>();
            if (crntWidget)
            {
                // Stored as an offset, so the start color plus the offset times a 0 to 1 fraction
                // lands on the original color.
                colorDefault = crntWidget.color - colorStartValue;
                crntWidget.color = colorStartValue;
            }
        }
    }

    void OnEnable()
    {
        enableAnimation = true;
        startTime = 0;
        animationSound.isPlayed = false;
    }
	// Update is called once per frame
	void Update () 
    {

        if (!enableAnimation) return;
        startTime += Time.deltaTime;

        animationSound.update(startTime);

        // Example: colorStartTime.x 1 and colorDuration.x 2 give red a fraction of 0.5 at time 2,
        // and 1 from time 3 on.
        Color crntColor = new Color(colorStartValue.r + Mathf.Clamp((startTime - colorStartTime.x) / colorDuration.x, 0, 1) * colorDefault.r,
                                    colorStartValue.g + Mathf.Clamp((startTime - colorStartTime.y) / colorDuration.y, 0, 1) * colorDefault.g,
                                    colorStartValue.b + Mathf.Clamp((startTime - colorStartTime.z) / colorDuration.z, 0, 1) * colorDefault.b,
                                    colorStartValue.a + Mathf.Clamp((startTime - colorStartTime.w) / colorDuration.w, 0, 1) * colorDefault.a);


        if (crntWidget)
        {
            crntWidget.color = crntColor;
        }

        // Met once every channel's fraction reaches 1, after which Update does nothing until
        // OnEnable restarts it.
        if (crntColor == colorDefault + colorStartValue)
        {
            enableAnimation = false;

            foreach(GameObject g in enableObjects)
            {
                g.SetActive(true);
            }
        }

	}
}
