// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
/// <summary>The geometry of an element: its solids, meshes and instances.</summary>
public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
{
    private readonly List<GeometryObject> objects;

    public GeometryElement(IEnumerable<GeometryObject> objects)
    {
        this.objects = objects.ToList();
    }

    public Material MaterialElement { get; set; }

    /// <summary>The box around the vertices of its meshes and its solids' faces.</summary>
    public BoundingBoxXYZ GetBoundingBox()
    {
        List<XYZ> points = new List<XYZ>();
        foreach (GeometryObject item in objects)
        {
            if (item is Mesh mesh) points.AddRange(mesh.Vertices);
            if (item is Solid solid) foreach (Face face in solid.Faces) points.AddRange(face.Triangulate().Vertices);
            if (item is GeometryInstance instance)
            {
                BoundingBoxXYZ box = instance.GetInstanceGeometry(Transform.Identity).GetBoundingBox();
                points.Add(box.Min);
                points.Add(box.Max);
            }
        }
        if (points.Count == 0) return new BoundingBoxXYZ { Min = XYZ.Zero, Max = XYZ.Zero };
        return new BoundingBoxXYZ
        {
            Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
            Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z))
        };
    }

    public GeometryElement GetTransformed(Transform transform)
    {
        return new GeometryElement(objects.Select(item => item switch
        {
            Mesh mesh => mesh.Transformed(transform),
            Solid solid => solid.Transformed(transform),
            GeometryInstance instance => new GeometryInstance(instance.SymbolGeometry, transform.Multiply(instance.Transform)),
            _ => item
        })) { MaterialElement = MaterialElement };
    }

    public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
}
