/// <summary>
/// Clips each path against the region held by the base class's validator and boundary, turning each
/// path that reaches it into point chains. BuildChains filters paths, runs ProcessPath to collect
/// rings through AddPoint and reads each ring out as a chain. It then clears the rings and the
/// eight edge lists so no state carries into the next path.
/// </summary>
internal sealed class PathChainBuilder : ChainBuilderBase
{
    public ItemList2 BuildChains(ItemList2 paths)
    {
        ItemList2 result = new ItemList2(0);
        if (validator.IsEmpty())
            return result;

        foreach (PointList path in paths)
        {
            if (path.Count < 2)
                continue;

            pathBounds = GeometryScaler.GetBounds(path);
            if (!validator.Intersects(pathBounds))
                continue;

            ProcessPath(path);
            foreach (RingNode ring in rings)
            {
                PointList chain = GetChainPoints(ring);
                if (chain.Count > 0)
                    result.Add(chain);
            }

            rings.Clear();
            for (int i = 0; i < 8; i++)
                edgeLists[i].Clear();
        }

        return result;
    }

    private PointList GetChainPoints(RingNode node)
    {
        PointList points = new PointList(0);
        // A ring is a circular list, so a null node or one linked to itself gives no points; a
        // chain needs at least two nodes.
        if (node == null || ReferenceEquals(node, node.Next))
            return points;

        node = node.Next;
        points.Add(node.Point);
        for (RingNode current = node.Next; !ReferenceEquals(current, node); current = current.Next)
            points.Add(current.Point);

        return points;
    }

    private void ProcessPath(PointList path)
    {
        rings.Clear();
        if (path.Count < 2 || validator.IsEmpty())
            return;

        Location previous = Location.Inside;
        Location current;
        int i = 1;
        int highIndex = path.Count - 1;

        // When path[0]'s location is undecided, the first point with a known location stands in,
        // and if none has one, every point is added unchanged and the method ends.
        if (!GetLocation(validator, path[0], out current))
        {
            while (i <= highIndex && !GetLocation(validator, path[i], out previous))
                i++;

            if (i > highIndex)
            {
                foreach (GridPoint point in path)
                    AddPoint(point, false);
                return;
            }

            if (previous == Location.Inside)
                current = Location.Inside;
            i = 1;
        }

        if (current == Location.Inside)
            AddPoint(path[0], false);

        while (i <= highIndex)
        {
            previous = current;
            GetNextLocation(path, ref current, ref i, highIndex);
            if (i > highIndex)
                break;

            GridPoint prevPoint = path[i - 1];
            Location crossing = current;
            GridPoint intersection;
            // No crossing on this segment moves on to the next point. A move into Inside adds the
            // crossing with true. A segment passing through from outside to outside adds its entry
            // with true, then its exit with false, and leaving Inside adds the exit with false.
            if (!GetIntersection(boundary, path[i], prevPoint, ref crossing, out intersection))
            {
                i++;
            }
            else if (current == Location.Inside)
            {
                AddPoint(intersection, true);
            }
            else if (previous != Location.Inside)
            {
                crossing = previous;
                GridPoint entry;
                GetIntersection(boundary, prevPoint, path[i], ref crossing, out entry);
                AddPoint(entry, true);
                AddPoint(intersection, false);
            }
            else
            {
                AddPoint(intersection, false);
            }
        }
    }
}
