// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class Face : GeometryObject
{
    public Face(Mesh mesh, BoundingBoxUV boundingBox)
    {
        Mesh = mesh;
        BoundingBox = boundingBox;
    }

    private Mesh Mesh { get; }

    private BoundingBoxUV BoundingBox { get; }

    public bool IsTwoSided { get; set; }

    public ElementId MaterialElementId { get; set; } = ElementId.InvalidElementId;

    public Mesh Triangulate() => Mesh;

    public Mesh Triangulate(double levelOfDetail) => Mesh;

    public BoundingBoxUV GetBoundingBox() => BoundingBox;
}
}
