// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class DesignOption : Element
{
    public DesignOption(Document document, ElementId id)
        : base(document, id)
    {
    }
}
}
