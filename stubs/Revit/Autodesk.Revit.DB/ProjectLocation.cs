// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class ProjectLocation
{
    public ProjectPosition GetProjectPosition(XYZ point) => new ProjectPosition(point.X, point.Y, point.Z, 0);
}
}
