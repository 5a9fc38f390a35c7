/*
 * Holds inspector-set references for a startup sequence: sprites, the objects to activate or
 * deactivate at start and end, the main camera and car, and a zoom speed. Its methods contain no
 * statements.
 */
using UnityEngine;

public class StartUpGameCamera : MonoBehaviour
{
    public GameObject[] Sprites = new GameObject[3];
    private UIWidget[] allWidgets;
    private ForwardCamera m_scrSmoothFollow;
    public GameObject Nodes;
    public GameObject[] StartDeactivateObjects;
    public GameObject[] StartActivateObjects;
    public GameObject[] EndActivateObjects;
    public GameObject[] EndDeactivateObjects;
    public GameObject CameraMain;
    public GameObject Carmain;

    public float zoomSpeed = 1;

    // Use this for initialization
    void Start()
    {
    }

    private void InitCounter()
    {
    }

    private void StartCounter()
    {
    }

    private void StepCounter()
    {
    }

    private void EndCounter()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
