// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
public class Mesh : GeometryObject
{
    private readonly List<MeshTriangle> triangles = new List<MeshTriangle>();
    private readonly List<int> indices;

    public Mesh(IList<XYZ> vertices, IEnumerable<int> indices)
    {
        Vertices = vertices;
        var list = this.indices = new List<int>(indices);
        for (int i = 0; i + 2 < list.Count; i += 3)
            triangles.Add(new MeshTriangle(vertices, (uint)list[i], (uint)list[i + 1], (uint)list[i + 2]));
    }

    public IList<XYZ> Vertices { get; }

    internal Mesh Transformed(Transform transform) => new Mesh(Vertices.Select(transform.OfPoint).ToList(), indices) { MaterialElementId = MaterialElementId };

    public ElementId MaterialElementId { get; set; } = ElementId.InvalidElementId;

    public int NumTriangles => triangles.Count;

    public MeshTriangle get_Triangle(int index) => triangles[index];
}
}
