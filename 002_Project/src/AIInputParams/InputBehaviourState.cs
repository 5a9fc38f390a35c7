using System;

namespace AIInputParams
{
    // A step of a behaviour: which state of the list runs (InputStateIndex, from 0), when the step may start
    // and when it ends, and the stabilizer the state runs with in this step.
    [Serializable]
    public class InputBehaviourState
    {
        public int InputStateIndex;
        /// <summary>
        /// A step's start is checked with these, not with the enterParams of the state it runs.
        /// </summary>
        public InputStateEnterParams enterParams = new InputStateEnterParams();
        public InputStateExitParams exitParams = new InputStateExitParams();
        public float autoStabilizer = 0.0f;
    }
}
