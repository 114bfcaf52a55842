// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class CylindricalFace : Face
{
    private readonly XYZ[] radius;

    public CylindricalFace(Mesh mesh, BoundingBoxUV boundingBox, XYZ origin, XYZ axis, XYZ radiusX, XYZ radiusY) : base(mesh, boundingBox)
    {
        Origin = origin;
        Axis = axis;
        radius = new[] { radiusX, radiusY };
    }

    public XYZ Origin { get; }

    public XYZ Axis { get; }

    public XYZ get_Radius(int index) => radius[index];
}
}
