// Stand-in of iTween (tweening): nothing is animated here, so a punch leaves the object as it is.
using UnityEngine;

public static class iTween
{
    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
    }
}
