/*
 * Turns polylines into linked node rings and flags the vertices where Y changes direction, queuing
 * each local minimum once in the shared queue. Each point list becomes nodes in which Previous
 * leads forward in path order and Next leads back; consecutive duplicate points are dropped.
 * Closed paths are joined into a ring. Open paths also get start and end flags. Callers supply the
 * node list and the queue, and both only grow across calls.
 */
using System.Collections.Generic;

internal static class EdgeLoopBuilder
{
    /// <summary>
    /// The LocalMin flag doubles as a visited mark, so calling this twice for a node queues it only
    /// once.
    /// </summary>
    internal static void MarkAndQueue(LinkedNode node, PolyType orientation, bool isOpen, List<ElementKey> queue)
    {
        if ((node.Metadata & EdgeFlags.LocalMin) != EdgeFlags.None) { return; }

        node.Metadata |= EdgeFlags.LocalMin;
        queue.Add(new ElementKey(node, orientation, isOpen));
    }

    internal static void BuildEdgeLoops(ItemList2 paths, PolyType orientation, bool isOpen, List<ElementKey> queue, List<LinkedNode> nodes)
    {
        int total = 0;
        foreach (PointList path in paths)
        {
            total += path.Count;
        }
        // Capacity is sized for every input point; it is an upper bound because duplicate points
        // are skipped below.
        nodes.Capacity = nodes.Count + total;

        foreach (PointList path in paths)
        {
            LinkedNode first = null;
            LinkedNode last = null;

            foreach (GridPoint point in path)
            {
                if (first == null)
                {
                    first = new LinkedNode(point, EdgeFlags.None, null);
                    nodes.Add(first);
                    last = first;
                }
                else if (last.Value != point)
                {
                    var node = new LinkedNode(point, EdgeFlags.None, last);
                    nodes.Add(node);
                    last.Previous = node;
                    last = node;
                }
            }

            // Skips empty paths, and paths whose last node has no Next link, as when only the
            // starting node was created.
            if (last == null || last.Next == null) { continue; }

            // A closed path that repeats its first point at the end drops that final node from the
            // ring by stepping back one node. The dropped node stays in the nodes list.
            if (!isOpen && last.Value == first.Value)
            {
                last = last.Next;
            }
            last.Previous = first;
            first.Next = last;

            // A closed path left with a single node links to itself and carries no edges, so it is
            // skipped.
            if (!isOpen && last.Previous == last) { continue; }

            bool goingUp;
            LinkedNode current;
            if (isOpen)
            {
                current = first.Previous;
                while (current != first && current.Value.Y == first.Value.Y)
                {
                    current = current.Previous;
                }
                // An open path is going up when its next point of different Y is lower, or when
                // every point shares the first Y. Only then does the start count as a local
                // minimum.
                goingUp = current.Value.Y <= first.Value.Y;
                if (goingUp)
                {
                    first.Metadata = EdgeFlags.OpenStart;
                    MarkAndQueue(first, orientation, true, queue);
                }
                else
                {
                    first.Metadata = EdgeFlags.OpenStart | EdgeFlags.LocalMax;
                }
            }
            else
            {
                current = first.Next;
                while (current != first && current.Value.Y == first.Value.Y)
                {
                    current = current.Next;
                }
                // A closed path whose points all share one Y is flat and gets no flags.
                if (current == first) { continue; }
                // For closed paths the start direction comes from the nearest earlier point of
                // different Y, so it describes the edge entering the first node.
                goingUp = current.Value.Y > first.Value.Y;
            }

            bool wasGoingUp = goingUp;
            last = first;
            current = first.Previous;
            // goingUp means Y is falling along Previous order. Where Y turns from falling to
            // rising, the node is flagged LocalMax; where it turns from rising to falling, it is
            // queued as a local minimum. Example, closed ring A(y=0), B(y=5), C(y=10): wasGoingUp
            // is true since C.Y > A.Y, A becomes LocalMax at B, and C is queued at the end below.
            while (current != first)
            {
                if (current.Value.Y > last.Value.Y && goingUp)
                {
                    last.Metadata |= EdgeFlags.LocalMax;
                    goingUp = false;
                }
                else if (current.Value.Y < last.Value.Y && !goingUp)
                {
                    goingUp = true;
                    MarkAndQueue(last, orientation, isOpen, queue);
                }
                last = current;
                current = current.Previous;
            }

            // The final point of an open path is its end vertex and always becomes one of the two
            // extremes, depending on the direction of the last edge.
            if (isOpen)
            {
                last.Metadata |= EdgeFlags.OpenEnd;
                if (goingUp)
                {
                    last.Metadata |= EdgeFlags.LocalMax;
                }
                else
                {
                    MarkAndQueue(last, orientation, isOpen, queue);
                }
            }
            else if (goingUp != wasGoingUp)
            {
                if (wasGoingUp)
                {
                    MarkAndQueue(last, orientation, false, queue);
                }
                else
                {
                    last.Metadata |= EdgeFlags.LocalMax;
                }
            }
        }
    }
}
