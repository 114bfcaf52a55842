// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI
{
public interface IExternalEventHandler
{
    void Execute(UIApplication app);

    string GetName();
}
}
