/*
 * Clips contour chains against a neighbourhood region kept in the base class and returns the
 * clipped rings as point chains. ReverseClockWise walks one chain and passes inside points and
 * border crossings to AddBlockPoint, which fills the shared blockRings list. ConvertPoints turns
 * each ring node back into points. CollectRings drives this for each overlapping chain and clears
 * the shared lists between chains.
 */
using System.Linq;

[Version(1)]
[Payload(0)]
internal sealed class ContourSplitter : PolygonBuilderBase
{
    public ContourChainList CollectRings(ContourChainList chains)
    {
        ContourChainList operatorsResult = new ContourChainList(0);
        if (neighborhood.IsEmpty())
            return operatorsResult;

        foreach (ContourChain item in chains)
        {
            if (item.Count >= 2)
            {
                chainBounds = BoundsCalculator.Compute(item);
                if (neighborhood.Overlaps(chainBounds))
                {
                    ReverseClockWise(item);
                    foreach (TreeNode3 ring in blockRings)
                    {
                        ContourChain pointList = ConvertPoints(ring);
                        if (pointList.Count > 0)
                            operatorsResult.Add(pointList);
                    }
                    // ReverseClockWise clears blockRings itself but not the eight point blocks, so
                    // clearing both here keeps one chain's points out of the next.
                    blockRings.Clear();
                    for (int n = 0; n < 8; n++)
                        neighborhoodPointBlock[n].Clear();
                }
            }
        }

        return operatorsResult;
    }

    private ContourChain ConvertPoints([Payload(2)] TreeNode3 points)
    {
        ContourChain operators = new ContourChain(0);
        if (points == null || points == points.Parent)
            return operators;
        points = points.Parent;

        operators.Add(points.Value);
        // Parent links are followed as a circular list until they return to the starting node, so
        // they must close into a loop. Example: A→B→C→A called with A starts at B and yields B, C,
        // A.
        for (TreeNode3 current = points.Parent; current != points; current = current.Parent)
        {
            operators.Add(current.Value);
        }

        return operators;
    }

    private void ReverseClockWise(ContourChain points)
    {
        blockRings.Clear();

        if (points.Count < 2 || neighborhood.IsEmpty())
            return;

        PdfGlyphPointRelation relation = PdfGlyphPointRelation.Inside;
        int n = 1;
        int lastIndex = points.Count - 1;
        PdfGlyphPointRelation startPoint;
        // If point 0 is outside, the points are scanned for any inside point. With none, every
        // point is passed on unchanged; otherwise n restarts at 1 and only the start relation may
        // change.
        if (!IsInsideC2d(neighborhood, points[0], out startPoint))
        {
            for (; n <= lastIndex && !IsInsideC2d(neighborhood, points[n], out relation); n++)
            {
            }
            if (n > lastIndex)
            {
                foreach (NodeValue point in points)
                {
                    AddBlockPoint(point, false);
                }
                return;
            }
            if (relation == PdfGlyphPointRelation.Inside)
                startPoint = PdfGlyphPointRelation.Inside;
            n = 1;
        }

        if (startPoint == PdfGlyphPointRelation.Inside)
            AddBlockPoint(points[0], false);

        while (n <= lastIndex)
        {
            relation = startPoint;
            BlockPointIsRealNeighbourhood(points, ref startPoint, ref n, lastIndex);

            if (n > lastIndex)
                break;

            NodeValue left = points[n - 1];
            PdfGlyphPointRelation right = startPoint;
            NodeValue second;
            // When segment n-1→n crosses the border, the crossing is added. Only the non-crossing
            // branch advances n; otherwise n moves only through the next
            // BlockPointIsRealNeighbourhood call.
            if (!IsBorderC2d(neighborhoodBounds, points[n], left, ref right, out second))
            {
                n++;
            }
            else if (startPoint == PdfGlyphPointRelation.Inside)
            {
                AddBlockPoint(second, true);
            }
            else if (relation != PdfGlyphPointRelation.Inside)
            {
                right = relation;
                IsBorderC2d(neighborhoodBounds, left, points[n], ref right, out NodeValue third);
                AddBlockPoint(third, false);
                AddBlockPoint(second, false);
            }
            else
            {
                AddBlockPoint(second, false);
            }
        }
    }
}
