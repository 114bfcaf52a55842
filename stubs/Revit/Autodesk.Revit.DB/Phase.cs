// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class Phase : Element
{
    public Phase(Document document, ElementId id)
        : base(document, id)
    {
    }
}
}
