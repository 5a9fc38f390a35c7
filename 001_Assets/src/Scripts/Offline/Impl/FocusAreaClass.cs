/*
 * Finds its Min and Max child transforms by name when they are not assigned, and shrinks Size
 * toward minSize over time.
 */
using UnityEngine;

public class FocusAreaClass : MonoBehaviour {

    public Transform minObject;
    public Transform maxObject;
    Transform target;

    Transform mTrans;
    float minSize = 20;
    float Speed = 300f;
    public float Size = 20f;
    bool mVisible = true;


    public bool Visible
    {
        set
        {
            // Only a change from false to true calls OnEnable.
            if (mVisible != value)
            {
                mVisible = value;
                if (mVisible)
                {
                    OnEnable();
                }
            }
        }

        get
        {
            return mVisible;
        }
    }


	void Start ()
	{
	    if (minObject == null)
            minObject = utiles.findChildByName<Transform>(gameObject, "Min");
        if (maxObject == null)
            maxObject = utiles.findChildByName<Transform>(gameObject, "Max");   
        
    }

    void Update()
    {
        // Example: Size 50 with frames of 0.1 s drops by 30 per frame and rests at 20 on the
        // second.
        Size = Mathf.MoveTowards(Size, minSize, Time.deltaTime * Speed);
    }

    void OnEnable()
    {
    }

}
