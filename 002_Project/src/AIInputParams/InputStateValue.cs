using UnityEngine;
using System;

namespace AIInputParams
{
    // One input (throttle, brake, hand brake or steering) of a state, as keys over the time spent in the state.
    // Between two keys the value goes linearly; before the first key and after the last one it holds.
    [Serializable]
    public class InputStateValue
    {
        public float[] times = new float[0];
        public float[] values = new float[0];

        public InputStateValue()
        {
        }

        public InputStateValue(float value)
        {
            times = new float[] { 0.0f };
            values = new float[] { value };
        }

        public float GetValue(float time)
        {
            // Only as many keys as the shorter array holds are used; with no keys the value is 0.
            int count = Mathf.Min(times.Length, values.Length);
            if (count == 0)
            {
                return 0.0f;
            }
            if (time <= times[0])
            {
                return values[0];
            }
            // Keys are expected in ascending time; the first later key bounds the segment.
            for (int i = 1; i < count; i++)
            {
                if (time < times[i])
                {
                    // Example: times {0, 2}, values {0, 1} at time 0.5 gives 0.25.
                    return Mathf.Lerp(values[i - 1], values[i], Mathf.InverseLerp(times[i - 1], times[i], time));
                }
            }
            return values[count - 1];
        }
    }
}
