// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class PlanarFace : Face
{
    public PlanarFace(Mesh mesh, BoundingBoxUV boundingBox, XYZ origin) : base(mesh, boundingBox)
    {
        Origin = origin;
    }

    public XYZ Origin { get; }
}
}
