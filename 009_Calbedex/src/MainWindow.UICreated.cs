using System;
using System.Collections.Generic;
using System.Linq;

    }
}
internal sealed class RingExtractor : RectClipper
{
    public JoinedItemList CollectRings(JoinedItemList paths)
    {
        JoinedItemList result = new JoinedItemList(0);
        // A degenerate rect can clip nothing, so an empty result is returned before any path is
        // touched.
        if (rect.IsDegenerate())
        {
            return result;
        }
        foreach (ItemList path in paths)
        {
            // Paths of fewer than two points have no segment to clip.
            if (path.Count < 2)
            {
                continue;
            }
            pathBounds = MathHelpers.GetBounds(path);
            // Paths whose bounds miss the rect are skipped without clipping.
            if (!rect.Intersects(pathBounds))
            {
                continue;
            }
            ClipPath(path);
            foreach (TreeEntry entry in results)
            {
                ItemList ring = BuildPath(entry);
                // Empty rings from degenerate entries are dropped.
                if (ring.Count > 0)
                {
                    result.Add(ring);
                }
            }
            // Results and all eight edge lists are shared state and must be emptied before the
            // next path, or its pieces would mix with this one's.
            results.Clear();
            for (int i = 0; i < 8; i++)
            {
                edges[i].Clear();
            }
        }
        return result;
    }

    private ItemList BuildPath(TreeEntry entry)
    {
        ItemList path = new ItemList(0);
        // A null entry or one that is its own parent forms no ring and yields an empty path.
        if (entry == null || entry == entry.Parent)
        {
            return path;
        }
        // Walking starts at the parent and stops on returning to it, so each node of the circular
        // chain is added exactly once.
        entry = entry.Parent;
        path.Add(entry.Data);
        for (TreeEntry current = entry.Parent; current != entry; current = current.Parent)
        {
            path.Add(current.Data);
        }
        return path;
    }

    private void ClipPath(ItemList path)
    {
        results.Clear();
        if (path.Count < 2 || rect.IsDegenerate())
        {
            return;
        }
        Location prev = Location.Inside;
        int i = 1;
        int highIndex = path.Count - 1;
        // When the first point lies on the rect edge (GetLocation false), scan forward for the
        // first point with a definite location; if none has one the whole path lies on the edge
        // and every point is added as is.
        if (!GetLocation(rect, path[0], out var loc))
        {
            for (; i <= highIndex && !GetLocation(rect, path[i], out prev); i++)
            {
            }
            if (i > highIndex)
            {
                foreach (IntPoint point in path)
                {
                    Add(point, false);
                }
                return;
            }
            if (prev == Location.Inside)
            {
                loc = Location.Inside;
            }
            // The scan only settles the starting location; walking always restarts from the second
            // point.
            i = 1;
        }
        if (loc == Location.Inside)
        {
            Add(path[0], false);
        }
        while (i <= highIndex)
        {
            Location lastLoc = loc;
            GetNextLocation(path, ref loc, ref i, highIndex);
            if (i > highIndex)
            {
                break;
            }
            IntPoint prevPoint = path[i - 1];
            Location crossingLoc = loc;
            IntPoint crossing;
            // No crossing on this segment, so the index is advanced by hand to avoid revisiting
            // the same segment.
            if (!GetIntersection(rectPath, path[i], prevPoint, ref crossingLoc, out var intersection))
            {
                i++;
            }
            else if (loc == Location.Inside)
            {
                Add(intersection, true);
            }
            else if (lastLoc != Location.Inside)
            {
                crossingLoc = lastLoc;
                GetIntersection(rectPath, prevPoint, path[i], ref crossingLoc, out crossing);
                Add(crossing, true);
                Add(intersection, false);
            }
            else
            {
                Add(intersection, false);
            }
        }
    }
}
