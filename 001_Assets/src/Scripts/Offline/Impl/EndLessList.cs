/*
 * Keeps this object's children wrapping around the draggable camera so the row seems endless:
 * calcRadius measures how far the children spread, and LateUpdate moves any child beyond that
 * spread by one full period toward the camera.
 */
using UnityEngine;

public class EndLessList : MonoBehaviour {

    public UIDraggableCamera draggableCamera;
    /// <summary>
    /// Wrap step: the farthest child's offset from the centroid, scaled up to one full period of
    /// the row.
    /// </summary>
    Vector3 maxRadius = Vector3.zero;
    Vector3 maxBorder = Vector3.zero;
    
    void Start () {
        calcRadius();
	}

    void calcRadius()
    {        
        maxRadius = Vector3.zero;
        maxBorder = Vector3.zero;
        
        Transform[] transforms = new Transform[transform.childCount];
        for (int i = 0; i < transforms.Length; i++)
            transforms[i] = transform.GetChild(i);

        Vector3 mid = Vector3.zero;

        foreach (Transform t in transforms)
            mid += t.position;

        mid /= transforms.Length;

        foreach (Transform t in transforms)
        {
            Vector3 rad = t.position - mid;

            // Strict comparison keeps the first child found when several are equally far.
            if (rad.magnitude > maxRadius.magnitude)
            {
                maxRadius = rad;
            }
        }

        maxBorder = maxRadius * 2;
        // Example: five children one unit apart on x at 0 to 4 give centroid 2 and offset
        // (-2,0,0), so maxBorder is length 4 and the step becomes -2*2*5/4 = -5.
        maxRadius *= 2 * transforms.Length;
        maxRadius /= transforms.Length - 1;
    }
	
    void LateUpdate()
    {
        // The integer Range excludes 10, so only 9 passes and the layout is re-measured on about
        // one frame in ten.
        if(Random.Range(0,10) >8)
        calcRadius();

        Vector3 pos = draggableCamera.transform.position;
        float rad = maxBorder.magnitude;

        foreach (Transform t in transform)
        {
            float dist = Vector3.Distance(t.position, pos);

            if (dist > rad)
            {
                Vector3 plus = t.position + maxRadius;
                Vector3 min = t.position - maxRadius;
                float distP = Vector3.Distance(plus, pos);
                float distM = Vector3.Distance(min, pos);

                // The child shifts by the step toward whichever side ends nearer the camera, and
                // only if that is nearer than where it is now.
                if (distP < distM)
                {
                    if (dist > distP)
                    {
                                               
                        t.position = plus;
                    }
                }
                else
                {
                    if (dist > distM)
                    {

                        t.position = min ;
                    }
                }
            }
        }
    }
	
}
