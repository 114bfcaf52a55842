// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class ConicalFace : Face
{
    public ConicalFace(Mesh mesh, BoundingBoxUV boundingBox)
        : base(mesh, boundingBox)
    {
    }
}
}
