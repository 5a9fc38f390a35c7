using UnityEngine;

// Geometry of driving: angles seen from above the car, turning circles and the speed a turn allows.
public static class MathHelper
{
    // The angle in degrees from 'from' to 'to' around 'up': positive when 'to' lies to the right.
    public static float GetAngle(Vector3 from, Vector3 to, Vector3 up)
    {
        Vector3 flatFrom = Vector3.ProjectOnPlane(from, up);
        Vector3 flatTo = Vector3.ProjectOnPlane(to, up);
        if (flatFrom.sqrMagnitude < 1e-8f || flatTo.sqrMagnitude < 1e-8f)
        {
            return 0.0f;
        }
        float angle = Vector3.Angle(flatFrom, flatTo);
        if (Vector3.Dot(Vector3.Cross(flatFrom, flatTo), up) < 0.0f)
        {
            angle = -angle;
        }
        return angle;
    }

    // The radius of the circle that leaves 'origin' along the heading of 'rotation' and passes through 'destination'.
    public static float GetCircleRadius(Vector3 origin, Quaternion rotation, Vector3 destination)
    {
        Vector3 up = rotation * Vector3.up;
        Vector3 chord = Vector3.ProjectOnPlane(destination - origin, up);
        float sine = Mathf.Abs(Mathf.Sin(GetAngle(rotation * Vector3.forward, chord, up) * Mathf.Deg2Rad));
        if (sine < 1e-5f)
        {
            return float.MaxValue;
        }
        return chord.magnitude / (2.0f * sine);
    }

    // The smallest circle a car at 'speed' (m/s) can turn on with 'grip' (in g).
    public static float GetCircleRadius(float speed, float grip, float gravity)
    {
        return speed * speed / Mathf.Max(grip * gravity, 1e-5f);
    }

    // The highest speed (m/s) the car may have now to still take the turn to 'destination': the speed the turn
    // allows (no more than maxSpeed at the destination, when maxSpeed > 0), plus what braking with
    // 'deceleration' (in g) takes off on the way there.
    public static float GetMaxSpeed(Vector3 origin, Quaternion rotation, Vector3 destination, float maxSpeed, float grip, float deceleration, float gravity)
    {
        float radius = GetCircleRadius(origin, rotation, destination);
        float turnSpeed = radius >= float.MaxValue ? float.MaxValue : Mathf.Sqrt(grip * gravity * radius);
        if (maxSpeed > 0.0f)
        {
            turnSpeed = Mathf.Min(turnSpeed, maxSpeed);
        }
        if (turnSpeed >= float.MaxValue)
        {
            return float.MaxValue;
        }
        float distance = Vector3.Distance(origin, destination);
        return Mathf.Sqrt(turnSpeed * turnSpeed + 2.0f * deceleration * gravity * distance);
    }
}
