/*
 * Groups polygons into one shape whose first path is treated as the outline and the rest as holes.
 * It offers bounds, an even-odd point test, a centroid and two XML layouts. The list is filled
 * only through AddPath, in order, so the order of the constructor input decides which path is the
 * outline. FromXml chooses the layout by whether the outer-path element is present, which matches
 * what ToXml writes for format 1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// A set of polygon paths: the first path is the outline, the remaining ones are holes.
/// </summary>
internal sealed class PathSet
{
    private List<Polygon> paths = new List<Polygon>();

    public PathSet(List<Vector2> points)
    {
        AddPath(points);
    }

    public PathSet(List<Vector2[]> pathPoints)
    {
        foreach (Vector2[] points in pathPoints)
        {
            AddPath(points.ToList());
        }
    }

    public PathSet(List<Polygon> polygons)
    {
        foreach (Polygon polygon in polygons)
        {
            AddPath(polygon);
        }
    }

    public PathSet()
    {
    }

    public List<Polygon> GetPaths()
    {
        // Returns the internal list itself, so changes made through it alter this set.
        return paths;
    }

    public Polygon FirstPath()
    {
        if (paths == null || paths.Count <= 0)
            return null;

        return paths[0];
    }

    public List<Polygon> RemainingPaths()
    {
        if (paths == null || paths.Count <= 1)
            return new List<Polygon>();

        return paths.Skip(1).ToList();
    }

    public BoundingBox GetBounds()
    {
        // Indexes paths[0] before the loop, so an empty set throws. The loop then expands over all
        // paths, including the first.
        BoundingBox bounds = paths[0].GetBounds();
        foreach (Polygon polygon in paths)
        {
            bounds.Expand(polygon.GetBounds());
        }
        return bounds;
    }

    /// <summary>
    /// Even-odd test over all paths.
    /// </summary>
    public bool ContainsPoint(Vector2 point)
    {
        // Rejects points outside the combined bounds before testing each polygon.
        if (!GetBounds().Contains(point))
            return false;

        bool inside = false;
        // Each path that contains the point flips the result: a point inside the outline and one
        // hole gives false, and a point inside the outline alone gives true.
        foreach (Polygon polygon in paths)
        {
            if (polygon.ContainsPoint(point))
                inside = !inside;
        }
        return inside;
    }

    public Vector2 Centroid()
    {
        // Takes the unweighted mean of the paths' own centroids, so paths with centroids (0,0) and
        // (2,0) give (1,0) whatever their sizes. Aggregate throws on an empty set.
        return paths.Select(p => p.GetCentroid()).Aggregate((a, b) => a + b) / (double)paths.Count;
    }

    public void AddPath(List<Vector2> points)
    {
        paths.Add(new Polygon(points));
    }

    public void AddPath(Polygon polygon)
    {
        paths.Add(polygon);
    }

    public XElement ToXml(int format)
    {
        if (format == 1)
            return ToNestedXml();

        if (format == 2)
            return ToFlatXml();

        return null;
    }

    public static PathSet FromXml(XElement element)
    {
        if (element.Element(StringTable.kjf(1874182022)) != null)
            return FromNestedXml(element);

        return FromFlatXml(element);
    }

    private XElement ToNestedXml()
    {
        XElement root = new XElement(StringTable.kjf(1874182074));
        XElement outer = new XElement(StringTable.kjf(1874182022));
        // The outline goes under the outer element and every later path under the inner element,
        // which is written even when there are no holes.
        outer.Add(paths[0].ToXml());
        XElement inner = new XElement(StringTable.kjf(1874182053));
        foreach (Polygon polygon in paths.Skip(1))
        {
            inner.Add(polygon.ToXml());
        }
        root.Add(outer);
        root.Add(inner);
        return root;
    }

    private XElement ToFlatXml()
    {
        XElement root = new XElement(StringTable.kjf(1874181977));
        foreach (Polygon polygon in paths)
        {
            root.Add(polygon.ToXml());
        }
        return root;
    }

    private static PathSet FromNestedXml(XElement element)
    {
        PathSet pathSet = new PathSet();
        XElement outer = element.Element(StringTable.kjf(1874182022));
        XElement inner = element.Element(StringTable.kjf(1874182053));
        // A missing outer path is skipped, so the first hole read becomes the first path. The
        // inner element must exist.
        XElement outerPath = outer.Element(StringTable.kjf(1874177678));
        if (outerPath != null)
        {
            pathSet.AddPath(Polygon.FromXml(outerPath));
        }
        foreach (XElement path in inner.Elements(StringTable.kjf(1874177678)))
        {
            pathSet.AddPath(Polygon.FromXml(path));
        }
        return pathSet;
    }

    private static PathSet FromFlatXml(XElement element)
    {
        PathSet pathSet = new PathSet();
        foreach (XElement path in element.Elements(StringTable.kjf(1874177678)))
        {
            pathSet.AddPath(Polygon.FromXml(path));
        }
        return pathSet;
    }
}
