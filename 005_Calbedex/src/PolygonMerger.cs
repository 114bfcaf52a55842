using System.Linq;

internal sealed class PolygonMerger : MergerBase
{
    /// <summary>
    /// Polygons with fewer than 2 points are skipped. If validator.IsEmpty() holds, the result is empty.
    /// </summary>
    public PolygonList MergeFaces(PolygonList e)
    {
        PolygonList result = new PolygonList(0);

        if (validator.IsEmpty())
        {
            return result;
        }

        foreach (Polygon polygon in 
            from i in e
            where i.Count >= 2
            select i
            )
        {
            pathBounds = xf.GetBounds(polygon);
            // Polygons failing the validator.Intersects test on pathBounds add nothing to the result.
            if (validator.Intersects(pathBounds))
            {
                ClipPolygon(polygon);
                foreach (bio node in rings)
                {
                    Polygon merged = BuildPolygon(node);
                    if (merged.Count > 0)
                    {
                        result.Add(merged);
                    }
                }
                // rings and all eight edgeLists lists are cleared after each polygon, so one polygon's
                // pieces never carry into the next.
                rings.Clear();
                for (int i = 0; i < 8; i++)
                {
                    edgeLists[i].Clear();
                }
            }
        }

        return result;
    }

    private Polygon BuildPolygon(bio e)
    {
        Polygon result = new Polygon(0);
        // A null node, or one pointing to itself, gives an empty polygon that the caller then
        // drops.
        if (e == null || e == e.Next)
        {
            return result;
        }
        // Starting at e.Next, the ring a→b→c→a read from a gives b, c, a, each once.
        e = e.Next;
        result.Add(e.Point);
        for (bio node = e.Next; node != e; node = node.Next)
        {
            result.Add(node.Point);
        }
        return result;
    }

    private void ClipPolygon(Polygon e)
    {
        rings.Clear();
        if (e.Count < 2 || validator.IsEmpty())
        {
            return;
        }
        MergerBase.akn fancySplineSpaceMode = MergerBase.akn.Inside;
        int num = 1;
        int num2 = e.Count - 1;
        MergerBase.akn fancySplineSpaceMode2;
        // If GetLocation fails for the first point, scan for the first point where it succeeds. If there
        // is none, every point is passed through unchanged.
        if (!MergerBase.GetLocation(validator, e[0], out fancySplineSpaceMode2))
        {
            while (num <= num2 && !MergerBase.GetLocation(validator, e[num], out fancySplineSpaceMode))
            {
                num++;
            }
            if (num > num2)
            {
                foreach (cdi point in e)
                {
                    AddPoint(point, false);
                }
                return;
            }
            if (fancySplineSpaceMode == MergerBase.akn.Inside)
            {
                fancySplineSpaceMode2 = MergerBase.akn.Inside;
            }
            num = 1;
        }
        if (fancySplineSpaceMode2 == MergerBase.akn.Inside)
        {
            AddPoint(e[0], false);
        }
        while (num <= num2)
        {
            fancySplineSpaceMode = fancySplineSpaceMode2;
            GetNextLocation(e, ref fancySplineSpaceMode2, ref num, num2);
            if (num > num2)
            {
                break;
            }
            cdi previousPoint = e[num - 1];
            MergerBase.akn crossingMode = fancySplineSpaceMode2;
            cdi intersection;
            if (MergerBase.GetIntersection(boundary, e[num], previousPoint, ref crossingMode, out intersection))
            {
                if (fancySplineSpaceMode2 == MergerBase.akn.Inside)
                {
                    AddPoint(intersection, true);
                }
                else if (fancySplineSpaceMode != MergerBase.akn.Inside)
                {
                    crossingMode = fancySplineSpaceMode;
                    cdi fancySplineVertex2;
                    MergerBase.GetIntersection(boundary, previousPoint, e[num], ref crossingMode, out fancySplineVertex2);
                    AddPoint(fancySplineVertex2, false);
                    AddPoint(intersection, false);
                }
                else
                {
                    AddPoint(intersection, false);
                }
            }
            else
            {
                num++;
            }
        }
    }
}
