using UnityEngine;
using System.Collections.Generic;

// Finds the way for an AI car to its Target over the waypoints (PathNode) of the arena:
// nextPoint is the next waypoint to drive to, null when there is no way or the car is on its last stretch.
public class PathTester : MonoBehaviour
{
    public GameObject Target;
    public PathNode nextPoint;
    public float reachDistance = 5.0f;

    List<PathNode> path;
    int pathIndex;
    GameObject pathTarget;
    Vector3 pathTargetPosition;

    public void calculatePath()
    {
        pathTarget = Target;
        path = null;
        pathIndex = 0;
        nextPoint = null;
        if (Target == null)
        {
            return;
        }
        pathTargetPosition = Target.transform.position;

        PathNode[] nodes = FindObjectsOfType(typeof(PathNode)) as PathNode[];
        PathNode start = nearest(nodes, transform.position);
        PathNode goal = nearest(nodes, Target.transform.position);
        if (start == null || goal == null)
        {
            return;
        }
        path = AStarHelper.Calculate(start, goal);
        advance();
    }

    void Update()
    {
        if (Target != pathTarget || (Target != null && Vector3.Distance(Target.transform.position, pathTargetPosition) > reachDistance))
        {
            calculatePath();
            return;
        }
        advance();
    }

    // Passes the waypoints the car has reached.
    void advance()
    {
        nextPoint = null;
        if (path == null)
        {
            return;
        }
        while (pathIndex < path.Count && (path[pathIndex] == null || Vector3.Distance(path[pathIndex].Position, transform.position) < reachDistance))
        {
            pathIndex++;
        }
        if (pathIndex < path.Count)
        {
            nextPoint = path[pathIndex];
        }
    }

    static PathNode nearest(PathNode[] nodes, Vector3 position)
    {
        PathNode best = null;
        float bestDistance = float.MaxValue;
        if (nodes == null)
        {
            return null;
        }
        foreach (PathNode node in nodes)
        {
            if (AStarHelper.Invalid(node))
            {
                continue;
            }
            float distance = Vector3.Distance(node.Position, position);
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = node;
            }
        }
        return best;
    }
}
