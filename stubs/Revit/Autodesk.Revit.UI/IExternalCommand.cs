// Stand-in for Revit's API: only the members that the add-in calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
public interface IExternalCommand
{
    Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
}
}
