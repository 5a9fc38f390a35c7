using System;
using System.Collections.Generic;

namespace AIInputParams
{
    // A sequence of states the AI runs one after the other (for example: brake, turn in place, go).
    // activeState is the running step, from 1; 0 when the behaviour has not started.
    [Serializable]
    public class InputBehaviour
    {
        public string name = string.Empty;
        public List<InputBehaviourState> States = new List<InputBehaviourState>();
        /// <summary>
        /// Read as an index into States, it names the next step to try.
        /// </summary>
        public int activeState;
    }
}
