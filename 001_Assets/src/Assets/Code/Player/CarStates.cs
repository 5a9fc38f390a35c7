using UnityEngine;

public enum CameraTransitionType
{
    /// <summary>
    /// no effect. just switch camera.
    /// </summary>
    Direct = 1,

    /// <summary>
    /// move camera from old to new camera position.
    /// </summary>
    Moving = 2,

    /// <summary>
    /// new camera "Squishes" to the old camera shape and then expands back to its shape. appears as new camera fully moves to the right.
    /// </summary>
    SquishRight = 3,

    /// <summary>
    /// new camera "Squishes" to the old camera shape and then expands back to its shape. appears as new camera fully moves to the left.
    /// </summary>
    SquishLeft = 4,
    SquishUp = 5,
    SquishDown = 6
}
