using System;

namespace AIInputParams
{
    // How one kind of driver (a driver category, e.g. "Sniper") drives a car: its own states and behaviours.
    [Serializable]
    public class AIDriverBehaviour
    {
        public string name = string.Empty;
        /// <summary>
        /// Starts as an empty instance, so a newly made behaviour has a state list to fill.
        /// </summary>
        public InputStates InputStatesList = new InputStates();
    }
}
