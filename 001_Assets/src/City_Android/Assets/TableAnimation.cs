/*
 * Slides a UITable's horizontal padding from startValue to the padding set in the scene and
 * repositions the table every frame. When done, it notifies the listed objects, and each enable
 * restarts the slide.
 */
using UnityEngine;

[RequireComponent(typeof(UITable))]
public class TableAnimation : MonoBehaviour
{
    public float startAnimTime = 0.0f;
    public float animDuration = 1;
    public bool enableAnimation = true;
    public float startValue = -100;
    private float defaultValue = 0;
    private float startTime = 0;
	
	public UIGridSelected gridSelected;
	
    UITable crntTable;
    bool awaked = false;
    public AnimationSound animationSound;
    public GameObject[] OnTableAnimationFinished;
    void Awake()
    {   if(!awaked){
            awaked = true;
            crntTable = GetComponent<UITable>();
            defaultValue = crntTable.padding.x - startValue;
            crntTable.padding.x = startValue;
        }
    }
    void OnEnable()
    {
        startTime = 0;
        enableAnimation = true;
        animationSound.isPlayed = false;
    }

    void Update()
    {
        if (!enableAnimation)
            return;

        startTime += Time.deltaTime;
        animationSound.update(startTime);

        float v3 = startValue + Mathf.Clamp((startTime - startAnimTime) / animDuration, 0f, 1f) * defaultValue;

        crntTable.padding.x = v3;
        // Clamp returns exactly 1 once the duration has passed, so this equality holds and ends
        // the animation.
        if (v3 == (defaultValue + startValue))
        {
            enableAnimation = false;
            crntTable.Reposition();

            foreach (GameObject go in OnTableAnimationFinished)
            {
                go.SendMessage("OnTableAnimationFinished", SendMessageOptions.DontRequireReceiver);
            }
            return;
        }
        crntTable.Reposition();
    }
}
