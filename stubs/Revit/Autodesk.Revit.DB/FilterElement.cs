// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class FilterElement : Element
{
    public FilterElement(Document document, ElementId id)
        : base(document, id)
    {
    }
}
}
