using System.Linq;

internal sealed class PolygonMerger : MergerBase
{
    /// <summary>
    /// Polygons with fewer than 2 points are skipped. If kfq.qvc() holds, the result is empty.
    /// </summary>
    public PolygonList MergeFaces(PolygonList e)
    {
        PolygonList result = new PolygonList(0);

        if (kfq.qvc())
        {
            return result;
        }

        foreach (Polygon polygon in 
            from i in e
            where i.Count >= 2
            select i
            )
        {
            kft = xf.hgc(polygon);
            // Polygons failing the kfq.qvf test on kft add nothing to the result.
            if (kfq.qvf(kft))
            {
                ClipPolygon(polygon);
                foreach (bio node in kfu)
                {
                    Polygon merged = BuildPolygon(node);
                    if (merged.Count > 0)
                    {
                        result.Add(merged);
                    }
                }
                // kfu and all eight kfv lists are cleared after each polygon, so one polygon's
                // pieces never carry into the next.
                kfu.Clear();
                for (int i = 0; i < 8; i++)
                {
                    kfv[i].Clear();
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
        if (e == null || e == e.plt)
        {
            return result;
        }
        // Starting at e.plt, the ring a→b→c→a read from a gives b, c, a, each once.
        e = e.plt;
        result.Add(e.plv);
        for (bio node = e.plt; node != e; node = node.plt)
        {
            result.Add(node.plv);
        }
        return result;
    }

    private void ClipPolygon(Polygon e)
    {
        kfu.Clear();
        if (e.Count < 2 || kfq.qvc())
        {
            return;
        }
        MergerBase.akn fancySplineSpaceMode = MergerBase.akn.Inside;
        int num = 1;
        int num2 = e.Count - 1;
        MergerBase.akn fancySplineSpaceMode2;
        // If kgn fails for the first point, scan for the first point where it succeeds. If there
        // is none, every point is passed through unchanged.
        if (!MergerBase.kgn(kfq, e[0], out fancySplineSpaceMode2))
        {
            while (num <= num2 && !MergerBase.kgn(kfq, e[num], out fancySplineSpaceMode))
            {
                num++;
            }
            if (num > num2)
            {
                foreach (cdi point in e)
                {
                    kfx(point, false);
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
            kfx(e[0], false);
        }
        while (num <= num2)
        {
            fancySplineSpaceMode = fancySplineSpaceMode2;
            kgp(e, ref fancySplineSpaceMode2, ref num, num2);
            if (num > num2)
            {
                break;
            }
            cdi previousPoint = e[num - 1];
            MergerBase.akn crossingMode = fancySplineSpaceMode2;
            cdi intersection;
            if (MergerBase.kgo(kfs, e[num], previousPoint, ref crossingMode, out intersection))
            {
                if (fancySplineSpaceMode2 == MergerBase.akn.Inside)
                {
                    kfx(intersection, true);
                }
                else if (fancySplineSpaceMode != MergerBase.akn.Inside)
                {
                    crossingMode = fancySplineSpaceMode;
                    cdi fancySplineVertex2;
                    MergerBase.kgo(kfs, previousPoint, e[num], ref crossingMode, out fancySplineVertex2);
                    kfx(fancySplineVertex2, false);
                    kfx(intersection, false);
                }
                else
                {
                    kfx(intersection, false);
                }
            }
            else
            {
                num++;
            }
        }
    }
}
