// Stand-in for Revit's API: only the members that the add-in calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
public interface IExternalCommandAvailability
{
    bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
}
}
