using System;

namespace AIInputParams
{
    // When a running state ends: after maxTime seconds, after turning maxAngle degrees, once the destination
    // is nearer than minDistance, once the car got coneDistance metres nearer to the destination than it was
    // when the state started (stateLastConeDistance), or when a cone is collected. A limit of 0 is not used.
    // exitBehaviour: ending this state also ends the behaviour it belongs to.
    [Serializable]
    public class InputStateExitParams
    {
        public float maxTime = 0.0f;
        public float maxAngle = 0.0f;
        public float minDistance = 0.0f;
        public float coneDistance = 0.0f;
        /// <summary>
        /// By default any collected cone ends the state, before any limit is looked at.
        /// </summary>
        public bool onConeCollected = true;
        public bool exitBehaviour = false;

        [NonSerialized]
        public float stateLastConeDistance;

        public InputStateExitParams()
        {
        }

        public InputStateExitParams(InputStateExitParams other)
        {
            maxTime = other.maxTime;
            maxAngle = other.maxAngle;
            minDistance = other.minDistance;
            coneDistance = other.coneDistance;
            onConeCollected = other.onConeCollected;
            exitBehaviour = other.exitBehaviour;
            stateLastConeDistance = other.stateLastConeDistance;
        }

        public bool IsExit(float angle, float time, float distance, bool coneCollected)
        {
            if (coneCollected && onConeCollected)
            {
                return true;
            }
            if (maxTime > 0.0f && time >= maxTime)
            {
                return true;
            }
            // The angle is compared as given, not by magnitude as in IsValid.
            if (maxAngle > 0.0f && angle >= maxAngle)
            {
                return true;
            }
            if (minDistance > 0.0f && distance <= minDistance)
            {
                return true;
            }
            // Example: started at 50 m with coneDistance 10, the state ends at 40 m or nearer.
            // Left at 0, this exit never fires for a non-negative distance.
            if (coneDistance > 0.0f && stateLastConeDistance - distance >= coneDistance)
            {
                return true;
            }
            return false;
        }
    }
}
