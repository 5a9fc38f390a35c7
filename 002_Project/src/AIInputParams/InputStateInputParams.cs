using System;

namespace AIInputParams
{
    // What a state does with the pedals and the wheel while it runs.
    // With autoSteering the wheel turns towards the destination and steering only scales it;
    // autoStabilizer (0..1) eases throttle and brake at high speed and in sharp turns.
    [Serializable]
    public class InputStateInputParams
    {
        public InputStateValue throttle = new InputStateValue();
        public InputStateValue brake = new InputStateValue();
        public InputStateValue handBreak = new InputStateValue();
        public InputStateValue steering = new InputStateValue();
        public bool autoSteering = true;
        public float autoStabilizer = 0.0f;

        public InputStateInputParams()
        {
        }

        public InputStateInputParams(InputStateInputParams other)
        {
            // The InputStateValue objects are shared, not copied, so changing a copy's keys
            // changes the original's.
            throttle = other.throttle;
            brake = other.brake;
            handBreak = other.handBreak;
            steering = other.steering;
            autoSteering = other.autoSteering;
            autoStabilizer = other.autoStabilizer;
        }
    }
}
