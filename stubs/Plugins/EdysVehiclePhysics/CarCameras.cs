// Stand-in of Edy's Vehicle Physics CarCameras: holds the camera settings; no camera is moved.
using UnityEngine;

public class CarCameras : MonoBehaviour
{
    public float viewHeight;
}
