// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class BoundingBoxXYZ
{
    public XYZ Min { get; set; } = XYZ.Zero;

    public XYZ Max { get; set; } = XYZ.Zero;

    public Transform Transform { get; set; } = Transform.Identity;
}
}
