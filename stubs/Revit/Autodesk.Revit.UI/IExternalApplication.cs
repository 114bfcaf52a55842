// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI
{
public interface IExternalApplication
{
    Result OnStartup(UIControlledApplication application);

    Result OnShutdown(UIControlledApplication application);
}
}
