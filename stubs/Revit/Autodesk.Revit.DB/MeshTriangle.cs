// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
public class MeshTriangle
{
    private readonly IList<XYZ> vertices;
    private readonly uint[] indices;

    internal MeshTriangle(IList<XYZ> vertices, uint first, uint second, uint third)
    {
        this.vertices = vertices;
        indices = new[] { first, second, third };
    }

    public uint get_Index(int index) => indices[index];

    public XYZ get_Vertex(int index) => vertices[(int)indices[index]];
}
}
