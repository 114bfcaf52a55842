/*
 * Holds an ordered list of polygons and answers bounding-box, point-containment and centroid
 * queries over all of them. Constructors and AddCluster only append, so insertion order decides
 * which polygon is first, and the first is the one the nested XML layout stores apart from the
 * rest. ToXml writes either that nested layout or a flat list. FromXml picks the reader by
 * checking for the nested layout's first child element and reads polygons back in document order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed class PointClusterCollection
{
    private List<Polygon> polygons = new List<Polygon>();

    public PointClusterCollection(List<Vector2> points)
    {
        AddCluster(points);
    }

    public PointClusterCollection(List<Vector2[]> pointSets)
    {
        // Each array is copied into a new list before it becomes a polygon.
        foreach (var points in pointSets)
            AddCluster(points.ToList());
    }

    public PointClusterCollection(List<Polygon> clusters)
    {
        foreach (var cluster in clusters)
            AddCluster(cluster);
    }

    public PointClusterCollection()
    {
    }

    public List<Polygon> GetClusters()
    {
        return polygons;
    }

    public Polygon GetFirstCluster()
    {
        // An empty list yields null rather than throwing.
        if (!(polygons?.Count > 0))
            return null;

        return polygons[0];
    }

    public List<Polygon> GetRemainingClusters()
    {
        if (!(polygons?.Count > 1))
            return new List<Polygon>();

        return polygons.Skip(1).ToList();
    }

    public BoundingBox2 GetUnion()
    {
        // Seeds from the first polygon's box, so an empty collection throws here; the loop then
        // visits every polygon, the first included.
        var bounds = polygons[0].GetIndex();
        foreach (var polygon in polygons)
            bounds.Union(polygon.GetIndex());
        return bounds;
    }

    public bool ContainsPoint(Vector2 point)
    {
        // A cheap rejection: a point outside the combined box cannot be in any polygon.
        if (!GetUnion().Contains(point))
            return false;
        // Even-odd rule: each containing polygon flips the result. Inside one polygon gives true;
        // inside that polygon and a second one nested within it gives two flips, so false.
        var inside = false;
        foreach (var polygon in polygons)
            if (polygon.ContainsPoint(point))
                inside = !inside;
        return inside;
    }

    public Vector2 GetCentroid()
    {
        // Plain mean of the per-polygon centroids, not weighted by area: centroids (0,0) and (4,2)
        // give (2,1). Aggregate without a seed throws on an empty collection.
        return polygons.Select(polygon => polygon.Centroid()).Aggregate((sum, next) => sum + next) / polygons.Count();
    }

    public void AddCluster(List<Vector2> points)
    {
        polygons.Add(new Polygon(points));
    }

    public void AddCluster(Polygon cluster)
    {
        polygons.Add(cluster);
    }

    public XElement ToXml(int format)
    {
        // Format 1 selects the nested layout and 2 the flat one; any other value returns null.
        if (format == 1) return ToNestedXml();
        if (format == 2) return ToFlatXml();
        return null;
    }

    public static PointClusterCollection FromXml(XElement element)
    {
        if (element.Element(ResourceStringLoader.LookupString(1372473656)) != null)
            return FromNestedXml(element);
        return FromFlatXml(element);
    }

    private XElement ToNestedXml()
    {
        var root = new XElement(ResourceStringLoader.LookupString(1372473636));
        var outer = new XElement(ResourceStringLoader.LookupString(1372473656));
        // Needs at least one polygon; the remaining polygons go under the second child in list
        // order.
        outer.Add(polygons[0].ToXml());
        var inner = new XElement(ResourceStringLoader.LookupString(1372473631));
        foreach (var polygon in polygons.Skip(1))
        {
            var polygonElement = polygon.ToXml();
            
            inner.Add(polygonElement);
        }

        root.Add(outer);
        root.Add(inner);
        return root;
    }

    private XElement ToFlatXml()
    {
        var root = new XElement(ResourceStringLoader.LookupString(1372473611));
        foreach (var polygon in polygons)
        {
            var polygonElement = polygon.ToXml();
            
            root.Add(polygonElement);
        }

        return root;
    }

    private static PointClusterCollection FromNestedXml(XElement element)
    {
        var collection = new PointClusterCollection();
        var outer = element.Element(ResourceStringLoader.LookupString(1372473656));
        var inner = element.Element(ResourceStringLoader.LookupString(1372473631));
        // FromXml only calls this when the first child exists; a missing polygon inside it is
        // allowed, but the second child is enumerated without a check.
        var first = outer.Element(ResourceStringLoader.LookupString(1372477513));
        if (first != null)
            collection.AddCluster(Polygon.ParseXml(first));
        foreach (var polygonElement in inner.Elements(ResourceStringLoader.LookupString(1372477513))) collection.AddCluster(Polygon.ParseXml(polygonElement));
        return collection;
    }

    private static PointClusterCollection FromFlatXml(XElement element)
    {
        var collection = new PointClusterCollection();
        // Every matching child becomes a polygon in document order; other children are ignored.
        foreach (var polygonElement in element.Elements(ResourceStringLoader.LookupString(1372477513))) collection.AddCluster(Polygon.ParseXml(polygonElement));
        return collection;
    }
}
