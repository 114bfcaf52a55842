// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.Creation
{
/// <summary>Makes new API objects.</summary>
public class Application
{
    public Autodesk.Revit.DB.Options NewGeometryOptions() => new Autodesk.Revit.DB.Options();
}
}
