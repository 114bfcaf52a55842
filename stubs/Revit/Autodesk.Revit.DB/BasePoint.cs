// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>The project base point or the survey (shared) point of a model.</summary>
public class BasePoint : Element
{
    public BasePoint(Document document, ElementId id, bool isShared)
        : base(document, id)
    {
        IsShared = isShared;
    }

    public bool IsShared { get; }
}
}
