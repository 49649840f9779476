/*
 * Turns path requests into point lists for garden walkers, at most one request a frame.
 * InsertInQueue only stores a request; Update takes the oldest, runs FindPath and hands the
 * result, possibly null, to its callback. The search keeps its bookkeeping (parent, G, H, F) on
 * the WaypointNode components themselves and resets it on every node before each search, so those
 * fields hold the latest search's values. The node list is gathered once and not refreshed
 * afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The waypoint graph of one garden zone: the WaypointNode components under this object, linked by
// their neighbours. Paths are asked for with InsertInQueue and found one a frame with A*, from the
// open node nearest the start to the open node nearest the end; the answer is the nodes' positions
// followed by the end itself, or null when no way joins them. Locked nodes are not walked through.
public class WaypointPathfinder : MonoBehaviour
{
    private class PathRequest
    {
        public Vector3 start;
        public Vector3 end;
        public Action<List<Vector3>> callback;
    }

    private readonly Queue<PathRequest> _requests = new Queue<PathRequest>();
    private List<WaypointNode> _map;

    public List<WaypointNode> Map
    {
        get
        {
            if (_map == null)
            {
                // Passing true also collects nodes on inactive children; nodes added later are not
                // picked up.
                _map = new List<WaypointNode>(GetComponentsInChildren<WaypointNode>(true));
            }
            return _map;
        }
    }

    // Position of the node with this name, or zero when the zone has none.
    public Vector3 GetNamedPoint(string pointName)
    {
        foreach (var node in Map)
        {
            // With duplicate names the first node in child order wins.
            if (node.nodeName == pointName)
            {
                return node.position;
            }
        }
        return Vector3.zero;
    }

    public void InsertInQueue(Vector3 startPosition, Vector3 endPosition, Action<List<Vector3>> callback)
    {
        _requests.Enqueue(new PathRequest { start = startPosition, end = endPosition, callback = callback });
    }

    private void Update()
    {
        // One request a frame: with three queued, the third is answered two frames later.
        if (_requests.Count == 0)
        {
            return;
        }

        var request = _requests.Dequeue();
        var path = FindPath(request.start, request.end);
        if (request.callback != null)
        {
            request.callback(path);
        }
    }

    private List<Vector3> FindPath(Vector3 startPosition, Vector3 endPosition)
    {
        // Nearest by straight distance among unlocked nodes, whether or not it can be reached;
        // with no unlocked node the answer is null.
        var startNode = GetNearestNode(startPosition);
        var endNode = GetNearestNode(endPosition);
        if (startNode == null || endNode == null)
        {
            return null;
        }

        var open = new List<WaypointNode>();
        var closed = new HashSet<WaypointNode>();

        foreach (var node in Map)
        {
            node.parent = null;
            // G starts at MaxValue so any real cost passes the g >= next.G test the first time a
            // node is reached.
            node.G = float.MaxValue;
            node.H = 0;
            node.F = float.MaxValue;
        }

        startNode.G = 0;
        startNode.H = Vector3.Distance(startNode.position, endNode.position);
        startNode.F = startNode.H;
        open.Add(startNode);

        while (open.Count > 0)
        {
            // Linear scan for the lowest F; on a tie the earlier entry in the open list is kept.
            var current = open[0];
            for (int i = 1; i < open.Count; i++)
            {
                if (open[i].F < current.F)
                {
                    current = open[i];
                }
            }

            // When start and end are the same node the path is that node's position followed by
            // endPosition.
            if (current == endNode)
            {
                return BuildPath(endNode, endPosition);
            }

            open.Remove(current);
            closed.Add(current);

            if (current.neighbors == null)
            {
                continue;
            }

            foreach (var next in current.neighbors)
            {
                if (next == null || next.locked || closed.Contains(next))
                {
                    continue;
                }

                // Example: current.G 3 and a step of 4 give g 7; if next.G is 9 it takes current
                // as parent, if it is 7 or less it is left alone.
                float g = current.G + Vector3.Distance(current.position, next.position);
                if (g >= next.G)
                {
                    continue;
                }

                next.parent = current;
                next.G = g;
                next.H = Vector3.Distance(next.position, endNode.position);
                next.F = g + next.H;
                if (!open.Contains(next))
                {
                    open.Add(next);
                }
            }
        }

        // The open list ran out without reaching the end node, so no unlocked route joins them.
        return null;
    }

    private static List<Vector3> BuildPath(WaypointNode endNode, Vector3 endPosition)
    {
        var path = new List<Vector3>();
        // Follows parent links back to the start, whose parent was reset to null; nodes A, B, C
        // give C, B, A, reversed to A, B, C.
        for (var node = endNode; node != null; node = node.parent)
        {
            path.Add(node.position);
        }
        path.Reverse();
        // The requested end itself comes last, so the walker stops there rather than on the node.
        path.Add(endPosition);
        return path;
    }

    private WaypointNode GetNearestNode(Vector3 position)
    {
        WaypointNode nearest = null;
        float best = float.MaxValue;
        foreach (var node in Map)
        {
            if (node.locked)
            {
                continue;
            }

            float distance = Vector3.Distance(node.position, position);
            if (distance < best)
            {
                best = distance;
                nearest = node;
            }
        }
        return nearest;
    }
}
