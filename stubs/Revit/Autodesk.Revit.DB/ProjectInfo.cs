// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>The project information element of a model.</summary>
public class ProjectInfo : Element
{
    internal ProjectInfo(Document document, ElementId id)
        : base(document, id)
    {
    }
}
}
