/*
 * Holds tuning weights for an AI driver's speed, steering, drift response and track-limit
 * handling, serialized for per-driver editing, with every number defaulting to 1.
 */
using System;

[Serializable]
public class DriverTraits {
    public float speed = 1f;
    public float aggressiveness = 1f;
    public float anticipation = 1f;

    public float steeringSensibility = 1f;

    public float driftThreshold = 1f;
    public float driftBraking = 1f;
    public float driftCounterSteering = 1f;

    public bool avoidTrackLimits = true;
    public float trackLimitsBraking = 1f;
    public float trackLimitsSteering = 1f;
}
