// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class MEPModel
{
    public ConnectorManager ConnectorManager { get; }
}
}
