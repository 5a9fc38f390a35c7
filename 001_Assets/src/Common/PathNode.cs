using UnityEngine;
using System.Collections.Generic;

// A waypoint of the AI's road graph, joined to the waypoints a car can drive to from it (AStarHelper finds paths over them).
public class PathNode : MonoBehaviour
{
    public List<PathNode> connections = new List<PathNode>();
    public bool locked = false;

    public List<PathNode> Connections
    {
        get { return connections; }
    }

    // A waypoint that is gone or switched off is not on any path.
    public bool Invalid
    {
        get { return this == null || !enabled || !gameObject.activeInHierarchy; }
    }

    // A locked waypoint (a road closed for now) is passed by.
    public bool IsLocked
    {
        get { return locked; }
    }

    public Vector3 Position
    {
        get { return transform.position; }
    }
}
