// Stand-in of NGUI 2.x UICamera (Tasharen): the event camera. With no physics a ray hits no widget, so events
// fall through to fallThrough.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>The object that receives the events no widget takes.</summary>
    public static GameObject fallThrough;

    /// <summary>NGUI 2's form: nothing is hit.</summary>
    public static bool Raycast(Vector3 inPos, ref RaycastHit hit)
    {
        return false;
    }

    /// <summary>The later NGUI form some of the game's files call (screen point, out): nothing is hit.</summary>
    public static bool Raycast(Vector2 inPos, out RaycastHit hit)
    {
        hit = new RaycastHit();
        return false;
    }
}
