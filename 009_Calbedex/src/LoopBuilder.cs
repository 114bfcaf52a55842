/*
 * Turns integer point paths into circular linked rings of nodes and finds where each ring's Y
 * direction turns. Nodes are flagged LocalMax, OpenStart or OpenEnd, and nodes at the other kind
 * of turn are recorded as ModelKey loop entries through AddLoop. Every created node is appended to
 * the nodes list and every entry to the loops list, both in place.
 */
using System.Collections.Generic;

internal static class LoopBuilder
{
    /// <summary>
    /// Records the node as a loop start unless it already carries LocalMin. Setting the flag first
    /// makes later calls for the same node do nothing, so each node yields at most one ModelKey.
    /// </summary>
    internal static void AddLoop(LinkedNode node, PolyType polyType, bool isOpen, List<ModelKey> loops)
    {
        if ((node.Payload & Payload.LocalMin) != 0)
        {
            return;
        }
        node.Payload |= Payload.LocalMin;
        ModelKey loop = new ModelKey(node, polyType, isOpen);
        loops.Add(loop);
    }

    internal static void BuildLoops(JoinedItemList paths, PolyType polyType, bool isOpen, List<ModelKey> loops, List<LinkedNode> nodes)
    {
        // Summing all path lengths first lets the nodes list grow once; the total is an upper
        // bound because repeated points are skipped.
        int totalCount = 0;
        foreach (ItemList path in paths)
        {
            totalCount += path.Count;
        }
        nodes.Capacity = nodes.Count + totalCount;

        foreach (ItemList path in paths)
        {
            LinkedNode? first = null;
            LinkedNode? last = null;
            foreach (IntPoint point in path)
            {
                if (first == null)
                {
                    first = new LinkedNode(point, Payload.None, null);
                    nodes.Add(first);
                    last = first;
                }
                else if (last!.Key != point)
                {
                    LinkedNode added = new LinkedNode(point, Payload.None, last);
                    nodes.Add(added);
                    last.Previous = added;
                    last = added;
                }
            }

            // An empty path leaves last null; a path whose last node has no Next link is skipped
            // as well.
            if (last == null || last.Next == null)
            {
                continue;
            }
            // On a closed path that ends at its starting point, the trailing duplicate is dropped
            // by stepping back through Next; it stays in the nodes list but not in the ring.
            if (!isOpen && last.Key == first!.Key)
            {
                last = last.Next;
            }
            // This closes the ring: following Previous from last now reaches first, and first.Next
            // points back to last.
            last.Previous = first!;
            first!.Next = last;
            // A closed ring reduced to a single node has no edges and produces nothing.
            if (!isOpen && last.Previous == last)
            {
                continue;
            }

            bool goingUp;
            if (isOpen)
            {
                // For an open path, skip forward past points level with the start. goingUp is true
                // when the first differing Y is lower or equal, or when every Y is level, and in
                // that case the start itself is recorded.
                LinkedNode current = first.Previous;
                while (current != first && current.Key.Y == first.Key.Y)
                {
                    current = current.Previous;
                }
                goingUp = current.Key.Y <= first.Key.Y;
                if (goingUp)
                {
                    first.Payload = Payload.OpenStart;
                    AddLoop(first, polyType, true, loops);
                }
                else
                {
                    first.Payload = Payload.OpenStart | Payload.LocalMax;
                }
            }
            else
            {
                // For a closed ring, look backward past points level with the start. A fully flat
                // ring is skipped; otherwise goingUp is true when the preceding differing Y is
                // higher.
                last = first.Next;
                while (last != first && last.Key.Y == first.Key.Y)
                {
                    last = last.Next;
                }
                if (last == first)
                {
                    continue;
                }
                goingUp = last.Key.Y > first.Key.Y;
            }

            // goingUp is true while Y decreases along the walk. Trace a closed ring with Y values
            // 0, 3, 1 in walk order. The step back to Y 1 sets goingUp. The step from 0 to 3 marks
            // the Y 0 node LocalMax, and the step from 3 to 1 records the Y 3 node. Level steps
            // change nothing.
            bool startedUp = goingUp;
            last = first;
            LinkedNode node = first.Previous;
            while (node != first)
            {
                if (node.Key.Y > last.Key.Y && goingUp)
                {
                    last.Payload |= Payload.LocalMax;
                    goingUp = false;
                }
                else if (node.Key.Y < last.Key.Y && !goingUp)
                {
                    goingUp = true;
                    AddLoop(last, polyType, isOpen, loops);
                }
                last = node;
                node = node.Previous;
            }

            // The walk stops on the final node before first. An open path ends there, so that node
            // is flagged OpenEnd and then either marked LocalMax or recorded, depending on the
            // direction it was reached in.
            if (isOpen)
            {
                last.Payload |= Payload.OpenEnd;
                if (goingUp)
                {
                    last.Payload |= Payload.LocalMax;
                }
                else
                {
                    AddLoop(last, polyType, isOpen, loops);
                }
            }
            else if (goingUp != startedUp)
            {
                if (startedUp)
                {
                    AddLoop(last, polyType, false, loops);
                }
                else
                {
                    last.Payload |= Payload.LocalMax;
                }
            }
        }
    }
}
