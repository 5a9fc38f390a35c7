using System;

namespace AIInputParams
{
    // A driving state of an AI car: what it does (inputParams), when it may start (enterParams) and when it ends (exitParams).
    [Serializable]
    public class InputState
    {
        public string name = string.Empty;
        public InputStateInputParams inputParams = new InputStateInputParams();
        public InputStateEnterParams enterParams = new InputStateEnterParams();
        public InputStateExitParams exitParams = new InputStateExitParams();

        public InputState()
        {
        }

        // A running copy of a state of the list, so the list's own state is left as it is.
        public InputState(InputState other)
        {
            name = other.name;
            inputParams = new InputStateInputParams(other.inputParams);
            enterParams = new InputStateEnterParams(other.enterParams);
            // This also copies stateLastConeDistance, which is not serialized.
            exitParams = new InputStateExitParams(other.exitParams);
        }

        /// <summary>
        /// Also true by default (InputStateInputParams.autoSteering).
        /// </summary>
        public bool AutoSteering
        {
            get { return inputParams.autoSteering; }
        }

        // True when the state has ended; disableAI tells whether its behaviour ends with it.
        public bool isInvalid(float angle, float time, float distance, bool coneCollected, ref bool disableAI)
        {
            // When the state has not ended, disableAI is left as the caller set it.
            if (!exitParams.IsExit(angle, time, distance, coneCollected))
            {
                return false;
            }
            disableAI = exitParams.exitBehaviour;
            return true;
        }
    }
}
