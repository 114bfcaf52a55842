// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class LinkLoadResult
{
    internal LinkLoadResult(ElementId elementId)
    {
        ElementId = elementId;
    }

    public ElementId ElementId { get; }
}
}
