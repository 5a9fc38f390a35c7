/*
 * Finds a path through a graph of PathNode objects with A*, using straight-line distance between
 * node positions both as the step cost and as the estimate to the goal. Calculate keeps open and
 * closed lists plus per-node cost tables, expands the open node with the lowest estimated total,
 * and skips neighbours that are null, flagged Invalid, locked or already closed. When the goal is
 * picked, ReconstructPath follows the came-from links back and returns the nodes from start to
 * goal; if the open list runs dry the result is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AStarHelper
{

    public static bool Invalid(PathNode inNode)
    {
        if (inNode == null || inNode.Invalid)
            return (true);

        return (false);
    }

    public static bool IsLocked(PathNode inNode)
    {
        return (inNode.IsLocked);
    }

    private static float Distance(PathNode start, PathNode goal)
    {
        // Invalid endpoints get float.MaxValue so they can never look like a short step.
        if (Invalid(start) || Invalid(goal))
            return (float.MaxValue);

        return (Vector3.Distance(start.Position, goal.Position));
    }

    private static float HeuristicCostEstimate(PathNode start, PathNode goal)
    {
        return (Distance(start, goal));
    }

    private static PathNode LowestScore(List<PathNode> openset, Dictionary<PathNode, float> scores)
    {
        int best = 0;
        float bestF = float.MaxValue;
        for (int i = 0; i < openset.Count; ++i)
        {
            // Using <= means that on equal f scores the entry later in the open list wins.
            if (scores[openset[i]] <= bestF)
            {
                best = i;
                bestF = scores[openset[i]];
            }
        }

        return (openset[best]);
    }

    public static List<PathNode> Calculate(PathNode start, PathNode goal)
    {
        List<PathNode> closedset = new List<PathNode>();

        List<PathNode> openset = new List<PathNode>();
        openset.Add(start);

        Dictionary<PathNode, PathNode> came_from = new Dictionary<PathNode, PathNode>();
        Dictionary<PathNode, float> g_score = new Dictionary<PathNode, float>();
        g_score[start] = 0.0f;

        Dictionary<PathNode, float> h_score = new Dictionary<PathNode, float>();
        h_score[start] = HeuristicCostEstimate(start, goal);

        Dictionary<PathNode, float> f_score = new Dictionary<PathNode, float>();
        f_score[start] = h_score[start];

        while (openset.Count != 0)
        {
            PathNode current = LowestScore(openset, f_score);
            // If start already equals goal the result is a one-element list holding start.
            if (current.Equals(goal))
            {
                List<PathNode> finalPath = new List<PathNode>();
                ReconstructPath(came_from, current, ref finalPath);
                return (finalPath);
            }

            openset.Remove(current);
            closedset.Add(current);

            foreach (PathNode neighbor in current.Connections)
            {
                if (Invalid(neighbor) || closedset.Contains(neighbor) || IsLocked(neighbor))
                    continue;

                // Example: current g 5 and a neighbour 3 units away give 8; if the neighbour is
                // already open with g 10 its parent and scores are replaced, while a stored g of 7
                // would be kept.
                float tentative_g_score = g_score[current] + Distance(current, neighbor);

                bool tentative_is_better = false;
                if (!openset.Contains(neighbor))
                {
                    openset.Add(neighbor);
                    tentative_is_better = true;
                }
                else if (tentative_g_score < g_score[neighbor])
                {
                    tentative_is_better = true;
                }

                if (tentative_is_better)
                {
                    came_from[neighbor] = current;
                    g_score[neighbor] = tentative_g_score;
                    h_score[neighbor] = HeuristicCostEstimate(neighbor, goal);
                    f_score[neighbor] = g_score[neighbor] + h_score[neighbor];
                }
            }
        }

        return (null);
    }

    /// <summary>
    /// Recurses first to the node with no came-from entry, the start, then appends on the way back,
    /// so the list runs from start to the given node.
    /// </summary>
    static void ReconstructPath(Dictionary<PathNode, PathNode> came_from, PathNode current_node, ref List<PathNode> result)
    {
        if (came_from.ContainsKey(current_node))
        {
            ReconstructPath(came_from, came_from[current_node], ref result);
            result.Add(current_node);
        }
        else
        {
            result.Add(current_node);
        }
    }
};
