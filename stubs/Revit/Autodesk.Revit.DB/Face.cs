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

    private Mesh Mesh { get; set; }

    internal Face Transformed(Transform transform)
    {
        Face face = (Face)MemberwiseClone();
        face.Mesh = Mesh.Transformed(transform);
        return face;
    }

    private BoundingBoxUV BoundingBox { get; }

    public bool IsTwoSided { get; }

    public ElementId MaterialElementId { get; } = ElementId.InvalidElementId;

    public Mesh Triangulate() => Mesh;

    public Mesh Triangulate(double levelOfDetail) => Mesh;

    public BoundingBoxUV GetBoundingBox() => BoundingBox;
}
}
