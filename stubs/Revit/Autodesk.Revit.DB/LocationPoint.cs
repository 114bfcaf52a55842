// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class LocationPoint : Location
{
    public XYZ Point { get; }
}
}
