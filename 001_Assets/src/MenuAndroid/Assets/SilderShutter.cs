using UnityEngine;

public class SilderShutter : MonoBehaviour {

    public GameObject dragObject;
    public GameObject particles;
    public Camera cam;
    ShutterClass sc;

    private int dragFingerIndex = -1;

    void OnEnable() {
        FingerGestures.OnFingerDragBegin += new FingerGestures.FingerDragBeginEventHandler(FingerGestures_OnFingerDragBegin);
        FingerGestures.OnFingerDragMove += new FingerGestures.FingerDragMoveEventHandler(FingerGestures_OnFingerDragMove);
        FingerGestures.OnFingerDragEnd += new FingerGestures.FingerDragEndEventHandler(FingerGestures_OnFingerDragEnd);
    }

    void OnDisable() {
        FingerGestures.OnFingerDragBegin -= new FingerGestures.FingerDragBeginEventHandler(FingerGestures_OnFingerDragBegin);
        FingerGestures.OnFingerDragMove -= new FingerGestures.FingerDragMoveEventHandler(FingerGestures_OnFingerDragMove);
        FingerGestures.OnFingerDragEnd -= new FingerGestures.FingerDragEndEventHandler(FingerGestures_OnFingerDragEnd);
    }

    /// <summary>
    /// this example drag simulates touch-based scrollbar, there's no real limitation on a scrollbar
    /// but using raycasts, it is possible to add more contraints to seek an other specific object etc.
    /// </summary>
    void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
        GameObject pickedObject = PickObject(startPos);
        if (pickedObject == dragObject)
        {
            dragFingerIndex = fingerIndex;
        }
    }

    void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        if (fingerIndex == dragFingerIndex)
        {
            // simply adjust the offset of our draggable object based on how much the drag gesture moved
            Vector3 pos = dragObject.transform.position;
            pos.x = GetWorldPos(fingerPos).x;
            dragObject.transform.position = pos;
        }
    }

    void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        if (fingerIndex == dragFingerIndex)
        {
            dragFingerIndex = -1; // reset our draggable object!
        }
    }

    #region Helper functions

    // use raycasting to find a world point based on a screen pos
    // assumes the picked plane is at z = 0 !
    Vector3 GetWorldPos(Vector2 screenPos)
    {
        Ray ray = cam.ScreenPointToRay(screenPos);
        float dist = -ray.origin.z / ray.direction.z;
        return ray.GetPoint(dist);
    }

    // use raycasting to do some hit testing based on a screen position
    GameObject PickObject(Vector2 screenPos)
    {
        Ray ray = cam.ScreenPointToRay(screenPos);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            return hit.collider.gameObject;
        }
        else
        {
            return null;
        }
    }

    #endregion
    void Start() {
        if (dragObject == null)
            dragObject = gameObject;
        if (particles == null)
            particles = transform.parent.GetComponentInChildren<ParticleSystem>().gameObject;
        if (cam == null)
            cam = utiles.GetParent<Camera>(gameObject);
        sc = transform.parent.GetComponentInChildren<ShutterClass>();
        sc.isPaused = true;
    }

    void Update() {
        if (particles != null)
        {
            Vector2 v2 = cam.WorldToScreenPoint(dragObject.transform.position);
            sc.position = v2.x / Screen.width * 3;
        }
        if (dragFingerIndex == -1)
        {
            Vector2 v2 = cam.WorldToScreenPoint(dragObject.transform.position);
            if (v2.x > Screen.width * 0.5f)
            {
                sc.Play();
                Destroy(this.gameObject);
                return;
            }
            else if (v2.x > 0)
            {
                v2.x = Mathf.MoveTowards(v2.x, 0, Time.deltaTime * 1000);
                Vector3 p = dragObject.transform.position;
                p.x = cam.ScreenToWorldPoint(v2).x;
                dragObject.transform.position = p;
            }
        }
    }

    void OnGUI() {
        if (GUILayout.Button("Start Slide"))
        {
            sc.Play();
            Destroy(this.gameObject);
            return;
        }
    }
}
