// Stand-in of Edy's Vehicle Physics CarVisuals (with the game's additions): holds the wheel meshes and effect settings; nothing is drawn.
using UnityEngine;

public class CarVisuals : MonoBehaviour
{
    public static bool tyreBurstable = true;

    public Transform MeshFL;
    public Transform MeshFR;
    public Transform MeshRL;
    public Transform MeshRR;
    public GameObject puncheredTyre;
    public Color smokeColor = Color.white;

    // Read by the game's sounds and effects; no wheel spins or skids here.
    public float spinRateFL;
    public float spinRateFR;
    public float spinRateRL;
    public float spinRateRR;
    public float skidSumValue;
    public float[] wheelSparks = new float[4];
}
