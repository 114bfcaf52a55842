// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class Instance : Element
{
    public Instance(Document document, ElementId id)
        : base(document, id)
    {
    }
}
}
