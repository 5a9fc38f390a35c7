/*
 * Each frame, marks the FocusAreaClass nearest to cam as Visible and frames it with four corner
 * markers, but only while it is closer than maxDistance. Its min and max points are projected to
 * screen space through cam, padded by Size, and turned back into world positions through
 * targetCam. The corners array keeps the markers between frames. They are created from
 * prefabCorner on first use, parented to targetCam, and shown or hidden together. OnEnable clears
 * Visible on all areas.
 */
using UnityEngine;

public class DrawFocuseArea : MonoBehaviour {

    private GameObject[] corners = new GameObject[4];
    public Camera cam;
    public Camera targetCam;
    public GameObject prefabCorner;

    public FocusAreaClass[] cols;

    public Texture conrnerTexture;

    public float maxSize = 100;
    public float minSize = 20;
    public float Speed = 300f;

    public float maxDistance =1;

    void Start () {
       
    }

    void Update()
    {
        // The scene is searched again every frame, so areas spawned or destroyed at runtime are
        // picked up without any registration.
        cols = FindObjectsOfType(typeof(FocusAreaClass)) as FocusAreaClass[];
        FocusAreaClass maxVisibleRect = null;
        float distance = 0;
        foreach(FocusAreaClass col in cols)
        {
            float d = Vector3.Distance(col.transform.position, cam.transform.position);
            
            // The first area is always taken; after that only a strictly smaller distance replaces
            // it, so on a tie the earlier area wins.
            if(maxVisibleRect == null || d < distance)
            {
                distance = d;
                maxVisibleRect = col;                
            }            
        }

        // An equal distance counts as out of range, so the markers are hidden.
        bool showCorners = maxVisibleRect != null && distance < maxDistance;
        foreach (GameObject corner in corners)
            if (corner != null && corner.activeSelf != showCorners)
                corner.SetActive(showCorners);

        foreach (FocusAreaClass col in cols)
        {
            // Every other area has Visible reset to false each frame, so at most one area is
            // visible at a time.
            col.Visible = (col == maxVisibleRect) &&  Vector3.Distance(col.transform.position, cam.transform.position) < maxDistance;
        
            if(!col.Visible)
                continue;
            
            Vector2 min = cam.WorldToScreenPoint(col.minObject.position);
            Vector2 max = cam.WorldToScreenPoint(col.maxObject.position);

            // Swapping makes min the lower-left and max the upper-right on screen, however the two
            // marker objects are placed relative to the camera.
            if (min.x > max.x)
            {
                float t = min.x;
                min.x = max.x;
                max.x = t;
            }
            if (min.y > max.y)
            {
                float t = min.y;
                min.y = max.y;
                max.y = t;
            }

            // Pads the box by 10 pixels per unit of Size above minSize. For example, Size 25 with
            // minSize 20 adds 50 pixels on every side. A Size below minSize gives a negative value
            // and shrinks the box.
            float sizeAdd = (col.Size - minSize) * 10;

            float correct = 0;


            min.x -= sizeAdd;
            min.y -= sizeAdd;
            max.x += sizeAdd;
            max.y += sizeAdd;


            Vector3 wMin = targetCam.ScreenToWorldPoint(new Vector2(min.x+ correct, min.y+ correct));
            // The assignment inside the conditional stores the new instance in the array, so each
            // corner is instantiated once and then reused.
            GameObject gCorner1 = corners[0] != null ? corners[0] : corners[0] = Instantiate(prefabCorner) as GameObject;
            gCorner1.transform.position = wMin;
            // Reparenting keeps the world position just set. The local rotations (90, 0, 180, 270)
            // then turn the one prefab shape toward each corner of the box.
            gCorner1.transform.parent = targetCam.transform;
            gCorner1.transform.localRotation = Quaternion.Euler(0, 0, 90);
            // This restores the prefab's own scale after reparenting, so targetCam's scale does
            // not change the marker size.
            gCorner1.transform.localScale = prefabCorner.transform.localScale;


            // Uses min.x with max.y, which is the top-left corner in screen space (y grows
            // upward). It keeps the prefab's rotation.
            Vector3 wMax = targetCam.ScreenToWorldPoint(new Vector2(min.x + correct, max.y + correct));
            GameObject gCorner2 = corners[1] != null ? corners[1] : corners[1] = Instantiate(prefabCorner) as GameObject;
            gCorner2.transform.position = wMax;
            gCorner2.transform.parent = targetCam.transform;
            gCorner2.transform.localScale = prefabCorner.transform.localScale;

            Vector3 wMax2 = targetCam.ScreenToWorldPoint(new Vector2( max.x + correct,  min.y + correct));
            GameObject gCorner3 = corners[2] != null ? corners[2] : corners[2] = Instantiate(prefabCorner) as GameObject;
            gCorner3.transform.position = wMax2;
            gCorner3.transform.parent = targetCam.transform;
            gCorner3.transform.localRotation = Quaternion.Euler(0, 0, 180);
            gCorner3.transform.localScale = prefabCorner.transform.localScale;

            Vector3 wMax3 = targetCam.ScreenToWorldPoint(new Vector2(max.x + correct, max.y + correct));
            GameObject gCorner4 = corners[3] != null ? corners[3] : corners[3] = Instantiate(prefabCorner) as GameObject;
            gCorner4.transform.position = wMax3;
            gCorner4.transform.parent = targetCam.transform;
            gCorner4.transform.localRotation = Quaternion.Euler(0, 0, 270);
            gCorner4.transform.localScale = prefabCorner.transform.localScale;

        }
    
    }

    /// <summary>
    /// Visible is reset on enable so no area keeps a stale Visible flag until the next Update. The
    /// corner markers are left as they are.
    /// </summary>
    void OnEnable()
    {
        cols = FindObjectsOfType(typeof(FocusAreaClass)) as FocusAreaClass[];
        foreach (FocusAreaClass col in cols)
        {
            col.Visible = false;
        }
    }

}
