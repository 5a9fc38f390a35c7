using System;

namespace AIInputParams
{
    // When a state (or a step of a behaviour) may start: the angle between the car's heading and its
    // destination (degrees, either side), the distance to the destination (m), the forward speed (km/h)
    // and the yaw rate (rad/s, either way).
    [Serializable]
    public class InputStateEnterParams
    {
        public float minAngle = 0.0f;
        public float maxAngle = 180.0f;
        public float minDistance = 0.0f;
        public float maxDistance = 100000.0f;
        /// <summary>
        /// Speed is not taken by magnitude, so reverse speeds count as negative; the defaults
        /// accept both directions.
        /// </summary>
        public float minSpeed = -1000.0f;
        public float maxSpeed = 1000.0f;
        public float minAngularVelocity = 0.0f;
        public float maxAngularVelocity = 1000.0f;
        public bool onConeCollected = false;

        public InputStateEnterParams()
        {
        }

        public InputStateEnterParams(InputStateEnterParams other)
        {
            minAngle = other.minAngle;
            maxAngle = other.maxAngle;
            minDistance = other.minDistance;
            maxDistance = other.maxDistance;
            minSpeed = other.minSpeed;
            maxSpeed = other.maxSpeed;
            minAngularVelocity = other.minAngularVelocity;
            maxAngularVelocity = other.maxAngularVelocity;
            onConeCollected = other.onConeCollected;
        }

        public bool IsValid(float angle, float distance, float speed, float angularVelocity, bool coneCollected)
        {
            // When onConeCollected is false, the cone is ignored. CheckForValidState always passes
            // false, so a step needing a cone never starts there.
            if (onConeCollected && !coneCollected)
            {
                return false;
            }
            // Angle and yaw rate are compared by magnitude with inclusive bounds. Example: angle
            // -30 with min 20 and max 45 passes.
            angle = Math.Abs(angle);
            angularVelocity = Math.Abs(angularVelocity);
            return angle >= minAngle && angle <= maxAngle &&
                   distance >= minDistance && distance <= maxDistance &&
                   speed >= minSpeed && speed <= maxSpeed &&
                   angularVelocity >= minAngularVelocity && angularVelocity <= maxAngularVelocity;
        }
    }
}
