/*
 * Links contour chains into closed rings of nodes and marks each ring's turning points by the
 * nodes' ndu values. BuildEdges appends every node it creates to windows. In each ring it flags
 * falling-to-rising turns with output_context and passes rising-to-falling turns to AddEdge, which
 * adds one ResourceKey per node to winding_detector. The pans_copy flag on a node's Owner keeps a
 * node from being added twice. farPlane changes how the first and last nodes of a ring are settled
 * and adds dock flags to them.
 */
using System.Collections.Generic;

internal static class EdgeBuilder
{
    internal static void AddEdge(ChainNode res, Plane2 poi, bool farPlane, List<ResourceKey> winding_detector) {
        if ((res.Owner & EdgeFlags.pans_copy) != 0) {
            return;
        }
        // The flag is set before adding, so later calls for this node return early. This holds
        // until Owner is assigned outright, as for the far-plane head.
        res.Owner |= EdgeFlags.pans_copy;
        ResourceKey poly_loop = new ResourceKey(res, poi, farPlane);
        winding_detector.Add(poly_loop);
    }

    internal static void BuildEdges(ContourChainList familyEle, Plane2 poi, bool farPlane, List<ResourceKey> winding_detector, List<ChainNode> windows) {
        int size = 0;
        foreach (ContourChain a in familyEle) {
            size += a.Count;
        }
        // Reserves room for one node per value. Consecutive duplicates are skipped, so this is an
        // upper bound.
        windows.Capacity = windows.Count + size;

        foreach (ContourChain axisAlignedIteration in familyEle) {
            ChainNode axisAlignedIterator = null;
            ChainNode curr_wind = null, last_window = null;

            // Each value becomes a node unless it compares equal (via !=) to the value just added.
            // Every new node is given the previous one and linked to it through Next.
            foreach (NodeValue proj in axisAlignedIteration) {
                if (axisAlignedIterator == null) {
                    axisAlignedIterator = new ChainNode(proj, 0, null);
                    windows.Add(axisAlignedIterator);
                    curr_wind = axisAlignedIterator;
                }
                else if (curr_wind.Value != proj) {
                    last_window = new ChainNode(proj, 0, curr_wind);
                    windows.Add(last_window);
                    curr_wind.Next = last_window;
                    curr_wind = last_window;
                }
            }
        
            // Only a chain whose last node has a Previous link is closed into a ring.
            if (curr_wind != null && curr_wind.Previous != null) {
                // Outside the far plane, a last value equal to the first is a repeated closing
                // point. The ring skips that node, though it stays in windows.
                if (!farPlane && curr_wind.Value == axisAlignedIterator.Value) {
                    curr_wind = curr_wind.Previous;
                }
                curr_wind.Next = axisAlignedIterator;
                axisAlignedIterator.Previous = curr_wind;
                // The ring is processed unless it has shrunk to a single node; in the far plane it
                // is always processed.
                if (farPlane || curr_wind.Next != curr_wind) {
                    bool val;
                    if (farPlane) {
                        // Walks forward past nodes with the head's ndu. If the next different
                        // value is not higher, or none exists, the head counts as a peak and is
                        // added. Otherwise it is a low point. Owner is assigned rather than OR-ed
                        // here, which clears pans_copy and any other earlier flags.
                        last_window = axisAlignedIterator.Next; 
                    
                        while(last_window != axisAlignedIterator && 
                               last_window.Value.ndu == axisAlignedIterator.Value.ndu)
                        {
                            last_window = last_window.Next;
                        }
                        val = last_window.Value.ndu <= axisAlignedIterator.Value.ndu;

                        if (val) {
                            axisAlignedIterator.Owner = EdgeFlags.dock_outer;
                            AddEdge(axisAlignedIterator, poi, true, winding_detector);
                        }
                        else {
                            axisAlignedIterator.Owner = EdgeFlags.dock_outer | EdgeFlags.output_context;
                        }
                    }
                    else {
                        // Walks backward past nodes with the head's ndu. If every node shares it,
                        // the ring has no turning point and continue moves on to the next chain.
                        var lastWind = axisAlignedIterator.Previous;
                        while (lastWind != axisAlignedIterator && lastWind.Value.ndu == axisAlignedIterator.Value.ndu) {
                            lastWind = lastWind.Previous;
                        }

                        if (lastWind == axisAlignedIterator) {
                            continue;
                        }

                        // val is true when the ring comes down into the head, so the walk starts
                        // in a falling state.
                        val = lastWind.Value.ndu > axisAlignedIterator.Value.ndu;
                    }

                    // val is true while values fall. A rise after a fall marks currWin with
                    // output_context; a fall after a rise passes it to AddEdge. Example, not far
                    // plane, with ndu ring 3,1,4,2 and head 3: val starts false because 2 < 3.
                    // Then 3 is added, 1 is flagged, 4 is added, and the loop stops on 2.
                    bool first = val;
                    ChainNode currWin = axisAlignedIterator,
                        next = axisAlignedIterator.Next;
                    for (; next != axisAlignedIterator; next = next.Next) {
                        if (next.Value.ndu > currWin.Value.ndu & val)
                        {
                            currWin.Owner |= EdgeFlags.output_context;
                            val = false;
                        }
                        else if (next.Value.ndu < currWin.Value.ndu && !val)
                        {
                            val = true;
                            AddEdge(currWin, poi, farPlane, winding_detector);
                        }
                        currWin = next;
                    }

                    // The loop never compares the last node with the head, so it is settled here.
                    // In the far plane it gets dock_window plus a mark for the current direction.
                    // Otherwise it is marked only if the direction differs from the start. In the
                    // example val ends true against first false, so 2 gets output_context.
                    if (farPlane) {
                        currWin.Owner |= EdgeFlags.dock_window;
                        if(val)
                        {
                            currWin.Owner |= EdgeFlags.output_context;
                        }
                        else 
                        {
                            AddEdge(currWin, poi, true, winding_detector);
                        }
                    } else if(val != first) {
                        if (first) {
                            AddEdge(currWin, poi, false, winding_detector);
                        }
                        else {
                            currWin.Owner |= EdgeFlags.output_context;
                        }
                    }
                }
            }
        }
    }
}
