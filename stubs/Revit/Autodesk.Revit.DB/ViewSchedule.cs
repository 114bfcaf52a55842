// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class ViewSchedule : View
{
    public ViewSchedule(Document document, ElementId id, string name)
        : base(document, id, name, ViewType.Schedule)
    {
    }
}
}
