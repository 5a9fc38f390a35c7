using UnityEngine;
using System;
using System.Collections.Generic;

namespace AIInputParams
{
    // The states and behaviours an AI car drives with, and which behaviour runs (activeBehaviour, from 1; 0 for none).
    // The checks answer 0 for nothing to do, 5000 when a step of the active behaviour is to run
    // (the driver then takes it with assignInputIndex), or the number of a single state (index + 1).
    [Serializable]
    public class InputStates
    {
        // Unity's "Ignore Raycast" layer: a car is put there while rays are cast from it.
        public const int carIgnoreLayer = 2;
        /// <summary>
        /// That is, 4.
        /// </summary>
        public const int carIgnoreLayerMask = 1 << carIgnoreLayer;

        /// <summary>
        /// This never clashes with a single state's number while there are fewer than 5000 states.
        /// </summary>
        public const int BehaviourStep = 5000;

        public List<InputBehaviour> Behaviours = new List<InputBehaviour>();
        public List<InputState> States = new List<InputState>();
        public int activeBehaviour;

        public static void SetLayerToColliders(GameObject obj, int layer)
        {
            if (obj == null)
            {
                return;
            }
            // Inactive children are included too. Only objects holding a Collider change layer.
            Collider[] colliders = obj.GetComponentsInChildren<Collider>(true);
            foreach (Collider collider in colliders)
            {
                collider.gameObject.layer = layer;
            }
        }

        InputBehaviour ActiveBehaviour
        {
            get
            {
                // Out of range means no behaviour runs, and callers treat it as none.
                int index = activeBehaviour - 1;
                if (index < 0 || index >= Behaviours.Count)
                {
                    return null;
                }
                return Behaviours[index];
            }
        }

        // While a behaviour runs: goes on to its next step once that step may start.
        public int CheckForNextState(float angle, float distance, float speed, float angularVelocity, bool coneCollected, Transform transform)
        {
            InputBehaviour behaviour = ActiveBehaviour;
            if (behaviour == null)
            {
                return 0;
            }
            // activeState, the running step counted from 1, is also the 0-based index of the next
            // step. Example: 1 checks States[1].
            int next = behaviour.activeState;
            // Past the last step, the behaviour stays active here; CheckForValidState then ends
            // it.
            if (next < 0 || next >= behaviour.States.Count)
            {
                return 0;
            }
            if (!behaviour.States[next].enterParams.IsValid(angle, distance, speed, angularVelocity, coneCollected))
            {
                return 0;
            }
            behaviour.activeState = next + 1;
            return BehaviourStep;
        }

        // When no state runs: the next step of the active behaviour if it may start (else the behaviour is over),
        // or the first behaviour whose first step may start, or the first single state that may start.
        public int CheckForValidState(float angle, float distance, float speed, float angularVelocity, Transform transform, AICarItem ai)
        {
            InputBehaviour behaviour = ActiveBehaviour;
            if (behaviour != null)
            {
                int next = behaviour.activeState;
                // coneCollected is passed as false, so a step needing a cone cannot start here.
                if (next >= 0 && next < behaviour.States.Count &&
                    behaviour.States[next].enterParams.IsValid(angle, distance, speed, angularVelocity, false))
                {
                    behaviour.activeState = next + 1;
                    return BehaviourStep;
                }
                // Both are reset so the behaviour begins again from its first step.
                behaviour.activeState = 0;
                activeBehaviour = 0;
            }

            // Behaviours are tried before single states, each in list order, so the order sets the
            // priority.
            for (int i = 0; i < Behaviours.Count; i++)
            {
                List<InputBehaviourState> steps = Behaviours[i].States;
                if (steps.Count > 0 && steps[0].enterParams.IsValid(angle, distance, speed, angularVelocity, false))
                {
                    activeBehaviour = i + 1;
                    // A value of 1 means step 0 runs.
                    Behaviours[i].activeState = 1;
                    return BehaviourStep;
                }
            }

            for (int i = 0; i < States.Count; i++)
            {
                if (States[i].enterParams.IsValid(angle, distance, speed, angularVelocity, false))
                {
                    return i + 1;
                }
            }
            return 0;
        }
    }
}
